// Stage 3 (starts in the 2F dressing room): the shelf's word lock, the socks hiding the remote,
// the battery, the fan that drops the memo, the poster hiding the key, and the door.
using EscapeSystem;
using UnityEngine;

public static class Stage03Scene
{
    public static void Build()
    {
        Stage03 stage = Inn.Build<Stage03>();
        Stage03.Item item = Host.Field<Stage03.Item>(stage, "item");
        GameObject room = Host.Get("2Fの脱衣所");

        // The shelf is locked by a word; the battery is inside it.
        Host.Rewire("棚", stage.OnShelf);
        Text3DLock keypad = Host.Make("脱衣所の棚ロック", room, false).AddComponent<Text3DLock>();
        Host.Set(keypad, "length", 4);
        foreach (string key in new[] { "S", "O", "C", "K", "A" })
        {
            Host.Tap(key, keypad.gameObject, () => keypad.Push(key));
        }
        Host.Set(stage, "shelf_lock", keypad);
        item.battery = Host.Tap("電池", Host.Get("脱衣所の棚"), stage.OnGetBattery);

        // The socks hide the remote until they are moved aside.
        BgObjEvent socks = Host.Tap("靴下", room, stage.OnSocks);
        TweenExtension.TweenObject fade = Host.Tween<TweenExtension.TweenObject>(socks.gameObject, stage.SocksTweenFinish);
        fade.to = 0f;
        Host.Set(stage, "socks", fade);
        SpriteRenderer aside = Host.Make("よけた靴下", room).AddComponent<SpriteRenderer>();
        aside.enabled = false;
        Host.Set(stage, "bgsocks", aside);
        item.remocon = Host.Tap("リモコン", room, stage.OnGetRemocon);
        item.remocon.IsColl = false;

        // The fan starts with the remote; the memo on it falls, then the poster hides the key.
        Host.Rewire("扇風機", stage.OnFan);
        item.memo = Host.Tap("メモ", room, stage.OnGetMemo);
        Host.Set(stage, "memo", Host.Anim(item.memo.gameObject, stage.MemoAnimaFinish));
        BgObjEvent poster = Host.Tap("ポスター", room, stage.OnPoster);
        poster.IsRender = false;
        Host.Set(stage, "poster", poster);
        item.key = Host.Tap("ポスター裏の鍵", room, stage.OnGetKey, false);

        // The door.
        TweenPosition door = Host.Tween<TweenPosition>(Host.Tap("扉", room, stage.OnUseKey).gameObject, stage.DoorTweenFinish);
        door.to = new Vector3(-300f, 0f);
        Host.Set(stage, "door", door);

        // The remote's close-up: its front with the lamp, its back with the battery slot.
        GameObject remote = Inn.ItemCloseUp("リモコン");
        StageExtension.BgObjEventList sides = Host.Field<StageExtension.BgObjEventList>(stage, "remocons");
        sides.Add(Host.Tap<UpObjEvent>("リモコンの表", remote, stage.OnRemocon));
        sides.Add(Host.Tap<UpObjEvent>("リモコンの裏", remote, stage.OnRemocon, false));
        SpriteRenderer lamp = Host.Make("ランプ", sides[0].gameObject).AddComponent<SpriteRenderer>();
        lamp.enabled = false;
        Host.Set(stage, "remocon_lamp", lamp);
        BgObjEvent slot = Host.Tap<UpObjEvent>("電池を入れる", sides[1].gameObject, stage.OnUseBattery);
        slot.IsRender = false;
        Host.Set(stage, "battery", slot);
    }
}
