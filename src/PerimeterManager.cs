/*
 * Runs level progress for the perimeter-drawing game: the current level index, page math, star
 * scoring and the gates on entering a level, which use free tries and ads. Awake calls FnmInit,
 * which sets the static _Instance, listens for the startGame event, parses the score bands from
 * config and works out the page count and current page. FnDrawLineScore stores the star count and
 * finish state, and FnPointOver then reads them to save stars, unlock the next level, spend a try
 * and queue the result panel. The entry methods set the shared ad callbacks before FnAdvSureBtn
 * loads an ad. The ad SDK's reward or load result then runs those callbacks.
 */
using System;
using System.Collections.Generic;
using MyDebug;
using QFramework;
using QFramework.PerimeterGame;
using UniRx;
using UnityEngine;
using Log = MyDebug.Log;

public class PerimeterManager : MonoBehaviour
{
    public static PerimeterManager _Instance;

    //分值比例数组   5个长度
    private float[] fltScoreRatio;
    //页数
    private int intPageCount;
    //星星数
    private int int_StarCount;
    //完成标识  0 失败   1-4星
    private int int_FinishState;
    
    //当前关卡数
    private int intPointNum; //0开始
    //广告发放奖励类型    0 时钟  1补差次数
    private int intAdvType;
    //游戏结束
    private bool isGameStop;
    ///广告发放奖励
    private int intAdvRewardType;
    /// <summary>
    /// start (1001) is the global config id that FnmInit reads the score ratios from, and startGame
    /// (1002) is used as an EventCenter event id.
    /// </summary>
    public enum EnumGameManager
    {
        start = 1001,
        startGame,
        end,
    }
    /// <summary>
    /// Handed to the SDK as the rewarded-video reward callback in FnLoadRewardAd. It is set only in
    /// the per-level-video branch (ad state 1) of FnSelectPoint and FnOtherPoint.
    /// </summary>
    private Action act_RewardAdv;
    /// <summary>
    /// Runs after a reward has been credited, from FnmAdvRewardToCha or FnmMandatoryAdvReward. It
    /// holds where the player goes next: into the game, to the next level or to the over panel.
    /// </summary>
    private Action act_AfterAdv;
    /// <summary>
    /// Invoked only when a full-screen ad fails to load. An empty action means the player simply
    /// stays where they were.
    /// </summary>
    private Action act_FailLoadAdv;
    /// <summary>
    /// Zero-based level indices that skip all ad gating and try spending, so the first three levels
    /// are always free.
    /// </summary>
    private List<int> list_NoContains = new List<int>() { 0,1,2};
    /// <summary>
    /// Tracks whether the box panel is open, so FnOpenBox and FnCloseBox each act once per toggle.
    /// </summary>
    private bool isOpened = false;
    void Awake()
    {
        FnmInit();
    }
    
    void OnDestroy()
    {
        // Unregisters the listener added in FnmInit, so the event center doesn't keep calling into
        // a destroyed component.
        EventCenter.RemoveListener((int)EnumGameManager.startGame, FnStartGame);
    }
    /// <summary>
    /// 获取点数据
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    public PointData FnGetPointData(int num) {
        // num is a zero-based index. Values at or past the list count return null instead of
        // throwing.
        if (num < CacheDataControl.Instance.ClsCacheData.AllPointList.Count) {
               return     CacheDataControl.Instance.ClsCacheData.AllPointList[num];       
        }

        return null;
    }

    #region 属性

    ///分值比例数组   5个长度
    public float[] FltScoreRatio => fltScoreRatio;
    //关卡中文
    public string StrPointName {
        get {
            // Config ids are one-based, so the zero-based intPointNum is shifted by one. Level
            // index 0 reads id 1.
            return FBDataControl.Instance.FnGetNameById(intPointNum + 1);
        }
    }
    
    //算法中文
    public string StrFormulaName {
        get {
            return FBDataControl.Instance.FnGetFormulaNameById(intPointNum + 1);
        }
    }
    //算法详情
    public string StrFormulaDetailName {
        get {
            return FBDataControl.Instance.FnGetDetailFormulaNameById(intPointNum + 1);
        }
    }
    //关卡数
    public int IntPointNum => intPointNum;

    //最大关卡数 
    public int IntMaxPointNum {
        get {
            // Total level count from config. It drives the page count and the upper bound in
            // FnOtherPoint.
            return FBDataControl.Instance.IntMaxNum;
        }
    }
    //总星星
    public int IntTotalStar {
        get {
            return CacheDataControl.Instance.ClsCacheData.Int_TotalStar;
        }
    }
    //星星数
    public int IntStarCount => int_StarCount;

    ///完成标识  0 失败   1-4星
    public int Int_FinishState => int_FinishState;

    public int IntPointStarCount {
        get {
            // The star value from global config. It is separate from int_StarCount, which is
            // earned by the latest round.
            return GlobalDataControl.Instance.Cls_GloablValueData.Int_StarCount;
        }
    }
    //当前页数
    public int IntPageNum {
        // The page lives in the cached save data, not in this component. The setter writes there
        // without saving.
        get => CacheDataControl.Instance.ClsCacheData.IntPageNum;
        set => CacheDataControl.Instance.ClsCacheData.IntPageNum = value;
    }
    //最大页数
    public int IntPageCount {
        get {
            return intPageCount;
        }
    }

    //关卡生长速度
    public float Flt_GrowthSpeed {
        get {
            return GlobalDataControl.Instance.Cls_GloablValueData.Flt_GrowthSpeed;
        }
    }
    
    //角度转换速度
    public float Flt_AngleSpeed {
        get {
            return GlobalDataControl.Instance.Cls_GloablValueData.Flt_AngleSpeed;
        }
    }
    //线条宽度
    public float Flt_LineWidth {
        get {
            return GlobalDataControl.Instance.Cls_GloablValueData.Flt_LineWidth;
        }
    }
    //转换角度次数
    public int Int_AngleTimes => GlobalDataControl.Instance.Cls_GloablValueData.Int_AngleTimes;


    public bool IsGameStop => isGameStop;

    //音乐是否开启
    public bool IsMusic
    {
        get => CacheDataControl.Instance.ClsGameSet.Is_Music;
        set
        {
            // The setter only stores and saves the flag. It does not call the audio manager, which
            // is switched in FnStartGame.
            CacheDataControl.Instance.ClsGameSet.Is_Music=value;
            FnmOnSetChange();
        }
    }

    //音效是否开启
    public bool IsSound
    {
        get => CacheDataControl.Instance.ClsGameSet.Is_Sound;
        set
        {
            CacheDataControl.Instance.ClsGameSet.Is_Sound=value;
            FnmOnSetChange();
        }
    }
    #endregion

    /// <summary>
    /// 初始化
    /// </summary>
    private void FnmInit() {
        // Assigned first, before any config reads that could throw, so other code can reach this
        // instance from Awake onward.
        _Instance = this;
        isGameStop = true;
        // FnStartGame runs each time startGame is broadcast and is unregistered in OnDestroy.
        EventCenter.AddListener((int)EnumGameManager.startGame, FnStartGame);

        intPointNum = 0;
        //初始化分数比例
        string[] strsScore = GlobalDataControl.Instance.FnGetStrValueById((int)EnumGameManager.start).Split('|');
        // Config id 1001 holds at least four '|'-separated values in ten-thousandths, and each is
        // divided by 10000. For example "1000|1000|1000|500" gives 0.1, 0.1, 0.1 and 0.05. Fewer
        // than four parts throws, and float.Parse uses the current culture.
        fltScoreRatio = new float[] { 1,float.Parse(strsScore[0])/10000,float.Parse(strsScore[1]) / 10000, float.Parse(strsScore[2]) / 10000, float.Parse(strsScore[3]) / 10000 };
        // Slot 0 becomes the remainder, so the five ratios sum to 1. With the example it is 1 -
        // 0.35 = 0.65, the lowest score that earns a star.
        fltScoreRatio[0] = 1- fltScoreRatio[1]- fltScoreRatio[2]- fltScoreRatio[3]- fltScoreRatio[4];
        
        //游戏开始
        isGameStop = false;
        //计算总关卡页数
        if (IntMaxPointNum % Const.Int_PagePointCount == 0) {
            intPageCount = 0;
        }else {
            intPageCount = 1;
        }
        // Ceiling division of levels by page size. With 12 per page, 30 levels give 1 + 30 / 12 =
        // 3 pages and 24 levels give 0 + 2 = 2.
        intPageCount += IntMaxPointNum / Const.Int_PagePointCount;
        //计算当前页数
        FnFigurePageNum();
    }

    /// <summary>
    /// 开始游戏
    /// </summary>
    private void FnStartGame() {
        //播放背景声音
        GameLogic.Instance.Cls_AudioManager.FnPlayBg("BG_BackMusic");
        // The background track always starts, then gets switched off if music is disabled.
        // Switches are sent only to turn sound off, so an enabled setting keeps the audio
        // manager's current state.
        if (!IsMusic)
        {
            //播放背景声音开关
            GameLogic.Instance.Cls_AudioManager.FnSetBgOnOff(IsMusic);
        }
        if (!IsSound)
        {
            //音效开关
            GameLogic.Instance.Cls_AudioManager.FnSetEffectOnOff(IsSound);
        }
    }

    private void FnmOnSetChange()
    {
        // Persists the sound settings right after each change through IsMusic or IsSound.
        CacheDataControl.Instance.FnSaveSetData();
    }
    /// <summary>
    /// 计算当前页数
    /// </summary>
    public void FnFigurePageNum() {
        // Counts unlocked levels with at least one star. 12 such levels put the page at 13 / 12...
        // that is, 12 / 12 + 1 = 2. 11 such levels stay on page 1. Never past the last page.
        var list = CacheDataControl.Instance.ClsCacheData.AllPointList.FindAll(x => x.IsUnLock && x.Int_StarCount > 0)??new List<PointData>();
        IntPageNum = Mathf.Min((list.Count / Const.Int_PagePointCount) + 1, intPageCount);  
    }

    /// <summary>
    /// 靶面计算   每个点区域计算
    /// </summary>
    public string FnDrawLineScore(float pointScore,float perimeter) {
        int_StarCount = 0;
        // The accepted ceiling is 1 plus tolerance / (perimeter + tolerance). With a tolerance of
        // 10 and a perimeter of 90, the ratio is 0.1, so scores up to 1.1 still count.
        float fltratio = GlobalDataControl.Instance.Cls_GloablValueData.Flt_FaultTolerant/ (perimeter + GlobalDataControl.Instance.Cls_GloablValueData.Flt_FaultTolerant); //加上容错率
        string str = "不行!";

        // Bands are cumulative sums of fltScoreRatio. With 0.65/0.1/0.1/0.1/0.05: below 0.65 or
        // above 1 + fltratio fails, [0.65, 0.75) gives 1 star, [0.75, 0.85) gives 2 and [0.85,
        // 0.95) gives 3. Anything from 0.95 up to the ceiling is "perfect": still 3 stars but
        // finish state 4. For example, 0.97 gives 3 stars and state 4.
        if (pointScore < fltScoreRatio[0] || pointScore > 1 + fltratio) {
            int_StarCount = 0;
            int_FinishState = 0;
        }else if (pointScore >= fltScoreRatio[0] && pointScore < fltScoreRatio[0]+ fltScoreRatio[1]) {
            int_StarCount = 1;
            int_FinishState = 1;
            str = "加油!";
        }else if (pointScore >= fltScoreRatio[0] + fltScoreRatio[1] && pointScore < fltScoreRatio[0] + fltScoreRatio[1] + fltScoreRatio[2]) {
            int_StarCount = 2;
            int_FinishState = 2;
            str = "不错!";
        }
        else if (pointScore >= fltScoreRatio[0] + fltScoreRatio[1] + fltScoreRatio[2] && pointScore < fltScoreRatio[0] + fltScoreRatio[1] + fltScoreRatio[2] +fltScoreRatio[3]) {
            int_StarCount = 3;
            int_FinishState = 3;
            str = "超棒!";
        }else {
            int_StarCount = 3;
            int_FinishState = 4;
            str = "完美!";
        }
        return str;
    }

    /// <summary>
    /// 关卡完成....     
    /// </summary>
    public void FnPointOver() {
        string restart = "重来";
        // Stars are stored before the unlock and try spending, and everything is saved at the end
        // of the method. The 2-second panel callback fires after that save.
        CacheDataControl.Instance.FnSetSatrCount(intPointNum, int_StarCount);
        FnmNextPointUnlock(int_StarCount);
        // Try spending applies only outside the free levels and when Int_Platform is non-zero. Ad
        // state 1 spends a per-level try, state 2 a shared one.
        if (!list_NoContains.Contains(intPointNum) &&
            GlobalDataControl.Instance.Cls_GloablValueData.Int_Platform != 0)
        {
            switch (GlobalDataControl.Instance.Cls_GloablValueData.Int_AdvState)
            {
                //广告的次数
                case 1:
                    CacheDataControl.Instance.ClsCacheData.AllPointList[intPointNum].Int_ChaCount--;
                    break;
                //插屏广告
                case 2:
                    // The shared count is floored at 0. When it runs out, a full-screen ad is
                    // forced at once, and both its reward and its load failure unpause and open
                    // the over panel.
                    CacheDataControl.Instance.ClsCacheData.Int_ChaCount = Mathf.Max(0, CacheDataControl.Instance.ClsCacheData.Int_ChaCount - 1);
                    Debug.Log("剩余次数 : "+ CacheDataControl.Instance.ClsCacheData.Int_ChaCount);
                    if (CacheDataControl.Instance.ClsCacheData.Int_ChaCount <= 0)
                    {
                        act_AfterAdv = () =>
                        {
                            EventCenter.BroadCast<bool>((int)UIGamePanel.EnumGame.pause, false);
                            UIMgr.OpenPanel<UIOverPanel>();
                        };
                        act_FailLoadAdv = act_AfterAdv;
                        FnAdvSureBtn();
                    }
                    break;
            }

         
        }
        // Opens the result panel 2 seconds later with the restart label. AddTo(this) disposes the
        // timer if this component's GameObject is destroyed first.
        Observable.Timer(TimeSpan.FromSeconds(2)).Subscribe(_ =>
        {
            UIMgr.OpenPanel<UIOverPanel>( data: new UIOverPanelData(restart));
        }).AddTo(this);
        
        CacheDataControl.Instance.FnSaveCacheData();
    }
    /// <summary>
    /// 解锁关卡
    /// </summary>
    /// <param name="starCount"></param>
    private void FnmNextPointUnlock(int starCount) {
        // Only a cleared round (at least one star) unlocks anything, and the last level has no
        // next level to unlock.
        if (starCount > 0) {
            if (intPointNum < (CacheDataControl.Instance.ClsCacheData.AllPointList.Count-1)) {
                // In ad state 2, unlocking also grants the page-completion bonus that
                // FnmMandatoryAdvWelfareCount works out for the level just cleared.
                CacheDataControl.Instance.ClsCacheData.AllPointList[intPointNum + 1].IsUnLock = true;
                //解锁后强制观看最后的奖励
                if (GlobalDataControl.Instance.Cls_GloablValueData.Int_AdvState == 2)
                {
                    //1 广告视频 2 强制插屏
                    CacheDataControl.Instance.ClsCacheData.Int_ChaCount += FnmMandatoryAdvWelfareCount(intPointNum);
                }
            }
        }
    }

    #region 各种按钮处理

    /// <summary>
    /// 打开第几页
    /// </summary>
    /// <param name="pageNum"></param>
    public bool FnOtherPage(int pageNum) {
        // pageNum is one-based. It returns false for out-of-range pages and for the page already
        // shown, so the caller can skip a refresh.
        if (pageNum < 1 || pageNum > intPageCount || pageNum == IntPageNum) {
            return false;
        }
        IntPageNum = pageNum;
        return true;
    }

    /// <summary>
    /// 打开第几关
    /// </summary>
    /// <param name="pointNum"></param>
    public bool FnSelectPoint(int pointNum) {
        // pointNum is one-based from the selector. Index pointNum - 1 must exist in AllPointList.
        if (!CacheDataControl.Instance.ClsCacheData.AllPointList[pointNum - 1].IsUnLock)
        {
            FnmShowTip1("关卡未解锁");
            return false;
        }
        // Set before the ad checks, so FnmAdvRewardToCha, which reads intPointNum, credits this
        // level's try even when entry is deferred until after a video.
        intPointNum = pointNum - 1;
        if (!list_NoContains.Contains(intPointNum) &&
            GlobalDataControl.Instance.Cls_GloablValueData.Int_Platform != 0)
        {
            switch (GlobalDataControl.Instance.Cls_GloablValueData.Int_AdvState)
            {
                //1 广告视频 2 强制插屏
                //广告的次数
                case 1:
                    act_RewardAdv =FnmAdvRewardToCha;
                    intAdvRewardType = 0;
                    PointData pointData = CacheDataControl.Instance.ClsCacheData.AllPointList[intPointNum];
                    // With no free tries left, the player either gets a video offer, whose reward
                    // enters the game through act_AfterAdv, or a tip panel if no video chances
                    // remain. Either way entry is refused for now.
                    if (pointData.Int_ChaCount <= 0)
                    {
                        if (pointData.Int_VedioCount > 0) {
                            FnmShowAdvPanel("本关免费次数已用完，看视频可免费进入。");
                            act_AfterAdv = () => { //进入关卡
                                UIMgr.ClosePanel<UISelectPanel>();
                                UIMgr.OpenPanel<UIGamePanel>();
                            };
                        }else {
                            UIMgr.OpenPanel<UITipPanel>(UILevel.PopUI);
                        }
                        return false;
                    }
                    break;  
                case 2:
                    // When the shared count is used up, a forced full-screen ad must finish before
                    // entry. A failed load does nothing, so the selector stays open.
                    if (CacheDataControl.Instance.ClsCacheData.Int_ChaCount <= 0)
                    {
                        act_AfterAdv = () => { //进入关卡
                            UIMgr.ClosePanel<UISelectPanel>();
                            UIMgr.OpenPanel<UIGamePanel>();
                        };
                        act_FailLoadAdv = () => { };
                        FnAdvSureBtn();
                        return false;
                    }
                    break;
            }
        }
        UIMgr.OpenPanel<UIGamePanel>();
        // The guide opens over the game panel only for the first level and only while the cache
        // still flags it as needed.
        if (intPointNum==0 && CacheDataControl.Instance.ClsCacheData.IsNeedGuide)
        {
            UIMgr.OpenPanel<UIGuidePanel>();
        }
        return true;
    }

    /// <summary>
    /// 下一关   上一关
    /// </summary>
    /// <param name="value"></param>
    public bool FnOtherPoint(int value)
    {
        // value is a relative step. Stepping back from index 0 or forward from IntMaxPointNum - 1
        // returns false without any change.
        if ((value < 0 && intPointNum == 0) || (value > 0 && intPointNum >= IntMaxPointNum - 1))
        {
            return false;
        }
        int tarValue = intPointNum + value;
        if (!list_NoContains.Contains(tarValue) &&
            GlobalDataControl.Instance.Cls_GloablValueData.Int_Platform != 0)
        {
            switch (GlobalDataControl.Instance.Cls_GloablValueData.Int_AdvState)
            {
                //1 广告视频 2 强制插屏
                //广告的次数
                case 1:
                    // Moved to the target only when the reward comes, so FnmAdvRewardToCha credits
                    // the target level and a cancelled offer leaves the current level in place.
                    act_RewardAdv = () => { intPointNum = tarValue; FnmAdvRewardToCha(); };
                    // The gate checks the target level's tries, not the current one's. Refusals
                    // return false and leave intPointNum where it was.
                    if (CacheDataControl.Instance.ClsCacheData.AllPointList[tarValue].Int_ChaCount <= 0)
                    {
                        if (CacheDataControl.Instance.ClsCacheData.AllPointList[tarValue].Int_VedioCount > 0){
                                FnmShowAdvPanel("本关免费次数已用完，看视频可免费进入。");
                                act_AfterAdv = () => {   //进入关卡
                                UIMgr.ClosePanel<UIOverPanel>();
                                EventCenter.BroadCast<int>((int)UIGamePanel.EnumGame.nextPoint, value);
                            };
                            return false;
                        }else
                        {
                            UIMgr.OpenPanel<UITipPanel>(UILevel.PopUI);
                            return false;
                        }
                    }
                    break;  
                //插屏广告
                case 2:
                    if (CacheDataControl.Instance.ClsCacheData.Int_ChaCount <= 0)
                    {
                        act_AfterAdv = () => { //进入关卡
                            // The index moves only after the forced ad pays out. A failed load
                            // leaves both the level and the over panel as they were.
                            intPointNum = tarValue;
                            UIMgr.ClosePanel<UIOverPanel>();
                            EventCenter.BroadCast<int>((int)UIGamePanel.EnumGame.nextPoint, value);
                        };
                        act_FailLoadAdv = () => { };
                        FnAdvSureBtn();
                        return false;
                    }
                    break;
            }
        }
        // The broadcast carries the step value, not the new index. Listeners read IntPointNum for
        // the level itself.
        intPointNum = tarValue;
        EventCenter.BroadCast<int>((int)UIGamePanel.EnumGame.nextPoint, value);
        return true;
    }

    private void FnmShowTip1(string content)
    {
        // A lightweight popup through the tips panel that UIMonoManager opens in Start, so it
        // needs that Start to have run.
        UIMonoManager.Instance.Cls_UITips.FnPopupTips(content);
    }
    
    private void FnmShowTip2(string content)
    {
        UIMgr.OpenPanel<UITipPanel>(UILevel.PopUI,data: new UITipPanelData(content));
    }

    #endregion


    #region 百度盒子

    /// <summary>
    /// 百度盒子打开
    /// </summary>
    public void FnOpenBox()
    {
        // isOpened is set even when Const.b_isShowGamebox hides the box, so later calls return
        // early until FnCloseBox runs.
        if (isOpened)
            return;
        if (Const.b_isShowGamebox)
        {
            UIMgr.OpenPanel("UIGameBox", UILevel.Const);
        }
        isOpened = true;
    }

    /// <summary>
    /// 百度盒子关闭
    /// </summary>
    public void FnCloseBox()
    {
        if (!isOpened)
            return;
        UIManager.Instance.HideUI("UIGameBox");
        isOpened = false;
    }

    #endregion

    #region 广告处理

    public void FnAdvSureBtn() {
        // Loads an ad of the kind set by the config ad state and shows the loading mask. Any state
        // other than 1 or 2 does nothing, so the stored callbacks never fire.
        switch (GlobalDataControl.Instance.Cls_GloablValueData.Int_AdvState) {
            case 1:
                Log.Invoke("播放激励性广告");
                GameLogic.Instance.Cls_Advertising.LoadRewardAd(FnLoadRewardAd);
                FnOpenAdMask();
                break;
            case 2:
                Log.Invoke("播放强制性广告");
                EventCenter.BroadCast<bool>((int)UIGamePanel.EnumGame.pause, false);
                GameLogic.Instance.Cls_Advertising.LoadFullScreenVideoAd(FnLoadFullScreenRewardAd);
                FnOpenAdMask();
                break;
        }
    }
    /// <summary>
    /// 加载强制性广告
    /// </summary>
    /// <param name="ad"></param>
    private void FnLoadFullScreenRewardAd(ByteDance.Union.FullScreenVideoAd ad)
    {
       
        // On a failed load, the tip is shown, the mask is closed and act_FailLoadAdv runs.
        // Otherwise the ad is shown with FnmMandatoryAdvReward as its reward callback.
        if (ad == null) {
            FnmShowTip2("无法加载广告");
            UIMgr.ClosePanel<UIMaskPanel>();
            act_FailLoadAdv?.Invoke();
            return;
        }
        EventCenter.BroadCast<bool>((int)UIGamePanel.EnumGame.pause, false);
        GameLogic.Instance.Cls_Advertising.ShowFullScreenVideoAd(FnmMandatoryAdvReward);
    }
    
    /// <summary>
    /// 打开广告加载遮罩
    /// </summary>
    private void FnOpenAdMask() {
        UIMgr.OpenPanel<UIMaskPanel>(UILevel.PopUI, data:new UIMaskPanelData {
            Content = "加载中",
            Delay = 10f
        });
    }

    /// <summary>
    /// 加载激励性广告
    /// </summary>
    /// <param name="ad"></param>
    private void FnLoadRewardAd(ByteDance.Union.RewardVideoAd ad)
    {
        // The showAd event is broadcast whether or not the ad loaded. On success the SDK runs
        // act_RewardAdv when it grants the reward.
        if (ad == null) {
            FnmShowTip2("无法加载广告");
            UIMgr.ClosePanel<UIMaskPanel>();
        }else {
            GameLogic.Instance.Cls_Advertising.ShowRewardAd(act_RewardAdv);
        }
        EventCenter.BroadCast((int)UIGamePanel.EnumGame.showAd);
    }
    /// <summary>
    /// 显示广告界面
    /// </summary>
    /// <param name="content"></param>
    private void FnmShowAdvPanel(string content) {
        UIMgr.OpenPanel<UIAdvPanel>(UILevel.PopUI, data: new UIAdvPanelData(content));
    }
    /// <summary>
    /// 广告发放奖励   广告的额外免费次数
    /// </summary>
    private void FnmAdvRewardToCha() {
        // Trades one video chance for one free try on the level at intPointNum, then runs
        // act_AfterAdv, saves and disposes the loaded ads.
        PointData pointData = CacheDataControl.Instance.ClsCacheData.AllPointList[intPointNum];
        pointData.Int_VedioCount--;
        pointData.Int_ChaCount++;
        act_AfterAdv?.Invoke();
        //存储关卡数据
        CacheDataControl.Instance.FnSaveCacheData();
        //用完即释放防止出问题
        GameLogic.Instance.Cls_Advertising.DisposeAds();
    }
    
    /// <summary>
    /// 强制性广告发放奖励  广告的额外免费次数
    /// </summary>
    private void FnmMandatoryAdvReward()
    {
        Debug.Log("强制性广告发放奖励");
        // Adds the bonus stored by FnmMandatoryAdvWelfareCount. act_AfterAdv is called without a
        // null check; each state-2 path in this class sets it before calling FnAdvSureBtn.
        CacheDataControl.Instance.ClsCacheData.Int_ChaCount+=CacheDataControl.Instance.ClsCacheData.Int_RewardCount;
        act_AfterAdv();
        //存储关卡数据
        CacheDataControl.Instance.FnSaveCacheData();
        //用完即释放防止出问题
        GameLogic.Instance.Cls_Advertising.DisposeAds();
    }
    /// <summary>
    /// 计算强制广告奖励，解锁遮罩一条增加奖励一条
    /// </summary>
    /// <param name="pointNum"></param>
    /// <returns></returns>
    private int FnmMandatoryAdvWelfareCount(int pointNum) {
        // pointNum is zero-based, so a bonus is due only at levels 0, 12, 24 and so on (with 12
        // per page). Each page pays once, as recorded in Dic_Reward. Any other level, or a page
        // already paid, returns 0.
        int pageNum = pointNum / Const.Int_PagePointCount; //每页12个
        int Int_ChaCount = 0; 
        int lastValue = 0;
        //12个解锁一个完结奖励
        if (!(pointNum % Const.Int_PagePointCount == 0) || 
            (CacheDataControl.Instance.ClsCacheData.Dic_Reward.ContainsKey(pageNum) && CacheDataControl.Instance.ClsCacheData.Dic_Reward[pageNum])){
            return Int_ChaCount;
        }
        // The config table is cumulative, so the amount returned is the difference between two
        // entries. With [3,5,8], page 1 returns 5 - 3 = 2 and page 0 returns 3. Pages past the end
        // reuse the last two entries, so page 5 returns 8 - 5 = 3.
        if(GlobalDataControl.Instance.Cls_GloablValueData.Int_RewardCount.Length> pageNum){
            lastValue= (pageNum == 0? 0: GlobalDataControl.Instance.Cls_GloablValueData.Int_RewardCount[pageNum-1]);
            Int_ChaCount = GlobalDataControl.Instance.Cls_GloablValueData.Int_RewardCount[pageNum];
        }else{
            lastValue = GlobalDataControl.Instance.Cls_GloablValueData.Int_RewardCount[GlobalDataControl.Instance.Cls_GloablValueData.Int_RewardCount.Length-2];
            Int_ChaCount = GlobalDataControl.Instance.Cls_GloablValueData.Int_RewardCount[GlobalDataControl.Instance.Cls_GloablValueData.Int_RewardCount.Length - 1];
        }
        // The cumulative value is stored for later FnmMandatoryAdvReward payouts. Only the
        // difference from the previous entry goes into the immediate grant.
        CacheDataControl.Instance.ClsCacheData.Int_RewardCount = Int_ChaCount;
        Int_ChaCount -= lastValue;
        CacheDataControl.Instance.ClsCacheData.Dic_Reward[pageNum] = true;
        
        return Int_ChaCount;
    }

    #endregion
}
