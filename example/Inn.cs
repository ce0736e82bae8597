// The part every stage scene has, as the stage scenes' shared prefabs would hold it: the stage
// object with StageBehavior, the UI (toolbar, item frames, text window, character switch, item
// close-ups, clear panel) and the inn's rooms with their furniture and close-ups.
using System.Collections.Generic;
using System.Linq;
using EscapeSystem;
using UI;
using UnityEngine;

public static class Inn
{
    // The rooms of the inn, "LEVELのROOM" as BgObjManager names them.
    private static readonly string[] rooms = { "2Fの廊下", "2Fの客室", "2Fの脱衣所", "2F_1の浴室", "1Fのお土産売場", "1Fの受付", "1Fの玄関" };

    // Builds the common part and returns the stage component.
    public static T Build<T>() where T : BaseGameManager, new()
    {
        GameObject root = Host.Make("Stage");
        T stage = root.AddComponent<T>();
        StageBehavior behavior = root.AddComponent<StageBehavior>();
        Host.Set(stage, "fadetime", 1f);
        Host.Set(stage, "clearanima", true);
        Host.Field<List<string>>(stage, "backbgs").Add("浴室");
        BuildUI();

        GameObject bg = Host.Make("Bg");
        bg.AddComponent<BgObjManager>();
        foreach (string room in rooms)
        {
            Host.Make(room, bg);
        }

        // The guest room: shelf, table with a souvenir, safe, a television.
        StageBehavior.GuestRoom guest = Host.Field<StageBehavior.GuestRoom>(behavior, "guestroom");
        GameObject guestroom = Host.Get("2Fの客室");
        GameObject shelf = CloseUp("戸棚", "客室の棚", guestroom, behavior);
        for (int i = 0; i < 2; i++)
        {
            int index = i;
            guest.shelf_closes.Add(Host.Tap("棚の戸" + (i + 1), shelf, () => behavior.OnGuestRoom_Shelf(index)));
            guest.shelf_opens.Add(Host.Tap("開いた棚" + (i + 1), shelf, () => behavior.OnGuestRoom_Shelf(index), false));
        }
        GameObject table = CloseUp("テーブル", "テーブルのお土産", guestroom, behavior);
        guest.omiyage = Host.Tween<TweenExtension.TweenObject>(Host.Tap("お土産", table, behavior.OnTable_Omiyage).gameObject);
        guest.omiyage.to = 0f;
        GameObject safe = CloseUp("金庫", "客室の金庫", guestroom, behavior);
        guest.safeboxs.Add(Host.Tap("閉じた金庫", safe, behavior.OnSafeBox));
        guest.safeboxs.Add(Host.Tap("開いた金庫", safe, behavior.OnSafeBox, false));
        Host.Tap("テレビ", guestroom, behavior.OnNoneGetItem);

        // The dressing room: shelf (opened in the room, its inside a close-up), upper and lower lockers, the fan, the door to the bath.
        StageBehavior.DressingRoom dressing = Host.Field<StageBehavior.DressingRoom>(behavior, "dressingroom");
        GameObject dressingroom = Host.Get("2Fの脱衣所");
        dressing.shelfs.Add(Host.Tap("棚", dressingroom, behavior.OnBgC_Shelf));
        dressing.shelfs.Add(Host.Tap("開いた棚", dressingroom, () => behavior.OnBgUpShow("脱衣所の棚"), false));
        Host.Make("脱衣所の棚", dressingroom, false);
        string[] sides = { "上", "下" };
        for (int i = 0; i < 2; i++)
        {
            int index = i;
            GameObject rocker = CloseUp("ロッカー" + sides[i], "脱衣所のロッカー" + sides[i], dressingroom, behavior);
            StageExtension.BgObjEventSubList doors = new StageExtension.BgObjEventSubList();
            doors.Add(Host.Tap("閉じたロッカー" + sides[i], rocker, () => behavior.OnBgC_Rocker(index)));
            doors.Add(Host.Tap("開いたロッカー" + sides[i], rocker, () => behavior.OnBgC_Rocker(index), false));
            dressing.rockers.Add(doors);
        }
        Host.Tap("扇風機", dressingroom, behavior.OnBgC_FanAnimaStart);
        dressing.fan = Host.Make("扇風機の羽", dressingroom).AddComponent<Animator>();
        dressing.fan.enabled = false;
        Host.Tap("浴室の戸", dressingroom, behavior.OnYokushitsuMove);

        // The hallway and the souvenir shop: stairs between them, the shop's glass case.
        Host.Tap("窓", Host.Get("2Fの廊下"), () => behavior.OnSerif_Stage("窓"));
        Host.Tap("階段を下りる", Host.Get("2Fの廊下"), behavior.OnBgB_1F);
        GameObject shop = Host.Get("1Fのお土産売場");
        Host.Tap("階段を上る", shop, behavior.OnBgE_2F);
        GameObject glass = CloseUp("ガラスケース", "土産売場のガラスケース上", shop, behavior);
        StageBehavior.ShopRoom shoproom = Host.Field<StageBehavior.ShopRoom>(behavior, "shoproom");
        shoproom.boxs.Add(Host.Tap("閉じた箱", glass, behavior.OnBgE_Box));
        shoproom.boxs.Add(Host.Tap("開いた箱", glass, behavior.OnBgE_Box, false));
        return stage;
    }

    // A room object whose tap opens a close-up; returns the close-up, hidden in the room.
    public static GameObject CloseUp(string name, string closeup, GameObject room, StageBehavior behavior)
    {
        Host.Tap(name, room, () => behavior.OnBgUpShow(closeup));
        return Host.Make(closeup, room, false);
    }

    // One of a pair of doors fading open; the scene calls the stage back from one of them only.
    public static TweenExtension.TweenObject Door(string name, GameObject room, params System.Action[] finish)
    {
        GameObject door = Host.Make(name, room);
        door.AddComponent<Collider2D>().enabled = false;
        TweenExtension.TweenObject tween = Host.Tween<TweenExtension.TweenObject>(door, finish);
        tween.to = 0f;
        return tween;
    }

    // The UI: toolbar (item frames and character switch above; back and location below), text
    // window, item close-ups and the clear panel.
    private static void BuildUI()
    {
        GameObject ui = Host.Make("UI");
        ui.AddComponent<UIManager>();
        ToolBar toolbar = Host.Make("ToolBar", ui).AddComponent<ToolBar>();
        GameObject top = Host.Make("上のバー", toolbar.gameObject);
        Host.Set(toolbar, "topbar", top);
        toolbar.Bottombar.bar = Host.Make("下のバー", toolbar.gameObject);
        toolbar.Bottombar.back = UIButton("戻る", toolbar.Bottombar.bar);
        toolbar.Bottombar.location = Host.Make("場所", toolbar.Bottombar.bar).AddComponent<UILabel>();

        GameObject items = Host.Make("道具", top);
        items.AddComponent<ItemManager>();
        for (int i = 1; i <= 8; i++)
        {
            UIButton("枠" + i, items);
        }

        GameObject chara = Host.Make("キャラ切替", top);
        chara.AddComponent<Collider2D>();
        UICharaSwitchButton button = chara.AddComponent<UICharaSwitchButton>();
        TweenPosition slider = Host.Tween<TweenPosition>(chara, button.SliderTweenFinish);
        slider.to = new Vector3(40f, 0f);
        slider.duration = 0.3f;
        Host.Set(button, "sliderbutton", slider);
        chara.AddComponent<Touch>().onClick.AddListener(button.OnHintSlider);

        GameObject text = Host.Make("テキスト", ui, false);
        text.AddComponent<Collider2D>();
        TextWindow window = text.AddComponent<TextWindow>();
        Host.Set(window, "label", Host.Make("セリフ", text).AddComponent<UILabel>());
        Host.Set(window, "chara", Host.Make("キャラ", text));

        UpScreenManager up = Host.Make("拡大", ui).AddComponent<UpScreenManager>();
        Host.Button("閉じる", up.gameObject, () => up.AllClose());

        StageClear clear = Host.Make("クリア", ui).AddComponent<StageClear>();
        GameObject panel = Host.Make("クリアパネル", clear.gameObject, false);
        panel.AddComponent<Collider2D>();
        SpriteGroupTweenAlpha fade = panel.AddComponent<SpriteGroupTweenAlpha>();
        fade.enabled = false;
        Host.Set(fade, "_to", 1f);
        Host.Field<List<SpriteRenderer>>(fade, "tween_groups").Add(panel.AddComponent<SpriteRenderer>());
        fade.OnFinish.AddListener(() => Host.Log("tween: クリアパネル finished"));
        Host.Set(clear, "panel", fade);
        panel.AddComponent<Touch>().onClick.AddListener(clear.OnPanel);
    }

    // A UI button (toolbar buttons and item frames).
    private static UIButtonObj UIButton(string name, GameObject parent)
    {
        GameObject obj = Host.Make(name, parent);
        obj.AddComponent<Collider2D>();
        return obj.AddComponent<UIButtonObj>();
    }

    // An item close-up: hidden under the UpScreenManager until its item is shown.
    public static GameObject ItemCloseUp(string item)
    {
        return Host.Make(item, Host.Get("拡大"), false);
    }

    // The stage manager of the scene, or null outside a stage.
    private static BaseGameManager Manager
    {
        get { return Object.FindObjectOfType<BaseGameManager>(); }
    }

    // The items held, in their frames (null for an empty frame).
    private static List<ItemInfo> Items
    {
        get { return Host.Field<List<ItemInfo>>(Manager.GetItem, "items"); }
    }

    // The close-ups open, the top one last.
    private static List<string> CloseUps
    {
        get { return Host.Field<List<string>>(Manager, "bgups"); }
    }

    // A room object behind an open close-up.
    public static bool Hidden(GameObject obj)
    {
        if (Manager == null || CloseUps.Count == 0 || obj.GetComponent<BgObjEvent>() == null)
        {
            return false;
        }
        string top = CloseUps.Last();
        for (Transform t = obj.transform; t != null; t = t.parent)
        {
            if (t.name == top || t.GetComponent<UpScreenManager>() != null)
            {
                return false;
            }
        }
        return true;
    }

    // Taps the item frame holding that item.
    public static string TapItem(string name)
    {
        int index = Manager == null ? -1 : Items.FindIndex(i => i != null && i.UpObjTag == name);
        if (index < 0)
        {
            return "no item called '" + name + "' is held";
        }
        Host.Get("枠" + (index + 1)).SendMessage("OnClick");
        return null;
    }

    // A room arrow: StageBehavior moves to that room.
    public static string Move(string level, string room)
    {
        if (Manager == null || !rooms.Contains(level + "の" + room))
        {
            return "no way to " + level + "の" + room + " here" + (Manager == null ? "" : "; move takes: " + string.Join(", ", rooms.Select(r => r.Replace("の", " "))));
        }
        if (Manager.IsEventLock || !Manager.GetToolBar.Bottombar.bar.activeSelf)
        {
            return "the arrows do not answer: " + (Manager.IsEventLock ? "input is locked" : "the toolbar is hidden");
        }
        CoroutineCommon.Start(Manager.GetComponent<StageBehavior>().IMoveBg(level, room));
        return null;
    }

    // What a stage scene shows.
    public static IEnumerable<string> Describe()
    {
        BaseGameManager manager = Manager;
        TextWindow window = manager.GetTextWindow;
        ToolBar toolbar = manager.GetToolBar;
        yield return "room: " + manager.GetBgObj.GetBgName;
        yield return "close-ups: " + (CloseUps.Count > 0 ? string.Join(" > ", CloseUps) : "none");
        yield return "item close-up: " + (manager.GetUpScreen.GetUpObjTag != "" ? manager.GetUpScreen.GetUpObjTag : "none");
        yield return "text: " + (window.IsActive ? Host.Get("セリフ").GetComponent<UILabel>().text + (Host.Get("キャラ").activeSelf ? " [portrait]" : "") : "none");
        yield return "items: " + string.Join(", ", Items.Select(i => i == null ? "(empty)" : i.UpObjTag + "=" + i.tex
            + (i.UpObjTag == Host.Field<string>(manager.GetItem, "selected") ? " [selected]" : "")));
        yield return "location: " + toolbar.Bottombar.location.text + (toolbar.Bottombar.back.IsActive ? " [back]" : "");
        yield return "toolbar: " + (toolbar.Bottombar.bar.activeSelf ? "shown" : "hidden") + (toolbar.Bottombar.back.IsLock ? ", locked" : "");
        yield return "input: " + (manager.IsEventLock ? "locked" : "free");
        yield return "characters: " + (CharaSwitch.IsChara ? "shown" : "hidden");
        foreach (Text3DLock keypad in Host.Objects.Select(o => o.GetComponent<Text3DLock>()).Where(l => l != null && l.gameObject.activeInHierarchy))
        {
            yield return "keypad " + keypad.name + ": " + keypad.Value + (keypad.IsAnswer ? " (solved)" : "");
        }
        foreach (SpriteLock dials in Host.Objects.Select(o => o.GetComponent<SpriteLock>()).Where(l => l != null && l.gameObject.activeInHierarchy))
        {
            yield return "dials " + dials.name + ": " + string.Join(",", dials.Values) + (dials.IsAnswer ? " (solved)" : "");
        }
        foreach (SpriteCountLock buttons in Host.Objects.Select(o => o.GetComponent<SpriteCountLock>()).Where(l => l != null && l.gameObject.activeInHierarchy))
        {
            yield return "buttons " + buttons.name + ": " + string.Join(",", buttons.Values);
        }
        yield return "clear panel: " + (Host.Get("クリアパネル").activeSelf ? "shown" : "none");
        yield return Host.CanTap(Answers);
    }

    // What answers a tap now: a room object while input is free, a UI button while unlocked (item
    // frames aside: `item NAME` taps them), the item close-up's close while one is open, the text
    // window and the UI's other buttons.
    private static bool Answers(GameObject obj)
    {
        UIButtonObj button = obj.GetComponent<UIButtonObj>();
        if (button != null)
        {
            return !button.IsLock && obj.transform.parent.GetComponent<ItemManager>() == null;
        }
        if (obj.GetComponent<BgObjEvent>() != null)
        {
            return !Manager.IsEventLock;
        }
        if (obj.transform.parent.GetComponent<UpScreenManager>() != null)
        {
            return Manager.GetUpScreen.GetUpObjTag != "";
        }
        return obj.GetComponent<Touch>() != null || obj.GetComponent<TextWindow>() != null;
    }
}
