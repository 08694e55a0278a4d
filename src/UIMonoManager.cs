/*
 * Bootstraps the scene UI and gives static access to itself, set in Awake and cleared in
 * OnDestroy. Start replaces any loading panel with UILoadPanel and keeps the popup tips panel for
 * Cls_UITips. FnOpenUI and FnHideUI forward to UIManager by panel name.
 */
using QFramework;
using QFramework.PerimeterGame;
using UnityEngine;

/// <summary>
/// UI管理类
/// </summary>
public class UIMonoManager : MonoBehaviour {
    public static UIMonoManager Instance { get { return _self; } }
    private static UIMonoManager _self;

    public bool Is_LoadHotFix = false;//是否加载HotFix
    private UITips cls_tips;
    public UITips Cls_UITips => cls_tips;
    #region unity callback

    void Awake() {
        _self = this;
    }

    void OnDestroy() {
        _self = null;
    }

    void Start() {
        var loadingUI = UIMgr.GetPanel<UILoading>();
        if (loadingUI) {
            UIMgr.ClosePanel<UILoading>();
        }

        UIMgr.OpenPanel<UILoadPanel>();

        // Cls_UITips stays null until Start has run.
        cls_tips = UIMgr.OpenPanel<UITips>(UILevel.PopUI);

    }

    void Update() {

    }
    #endregion

    /// <summary>
    /// 打开UI
    /// </summary>
    /// <param name="uiname"></param>
    /// <param name="layer"></param>
    /// <param name="animationType"></param>
    public void FnOpenUI(string uiname, int layer = (int)UILevel.Common, int animationType = -1, IUIData data = null) {
        // The layer is passed as an int and cast back to UILevel.
        UIManager.Instance.OpenUI(uiname, (UILevel)layer, data);
    }

    /// <summary>
    /// 关闭UI
    /// </summary>
    /// <param name="uiname"></param>
    public void FnHideUI(string uiname) {
        UIManager.Instance.HideUI(uiname);
    }
}
