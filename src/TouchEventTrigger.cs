using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 触摸事件：点击、按下、抬起和移出
/// </summary>
public class TouchEventTrigger : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;
    public VoidDelegate onDown;
    public VoidDelegate onUp;
    public VoidDelegate onExit;

    /// <summary>
    /// 取得物体上的触摸事件，没有就添加
    /// </summary>
    public static TouchEventTrigger Get(GameObject go)
    {
        var trigger = go.GetComponent<TouchEventTrigger>();
        // Reuses an existing trigger so repeated calls never stack components. The handlers are
        // plain fields, so assigning one replaces the previous handler.
        return trigger ? trigger : go.AddComponent<TouchEventTrigger>();
    }

    /// <summary>
    /// Unity sends a click only when down and up land on the same object.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData) { onClick?.Invoke(gameObject); }
    public void OnPointerDown(PointerEventData eventData) { onDown?.Invoke(gameObject); }
    public void OnPointerUp(PointerEventData eventData) { onUp?.Invoke(gameObject); }
    public void OnPointerExit(PointerEventData eventData) { onExit?.Invoke(gameObject); }
}
