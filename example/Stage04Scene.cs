// Stage 4 (starts in the 2F_1 bath): the wet cloth dried on the guest-room hanger by the dryer
// from the locker, the table wiped to show the code, the door's dirt and its dial lock.
using EscapeSystem;
using UnityEngine;

public static class Stage04Scene
{
    public static void Build()
    {
        Stage04 stage = Inn.Build<Stage04>();
        StageBehavior behavior = stage.GetComponent<StageBehavior>();
        Stage04.Item item = Host.Field<Stage04.Item>(stage, "item");
        GameObject bath = Host.Get("2F_1の浴室"), guest = Host.Get("2Fの客室"), hall = Host.Get("2Fの廊下");

        // The bath: the wet cloth and the hot spring.
        item.cloth = Host.Tap("濡れた布", bath, stage.OnGetCloth);
        Host.Tap("温泉", bath, stage.OnOnsen);

        // The locker key in the guest room's safe; the upper locker is locked, the dryer inside.
        item.rockerkey = Host.Tap("ロッカーの鍵", Host.Get("開いた金庫"), stage.OnGetRockerKey);
        Host.Rewire("閉じたロッカー上", stage.OnUseRockerKey);
        StageExtension.SpriteRenderList keys = Host.Field<StageExtension.SpriteRenderList>(stage, "rockerkeys");
        keys.Add(Host.Make("ささった鍵", Host.Get("閉じたロッカー上")).AddComponent<SpriteRenderer>());
        keys[0].enabled = false;
        item.dryer = Host.Tap("ドライヤー", Host.Get("開いたロッカー上"), stage.OnGetDryer);

        // The guest room: the outlet takes the dryer, the hanger takes the cloth.
        BgObjEvent outlet = null;
        outlet = Host.Tap("コンセント", guest, () => stage.OnUseDryer(outlet));
        Host.Set(stage, "dryer", Host.Tap("つないだドライヤー", guest, () => { }, false));
        Host.Set(stage, "bg_dryer", Hidden("ドライヤーのコード", guest));
        Host.Field<StageExtension.SpriteRenderList>(stage, "dryer_winds").Add(Hidden("ドライヤーの風", guest));
        BgObjEvent hanger = Host.Tap("ハンガー", guest, stage.OnUseCloth_GuestRoom);
        hanger.IsRender = false;
        Host.Set(stage, "cloth_01", hanger);
        TweenExtension.TweenObject drying = Host.Tween<TweenExtension.TweenObject>(Host.Make("干した布の湿り", hanger.gameObject), stage.ClothTweenFinish);
        drying.gameObject.AddComponent<Collider2D>().enabled = false;
        drying.to = 0f;
        drying.IsRender = false;
        Host.Set(stage, "cloth_02", drying);

        // The table: its water hides the code until wiped with the dry cloth.
        Host.Tap("机", guest, stage.OnTableDirt);
        Host.Make("客室のテーブルのヒント", guest, false);
        TweenExtension.TweenObject water = Host.Tween<TweenExtension.TweenObject>(Host.Make("机の水", guest), stage.TableDirtTweenFinish);
        water.gameObject.AddComponent<Collider2D>().enabled = false;
        water.to = 0f;
        Host.Set(stage, "table_hint", water);
        Host.Set(stage, "table_dirt", Host.Make("机の汚れ", guest).AddComponent<SpriteRenderer>());

        // The hallway door: its dirt, and its dial lock in a close-up.
        Host.Set(stage, "door_dirt_01", Host.Tap("扉の汚れ", hall, stage.OnDoorDirt));
        GameObject closeup = Inn.CloseUp("扉のロック", "扉のロックの拡大", hall, behavior);
        Host.Set(stage, "door_dirt_02", Host.Tap<UpObjEvent>("ロックの汚れ", closeup, stage.OnDoorDirt));
        SpriteLock dials = closeup.AddComponent<SpriteLock>();
        for (int i = 0; i < 3; i++)
        {
            int index = i;
            Host.Tap("ダイヤル" + (i + 1), closeup, () => dials.Push(index));
        }
        Host.Set(stage, "door_lock", dials);
        StageExtension.TweenObjectList doors = Host.Field<StageExtension.TweenObjectList>(stage, "doors");
        doors.Add(Inn.Door("左の扉", hall, stage.DoorTweenFinish));
        doors.Add(Inn.Door("右の扉", hall));
    }

    // A sprite not drawn yet.
    private static SpriteRenderer Hidden(string name, GameObject parent)
    {
        SpriteRenderer sprite = Host.Make(name, parent).AddComponent<SpriteRenderer>();
        sprite.enabled = false;
        return sprite;
    }
}
