/*
 * Runs one escape-room stage. IInit places the player, binds the lock callback and restores a
 * saved item. Public handlers then turn taps into item pickups, item combinations and short
 * coroutine sequences. Progress is kept in Session flags (item tags, tanuki_SEN_ok, key_ok) and in
 * component state such as up_2_toothbrush_03.enabled and tanukilock.IsAnswer, which later handlers
 * test before acting. Several coroutines end by playing an animation or tween, and a matching
 * public ...Finish method starts the coroutine that continues the step. The door chain runs
 * IUseKey, IDoorLockTweenFinish and IDoorTweenFinish, and ends in IClear.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UI;
using EscapeSystem;

using ButtonExtension = StageExtension.ButtonExtension;
using Single = System.Single;

public class Stage02 : BaseGameManager 
{
    //オブジェクト郡
    [System.Serializable]
    public class Item{
      public BgObjEvent paper;
      public UpObjEvent driver;
      public BgObjEvent rustkey;
      public UpObjEvent toothbrush;
      public BgObjEvent dentifrice;
    }
    [SerializeField] private Item item;

    [SerializeField] Animation tanuki_input;
    [SerializeField] Animation tanuki_arm;
    [SerializeField] private BgObjEvent tanuki_switch;
    /// <summary>
    /// Compared with the entered text by plain string equality in TanukiLockCheck, so only this
    /// exact sequence passes.
    /// </summary>
    private string tanuki_answer = "SEN";
    [SerializeField] private Text3DLock tanukilock;

    /// <summary>
    /// Its enabled state doubles as the record that paste has been applied to the toothbrush.
    /// OnToothBrushh and OnRustKey both require it before the key event can start.
    /// </summary>
    [SerializeField] private SpriteRenderer up_2_toothbrush_03;

    [SerializeField] private TweenAlpha key;

    [SerializeField] private TweenExtension.TweenObject door_lock;
    [SerializeField] private TweenPosition door;


    private StageBehavior stagebehavior;
    
    /// <summary>
    /// FadeInit is prepared only under the same fadetime and clearanima test that IClear later uses
    /// to choose FadeStart over EventStart.
    /// </summary>
    protected override IEnumerator IInit()
    {
        yield return base.IInit();
        
        BgMove("2F","廊下");

        GetToolBar.SetLocation();
        
        stagebehavior = gameObject.GetComponent<StageBehavior>();
        stagebehavior.Init(this);
        
        if(fadetime > 0.0f && clearanima)
        {
            GetClear.FadeInit(fadetime,()=>GetClear.EventStart());
        }
        OnBgShowEvent += (string bgtag)=>OnBgShow(bgtag);
        OnBgCloseEvent +=(string bgtag)=> OnBgClose(bgtag);

        tanukilock.OnPushedKeyCheck += TanukiLockCheck;
        
        // When BlackBord already records the paste, the scene copy is hidden and the item is added
        // again with false as the third argument, unlike the true passed on a tap.
        if(BlackBord.GetBool("dentifrice_get")){
            item.dentifrice.IsActive = false;
            GetItem.ItemGet("item_2_dentifrice","歯磨き粉",false);
        }

    }
    protected override IEnumerator IFadeEnd()
    {
        EventLock (ToolBarType.All, true);
        yield return base.IFadeEnd();

        yield return TextWindowEventShow (st_leveltag, "イベント開始");
        
        EventLock (ToolBarType.All, false);
    }  
    /// <summary>
    /// Waits 0.5 s, locks the toolbar, and hides the banner only when an AdManager instance exists.
    /// It then waits one frame before starting the clear.
    /// </summary>
    private IEnumerator IClear()
    {
        yield return CoroutineCommon.Wait(0.5f);

        EventLock(ToolBarType.All,true);

        if(Singleton<AdManager>.Instance != null)
            Singleton<AdManager>.Instance.BannerHide ();
        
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

    public void OnGetDentifrice(){

        item.dentifrice.IsActive = false;
        
        GetItem.ItemGet("item_2_dentifrice","歯磨き粉",true);
        GetUpScreen.Show("歯磨き粉");
    }
    public void OnGetPaper(){
        item.paper.IsActive = false;
        
        GetItem.ItemGet("item_2_pamphlet_01","丸められた紙",true);
        GetUpScreen.Show("丸められた紙");
    }
    /// <summary>
    /// Swaps the crumpled item for the opened one: the old item is marked used, the new one is
    /// added and shown, then the old up-object is removed.
    /// </summary>
    public void OnPaper(){

        GetItem.ItemUsed("丸められた紙");

        GetItem.ItemGet("item_2_pamphlet_02","広げた紙",true);
        GetUpScreen.Show("広げた紙");
        GetUpScreen.RemoveUpObj("丸められた紙");
    }

    public void OnGetDriver(){
        item.driver.IsActive = false;
        
        GetItem.ItemGet("item_2_driver","ドライバー",true);
        GetUpScreen.Show("ドライバー");
    }

    public void OnGetToothBrush_Bag(){
        item.toothbrush.IsActive = false;
        
        GetItem.ItemGet("item_2_toothbrush_01","歯ブラシ(袋)",true);
        GetUpScreen.Show("歯ブラシ(袋)");
    }

    public void OnToothBrushh_Bag(){

        GetItem.ItemUsed("歯ブラシ(袋)");

        GetItem.ItemGet("item_2_toothbrush_02","歯ブラシ",true);
        GetUpScreen.Show("歯ブラシ");
        GetUpScreen.RemoveUpObj("歯ブラシ(袋)");
        TextWindowShow_Stage("歯ブラシの袋を取る");
    }

    public void OnToothBrushh(){

        // && binds tighter than ||, so this fires in two cases: the paste flag is set while the up
        // screen shows the toothbrush, or the toothbrush flag is set while it shows the paste.
        // Either way the paste is consumed and the toothbrush texture changes.
        if(Session.GetBool("歯磨き粉") && GetUpScreen.GetUpObjTag == "歯ブラシ" || Session.GetBool("歯ブラシ") && GetUpScreen.GetUpObjTag == "歯磨き粉"){
         
            up_2_toothbrush_03.enabled = true;

            GetUpScreen.Show("歯ブラシ");
            GetUpScreen.SelectShow("歯ブラシ");
            
            GetItem.ItemUsed("歯磨き粉");
            GetItem.ItemTexChange("item_2_toothbrush_03","歯ブラシ");

            TextWindowShow_Stage("歯ブラシに歯磨き粉");
        }
        else if(Session.GetBool("鍵") && GetUpScreen.GetUpObjTag == "歯ブラシ" && up_2_toothbrush_03.enabled){
            StartCoroutine(IRustKeyEvent());
        }
    }
    public void OnTnukiInputCover(){
        if(!Session.GetBool("ドライバー"))
            return;
        EventLock(true,true);
        GetItem.ItemUsed("ドライバー");
        GetUpScreen.RemoveUpObj("ドライバー");
        tanuki_input.Play();
    }
    public void TanukiAnimaTweenFinish(){
        StartCoroutine(ITanukiAnimaTweenFinish());
    }
    /// <summary>
    /// After the text window it relocks, waits a frame and only then unlocks. ITanukiArmAnimaFinish
    /// and IRustKeyTweenFinish end the same way.
    /// </summary>
    private IEnumerator ITanukiAnimaTweenFinish(){

        yield return TextWindowEventShow_Stage("狸のネジを外す");

        EventLock(true,true);

        yield return null;

        EventLock(false,true);
    }
    /// <summary>
    /// Ignored once the lock is solved. Each tap flips tanuki_switch.IsRender. The arm opens only
    /// when the stored code check passed and the switch is now rendered, so turning it off, or
    /// toggling with a wrong code, just plays the button sound.
    /// </summary>
    public void OnTnukiSwitch(){

        if(tanukilock.IsAnswer)
            return;
        
        tanuki_switch.IsRender = !tanuki_switch.IsRender;

        if(
            Session.GetBool("tanuki_SEN_ok") &&
            tanuki_switch.IsRender
        )
        {
            StartCoroutine(ITanukiArmAnimaStart());
        }
        else
        {
            AudioController.Play("lock_btn");
        }
    }
    
    /// <summary>
    /// Overwrites the flag on every entry, so a later wrong entry clears a correct one. Either
    /// order works: with the switch already rendered, entering the answer starts the arm here;
    /// entering it first leaves the flag for OnTnukiSwitch.
    /// </summary>
    private void TanukiLockCheck(string value){
        Session.SetBool("tanuki_SEN_ok",value ==tanuki_answer);
        if(
            Session.GetBool("tanuki_SEN_ok") &&
            tanuki_switch.IsRender
        )
        {
            StartCoroutine(ITanukiArmAnimaStart());
        }
    }
    private IEnumerator ITanukiArmAnimaStart(){

        // Set before any wait so that further switch taps return early while this sequence runs.
        tanukilock.IsAnswer = true;

        EventLock(true,true);

        yield return CoroutineCommon.Wait(0.5f);

        AudioController.Play("lock_open");

        yield return CoroutineCommon.Wait(0.5f);
        OnBgUpClose();

        yield return CoroutineCommon.Wait(0.5f);
        tanuki_arm.Play();
    }
    public void TanukiArmAnimaFinish(){
        StartCoroutine(ITanukiArmAnimaFinish());
    }
    private IEnumerator ITanukiArmAnimaFinish(){

        yield return TextWindowEventShow_Stage("狸の腕が上がる");

        EventLock(true,true);

        yield return null;

        EventLock(false,true);
    }

    public void OnGetRustKey(){

        item.rustkey.IsActive = false;
        
        GetItem.ItemGet("item_2_rustkey","鍵",true);
        GetUpScreen.Show("鍵");
    }
    public void OnRustKey(){
        
        if(Session.GetBool("歯ブラシ") && up_2_toothbrush_03.enabled)
        {
            StartCoroutine(IRustKeyEvent());
        }
    }
    /// <summary>
    /// key_ok is set at once, before the waits, so OnUseKey treats the key as usable from this
    /// point. The toothbrush is consumed and the key tween plays.
    /// </summary>
    private IEnumerator IRustKeyEvent(){
        Session.SetBool("key_ok",true);
        EventLock(true,true);
        GetItem.ItemUsed("歯ブラシ");
        yield return CoroutineCommon.Wait(0.5f);
        GetUpScreen.Show("鍵");
        GetUpScreen.RemoveUpObj("歯ブラシ");

        EventLock(true,true);
        yield return CoroutineCommon.Wait(0.5f);
        AudioController.Play("st_2_4_wipe");
        key.PlayForward();
    }
    public void RustKeyTweenFinish(){
        StartCoroutine(IRustKeyTweenFinish());
    }
    private IEnumerator IRustKeyTweenFinish(){
        GetItem.ItemTexChange("item_2_key","鍵");

        yield return CoroutineCommon.Wait(0.5f);

        yield return TextWindowEventShow_Stage("鍵を磨く");

        EventLock(true,true);

        yield return null;

        EventLock(false,true);
    }

    /// <summary>
    /// Closes an open text window silently first. Holding the key without key_ok only shows a stage
    /// text; with key_ok, the toolbar is locked and the door sequence starts.
    /// </summary>
    public void OnUseKey(){
        
        if(GetTextWindow.IsActive){
            GetTextWindow.OnClose_NoSound();
        }
        
        if(Session.GetBool("鍵")){
            if(Session.GetBool("key_ok")){
                EventLock(ToolBarType.All,true);
                StartCoroutine(IUseKey());
            }
            else{
              TextWindowShow_Stage("サビ鍵使用");
            }
        }
    }
    private IEnumerator IUseKey(){
        EventLock(ToolBarType.All,true);

        AudioController.Play("lock_open");

        yield return CoroutineCommon.Wait(0.5f);

        yield return stagebehavior.IInputSerif();

        EventLock(true,true);

        yield return CoroutineCommon.Wait(0.5f);

        door_lock.PlayForward();
    }
    public void DoorLockTweenFinish(){
        StartCoroutine(IDoorLockTweenFinish());
    }
    private IEnumerator IDoorLockTweenFinish(){

        yield return CoroutineCommon.Wait(0.5f);

        AudioController.Play("door");

        door.PlayForward();
    }
    public void DoorTweenFinish(){
        StartCoroutine(IDoorTweenFinish());
    }
    /// <summary>
    /// Closes every up view and the up screen, then locks the toolbar before IClear adds its own
    /// 0.5 s wait.
    /// </summary>
    private IEnumerator IDoorTweenFinish(){
        yield return CoroutineCommon.Wait(0.5f);

        AllBgUpClose();

        GetUpScreen.AllClose(false);

        EventLock(ToolBarType.All,true);

        StartCoroutine(IClear());
    }
}
