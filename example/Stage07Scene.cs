// Stage 7 (starts in the 1F entrance): the shoehorn, the lower locker with the valve, the valve
// that fills the bath and floats up the coins, the arcade game in the reception that shows the
// door's code, and the entrance door that leads to the Result scene.
using System.Collections.Generic;
using EscapeSystem;
using UnityEngine;

public static class Stage07Scene
{
    public static void Build()
    {
        Stage07 stage = Inn.Build<Stage07>();
        StageBehavior behavior = stage.GetComponent<StageBehavior>();
        Stage07.Item item = Host.Field<Stage07.Item>(stage, "item");
        GameObject entrance = Host.Get("1Fの玄関"), reception = Host.Get("1Fの受付");

        // The shoehorn, the locker key in the guest room's safe, the valve in the lower locker.
        item.shoebow = Host.Tap("靴べら", entrance, stage.OnGetShoebow);
        item.rockerkey = Host.Tap("ロッカーの鍵", Host.Get("開いた金庫"), stage.OnGetRockerKey);
        Host.Rewire("閉じたロッカー下", stage.OnUseRockerKey);
        StageExtension.SpriteRenderList keys = Host.Field<StageExtension.SpriteRenderList>(stage, "rockerkeys");
        keys.Add(Host.Make("ささった鍵", Host.Get("閉じたロッカー下")).AddComponent<SpriteRenderer>());
        keys[0].enabled = false;
        item.valve = Host.Tap("ロッカーのバルブ", Host.Get("開いたロッカー下"), stage.OnGetValve);

        // The bath: the valve is fitted then turned; the hot water floats up the coins in the tub.
        BgObjEvent valve = Host.Tap("蛇口", Host.Get("2F_1の浴室"), stage.OnUseValve);
        valve.IsRender = false;
        Host.Set(stage, "valve", valve);
        Host.Set(stage, "valve_anima", Host.Anim(valve.gameObject, stage.ValveAnimaFinish));
        GameObject tub = Inn.CloseUp("湯船", "浴室の湯船", Host.Get("2F_1の浴室"), behavior);
        TweenAlpha water = Host.Tween<TweenAlpha>(Host.Make("お湯", tub), stage.CoinTweenFinish);
        water.from = 0f;
        Host.Set(stage, "onsen", water);
        GameObject coins = Host.Make("コイン", tub, false);
        item.coins.Add(Host.Tap("コインA", coins, () => stage.OnGetCoin(0)));
        item.coins.Add(Host.Tap("コインB", coins, () => stage.OnGetCoin(1)));

        // The arcade machine in the reception, its coin slot, and the game in a room of its own.
        Inn.CloseUp("アーケードゲーム", "アーケードゲームのコイン投入口", reception, behavior);
        Host.Rewire("アーケードゲーム", stage.OnArcadeGame);
        Host.Tap("コイン投入口", Host.Get("アーケードゲームのコイン投入口"), stage.OnArcadeGameInCoin);
        GameObject game = Host.Make("アーケードのゲーム", Host.Get("Bg"));
        Stage07_Arcade arcade = game.AddComponent<Stage07_Arcade>();
        TweenPosition boss = Host.Tween<TweenPosition>(Host.Make("ボス", game));
        boss.from = new Vector3(-150f, 100f);
        boss.to = new Vector3(150f, 100f);
        boss.duration = 3f;
        boss.style = UITweener.Style.PingPong;
        Host.Set(arcade, "boss", boss);
        GameObject player = Host.Make("プレイヤー", game);
        player.transform.localPosition = new Vector3(-200f, 0f);
        Host.Set(arcade, "player", player.transform);
        Host.Set(arcade, "prize", Host.Make("景品", game, false));
        Host.Set(stage, "arcade", arcade);

        // The arcade's UI: the button that leaves the game, and the pause panel with its button.
        Stage07_UI ui = Host.Make("アーケードのUI", Host.Get("UI"), false).AddComponent<Stage07_UI>();
        ui.back = Host.Make("ゲームをやめる", ui.gameObject).AddComponent<UIButtonObj>();
        ui.back.gameObject.AddComponent<Collider2D>();
        GameObject pause = Host.Make("ポーズ画面", ui.gameObject, false);
        Host.Set(ui, "pause", pause);
        Host.Button("ポーズ", ui.gameObject, () => pause.SetActive(!pause.activeSelf));

        // The entrance door: its dial lock in a close-up, the lock falling, the doors opening.
        GameObject closeup = Inn.CloseUp("扉のロック", "玄関の扉のロック", entrance, behavior);
        SpriteLock dials = closeup.AddComponent<SpriteLock>();
        for (int i = 0; i < 3; i++)
        {
            int index = i;
            Host.Tap("ダイヤル" + (i + 1), closeup, () => dials.Push(index));
        }
        Host.Set(stage, "door_lock", dials);
        Host.Set(stage, "doorlock_tween", Inn.Door("扉の錠", entrance, stage.DoorlockTweenFinish));
        StageExtension.TweenObjectList doors = Host.Field<StageExtension.TweenObjectList>(stage, "doors");
        doors.Add(Inn.Door("左の扉", entrance, stage.DoorTweenFinish));
        doors.Add(Inn.Door("右の扉", entrance, stage.DoorTweenFinish));
    }

    // The stage's screen, and the arcade game while it is played.
    public static IEnumerable<string> Describe()
    {
        foreach (string line in Inn.Describe())
        {
            yield return line;
        }
        GameObject game = Host.Get("アーケードのゲーム");
        if (game.activeInHierarchy)
        {
            yield return "arcade: player at " + Host.Get("プレイヤー").transform.localPosition.x.ToString("0") + ", boss at "
                + Host.Get("ボス").transform.localPosition.x.ToString("0") + (Host.Get("ポーズ画面").activeSelf ? ", paused" : "")
                + (Host.Get("景品").activeSelf ? ", cleared: the prize shows the door's code" : "") + " (tap ポーズ or ゲームをやめる)";
        }
    }
}
