/*
 * Runs a third escape stage that includes a small arcade game. Pick-ups (shoehorn, locker key,
 * valve, coins) feed puzzles: the valve releases a coin, the shoehorn reaches the second coin, and
 * coins put into the arcade start the game scene driven each frame by Update through Stage07_UI
 * and Stage07_Arcade. Solving the door's sprite lock saves clear data, plays the lock and door
 * tweens, and loads the Result scene. Session flags, coin_count and the isdooropen and
 * isdoorfinish guards carry state between these callbacks.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;

using EscapeSystem;

public class Stage07 : BaseGameManager
{
    [ System.Serializable ] public class Item
    {
        public BgObjEvent shoebow;
        public BgObjEvent rockerkey;
        public BgObjEvent valve;
        [ Malee.Reorderable ] public StageExtension.BgObjEventList coins;
    }
    [ SerializeField ] private Item item;
    [ SerializeField ] [ Malee.Reorderable ] private StageExtension.SpriteRenderList rockerkeys;
    [ SerializeField ] private Animation valve_anima;
    [ SerializeField ] private BgObjEvent valve;
    [ SerializeField ] private Stage07_Arcade arcade;
    [ SerializeField ] private SpriteLock door_lock;
    [ SerializeField ] private TweenExtension.TweenObject doorlock_tween;
    [ SerializeField ] [ Malee.Reorderable ] private StageExtension.TweenObjectList doors;
    [ SerializeField ] private TweenAlpha onsen;

    /// <summary>
    /// Door lock solution, compared against each entry with ListEqual.
    /// </summary>
    private List<int> doorlock_answer = new List<int>()
    {
        5, 8, 2
    };

    private StageBehavior stagebehavior;

    /// <summary>
    /// Counts single coins put into the arcade; two start the game.
    /// </summary>
    private int coin_count;
    /// <summary>
    /// One-shot guards so that repeated calls to DoorlockTweenFinish or DoorTweenFinish start each
    /// sequence only once.
    /// </summary>
    private bool isdooropen, isdoorfinish;

    public Stage07_UI st7_ui{ get; private set; }

    protected override IEnumerator IInit()
    {
        yield return base.IInit();

        BgMove( "1F", "玄関" );
        GetToolBar.SetLocation();

        stagebehavior = gameObject.GetComponent<StageBehavior>();
        stagebehavior.Init( this );

        // フェードアウト
        if ( fadetime > 0f && clearanima )
        {
            GetClear.FadeInit( fadetime , GetClear.EventStart );
        }

        SetItemUpSerif();

        // Stage07_UI is searched for under the UI manager, inactive children included, and must
        // exist because Update and the arcade handlers use it without a null check.
        st7_ui = GetUIManager.GetComponentInChildren<Stage07_UI>( true );

        // The UI back button returns from the arcade through ArcadeGameBack.
        st7_ui.back.OnEvent += ArcadeGameBack;

        door_lock.OnCheck += DoorLockCheck;

        // The arcade is initialised last, after st7_ui is set.
        arcade.Init( this );
    }

    protected override IEnumerator IFadeEnd()
    {
        EventLock( UI.ToolBarType.All , true );
        
        yield return base.IFadeEnd();

        yield return TextWindowEventShow( st_leveltag , "イベント開始" );

        EventLock( UI.ToolBarType.All , false );
    }

    private IEnumerator IClear()
    {
        EventLock( UI.ToolBarType.All , true );
        
        if ( Singleton<AdManager>.Instance != null ) Singleton<AdManager>.Instance.BannerHide();

        yield return null;

        if ( fadetime > 0f && clearanima )
        {
           GetClear.FadeStart();
        }
        else
        {
            GetClear.EventStart();
        }
    }

    protected override void BgMovedEvent( string bgtag )
    {
        base.BgMovedEvent( bgtag );

        stagebehavior.BgMovedEvent( bgtag );
    }

    private void OnBgShow( string bgtag )
    {
    }

    protected override void Update()
    {
        base.Update();

        // Nothing runs before init or after the arcade is cleared.
        if ( !IsInit || arcade.IsClear ) return;

        // The player updates, and the boss tween runs, only while the arcade UI is shown and not
        // paused; pausing or leaving stops the boss tween.
        if ( !st7_ui.IsPauseActive && st7_ui.IsActive )
        {
            if ( !arcade.IsBossTween ) arcade.IsBossTween = true;

            arcade.PlayerUpdate();
        }
        else
        {
            if ( arcade.IsBossTween ) arcade.IsBossTween = false;
        }
    }

    private void SetItemUpSerif()
    {
    }

    public void OnGetShoebow()
    {
        item.shoebow.IsActive = false;

        GetItem.ItemGet( "item_7_shoehorn" , "靴べら" , true );

        GetUpScreen.Show( "靴べら" );
    }

    public void OnGetRockerKey()
    {
        item.rockerkey.IsActive = false;

        GetItem.ItemGet( "item_7_key" , "ロッカーの鍵" , true );

        GetUpScreen.Show( "ロッカーの鍵" );
    }

    public void OnUseRockerKey()
    {
        if ( !Session.GetBool( "ロッカーの鍵" ) )
        {
            // Without the key this only reopens the locker, and only once rockerkeys[0] shows that
            // it has been unlocked.
            if ( rockerkeys[ 0 ].enabled )
            {
                stagebehavior.OnBgC_Rocker( 1 );
            }
        }
        else
        {
            GetItem.ItemUsed( "ロッカーの鍵" );
            GetUpScreen.RemoveUpObj( "ロッカーの鍵" );

            StartCoroutine( IUseRockerKey() );
        }
    }

    private IEnumerator IUseRockerKey()
    {
        AudioController.Play( "lock_open" );

        EventLock( true , true );

        // Every key sprite is shown, marking the locker as unlocked for later taps.
        for ( int i = 0 ; i < rockerkeys.Count ; i ++ )
        {
            rockerkeys[ i ].enabled = true;
        }

        GetItem.ItemUsed( "ロッカーの鍵" );
        GetUpScreen.RemoveUpObj( "ロッカーの鍵" );

        yield return CoroutineCommon.Wait( 0.5f );

        yield return stagebehavior.IInputSerif();

        EventLock( true , true );

        yield return CoroutineCommon.Wait( 0.5f );

        stagebehavior.OnBgC_Rocker( 1 );

        EventLock( true , true );

        yield return null;

        EventLock( false , true );
    }

    public void OnGetValve()
    {
        item.valve.IsActive = false;

        GetItem.ItemGet( "item_7_valve" , "バルブ" , true );

        GetUpScreen.Show( "バルブ" );
    }
    
    public void OnUseValve()
    {
        // Holding the valve places it; a later tap with it placed turns it once, guarded by the
        // valve_ok flag.
        if ( !Session.GetBool( "バルブ" ) )
        {
            if ( valve.IsRender && !Session.GetBool( "valve_ok" ) )
            {
                Session.SetBool( "valve_ok" , true );

                // Turning the valve activates the parent of the first coin so it can be collected.
                item.coins[ 0 ].Parent.SetActive( true );

                AudioController.Play( "st_7_valve" );

                EventLock( true , true );

                valve_anima.Play();
            }
        }
        else
        {
            valve.IsRender = true;

            GetItem.ItemUsed( "バルブ" );
            GetUpScreen.RemoveUpObj( "バルブ" );

        }
    }

    public void ValveAnimaFinish()
    {
        StartCoroutine( IUseValve() );
    }

    private IEnumerator IUseValve()
    {
        yield return CoroutineCommon.Wait( 0.5f );

        EventLock( true , true );

        yield return TextWindowEventShow_Stage( "バルブを回す" );

        AllBgUpClose();

        // After the valve text, every up view closes and the bath view opens before the onsen
        // tween plays.
        stagebehavior.OnBgUpShow( "浴室の湯船" );

        EventLock( true , true );

        yield return CoroutineCommon.Wait( 0.5f );

        onsen.PlayForward();
    }

    public void CoinTweenFinish()
    {
        StartCoroutine( ICoinTweenFinish() );
    }

    private IEnumerator ICoinTweenFinish()
    {
        yield return TextWindowEventShow_Stage( "温泉が流れてくる" );

        yield return null;

        EventLock( false , true );
    }

    public void OnGetCoin( int index )
    {
        // The second coin needs the shoehorn, which is used up; without it only a hint text shows.
        if ( index == 1 )
        {
            if ( !Session.GetBool( "靴べら" ) )
            {
                TextWindowShow_Common( "何かある" );

                return;
            }

            GetItem.ItemUsed( "靴べら" );
            GetUpScreen.RemoveUpObj( "靴べら" );
        }

        item.coins[ index ].IsActive = false;

        var name = ( index == 0 ) ? "コインA" : "コインB";

        GetItem.ItemGet( "item_7_coin" , name , true );

        GetUpScreen.Show( name );

        // Once a single coin has gone into the arcade, the two singles are no longer merged.
        if ( Session.GetBool( "st7_coin1_set" ) ) return;

        var has = false;

        // has stays false only when both coin objects are gone; then coins A and B are swapped for
        // the two-coin item.
        for ( int i = 0 ; i < item.coins.Count ; i ++ )
        {
            has |= item.coins[ i ].IsActive;
        }

        if ( !has )
        {
            GetItem.ItemUsed( "コインA" );
            GetItem.ItemUsed( "コインB" );

            GetItem.ItemGet( "item_7_coin_2" , "コイン2枚" , true );

            GetUpScreen.Show( "コイン2枚" );

            GetUpScreen.RemoveUpObj( "コインA" );
            GetUpScreen.RemoveUpObj( "コインB" );
        }
    }

    public void OnArcadeGame()
    {
        // After the coins are in, tapping the arcade starts the game directly; before that it
        // shows the coin slot.
        if ( Session.GetBool( "st7_coin_ok" ) )
        {
            ArcadeGameStart();
        }
        else
        {
            stagebehavior.OnBgUpShow( "アーケードゲームのコイン投入口" );
        }
    }

    public void OnArcadeGameInCoin()
    {
        if ( Session.GetBool( "コインA" ) || Session.GetBool( "コインB" ) )
        {
            // An open text window is closed silently first, so the coin sound and the text below
            // aren't hidden behind it.
            if ( GetTextWindow.IsActive )
            {
                GetTextWindow.OnClose_NoSound();
            }

            AudioController.Play( "st_1_7_coin" );

            // Both single coin items are used up here, whichever is held.
            Session.SetBool( "st7_coin1_set" , true );

            GetItem.ItemUsed( "コインA" );
            GetItem.ItemUsed( "コインB" );
            GetUpScreen.RemoveUpObj( "コインA" );
            GetUpScreen.RemoveUpObj( "コインB" );

            coin_count ++;

            // Example: the first single coin leaves coin_count at 1 and shows the one-coin text;
            // the second makes it 2 and starts the game.
            if ( coin_count == 2 )
            {
                StartCoroutine( IArcadeGameStart() );
            }
            else
            {
                TextWindowShow_Stage( "1枚コインを入れる" );
            }
        }
        else if ( Session.GetBool( "コイン2枚" ) )
        {
            AudioController.Play( "st_1_7_coin" );

            GetItem.ItemUsed( "コイン2枚" );
            GetUpScreen.RemoveUpObj( "コイン2枚" );

            StartCoroutine( IArcadeGameStart() );
        }
    }

    private IEnumerator IArcadeGameStart()
    {
        // Set first so later taps on the arcade go straight to the game.
        Session.SetBool( "st7_coin_ok" , true );

        EventLock( true , true );

        yield return CoroutineCommon.Wait( 0.5f );

        AllBgUpClose();

        EventLock( true , true );

        yield return CoroutineCommon.Wait( 0.5f );

        ArcadeGameStart();

        yield return null;

        EventLock( false , true );
    }

    private void ArcadeGameStart()
    {
        AudioController.StopMusic();
        AudioController.PlayMusic( "st_7_gamebgm" );

        BgMove( "アーケード" , "ゲーム" );
        GetToolBar.SetLocation();

        // The tool bar is hidden while the game runs; ArcadeGameBack shows it again.
        GetToolBar.IsToolBarActive( UI.ToolBarType.All , false );

        st7_ui.IsActive = true;
    }

    private void ArcadeGameBack()
    {
        AudioController.StopMusic();
        AudioController.PlayMusic( "bgm" );

        GetToolBar.IsToolBarActive( UI.ToolBarType.All , true );

        // Clearing IsActive makes Update stop driving the player and the boss tween.
        st7_ui.IsActive = false;

        // Returning always lands in the fixed reception room, not the room the game was started
        // from.
        BgMove( "1F", "受付" );
        GetToolBar.SetLocation();
    }

    private void DoorLockCheck( List<int> values )
    {
        if ( values.ListEqual( doorlock_answer ) )
        {
            StartCoroutine( IDoorLockRelease() );
        }
    }

    private IEnumerator IDoorLockRelease()
    {
        // Clear data is saved first, before any wait or tween.
        GetClear.SetData();

        EventLock( UI.ToolBarType.All , true );

        AudioController.Play( "lock_open" );
        
        yield return CoroutineCommon.Wait( 0.5f );

        yield return stagebehavior.IInputSerif();

        EventLock( UI.ToolBarType.All , true );

        yield return CoroutineCommon.Wait( 0.5f );

        OnBgUpClose();

        EventLock( UI.ToolBarType.All , true );

        yield return CoroutineCommon.Wait( 0.5f );

        doorlock_tween.PlayForward();
    }

    public void DoorlockTweenFinish()
    {
        StartCoroutine( IDoorOpen() );
    }

    private IEnumerator IDoorOpen()
    {
        if ( !isdooropen )
        {
            isdooropen = true;

            yield return CoroutineCommon.Wait( 0.5f );

            AudioController.Play( "door" );

            // Every door tween starts together after the door sound.
            for ( int i = 0 ; i < doors.Count ; i ++ )
            {
                doors[ i ].PlayForward();
            }
        }
    }

    public void DoorTweenFinish()
    {
        // Input stays locked on every call, even when the guard below skips the sequence.
        EventLock( UI.ToolBarType.All , true );

        if ( !isdoorfinish )
        {
            isdoorfinish = true;

            StartCoroutine( IDoorTweenFinish() );
        }
    }

    private IEnumerator IDoorTweenFinish()
    {
        yield return CoroutineCommon.Wait( 0.5f );

        stagebehavior.FanSoundOff();

        // The scene change shows loading text and locks the fade before moving to the Result
        // scene.
        CameraFade.IsLoadingTextShow = true;
        CameraFade.IsFadeLock = true;

        yield return CameraFade.Trans( 2.0f, "Result", 1f );
    }
}
