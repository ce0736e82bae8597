// Stage 6 (starts in the 1F reception): the case key in the guest-room safe, the ornaments in the
// glass case weighed on the dressing-room scale, the batteries from the locker and the remote that
// start the clock, the shelf's code lock hiding the door key, and the door.
using System.Collections.Generic;
using EscapeSystem;
using UnityEngine;

public static class Stage06Scene
{
    public static void Build()
    {
        Stage06 stage = Inn.Build<Stage06>();
        StageBehavior behavior = stage.GetComponent<StageBehavior>();
        Stage06.Item item = Host.Field<Stage06.Item>(stage, "item");
        GameObject reception = Host.Get("1Fの受付");

        // The case key in the guest room's safe opens the glass case with the ornaments.
        item.case_key = Host.Tap<UpObjEvent>("棚の鍵", Host.Get("開いた金庫"), stage.OnGetShelfKey);
        List<BgObjEvent> ornaments = new List<BgObjEvent>();
        TweenPosition glass = Host.Tween<TweenPosition>(Host.Tap("受付のガラスケース", reception, stage.OnUseGlassCaseKey).gameObject,
            () => ornaments.ForEach(o => o.IsColl = true), stage.GlassCaseDoorTweenFinish);
        glass.to = new Vector3(100f, 0f);
        Host.Set(stage, "glasscase_door", glass);
        for (int i = 0; i < 3; i++)
        {
            int index = i;
            ornaments.Add(Host.Tap("置物" + (i + 1), reception, () => stage.OnGetDoll(index)));
            ornaments[i].IsColl = false;
            item.dolls.Add(ornaments[i]);
        }

        // The scale in the dressing room shows one ornament at a time.
        GameObject scale = Inn.CloseUp("体重計", "脱衣所の体重計", Host.Get("2Fの脱衣所"), behavior);
        Host.Tap("体重計に乗せる", scale, stage.OnSetDoll);
        Host.Set(stage, "measuring_num", Host.Make("目盛り", scale).AddComponent<SpriteRenderer>());
        for (int i = 1; i <= 3; i++)
        {
            Host.Field<StageExtension.BgObjEventList>(stage, "dolls").Add(Host.Tap("乗せた置物" + i, scale, () => { }, false));
        }

        // Battery A in the lower locker; battery B in the remote from the guest room.
        item.batterys.Add(Host.Tap("電池", Host.Get("開いたロッカー下"), () => stage.OnGetBattery(0)).gameObject);
        item.remocon = Host.Tap("リモコン", Host.Get("2Fの客室"), stage.OnGetRemocon);
        GameObject remote = Inn.ItemCloseUp("リモコン");
        StageExtension.BgObjEventList sides = Host.Field<StageExtension.BgObjEventList>(stage, "remocons");
        sides.Add(Host.Tap<UpObjEvent>("リモコンの表", remote, stage.OnRemocon));
        sides.Add(Host.Tap<UpObjEvent>("リモコンの裏", remote, stage.OnRemocon, false));
        item.batterys.Add(Host.Tap<UpObjEvent>("リモコンの電池", sides[1].gameObject, () => stage.OnGetBattery(1)).gameObject);

        // The clock: its battery box takes the batteries, one at a time or both at once.
        GameObject clock = Inn.CloseUp("時計", "受付の時計", reception, behavior);
        Host.Set(stage, "clock_batterybox", Host.Tap("電池ボックス", clock, stage.OnSetBattery2));
        for (int i = 1; i <= 2; i++)
        {
            Host.Field<StageExtension.BgObjEventList>(stage, "clock_batterys").Add(Host.Tap("時計の電池" + i, clock, () => { }, false));
        }
        Animator hands = Host.Make("時計の針", clock).AddComponent<Animator>();
        hands.enabled = false;
        Host.Set(stage, "clock", hands);

        // The shelf: its doors open by a code, and the door key is inside.
        item.door_key = Host.Tap("ドアの鍵", reception, stage.OnGetDoorKey);
        item.door_key.IsColl = false;
        GameObject shelf = Host.Tap("受付の棚", reception, () => behavior.OnBgUpShow("受付の棚ロック")).gameObject;
        Host.Set(stage, "shelf_door", Host.Anim(shelf, () => item.door_key.IsColl = true, stage.ShelfDoorTweenFinish));
        Text3DLock keypad = Host.Make("受付の棚ロック", reception, false).AddComponent<Text3DLock>();
        foreach (string key in new[] { "1", "2", "3", "4", "5" })
        {
            Host.Tap(key, keypad.gameObject, () => keypad.Push(key));
        }
        Host.Set(stage, "shelf_lock", keypad);

        // The door.
        TweenPosition door = Host.Tween<TweenPosition>(Host.Tap("扉", reception, stage.OnUseDoorKey).gameObject, stage.DoorTweenFinish);
        door.to = new Vector3(-300f, 0f);
        Host.Set(stage, "door", door);
    }
}
