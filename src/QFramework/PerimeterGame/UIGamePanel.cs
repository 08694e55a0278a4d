/*
 * Runs one level of a perimeter-drawing game inside a QFramework UI panel. The player holds on the
 * background to grow a straight vertical line. On release, that line is turned joint by joint
 * until it wraps onto the outline of the level's loaded shape model. FnmInit wires buttons and
 * EventCenter events, then FnmInitPoint loads the shape prefab, draws four dashed guide pieces
 * split by the manager's score ratios and resets drawing state. A press starts IEDrawLine; a
 * release scores the length in FnmWhenMouseUp and starts IEDownLine, which calls FnmCalculation
 * every fixed update until FnmPointOver shows stars, assessment and sounds. The drawn points live
 * in the shared v3_DrawLineList, and the field v3Po is reused as scratch by several methods, so
 * their call order matters.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using D2D;                      //动效
using System.Collections;
using System;
using UniRx;
using System.Linq;
using QFramework;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using LORSAFEN.Extension;

namespace QFramework.PerimeterGame
{
	/// <summary>
	/// Per-level state is reset by FnmReSet rather than by reopening the panel; isPointPause,
	/// int_IsDrawLine and isOvering together decide which input and which coroutine steps are
	/// allowed.
	/// </summary>
	public class UIGamePanel : UIPanel
	{
        /// <summary>
        /// nextPoint reuses the value of BaseEventMode.PointNumClick, the event id FnOtherPoint is
        /// subscribed to in FnmInit; the other two values are plain numbers with no listener in
        /// this class.
        /// </summary>
        public enum EnumGame { pause = 2010, nextPoint = (int)BaseEventMode.PointNumClick, showAd = 2011 }
		/// <summary>
		/// QMsg messages are ignored; this panel reacts only through the EventCenter listeners
		/// added in FnmInit and removed in OnClose.
		/// </summary>
		protected override void ProcessMsg (int eventId, QMsg msg)
		{
		}

        /// <summary>
        /// Touch surface for drawing: its TouchEventTrigger down and up handlers start and stop the
        /// line.
        /// </summary>
        [SerializeField]
        public RawImage RawImg_BG;
        [SerializeField]
        public Text Text_PointNum;
        [SerializeField]
        public Button Btn_Set;
        [SerializeField]
        public Image Btn_Formula;
        /// <summary>
        /// The four dashed pieces share one parent; FnmCreatePrefab moves that parent under the
        /// loaded model so it takes the model's scale, and FnmRecirclePrefab moves it back before
        /// the model is destroyed.
        /// </summary>
        [SerializeField]
        public Transform Lre_DashLine0;
        [SerializeField]
        public Transform Lre_DashLine1;
        [SerializeField]
        public Transform Lre_DashLine2;
        [SerializeField]
        public Transform Lre_DashLine3;
        [SerializeField]
        public Transform Lre_Line;
        [SerializeField]
        public Text Text_Tip;
        [SerializeField]
        public Image Tr_Formula;
        [SerializeField]
        public Image Img_Tip;
        [SerializeField]
        public Image Btn_TipsClose;
        [SerializeField]
        public Image Img_DetailBtn;
        [SerializeField]
        public Image Tr_DetailFormula;
        [SerializeField]
        public Image Img_DetailClose;
        [SerializeField]
        public Image Img_DetailRoot;
        [SerializeField]
        public Image Btn_DetailClose;
        [SerializeField]
        public Image Img_DetailTip;
        [SerializeField]
        public RectTransform Tr_SetPanel;
        [SerializeField]
        public Button Btn_Sound;
        [SerializeField]
        public Button Btn_Music;
        [SerializeField]
        public Button Btn_Quit;
        [SerializeField]
        public Button Btn_Continue;
        /// <summary>
        /// Tutorial reference line; FnGuideLine reparents it under the model and points it straight
        /// up by the total length.
        /// </summary>
        [SerializeField]
        public Transform Lre_GuideLine;
        [SerializeField]
        public RectTransform Tr_Assess;
        [SerializeField]
        public Image Img_Assess0;
        [SerializeField]
        public Text Text_Assess0;
        [SerializeField]
        public Image Img_Assess1;
        [SerializeField]
        public Image Img_Assess2;
        [SerializeField]
        public Text Text_Assess1;
        [SerializeField]
        public Image Img_Assess;
        [SerializeField]
        public Image Img_Perfect;
        [SerializeField]
        public Image Img_Effect;
        /// <summary>
        /// Result bar; its width (through rectTr_value) is tweened to one of the arrflt_StarPos
        /// widths when a level ends.
        /// </summary>
        [SerializeField]
        public Image Img_value;
        [SerializeField]
        public Image Img_win;
        [SerializeField]
        public Image Img_stage1;
        [SerializeField]
        public Image Img_stage2;
        [SerializeField]
        public Image Img_stage3;
        /// <summary>
        /// Shown by IEDownLine while the released line settles, hidden again by FnOtherPoint.
        /// </summary>
        [SerializeField]
        public Image Img_AllMask;

        public const string NAME = "UIGamePanel";

        /// <summary>
        /// Result bar widths. Index = finish state 0 to 4 gives the target width, and indexes 1 to
        /// 4 are also the widths at which star 1, star 2, star 3 and the crown light up in
        /// FnShowCurrLineStar; index 4 (485) is the full bar.
        /// </summary>
        private float[] arrflt_StarPos = new []{ 310f,310f,385f,454f,485f};
        /// <summary>
        /// Seconds for one full offset cycle of the flowing-light material on dash pieces 1 to 3.
        /// </summary>
        private float flt_FlowTime = 10f;
        /// <summary>
        /// Degrees per fixed update that the released line turns toward its model edge, overwritten
        /// from the manager in FnmInit. With a negative value such as the default -10, each step in
        /// FnmCalculation turns toward the target edge.
        /// </summary>
        private float flt_AngleSpeed = -10;             //角度增幅
        /// <summary>
        /// Height added to the growing tip per step in IEDrawLine and IEGuideDrawLine, in the
        /// model's local units.
        /// </summary>
        private float flt_GrowthSpeed = 0.05f;          //线长增幅
        private float flt_LineWidth = 0.03f;            //线条宽度
        /// <summary>
        /// Index of the vertex with the largest x, set by FnmPMGetMaxXNum; stays -1 until some
        /// later vertex beats vertex 0.
        /// </summary>
        private int int_MaxXNum = -1;

        private int int_CurrlineLength;
        private RectTransform rectTr_value;
        /// <summary>
        /// Drawn length in perimeter units (height * flt_LenRatio), set on release and compared
        /// with FltPerimeter when the result bar is shown.
        /// </summary>
        private float flt_DrawLine;                      //当前画的长度
        /// <summary>
        /// Gate for the star-check subscription; true only when the finish state is above 0.
        /// </summary>
        private bool is_DrawCurrline;                      //是否开始画现阶段的线
        private IDisposable dis_StarCheck;                 //上一次结算的星星检测订阅

        private PerimeterManager cls_Manager;
        private ResLoader resLoader;
        private DrawLineModel clsModel;
        private LineRenderer lre_Line;
        private LineRenderer[] lre_DashLines;
        /// <summary>
        /// Drawn polyline in the model's local space. Index 0 is the fixed start at model vertex 0
        /// and the last entry is the growing tip; after release, points up to int_DotNum are
        /// already snapped onto model edges and the rest are still turning.
        /// </summary>
        private List<Vector3> v3_DrawLineList;
        private Material mat_Line;
        private Color color_Init;
        /// <summary>
        /// Computed as -flt_AngleSpeed + 0.1, so with -10 it is 10.1 degrees: any gap smaller than
        /// one step plus that margin is closed in a single snap instead of overshooting.
        /// </summary>
        private float flt_LimitAngle;                           //限制角度 ：最小弧度角 * 的二倍
        /// <summary>
        /// Perimeter units per local unit, FltPerimeter / Flt_TotalLen. Example: a perimeter of 20
        /// over a total length of 4 gives 5, so a drawn height of 2 reads 10.0cm.
        /// </summary>
        private float flt_LenRatio;                             //线条长度比
        /// <summary>
        /// Fractions of Flt_TotalLen for dash pieces 0, 1 and 2; each piece covers its own fraction
        /// starting where the previous piece ended.
        /// </summary>
        private float[] flt_ScoreRatio;                         //评分比
        /// <summary>
        /// Drawn height over Flt_TotalLen, passed to the manager's FnDrawLineScore; 1.0 is the
        /// exact length.
        /// </summary>
        private float flt_PointScore;
        private int int_IsDrawLine;                             //判断现在画的长度情况：0 ： 未点击鼠标；1 ： 点击鼠标；2 ： 现在点击结束了，但是线条矫正还在执行
        /// <summary>
        /// Joint the tail currently turns around in FnmCalculation; it only increases during one
        /// settle and FnmReSet puts it back to 0.
        /// </summary>
        private int int_DotNum;                                 //判断是在哪两个点之间进行角度动画
        private int[] int_ScoreCount;

        /// <summary>
        /// True while the settings panel is hidden and false while it is shown: FnmInit's first
        /// FnmIsOpenSetPanel call leaves it true with the panel off, and every later call flips it.
        /// </summary>
        private bool isSet;                             //检测设置面板是否打开
        /// <summary>
        /// While true, both mouse handlers ignore input and IEDownLine skips FnmCalculation;
        /// FnmIsOpenSetPanel flips it rather than setting it.
        /// </summary>
        private bool isPointPause;                      //判断本关是否暂停
        /// <summary>
        /// Set by FnmPointOver; while true the settings and continue buttons do nothing. FnmReSet
        /// clears it.
        /// </summary>
        private bool isOvering;                         //游戏是否结束
        /// <summary>
        /// Set when settling reaches the last joint it can advance to, or right on release when
        /// only one segment was drawn; the next snap then ends the level, and FnmPMDeal stops
        /// bending.
        /// </summary>
        private bool isDrawOver;                        //画的长度是否超过最大长度
        /// <summary>
        /// True when FnmCheckPassModel finds a vertex triple that passes FnmCheckPassSideByDot;
        /// only then is intPMNums allocated and FnmPMDeal active.
        /// </summary>
        private bool isPM;
        /// <summary>
        /// Per vertex, how many following joints FnmPMDeal bends while the tail turns around that
        /// vertex; filled by FnmPMInit through FnmAddCount.
        /// </summary>
        private int[] intPMNums;                        //通过模型那里辐射的直线数量
        /// <summary>
        /// Scratch vector shared by several methods; FnmAllDashLine relies on FnmGetRatioList
        /// leaving the last interpolated point in it.
        /// </summary>
        private Vector3 v3Po;                           //用在过度的点
        private Transform trTemp;
        /// <summary>
        /// Set by IEGuideDrawLine once the guided line reaches full length; a guided release before
        /// that reports GuideSuccess false.
        /// </summary>
        private bool isEnough;

        /// <summary>
        /// The last element of Flt_ReaLLenList is read as the total outline length, while the other
        /// entries are used elsewhere as single edge lengths.
        /// </summary>
        private float Flt_TotalLen                      //总长
        {
            get { return clsModel.Flt_ReaLLenList[clsModel.Flt_ReaLLenList.Length - 1];}
        }

        #region 初始参数

        /// <summary>
        /// Order matters: cls_Manager and resLoader must exist before FnmInitPoint loads the
        /// prefab, and lre_Line, lre_DashLines and v3_DrawLineList must be built before
        /// FnmInitPoint, since FnmAllDashLine and FnmReSet write to them.
        /// </summary>
        private void FnmInit()
        {
            cls_Manager = PerimeterManager._Instance;
            resLoader = ResLoader.Allocate();
            cls_Manager.FnCloseBox();                           //关闭盒盖子
            int_CurrlineLength = 485;
            rectTr_value = Img_value.transform.GetComponent<RectTransform>();

            flt_AngleSpeed = cls_Manager.Flt_AngleSpeed;
            flt_GrowthSpeed = cls_Manager.Flt_GrowthSpeed;
            flt_LineWidth = cls_Manager.Flt_LineWidth;
            flt_LimitAngle = -flt_AngleSpeed + 0.1f;
            flt_ScoreRatio = cls_Manager.FltScoreRatio;

            isPointPause = true;

            Img_AllMask.SetActive(false);
            Tr_Assess.gameObject.SetActive(false);
            Img_Effect.gameObject.SetActive(false);
            // Spins the effect image without end: 180 degrees every 3 seconds, each loop
            // continuing from the angle the last one reached.
            Img_Effect.transform.DORotate(new Vector3(0, 0, 180), 3).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
            #region 按钮事件

            // This first call flips isPointPause from the true set above to false, hides the
            // settings panel, shows the model and leaves isSet true.
            FnmIsOpenSetPanel();
            
            Btn_Set.onClick.AddListener(FnmIsOpenSetPanel);
            Btn_Continue.onClick.AddListener(FnmIsOpenSetPanel);
            // Quit closes this panel and opens the level select panel without its open animation.
            Btn_Quit.onClick.AddListener(() =>
            {
                this.CloseSelf();
                UIMgr.GetPanel<UISelectPanel>();
                UIMgr.OpenPanel<UISelectPanel>(UILevel.Common,new UISelectPanelData() {DontPanelAnim = true});     
            });
            Btn_Music.onClick.AddListener(FnmMusicControl);
            Btn_Sound.onClick.AddListener(FnmSoundControl);

            TouchEventTrigger.Get(Btn_Formula.gameObject).onClick = FnmShowFormula;               //公式说明
            TouchEventTrigger.Get(Btn_TipsClose.gameObject).onClick = FnCloseFormula;
            TouchEventTrigger.Get(Tr_Formula.gameObject).onClick = FnCloseFormula;
            TouchEventTrigger.Get(Img_DetailBtn.gameObject).onClick = FnShowDetailFormula;
            TouchEventTrigger.Get(Btn_DetailClose.gameObject).onClick = FnCloseDetailFormula;
            TouchEventTrigger.Get(Img_DetailClose.gameObject).onClick = FnCloseDetailFormula;

            // Both handlers check int_IsDrawLine, so a new press is ignored while a released line
            // is still settling.
            TouchEventTrigger.Get(RawImg_BG.gameObject).onDown = FnmOnMouse0Down;                 //鼠标点击画线
            TouchEventTrigger.Get(RawImg_BG.gameObject).onUp = FnmOnMouse0Up;                     //鼠标抬起停止

            ///下一关卡事件
            EventCenter.AddListener<int>((int)BaseEventMode.PointNumClick, FnOtherPoint);

            // These events come from the tutorial flow; each toggles part of the layout or drives
            // guided drawing.
            EventCenter.AddListener<bool>((int)BaseEventMode.SetShowHideLine, FnShowHideLine);
            EventCenter.AddListener<bool>((int)BaseEventMode.SetFormulaShowHide, FnSetFormula);
            EventCenter.AddListener<bool>((int)BaseEventMode.SetGuideLineShowHide, FnSetGuideLine);
            EventCenter.AddListener<bool>((int)BaseEventMode.SetDashLineShowHide, FnSetDashLine);
            EventCenter.AddListener((int)BaseEventMode.PointGuideLine, FnGuideLine);
            EventCenter.AddListener<bool>((int)BaseEventMode.PintGuideDraw, FnGuideDraw);
            EventCenter.AddListener((int)BaseEventMode.PintGuideOver, FnGuideOver);
            #endregion

            v3_DrawLineList = new List<Vector3>();

            //线上的长度提示文字
            Text_Tip.gameObject.SetActive(true);
            // The tip text is later reparented under the model by FnmCreatePrefab and stays
            // disabled until a press starts drawing.
            Text_Tip.text = "0cm";
            Text_Tip.color = new Color(0.6039216f, 0.42745098f, 0.19607843f);
            Text_Tip.fontSize = 25;
            Text_Tip.enabled = false;

            lre_Line = Lre_Line.GetComponent<LineRenderer>();
            lre_Line.enabled = true;
            lre_Line.widthMultiplier = flt_LineWidth;
            // Captured so FnmStopFlicker can restore the line colour after the failure flicker.
            color_Init = lre_Line.startColor;

            lre_DashLines = new[]
            {
                Lre_DashLine0.GetComponent<LineRenderer>(),
                Lre_DashLine1.GetComponent<LineRenderer>(),
                Lre_DashLine2.GetComponent<LineRenderer>(),
                Lre_DashLine3.GetComponent<LineRenderer>()
            };
            for (int i = 0; i < lre_DashLines.Length; i++)
            {
                lre_DashLines[i].widthMultiplier = flt_LineWidth;
            }

            // Builds the first level, sets the button markers from the saved music and sound
            // settings, then starts the flowing light on the dash pieces.
            FnmInitPoint();
            FnmSetDataSet();
            FnmLineFlow();
        }
        #endregion

        #region 初始值

        /// <summary>
        /// The level number is shown 1-based. If the dash pieces cannot be built, the level is left
        /// paused and FnmReSet is never reached.
        /// </summary>
        private void FnmInitPoint()
        {

            //设置模型
            Text_PointNum.text = "关卡 " + (cls_Manager.IntPointNum + 1);

            FnmCreatePrefab();
            if (FnmDrawDashLine() == false)                                    //绘制辅助的虚线
            {
                MyDebug.LogError("绘制虚线失败");
                isPointPause = true;
                return;
            }
            FnmReSet();
            FnmPMInit();
        }

        /// <summary>
        /// Starts or restarts drawing on the current model: lines go back to the UI layer, helper
        /// texts and lines reappear, and the polyline becomes two copies of vertex 0, a fixed
        /// anchor plus a tip that IEDrawLine grows. FnOtherPoint also calls this to replay a level,
        /// and it ends by broadcasting LoadLevelSuccess.
        /// </summary>
        public void FnmReSet()
        {
            FnShowHideLine(true);
            FnmShowOrHideSubTxt(true);
            FnmShowOrHideSubLine(true);

            int_IsDrawLine = 0;
            int_DotNum = 0;
            v3_DrawLineList.Clear();
            v3_DrawLineList.Add(clsModel.V3_DotList[0]);
            v3_DrawLineList.Add(clsModel.V3_DotList[0]);
            // Emptying the renderer hides the previous attempt until drawing pushes new points.
            lre_Line.positionCount = 0;

            isPointPause = false;
            isOvering = false;
            isDrawOver = false;

            // The shape fill becomes transparent at once; it fades in again only on success in
            // FnmPointOver.
            FnmShowOrHideImg(false,0.0f);
            FnShowLineStarInit();
            EventCenter.BroadCast(Common.BDEvent.FuncEventType.LoadLevelSuccess);
        }

        private void FnmSetDataSet()
        {
            // Child 0 of each button is its off marker, so it is shown exactly when that setting
            // is off.
            FnmCloseImg(Btn_Music.transform, !PerimeterManager._Instance.IsMusic);
            FnmCloseImg(Btn_Sound.transform, !PerimeterManager._Instance.IsSound);
        }

        #endregion

        #region 事件内容


        /// <summary>
        /// Serves both the settings and the continue button. The panel is set from the old isSet
        /// and the model from its opposite before isSet flips, so panel and model are always in
        /// opposite states.
        /// </summary>
        private void FnmIsOpenSetPanel()
        {
            if (isOvering) return;
            Tr_Formula.gameObject.SetActive(false);

            isPointPause = !isPointPause;
            Tr_SetPanel.gameObject.SetActive(isSet);
            if(clsModel) clsModel.gameObject.SetActive(!isSet);
            isSet = !isSet;
        }
        /// <summary>
        /// 鼠标点击事件
        /// </summary>
        /// <param name="obj"></param>
        private void FnmOnMouse0Down(GameObject obj)
        {
            // Starts only from idle state 0 while neither this panel nor the manager is stopped;
            // helper texts and lines are hidden so they don't cover the growing line.
            if (int_IsDrawLine == 0 && !isPointPause && cls_Manager.IsGameStop==false)
            {
                Text_Tip.enabled = true;
                FnmFadeHideSubObjs();
                int_IsDrawLine = 1;
                // Started by name so the release handler can stop it by the same name.
                StartCoroutine(nameof(IEDrawLine));
                FnmPlayEffect(CommonEnum.Effect_PressSound.ToString());
            }

        }
        /// <summary>
        /// 鼠标停止事件
        /// </summary>
        /// <param name="obj"></param>
        private void FnmOnMouse0Up(GameObject obj)
        {
            // Only a release that follows a press in this panel counts; state 2 then blocks new
            // presses until FnmPointOver returns it to 0.
            if (int_IsDrawLine == 1 && !isPointPause && cls_Manager.IsGameStop == false)
            {
                StopCoroutine(nameof(IEDrawLine));
                FnmStopEffect(CommonEnum.Effect_PressSound.ToString());
                Text_Tip.enabled = false;
                // Scoring must come before IEDownLine starts, because the length is taken as a y
                // difference, which only matches the drawn length while the line is still
                // vertical.
                FnmWhenMouseUp();
                int_IsDrawLine = 2;
                StartCoroutine(nameof(IEDownLine));
            }

        }

        #region 声音控制

        private void FnmMusicControl()
        {
            // The marker is set from the value before toggling, so afterwards it is shown exactly
            // when the new value is off.
            FnmCloseImg(Btn_Music.transform, PerimeterManager._Instance.IsMusic);
            PerimeterManager._Instance.IsMusic = !PerimeterManager._Instance.IsMusic;
            
            GameLogic.Instance.Cls_AudioManager.FnSetBgOnOff(PerimeterManager._Instance.IsMusic);
        }

        private void FnmSoundControl()
        {
            FnmCloseImg(Btn_Sound.transform, PerimeterManager._Instance.IsSound);
            PerimeterManager._Instance.IsSound = !PerimeterManager._Instance.IsSound;
            GameLogic.Instance.Cls_AudioManager.FnSetEffectOnOff(PerimeterManager._Instance.IsSound);
        }

        private void FnmCloseImg(Transform tr, bool isOn)
        {
            // Takes the button's first child as its off marker.
            tr.GetChild(0).gameObject.SetActive(isOn);
        }
        #endregion

        #region 公式说明

        /// <summary>
        /// Sizes the tip image to its sprite before showing the formula panel; the model stays
        /// visible.
        /// </summary>
        private void FnmShowFormula(GameObject obj)
        {
            Img_Tip.SetNativeSize();
            Tr_Formula.SetActive(true);
            clsModel.SetActive(true);
        }

        private void FnCloseFormula(GameObject obj)
        {
            Tr_Formula.SetActive(false);
            clsModel.SetActive(true);
        }

        /// <summary>
        /// 公式详解按钮事件
        /// </summary>
        /// <param name="obj"></param>
        private void FnShowDetailFormula(GameObject obj)
        {
            Img_DetailTip.SetNativeSize();          //图片内部设置了填充，这会影响图片的原始比例
            // The root frame copies the tip's native size so the detail panel fits its sprite.
            Img_DetailRoot.GetComponent<RectTransform>().sizeDelta = Img_DetailTip.GetComponent<RectTransform>().sizeDelta;

            Tr_DetailFormula.SetActive(true);
            Tr_Formula.SetActive(false);
            // The model stays hidden while the detail panel is open and reappears in
            // FnCloseDetailFormula.
            clsModel.SetActive(false);
        }
        /// <summary>
        /// 关闭按钮事件
        /// </summary>
        /// <param name="obj"></param>
        private void FnCloseDetailFormula(GameObject obj)
        {
            Tr_DetailFormula.SetActive(false);
            clsModel.SetActive(true);
        }

        #region 引导事件
        /// <summary>
        /// 设置公式说明按钮展示，引导过程不需要展示
        /// </summary>
        /// <param name="isShow"></param>
        private void FnSetFormula(bool isShow)
        {
            Btn_Formula.gameObject.SetActive(isShow);
        }

        /// <summary>
        /// 设置引导线展示，目标线生成在结束时展示
        /// </summary>
        /// <param name="isShow"></param>
        private void FnSetGuideLine(bool isShow)
        {
            Lre_GuideLine.gameObject.SetActive(isShow);
        }

        /// <summary>
        /// 设置虚线展示，起始引导要求不要虚线帮助
        /// </summary>
        /// <param name="isShow"></param>
        private void FnSetDashLine(bool isShow)
        {
            Lre_DashLine0.parent.gameObject.SetActive(isShow);
        }

        /// <summary>
        /// 生成引导用的参考线
        /// </summary>
        private void FnGuideLine()
        {
            // Clears isEnough, then draws a two-point line in the model's space, scaled like the
            // dash pieces, from vertex 0 straight up by Flt_TotalLen, the height a fully drawn
            // line must reach.
            isEnough = false;
            Lre_GuideLine.parent = clsModel.transform;
            Lre_GuideLine.localScale = new Vector3(clsModel.FltScale, clsModel.FltScale, clsModel.FltScale);
            Lre_GuideLine.localPosition = Vector3.zero;

            var _lineGuide = Lre_GuideLine.GetComponent<LineRenderer>();
            _lineGuide.positionCount = 2;
            _lineGuide.SetPosition(0,clsModel.V3_DotList[0]);
            _lineGuide.SetPosition(1,clsModel.V3_DotList[0] + Vector3.up * Flt_TotalLen);
        }

        /// <summary>
        /// 引导按住画线
        /// </summary>
        private void FnGuideDraw(bool state)
        {
            // Pressed: same setup as a normal press, but IEGuideDrawLine grows the line on its own
            // until the full length is reached. Released: growth stops and failure is reported if
            // full length was not yet reached; settling waits for FnGuideOver.
            if (state)
            {
                Text_Tip.enabled = true;
                FnmFadeHideSubObjs();
                int_IsDrawLine = 1;
                StartCoroutine(nameof(IEGuideDrawLine));
                FnmPlayEffect(CommonEnum.Effect_PressSound.ToString());
            }
            else
            {
                StopCoroutine(nameof(IEGuideDrawLine));
                FnmStopEffect(CommonEnum.Effect_PressSound.ToString());
                Text_Tip.enabled = false; 
                int_IsDrawLine = 2;
                if (isEnough == false)
                {
                    EventCenter.BroadCast((int) BaseEventMode.GuideSuccess,false);
                }
            }
        }

        /// <summary>
        /// 引导结束
        /// </summary>
        private void FnGuideOver()
        {          
            // Finishes guided drawing the same way a normal release does: scores the length, moves
            // to state 2 and starts settling.
            Lre_GuideLine.gameObject.SetActive(false);
            StopCoroutine(nameof(IEGuideDrawLine));
            FnmStopEffect(CommonEnum.Effect_PressSound.ToString());
            Text_Tip.enabled = false;
            FnmWhenMouseUp();
            int_IsDrawLine = 2;
            StartCoroutine(nameof(IEDownLine));
        }

        /// <summary>
        /// 控制鼠标按住不动，内容自动生成
        /// </summary>
        IEnumerator IEGuideDrawLine()
        {
            // Grows the tip once per frame, splitting off a new segment whenever the current one
            // passes its model edge length, until the polyline has one more point than the model
            // has vertices. The tip is then placed exactly Flt_TotalLen above the start, so a
            // finished guided line always has the exact total, and GuideSuccess true is broadcast.
            int num;
            do
            {
                yield return null;
                num = v3_DrawLineList.Count - 1;
                v3Po = v3_DrawLineList[num];
                v3Po.y += flt_GrowthSpeed;
                v3_DrawLineList[num] = v3Po;

                var dis = v3_DrawLineList[num].y - v3_DrawLineList[num - 1].y;
                if (dis > clsModel.Flt_ReaLLenList[num - 1])         //表示下一级的线段，新线段顶替现在的线段，并且把多的线段偏差赋值给下一级线段
                {
                    v3_DrawLineList.Add(v3_DrawLineList[num]);
                    v3Po = v3_DrawLineList[num - 1];
                    v3Po.y += clsModel.Flt_ReaLLenList[num - 1];
                    v3_DrawLineList[num] = v3Po;
                    num += 1;
                }
                FnmSetLine();
                // The readout is capped at FltPerimeter so the guided line never shows more than
                // the target.
                dis = Mathf.Min((v3_DrawLineList[num].y - v3_DrawLineList[0].y) * flt_LenRatio,
                    clsModel.FltPerimeter);
                Text_Tip.text = dis.ToString("#0.0") + "cm";

            } while (num < clsModel.V3_DotList.Count);
            v3Po = v3_DrawLineList[0];
            v3Po.y += Flt_TotalLen;
            v3_DrawLineList[v3_DrawLineList.Count - 1] = v3Po;
            isEnough = true;
            EventCenter.BroadCast((int) BaseEventMode.GuideSuccess,true);
        }


        #endregion
        #endregion
        #endregion

        #region 初始关卡

        /// <summary>
        /// Loads the level's model prefab by the manager's level name, parents it to this panel and
        /// places it at (0, -65) and then one world unit lower. The dash container goes under it
        /// with local scale FltScale, so it also takes the model's scale of 2.
        /// </summary>
        private void FnmCreatePrefab()
        {

            GameObject goPrefab = resLoader.LoadSync<GameObject>("Resources/Prefabs/DrawLine/" + cls_Manager.StrPointName).Instantiate();
            goPrefab.transform.SetParent(transform);
            clsModel = goPrefab.GetComponent<DrawLineModel>();
            clsModel.transform.localPosition = new Vector2(0, -65);
            goPrefab.transform.localScale = Vector3.one;
            
            Lre_DashLine0.parent.SetParent(goPrefab.transform);
            Lre_DashLine0.parent.localScale = new Vector3(clsModel.FltScale,clsModel.FltScale, clsModel.FltScale);
            Lre_DashLine0.parent.localPosition = Vector3.zero;
            clsModel.transform.localScale = new Vector3(2, 2, 2);
            flt_LenRatio = clsModel.FltPerimeter / Flt_TotalLen;             //线条长度比

            Text_Tip.transform.SetParent(clsModel.transform);                //放在线上的内容，作为子物体处理
            Text_Tip.transform.localPosition = new Vector2(-90, 60);

            v3Po = goPrefab.transform.position;
            v3Po.y -= 1;
            goPrefab.transform.position = v3Po;

            // Helper lines inside the prefab get the drawn line's width; prefabs without
            // Tr_SubLineList are skipped.
            trTemp = goPrefab.transform.Find("Tr_SubLineList");                         //设置线宽度
            if (trTemp)
            {
                for (int i = 0; i < trTemp.childCount; i++)
                {
                    trTemp.GetChild(i).GetComponent<LineRenderer>().widthMultiplier = flt_LineWidth;
                }
            }

            //圆图透明设置
            clsModel.Img_Graph.DOFade(0,0);
            // The graph image is faded to zero at once before activation so it can fade in on
            // success without first appearing at full opacity.
            clsModel.Img_Graph.gameObject.SetActive(true);

            Img_Tip.sprite = AtlasManager.Instance.FnGetSprite("TipAtlas", cls_Manager.StrFormulaName);
            // Levels without a detail formula name hide the detail button.
            if (string.IsNullOrEmpty(cls_Manager.StrFormulaDetailName))
            {
                Img_DetailBtn.SetActive(false);
            }
            else
            {
                Img_DetailBtn.SetActive(true);
                Img_DetailTip.sprite = AtlasManager.Instance.FnGetSprite("DetialExplainAtlas", cls_Manager.StrFormulaDetailName);
            }
        }


        /// <summary>
        /// The tip text and dash container are moved back under the panel before the model is
        /// destroyed so they outlive it; a scale of zero hides the dashes until the next
        /// FnmCreatePrefab rescales them.
        /// </summary>
        private void FnmRecirclePrefab()
        {
            Text_Tip.transform.SetParent(transform);
            Lre_DashLine0.parent.SetParent(transform);
            Lre_DashLine0.parent.localScale = Vector3.zero;
            Destroy(clsModel.gameObject);
        }

        /// <summary>
        /// 绘制虚线，需要长度、倍率和点集
        /// </summary>
        /// <returns></returns>
        private bool FnmDrawDashLine()
        {

            // At least two vertices are needed, since the dash pieces and the settling both work
            // on edges between vertex pairs.
            if (clsModel.V3_DotList == null || clsModel.V3_DotList.Count <= 1)
            {
                MyDebug.LogError("获取不到点集 FnmDrawDashLine()");
                return false;
            }
            //先找到 顶点 最大 x 的值，放在最后不会与曲线连接
            FnmPMGetMaxXNum();
            FnmAllDashLine();
            return true;
        }

        //画出虚线
        private void FnmAllDashLine()
        {
            // Splits the outline from vertex 0 into four dashed pieces: piece 0 covers
            // Flt_TotalLen * flt_ScoreRatio[0], pieces 1 and 2 each continue from the previous end
            // for their own fraction, and piece 3 runs from there through the remaining vertices
            // to the last one. curNum tracks the vertex at or before the current cut point.
            var v3List = new List<Vector3>();
            v3Po = Vector3.zero;
            var curNum = 0;                                                             //当前顶点位置
            int count;
            var tempRatio = Flt_TotalLen * flt_ScoreRatio[0];
            FnmGetRatioList(tempRatio, ref curNum, ref v3List);
            lre_DashLines[0].positionCount = v3List.Count;
            lre_DashLines[0].SetPositions(v3List.ToArray());
            // The end of piece 0 becomes the start of piece 1.
            v3Po = v3List[v3List.Count - 1];            
            v3List.Clear();

            float distance;
            for (var i = 1; i <= 2; i++)
            {
                v3List.Add(v3Po);
                tempRatio = Flt_TotalLen * flt_ScoreRatio[i];
                // If a piece is longer than what remains of the current edge, it passes the next
                // vertex and FnmGetRatioList walks on from there; otherwise its end is
                // interpolated on this edge. Example: 1.5 left to the next vertex and a piece of 2
                // leaves 0.5 to walk from that vertex.
                distance = Vector3.Distance(v3Po, clsModel.V3_DotList[curNum + 1]);
                if (tempRatio > distance)
                {
                    tempRatio -= distance;
                    curNum += 1;
                    FnmGetRatioList(tempRatio, ref curNum, ref v3List);
                }
                else
                {
                    v3Po += (clsModel.V3_DotList[curNum + 1] - v3Po) / distance * tempRatio;
                    v3List.Add(v3Po);
                }
                lre_DashLines[i].positionCount = v3List.Count;
                lre_DashLines[i].SetPositions(v3List.ToArray());
                v3List.Clear();
            }
            //完美圆这之后展示   
            count = clsModel.V3_DotList.Count - curNum;
            // Piece 3 holds the current cut point plus vertices curNum+1 to the last, which is
            // Count - curNum points.
            lre_DashLines[3].positionCount = count;
            count = 0;
            lre_DashLines[3].SetPosition(count, v3Po);
            count++;
            for (int i = curNum + 1; i < clsModel.V3_DotList.Count; i++)
            {
                lre_DashLines[3].SetPosition(count, clsModel.V3_DotList[i]);
                count++;
            }

        }

        #endregion

        #region PM判断

        /// <summary>
        /// 是特殊图形的辐射图，所以概率和其他的不一样，不然很容易偏移
        /// </summary>
        private void FnmPMInit()
        {
            // Builds intPMNums. During a run of consecutive passing vertices, curNum - startPoint
            // stays fixed, and after a miss startPoint returns to 2. Example: a single passing
            // vertex m adds 2 to intPMNums[m-2] and 1 to intPMNums[m-1].
            isPM = false;

            var num = 2;                                                                     //设置数值
            int result = FnmCheckPassModel(1, clsModel.V3_DotList.Count-1, clsModel.V3_DotList);

            // With no passing triple the shape gets no extra bending and intPMNums stays
            // unallocated.
            if (result <= 0) return;

            isPM = true;
            intPMNums = new int[clsModel.V3_DotList.Count];
            

            int curNum;
            int startPoint = num;                                           //需要设置开始点的数值
            for (curNum = num; curNum < clsModel.V3_DotList.Count - 1; curNum++)
            {                
                if (FnmCheckPassSideByDot(clsModel.V3_DotList[curNum - 1], clsModel.V3_DotList[curNum], clsModel.V3_DotList[curNum + 1]))
                {
                    FnmAddCount(curNum - startPoint, curNum, num);
                    startPoint += 1;
                }
                else
                {
                    startPoint = num;                                       //重新赋值
                }
            }
        }

        /// <summary>
        /// Adds count, count-1, and so on to intPMNums from index num up to end-1. Example: (0, 3,
        /// 2) adds 2, 1 and 0.
        /// </summary>
        private void FnmAddCount(int num, int end, int count)
        {
            for (int i = num; i < end; i++)
            {
                intPMNums[i] += count;              //累加值，和点重合
                count -= 1;                         // count 逐渐递减
            }
        }

        /// <summary>
        /// Returns the first index in [startNum, endNum) whose triple with its neighbours passes.
        /// Failing that, it checks the last vertex against vertex 0 as its next point, else returns
        /// -1. Called with 1 and Count-1, so every vertex except vertex 0 is tried.
        /// </summary>
        private int FnmCheckPassModel(int startNum, int endNum, List<Vector3> dotList)
        {
            int i;
            for (i = startNum; i < endNum; i++)                                         //所有点进行判断
            {
                if (FnmCheckPassSideByDot(dotList[i-1], dotList[i], dotList[i + 1])) return i;
            }
            if (i == dotList.Count - 1)
            {
                if (FnmCheckPassSideByDot(dotList[i-1], dotList[i], dotList[0])) return i;      //最后一个值和第一个值做比较
            }
            return -1;
        }


        /// <summary>
        /// Tests where p3 lies relative to the line through p1 and p2. p12 is the point on that
        /// line len23 before p2 and p13 is len23 past p2; depending on which way p1 to p2 heads, p3
        /// must lie on a set side of one of them in y and within the other in x. Example: p1 (0,0),
        /// p2 (2,0), p3 (2,1) gives p12 (1,0), p13 (3,0) and returns true, while p3 (2,-1) returns
        /// false.
        /// </summary>
        private bool FnmCheckPassSideByDot(Vector3 p1, Vector3 p2, Vector3 p3)
        {
            //x值判断出是在那一边。然后直接通过该值判断是否适合
            var isExit = false;
            float len12 = Vector3.Distance(p2, p1);
            float len23 = Vector3.Distance(p3, p2);
            var v3 = p2 - p1;
            var p12 = v3 * (len12 - len23) / len12 + p1;
            var p13 = v3 * (len12 + len23) / len12 + p1;

            if (p2.x > p1.x)//右边
            {
                if (p2.y >= p1.y)//右方
                {
                    if (p3.x <= p13.x && p3.y > p12.y)
                        isExit = true;
                    if (p3.x < p13.x && p3.y >= p12.y)
                        isExit = true;
                }
                else
                {
                    if (p3.x >= p12.x && p3.y > p13.y)
                        isExit = true;
                    if (p3.x > p12.x && p3.y >= p13.y)
                        isExit = true;
                }
            }

            else//左边
            {
                if (p2.y >= p1.y)//左
                {
                    if (p3.x <= p12.x && p3.y < p13.y)
                        isExit = true;
                    if (p3.x < p12.x && p3.y <= p13.y)
                        isExit = true;
                }
                else
                {
                    if (p3.x >= p13.x && p3.y < p12.y)
                        isExit = true;
                    if (p3.x > p13.x && p3.y <= p12.y)
                        isExit = true;
                }
            }
            return isExit;
        }

        /// <summary>
        /// While the tail turns around joint int_DotNum, up to intPMNums[int_DotNum] later joints
        /// are bent toward the model's turn. At each joint whose drawn turning angle is still
        /// smaller than the model's, the tail after it turns by the model angle divided by
        /// Int_AngleTimes, in the model's turning direction. Example: a 90-degree corner with
        /// Int_AngleTimes 9 bends 10 degrees per call.
        /// </summary>
        private void FnmPMDeal()
        {
            if (isPM == false || intPMNums[int_DotNum] <= 0 || isDrawOver) return;
            var maxAngle = cls_Manager.Int_AngleTimes;                          //让角度增多更优
            float angle;                                                                //测量角度
            Vector3 v1, v2, v3;
            for (int i = int_DotNum + 1; i < int_DotNum + intPMNums[int_DotNum] + 1 && i < v3_DrawLineList.Count - 1 && i < clsModel.V3_DotList.Count - 1; i++)
            {
                v1 = clsModel.V3_DotList[i] - clsModel.V3_DotList[i - 1];
                v2 = clsModel.V3_DotList[i + 1] - clsModel.V3_DotList[i];
                angle = Vector2.Angle(v1, v2);
                if (Vector2.Angle(v3_DrawLineList[i] - v3_DrawLineList[i - 1], v3_DrawLineList[i + 1] - v3_DrawLineList[i]) < angle)        //进行判断该角度是否合适，是就进行旋转
                {
                    v3 = Vector3.Cross(v1, v2);
                    FnmRotateLine(i, v3.z > 0 ? angle / maxAngle : -angle / maxAngle, v3_DrawLineList);
                }
            }
        }


        #endregion

        #region 鼠标事件
        /// <summary>
        /// Each fixed update raises the tip by flt_GrowthSpeed. When the last segment grows longer
        /// than its model edge, the tip is copied as a new point and the old tip is pulled back to
        /// exactly that edge length, so the overshoot carries into the next segment. Example: an
        /// edge of 1.0 at 0.05 per step splits after about 21 steps, leaving a point at 1.0 and a
        /// new segment 0.05 long.
        /// </summary>
        IEnumerator IEDrawLine()
        {
            while (true)
            {
                yield return new WaitForFixedUpdate();

                int num = v3_DrawLineList.Count - 1;
                v3Po = v3_DrawLineList[num];
                v3Po.y += flt_GrowthSpeed;
                v3_DrawLineList[num] = v3Po;


                if (num < clsModel.V3_DotList.Count && v3_DrawLineList[num].y - v3_DrawLineList[num - 1].y > clsModel.Flt_ReaLLenList[num - 1])         //表示下一级的线段，新线段顶替现在的线段，并且把多的线段偏差赋值给下一级线段
                {
                    v3_DrawLineList.Add(v3_DrawLineList[num]);
                    v3Po = v3_DrawLineList[num - 1];
                    v3Po.y += clsModel.Flt_ReaLLenList[num - 1];
                    v3_DrawLineList[num] = v3Po;

                    num += 1;
                }
                FnmSetLine();
                // Readout in perimeter units: height above the start times flt_LenRatio, one
                // decimal.
                Text_Tip.text = ((v3_DrawLineList[num].y - v3_DrawLineList[0].y) * flt_LenRatio).ToString("#0.0") + "cm";
            }
        }

        /// <summary>
        /// 计数开始角度动画，方式为直线不会偏移，dotNum的递进只是为了modle的点的平滑
        /// </summary>
        /// <returns></returns>
        IEnumerator IEDownLine()
        {
            // The mask stays up for the whole settle. The loop never ends by itself: FnmPointOver
            // stops it by name, and pausing only skips steps.
            Img_AllMask.SetActive(true);
            while (true)
            {
                yield return new WaitForFixedUpdate();

                if (isPointPause == false) FnmCalculation();
            }
        }
        /// <summary>
        /// One settle step. angle is the signed turn from the drawn segment after joint int_DotNum
        /// to the matching model edge. Gaps under flt_LimitAngle are snapped and the joint
        /// advances, so several joints can settle in one step; otherwise the tail turns one step.
        /// Example with flt_AngleSpeed -10: a gap of -40 takes three 10-degree steps and then a
        /// 10-degree snap.
        /// </summary>
        private void FnmCalculation()
        {
            var angle = FnmVectorAngle(v3_DrawLineList[int_DotNum + 1] - v3_DrawLineList[int_DotNum], clsModel.V3_DotList[int_DotNum + 1] - clsModel.V3_DotList[int_DotNum]);

            while (Mathf.Abs(angle) < flt_LimitAngle)
            {
                // FnmVectorAngle returns the opposite of the turn needed, so rotating by -angle
                // lays the segment exactly on the model edge.
                FnmRotateLine(int_DotNum, -angle, v3_DrawLineList);
                // isDrawOver was set on an earlier step, so this snap is the final one and the
                // level ends here.
                if (isDrawOver)
                {
                    FnmSetLine();
                    FnmPointOver();
                    return;
                }
                int_DotNum++;
                //这边没有把dot的点数减一，主要是为了后期旋转点集，减去1会导致数据出错，初始点数集从1开始            
                if (int_DotNum == v3_DrawLineList.Count - 2 || int_DotNum == clsModel.V3_DotList.Count - 2)
                {
                    isDrawOver = true;
                    break;
                }
                angle = FnmVectorAngle(v3_DrawLineList[int_DotNum + 1] - v3_DrawLineList[int_DotNum], clsModel.V3_DotList[int_DotNum + 1] - clsModel.V3_DotList[int_DotNum]);
            }
            // Bending of later joints runs on every step, even while the current joint is still
            // turning.
            if (isPM)
            {
                FnmPMDeal();
            }

            FnmRotateLine(int_DotNum, angle < 0 ? -flt_AngleSpeed : flt_AngleSpeed, v3_DrawLineList);
            FnmSetLine();
        }

        /// <summary>
        /// Every point after startNum is rotated about dotList[startNum] by angle degrees around z,
        /// with positive angles turning counterclockwise in the x-y plane. Points up to startNum
        /// stay put, so joints that have already settled are not moved.
        /// </summary>
        private void FnmRotateLine(int startNum, float angle, List<Vector3> dotList)
        {
            for (int i = startNum + 1; i < dotList.Count; i++)
            {
                dotList[i] = dotList[startNum] + Quaternion.Euler(0, 0, angle) * (dotList[i] - dotList[startNum]);
            }
        }

        /// <summary>
        /// 设置线段效果和长度比
        /// </summary>
        private void FnmSetLine()
        {
            // Pushes the whole list to the renderer; called after each change so the visible line
            // tracks v3_DrawLineList.
            lre_Line.positionCount = v3_DrawLineList.Count;
            lre_Line.SetPositions(v3_DrawLineList.ToArray());
        }
        #endregion
        /// <summary>
        /// 判断星星和线段的效果
        /// </summary>
        private void FnShowLineStarInit()
        {
            // Resets the bar to zero width, the three stars to unlit sprites at scale 1 and the
            // crown to its start pose, and kills bar and crown tweens left from the last result.
            Img_value.sprite = AtlasManager.Instance.FnGetSprite("CommonAtlas", "jd_huangsetiao");
            Img_stage1.sprite = AtlasManager.Instance.FnGetSprite("CommonAtlas", "jd_xingxing1");
            Img_stage2.sprite = AtlasManager.Instance.FnGetSprite("CommonAtlas", "jd_xingxing1");
            Img_stage3.sprite = AtlasManager.Instance.FnGetSprite("CommonAtlas", "jd_xingxing1");
            Img_win.sprite = AtlasManager.Instance.FnGetSprite("CommonAtlas", "jd_huangguan1");

            Img_win.transform.SetLocalPosition(new Vector3(234f, 18f));
            Img_win.transform.SetLocalRotation(Vector3.zero);
            rectTr_value.sizeDelta = new Vector2(0, 10);
            Img_win.transform.SetLocalRotation(Vector3.zero);
            Img_stage1.transform.SetLocalScale(Vector3.one);
            Img_stage2.transform.SetLocalScale(Vector3.one);
            Img_stage3.transform.SetLocalScale(Vector3.one);

            rectTr_value.DOKill();
            Img_win.DOKill();
            is_DrawCurrline = false;            
        }

        private void FnmLineFlicker()
        {
            // Only a zero-star result flickers, looping yellow and red every 0.3 s until
            // FnmStopFlicker kills it.
            if (cls_Manager.IntStarCount == 0)
            {
                lre_Line.DOColor(new Color2(Color.yellow, Color.red), new Color2(Color.red, Color.yellow), 0.3f).SetLoops(-1,LoopType.Yoyo);                
            }
        }

        /// <summary>
        /// 判断当前该赋值那颗星星和使用 huangtiao 黄调
        /// </summary>
        private void FnShowCurrLineStar()
        {
            // Finish state 0: the bar width is arrflt_StarPos[0] scaled by drawn length over
            // perimeter, so 10 of 20 gives 155. An over-long line fills the bar to 485, then swaps
            // the crown and bar sprites and sends the crown off. States 1 to 4: the bar goes to
            // arrflt_StarPos[state], which lights that many of star 1, star 2, star 3 and the
            // crown.
            float length = 0;
            bool[] isChange = new bool[4];
            length = arrflt_StarPos[cls_Manager.Int_FinishState];
            if (cls_Manager.Int_FinishState == 0)        //没有在目标线里面
            {
                is_DrawCurrline = false;

                if (flt_DrawLine > clsModel.FltPerimeter)
                {
                    length = arrflt_StarPos[arrflt_StarPos.Length - 1];
                    rectTr_value.DOSizeDelta(new Vector2(length, 18), 0.6f).SetEase(Ease.Linear).OnComplete(() =>
                    {
                        Img_win.sprite = AtlasManager.Instance.FnGetSprite("CommonAtlas", "jd_huangguan2");
                        Img_win.transform.DORotate(new Vector3(0, 0, -90), 0.5f);
                        Img_win.transform.DOLocalMove(new Vector3(550f, 250f,0f), 1.5f);
                        Img_value.sprite = AtlasManager.Instance.FnGetSprite("CommonAtlas", "jd_hongsetiao");
                    });
                }
                else
                {
                    length = length * flt_DrawLine / clsModel.FltPerimeter;
                    rectTr_value.DOSizeDelta(new Vector2(length, 18), 0.6f).SetEase(Ease.Linear);
                }

            }
            else
            {
                is_DrawCurrline = true;
                rectTr_value.DOSizeDelta(new Vector2(length, 18), 0.6f).SetEase(Ease.Linear);
            }

            // Each star lights only once per level because of the isChange flags. Only runs with a
            // non-zero finish state let the bar trigger them. The previous finish's check is
            // disposed first.
            dis_StarCheck?.Dispose();
            dis_StarCheck = Observable.EveryUpdate()
                .Where(_ => is_DrawCurrline)
                .Subscribe(_ =>
                {
                    // The checks run every frame while the bar tween grows, so each star lights as
                    // the width passes its threshold, with a quick 1.5x pop.
                    if (rectTr_value.sizeDelta.x >= (arrflt_StarPos[1]) && isChange[0]==false)
                    {
                        isChange[0] = true;
                        Img_stage1.sprite = AtlasManager.Instance.FnGetSprite("CommonAtlas", "jd_xingxing2");
                        Img_stage1.transform.DOScale(Vector3.one * 1.5f, 0.1f).OnComplete(() =>
                        {
                            Img_stage1.transform.DOScale(Vector3.one, 0.1f);
                        });
                    }

                    if (rectTr_value.sizeDelta.x >= (arrflt_StarPos[2]) && isChange[1] == false)
                    {
                        isChange[1] = true;
                        Img_stage2.sprite = AtlasManager.Instance.FnGetSprite("CommonAtlas", "jd_xingxing2");
                        Img_stage2.transform.DOScale(Vector3.one * 1.5f, 0.1f).OnComplete(() =>
                        {
                            Img_stage2.transform.DOScale(Vector3.one, 0.1f);
                        });

                    }

                    if (rectTr_value.sizeDelta.x >= (arrflt_StarPos[3]) && isChange[2] == false)
                    {
                        isChange[2] = true;
                        Img_stage3.sprite = AtlasManager.Instance.FnGetSprite("CommonAtlas", "jd_xingxing2");
                        Img_stage3.transform.DOScale(Vector3.one * 1.5f, 0.1f).OnComplete(() =>
                        {
                            Img_stage3.transform.DOScale(Vector3.one, 0.1f);
                        });
                    }

                    if (rectTr_value.sizeDelta.x >= (arrflt_StarPos[4]) && isChange[3] == false)
                    {
                        isChange[3] = true;
                        Img_win.sprite = AtlasManager.Instance.FnGetSprite("CommonAtlas", "jd_huangguan2");
                        Img_win.transform.DOShakeRotation(0.5f, new Vector3(0, 0, 30), 10, 90)
                            .SetEase(Ease.Linear)
							.OnComplete(() =>
							{
								Img_win.transform.DORotate(Vector3.zero, 0.3f);
							});
                    }

                }).AddTo(this);
        }

        /// <summary>
        /// 鼠标抬起时的操作，判断线段长度和完成度。
        /// </summary>
        private void FnmWhenMouseUp()
        {
            // The drawn line is still vertical here, so its length is the y difference between tip
            // and start.
            var len = v3_DrawLineList[v3_DrawLineList.Count - 1].y - v3_DrawLineList[0].y;

            // Example: a height of 3 against Flt_TotalLen 4 gives a score of 0.75.
            flt_PointScore = len / Flt_TotalLen;
            Text_Assess0.text = Text_Assess1.text = cls_Manager.FnDrawLineScore(flt_PointScore,clsModel.FltPerimeter);         
            // A single segment has no later joint to advance to, so the first snap in
            // FnmCalculation ends the level.
            if(v3_DrawLineList.Count == 2)isDrawOver = true;        //这边是完美角度的判断，增加非空赋值（增加准确性）          

            flt_DrawLine = len * flt_LenRatio;
			Debug.Log("画的实际长度 : "+len+", 画的周长 : "+len*flt_LenRatio + " === 实际长度1 : "+Flt_TotalLen + ", 周长 : "+clsModel.FltPerimeter);
		}

        /// <summary>
        /// 点结束，判断是否到达目标值
        /// </summary>
        private void FnmPointOver()
        {
            // Ends the level. Drawing goes back to idle, input pauses and settling stops, then the
            // result bar, assessment and shape fade-in start. A 0.3 s timer hides helper lines,
            // shows the spin effect on success and plays the win or fail sound; a 2 s timer clears
            // flicker, effect and assessment. AddTo ties both timers to this panel's lifetime.
            isOvering = true;
            if (isSet ==false)
            {
                FnmIsOpenSetPanel();
            }

            FnmLineFlicker();

            int_IsDrawLine = 0;
            isPointPause = true;
            // Called from inside IEDownLine itself; the current step still returns normally after
            // this.
            StopCoroutine(nameof(IEDownLine));
            FnShowCurrLineStar();

            FnmShowOrHideImg(cls_Manager.IntStarCount > 0,0.3f);
            FnmShowAssess();

            Observable.Timer(TimeSpan.FromSeconds(0.3f))
                .Subscribe(_ =>
                {
                    FnmShowOrHideSubLine(false);
                    if (cls_Manager.IntStarCount > 0)
                    {
                        // On success the line leaves the UI layer and the rotating effect is
                        // placed on the model.
                        FnShowHideLine(false);
                        Img_Effect.gameObject.SetActive(true);                      //特效层开启
                        Img_Effect.transform.position = clsModel.transform.position;
                    }
                    FnmPlayEffect(cls_Manager.IntStarCount > 0 ? CommonEnum.Effect_VictorySound.ToString() : CommonEnum.Effect_FailSound.ToString());
                }).AddTo(this);

			Observable.Timer(TimeSpan.FromSeconds(2f))
				.Subscribe(_ =>
				{
					FnmStopFlicker();
					FnShowHideLine(false);
					Tr_Assess.gameObject.SetActive(false);                           //展示特效和评价
					Img_Effect.gameObject.SetActive(false);
				}).AddTo(this);

			// The manager is told last, after all result UI has been started or scheduled.
			cls_Manager.FnPointOver();
        }

        #region 其他按钮点击事件，初始值时关卡已经进行了下移，所以需要添加要判断是否加移，这边数值是加在Y上的。
        /// <summary>
        /// Handles PointNumClick. A value of 0 replays the current model by resetting it; any other
        /// value destroys the model and builds the level the manager now names. Either way the
        /// settle mask is hidden.
        /// </summary>
        void FnOtherPoint(int value)
        {
            Img_AllMask.SetActive(false);
            if (value == 0)
            {
                FnmShowOrHideSubLine(true);
                FnmReSet();
                return;
            }
            FnmDestroyLast();
            FnmInitPoint();
        }

        /// <summary>
        /// Destroys the current model and empties the drawn points; FnmInitPoint refills them.
        /// </summary>
        void FnmDestroyLast()
        {
            FnmRecirclePrefab();
            v3_DrawLineList?.Clear();
        }
        #endregion

        #region 关卡通关

        /// <summary>
        /// Kills the colour loop and restores the start colour captured in FnmInit.
        /// </summary>
        private void FnmStopFlicker()
        {
            lre_Line.DOKill();
            lre_Line.startColor = lre_Line.endColor = color_Init;
        }

        /// <summary>
        /// Picks assessment sprites by finish state 0 to 4, and only state 4 shows the perfect
        /// badge; any other state keeps the previous sprites.
        /// </summary>
        private void FnmShowAssess()
        {
            switch (cls_Manager.Int_FinishState)
            {
                case 0:     //失败
                    Img_Perfect.gameObject.SetActive(false);
                    Img_Assess0.sprite = AtlasManager.Instance.FnGetSprite("CommonAtlas","pj_shibaitiao3");
                    Img_Assess1.sprite = AtlasManager.Instance.FnGetSprite("CommonAtlas","pj_shibaitiao1");
                    Img_Assess2.sprite = AtlasManager.Instance.FnGetSprite("CommonAtlas","pj_shibaitiao2");
                    Img_Assess.sprite = AtlasManager.Instance.FnGetSprite("CommonAtlas","pj_wzshibai");
                    break;
                case 1:     //普通
                    Img_Perfect.gameObject.SetActive(false);
                    Img_Assess0.sprite = AtlasManager.Instance.FnGetSprite("CommonAtlas","pj_tiao3");
                    Img_Assess1.sprite = AtlasManager.Instance.FnGetSprite("CommonAtlas","pj_pttiao1");
                    Img_Assess2.sprite = AtlasManager.Instance.FnGetSprite("CommonAtlas","pj_pttiao2");
                    Img_Assess.sprite = AtlasManager.Instance.FnGetSprite("CommonAtlas","pj_wzputong");
                    break;
                case 2:     //良好
                    Img_Perfect.gameObject.SetActive(false);
                    Img_Assess0.sprite = AtlasManager.Instance.FnGetSprite("CommonAtlas","pj_tiao3");
                    Img_Assess1.sprite = AtlasManager.Instance.FnGetSprite("CommonAtlas","pj_lhtiao1");
                    Img_Assess2.sprite = AtlasManager.Instance.FnGetSprite("CommonAtlas","pj_lhtiao2");
                    Img_Assess.sprite = AtlasManager.Instance.FnGetSprite("CommonAtlas","pj_wzlianghao");
                    break;
                case 3:     //优秀
                    Img_Perfect.gameObject.SetActive(false);
                    Img_Assess0.sprite = AtlasManager.Instance.FnGetSprite("CommonAtlas","pj_tiao3");
                    Img_Assess1.sprite = AtlasManager.Instance.FnGetSprite("CommonAtlas","pj_tiao1");
                    Img_Assess2.sprite = AtlasManager.Instance.FnGetSprite("CommonAtlas","pj_tiao2");
                    Img_Assess.sprite = AtlasManager.Instance.FnGetSprite("CommonAtlas","pj_wzyouxiu");
                    break;
                case 4:     //完美
                    Img_Perfect.gameObject.SetActive(true);
                    Img_Assess0.sprite = AtlasManager.Instance.FnGetSprite("CommonAtlas", "pj_tiao3");
                    Img_Assess1.sprite = AtlasManager.Instance.FnGetSprite("CommonAtlas", "pj_yxtiao1");
                    Img_Assess2.sprite = AtlasManager.Instance.FnGetSprite("CommonAtlas", "pj_yxtiao2");
                    Img_Assess.sprite = AtlasManager.Instance.FnGetSprite("CommonAtlas","pj_wzwangmei");
                    break;
            }
            // Slide-in: the first child of Img_Assess1 starts a screen width to the right, moves
            // to 0 in 0.1 s, then bobs to +10, -10 and 0 in y at 0.10, 0.15 and 0.20 s.
            Tr_Assess.gameObject.SetActive(true);
            var tr = Img_Assess1.transform.GetChild(0);
            tr.localPosition = new Vector3(Screen.width, 0, 0);
            tr.DOLocalMoveX(0, 0.1f);
            tr.DOLocalMoveY(10, 0.05f).SetDelay(0.10f);
            tr.DOLocalMoveY(-10, 0.05f).SetDelay(0.15f);
            tr.DOLocalMoveY(0, 0.05f).SetDelay(0.20f);
        }
        #endregion

        #region 其它方法

        /// <summary>
        /// 线路流动光
        /// </summary>
        private void FnmLineFlow()
        {
            // Starts at 1, so dash piece 0 gets no flowing light. Reading material gives each
            // renderer its own material instance, and OnClose kills the tweens on these same
            // instances. Each offset resets to 0, then scrolls by -1 every flt_FlowTime seconds,
            // each loop continuing from where the last ended.
            for (int i = 1; i < lre_DashLines.Length; i++)
            {
                mat_Line = lre_DashLines[i].material;
                if (mat_Line)
                {
                    mat_Line.DOOffset(new Vector2(0, 0), 0);
                    mat_Line.DOOffset(new Vector2(-1, 0), flt_FlowTime).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
                }
            }
        }

        /// <summary>
        /// Hides helper texts and lines while the player draws.
        /// </summary>
        private void FnmFadeHideSubObjs()
        {
            FnmShowOrHideSubTxt(false);
            FnmShowOrHideSubLine(false);
        }

        private void FnmPlayEffect(string name,bool isLoop = false)
        {
            GameLogic.Instance.Cls_AudioManager.FnPlayEffect(name, isLoop);
        }

        private void FnmStopEffect(string name)
        {
            GameLogic.Instance.Cls_AudioManager.FnStopEffect(name);
        }

        /// <summary>
        /// 展示隐藏线路
        /// 这边之所以全部隐藏是为了遮挡
        /// </summary>
        /// <param name="isShow"></param>
        private void FnShowHideLine(bool isShow)
        {
            int layer = isShow ? 5 : 0;                 //5 : UI 层；0 : Default 层
            // Only the layer changes; the renderers themselves stay enabled.
            Lre_Line.gameObject.layer = layer;
            for (int i = 0; i < lre_DashLines.Length; i++)
            {
                lre_DashLines[i].gameObject.layer = layer;
            }
        }
        /// <summary>
        /// 控制辅助线的展示，开始画线时隐藏，结束时显示
        /// </summary>
        private void FnmShowOrHideSubLine(bool isShow)
        {
            // Looked up by name on each call because clsModel is replaced for every level.
            trTemp = clsModel.transform.Find("Tr_SubLineList");
            if (trTemp)
            {
                trTemp.gameObject.SetActive(isShow);
            }
        }
        /// <summary>
        /// 控制字体的展示
        /// </summary>
        /// <param name="isShow"></param>
        private void FnmShowOrHideSubTxt(bool isShow)
        {
            // Tr_TextList and Tr_ParList are both optional children of the model.
            trTemp = clsModel.transform.Find("Tr_TextList");
            if (trTemp)
            {
                trTemp.gameObject.SetActive(isShow);
            }
            trTemp = clsModel.transform.Find("Tr_ParList");
            if (trTemp)
            {
                trTemp.gameObject.SetActive(isShow);
            }
        }

        /// <summary>
        /// 展示隐藏图片，但是要必须循序渐进
        /// </summary>
        /// <param name="isShow"></param>
        private void FnmShowOrHideImg(bool isShow,float time)
        {
            // A time of 0 makes the change instant.
            clsModel.Img_Graph.DOFade(isShow ? 1 : 0, time);
        }

        #endregion
        #region 工具类

        /// <summary>
        /// 找到需要辐射的顶点
        /// </summary>
        private void FnmPMGetMaxXNum()
        {
            // Strict > keeps the first vertex with the largest x. If vertex 0 holds the maximum,
            // int_MaxXNum keeps its earlier value, which is -1 on the first level.
            var maxX = clsModel.V3_DotList[0].x;
            for (int i = 0; i < clsModel.V3_DotList.Count; i++)
            {
                if (clsModel.V3_DotList[i].x > maxX)
                {
                    maxX = clsModel.V3_DotList[i].x;
                    int_MaxXNum = i;
                }
            }
        }

        /// <summary>
        /// 获取长度比例
        /// 修改了参数方式，本身是可以返回集合的
        /// </summary>
        /// <param name="len">长度</param>
        /// <param name="endNum">开始点</param>
        /// <param name="dotList">点集</param>
        /// <returns></returns>
        private void FnmGetRatioList(float len, ref int endNum, ref List<Vector3> dotList)
        {
            // Walks len along the outline from vertex endNum, subtracting whole edges while len
            // exceeds them, and endNum never passes Flt_ReaLLenList.Length - 3. Vertices passed go
            // into dotList, then the point len along edge endNum, which is also left in v3Po.
            // Example: edges 3, 4, 5 and len 5 from vertex 0 add vertices 0 and 1, then the point
            // 2 along edge 1.
            var startNum = endNum;
            while (len > clsModel.Flt_ReaLLenList[endNum] && endNum < clsModel.Flt_ReaLLenList.Length - 3)
            {
                len -= clsModel.Flt_ReaLLenList[endNum];
                endNum += 1;
            }
            for (int i = startNum; i <= endNum; i++)
            {
                dotList.Add(clsModel.V3_DotList[i]);
            }

            v3Po = (clsModel.V3_DotList[endNum + 1] - clsModel.V3_DotList[endNum]) / clsModel.Flt_ReaLLenList[endNum];
            v3Po = clsModel.V3_DotList[endNum] + v3Po * len;
            dotList.Add(v3Po);
        }
        /// <summary>
        /// 错误处理，输出错误并暂停关卡
        /// </summary>
        /// <param name="msg"></param>
        private void FnmIsError(string msg)
        {
            MyDebug.LogError(msg);
            isPointPause = true;
        }

        /// <summary>
        /// 向量角度，提供双方向正反向值
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns></returns> 
        private static float FnmVectorAngle(Vector2 from, Vector2 to)
        {
            // Unsigned angle from Vector2.Angle, signed by the z of the cross product: positive
            // when to turns clockwise from from, negative when counterclockwise. Example: from
            // (1,0) to (0,1) gives -90.
            var v3 = Vector3.Cross(from, to);
            var angle = Vector2.Angle(from, to);
            return v3.z > 0 ? -angle : angle;
        }
        #endregion
        /// <summary>
        /// Closes the level select panel, keeps the given data or a new empty one, and builds the
        /// first level.
        /// </summary>
        protected override void OnInit(IUIData uiData)
        {
            mData = uiData as UIGamePanelData ?? new UIGamePanelData();
            UIMgr.ClosePanel<UISelectPanel>();
            FnmInit();
        }
        
        protected override void OnOpen (IUIData uiData)
        {
        }
        
        protected override void OnShow ()
        {
        }
        
        protected override void OnHide ()
        {
        }
        
        /// <summary>
        /// Undoes FnmInit: returns loaded resources, kills the flowing-light tweens, stops
        /// coroutines, and removes the button and EventCenter listeners.
        /// </summary>
        protected override void OnClose ()
        {
            //释放本地缓存
            resLoader.Recycle2Cache();
            //停止流动光材质上的循环动画
            for (int i = 1; i < lre_DashLines.Length; i++) lre_DashLines[i].material.DOKill();
            StopAllCoroutines();
            Btn_Set.onClick.RemoveAllListeners();
            Btn_Continue.onClick.RemoveAllListeners();
            Btn_Sound.onClick.RemoveAllListeners();
            Btn_Music.onClick.RemoveAllListeners();
            Btn_Quit.onClick.RemoveAllListeners();
            EventCenter.RemoveListener<int>((int)BaseEventMode.PointNumClick, FnOtherPoint);

            EventCenter.RemoveListener<bool>((int)BaseEventMode.SetShowHideLine, FnShowHideLine);
            EventCenter.RemoveListener<bool>((int)BaseEventMode.SetFormulaShowHide, FnSetFormula);
            EventCenter.RemoveListener<bool>((int)BaseEventMode.SetGuideLineShowHide, FnSetGuideLine);
            EventCenter.RemoveListener<bool>((int)BaseEventMode.SetDashLineShowHide, FnSetDashLine);
            EventCenter.RemoveListener((int)BaseEventMode.PointGuideLine, FnGuideLine);
            EventCenter.RemoveListener<bool>((int)BaseEventMode.PintGuideDraw, FnGuideDraw);
            EventCenter.RemoveListener((int)BaseEventMode.PintGuideOver, FnGuideOver);

            StopCoroutine("IEAnimation");
        }


        #region UNTIY DATA        

        /// <summary>
        /// The getter creates an empty data object on first read; the setter also stores the value
        /// into mUIData.
        /// </summary>
        public UIGamePanelData mData
        {
            get { return mPrivateData ?? (mPrivateData = new UIGamePanelData()); }
            set
            {
                mUIData = value;
                mPrivateData = value;
            }
        }
        #endregion

        #region 数据
		
        private UIGamePanelData mPrivateData = null;
        #endregion
        
        /// <summary>
        /// Drops references to the serialized components; setting mData to null means the next read
        /// creates a fresh data object.
        /// </summary>
        protected override void ClearUIComponents ( )
        {
            RawImg_BG = null;
            Text_PointNum = null;
            Btn_Set = null;
            Btn_Formula = null;
            Lre_DashLine0 = null;
            Lre_DashLine1 = null;
            Lre_DashLine2 = null;
            Lre_DashLine3 = null;
            Lre_Line = null;
            Text_Tip = null;
            Tr_Formula = null;
            Img_Tip = null;
            Btn_TipsClose = null;
            Img_DetailBtn = null;
            Tr_DetailFormula = null;
            Img_DetailClose = null;
            Img_DetailRoot = null;
            Btn_DetailClose = null;
            Img_DetailTip = null;
            Tr_SetPanel = null;
            Btn_Sound = null;
            Btn_Music = null;
            Btn_Quit = null;
            Btn_Continue = null;
            Lre_GuideLine = null;
            Tr_Assess = null;
            Img_Assess0 = null;
            Text_Assess0 = null;
            Img_Assess1 = null;
            Img_Assess2 = null;
            Text_Assess1 = null;
            Img_Assess = null;
            Img_Perfect = null;
            Img_Effect = null;
            Img_value = null;
            Img_win = null;
            Img_stage1 = null;
            Img_stage2 = null;
            Img_stage3 = null;
            Img_AllMask = null;
            mData = null;
        }
    }
}
