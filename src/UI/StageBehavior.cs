/*
 * Runs the stage scene's interactive backgrounds. Init takes the managers from BaseGameManager,
 * hooks the back button and the background close event, and starts the fan loop on later scenes.
 * Background moves go through BgMove, which uses ismove to block overlapping moves, and then
 * through IMoveBg, which locks touch, fades, switches the background inside the fade callback and
 * unlocks afterwards. The public On* methods toggle paired open and closed objects, and OnBgClose
 * puts those pairs back to their closed state when a view closes. FanSoundVolume maps a
 * "floorのplace" tag to the fan loop's volume, and the UI namespace adds the character-visibility
 * slider with its saved flag.
 */
using System.Collections;
using System.Collections.Generic;
using Malee;
using UnityEngine;
using EscapeSystem;
using System;

// ステージ挙動でステージシーンのマネージャースクリプト
public class StageBehavior : MonoBehaviour
{
    #region プロパティ
    public UIButtonObj back { get; private set; }
    #endregion

    #region フィールド
    // 移動の時間
    [SerializeField] [MyRange(0,1)] private float movetime;
    // 移動のフェード色
    [SerializeField] private Color movecolor;
    // 客室ステージ
    [SerializeField] GuestRoom          guestroom;
    // 脱衣場ステージ
    [SerializeField] DressingRoom       dressingroom;
    // 土産売り場ステージ
    [SerializeField] ShopRoom           shoproom;
    #endregion

    #region クラス
    // 客室
    [System.Serializable]
    public class GuestRoom
    {
        /// <summary>
        /// Paired by index with shelf_opens; OnGuestRoom_Shelf keeps the two entries at one index
        /// opposite.
        /// </summary>
        public List<BgObjEvent>     shelf_closes;              // 戸棚
        public List<BgObjEvent>     shelf_opens;
        /// <summary>
        /// Index 0 is the state that OnBgClose restores; OnSafeBox keeps indices 0 and 1 opposite.
        /// </summary>
        public List<BgObjEvent> safeboxs;
        public TweenExtension.TweenObject omiyage;
    }

    // 脱衣場
    [System.Serializable]
    public class DressingRoom
    {
        public Animator fan;
        [Reorderable]
        public StageExtension.BgObjEventList shelfs;
        [Reorderable]
        public StageExtension.BgObjEventMultiList rockers;
    }

    // 土産売り場
    [System.Serializable]
    public class ShopRoom
    {
        [Reorderable]
        public StageExtension.BgObjEventList boxs;
    }
    #endregion

    #region 変数
    // ベースマネージャー
    private BaseGameManager manager;
    // 背景取得
    private BgObjManager GetBg;

    // 上スクリーン取得
    private UpScreenManager GetUpScreen;

    // 道具マネージャー
    private ItemManager GetItem;

    // UIマネージャー取得
    private UI.UIManager GetUI;

    /// <summary>
    /// Scene id with the "stage_" prefix, used as the dialogue level tag when GetItemSeif gets an
    /// explicit call tag.
    /// </summary>
    private string st_leveltag;

    /// <summary>
    /// Handle to the fan loop; both starting paths check it for null first, so a second loop is not
    /// started while it is set.
    /// </summary>
    private AudioObject
        fan = null;

    // 背景を移動中か
    private bool ismove = false;
    #endregion

    #region　メソッド
    // 初期化
    public void Init(BaseGameManager _manager)
    {
        // ベースマネージャー
        manager     = _manager;
        // 背景取得
        GetBg       = manager.GetBgObj;
        // 上スクリーン取得
        GetUpScreen = manager.GetUpScreen;
        // 道具マネージャー
        GetItem     = manager.GetItem;
        // UIマネージャー取得
        GetUI       = manager.GetUIManager;
        // 「戻る」ボタン取得
        back        = GetUI.ToolBar.Bottombar.back;
        // 戻るボタンクリックイベント追加
        back.OnEvent += MoveBgBack;
        // 戻るボタン有効の設定
        back.IsActive = (!manager.IsBackHide(GetBg.GetBgTag));

        st_leveltag = SceneMerge.GetActiveSceneID("stage_");

        // 背景表示時のイベント追加
        manager.OnBgShowEvent += (string bgtag) =>
        {
            OnBgShow(bgtag);
        };

        // 背景非表示時のイベント追加
        manager.OnBgCloseEvent += (string bgtag) =>
        {
            OnBgClose(bgtag);
        };

        // ２F以降なら
        if (SceneMerge.GetActiveSceneID() > 3)
        {
            // Reuses an existing fan loop instead of starting another.
            if (this.fan == null)
                fan = AudioController.Play("st_3_fan");

            // Sets the fan volume for the background shown at start-up.
            FanSoundVolume(GetBg.GetBgName);
        }
    }

    // 背景が移動したときのイベント
    public void BgMovedEvent(string bgtag)
    {
        // back is only assigned in Init, so it is null if Init has not run.
        if (back != null)
        {
            // 戻るボタン有効の設定
            back.IsActive = (!manager.IsBackHide(GetBg.GetBgTag));
        }

        // Keeps the fan volume in step with the background just moved to.
        FanSoundVolume(bgtag);
    }

    // 背景が上へ移動したときのイベント
    public void OnBgUpShow(string bgtag)
    {
        manager.BgUp(bgtag);
    }

    // 背景が表示されたときのイベント
    private void OnBgShow(string bgtag)
    {
        
    }

    // 背景が非表示になったときのイベント
    private void OnBgClose(string bgtag)
    {
        // 客室の棚なら
        if (bgtag == "客室の棚")
        {
            // オープン側の棚
            for(int i = 0; i < guestroom.shelf_opens.Count; i++)
            {
                // Leaving the shelf view returns it to closed: every open sprite is hidden, and
                // every closed sprite is shown with its collider re-enabled so it can be tapped
                // again.
                guestroom.shelf_opens[i].IsActive = false;
            }

            // クローズ側の棚
            for (int i = 0; i < guestroom.shelf_closes.Count; i++)
            {
                guestroom.shelf_closes[i].IsActive = true;
                guestroom.shelf_closes[i].IsColl = true;
            }
        }
        // テーブルのお土産ならTween再生
        else if (bgtag == "テーブルのお土産")
        {
            // Rewinds the souvenir tween that OnTable_Omiyage plays forward.
            guestroom.omiyage.ResetToBeginning();
        }
        // 客室の金庫なら
        else if (bgtag == "客室の金庫")
        {
            // ボックスのイベント取得
            for (int i = 0; i < guestroom.safeboxs.Count; i++)
            {
                // Only the first box is shown, which is the state OnSafeBox toggles from.
                guestroom.safeboxs[i].IsActive = (i == 0);
            }
        }
        // 脱衣所の棚なら
        else if (bgtag == "脱衣所の棚")
        {
            // The remaining pairs follow the same pattern: element 0 is the closed state and is
            // shown, element 1 is hidden. rockers is indexed first by locker, then by state.
            dressingroom.shelfs[0].IsActive = true;
            dressingroom.shelfs[1].IsActive = false;
        }
        // 脱衣所のロッカー上なら
        else if (bgtag == "脱衣所のロッカー上")
        {
            dressingroom.rockers[0][0].IsActive = true;
            dressingroom.rockers[0][1].IsActive = false;
        }
        // 脱衣所のロッカー下なら
        else if (bgtag == "脱衣所のロッカー下")
        {
            dressingroom.rockers[1][0].IsActive = true;
            dressingroom.rockers[1][1].IsActive = false;
        }
        else if (bgtag == "土産売場のガラスケース上")
        {
            shoproom.boxs[0].IsActive = true;
            shoproom.boxs[1].IsActive = false;
        }
    }

    // ランダムなアイテム入手不可能セリフの出力
    public void OnNoneGetItem()
    {
        // セリフ呼び出しタグ作成
        string calltag = PublicMethod.StringBuild("手に入らない物_", UnityEngine.Random.Range(1,3));

        // セリフ表示
        manager.TextWindowShow("共通", calltag);
    }


    // 背景移動フェード
    public IEnumerator IMoveBg(string leveltag, string stagetag)
    {
        // 差分フェードイベントを指定しない時はnullを挿入する
        yield return IMoveBg(leveltag, stagetag, null, null);
    }
    // 背景移動フェード
    public IEnumerator IMoveBg(string leveltag, string stagetag, System.Action fadeevent)
    {
        // 差分フェードイベントを指定しない時はnullを挿入する
        yield return IMoveBg(leveltag, stagetag, fadeevent, null);
    }
    // 背景移動フェード
    public IEnumerator IMoveBg(string leveltag ,string stagetag, System.Action fadeevent, System.Action fadefinishevent)
    {
        // Any open text window is closed, without its sound, before the move starts.
        if (manager.GetTextWindow.IsActive)
        {
            manager.GetTextWindow.OnClose_NoSound();
        }

        // The tag is built as "levelのstage", the form FanSoundVolume splits; for example, "2F" and
        // "脱衣所" give "2Fの脱衣所".
        FanSoundVolume(PublicMethod.StringBuild(leveltag, "の", stagetag));

        // タッチイベントロック
        manager.EventLock(true, true);

        // The fade lasts a quarter of the move sound's length: a 1 s clip gives 0.25 s, and with
        // no clip it is 0.25 / 4 = 0.0625 s.
        AudioObject audioclip = AudioController.Play("btn_move") ;
        // フェード処理
        yield return CameraFade.Trans(((audioclip != null)?audioclip.clipLength:0.25f)/ 4, 0, movecolor, () =>
        {
            // 背景移動
            manager.BgMove(leveltag, stagetag);

            // ボトムメニューの場所記入
            GetUI.ToolBar.SetLocation(stagetag);

            // 戻るボタン有効の設定
            if (back != null)
            {
                // Runs inside the fade callback after the background switch, so the back button
                // follows the new stage tag rather than the old one.
                back.IsActive = (!manager.IsBackHide(stagetag));
            }

            // If a zoomed-up view is open, it is closed and the bottom toolbar is shown again.
            if (manager.IsBgUp)
            {
                manager.AllBgUpClose();
                // 下メニュー表示
                GetUI.ToolBar.IsToolBarActive(UI.ToolBarType.Bottom, true);
            }
            
            // fadeevent runs inside the fade callback after the switch; fadefinishevent runs only
            // once the fade and one more frame have passed and input is unlocked.
            if (fadeevent != null)
            {
                fadeevent();
            }
        });

        // One extra frame passes before touch is unlocked.
        yield return null;

        // タッチイベントをアンロック
        manager.EventLock(false, true);

        // Clears the guard set by BgMove; coroutines started directly through IMoveBg clear it
        // too.
        ismove = false;

        if (fadefinishevent != null)
        {
            fadefinishevent();
        }

    }

    // 背景切り替え
    private void BgMove(string leveltag, string bgtag)
    {
        // 移動中なら処理しない
        if (ismove)
            return;

        // Set before the coroutine starts, so taps during the fade are dropped until IMoveBg
        // resets it.
        ismove = true;

        CoroutineCommon.Start(IMoveBg(leveltag, bgtag));
    }

    // 戻ルボタンタップでの挙動
    private void MoveBgBack()
    {
        // Only the bath background has a back target; from any other background the back button
        // does nothing here.
        if (GetBg.GetBgTag == "浴室")
        {
            // 背景切り替え
            BgMove("2F", "脱衣所");
        }
    }
    // アイテム入手済み保存
    public void GetItemSeif(string savetag, string calltag)
    {
        // Runs once per savetag: once the Session flag is set, later calls do nothing.
        if (!Session.GetBool(savetag))
        {
            Session.SetBool(savetag, true);
            // Closes the upper screen and any zoomed background before the dialogue shows.
            GetUpScreen.AllClose(false);
            manager.AllBgUpClose();

            string level_tag = string.Empty;

            // 呼出しタグがnullなら
            if (string.IsNullOrEmpty(calltag))
            {
                // Random.Range(1, 3) with ints returns 1 or 2, so the call tag becomes "アイテム入手時_1"
                // or "アイテム入手時_2".
                level_tag = "共通";
                // ステージに設置されてあるアイテム取得時のセリフをランダムで選択して出力する
                calltag = PublicMethod.StringBuild("アイテム入手時_", UnityEngine.Random.Range(1, 3));
            }
            else
            {
                // An explicit call tag is looked up under this stage's own level tag instead of
                // the common one.
                level_tag = st_leveltag;
            }

            // セリフ表示
            manager.TextWindowShow(level_tag, calltag);
        }
    }

    // アイテム入力時の会話
    public IEnumerator IInputSerif(bool issuccess)
    {
        // 正解か不正解かでタグを切り替える
        string calltag = (issuccess) ? "入力_正解_" : "入力_間違う_";
        // セリフ番号設定
        calltag = PublicMethod.StringBuild(calltag, UnityEngine.Random.Range(1, 3));
        // 入力が成功した時のセリフを出力
        yield return manager.TextWindowEventShow("共通", calltag);
    }

    // アイテム入力時の会話
    public IEnumerator IInputSerif()
    {
        // Always uses the success tag, which makes it the same as IInputSerif(true).
        string calltag = "入力_正解_";
        // セリフ番号設定
        calltag = PublicMethod.StringBuild(calltag, UnityEngine.Random.Range(1, 3));
        // 入力が成功した時のセリフを出力
        yield return manager.TextWindowEventShow("共通", calltag);
    }

    public void OnSerif_Stage(string calltag)
    {
        manager.TextWindowShow_Stage(calltag);
    }

    public void OnSerif_Common(string calltag)
    {
        manager.TextWindowShow_Common(calltag);
    }

    public void SoundPlay(string audioid)
    {
        AudioController.Play(audioid);
    }
    #endregion

    #region イベント
    // テーブルの御茶事汚れイベント
    public void OnTable_WaterDirt()
    {

    }

    // テーブルのわらび餅イベント
    public void OnTable_Wagashi()
    {
    }

    // テーブルのお土産イベント
    public void OnTable_Omiyage()
    {
        // Played forward here and rewound by OnBgClose when the souvenir view closes.
        guestroom.omiyage.PlayForward();
    }

    // 客室の棚イベント
    public void OnGuestRoom_Shelf(int index)
    {
        // An index beyond shelf_closes is ignored; shelf_opens is read with the same index.
        if (guestroom.shelf_closes.Count <= index)
            return;

        // オブジェクトのアクティブ状態切替
        guestroom.shelf_closes[index].IsActive = (!guestroom.shelf_closes[index].IsActive);

        // Reads the closed state after its toggle, so the open sprite always takes the opposite
        // state and exactly one of the pair is visible.
        guestroom.shelf_opens[index].IsActive = (!guestroom.shelf_closes[index].IsActive);

        AudioController.Play("shelf");
    }

    // 客室のたぬきイベント
    public void OnGuestRoom_Tanuki()
    {
    }

    // 客室の金庫イベント
    public void OnSafeBox()
    {
        // オブジェクトのアクティブ状態切替
        guestroom.safeboxs[0].IsActive = (!guestroom.safeboxs[0].IsActive);
        // Same toggle as the shelves: index 0 flips, then index 1 takes the opposite of its new
        // state.
        guestroom.safeboxs[1].IsActive = (!guestroom.safeboxs[0].IsActive);
        
        AudioController.Play("box");
    }

    // 壁掛けの絵イベント
    public void OnBgA_WallPicture()
    {
        
    }

    // テレビイベント
    public void OnBgA_TV()
    {

    }

    // 土産売場背景の1F行き
    public void OnBgB_1F()
    {
        BgMove("1F", "お土産売場");
    }


    // 脱衣所背景の棚イベント
    public void OnBgC_Shelf()
    {
        // オブジェクトのアクティブ状態切替
        dressingroom.shelfs[0].IsActive = (!dressingroom.shelfs[0].IsActive);
        dressingroom.shelfs[1].IsActive = (!dressingroom.shelfs[0].IsActive);

        AudioController.Play("shelf");
    }

    // 脱衣所背景のロッカーイベント
    public void OnBgC_Rocker(int index)
    {
        // オブジェクトのアクティブ状態切替
        StageExtension.BgObjEventSubList rocker = dressingroom.rockers[index];
        rocker[0].IsActive = (!rocker[0].IsActive);
        // rocker[1] mirrors the new state of rocker[0]; index picks which locker in rockers is
        // toggled.
        rocker[1].IsActive = (!rocker[0].IsActive);

        AudioController.Play("rocker");
    }
    /// <summary>
    /// Starts the fan loop if none is held, then enables the fan Animator.
    /// </summary>
    public void OnBgC_FanAnimaStart()
    {
        if (this.fan == null)
            fan = AudioController.Play("st_3_fan");

        dressingroom.fan.enabled = true;
    }

    /// <summary>
    /// Examples: "2Fの客室" gives 0.2, "2Fの廊下" or "2Fの浴室" gives 0.4, "2Fの脱衣所" gives 0.8, and any other
    /// 2F place gives 0.
    /// </summary>
    private void FanSoundVolume(string bgtag)
    {

        // A null or empty tag leaves the volume unchanged.
        if (string.IsNullOrEmpty(bgtag))
            return;

        // Splits on the character の; only the first two parts are read.
        string[] taglist = bgtag.Split('の');
        

        // A tag without の mutes the fan.
        if(taglist.Length < 2)
        {
            if (fan != null)
            {
                fan.volume = 0;
            }
            return;
        }

        // Any floor other than "2F" mutes the fan.
        if(taglist[0] != "2F")
        {
            if (fan != null)
            {
                fan.volume = 0;
            }
            return;
        }

        float f_volume = 0;
        if(taglist[1] == "客室")
        {
            f_volume = 0.2f;
        }
        else if(taglist[1] == "廊下" || taglist[1] == "浴室")
        {
            f_volume = 0.4f;
        }
        else if (taglist[1] == "脱衣所")
        {
            f_volume = 0.8f;
        }

        if (fan != null)
        {
            fan.volume = f_volume;
        }
    }

    /// <summary>
    /// Stops the loop but keeps the reference, so later calls to Init or OnBgC_FanAnimaStart do not
    /// start a new one.
    /// </summary>
    public void FanSoundOff()
    {
        if(this.fan != null)
        {
            this.fan.Stop();
        }
    }

    // 廊下背景の2階イベント
    public void OnBgE_2F()
    {
        BgMove("2F", "廊下");
    }

    // 脱衣所背景の浴室イベント
    public void OnYokushitsuMove()
    {
        // Uses level tag "2F_1", so FanSoundVolume receives "2F_1の浴室"; its first part is not "2F",
        // so the fan is muted.
        BgMove("2F_1", "浴室");
    }

    // 土産売場背景の箱イベント
    public void OnBgE_Box()
    {
        // Same paired toggle for the souvenir case boxes, which OnBgClose resets on
        // "土産売場のガラスケース上".
        shoproom.boxs[0].IsActive = (!shoproom.boxs[0].IsActive);
        shoproom.boxs[1].IsActive = (!shoproom.boxs[0].IsActive);

        AudioController.Play("box");
    }
    #endregion
}

namespace UI
{
    // 画面上スライドボタンクラス
    public class UICharaSwitchButton : MonoBehaviour, IUIObject
    {
        /// <summary>
        /// Tween that moves the slider knob; Init reads its from, to and duration.
        /// </summary>
        [SerializeField] TweenPosition sliderbutton;

        /// <summary>
        /// Direction of the next Play: true plays the tween forward, false plays it in reverse.
        /// </summary>
        private bool isswitch = false;

        private BaseGameManager manager;

        /// <summary>
        /// Raised after each slider tap, once CharaSwitch has flipped.
        /// </summary>
        public event System.Action buttonevent;

        private Vector3
            from_point,
            to_point;

        private float duration = 0;


        // 初期化
        public void Init(BaseGameManager _manager)
        {
            manager = _manager;

            from_point = sliderbutton.from;
            to_point = sliderbutton.to;
            duration = sliderbutton.duration;

            // With characters hidden, from and to are swapped, the tween is disabled so it does
            // not run by itself, and the knob is placed at the original to point.
            if (!CharaSwitch.IsChara)
            {
                sliderbutton.ResetToBeginning();

                sliderbutton.from = to_point;
                sliderbutton.to = from_point;

                sliderbutton.duration = duration;

                sliderbutton.enabled = false;

                sliderbutton.cachedTransform.localPosition = to_point;
            }
        }

        // 画面上スライドボタンタッチ
        public void OnHintSlider()
        {
            // フラグの切り替え
            isswitch = !isswitch;

            // Tween再生
            sliderbutton.Play(isswitch);

            // Flips and saves the shared visibility flag after the tween starts.
            CharaSwitch.Change();

            if(buttonevent != null)
            {
                buttonevent();
            }
        }

        // ボタン切り替えのTweenアニメーションの終了イベント
        public void SliderTweenFinish()
        {

        }
    }

    // キャラクターの表示設定
    public class CharaSwitch
    {
        /// <summary>
        /// Read by UICharaSwitchButton.Init to place the knob; changed only through Init and
        /// Change.
        /// </summary>
        public static bool IsChara { get; private set; }

        /// <summary>
        /// Loaded before the first scene, so IsChara is ready before any Init reads it; a missing
        /// key defaults to 1, meaning characters are shown.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        static void Init()
        {
            // 保存されていなければキャラクターを表示
            IsChara = (PlayerPrefs.GetInt("ischara", 1) == 1);
        }

        public static void Change()
        {
            IsChara = !IsChara;

            // Saved immediately, as 1 for shown and 0 for hidden.
            PlayerPrefs.SetInt("ischara", IsChara ? 1 : 0);
        }
    }
}
