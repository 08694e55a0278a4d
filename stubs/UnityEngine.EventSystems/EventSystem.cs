// Stand-in for UnityEngine.EventSystems: pointer input comes from the host naming a GameObject.
// A press, release, click or drag is sent to the nearest object up from it that handles it, and
// RaycastAll reports the named object.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public Vector2 delta;
        public GameObject pointerPress;
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class EventSystem
    {
        static EventSystem instance;
        GameObject hovered, pressed;

        public static EventSystem current => instance ??= new EventSystem();

        /// <summary>Reports the object the pointer is on, as the UI raycaster would.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            if (hovered != null && hovered.activeInHierarchy) raycastResults.Add(new RaycastResult { gameObject = hovered });
        }

        public static void Press(GameObject target) => PlayerLoop.QueueInput(() =>
        {
            Input.down = true;
            current.hovered = current.pressed = target;
            Send<IPointerDownHandler>(target, (h, e) => h.OnPointerDown(e));
        });

        /// <summary>A release sends the up event, then a click where the press was on the same object.</summary>
        public static void Release(GameObject target) => PlayerLoop.QueueInput(() =>
        {
            Input.up = true;
            current.hovered = target;
            Send<IPointerUpHandler>(target, (h, e) => h.OnPointerUp(e));
            if (current.pressed == target) Send<IPointerClickHandler>(target, (h, e) => h.OnPointerClick(e));
            current.pressed = null;
        });

        public static void Drag(GameObject target, float dx)
        {
            PlayerLoop.QueueInput(() =>
            {
                current.hovered = target;
                var e = new PointerEventData(current) { delta = new Vector2(dx, 0) };
                // In this stub begin-drag and drag come in the same frame with no drag threshold,
                // and end-drag comes on the next frame.
                Send<IBeginDragHandler>(target, (h, _) => h.OnBeginDrag(e));
                Send<IDragHandler>(target, (h, _) => h.OnDrag(e));
            });
            PlayerLoop.QueueInput(() => Send<IEndDragHandler>(target, (h, e) => h.OnEndDrag(e)));
        }

        static void Send<T>(GameObject target, Action<T, PointerEventData> call) where T : IEventSystemHandler
        {
            // In this stub the event data carries only pointerPress, and position stays zero.
            // Unity fills in the pointer's position and press state.
            var data = new PointerEventData(current) { pointerPress = target };
            for (var t = target.transform; t != null; t = t.parent)
            {
                var handlers = t.gameObject.GetComponents<T>().Where(h => !(h is Behaviour b) || b.enabled).ToList();
                if (handlers.Count == 0) continue;
                foreach (var h in handlers) call(h, data);
                return;
            }
        }
    }
}
