// Stage 5 (starts in the 1F souvenir shop): the box's dial lock in the glass case, the accessory
// dipped in the hot spring, and the door's button lock.
using EscapeSystem;
using UnityEngine;

public static class Stage05Scene
{
    public static void Build()
    {
        Stage05 stage = Inn.Build<Stage05>();
        StageBehavior behavior = stage.GetComponent<StageBehavior>();
        GameObject shop = Host.Get("1Fのお土産売場");

        // The box in the glass case is locked by three dials; the accessory is inside.
        Host.Rewire("閉じた箱", stage.OnBox);
        GameObject boxlock = Host.Make("土産売場の箱のロック", shop, false);
        SpriteLock dials = boxlock.AddComponent<SpriteLock>();
        for (int i = 0; i < 3; i++)
        {
            int index = i;
            Host.Tap("ダイヤル" + (i + 1), boxlock, () => dials.Push(index));
        }
        Host.Set(stage, "boxlock", dials);
        Host.Field<Stage05.Item>(stage, "item").accessory = Host.Tap("アクセサリー", Host.Get("開いた箱"), stage.OnGetAccessory);

        // The hot spring changes the accessory in its close-up.
        Host.Tap("温泉", Host.Get("2F_1の浴室"), stage.OnOnsen);
        TweenAlpha dip = Host.Tween<TweenAlpha>(Host.Make("アクセサリーの色", Inn.ItemCloseUp("アクセサリー")), stage.AccessoryTweenFinish);
        dip.to = 0f;
        Host.Set(stage, "accessory", dip);

        // The door's lock: six buttons pressed in turn.
        GameObject doorlock = Inn.CloseUp("扉のロック", "土産売り場のドアのロック", shop, behavior);
        SpriteCountLock buttons = doorlock.AddComponent<SpriteCountLock>();
        for (int i = 0; i <= 5; i++)
        {
            int index = i;
            GameObject button = Host.Tap("ボタン" + i, doorlock, () => buttons.Push(index)).gameObject;
            SpriteRenderer pressed = Host.Make("押したボタン" + i, button).AddComponent<SpriteRenderer>();
            pressed.enabled = false;
            Host.Field<System.Collections.Generic.List<SpriteRenderer>>(buttons, "buttons").Add(pressed);
        }
        Host.Set(stage, "door_lock", buttons);
        StageExtension.TweenObjectList doors = Host.Field<StageExtension.TweenObjectList>(stage, "doors");
        doors.Add(Inn.Door("左の扉", shop, stage.DoorTweenFinish));
        doors.Add(Inn.Door("右の扉", shop));
    }
}
