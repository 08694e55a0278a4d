/*
 * Shows a modal tip with one confirm button: the panel takes its message from the data passed on
 * init, falls back to a default message if none is given, writes it into Text_Tip and closes
 * itself when Btn_Sure is clicked.
 */
using DG.Tweening;
using QFramework;
using UnityEngine;
using UnityEngine.UI;

namespace QFramework.PerimeterGame
{
	public class UITipPanelData : UIPanelData
	{
		public string Str_Content;
		
		/// <summary>
		/// With no argument the content is a fixed default message, so a panel opened without data
		/// still shows text.
		/// </summary>
		public UITipPanelData(string str_Content = "当前关卡观看视频次数已满，请挑战其他关卡或明日再来。")
		{
			Str_Content = str_Content;
		}
	}

	public class UITipPanel : UIPanel
	{
		public const string NAME = "UITipPanel";
		[SerializeField] public RectTransform Tr_TipPanel;
		[SerializeField] public Button Btn_Sure;
		[SerializeField] public Text Text_Tip;

		private UITipPanelData mPrivateData = null;

		protected override void ProcessMsg(int eventId, QMsg msg)
		{
		}

		protected override void OnInit(IUIData uiData)
		{
			mData = uiData as UITipPanelData ?? new UITipPanelData();
			// please add init code here
			FnmInit();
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
		}
		
		#region 逻辑

		private void FnmInit()
		{
			Text_Tip.text = mData.Str_Content;
			Btn_Sure.onClick.AddListener(() => CloseSelf());
		}
		
		#endregion
		
		
		public UITipPanelData mData
		{
			// Creates default data on first read, so mData is never null when FnmInit reads its
			// content.
			get { return mPrivateData ?? (mPrivateData = new UITipPanelData()); }
			set
			{
				mUIData = value;
				mPrivateData = value;
			}
		}

		protected override void ClearUIComponents()
		{
			Tr_TipPanel = null;
			Btn_Sure = null;
			Text_Tip = null;
			mData = null;
		}
	}
}
