// Stand-in for the Unity engine's UI (UnityEngine.UI): texts, images, buttons and scroll views keep their values; a click is onClick.Invoke().
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        float fill = 1f;
        /// <summary>Kept within 0..1, as the engine clamps it.</summary>
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
        public bool preserveAspect { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content { get; set; }
        /// <summary>
        /// Only stored here; unlike Unity, setting it does not move the content.
        /// </summary>
        public float horizontalNormalizedPosition { get; set; }
        public bool inertia { get; set; } = true;
        public Vector2 velocity { get; set; }
    }

    public class LayoutGroup : Behaviour
    {
        /// <summary>
        /// This stub arranges no children, unlike Unity's layout groups.
        /// </summary>
        public TextAnchor childAlignment { get; set; }
    }
    public class HorizontalLayoutGroup : LayoutGroup { }
    public class VerticalLayoutGroup : LayoutGroup { }
}
