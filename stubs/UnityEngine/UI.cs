// Stand-in for Unity UI, EventSystems and the blur image effect (UnityEngine.UI,
// UnityEngine.EventSystems, UnityStandardAssets.ImageEffects): state only, nothing drawn.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Selectable : Behaviour
    {
        public enum Transition
        {
            None,
            ColorTint,
            SpriteSwap,
            Animation
        }

        public Transition transition { get; set; } = Transition.ColorTint;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        // Listeners added at run time are not part of a clone (as in Unity).
        internal override void AfterClone()
        {
            base.AfterClone();
            onClick = new ButtonClickedEvent();
        }
    }

    public class GridLayoutGroup : Behaviour
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    /// <summary>
    /// Unlike Unity's PointerEventData, this one carries no pointer data such as position or
    /// button, so handlers receive an empty object.
    /// </summary>
    public class PointerEventData
    {
    }
}

namespace UnityStandardAssets.ImageEffects
{
    /// <summary>
    /// Unlike the Standard Assets effect, this one has none of the blur settings.
    /// </summary>
    public class BlurOptimized : UnityEngine.Behaviour
    {
    }
}
