/*
 * Shows a prompt panel with cancel, quit and confirm buttons. On init it takes the passed data, or
 * falls back to default text. It then fills the tip text, wires the buttons and subscribes to the
 * level-load-success event. Cancel, quit and a successful level load close the panel. Confirm
 * hands off to PerimeterManager's ad handler. OnClose removes the button listeners and the event
 * subscription that FnmInit added, so each open and close pair leaves none behind.
 */
using System;
using BDFramework.Event;
using Common.BDEvent;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.UI;

namespace QFramework.PerimeterGame {

    public class UIAdvPanelData : UIPanelData {
        /** 提示文本*/
        public string Str_Content;

        public UIAdvPanelData() {
            Str_Content = "本关免费次数已用完，看视频可免费进入。";
        }

        public UIAdvPanelData(string str_Content) {
            this.Str_Content = str_Content;
        }

    }

    public class UIAdvPanel : UIPanel {

        /** 界面名*/
        public const string NAME = "UIAdvPanel";
        
        /** 界面*/
        [SerializeField] public RectTransform Tr_SetPanel;

        /** 广告奖励界面*/
        [SerializeField] public RectTransform Tr_AdvPanel;

        /** 关闭按钮*/
        [SerializeField] public  Button Btn_Quit;

        /** 取消按钮*/
        [SerializeField] public  Button Btn_Chancel;

        /** 确定按钮*/
        [SerializeField] public  Button Btn_Sure;

        /** 提示文本*/
        [SerializeField] public  Text Text_Tip; //info

        private UIAdvPanelData mPrivateData = null;

        protected override void ProcessMsg(int eventId, QMsg msg) {
        }

        protected override void OnInit(IUIData uiData) {
            // The as-cast gives null for null or wrongly typed data, and then the default prompt
            // text is used.
            mData = uiData as UIAdvPanelData ?? new UIAdvPanelData();
            FnmInit();
        }

        protected override void OnOpen(IUIData uiData) {

        }

        protected override void OnShow() {

        }

        protected override void OnHide() {

        }

        protected override void OnClose() {
            this.Btn_Chancel.onClick.RemoveAllListeners();
            this.Btn_Quit.onClick.RemoveAllListeners();
            this.Btn_Sure.onClick.RemoveAllListeners();
            // This must name the same handler added in FnmInit, or a closed panel would still
            // react to level loads.
            EventCenter.RemoveListener(FuncEventType.LoadLevelSuccess, FnLoadOver);
        }

        private void FnmInit() {
            EventCenter.AddListener(FuncEventType.LoadLevelSuccess, FnLoadOver);
            Text_Tip.text = mData.Str_Content; 
            //btn
            Btn_Chancel.onClick.AddListener(()=> {//取消
                this.CloseSelf();//关闭
            });
            Btn_Quit.onClick.AddListener(() => {//点击关闭面板
                this.CloseSelf();
            });
            // Unlike cancel and quit, confirm does not close the panel itself; the panel closes
            // when the level-load event arrives.
            Btn_Sure.onClick.AddListener(() => {
                PerimeterManager._Instance.FnAdvSureBtn();
            });
        }

        private void FnLoadOver() {
            this.CloseSelf();
        }

        public UIAdvPanelData mData
        {
            // The getter creates a default data object when the field is empty, so it never
            // returns null, even after ClearUIComponents.
            get => mPrivateData ?? (mPrivateData = new UIAdvPanelData());
            set
            {
                // The setter keeps the base class's mUIData and the typed private field pointing
                // at the same object.
                mUIData = value;
                mPrivateData = value;
            }
        }

    protected override void ClearUIComponents()
    {
      Tr_SetPanel = null;
      Tr_AdvPanel = null;
      Btn_Quit = null;
      Btn_Chancel = null;
      Btn_Sure = null;
      Text_Tip = null;


      // Clearing this means a later read of mData gets a fresh default object rather than null.
      mData = null;
    }
  }
}
