/*
 * Runs a stage built around a cloth that cycles between wet and dry. The wet cloth is hung and the
 * plugged-in dryer dries it through a tween. The dry cloth wipes the table, and wetting it again
 * in OnOnsen lets it wipe the door dirt. The rocker key enables every rockerkeys sprite. A sprite
 * lock whose entry must match doorlock_answer opens the doors and leads to IClear. Handlers
 * coordinate through Session flags (cloth_get, dryer_on, item tags) and through visibility flags
 * on cloth_01, cloth_02, dryer and table_hint, so the cloth and the dryer can be placed in either
 * order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UI;
using EscapeSystem;

using ButtonExtension = StageExtension.ButtonExtension;
using Single = System.Single;

public class Stage04 : BaseGameManager 
{
    //オブジェクト郡
     [System.Serializable]
    public class Item{
      public BgObjEvent cloth;
      public BgObjEvent rockerkey;
      public BgObjEvent dryer;
    }
    [SerializeField] Item item;

    /// <summary>
    /// Every sprite is enabled when the key is used, and rockerkeys[0].enabled then serves as the
    /// test for an already-unlocked rocker.
    /// </summary>
    [Malee.Reorderable]
    [SerializeField] StageExtension.SpriteRenderList  rockerkeys;

    [SerializeField] BgObjEvent dryer;

    [SerializeField] SpriteRenderer bg_dryer;

    [SerializeField] BgObjEvent cloth_01;
    [SerializeField] TweenExtension.TweenObject cloth_02;
    [Malee.Reorderable]
    [SerializeField] StageExtension.SpriteRenderList dryer_winds;

    [SerializeField] TweenExtension.TweenObject table_hint;
    [SerializeField] SpriteRenderer table_dirt;

    [SerializeField] BgObjEvent door_dirt_01;
    [SerializeField] UpObjEvent door_dirt_02;

    [SerializeField] SpriteLock door_lock;
    /// <summary>
    /// Compared with the entered values through ListEqual in DoorLockCheck; any entry that does not
    /// match is ignored.
    /// </summary>
    private List<int> doorlock_answer = new List<int>(){3,2,4};
    [Malee.Reorderable]
    [SerializeField] StageExtension.TweenObjectList doors;


    private StageBehavior stagebehavior;
    
    protected override IEnumerator IInit()
    {
        yield return base.IInit();
        
        BgMove("2F_1","浴室");

        GetToolBar.SetLocation();

        stagebehavior = gameObject.GetComponent<StageBehavior>();
        stagebehavior.Init(this);

        if(fadetime > 0.0f && clearanima)
        {
            GetClear.FadeInit(fadetime,()=>GetClear.EventStart());
        }
        OnBgShowEvent += (string bgtag)=>OnBgShow(bgtag);
        OnBgCloseEvent +=(string bgtag)=> OnBgClose(bgtag);

        door_lock.OnCheck += DoorLockCheck;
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

    public void OnGetCloth(){
        item.cloth.IsActive = false;
        GetItem.ItemGet("item_4_cloth_01","濡れた布",true);
        GetUpScreen.Show("濡れた布");
    }

    public void OnGetRockerKey(){
        item.rockerkey.IsActive = false;
        GetItem.ItemGet("item_4_key","ロッカーの鍵",true);

        GetUpScreen.Show("ロッカーの鍵");
    }
    /// <summary>
    /// Without the key flag, a tap only opens rocker view 0, and only if it was unlocked earlier.
    /// With the flag, the unlock sequence runs.
    /// </summary>
    public void OnUseRockerKey(){
        if(!Session.GetBool("ロッカーの鍵")){
            if(rockerkeys[0].enabled){
                stagebehavior.OnBgC_Rocker(0);
            }
        }
        else
        {
            StartCoroutine(IUseRockerKey());
        }
    }
    private IEnumerator IUseRockerKey(){

        AudioController.Play("lock_open");
        EventLock(true,true);

        for (int i = 0; i < rockerkeys.Count; i++)
        {
            rockerkeys[i].enabled = true;
        }
        GetItem.ItemUsed("ロッカーの鍵");
        GetUpScreen.RemoveUpObj("ロッカーの鍵");

        yield return CoroutineCommon.Wait(0.5f);

        yield return stagebehavior.IInputSerif();

        EventLock(true,true);
        yield return CoroutineCommon.Wait(0.5f);

        stagebehavior.OnBgC_Rocker(0);
        
        EventLock(true,true);

        yield return null;

        EventLock(false,true);
    }

    public void OnGetDryer(){
        item.dryer.IsActive = false;
        GetItem.ItemGet("item_4_hairdryer","ドライヤー",true);
        GetUpScreen.Show("ドライヤー");
    }
    /// <summary>
    /// obj is the tapped object, which stops taking taps. The dryer is placed and consumed. If the
    /// cloth is already hung (cloth_02 rendered), drying starts now; otherwise a stage text shows
    /// and drying waits for OnUseCloth_GuestRoom.
    /// </summary>
    public void OnUseDryer(BgObjEvent obj){
        if(!Session.GetBool("ドライヤー"))
            return;

        obj.IsColl = false;
        dryer.IsActive = true;
        bg_dryer.enabled = true;

        GetItem.ItemUsed("ドライヤー");
        GetUpScreen.RemoveUpObj("ドライヤー");

        if(cloth_02.IsRender){
            StartCoroutine(IUseCloth_GuestRoom());
        }
        else{
            TextWindowShow_Stage("コンセントにドライヤー");
        }
    }
    /// <summary>
    /// Requires the dry cloth. Clears cloth_get so the cloth can be hung again, hides the hung
    /// cloth and rewinds cloth_02 (value 1, then ResetToBeginning), and swaps the dry item for a
    /// wet one.
    /// </summary>
    public void OnOnsen(){
         if(!Session.GetBool("乾いた布"))
            return;

        Session.SetBool("cloth_get",false);

        cloth_02.IsRender = false;
        cloth_02.value = 1f;
        cloth_02.ResetToBeginning();
        cloth_01.IsRender = false;
        cloth_01.IsActive = true;

        GetItem.ItemUsed("乾いた布"); 
        GetUpScreen.RemoveUpObj("乾いた布");  

        GetItem.ItemGet("item_4_cloth_01","濡れた布",true);

        TextWindowShow_Stage("布を濡らす");
    }
    /// <summary>
    /// The branch depends on the wet flag. Without it, a hung cloth is taken down as the dry item
    /// once dryer_on is set, and cloth_get is set. With it, and cloth_get clear, the cloth is hung
    /// and the wet item consumed; drying starts at once only if the dryer is already active,
    /// otherwise OnUseDryer starts it later.
    /// </summary>
    public void OnUseCloth_GuestRoom(){

        if(!Session.GetBool("濡れた布")){
            if(cloth_01.IsRender && Session.GetBool("dryer_on")){
                
                Session.SetBool("cloth_get",true);

                cloth_01.IsActive = false;
                GetItem.ItemGet("item_4_cloth_02","乾いた布",true);
                GetUpScreen.Show("乾いた布");
            }
        }
        else{
            if(!Session.GetBool("cloth_get")){
                cloth_01.IsRender = true;
                cloth_02.IsRender = true;

                GetItem.ItemUsed("濡れた布");
                GetUpScreen.RemoveUpObj("濡れた布");  

                if(dryer.IsActive){
                     StartCoroutine(IUseCloth_GuestRoom());
                }

            }
        }
    }
    /// <summary>
    /// Locks, waits 0.5 s, starts the dryer sound and wind sprites, waits 1 s, then plays cloth_02;
    /// ClothTweenFinish continues.
    /// </summary>
    private IEnumerator IUseCloth_GuestRoom(){

        EventLock(true,true);
        
        yield return CoroutineCommon.Wait(0.5f);

        AudioController.Play("st_4_drier");

        for (int i = 0; i < dryer_winds.Count; i++)
        {
            dryer_winds[i].enabled = true;
        }

        yield return CoroutineCommon.Wait(1f);

        cloth_02.PlayForward();
    }
    public void ClothTweenFinish(){
        StartCoroutine(IClothTweenFinish());
    }
    private IEnumerator IClothTweenFinish(){

        // dryer_on stays set, so from now on OnUseCloth_GuestRoom lets the dry cloth be taken
        // down.
        Session.SetBool("dryer_on",true);

        cloth_02.IsRender = false;

        yield return CoroutineCommon.Wait(0.5f);

        AudioController.Stop("st_4_drier",0.1f);
 
         for (int i = 0; i < dryer_winds.Count; i++)
        {
            dryer_winds[i].enabled = false;
        }



      
       yield return TextWindowEventShow_Stage("布を乾かす");
       
       EventLock(true,true);

        yield return null;

        EventLock(false,true);
    }
    /// <summary>
    /// Without the dry cloth this only opens the hint view, and only while table_hint is not
    /// rendered. With the dry cloth, the wipe tween plays and the dry cloth is consumed.
    /// </summary>
    public void OnTableDirt(){
        if(!Session.GetBool("乾いた布")){
            if(!table_hint.IsRender){
                stagebehavior.OnBgUpShow("客室のテーブルのヒント");
            }
        }
        else{

            AudioController.Play("st_2_4_wipe");

            EventLock(true,true);

            table_hint.PlayForward();
            GetItem.ItemUsed("乾いた布"); 
            GetUpScreen.RemoveUpObj("乾いた布");  
        }
    }
    public void TableDirtTweenFinish(){
        StartCoroutine(ITableDirtTweenFinish());
    }
    private IEnumerator ITableDirtTweenFinish(){

        // If door dirt remains, a wet cloth is added back so the door can still be wiped.
        if(door_dirt_01.IsActive){
            GetItem.ItemGet("item_4_cloth_01","濡れた布",true);
        }

        table_dirt.enabled = false;
        table_hint.IsRender = false;

        yield return TextWindowEventShow_Stage("机の水を拭く");

        EventLock(true,true);

        yield return null;

        EventLock(false,true);
    }

   
    /// <summary>
    /// Needs the wet flag. Both door dirt objects are hidden, and the wet cloth is consumed only
    /// when table_hint is not rendered.
    /// </summary>
    public void OnDoorDirt(){
        if(!Session.GetBool("濡れた布"))
            return;

        AudioController.Play("st_2_4_wipe");

        door_dirt_01.IsActive = false;
        door_dirt_02.IsActive = false;


        TextWindowShow_Stage("扉の汚れを拭く");
        if(!table_hint.IsRender){
            GetItem.ItemUsed("濡れた布"); 
            GetUpScreen.RemoveUpObj("濡れた布");  
        }

    }

    private void DoorLockCheck(List<int> values){
        if(values.ListEqual(doorlock_answer)){
            StartCoroutine(IDoorOpen());
        }

    }
    /// <summary>
    /// Locks, plays the open sound, waits, and runs IInputSerif. It then closes the up view and
    /// plays every door tween together.
    /// </summary>
    private IEnumerator IDoorOpen(){
        EventLock(ToolBarType.All,true);

        AudioController.Play("lock_open");

        yield return CoroutineCommon.Wait(0.5f);

        yield return stagebehavior.IInputSerif();

        EventLock(ToolBarType.All,true);

        yield return CoroutineCommon.Wait(0.5f);

        OnBgUpClose();
        
        EventLock(ToolBarType.All,true);

        yield return CoroutineCommon.Wait(0.5f);

        AudioController.Play("door");
        
        for (int i = 0; i < doors.Count; i++)
        {
            doors[i].PlayForward();
        }

        
    }
    /// <summary>
    /// Locks the toolbar before IDoorTweenFinish closes all views and starts IClear.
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
