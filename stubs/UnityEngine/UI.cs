// Stand-in for the Unity engine's UI: RectTransform layout, CanvasGroup, the UI graphics and
// controls (UnityEngine.UI), the event system's raycast (UnityEngine.EventSystems), UnityEvent
// and the audio mixer (UnityEngine.Audio). Only the members the game's scripts call.
//
// The layout model is plain: a RectTransform is a rect of sizeDelta whose lower-left corner sits
// at its parent's lower-left corner plus anchoredPosition; a RectTransform whose parent is not one
// is a root that covers the screen.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public enum Edge
        {
            Left,
            Right,
            Top,
            Bottom
        }

        private Vector3 anchored;
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            get { return anchored; }
            set { anchored = new Vector3(value.x, value.y, anchored.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return anchored; }
            set { anchored = value; }
        }

        private bool IsRoot
        {
            get { return !(parent is RectTransform); }
        }

        public Rect rect
        {
            get { return IsRoot ? new Rect(0f, 0f, Screen.width, Screen.height) : new Rect(0f, 0f, sizeDelta.x, sizeDelta.y); }
        }

        /// <summary>Where the rect lies on the screen.</summary>
        internal Rect ScreenRect
        {
            get
            {
                if (IsRoot)
                {
                    return rect;
                }
                Rect p = ((RectTransform)parent).ScreenRect;
                return new Rect(p.x + anchored.x, p.y + anchored.y, sizeDelta.x, sizeDelta.y);
            }
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            Rect p = parent is RectTransform r ? r.rect : new Rect(0f, 0f, Screen.width, Screen.height);
            switch (edge)
            {
                case Edge.Left:
                    anchored.x = inset;
                    sizeDelta.x = size;
                    break;
                case Edge.Right:
                    anchored.x = p.width - inset - size;
                    sizeDelta.x = size;
                    break;
                case Edge.Bottom:
                    anchored.y = inset;
                    sizeDelta.y = size;
                    break;
                case Edge.Top:
                    anchored.y = p.height - inset - size;
                    sizeDelta.y = size;
                    break;
            }
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>The point relative to the rect's lower-left corner.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Rect r = rect.ScreenRect;
            localPoint = new Vector2(screenPoint.x - r.x, screenPoint.y - r.y);
            return true;
        }

        /// <summary>The world point under the screen point, at the rect's depth.</summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            if (cam == null)
            {
                worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            }
            else
            {
                worldPoint = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z - cam.transform.position.z));
            }
            return true;
        }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> exposed = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            // Any name is stored and true returned here, while the engine sets nothing and returns
            // false when the mixer has no exposed parameter of that name.
            exposed[name] = value;
            return true;
        }

        /// <summary>False while the parameter is cleared (left to the mixer's own value).</summary>
        public bool GetFloat(string name, out float value)
        {
            return exposed.TryGetValue(name, out value);
        }

        public bool ClearFloat(string name)
        {
            return exposed.Remove(name);
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class RawImage : Graphic
    {
    }

    public class Button : Behaviour
    {
    }

    public class Toggle : Behaviour
    {
        public class ToggleEvent : Events.UnityEvent<bool>
        {
        }

        private bool value = true;
        public ToggleEvent onValueChanged = new ToggleEvent();

        /// <summary>Raises onValueChanged when the value changes.</summary>
        public bool isOn
        {
            get { return value; }
            set
            {
                if (this.value != value)
                {
                    this.value = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    /// <summary>Scrolling moves the content across by (content width - viewport width).</summary>
    public class ScrollRect : Behaviour
    {
        public RectTransform content;
        public RectTransform viewport;

        private float Range
        {
            get { return content.rect.width - (viewport != null ? viewport : (RectTransform)transform).rect.width; }
        }

        public float horizontalNormalizedPosition
        {
            get { return Range == 0f ? 0f : -content.anchoredPosition.x / Range; }
            set { content.anchoredPosition = new Vector2(-Range * value, content.anchoredPosition.y); }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;

        /// <summary>
        /// The event system argument is ignored here, while the engine keeps it on the event data.
        /// </summary>
        public PointerEventData(EventSystem eventSystem)
        {
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class EventSystem : Behaviour
    {
        public static EventSystem current { get; private set; }

        private void OnEnable()
        {
            current = this;
        }

        /// <summary>The active Text and RawImage graphics whose screen rect holds the point, topmost first.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            List<GameObject> hits = new List<GameObject>();
            foreach (GameObject go in Host.DrawOrder())
            {
                UI.Graphic graphic = go.GetComponent<UI.Graphic>();
                // CanvasGroup.blocksRaycasts is never read here, so a graphic under a group that
                // blocks no raycasts is still hit, while in the engine such a group keeps its
                // graphics out of the raycast.
                if (go.activeInHierarchy && graphic != null && graphic.enabled && graphic.rectTransform != null
                    && graphic.rectTransform.ScreenRect.Contains(eventData.position))
                {
                    hits.Add(go);
                }
            }
            hits.Reverse();
            foreach (GameObject go in hits)
            {
                raycastResults.Add(new RaycastResult { gameObject = go });
            }
        }
    }
}
