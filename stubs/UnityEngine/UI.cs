// Stand-in for the Unity engine's UI package: the components keep their state and raise their
// events; nothing is drawn.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;

        public void SetNativeSize()
        {
            if (sprite != null && rectTransform != null) rectTransform.sizeDelta = sprite.rect.size;
        }
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [SerializeField] string m_Text = string.Empty;
        public OnChangeEvent onValueChanged = new OnChangeEvent();

        public string text
        {
            get { return m_Text; }
            set
            {
                if (m_Text == value) return;
                m_Text = value ?? string.Empty;
                onValueChanged.Invoke(m_Text);
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        [SerializeField] float m_Value;
        public float minValue = 0, maxValue = 1;
        public SliderEvent onValueChanged = new SliderEvent();

        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Math.Max(minValue, Math.Min(maxValue, value));
                if (m_Value == v) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    /// <summary>Raises onValueChanged in LateUpdate when its content has moved.</summary>
    public class ScrollRect : Behaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public Vector2 velocity;
        public RectTransform content;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        [NonSerialized] Vector3 last = new Vector3(float.NaN, 0, 0), lastSize;

        /// <summary>Raised when the content moves or changes size, as after rows are added.</summary>
        void LateUpdate()
        {
            if (content == null || (content.localPosition == last && content.sizeDelta == lastSize)) return;
            last = content.localPosition;
            lastSize = content.sizeDelta;
            // Passes Vector2.zero, where Unity passes the normalized scroll position.
            onValueChanged.Invoke(Vector2.zero);
        }
    }

    public class CanvasScaler : Behaviour
    {
        public float matchWidthOrHeight;
    }

    /// <summary>Fits the rect's height to its active children, as a vertical layout's preferred size.</summary>
    public class ContentSizeFitter : Behaviour
    {
        void LateUpdate()
        {
            var rt = (RectTransform)transform;
            float height = 0;
            foreach (Transform child in transform)
                if (child.gameObject.activeSelf && child is RectTransform c) height += c.sizeDelta.y;
            rt.sizeDelta = new Vector2(rt.sizeDelta.x, height);
        }
    }

    /// <summary>Stacks the active children from the top of the rect down, each by its height.</summary>
    public class VerticalLayoutGroup : Behaviour
    {
        /// <summary>
        /// Spacing, padding and child alignment are not applied, unlike Unity's layout group.
        /// </summary>
        void LateUpdate()
        {
            var rt = (RectTransform)transform;
            float y = rt.rect.y + rt.rect.height;
            foreach (Transform child in transform)
            {
                if (!child.gameObject.activeSelf || !(child is RectTransform c)) continue;
                c.localPosition = new Vector3(c.localPosition.x, y - c.sizeDelta.y / 2, c.localPosition.z);
                y -= c.sizeDelta.y;
            }
        }
    }
}

namespace UnityEngine
{
    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
}
