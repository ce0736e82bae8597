/*
 * Base stage manager that runs setup, then the opening fade, and keeps a stack of open close-up
 * backgrounds. Unity's Start coroutine runs IInit, sets IsInit, then runs IFadeEnd; subclasses
 * override these steps and BgMovedEvent. BgUp pushes close-ups and OnBgUpClose pops them; both
 * refresh the back button and raise the show or close event. Components are found through the UI
 * manager on each access instead of being cached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UI;

namespace EscapeSystem
{
    // ステージマネージャーの基底
    public class BaseGameManager : MonoBehaviour
    {
        #region フィールド
        // クリア演出のフェード時間
        [SerializeField] protected float fadetime;
        // クリア演出をするか
        [SerializeField] protected bool clearanima;
        // 戻るボタンで戻れる背景
        [SerializeField] private List<string> backbgs = new List<string>();
        #endregion

        #region 変数
        // ステージのレベルタグ
        protected string st_leveltag;
        // 開いている拡大背景
        private readonly List<string> bgups = new List<string>();
        #endregion

        #region プロパティ
        // 初期化済みか
        public bool IsInit { get; private set; }
        // タッチイベントのロック中か
        public bool IsEventLock { get; private set; }
        // 拡大背景を開いているか
        public bool IsBgUp
        {
            // The close-ups form a stack: the last tag added is the one the back button closes.
            get { return bgups.Count > 0; }
        }
        // 背景取得
        public BgObjManager GetBgObj
        {
            // FindObjectOfType runs on every read; nothing is cached.
            get { return FindObjectOfType<BgObjManager>(); }
        }
        // UIマネージャー取得
        public UIManager GetUIManager
        {
            get { return FindObjectOfType<UIManager>(); }
        }
        // ツールバー取得
        public ToolBar GetToolBar
        {
            get { return GetUIManager.ToolBar; }
        }
        // 上スクリーン取得
        public UpScreenManager GetUpScreen
        {
            // Passing true includes inactive children, so a hidden upper screen is still found.
            get { return GetUIManager.GetComponentInChildren<UpScreenManager>(true); }
        }
        // 道具マネージャー取得
        public ItemManager GetItem
        {
            get { return GetUIManager.GetComponentInChildren<ItemManager>(true); }
        }
        // テキストウィンドウ取得
        public TextWindow GetTextWindow
        {
            get { return GetUIManager.GetComponentInChildren<TextWindow>(true); }
        }
        // クリア画面取得
        public StageClear GetClear
        {
            get { return GetUIManager.GetComponentInChildren<StageClear>(true); }
        }
        #endregion

        #region イベント
        // 拡大背景表示時のイベント
        public event Action<string> OnBgShowEvent;
        // 拡大背景非表示時のイベント
        public event Action<string> OnBgCloseEvent;
        #endregion

        #region メソッド
        // 初期化、フェード終了の順に処理
        private IEnumerator Start()
        {
            // Yielding the IEnumerator runs IInit to completion first, so IsInit is still false
            // for any BgMove made during setup.
            yield return IInit();

            IsInit = true;

            yield return IFadeEnd();
        }

        // 初期化
        protected virtual IEnumerator IInit()
        {
            Session.Clear();

            // In the scene "Stage04" this gives "stage_4", the level tag that TextWindowShow_Stage
            // uses.
            st_leveltag = SceneMerge.GetActiveSceneID("stage_");

            // UIオブジェクトを全て初期化
            GetUIManager.Init(this);

            // 戻るボタンで拡大背景を閉じる（閉じたタップでは部屋を戻らない）
            GetToolBar.Bottombar.back.OnFirstEvent = BackBgUpClose;

            yield break;
        }

        // フェード終了
        protected virtual IEnumerator IFadeEnd()
        {
            AudioController.PlayMusic("bgm");

            // フェードしないモードなら解除のみ
            if (CameraFade.IsFadeLock)
            {
                // The lock lasts for one scene only: it is cleared here, so the next stage fades
                // in normally.
                CameraFade.IsFadeLock = false;
            }
            else
            {
                // Out uncovers the screen, and this coroutine ends once the half second has
                // passed.
                yield return CameraFade.Start(CameraFade.Mode.Out, 0.5f);
            }
        }

        // 毎フレームの処理
        protected virtual void Update()
        {
        }

        // 背景移動（初期化中は移動イベントを呼ばない）
        public void BgMove(string leveltag, string bgtag)
        {
            GetBgObj.BgMove(leveltag, bgtag);

            // During IInit, BgMove only switches rooms; BgMovedEvent fires only after IsInit is
            // set.
            if (IsInit)
            {
                BgMovedEvent(GetBgObj.GetBgName);
            }
        }

        // 背景が移動したときのイベント
        protected virtual void BgMovedEvent(string bgtag)
        {
        }

        // 拡大背景を開く
        public void BgUp(string bgtag)
        {
            // Opening the same tag twice pushes it twice, so two closes are needed to pop both.
            GetBgObj.GetBgUp(bgtag).SetActive(true);
            bgups.Add(bgtag);
            BackActive();

            if (OnBgShowEvent != null)
            {
                OnBgShowEvent(bgtag);
            }
        }

        // 一番上の拡大背景を閉じる
        public void OnBgUpClose()
        {
            if (!IsBgUp)
                return;

            // Only the topmost tag closes: after BgUp("A") and then BgUp("B"), one call hides B
            // and leaves A open.
            string bgtag = bgups[bgups.Count - 1];
            bgups.RemoveAt(bgups.Count - 1);
            GetBgObj.GetBgUp(bgtag).SetActive(false);
            BackActive();

            if (OnBgCloseEvent != null)
            {
                OnBgCloseEvent(bgtag);
            }
        }

        // 拡大背景を開いていれば一番上を閉じる
        private bool BackBgUpClose()
        {
            // The flag is read before closing because IsBgUp has already changed afterwards; the
            // result tells whether a close-up was open.
            bool isbgup = IsBgUp;
            OnBgUpClose();
            return isbgup;
        }

        // 拡大背景を全て閉じる
        public void AllBgUpClose()
        {
            // Close-ups close top-down one at a time, so a close event fires for each tag in the
            // reverse order of opening.
            while (IsBgUp)
            {
                OnBgUpClose();
            }
        }

        // 戻るボタンを隠すか
        public bool IsBackHide(string bgtag)
        {
            // The button is hidden only when no close-up is open and the room is not in backbgs;
            // any open close-up shows it.
            return !IsBgUp && !backbgs.Contains(bgtag);
        }

        // 戻るボタン有効の設定
        private void BackActive()
        {
            // This uses the current room tag and the close-up stack, so it is called after each
            // push and pop.
            GetToolBar.Bottombar.back.IsActive = !IsBackHide(GetBgObj.GetBgTag);
        }

        // タッチイベントのロック（ツールバーも含めるか）
        public void EventLock(bool islock, bool istoolbar)
        {
            // With istoolbar false only background taps are locked, and the toolbar keeps whatever
            // lock state it had.
            IsEventLock = islock;

            if (istoolbar)
            {
                GetToolBar.Lock(ToolBarType.All, islock);
            }
        }

        // タッチイベントと指定ツールバーのロック
        public void EventLock(ToolBarType type, bool islock)
        {
            // Unlike the other overload, this always changes the lock on the given toolbar part
            // too.
            IsEventLock = islock;
            GetToolBar.Lock(type, islock);
        }

        // セリフ表示
        public void TextWindowShow(string leveltag, string calltag)
        {
            GetTextWindow.Show(leveltag, calltag);
        }

        // ステージのセリフ表示
        public void TextWindowShow_Stage(string calltag)
        {
            TextWindowShow(st_leveltag, calltag);
        }

        // 共通のセリフ表示
        public void TextWindowShow_Common(string calltag)
        {
            // Common lines are stored under the fixed level tag 共通 rather than under the stage
            // tag.
            TextWindowShow("共通", calltag);
        }

        // セリフ表示してウィンドウが閉じるまで待つ
        public IEnumerator TextWindowEventShow(string leveltag, string calltag)
        {
            TextWindowShow(leveltag, calltag);

            // Polls once a frame until the window reports inactive, so a caller yielding this
            // resumes after the window closes.
            while (GetTextWindow.IsActive)
            {
                yield return null;
            }
        }

        // ステージのセリフ表示して閉じるまで待つ
        public IEnumerator TextWindowEventShow_Stage(string calltag)
        {
            yield return TextWindowEventShow(st_leveltag, calltag);
        }
        #endregion
    }
}
