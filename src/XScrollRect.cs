using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 可以监听拖拽的ScrollRect，记录最后一次拖拽的偏移
/// </summary>
public class XScrollRect : ScrollRect
{
    private Action<PointerEventData> act_BeginDrag;
    private Action<PointerEventData> act_Drag;
    private Action<PointerEventData> act_EndDrag;

    /// <summary>
    /// 最后一次拖拽的偏移
    /// </summary>
    public Vector2 delta { get; private set; }

    public void AddDragListener(Action<PointerEventData> begin, Action<PointerEventData> drag, Action<PointerEventData> end)
    {
        // Listeners accumulate: adding the same ones twice calls them twice, and there is no way
        // to remove them.
        act_BeginDrag += begin;
        act_Drag += drag;
        act_EndDrag += end;
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        // The base ScrollRect runs first, so listeners see the content after it has moved.
        base.OnBeginDrag(eventData);
        act_BeginDrag?.Invoke(eventData);
    }

    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);
        // Kept after the drag ends; it holds the last drag's offset until the next OnDrag.
        delta = eventData.delta;
        act_Drag?.Invoke(eventData);
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        act_EndDrag?.Invoke(eventData);
    }
}
