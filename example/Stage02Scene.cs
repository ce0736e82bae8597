// Stage 2 (starts in the 2F hallway): the toothbrush and paste, the tanuki's code lock and arm,
// the rusty key polished with the brush, and the hallway door.
using EscapeSystem;
using UnityEngine;

public static class Stage02Scene
{
    public static void Build()
    {
        Stage02 stage = Inn.Build<Stage02>();
        StageBehavior behavior = stage.GetComponent<StageBehavior>();
        Stage02.Item item = Host.Field<Stage02.Item>(stage, "item");
        GameObject hall = Host.Get("2Fの廊下");

        // Pickups: the paper in the guest room, the toothbrush in its shelf, the screwdriver in
        // its safe, the paste in the dressing room's shelf.
        item.paper = Host.Tap("丸められた紙", Host.Get("2Fの客室"), stage.OnGetPaper);
        item.toothbrush = Host.Tap<UpObjEvent>("歯ブラシの袋", Host.Get("開いた棚1"), stage.OnGetToothBrush_Bag);
        item.driver = Host.Tap<UpObjEvent>("ドライバー", Host.Get("開いた金庫"), stage.OnGetDriver);
        item.dentifrice = Host.Tap("歯磨き粉のチューブ", Host.Get("脱衣所の棚"), stage.OnGetDentifrice);

        // The tanuki: its belly close-up holds the screwed cover, and under it the keys and switch.
        GameObject tanuki = Inn.CloseUp("狸", "狸のお腹", hall, behavior);
        BgObjEvent cover = Host.Tap("ふた", tanuki, stage.OnTnukiInputCover);
        GameObject keys = Host.Make("キー", tanuki, false);
        Text3DLock keypad = keys.AddComponent<Text3DLock>();
        foreach (string key in new[] { "S", "E", "N", "K", "A" })
        {
            Host.Tap(key, keys, () => keypad.Push(key));
        }
        BgObjEvent tanuki_switch = Host.Tap("スイッチ", keys, stage.OnTnukiSwitch);
        tanuki_switch.IsRender = false;
        Host.Set(stage, "tanukilock", keypad);
        Host.Set(stage, "tanuki_switch", tanuki_switch);
        Host.Set(stage, "tanuki_input", Host.Anim(cover.gameObject, () => cover.IsActive = false, () => keys.SetActive(true), stage.TanukiAnimaTweenFinish));

        // The tanuki's arm hides the rusty key until it rises.
        item.rustkey = Host.Tap("錆びた鍵", hall, stage.OnGetRustKey);
        item.rustkey.IsColl = false;
        Host.Set(stage, "tanuki_arm", Host.Anim(Host.Make("狸の腕", hall), () => item.rustkey.IsColl = true, stage.TanukiArmAnimaFinish));

        // The door, with its lock.
        BgObjEvent door = Host.Tap("扉", hall, stage.OnUseKey);
        TweenPosition slide = Host.Tween<TweenPosition>(door.gameObject, stage.DoorTweenFinish);
        slide.to = new Vector3(-300f, 0f);
        Host.Set(stage, "door", slide);
        GameObject doorlock = Host.Make("扉の錠", door.gameObject);
        doorlock.AddComponent<Collider2D>();
        TweenExtension.TweenObject unlock = Host.Tween<TweenExtension.TweenObject>(doorlock, stage.DoorLockTweenFinish);
        unlock.to = 0f;
        Host.Set(stage, "door_lock", unlock);

        // The item close-ups and what is touched in them.
        Host.Tap<UpObjEvent>("紙を広げる", Inn.ItemCloseUp("丸められた紙"), stage.OnPaper);
        Host.Tap<UpObjEvent>("袋を開ける", Inn.ItemCloseUp("歯ブラシ(袋)"), stage.OnToothBrushh_Bag);
        GameObject brush = Inn.ItemCloseUp("歯ブラシ");
        Host.Tap<UpObjEvent>("ブラシ", brush, stage.OnToothBrushh);
        SpriteRenderer paste = Host.Make("歯磨き粉つき", brush).AddComponent<SpriteRenderer>();
        paste.enabled = false;
        Host.Set(stage, "up_2_toothbrush_03", paste);
        Host.Tap<UpObjEvent>("チューブ", Inn.ItemCloseUp("歯磨き粉"), stage.OnToothBrushh);
        BgObjEvent rust = Host.Tap<UpObjEvent>("錆", Inn.ItemCloseUp("鍵"), stage.OnRustKey);
        TweenAlpha polish = Host.Tween<TweenAlpha>(rust.gameObject, stage.RustKeyTweenFinish);
        polish.to = 0f;
        Host.Set(stage, "key", polish);
    }
}
