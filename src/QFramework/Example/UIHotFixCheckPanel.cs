using UnityEngine;
using UnityEngine.UI;

namespace QFramework.Example
{
    /// <summary>
    /// Shows the local and server versions; OK and Cancel run the data's actions.
    /// </summary>
    public class UIHotFixCheckPanel : UIPanel
    {
        [SerializeField] public Text Text_LocalVersion;
        [SerializeField] public Text Text_ServerVersion;
        [SerializeField] public Button Btn_Ok;
        [SerializeField] public Button Btn_Cancel;

        private UIHotFixCheckPanelData mData;

        /// <summary>
        /// This panel takes no messages.
        /// </summary>
        protected override void ProcessMsg(int eventId, QMsg msg)
        {
        }

        protected override void OnInit(IUIData uiData)
        {
            // Missing or foreign data gives an empty data object; mUIData is set so the base class
            // holds the same one.
            mData = uiData as UIHotFixCheckPanelData ?? new UIHotFixCheckPanelData();
            mUIData = mData;
            Text_LocalVersion.text = "本地版本:V." + mData.LocalVersion;
            Text_ServerVersion.text = "服务器版本:V." + mData.ServerVersion;
            // The lambdas read mData when clicked, not when added.
            Btn_Ok.onClick.AddListener(() => mData.OnOk());
            Btn_Cancel.onClick.AddListener(() => mData.OnCancel());
        }

        protected override void ClearUIComponents()
        {
            Text_LocalVersion = null;
            Text_ServerVersion = null;
            Btn_Ok = null;
            Btn_Cancel = null;
            mData = null;
        }
    }
}
