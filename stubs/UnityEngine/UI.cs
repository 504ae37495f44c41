// Stand-in for the Unity engine's UI: UnityEngine.UI widgets, UnityEngine.EventSystems pointer/drag events, UnityEngine.Events.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field)]
    public class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEventBase
    {
        // Listeners added at run time, which Instantiate does not copy.
        [NonSerialized] protected List<Delegate> listeners = new List<Delegate>();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        /// <summary>
        /// Only listeners added from code are kept, and there is no RemoveListener or
        /// RemoveAllListeners as on Unity's UnityEvent.
        /// </summary>
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (UnityAction l in listeners.ToArray()) l(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> l in listeners.ToArray()) l(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    [RequireComponent(typeof(RectTransform))]
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get { return FindObjectOfType<EventSystem>(); } }
    }

    public class PointerEventData
    {
        public Vector2 delta;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;

        public bool IsInteractable()
        {
            if (!interactable) return false;
            // Every CanvasGroup above counts; Unity stops at a group whose ignoreParentGroups is
            // set, a field this stub does not have.
            foreach (var g in GetComponentsInParent<CanvasGroup>()) if (!g.interactable) return false;
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && IsInteractable()) onClick.Invoke();
        }
    }

    public class InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public Text textComponent;
        string _text = "";

        public string text
        {
            get { return _text; }
            set
            {
                value = value ?? "";
                if (_text == value) return;
                _text = value;
                if (textComponent != null) textComponent.text = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content;
        public Vector2 velocity;

        // 0 shows the content's left/bottom edge, 1 its right/top edge (content anchored at the view's left/bottom).
        public Vector2 normalizedPosition
        {
            get { return new Vector2(Normalized(0), Normalized(1)); }
            set { var p = content.anchoredPosition; p.x = -value.x * Range(0); p.y = -value.y * Range(1); content.anchoredPosition = p; }
        }

        float Range(int axis) { return Mathf.Max(0f, content.sizeDelta[axis] - ((RectTransform)transform).sizeDelta[axis]); }
        float Normalized(int axis) { float r = Range(axis); return r <= 0f ? 0f : -content.anchoredPosition[axis] / r; }

        public void OnBeginDrag(PointerEventData eventData) { velocity = Vector2.zero; }

        /// <summary>
        /// The content follows the drag with no clamping, elasticity or inertia, and velocity never
        /// decays, unlike Unity's ScrollRect.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            content.anchoredPosition += eventData.delta;
            velocity = eventData.delta / EngineLoop.FrameTime;
        }

        public void OnEndDrag(PointerEventData eventData) { velocity = Vector2.zero; }
    }
}
