// Stand-in for the engine's UI packages: UnityEngine.UI, UnityEngine.Events,
// UnityEngine.EventSystems and TextMeshPro (TMPro). Plain: the elements hold their values; the
// example plays the event system, delivering pointer events and clicks.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
    }

    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            calls.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToList())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Selectable : Behaviour
    {
        public enum Transition
        {
            None,
            ColorTint
        }

        public Transition transition = Transition.ColorTint;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        /// <summary>Set by the example while it delivers a press on UI.</summary>
        public static bool pointerOverUI;

        public static EventSystem current
        {
            get
            {
                return Engine.AllObjects().Where(o => o.activeInHierarchy).Select(o => o.GetComponent<EventSystem>()).FirstOrDefault(e => e != null);
            }
        }

        public bool IsPointerOverGameObject()
        {
            // Returns the flag the example sets and does no raycast, where Unity checks whether
            // the pointer is over a UI object.
            return pointerOverUI;
        }
    }

    public class PointerEventData
    {
        public Vector2 position;

        /// <summary>
        /// The event system passed in is not kept here, while Unity's event data stores it.
        /// </summary>
        public PointerEventData(EventSystem eventSystem)
        {
        }
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text = "";

        public float alpha
        {
            get { return color.a; }
            set { color = new UnityEngine.Color(color.r, color.g, color.b, value); }
        }
    }
}
