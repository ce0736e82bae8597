/*
 * Runs one escape stage: it starts in a fixed room, opens a box with a three-value sprite lock,
 * lets the player take an accessory and soak it, and opens a door with a count lock to reach the
 * clear sequence. IInit subscribes the background and lock callbacks, and the other steps hang off
 * those callbacks or public methods called by scene objects. Each puzzle step runs as a coroutine
 * that holds EventLock through sound, serif and short waits, then releases it. Shared state is
 * held in Session flags, the locks' IsAnswer values and the StageBehavior component fetched in
 * IInit, which several steps hand work to.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;

using EscapeSystem;

public class Stage05 : BaseGameManager
{
    [ System.Serializable ] public class Item
    {
        public BgObjEvent accessory;
    }

    [ SerializeField ] private Item item;
    [ SerializeField ] private SpriteLock boxlock;
    [ SerializeField ] private TweenAlpha accessory;
    [ SerializeField ] private SpriteCountLock door_lock;
    [ SerializeField ] [ Malee.Reorderable ] private StageExtension.TweenObjectList doors;

    /// <summary>
    /// Box lock solution; BoxLockCheck compares each submitted value list against it with
    /// ListEqual.
    /// </summary>
    private List<int> boxlock_answer = new List<int>()
    {
        3, 3, 5
    };
    /// <summary>
    /// Door lock solution; DoorLockCheck only checks that each of these values appears among the
    /// entered ones, so the entry order does not matter.
    /// </summary>
    private List<int> doorlock_answer = new List<int>
    {
        0, 4, 5
    };

    private StageBehavior stagebehavior;

    protected override IEnumerator IInit()
    {
        yield return base.IInit();

        BgMove( "1F", "お土産売場" );
        GetToolBar.SetLocation();

        // StageBehavior is looked up on this same GameObject and initialised before any handler
        // subscribed below can reach it.
        stagebehavior = gameObject.GetComponent<StageBehavior>();
        stagebehavior.Init( this );

        // フェードアウト
        if ( fadetime > 0f && clearanima )
        {
            // EventStart is handed to FadeInit here; IClear repeats the same fadetime and
            // clearanima test to choose between FadeStart and calling EventStart directly.
            GetClear.FadeInit( fadetime , GetClear.EventStart );
        }

        OnBgShowEvent  += ( bgtag ) => { OnBgShow( bgtag ); };
        OnBgCloseEvent  += ( bgtag ) => { OnBgClose( bgtag ); };

        // Lock callbacks are subscribed only after StageBehavior exists, because the open
        // coroutines call into it.
        boxlock.OnCheck += BoxLockCheck;
        door_lock.OnCheck += DoorLockCheck;
    }

    protected override IEnumerator IFadeEnd()
    {
        // Input stays locked across the base fade end and the opening text window, and is released
        // only after both finish.
        EventLock( UI.ToolBarType.All , true );

        yield return base.IFadeEnd();

        yield return TextWindowEventShow( st_leveltag , "イベント開始" );

        EventLock( UI.ToolBarType.All , false );
    }

    private IEnumerator IClear()
    {
        yield return CoroutineCommon.Wait( 0.5f );

        EventLock( UI.ToolBarType.All , true );
        
        // The banner is hidden only when an AdManager instance exists.
        if ( Singleton<AdManager>.Instance != null ) Singleton<AdManager>.Instance.BannerHide();

        stagebehavior.FanSoundOff();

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

    private void OnBgClose( string bgtag )
    {
        if ( bgtag.Contains( "土産売り場のドアのロック" ) )
        {
            // Closing the door lock view wipes any partial entry, so the next visit starts empty.
            door_lock.Clear();
        }
    }

    private void SetItemUpSerif()
    {
    }

    public void OnBox()
    {
        // Until the box lock is solved this opens the lock view; afterwards it goes straight to
        // the opened box.
        if ( !boxlock.IsAnswer )
        {
             stagebehavior.OnBgUpShow( "土産売場の箱のロック" );
        }
        else
        {
            stagebehavior.OnBgE_Box();
        }
    }

    private void BoxLockCheck( List<int> values )
    {
        if ( values.ListEqual( boxlock_answer ) )
        {
            StartCoroutine( IBoxOpen() );
        }
    }

    private IEnumerator IBoxOpen()
    {
        // Set before any wait so that OnBox switches to the opened box at once, even while this
        // coroutine is still running.
        boxlock.IsAnswer = true;

        EventLock( true , true );

        AudioController.Play( "lock_open" );

        yield return CoroutineCommon.Wait( 0.5f );

        yield return stagebehavior.IInputSerif();

        OnBgUpClose();

        EventLock( true , true );
        
        yield return CoroutineCommon.Wait( 0.5f );

        stagebehavior.OnBgE_Box();

        yield return null;

        EventLock( false , true );
    }

    public void OnGetAccessory()
    {
        item.accessory.IsActive = false;

        GetItem.ItemGet( "item_5_accessories_01" , "アクセサリー" , true );

        GetUpScreen.Show( "アクセサリー" );
    }

    public void OnOnsen()
    {
        // Runs only while the accessory is held and the step has not yet happened; setting the
        // flag first makes it one-shot.
        if ( !Session.GetBool( "アクセサリー" ) || Session.GetBool( "st5_accessory_ok" ) ) return;

        Session.SetBool( "st5_accessory_ok" , true );

        GetUpScreen.Show( "アクセサリー" );
        
        EventLock( true , true );

        accessory.PlayForward();
    }

    public void AccessoryTweenFinish()
    {
        StartCoroutine( IAccessoryTweenFinish() );
    }

    private IEnumerator IAccessoryTweenFinish()
    {
        // Once the tween ends, the held accessory's icon is swapped for its second texture.
        GetItem.ItemTexChange( "item_5_accessories_02" , "アクセサリー" );

        yield return TextWindowEventShow_Stage( "豆をお湯に付ける" );

        EventLock( true , true );

        yield return null;

        EventLock( false , true );
    }

    private void DoorLockCheck( List<int> values )
    {
        // Each answer value is searched for in values; isequal ends up true only when the last
        // inner search found a match, and the outer loop stops at the first answer value with
        // none. Example: entry 5,0,4 finds 0, 4 and 5 and opens the door; entry 0,4,4 finds no 5,
        // so the lock is cleared.
        var isequal = true;

        for ( int i = 0 ; i < doorlock_answer.Count ; i ++ )
        {
            for ( int j = 0 ; j < values.Count ; j ++ )
            {
                if ( doorlock_answer[ i ] == values[ j ] )
                {
                    isequal = true;
                    break;
                }

                isequal = false;
            }

            if ( !isequal ) break;
        }

        // With a different number of entries the check returns early without clearing, so a short
        // entry can still be completed.
        if ( doorlock_answer.Count != values.Count ) return;

        if ( isequal)
        {
            StartCoroutine( IDoorOpen() );
        }
        else
        {
            door_lock.Clear();
        }
    }

    private IEnumerator IDoorOpen()
    {
        EventLock( UI.ToolBarType.All , true );

        AudioController.Play( "lock_open" );

        yield return CoroutineCommon.Wait( 0.5f );

        yield return stagebehavior.IInputSerif();

        OnBgUpClose();

        EventLock( UI.ToolBarType.All , true );

        yield return CoroutineCommon.Wait( 0.5f );

        AudioController.Play( "door" );

        // Every tween in doors starts together after the door sound.
        for ( int i = 0 ; i < doors.Count ; i ++ )
        {
            doors[ i ].PlayForward();
        }
    }

    public void DoorTweenFinish()
    {
        StartCoroutine( IDoorTweenFinish() );
    }

    private IEnumerator IDoorTweenFinish()
    {
        yield return CoroutineCommon.Wait( 0.5f );

        // Every up view and up screen is closed before IClear locks input and starts the clear.
        AllBgUpClose();

        GetUpScreen.AllClose();

        EventLock( UI.ToolBarType.All , true );

        StartCoroutine( IClear() );
    }
}
