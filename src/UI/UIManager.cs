/*
 * Sets up the in-game UI. UIManager.Init hands the game manager to every IUIObject beneath it,
 * whether active or not. ToolBar shows, hides and locks the top bar and the bottom bar, and the
 * bottom bar's label shows the current location.
 */
using System;
using UnityEngine;
using EscapeSystem;

namespace UI
{
    // ツールバーの種類
    public enum ToolBarType
    {
        All,
        Top,
        Bottom,
    }

    // UIManager が初期化するUIオブジェクト
    public interface IUIObject
    {
        // 初期化
        void Init(BaseGameManager manager);
    }

    // UIの管理
    public class UIManager : MonoBehaviour
    {
        // ツールバー
        public ToolBar ToolBar
        {
            // Searches on each access, inactive children included, so a hidden toolbar is still
            // found; gives null if there is none.
            get { return GetComponentInChildren<ToolBar>(true); }
        }

        // 配下のUIオブジェクトを全て初期化
        public void Init(BaseGameManager manager)
        {
            // Includes inactive objects, so UI that starts hidden is initialized too.
            foreach (IUIObject uiobj in GetComponentsInChildren<IUIObject>(true))
            {
                uiobj.Init(manager);
            }
        }
    }

    // ツールバー（上は道具枠、下は戻るボタンと場所）
    public class ToolBar : MonoBehaviour, IUIObject
    {
        // 下のバー
        [Serializable]
        public class BottomBar
        {
            public GameObject bar;
            public UIButtonObj back;
            public UILabel location;
        }

        // 上のバー
        [SerializeField] private GameObject topbar;
        // 下のバー
        public BottomBar Bottombar;

        // ベースマネージャー
        private BaseGameManager manager;

        // 初期化
        public void Init(BaseGameManager _manager)
        {
            manager = _manager;
        }

        // 今の部屋を場所に記入
        public void SetLocation()
        {
            // Needs Init first, since it reads the current background tag through the manager.
            SetLocation(manager.GetBgObj.GetBgTag);
        }

        // 場所の記入
        public void SetLocation(string bgtag)
        {
            Bottombar.location.text = bgtag;
        }

        // バーの表示切り替え
        public void IsToolBarActive(ToolBarType type, bool isactive)
        {
            // type != Bottom covers All and Top, and type != Top covers All and Bottom, so All
            // switches both bars.
            if (type != ToolBarType.Bottom)
            {
                topbar.SetActive(isactive);
            }
            if (type != ToolBarType.Top)
            {
                Bottombar.bar.SetActive(isactive);
            }
        }

        // バーのボタンのロック
        public void Lock(ToolBarType type, bool islock)
        {
            if (type != ToolBarType.Bottom)
            {
                // Locks every UIButtonObj under the bar, inactive ones included, so a button shown
                // later stays locked.
                Array.ForEach(topbar.GetComponentsInChildren<UIButtonObj>(true), button => button.IsLock = islock);
            }
            if (type != ToolBarType.Top)
            {
                Array.ForEach(Bottombar.bar.GetComponentsInChildren<UIButtonObj>(true), button => button.IsLock = islock);
            }
        }
    }
}
