/*
 * Pops short text tips from a pool of five prefab instances created on init. Callers queue text
 * through the static action_AddTips delegate, which this panel points at FnAddServerTips. Update
 * empties that queue each frame and pops each entry. Tips are tracked by id in dic_tips while
 * shown and are handed back through FnRecycleTips. The resource loader is allocated on init and
 * recycled on close.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace QFramework.PerimeterGame
{
	public class UITipsData : UIPanelData
	{
	}

	public class UITips : UIPanel
	{
		public static Action<string> action_AddTips;
		
		public List<string> ServerTips = new List<string>();

		private List<TipsShow> list_tips = new List<TipsShow>();
		public Dictionary<int, TipsShow> dic_tips = new Dictionary<int, TipsShow>();
		public string Str_Res = "Resources/Prefabs/Tips/Tips";
		
		private ResLoader loader;
		
		public const string NAME = "UITips";

		private UITipsData mPrivateData = null;

		protected override void ProcessMsg(int eventId, QMsg msg)
		{
		}

		protected override void OnInit(IUIData uiData)
		{
			mData = uiData as UITipsData ?? new UITipsData();
			// please add init code here

			loader = ResLoader.Allocate();

			// Points the static delegate at this instance, so a UITips initialised later replaces
			// this target.
			action_AddTips = FnAddServerTips;
			InitCreatTips();
		}

		private void Update()
		{
			if (ServerTips.Count > 0)
			{
				for (int i = 0, max = ServerTips.Count; i < max; i++)
				{
					FnPopupTips(ServerTips[i]);
				}
				ServerTips.Clear();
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
			if (loader != null)
			{
				loader.Recycle2Cache();
				loader = null;
			}	
		}

		#region 逻辑

		public void FnAddServerTips(string tips)
		{
			ServerTips.Add(tips);
		}
		
		public void FnPopupTips(string txt="暂未开放，敬请期待")
		{
			// Every visible tip gets ChangeType first. The text then goes to the first tip whose
			// b_isActive is false, and if all five are active the text is not shown.
			for (int k=0;k<list_tips.Count;k++)
			{
				if (list_tips[k].b_isActive)
					list_tips[k].ChangeType();
			}
			
			for (int k=0;k<list_tips.Count;k++)
			{
				if (!list_tips[k].b_isActive)
				{
					list_tips[k].Show(txt);
					dic_tips.Add(list_tips[k].n_id,list_tips[k]);
					return;
				}
			}
		}
		
		public void FnRecycleTips(int id)
		{
			// The tip is reset through Init before its id leaves dic_tips, so a shown tip's id can
			// be used again.
			dic_tips[id].Init();
			dic_tips.Remove(id);
		}
		
		
		public void InitCreatTips()
		{
			// Uses the loader from OnInit, so this must run after ResLoader.Allocate.
			var Tips_prefab = loader.LoadSync<GameObject>(Str_Res);
			
			for (int i = 0; i < 5; i++)
			{
				var tipsObj=   GameObject.Instantiate(Tips_prefab);
				TipsShow tip = tipsObj.GetComponent<TipsShow>();
				tipsObj.transform.SetParent(transform);
				tip.n_id = i;
				tip.cls_TipsControl = this;
				tip.Init();
				tip.b_isActive = false;
				list_tips.Add(tip);
			}
		}
		
		#endregion
		
		
		public UITipsData mData
		{
			get { return mPrivateData ?? (mPrivateData = new UITipsData()); }
			set
			{
				mUIData = value;
				mPrivateData = value;
			}
		}

		protected override void ClearUIComponents()
		{
			mData = null;
		}
	}
}
