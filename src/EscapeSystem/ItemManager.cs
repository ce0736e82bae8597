/*
 * Keeps the player's items in a list that maps onto the item frames by index, where a null entry
 * is an empty frame. Getting an item fills the first empty frame or appends it, and marks its tag
 * true in Session. Using an item either removes it, shifting later items down a frame, or nulls it
 * to keep the gap. Tapping a frame shows that item's close-up on the upper screen.
 */
using System.Collections.Generic;
using UI;

namespace EscapeSystem
{
    // 道具の情報
    public class ItemInfo
    {
        // 道具の画像名
        public string tex;

        // 道具の名前（拡大表示のタグ）
        public string UpObjTag { get; private set; }

        // 生成
        public ItemInfo(string _tex, string tag)
        {
            tex = _tex;
            UpObjTag = tag;
        }
    }

    // 道具の管理（子の UIButtonObj が道具枠）
    public class ItemManager : UnityEngine.MonoBehaviour, IUIObject
    {
        // ベースマネージャー
        private BaseGameManager manager;

        // 道具枠の中身（null は空き枠）
        private readonly List<ItemInfo> items = new List<ItemInfo>();

        // 選択中の道具
        private string selected;

        // 初期化: 道具枠のタップで拡大表示
        public void Init(BaseGameManager _manager)
        {
            manager = _manager;

            UIButtonObj[] frames = GetComponentsInChildren<UIButtonObj>(true);
            for (int i = 0; i < frames.Length; i++)
            {
                // Copies the loop counter so that each frame's handler keeps its own index rather
                // than the final value of i.
                int index = i;
                frames[i].OnEvent += () => OnFrame(index);
            }
        }

        // 道具枠のタップ
        private void OnFrame(int index)
        {
            // Frames beyond the list and empty frames do nothing; with two items, a tap on the
            // third frame is ignored.
            if (index >= items.Count || items[index] == null)
                return;

            manager.GetUpScreen.Show(items[index].UpObjTag);
            manager.GetUpScreen.SelectShow(items[index].UpObjTag);
        }

        // 道具入手
        public void ItemGet(string tex, string name, bool issound)
        {
            ItemGet(new ItemInfo(tex, name), issound);
        }

        // 道具入手（空き枠か末尾へ）
        public void ItemGet(ItemInfo info, bool issound)
        {
            // With items [A, null, C], a new item D goes to index 1; when there is no gap, it is
            // appended.
            int index = items.IndexOf(null);
            if (index < 0)
            {
                items.Add(info);
            }
            else
            {
                items[index] = info;
            }

            Session.SetBool(info.UpObjTag, true);

            if (issound)
            {
                AudioController.Play("item_get");
            }
        }

        // 道具使用（後ろの道具を詰める）
        public void ItemUsed(string name)
        {
            // Every matching entry is removed, so later items move one frame left: [A, B, C]
            // without B becomes [A, C].
            items.RemoveAll(info => info != null && info.UpObjTag == name);
            Session.SetBool(name, false);
        }

        // 道具使用（枠は空けたまま）
        public void ItemUsedToFrame(string name)
        {
            // Only the first match is nulled, so [A, B, C] becomes [A, null, C] and C stays in its
            // frame.
            int index = items.FindIndex(info => info != null && info.UpObjTag == name);
            if (index >= 0)
            {
                items[index] = null;
            }
            Session.SetBool(name, false);
        }

        // 道具の画像変更
        public void ItemTexChange(string tex, string name)
        {
            ItemInfo item = items.Find(info => info != null && info.UpObjTag == name);
            if (item != null)
            {
                item.tex = tex;
            }
        }

        // 道具の選択
        public void Select(string name)
        {
            selected = name;
        }
    }
}
