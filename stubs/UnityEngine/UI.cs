// Stand-in of the Unity engine (not the engine itself): the UI components and events that the game's
// scripts use. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine.EventSystems;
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
    public class Graphic : Component
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
    }

    public class Selectable : Component
    {
        public bool interactable = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public UnityEvent onClick = new UnityEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            // Only interactable is checked, and eventData is ignored; Unity's Button also needs
            // the left button and an active, enabled component.
            if (interactable)
            {
                onClick.Invoke();
            }
        }

        internal override Component Copy()
        {
            Button copy = (Button)base.Copy();
            copy.onClick = new UnityEvent();
            return copy;
        }
    }

    public class ToggleGroup : Component
    {
    }

    // Toggles of one group switch each other off, and a click doesn't switch off the one that is on.
    public class Toggle : Selectable, IPointerClickHandler
    {
        public ToggleGroup group;
        bool on;

        public bool isOn
        {
            get { return on; }
            set
            {
                on = value;
                if (value && group)
                {
                    // Other toggles are switched off without notice, and only the first Toggle on
                    // each object is looked at; Unity's Toggle raises onValueChanged, which this
                    // stub lacks.
                    foreach (GameObject go in GameObject.all)
                    {
                        Toggle other = go.GetComponent<Toggle>();
                        if (other && other != this && other.group == group)
                        {
                            other.on = false;
                        }
                    }
                }
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && !(on && group))
            {
                isOn = !on;
            }
        }
    }

    // Shows its text in its child "Text", as typing would.
    public class InputField : Selectable
    {
        string value = "";

        public string text
        {
            get { return value; }
            set
            {
                this.value = value;
                // A missing child named Text throws here; Unity's InputField writes through its
                // assigned textComponent instead.
                transform.FindChild("Text").GetComponent<Text>().text = value;
            }
        }
    }

    public class GridLayoutGroup : Component
    {
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class PointerEventData
    {
        public RaycastResult pointerCurrentRaycast;
    }

    public static class ExecuteEvents
    {
        // Gives the event to every handler on the first object, from the target up its parents, that
        // has one; what a handler throws is logged. Returns that object.
        public static GameObject ExecuteHierarchy<T>(GameObject target, PointerEventData eventData, System.Action<T, PointerEventData> call)
        {
            for (Transform t = target.transform; t; t = t.parent)
            {
                List<T> handlers = new List<T>();
                foreach (Component c in t.gameObject.components)
                {
                    if (c is T handler)
                    {
                        handlers.Add(handler);
                    }
                }
                foreach (T handler in handlers)
                {
                    try
                    {
                        call(handler, eventData);
                    }
                    catch (System.Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
                if (handlers.Count > 0)
                {
                    return t.gameObject;
                }
            }
            return null;
        }
    }
}
