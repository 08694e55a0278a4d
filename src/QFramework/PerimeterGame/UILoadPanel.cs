/*
 * Runs the start screen. On init it reads the music and sound flags from PerimeterManager, wires
 * the setting, music and sound buttons, and starts looping cloud and start-image tweens. Taps on
 * the background or the start image slide the panel out, open UISelectPanel, then close this
 * panel. OnOpen slides the panel in, except on the first open in the process, when a static flag
 * makes it snap into place.
 */
namespace QFramework.PerimeterGame
{
	using UnityEngine;
	using DG.Tweening;
	using UnityEngine.UI;
	using LORSAFEN.Extension;

	public class UILoadPanel :UIPanel
	{
		public const string NAME = "UILoadPanel";
        #region UI结构代码块
        /// <summary>
        /// RawImg_BG
        /// </summary>
		[SerializeField]
		public RawImage RawImg_BG;
		/// <summary>
		/// RawImg_BG1
		/// </summary>
		[SerializeField]
		public RawImage RawImg_BG1;
		/// <summary>
		/// Tr_Clouds0
		/// </summary>
		[SerializeField]
		public RectTransform Tr_Clouds0;
		/// <summary>
		/// Tr_Clouds1
		/// </summary>
		[SerializeField]
		public RectTransform Tr_Clouds1;
		/// <summary>
		/// Img_Rainbow
		/// </summary>
		[SerializeField]
		public Image Img_Rainbow;
		/// <summary>
		/// Img_Character
		/// </summary>
		[SerializeField]
		public Image Img_Character;
		/// <summary>
		/// Img_Start
		/// </summary>
		[SerializeField]
		public Image Img_Start;
		/// <summary>
		/// Tr_SettingBtn
		/// </summary>
		[SerializeField]
		public RectTransform Tr_SettingBtn;
		/// <summary>
		/// Btn_Music
		/// </summary>
		[SerializeField]
		public Button Btn_Music;
		/// <summary>
		/// Btn_Sound
		/// </summary>
		[SerializeField]
		public Button Btn_Sound;
		/// <summary>
		/// Btn_Set
		/// </summary>
		[SerializeField]
		public Button Btn_Set;
		/// <summary>
		/// Tr_ShowPos
		/// </summary>
		[SerializeField]
		public RectTransform Tr_ShowPos;
		/// <summary>
		/// Tr_HidePos
		/// </summary>
		[SerializeField]
		public RectTransform Tr_HidePos;
		/// <summary>
		/// Img_FunctionMask
		/// </summary>
		[SerializeField]
		public Image Img_FunctionMask;
		/// <summary>
		/// Text_version
		/// </summary>
		[SerializeField]
		public Text Text_version;
		#endregion

		protected override void ProcessMsg (int eventId, QMsg msg)
		{
		}

		AudioSoundManager audioManager;
		/// <summary>
		/// Local copies of the PerimeterManager flags. Each button's first child is shown while its
		/// flag is false, so the child marks the "off" state.
		/// </summary>
		bool isSound,isMusic;
		Vector2 v2_StartPo;
		/// <summary>
		/// Non-null only while the settings strip is moving. It is cleared in each tween's
		/// OnComplete, and it blocks new toggles until then.
		/// </summary>
		Tweener mSettingTweener;
		protected override void OnInit (IUIData uiData)
		{
			// Goes through the mData setter, so the base mUIData gets the same object. A missing
			// or wrong-typed argument falls back to default data.
			mData = uiData as UILoadPanelData ?? new UILoadPanelData();
			v2_StartPo = Btn_Music.transform.position;
			isSound = PerimeterManager._Instance.IsSound;
			isMusic = PerimeterManager._Instance.IsMusic;
			Btn_Music.gameObject.SetActive (true);
			Btn_Music.transform.GetChild (0).gameObject.SetActive (!isMusic);
			Btn_Sound.gameObject.SetActive (true);
			Btn_Sound.transform.GetChild (0).gameObject.SetActive (!isSound);
			Btn_Set.onClick.AddListener (FnmIsOpenSetPanel);
			Btn_Music.onClick.AddListener (FnmMusicControl);
			Btn_Sound.onClick.AddListener (FnmSoundControl);
			// The cloud starts at x = Screen.width and moves linearly to -1.5 × Screen.width over
			// 50 s, forever. For a width of 1080 it goes from 1080 to -1620, which is 2700 units
			// in 50 s.
			Tr_Clouds0.localPosition = new Vector2(Screen.width,Tr_Clouds0.localPosition.y);
			Tr_Clouds0.DOLocalMoveX (-Screen.width * 1.5f, 50).SetEase (Ease.Linear).SetLoops (-1);

			Tr_Clouds1.localPosition = new Vector2(Screen.width,Tr_Clouds1.localPosition.y);
			// The 25 s delay is half of the 50 s pass, so the second cloud layer trails the first
			// by half a cycle.
			Tr_Clouds1.DOLocalMoveX (-Screen.width * 1.5f, 50).SetEase (Ease.Linear).SetLoops (-1).SetDelay(25);

			// The start image pulses between its own scale and 0.8 every 0.5 s, bouncing back and
			// forth.
			Img_Start.transform.DOScale (new Vector3 (0.8f, 0.8f, 0.8f), 0.5f).SetLoops (-1, LoopType.Yoyo);

			// Both the background and the start image lead to the same start handler.
			TouchEventTrigger.Get (RawImg_BG.gameObject).onClick = FnmStartControl;
			TouchEventTrigger.Get (Img_Start.gameObject).onClick = FnmStartControl;
			PerimeterManager._Instance.FnOpenBox ();
			Text_version.text = "V." + CacheDataControl.Instance.ClsGameSet.Str_Version;
		}
			
		protected override void OnClose ()
		{
			Btn_Set.onClick.RemoveAllListeners ();
			Btn_Sound.onClick.RemoveAllListeners ();
			Btn_Music.onClick.RemoveAllListeners ();
		}

		void FnmIsOpenSetPanel(){
			// Ignores taps while a slide is still running, so two tweens never fight over
			// Tr_SettingBtn.
			if (mSettingTweener != null) {
				return;
			}
			// When the strip is visible, it slides to the hide point and is deactivated only after
			// arriving. When it is hidden, it is activated first so it can be seen while sliding
			// to the show point.
			if (Tr_SettingBtn.gameObject.activeInHierarchy == true) {
				mSettingTweener = Tr_SettingBtn.DOMove (Tr_HidePos.position, 0.3f).OnComplete (() => {
					mSettingTweener = null;
					Tr_SettingBtn.gameObject.SetActive(false);
				});
				return;
			}else{
				Tr_SettingBtn.gameObject.SetActive(true);
			mSettingTweener = Tr_SettingBtn.DOMove (Tr_ShowPos.position, 0.3f).OnComplete (()=>{
					mSettingTweener = null;
				});
				return;
			}
		}

		/// <summary>
		/// Shows the first child when isOn was true, then flips the flag. For example, isMusic true
		/// shows the off marker and leaves isMusic false.
		/// </summary>
		void FnmCloseImg(Transform tr, ref bool isOn){
			tr.GetChild (0).gameObject.SetActive (isOn);
			isOn = !isOn;
		}

		void FnmStartControl(GameObject obj){
			GameLogic.Instance.Cls_AudioManager.FnPlayEffect (CommonEnum.Effect_KeySound.ToString (), false);
			FnmCloseEffect ();
		}

		void FnmMusicControl(){
			
			// The flag is flipped first, so the audio manager and PerimeterManager both receive
			// the new state.
			FnmCloseImg (Btn_Music.transform, ref isMusic);
			GameLogic.Instance.Cls_AudioManager.FnSetBgOnOff (isMusic);
			PerimeterManager._Instance.IsMusic = isMusic;
		}
		void FnmSoundControl(){
			
			FnmCloseImg (Btn_Sound.transform, ref isSound);
			GameLogic.Instance.Cls_AudioManager.FnSetEffectOnOff (isSound);
			PerimeterManager._Instance.IsSound = isSound;
		}

		void FnmCloseEffect(){
			FnmDoActive (false);
		}

		/// <summary>
		/// true slides the panel in from one resolution width to the right, with Img_FunctionMask
		/// shown during the 0.3 s move. false shows the mask, opens UISelectPanel, slides the panel
		/// one width to the left and closes it when done.
		/// </summary>
		void FnmDoActive(bool isActive){
			if (isActive == true) {
				if (mIsFirstLoad == true) {
					GetComponent<RectTransform> ().anchoredPosition = Vector2.zero;
					mIsFirstLoad = false;
				} else {
					Img_FunctionMask.SetActive (true);
					GetComponent<RectTransform> ().anchoredPosition = new Vector2 (UIManager.Instance.GetResolution ().x, 0);
					GetComponent<RectTransform> ().DOAnchorPos (Vector2.zero, 0.3f).OnComplete (() => {
						Img_FunctionMask.SetActive (false);
					});
				}
			} else {
				Img_FunctionMask.SetActive (true);
				UIMgr.OpenPanel<UISelectPanel> ();
				GetComponent<RectTransform> ().DOAnchorPos (new Vector2 (-UIManager.Instance.GetResolution ().x, 0), 0.3f).OnComplete (() => {
					CloseSelf ();
				});
			}
		}
		/// <summary>
		/// Static, so it is shared by all instances and outlives a closed panel. Only the first
		/// open in the process skips the slide-in.
		/// </summary>
		static bool mIsFirstLoad = true;
		protected override void OnShow ()
		{
		}

		protected override void OnHide ()
		{
		}

		protected override void OnOpen (IUIData uiData)
		{
			FnmDoActive (true);
		}

        #region DataProperty

        private UILoadPanelData mPrivateData = null;

        /// <summary>
        /// The getter creates default data on first read. Setting null, as ClearUIComponents does,
        /// makes the next read build a fresh default.
        /// </summary>
        public UILoadPanelData mData
        {
            get
            {
                return mPrivateData ?? (mPrivateData = new UILoadPanelData());
            }
            set
            {
                mUIData = value;
                mPrivateData = value;
            }
        }

        #endregion
		/// <summary>
		/// Drops the references to the scene objects and the data when the framework clears the
		/// panel.
		/// </summary>
		protected override void ClearUIComponents()
		{
			RawImg_BG = null;
			RawImg_BG1 = null;
			Tr_Clouds0 = null;
			Tr_Clouds1 = null;
			Img_Rainbow = null;
			Img_Character = null;
			Img_Start = null;
			Tr_SettingBtn = null;
			Btn_Music = null;
			Btn_Sound = null;
			Btn_Set = null;
			Tr_ShowPos = null;
			Tr_HidePos = null;
			Img_FunctionMask = null;
			Text_version = null;
			mData = null;
		}
	}
	
}
