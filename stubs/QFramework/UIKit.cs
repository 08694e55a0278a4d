// Stand-in for QFramework's UI Kit: panels are prefabs loaded from Resources/<Name>.json into a
// layer of the UI root; Init, Open, Show, Hide and Close call the panel's hooks as the kit does.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace QFramework
{
    public interface IUIData { }
    public class UIPanelData : IUIData { }
    public class QMsg { }

    public enum UILevel { Bg = -2, Common = 0, PopUI = 2, Const = 3 }

    public abstract class UIPanel : MonoBehaviour
    {
        protected IUIData mUIData;
        public string PanelName { get; internal set; }
        public UILevel Level { get; internal set; }

        protected abstract void ProcessMsg(int eventId, QMsg msg);
        protected virtual void OnInit(IUIData uiData = null) { }
        protected virtual void OnOpen(IUIData uiData = null) { }
        protected virtual void OnShow() { }
        protected virtual void OnHide() { }
        protected virtual void OnClose() { }
        protected virtual void ClearUIComponents() { }

        internal void Init(IUIData data)
        {
            mUIData = data;
            OnInit(data);
            OnOpen(data);
            OnShow();
        }

        internal void Show()
        {
            gameObject.SetActive(true);
            OnShow();
        }

        internal void Hide()
        {
            gameObject.SetActive(false);
            OnHide();
        }

        internal void Close()
        {
            OnClose();
            Destroy(gameObject);
        }

        public void CloseSelf() => UIManager.Instance.CloseUI(PanelName);

        void OnDestroy() => ClearUIComponents();
    }

    public class UIManager
    {
        static UIManager instance;
        readonly List<UIPanel> panels = new List<UIPanel>();
        readonly Dictionary<UILevel, Transform> layers = new Dictionary<UILevel, Transform>();
        GameObject root;

        public static UIManager Instance => instance ??= new UIManager();

        /// <summary>Open panels, the topmost last: by layer, then in the order they opened.</summary>
        public IEnumerable<UIPanel> Panels => panels.Where(p => p).OrderBy(p => p.Level).ThenBy(p => panels.IndexOf(p)).ToList();

        static string Strip(string name) => name.StartsWith("resources://") ? name.Substring("resources://".Length) : name;

        Transform Layer(UILevel level)
        {
            if (!root) { root = new GameObject("UIRoot"); layers.Clear(); }
            if (!layers.TryGetValue(level, out var t))
            {
                t = new GameObject(level.ToString()).transform;
                t.SetParent(root.transform, false);
                layers[level] = t;
            }
            return t;
        }

        internal UIPanel Find(string name) => panels.FirstOrDefault(p => p && p.PanelName == Strip(name));

        internal UIPanel Open(string name, UILevel level, IUIData data)
        {
            name = Strip(name);
            var open = Find(name);
            if (open)
            {
                open.Show();
                return open;
            }
            var prefab = Resources.Load<GameObject>(name);
            if (prefab == null)
            {
                UnityEngine.Debug.LogError("UIManager: no panel prefab " + name);
                return null;
            }
            var go = Object.Instantiate(prefab, Layer(level));
            go.name = name;
            var panel = go.GetComponent<UIPanel>();
            panel.PanelName = name;
            panel.Level = level;
            panels.Add(panel);
            panel.Init(data);
            return panel;
        }

        public void OpenUI(string uiName, UILevel canvasLevel, IUIData uiData = null) => Open(uiName, canvasLevel, uiData);

        public void HideUI(string uiName) => Find(uiName)?.Hide();

        public void CloseUI(string uiName)
        {
            var panel = Find(uiName);
            if (!panel) return;
            panels.Remove(panel);
            panel.Close();
        }

        public Vector2 GetResolution() => new Vector2(Screen.width, Screen.height);
    }

    public static partial class UIMgr
    {
        /// <summary>
        /// The assetBundleName argument is ignored in this stub. The prefab always comes from
        /// Resources, by prefabName or else by the type's name.
        /// </summary>
        public static T OpenPanel<T>(UILevel canvasLevel = UILevel.Common, IUIData data = null, string assetBundleName = null,
            string prefabName = null) where T : UIPanel =>
            (T)UIManager.Instance.Open(prefabName ?? typeof(T).Name, canvasLevel, data);

        public static T OpenPanel<T>(IUIData data, string assetBundleName, string prefabName) where T : UIPanel =>
            OpenPanel<T>(UILevel.Common, data, assetBundleName, prefabName);

        public static void OpenPanel(string panelName, UILevel canvasLevel = UILevel.Common, IUIData data = null) =>
            UIManager.Instance.Open(panelName, canvasLevel, data);

        public static void ClosePanel<T>() where T : UIPanel => UIManager.Instance.CloseUI(typeof(T).Name);

        public static void ClosePanel(string panelName) => UIManager.Instance.CloseUI(panelName);

        public static T GetPanel<T>() where T : UIPanel => UIManager.Instance.Find(typeof(T).Name) as T;
    }
}
