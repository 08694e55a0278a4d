/*
 * Builds and runs the level-select screen. FnmInit clones the first page panel until there are as
 * many pages as PerimeterManager reports, then numbers and fills every level slot in order from
 * the manager's point data. The current page lives in the manager's IntPageNum. The arrow buttons
 * and a finished drag change it, and then FnmPageSlideAnimation tweens the scroll content to that
 * page and refreshes the dots, the page label and the arrow materials. OnInit must run FnmInit
 * before anything else, because FnmInit creates the page lists and the ResLoader; OnClose recycles
 * that loader and removes the button listeners.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using QFramework;
using QFramework.Pool;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using LORSAFEN.Extension;
using Debug = UnityEngine.Debug;

namespace QFramework.PerimeterGame
{
	public class UISelectPanel : UIPanel
	{
		PerimeterManager cls_Manager;
		XScrollRect cls_Scroll;
		Tweener scrollTweener;
		/// <summary>
		/// The slot container of each page, where index i is page i+1; every child of a container
		/// is one level slot.
		/// </summary>
		List<Transform> tr_PanelList;
		List<Transform> Tr_PageList;
		/// <summary>
		/// Five x-slots shared by the page label and the four dots, filled by FnmGetPosList.
		/// </summary>
		List<Vector2> v2_PosList;
		/// <summary>
		/// Set on drag begin and cleared 0.5 s after drag end; while it is set, arrow presses are
		/// ignored.
		/// </summary>
		bool isSlidePage;

		private const string StrImgLightName = "Img_Light";
		private const string StrPointTxtName = "Text_PointNum";
		private const string StrImgStarName = "Img_Star";
		private const string StrImgLockName = "RawImg_Lock";
		
		/// <summary>
		/// Scratch reference reused by several methods, so its value is never meaningful between
		/// calls.
		/// </summary>
		private Transform trTemp;
		private ResLoader loader;
		
		public const string NAME = "UISelectPanel";
		[SerializeField] public Button Btn_Back;
		[SerializeField] public Text Text_TotalStar;
		[SerializeField] public ScrollRect ScrollView_Points;
		[SerializeField] public RectTransform Tr_PointPanel;
		[SerializeField] public Button Btn_Left;
		[SerializeField] public Button Btn_Right;
		[SerializeField] public Text Text_PageNum;
		[SerializeField] public RawImage RawImg_Dot0;
		[SerializeField] public RawImage RawImg_Dot1;
		[SerializeField] public RawImage RawImg_Dot2;
		[SerializeField] public RawImage RawImg_Dot3;
		[SerializeField] public Image Img_FunctionMask;
		[SerializeField] public Image Img_Bg;

		private UISelectPanelData mPrivateData = null;

		protected override void ProcessMsg(int eventId, QMsg msg)
		{
		}

		protected override void OnInit(IUIData uiData)
		{
			// Any data of another type or null falls back to defaults, so mData is never null
			// after this.
			mData = uiData as UISelectPanelData ?? new UISelectPanelData();
			// please add init code here
			FnmInit();

			// With DontPanelAnim the panel stays where it was placed and the slide-in mask is
			// never shown.
			if (!mData.DontPanelAnim)
			{
				FnmDoActive(true);
			}
		}

		protected override void OnOpen(IUIData uiData)
		{
		}

		protected override void OnShow()
		{
		}

		protected override void OnHide()
		{
		}

		protected override void OnClose()
		{
			//释放本地缓存
			loader.Recycle2Cache();
			// Removes the listeners FnmInit added, so a reopened panel does not stack handlers.
			Btn_Back.onClick.RemoveAllListeners();
			Btn_Left.onClick.RemoveAllListeners();
			Btn_Right.onClick.RemoveAllListeners();
		}
		
		#region 逻辑

		private void FnmInit()
		{
			// Page count and box state must be computed here, because the page-cloning loop below
			// reads IntPageCount.
			cls_Manager = PerimeterManager._Instance;
			cls_Manager.FnFigurePageNum(); //计算总页数
			cls_Manager.FnOpenBox(); //打开已解锁的的宝箱


			FnShowAllPassIcon();

			//--------------------生成每一页
			tr_PanelList = new List<Transform>()
			{
				Tr_PointPanel.GetChild(0) //第一页
			};

			var v2 = Tr_PointPanel.GetComponent<RectTransform>().sizeDelta;
			// Each page is exactly one screen wide, which matches the slide offset of
			// -Screen.width per page.
			v2.x = Screen.width; //自适应屏幕
			Tr_PointPanel.GetComponent<RectTransform>().sizeDelta = v2;
			
			//实例剩余页数
			while (tr_PanelList.Count < cls_Manager.IntPageCount)
			{
				// Clones the whole panel into the same parent and keeps its first child as the
				// slot container; with IntPageCount 3 this makes two clones.
				trTemp = Instantiate(Tr_PointPanel, Tr_PointPanel.parent);
				tr_PanelList.Add(trTemp.GetChild(0));
			}

			//--------------------生成每个关卡 
			FnmGetPosList();

			// Allocated before FnmSetPageButton, which loads the arrow materials through it.
			loader = ResLoader.Allocate();

			FnmSetPageButton();
			Text_TotalStar.text = cls_Manager.IntTotalStar.ToString();
			Btn_Back.onClick.AddListener(() => { FnmDoActive(false); });

			//设置关卡点
			for (int i = 0; i < tr_PanelList.Count; i++)
			{
				for (int j = 0; j < tr_PanelList[i].childCount; j++)
				{
					// Each slot's light image gets the click handler, which later reads the level
					// number from the text under that image.
					TouchEventTrigger.Get(tr_PanelList[i].GetChild(j).Find(StrImgLightName).gameObject)
						.onClick = FnmSelectPointDown;
				}
			}

			FnmSetPoints(0);

			Btn_Left.onClick.AddListener(() =>
			{
				if (!isSlidePage)
					FnmOtherPage(-1);
			});
			Btn_Right.onClick.AddListener(() =>
			{
				if (!isSlidePage)
					FnmOtherPage(1);
			});

			//屏蔽背景点击穿透
			TouchEventTrigger.Get(Img_Bg.gameObject).onClick = go => { Img_Bg.transform.parent.SetActive(false); };

			//--------------------

			cls_Scroll = ScrollView_Points as XScrollRect;
			cls_Scroll.AddDragListener(FnPageDragBegin, null, FnPageDragEnd);
			cls_Scroll.content.anchoredPosition = Vector2.zero;

			// Snaps to whatever page the manager currently holds.
			FnmPageSlideAnimation(0.1f);
		}

		private void FnmSetPoints(int startNum)
		{
			// Turns the 1-based start into a 0-based data index clamped at 0, so both 0 and 1
			// start at level 1. Numbering runs on across pages: with 10 slots per page, page 2's
			// first slot shows "11" and reads FnGetPointData(10).
			startNum--;

			if (startNum < 0)
			{
				startNum = 0;
			}

			for (int i = 0; i < tr_PanelList.Count; i++)
			{
				for (int j = 0; j < tr_PanelList[i].childCount; j++)
				{
					FnmInitPoint((startNum + 1).ToString(), cls_Manager.FnGetPointData(startNum), tr_PanelList[i].GetChild(j));
					startNum++;
				}
			}
		}

		private void FnmInitPoint(string pointNum, PointData data, Transform point)
		{
			// Slots with no data, such as the unused tail of the last page, are hidden.
			if (data == null)
			{
				point.gameObject.SetActive(false);
				return;
			}

			point.gameObject.SetActive(true);

			Transform parent = point.Find(StrImgLightName);

			if (parent)
			{
				parent.GetComponent<Image>().sprite = Singleton<AtlasManager>.Instance.FnGetSprite(nameof(CommonAtlas),
					data.IsUnLock ? CommonEnum.zc_guanka1.ToString() : CommonEnum.zc_guanka2.ToString());
			}

			//点数
			trTemp = parent.Find(StrPointTxtName);
			if (trTemp)
			{
				trTemp.GetComponent<Text>().text = pointNum;
			}

			//锁
			trTemp = parent.Find(StrImgLockName);
			if (trTemp)
			{
				trTemp.gameObject.SetActive(!data.IsUnLock);
			}

			//获取星星数
			bool isUnLock = data.IsUnLock;
			int i = 0;
			// Earned stars get the filled sprite and the rest, up to IntPointStarCount, get the
			// empty one, with all of them hidden while locked. With 3 stars per level and 2
			// earned, Img_Star0 and Img_Star1 are filled and Img_Star2 is empty. A child named
			// Img_Star plus each index must exist.
			for (; i < data.Int_StarCount; i++)
			{
				trTemp = parent.Find(StrImgStarName + i);
				trTemp.GetComponent<Image>().sprite = Singleton<AtlasManager>.Instance.FnGetSprite(nameof(CommonAtlas),
					CommonEnum.img_gkxx1.ToString());
				trTemp.gameObject.SetActive(isUnLock);
			}

			for (; i < cls_Manager.IntPointStarCount; i++)
			{
				trTemp = parent.Find(StrImgStarName + i);
				trTemp.GetComponent<Image>().sprite = Singleton<AtlasManager>.Instance.FnGetSprite(nameof(CommonAtlas),
					CommonEnum.img_gkxx2.ToString());
				trTemp.gameObject.SetActive(isUnLock);
			}
		}

		//选择第几关
		private void FnmSelectPointDown(GameObject obj)
		{
			GameLogic.Instance.Cls_AudioManager.FnPlayEffect(nameof(EffectEnum.Effect_KeySound));
			var txt = obj.transform.Find(StrPointTxtName);
			if (txt)
			{
				// The level id comes from the slot label, so that label must stay the plain number
				// written by FnmSetPoints.
				int pointId = int.Parse(txt.GetComponent<Text>().text);
				cls_Manager.FnSelectPoint(pointId);
			}
		}

		private void FnmOtherPage(int value)
		{
			// The manager decides whether the target page is valid; the slide only runs when it
			// accepts.
			if (cls_Manager.FnOtherPage(cls_Manager.IntPageNum + value))
			{
				FnmPageSlideAnimation(0.1f);
			}
		}

		private void FnmGetPosList()
		{
			Tr_PageList = new List<Transform>()
			{
				RawImg_Dot0.transform, RawImg_Dot1.transform, RawImg_Dot2.transform, RawImg_Dot3.transform,
			};
			Vector2 pos = Text_PageNum.transform.localPosition;
			v2_PosList = new List<Vector2>() {pos};
			for (int i = 0; i < Tr_PageList.Count; i++)
			{
				// Slots are 51 units apart: the label x, then x+51 up to x+204.
				pos.x += 51f;
				v2_PosList.Add(pos);
			}
		}

		//排序圆点
		private void FnmSortPage()
		{
			int i;
			int k = 0;
			// The label takes slot nowPage-1 and the four dots fill the other four slots in order.
			// On page 2 the dots go to slots 0, 2, 3 and 4 and the label to slot 1; pages past 5
			// keep the label in the last slot.
			int nowPage = Mathf.Min(cls_Manager.IntPageNum, v2_PosList.Count);
			for (i = 0; i < v2_PosList.Count; i++)
			{
				if ((i + 1) != nowPage) //跳过当前页圆点设置
				{
					Tr_PageList[k].localPosition = v2_PosList[i];
					k++;
				}
			}

			Text_PageNum.transform.localPosition = v2_PosList[nowPage - 1];
		}

		private void FnmSetPageButton()
		{
			// The first page greys the left arrow and the last page greys the right one; greying
			// only changes the material, and the press still reaches the manager.
			if (cls_Manager.IntPageNum == 1)
			{
				//第一页禁用上页，启用下页
				Btn_Left.GetComponent<RawImage>().material =
					loader.LoadSync<Material>("Resources/Materials/" + CommonEnum.GrayUI);
				Btn_Right.GetComponent<RawImage>().material =
					loader.LoadSync<Material>("Resources/Materials/" + CommonEnum.LightUI);
			}
			else if (cls_Manager.IntPageNum == cls_Manager.IntPageCount)
			{
				//最后一页禁用下页，启用上页
				Btn_Left.GetComponent<RawImage>().material =
					loader.LoadSync<Material>("Resources/Materials/" + CommonEnum.LightUI);
				Btn_Right.GetComponent<RawImage>().material =
					loader.LoadSync<Material>("Resources/Materials/" + CommonEnum.GrayUI);
			}
			else
			{
				//除第一页最后一页，都启用
				Btn_Left.GetComponent<RawImage>().material =
					loader.LoadSync<Material>("Resources/Materials/" + CommonEnum.LightUI);
				Btn_Right.GetComponent<RawImage>().material =
					loader.LoadSync<Material>("Resources/Materials/" + CommonEnum.LightUI);
			}
		}

		private void FnPageDragBegin(PointerEventData pointerEvent)
		{
			isSlidePage = true;
			// Stops an in-flight page tween so it does not fight the finger.
			if (scrollTweener != null)
				scrollTweener.Kill();
		}

		private void FnPageDragEnd(PointerEventData pointerEvent)
		{
			// A negative delta.x (dragging left) advances one page, capped at IntPageCount; a
			// positive one goes back, floored at 1; zero snaps back to the same page.
			if (cls_Scroll.delta.x < 0)
			{
				cls_Manager.IntPageNum = Mathf.Min(cls_Manager.IntPageNum + 1, cls_Manager.IntPageCount);
			}
			else if (cls_Scroll.delta.x > 0)
			{
				cls_Manager.IntPageNum = Mathf.Max(1, cls_Manager.IntPageNum - 1);
			}

			FnmPageSlideAnimation(0.5f);

			// Matches the 0.5 s slide, after which the arrows work again.
			Observable.Timer(TimeSpan.FromSeconds(0.5f)).Subscribe(_ => { isSlidePage = false; });
		}

		//面板弹出动画
		private void FnmDoActive(bool isActive)
		{
			// The mask blocks input for the 0.3 s tween; it is only cleared on slide-in, since
			// slide-out ends by closing the panel.
			Img_FunctionMask.SetActive(true);
			if (isActive)
			{
				// Starts one resolution width off to the right and slides to the origin.
				GetComponent<RectTransform>().anchoredPosition = new Vector2(UIManager.Instance.GetResolution().x, 0);
				GetComponent<RectTransform>().DOAnchorPos(Vector2.zero, 0.3f)
					.OnComplete(() => { Img_FunctionMask.SetActive(false); });
			}
			else
			{
				// The load panel is opened before this panel slides out left and closes itself.
				UIMgr.OpenPanel<UILoadPanel>(UILevel.Common);
				GetComponent<RectTransform>().DOAnchorPos(new Vector2(-UIManager.Instance.GetResolution().x, 0), 0.3f)
					.OnComplete(() => { CloseSelf(); });
			}
		}

		//第一次进入提示
		private void FnShowAllPassIcon()
		{
			// All levels count as passed when none has zero stars. The hint (Img_Bg's parent) then
			// shows once, remembered by a PlayerPrefs key named after this method. Whenever some
			// level lacks stars, the key is deleted, so the hint can appear again.
			var passPoints = CacheDataControl.Instance.ClsCacheData.AllPointList.FindAll(x => x.Int_StarCount <= 0);
			if ((passPoints ?? new List<PointData>()).Count <= 0)
			{
				if (!PlayerPrefs.HasKey(nameof(FnShowAllPassIcon)))
				{
					Img_Bg.transform.parent.SetActive(true);
					PlayerPrefs.SetString(nameof(FnShowAllPassIcon), "");
				}
			}
			else
			{
				// 重置提示显示
				if (PlayerPrefs.HasKey(nameof(FnShowAllPassIcon)))
					PlayerPrefs.DeleteKey(nameof(FnShowAllPassIcon));
			}
		}

		private void FnmPageSlideAnimation(float time)
		{
			scrollTweener.OnComplete(() => { scrollTweener.Kill(); });

			// Stops ScrollRect inertia so it does not drift against the tween.
			cls_Scroll.StopMovement();
			// Target x is -Screen.width*(page-1); for page 3 at width 1080 that is -2160.
			scrollTweener = cls_Scroll.content.DOAnchorPos(
				new Vector2(-Screen.width * (cls_Manager.IntPageNum - 1), 0), time);
			scrollTweener.OnComplete(() => { scrollTweener.Kill(); });

			FnmSortPage();
			Text_PageNum.text = cls_Manager.IntPageNum.ToString();
			FnmSetPageButton();
		}

		#endregion

		public UISelectPanelData mData
		{
			// Lazily creates default data on first read.
			get { return mPrivateData ?? (mPrivateData = new UISelectPanelData()); }
			set
			{
				// Keeps the base mUIData in step with the typed copy.
				mUIData = value;
				mPrivateData = value;
			}
		}

		/// <summary>
		/// Drops the serialized UI references and the panel data.
		/// </summary>
		protected override void ClearUIComponents()
		{
			Btn_Back = null;
			Text_TotalStar = null;
			ScrollView_Points = null;
			Tr_PointPanel = null;
			Btn_Left = null;
			Btn_Right = null;
			Text_PageNum = null;
			RawImg_Dot0 = null;
			RawImg_Dot1 = null;
			RawImg_Dot2 = null;
			RawImg_Dot3 = null;
			Img_FunctionMask = null;
			Img_Bg = null;
			mData = null;
		}
	}
}
