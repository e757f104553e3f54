// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events, Canvas, Camera, RectTransformUtility): state only, nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        // Instantiate gives each copy a fresh, empty event.
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Text : Behaviour
    {
        Color colorValue = new Color(0.196f, 0.196f, 0.196f, 1f);

        public string text { get; set; } = "";

        // Channels are clamped to 0..1, as they are when drawn.
        public Color color
        {
            get { return colorValue; }
            set { colorValue = Graphic.Clamp(value); }
        }
    }

    public class Image : Behaviour
    {
        Color colorValue = new Color(1f, 1f, 1f, 1f);
        float fillAmountValue = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get { return fillAmountValue; }
            set { fillAmountValue = Math.Clamp(value, 0f, 1f); }
        }

        public Color color
        {
            get { return colorValue; }
            set { colorValue = Graphic.Clamp(value); }
        }
    }

    static class Graphic
    {
        internal static Color Clamp(Color c)
        {
            return new Color(Math.Clamp(c.r, 0f, 1f), Math.Clamp(c.g, 0f, 1f), Math.Clamp(c.b, 0f, 1f), Math.Clamp(c.a, 0f, 1f));
        }
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content;
    }

    public class CanvasScaler : Behaviour
    {
        public float matchWidthOrHeight;
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }

    public class Camera : Behaviour
    {
    }

    public static class RectTransformUtility
    {
        // Nothing is scaled or projected: the local point is the screen point less the rect's position.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector2 origin = (object)rect == null ? new Vector2(0f, 0f) : (Vector2)rect.position;
            localPoint = screenPoint - origin;
            return true;
        }
    }
}

namespace UnityEngine.EventSystems
{
    // Only here so that `using UnityEngine.EventSystems;` resolves.
    internal static class NamespaceMarker
    {
    }
}
