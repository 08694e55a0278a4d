// Stand-in for UnityEngine.UI and UnityEngine.Events: graphics keep what is set on them (nothing
// is drawn), Button clicks and ScrollRect drags come from the EventSystem stand-in.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            foreach (var l in listeners.ToArray()) l();
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public Material material;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;

        public void SetNativeSize()
        {
            // In this stub the size is always set to 100 by 100, whatever the sprite. Unity sizes
            // the rect to the sprite's own pixel size.
            if (sprite != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(100, 100);
        }
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Button : MonoBehaviour, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public bool interactable = true;
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && gameObject.activeInHierarchy) onClick.Invoke();
        }
    }

    /// <summary>GameNamingScheme declares a field of this type and uses nothing of it.</summary>
    public class Toggle : MonoBehaviour { }

    /// <summary>Dragging moves the content by the pointer's delta along the enabled axis.</summary>
    public class ScrollRect : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content;
        public bool horizontal = true, vertical;
        public Vector2 velocity;

        /// <summary>
        /// Only this method touches velocity in this stub. A drag never sets it and nothing moves
        /// the content by it, so there is no inertia after release as in Unity.
        /// </summary>
        public void StopMovement() => velocity = Vector2.zero;

        public virtual void OnBeginDrag(PointerEventData eventData) { }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (content == null) return;
            var d = eventData.delta;
            content.anchoredPosition += new Vector2(horizontal ? d.x : 0, vertical ? d.y : 0);
        }

        public virtual void OnEndDrag(PointerEventData eventData) { }
    }
}
