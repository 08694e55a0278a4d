/*
 * Carries both version strings and the cancel and confirm callbacks for the hotfix check panel.
 */
namespace QFramework.Example
{
    public class UIHotFixCheckPanelData : UIPanelData
    {
        public string LocalVersion { get; set; }
        public string ServerVersion { get; set; }

        public System.Action OnCancel { get; set; }
        public System.Action OnOk { get; set; }
    }
}
