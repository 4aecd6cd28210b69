// Stand-in for Unity's UnityEngine.UI widgets: they hold state only; nothing is drawn or clicked.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class GraphicRaycaster : UIBehaviour { }

    public class Slider : Selectable
    {
        /// <summary>
        /// The minimum is fixed at 0, and changing value raises no onValueChanged event, unlike
        /// Unity's Slider, which has both minValue and that event.
        /// </summary>
        float val, max = 1f;

        public float maxValue { get => max; set { max = value; val = Mathf.Clamp(val, 0f, max); } }
        public float value { get => val; set => val = Mathf.Clamp(value, 0f, max); }
    }
}
