/*
 * Builds the end-of-level result panel. OnInit calls FnmInit, which allocates a ResLoader for the
 * effect material, wires the quit, restart and next buttons, and starts the pop-in coroutine. It
 * then lays out the failure view when PerimeterManager reports zero stars, or the success view
 * otherwise. Restart and Next pass 0 or 1 to FnOtherPoint and close the panel only when it returns
 * true. OnClose recycles the loader and removes the button listeners.
 */
namespace QFramework.PerimeterGame
{
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;
	using System;
	using UnityEngine.UI;
	using DG.Tweening;
    using LORSAFEN.Extension;
    using DG.Tweening.Core;

    public class UIOverPanelData : UIPanelData
    {
        public string Str_Restart;
        /// <summary>
        /// The default label is written onto the restart button's first child Text in FnmInit.
        /// </summary>
        public UIOverPanelData(string str_Restart="重来")
        {
            Str_Restart = str_Restart;
        }
    }
	public class UIOverPanel :UIPanel
	{
		PerimeterManager cls_Manager;

		public const string NAME = "UIOverPanel";
        #region UI结构代码块
        /// <summary>
        /// Img_Effect
        /// </summary>
		[SerializeField]
		public Image Img_Effect;
		/// <summary>
		/// Img_SucCharacter
		/// </summary>
		[SerializeField]
		public RectTransform Img_SucCharacter;
		/// <summary>
		/// Img_FailCharacter
		/// </summary>
		[SerializeField]
		public RectTransform Img_FailCharacter;
		/// <summary>
		/// Text_Title
		/// </summary>
		[SerializeField]
		public Text Text_Title;
		/// <summary>
		/// Btn_Restart
		/// </summary>
		[SerializeField]
		public Button Btn_Restart;
		/// <summary>
		/// Btn_Quit
		/// </summary>
		[SerializeField]
		public Button Btn_Quit;
		/// <summary>
		/// Img_Tip
		/// </summary>
		[SerializeField]
		public Image Img_Tip;
		/// <summary>
		/// Btn_Next
		/// </summary>
		[SerializeField]
		public Button Btn_Next;
		/// <summary>
		/// RawImg_Star0
		/// </summary>
		[SerializeField]
		public RawImage RawImg_Star0;
		/// <summary>
		/// RawImg_Star1
		/// </summary>
		[SerializeField]
		public RawImage RawImg_Star1;
		/// <summary>
		/// RawImg_Star2
		/// </summary>
		[SerializeField]
		public RawImage RawImg_Star2;
		/// <summary>
		/// Tr_Effect
		/// </summary>
		[SerializeField]
		public RectTransform Tr_Effect;
		#endregion

		protected override void ProcessMsg (int eventId, QMsg msg)
		{
		}

		protected override void OnInit (IUIData uiData)
		{
			mData = uiData as UIOverPanelData ?? new UIOverPanelData("重来");
			FnmInit ();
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
			
		protected override void OnClose ()
		{
			//释放本地缓存
			loader.Recycle2Cache ();
			Btn_Quit.onClick.RemoveAllListeners ();
			Btn_Next.onClick.RemoveAllListeners ();
			Btn_Restart.onClick.RemoveAllListeners ();
		}
		/// <summary>
		/// Matches the three star images in Img_StarList, and bounds FnmSetStar's second loop.
		/// </summary>
		private const int IntTotalCount = 3;

		ResLoader loader;
		void FnmInit(){
			Img_Effect.gameObject.SetActive (true);
			loader = ResLoader.Allocate ();
			Btn_Restart.transform.GetChild (0).GetComponent<Text> ().text = mData.Str_Restart;
			// The lambdas read cls_Manager when clicked, so assigning it a few lines later is
			// enough.
			Btn_Quit.onClick.AddListener (()=>{
				CloseSelf();
				UIMgr.ClosePanel<UIGamePanel>();
				// Opens the selection panel with its intro animation turned off.
				UIMgr.OpenPanel<UISelectPanel>(UILevel.Common,new UISelectPanelData(){DontPanelAnim = true});
			});
			Btn_Restart.onClick.AddListener (()=>{
				if(cls_Manager.FnOtherPoint(0) == true){
					CloseSelf();
				}
			});
			Btn_Next.onClick.AddListener (()=>{
				if(cls_Manager.FnOtherPoint(1) == true){
					CloseSelf();
				}			});
			cls_Manager = PerimeterManager._Instance;
			// This must be set before StartCoroutine. The coroutine runs synchronously up to its
			// first yield and hides every star in this list.
			Img_StarList = new List<RawImage>(){RawImg_Star0,RawImg_Star1,RawImg_Star2 };
			StartCoroutine ("FnmAnimation");
			int starCount = cls_Manager.IntStarCount;
			if (starCount == 0) {
				// In the failure view, the effect image uses the gray material, the rays and star
				// row are hidden, the tip sprite for the current formula is shown, and Quit takes
				// Next's place.
				Img_Effect.material = loader.LoadSync<Material> ("Resources/Materials/"+CommonEnum.GrayUI.ToString());
				Tr_Effect.gameObject.SetActive (false);
				Img_Tip.sprite = AtlasManager.Instance.FnGetSprite ("TipAtlas",cls_Manager.StrFormulaName);
				Img_Tip.SetNativeSize ();
				Img_SucCharacter.gameObject.SetActive (false);
				Img_FailCharacter.gameObject.SetActive (true);
				// The integer overload of Random.Range excludes the upper bound, so the result is
				// a valid child index from 0 to childCount - 1.
				var index = UnityEngine.Random.Range (0, Img_FailCharacter.transform.childCount);
				Img_FailCharacter.transform.GetChild (index).gameObject.SetActive (true);
				Img_StarList [0].transform.parent.gameObject.SetActive (false);
				Btn_Next.gameObject.SetActive (false);
				Text_Title.text = "很遗憾";
				Btn_Quit.transform.localPosition = Btn_Next.transform.localPosition;
				Img_Tip.sprite = AtlasManager.Instance.FnGetSprite ("TipAtlas",cls_Manager.StrFormulaName);
				FnmSetFormula (true);
			} else {
				// When IntPointNum equals IntMaxPointNum - 1, Next is hidden and Quit moves to
				// Next's spot. Otherwise Quit sits midway between Next and Restart. For example,
				// Next at x 200 and Restart at x -200 put Quit at x 0.
				if (cls_Manager.IntPointNum == (cls_Manager.IntMaxPointNum - 1)) {
					FnmSuccess (starCount, false,Btn_Next.transform.localPosition);
				} else {
					FnmSuccess (starCount, true,(Btn_Next.transform.localPosition + Btn_Restart.transform.localPosition)/2);
				}
			}
		}

		void FnmSuccess(int starCount,bool isShow,Vector3 po){
			Tr_Effect.gameObject.SetActive (true);
			Img_Effect.material = loader.LoadSync<Material> ("Resources/Materials/"+CommonEnum.LightUI.ToString());
			Img_SucCharacter.gameObject.SetActive (true);
			var index = UnityEngine.Random.Range (0, Img_SucCharacter.transform.childCount);
			Img_SucCharacter.transform.GetChild (index).gameObject.SetActive (true);
			Img_FailCharacter.gameObject.SetActive (false);
			Img_StarList [0].transform.parent.gameObject.SetActive (true);
			Btn_Next.gameObject.SetActive (isShow);
			Text_Title.text = "恭喜过关";
			FnmSetStar (starCount);
			Btn_Quit.transform.localPosition = po;
			FnmSetFormula (false);
		}

		void FnmSetFormula(bool isShow){
			Img_Tip.gameObject.SetActive (isShow);
		}

		private List<RawImage> Img_StarList;
		/// <summary>
		/// Expects starCount from 0 to 3, since the list has three images. For 2, stars 0 and 1 get
		/// the js_jiesuanxx1 texture and star 2 gets js_jiesuanxx2. The shared counter carries the
		/// second loop on from where the first stopped.
		/// </summary>
		void FnmSetStar(int starCount){
			int i = 0;
			for (; i < starCount; i++) {
				Img_StarList [i].texture = AtlasManager.Instance.FnGetSprite ("CommonAtlas",CommonEnum.js_jiesuanxx1.ToString()).texture;
			}
			for (; i < IntTotalCount; i++) {
				Img_StarList [i].texture = AtlasManager.Instance.FnGetSprite ("CommonAtlas",CommonEnum.js_jiesuanxx2.ToString()).texture;
			}
		}

		/// <summary>
		/// The stars are hidden first so they can pop in later. The panel grows from 0.5 to 1.2
		/// scale in 0.2 s and settles to 1 in 0.1 s, and the effect then spins 180° every 3 s
		/// without stopping.
		/// </summary>
		IEnumerator FnmAnimation(){
			int i = 0;
			while(i<Img_StarList.Count){
				Img_StarList [i].gameObject.SetActive (false);
				i++;
			}
			transform.localScale = Vector3.one * 0.5f;
			transform.DOScale (Vector3.one *1.2f, 0.2f);
			yield return new WaitForSeconds (0.2f);
			transform.DOScale (Vector3.one, 0.1f);
			Img_Effect.transform.DORotate (new Vector3 (0, 0, 180), 3).SetEase (Ease.Linear).SetLoops (-1, LoopType.Incremental);
			//按钮动画
			FnmBtnAnimation (Btn_Next.transform);
			FnmBtnAnimation (Btn_Quit.transform);
			FnmBtnAnimation (Btn_Restart.transform);
			// Only a three-star result makes Next keep pulsing at 1.2 × its scale after a 0.5 s
			// delay.
			if (cls_Manager.IntStarCount == 3) {
				Btn_Next.transform.DOScale (Btn_Next.transform.localScale * 1.2f, 0.5f).SetDelay (0.5f).SetLoops (-1, LoopType.Yoyo);
			}
			// Both characters rise 207 units. Only the active one is visible.
			Img_FailCharacter.transform.DOLocalMoveY (Img_FailCharacter.transform.localPosition.y + 207, 0.2f).SetDelay (0.1f);
			Img_SucCharacter.transform.DOLocalMoveY (Img_SucCharacter.transform.localPosition.y + 207, 0.2f).SetDelay (0.1f);
			//星星动画
			 i = 0;
			// The stars pop one by one, each to double scale and back in 0.08 s steps, about 0.48
			// s for all three.
			while(i<Img_StarList.Count){
				Vector3 scale = Img_StarList [i].transform.localScale;
				Tweener tweener;
				Img_StarList [i].gameObject.SetActive (true);
					tweener = Img_StarList [i].transform.DOScale (scale * 2, 0.08f).OnComplete (() => {
						tweener = null;
					});
				yield return new WaitForSeconds (0.08f);
					tweener = Img_StarList [i].transform.DOScale (scale, 0.08f).OnComplete (() => {
						tweener = null;
					});
				yield return new WaitForSeconds (0.08f);
				i++;
			}
		}
		/// <summary>
		/// The original scale is captured first so the chain ends there. After 0.1 s the button
		/// goes to 0.8 ×, then 1.2 ×, then back, 0.15 s each.
		/// </summary>
		void FnmBtnAnimation(Transform tran){
			Vector3 scale = tran.localScale;
			tran.DOScale (scale*0.8f,0.15f).SetDelay(0.1f).OnComplete (()=>{
				tran.DOScale(scale*1.2f,0.15f).OnComplete(()=>{
					tran.DOScale(scale,0.15f);
				});		
			});
		}
        #region DataProperty

        private UIOverPanelData mPrivateData = null;

        /// <summary>
        /// Same lazy default as UILoadPanel, with the default restart label. The setter also fills
        /// the base mUIData.
        /// </summary>
        public UIOverPanelData mData
        {
            get
            {
                return mPrivateData ?? (mPrivateData = new UIOverPanelData("重来"));
            }
            set
            {
                mUIData = value;
                mPrivateData = value;
            }
        }

        #endregion
		protected override void ClearUIComponents()
		{
			Img_Effect = null;
			Img_SucCharacter = null;
			Img_FailCharacter = null;
			Text_Title = null;
			Btn_Restart = null;
			Btn_Quit = null;
			Img_Tip = null;
			Btn_Next = null;
			RawImg_Star0 = null;
			RawImg_Star1 = null;
			RawImg_Star2 = null;
			Tr_Effect = null;
			mData = null;
		}
	}
	
}
