/*
 * Runs a stage built on a chain of unlocks. A text lock opens the shelf, and moving the socks
 * exposes the remote. The battery lights the remote's lamp, and the lit remote starts the fan,
 * whose memo animation allows the memo to be taken. Once the memo is collected the poster reveals
 * the key, and the key starts the door sequence that ends in IClear. Steps hand off through
 * Session flags (fan_start, memo_getok, item tags) and through component state such as
 * remocon_lamp.enabled and shelf_lock.IsAnswer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UI;
using EscapeSystem;

using ButtonExtension = StageExtension.ButtonExtension;
using Single = System.Single;

public class Stage03 : BaseGameManager 
{
     //オブジェクト郡
    [System.Serializable]
    public class Item{
     public BgObjEvent battery;
     public BgObjEvent remocon;
     public BgObjEvent key;
     public BgObjEvent memo;
    }
    [SerializeField] Item item;
    [SerializeField] Text3DLock shelf_lock;
    /// <summary>
    /// Matched by exact string equality in ShelfLockCheck; any other entry does nothing.
    /// </summary>
    private string shelflock_answer = "SOCS";
    [SerializeField] TweenExtension.TweenObject socks;

    [SerializeField] SpriteRenderer bgsocks;

    [SerializeField] BgObjEvent battery;

    [SerializeField] SpriteRenderer remocon_lamp;
    /// <summary>
    /// Two remote objects kept opposite each other: when index 0 is active the item uses texture
    /// item_3_rimokon, otherwise it uses the _back texture.
    /// </summary>
    [Malee.Reorderable]
    [SerializeField] StageExtension.BgObjEventList remocons;

    [SerializeField] Animation memo;
    [SerializeField] BgObjEvent poster;

    [SerializeField] TweenPosition door;

    private StageBehavior stagebehavior;
    
    protected override IEnumerator IInit()
    {
        yield return base.IInit();
        
        BgMove("2F","脱衣所");

        GetToolBar.SetLocation();

        stagebehavior = gameObject.GetComponent<StageBehavior>();
        stagebehavior.Init(this);

        if(fadetime > 0.0f && clearanima)
        {
            GetClear.FadeInit(fadetime,()=>GetClear.EventStart());
        }
        OnBgShowEvent += (string bgtag)=>OnBgShow(bgtag);
        OnBgCloseEvent +=(string bgtag)=> OnBgClose(bgtag);

        shelf_lock.OnPushedKeyCheck += ShelfLockCheck;
    }
    protected override IEnumerator IFadeEnd()
    {
        EventLock (ToolBarType.All, true);
        yield return base.IFadeEnd();

        yield return TextWindowEventShow (st_leveltag, "イベント開始");
        
        EventLock (ToolBarType.All, false);
    }  
    private IEnumerator IClear()
    {
        yield return CoroutineCommon.Wait(0.5f);

        EventLock(ToolBarType.All,true);

        if(Singleton<AdManager>.Instance != null)
            Singleton<AdManager>.Instance.BannerHide ();

        // The fan sound is turned off here, before the clear screen starts.
        stagebehavior.FanSoundOff();

        yield return null;
        if(fadetime > 0.0f && clearanima)
        {
            GetClear.FadeStart();
        }
        else
        {
            GetClear.EventStart();
        }
    }
    protected override void BgMovedEvent (string bgtag)
    {
        base.BgMovedEvent (bgtag);
        stagebehavior.BgMovedEvent(bgtag);
    }
    private void OnBgShow(string bgtag)
    {
        
    }
    private void OnBgClose(string bgtag)
    {
        
    }

    private void SetItemUpSerif()
    {
    }


    /// <summary>
    /// Until the lock is solved a tap opens the lock view; afterwards it goes straight to the
    /// shelf.
    /// </summary>
    public void OnShelf(){
        
        if(!shelf_lock.IsAnswer){
            stagebehavior.OnBgUpShow("脱衣所の棚ロック");
        }
        else{
            stagebehavior.OnBgC_Shelf();
        }
    }
    private void ShelfLockCheck(string value){
         if(shelflock_answer == value){
            StartCoroutine(IShelfOpen());
        }
    }
    private IEnumerator IShelfOpen(){
        AudioController.Play("lock_open");

        EventLock(true,true);
        // Set here so that the next OnShelf skips the lock view.
        shelf_lock.IsAnswer = true;

        yield return stagebehavior.IInputSerif();

        EventLock(true,true);
        yield return CoroutineCommon.Wait(0.5f);

        OnBgUpClose();

        EventLock(true,true);
        yield return CoroutineCommon.Wait(0.5f);
        stagebehavior.OnBgC_Shelf();

        yield return null;

        EventLock(false,true);
    }

    /// <summary>
    /// Collision is switched off so the socks cannot restart the tween. ISocksTweenFinish then
    /// makes the remote tappable and shows the moved socks.
    /// </summary>
    public void OnSocks(){
        EventLock(true,true);
        socks.IsColl = false;
        socks.PlayForward();
    }
    public void SocksTweenFinish(){
        StartCoroutine(ISocksTweenFinish());
    }
    private IEnumerator ISocksTweenFinish(){

        item.remocon.IsColl = true;
        bgsocks.enabled = true;

        yield return null;

        EventLock(false,true);
    }
    /// <summary>
    /// Needs both the remote flag and the lit lamp, and only IUseBattery enables the lamp.
    /// </summary>
    public void OnFan(){
        if(
            Session.GetBool("リモコン") && 
            remocon_lamp.enabled    
        )
        {
            StartCoroutine(IFanAnimaStart());
        }
    }
    public void OnGetRemocon(){
        item.remocon.IsActive = false;

        GetItem.ItemGet("item_3_rimokon","リモコン",true);
        GetUpScreen.Show("リモコン");
    }
    /// <summary>
    /// Without the battery each tap flips sides. If remocons[0] was active it becomes inactive,
    /// remocons[1] becomes active and the _back texture is set; the next tap reverses this. Once
    /// the lamp is lit, only the front side starts the fan, and OnRemocon starts it once.
    /// </summary>
    public void OnRemocon(){
        
        if(!remocon_lamp.enabled){
            remocons[0].IsActive = !remocons[0].IsActive;
            remocons[1].IsActive = !remocons[0].IsActive;

            var texname = remocons[0].IsActive ? "item_3_rimokon" : "item_3_rimokon_back";
            GetItem.ItemTexChange(texname,"リモコン");
        }
        else if(
            remocons[0].IsActive && 
            !Session.GetBool("fan_start")
        )
        {

            StartCoroutine(IFanAnimaStart());
        }
    }
    private IEnumerator IFanAnimaStart(){
        AudioController.Play("st_3_remocon");
        // fan_start is set first so that OnRemocon cannot start this again. The remote is consumed
        // and all views are closed before the fan plays.
        Session.SetBool("fan_start",true);

        EventLock(true,true);
        AllBgUpClose();
        GetUpScreen.AllClose(false);

        GetItem.ItemUsed("リモコン");
        GetUpScreen.RemoveUpObj("リモコン");
        
        EventLock(true,true);
        yield return CoroutineCommon.Wait(0.5f);
        stagebehavior.OnBgC_FanAnimaStart();
        yield return TextWindowEventShow_Stage("リモコンで扇風機ON");

        EventLock(true,true);
        memo.Play();
    }

    public void MemoAnimaFinish(){
        StartCoroutine(IMemoAnimaFinish());
    }
    private IEnumerator IMemoAnimaFinish(){
        // OnGetMemo returns early until this flag is set.
        Session.SetBool("memo_getok",true);

        yield return TextWindowEventShow_Stage("メモ落ちる");

        EventLock(true,true);

        yield return null;

        EventLock(false,true);
    }

    public void OnGetMemo(){
        if(!Session.GetBool("memo_getok"))
            return;

        item.memo.IsActive = false;
        GetItem.ItemGet("item_3_notes","メモ",true);
        GetUpScreen.Show("メモ");
    }

    public void OnGetBattery(){
        item.battery.IsActive = false;
        GetItem.ItemGet("item_3_battery","電池",true);
        GetUpScreen.Show("電池");
    }
    public void OnUseBattery(){
        if(!Session.GetBool("電池"))
            return;

        StartCoroutine(IUseBattery());
    }
    private IEnumerator IUseBattery(){


        EventLock(true,true);
        GetItem.ItemUsed("電池");
        GetUpScreen.RemoveUpObj("電池");
        battery.IsColl = false;
        battery.IsRender = true;   
        yield return CoroutineCommon.Wait(0.5f);

        // Forces the front side whichever side was showing, so the lit remote is ready for
        // OnRemocon.
        remocons[0].IsActive = true;
        remocons[1].IsActive = false;
        GetItem.ItemTexChange("item_3_rimokon","リモコン");

        yield return CoroutineCommon.Wait(0.5f);
        remocon_lamp.enabled = true;
        yield return TextWindowEventShow_Stage("リモコンに電池");


        EventLock(true,true);
        yield return null;

        EventLock(false,true);        
    }

    public void OnPoster(){
        // The poster responds only after the memo pickup has set item.memo.IsActive to false. It
        // then shows, stops taking taps and activates the key.
        if(item.memo.IsActive)
            return;
        
        poster.IsRender = true;
        poster.IsColl = false;

        item.key.IsActive = true;
        
    }
    public void OnGetKey(){
        item.key.IsActive = false;
        GetItem.ItemGet("item_3_key","鍵",true);
        GetUpScreen.Show("鍵");
    }
    public void OnUseKey(){
        if(Session.GetBool("鍵")){
            EventLock(ToolBarType.All,true);
            StartCoroutine(IUseKey());
        }
    }
    private IEnumerator IUseKey(){
        AudioController.Play("lock_open");

        yield return CoroutineCommon.Wait(0.5f);

        yield return stagebehavior.IInputSerif();

        EventLock(ToolBarType.All,true);

        yield return CoroutineCommon.Wait(0.5f);

        AudioController.Play("door");

        door.PlayForward();
    }
    /// <summary>
    /// Locks the toolbar before handing over to IDoorTweenFinish, which closes all views and starts
    /// IClear.
    /// </summary>
    public void DoorTweenFinish(){
        EventLock(ToolBarType.All,true);
        StartCoroutine(IDoorTweenFinish());
    }
    private IEnumerator IDoorTweenFinish(){
        yield return CoroutineCommon.Wait(0.5f);

        AllBgUpClose();

        GetUpScreen.AllClose(false);

        EventLock(ToolBarType.All,true);

        StartCoroutine(IClear());
    }
}
