/*
 * Runs another escape stage: the player collects keys, ornaments, a remote and batteries, weighs
 * ornaments on a scale to read a shelf code, opens a shelf and a glass case, powers a clock, and
 * finally unlocks the door. Public On methods are called by scene objects; each pick-up hides its
 * object, adds an inventory item and shows it on the up screen, while the lock and door steps run
 * as coroutines that hold EventLock until a tween callback such as GlassCaseDoorTweenFinish
 * releases it. Session flags record what is held and what is done, and battery_count counts single
 * batteries placed in the clock.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;

using EscapeSystem;

public class Stage06 : BaseGameManager
{
    [ System.Serializable ] public class Item
    {
        public UpObjEvent case_key;
        public BgObjEvent door_key;
        public BgObjEvent remocon;
        /// <summary>
        /// Battery objects are GameObjects, so their active state is read with IsActive() and set
        /// with IsActive(bool).
        /// </summary>
        [ Malee.Reorderable ] public StageExtension.GameObjectList batterys;
        [ Malee.Reorderable ] public StageExtension.BgObjEventList dolls;
    }

    [ SerializeField ] private Item item;
    [ SerializeField ] private Text3DLock shelf_lock;
    [ SerializeField ] private Animation shelf_door;
    [ SerializeField ] private TweenPosition glasscase_door;
    /// <summary>
    /// Ornament objects on the scale; OnSetDoll shows one of them and closing the scale view hides
    /// all of them.
    /// </summary>
    [ SerializeField ] [ Malee.Reorderable ] private StageExtension.BgObjEventList dolls;
    private int doll_index;
    [ SerializeField ] private SpriteRenderer measuring_num;
    [ SerializeField ] [ Malee.Reorderable ] private StageExtension.BgObjEventList remocons;
    [ SerializeField ] private BgObjEvent clock_batterybox;
    [ SerializeField ] private Animator clock;
    [ SerializeField ] private TweenPosition door;
    [ SerializeField ] [ Malee.Reorderable ] private StageExtension.BgObjEventList clock_batterys;

    /// <summary>
    /// Shelf code compared as a whole string against each key-pad check.
    /// </summary>
    private string shelflock_answer = "325";
    /// <summary>
    /// Indexed by ornament: index 0, 1 and 2 give the texture and name for each ornament, and the
    /// same strings are the Session keys that GetDollIndex tests.
    /// </summary>
    private List<ItemInfo> dollinfos = new List<ItemInfo>()
    {
        new ItemInfo( "item_6_ornament_01" , "2kg" ),
        new ItemInfo( "item_6_ornament_02" , "3kg" ),
        new ItemInfo( "item_6_ornament_03" , "5kg" )
    };

    private StageBehavior stagebehavior;
    /// <summary>
    /// Counts single batteries placed in the clock; the clock starts when it reaches 2.
    /// </summary>
    private int battery_count;

    protected override IEnumerator IInit()
    {
        yield return base.IInit();

        BgMove( "1F", "受付" );
        GetToolBar.SetLocation();

        stagebehavior = gameObject.GetComponent<StageBehavior>();
        stagebehavior.Init( this );

        // フェードアウト
        if ( fadetime > 0f && clearanima )
        {
            GetClear.FadeInit( fadetime , GetClear.EventStart );
        }
        
        OnBgShowEvent += ( bgtag ) => { OnBgShow( bgtag ); };
		OnBgCloseEvent += ( bgtag ) => { OnBgClose( bgtag ); };

        shelf_lock.OnPushedKeyCheck += ShelflockCheck;

        // -1 stands for no ornament selected.
        doll_index = -1;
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
        yield return CoroutineCommon.Wait( 0.5f );

        EventLock( UI.ToolBarType.All , true );
        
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
        Debug.Log( "bgtag-------------->" + bgtag );

        // The clock sound plays only while the clock view is open and the clock has been started.
        if ( bgtag == "受付の時計" && Session.GetBool( "clock_ok" ) )
        {
            AudioController.Play( "st_6_clock" );
        }
    }

    private void OnBgClose( string bgtag )
    {
        if ( bgtag == "脱衣所の体重計" )
        {
            // Closing the scale view resets it: the number display returns and every placed
            // ornament is hidden.
            measuring_num.enabled = true;

            for ( int i = 0 ; i < dolls.Count ; i ++ )
            {
                dolls[ i ].IsActive = false;
            }
        }
        else if ( bgtag == "受付の時計" && Session.GetBool( "clock_ok" ) )
        {
            AudioController.Stop( "st_6_clock" );
        }
    }

    private void SetItemUpSerif()
    {
    }

    public void OnGetDoll( int index )
    {
        // index selects both the scene ornament and its dollinfos entry, so it must be 0, 1 or 2.
        item.dolls[ index ].IsActive = false;

        GetItem.ItemGet( dollinfos[ index ] , true );

        GetUpScreen.Show( dollinfos[ index ].UpObjTag );
    }

    public void OnGetShelfKey()
    {
        item.case_key.IsActive = false;

        GetItem.ItemGet( "item_3_key" , "棚の鍵" , true );

        GetUpScreen.Show( "棚の鍵" );
    }

    public void OnUseGlassCaseKey()
    {
        // Does nothing unless the shelf key is held.
        if ( !Session.GetBool( "棚の鍵" ) ) return;

        StartCoroutine( IGlassCaseOpen() );
    }

    private IEnumerator IGlassCaseOpen()
    {
        EventLock( true , true );

        GetItem.ItemUsed( "棚の鍵" );
        GetUpScreen.RemoveUpObj( "棚の鍵" );

        AudioController.Play( "lock_open" );

        yield return CoroutineCommon.Wait( 0.5f );

        yield return stagebehavior.IInputSerif();

        EventLock( true , true );

        yield return CoroutineCommon.Wait( 0.5f );

        AudioController.Play( "shelf" );

        glasscase_door.PlayForward();
    }

    public void GlassCaseDoorTweenFinish()
    {
        StartCoroutine( IGlassCaseDoorTweenFinish() );
    }

    private IEnumerator IGlassCaseDoorTweenFinish()
    {
        yield return null;

        EventLock( false , true );
    }

    private void ShelflockCheck( string value )
    {
        if ( shelflock_answer == value )
        {
            StartCoroutine( IShelfOpen() );
        }
    }

    private IEnumerator IShelfOpen()
    {
        // Set before any wait so the lock counts as solved straight away.
        shelf_lock.IsAnswer = true;

        EventLock( true , true );

        AudioController.Play( "lock_open" );

        yield return CoroutineCommon.Wait( 0.5f );

        yield return stagebehavior.IInputSerif();

        EventLock( true , true );

        yield return CoroutineCommon.Wait( 0.5f );

        OnBgUpClose();

        EventLock( true , true );

        yield return CoroutineCommon.Wait( 0.5f );

        AudioController.Play( "shelf" );

        // The shelf collider is turned off before its animation plays, so it can't be tapped
        // again.
        shelf_door.GetCollider2D().enabled = false;

        shelf_door.Play();
    }

    public void ShelfDoorTweenFinish()
    {
        StartCoroutine( IShelfDoorTweenFinish() );
    }

    private IEnumerator IShelfDoorTweenFinish()
    {
        yield return null;

        EventLock( false , true );
    }

    public void OnGetBattery( int index )
    {
        item.batterys[ index ].IsActive( false );

        // The battery at index 1 is taken out of the remote: the remote object goes back in the
        // scene and the held remote is used up.
        if ( index == 1 ) 
        {
            item.remocon.IsActive = true;

            GetItem.ItemUsed( "リモコン" );

            GetUpScreen.RemoveUpObj( "リモコン" );
        }

        var name = ( index == 0 ) ? "電池A" : "電池B";

        GetItem.ItemGet( "item_3_battery" , name , true );

        GetUpScreen.Show( name );

        // Once any battery has gone into the clock, the two singles are no longer merged.
        if ( Session.GetBool( "battery_set" ) ) return;

        var has = false;

        // has stays false only when both battery objects are gone. Example: taking A then B leaves
        // both inactive, so A and B are swapped for the two-battery item.
        for ( int i = 0 ; i < item.batterys.Count ; i ++ )
        {
            has |= item.batterys[ i ].IsActive();
        }

        if ( !has )
        {
            GetItem.ItemUsed( "電池A" );
            GetItem.ItemUsed( "電池B" );

            GetItem.ItemGet( "item_6_battery" , "電池2本" , true );

            GetUpScreen.Show( "電池2本" );

            GetUpScreen.RemoveUpObj( "電池A" );
            GetUpScreen.RemoveUpObj( "電池B" );
        }
    }

    public void OnSetDoll()
    {
        // Whichever ornament is held decides what goes on the scale; with none held nothing
        // happens.
        var index = GetDollIndex();

        if ( index >= 0 )
        {
            measuring_num.enabled = false;

            // Only the chosen ornament is shown on the scale, and the number display is hidden
            // while it is there.
            GetItem.ItemUsedToFrame( dollinfos[ index ].UpObjTag );

            for ( int i = 0 ; i < dolls.Count ; i ++ )
            {
                if ( !dolls[ i ].IsActive ) continue;

                dolls[ i ].IsActive = false;
            }

            dolls[ index ].IsActive = true;

            var text = "置物" + ( index + 1 ) + "を測りに";

            TextWindowShow_Stage( text );

            AudioController.Play( "st_6_weightscale" );
        }
    }

    private int GetDollIndex()
    {
        // Checked in order 2kg, 3kg, 5kg, so when several are held the lightest takes priority; -1
        // means none is held.
        var index = 0;

        if ( Session.GetBool( "2kg" ) )
        {
            index = 0;
        }
        else if ( Session.GetBool( "3kg") )
        {
            index = 1;
        }
        else if ( Session.GetBool( "5kg" ) )
        {
            index = 2;
        }
        else
        {
            index = -1;
        }

        return index;
    }

    public void OnGetRemocon()
    {
        // Collider and object are both turned off, so the remote can't be picked up again from
        // here.
        item.remocon.IsColl = false;
        item.remocon.IsActive = false;

        GetItem.ItemGet( "item_3_rimokon" , "リモコン" , true );

        GetUpScreen.Show( "リモコン" );
    }

    public void OnRemocon()
    {
        // Flips the front object, then sets the back object to the opposite, so exactly one side
        // is shown. Example: front active → front off, back on, and the item shows its back
        // texture.
        remocons[ 0 ].IsActive = !remocons[ 0 ].IsActive;
        remocons[ 1 ].IsActive = !remocons[ 0 ].IsActive;
        
        var tag = ( remocons[ 0 ].IsActive ) ? "item_3_rimokon" : "item_3_rimokon_back";

        GetItem.ItemTexChange( tag , "リモコン" );
    }

    public void OnGetDoorKey()
    {
        item.door_key.IsActive = false;

        GetItem.ItemGet( "item_2_key" , "ドアの鍵" , true );

        GetUpScreen.Show( "ドアの鍵" );
    }

    public void OnSetBattery2()
    {
        // A held single battery places one battery; both single items are used up at once and
        // battery_count picks the next clock slot.
        if ( Session.GetBool( "電池A" ) || Session.GetBool( "電池B" ) )
        {
            Session.SetBool( "battery_set" , true );

            GetItem.ItemUsed( "電池A" );
            GetItem.ItemUsed( "電池B" );
            
            GetUpScreen.RemoveUpObj( "電池A" );
            GetUpScreen.RemoveUpObj( "電池B" );

            clock_batterys[ battery_count ].IsActive = true;

            battery_count ++;

            if ( battery_count == 2 )
            {
                 StartCoroutine( IClockStart() );
            }
               
        }
        else if ( Session.GetBool( "電池2本" ) )
        {
            // The two-battery item fills every clock slot at once and starts the clock directly.
            GetItem.ItemUsed( "電池2本" );
            
            GetUpScreen.RemoveUpObj( "電池2本" );

            for ( int i = 0 ; i < clock_batterys.Count ; i ++ )
            {
                clock_batterys[ i ].IsActive = true;
            }

            StartCoroutine( IClockStart() );
        }
    }

    private IEnumerator IClockStart()
    {
        EventLock( true , true );

        // Set first so OnBgShow and OnBgClose play and stop the clock sound from now on.
        Session.SetBool( "clock_ok" , true );

        // The battery box object is hidden once the clock is powered.
        clock_batterybox.IsActive = false;

        yield return CoroutineCommon.Wait( 0.5f );

        OnBgUpClose();
        
        EventLock( true , true );

        AudioController.Play( "st_6_clock" );

        // Enabling the Animator is what sets the clock running.
        clock.enabled = true;

        yield return CoroutineCommon.Wait( 0.5f );

        yield return TextWindowEventShow_Stage( "時計に電池" );

        EventLock( true , true );

        yield return null;

        EventLock( false , true );
    }

    public void OnUseDoorKey()
    {
        // The door opens only while the door key is held; the key is not used up here.
        if ( !Session.GetBool( "ドアの鍵" ) ) return;

        EventLock( UI.ToolBarType.All , true );
        
        StartCoroutine( IUseKey() );
    }

    private IEnumerator IUseKey()
    {
        AudioController.Play( "lock_open" );

        yield return CoroutineCommon.Wait( 0.5f );

        yield return stagebehavior.IInputSerif();

        EventLock( UI.ToolBarType.All , true );

        yield return CoroutineCommon.Wait( 0.5f );

        AudioController.Play( "door" );
    
        door.PlayForward();
    }

    public void DoorTweenFinish()
    {
        // Input is locked again before the half-second wait, so nothing can be tapped before
        // IClear takes over.
        EventLock( UI.ToolBarType.All , true );

        StartCoroutine( IDoorTweenFinish() );
    }

    private IEnumerator IDoorTweenFinish()
    {
        yield return CoroutineCommon.Wait( 0.5f );

        AllBgUpClose();

        GetUpScreen.AllClose();
        
        EventLock( UI.ToolBarType.All , true );

        StartCoroutine( IClear() );
    }
}
