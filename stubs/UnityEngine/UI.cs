// Stand-in for Unity's UI: Text, Button, Image and UnityEvent.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction listener in listeners.ToArray())
                listener();
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text { get; set; }
        /// <summary>
        /// Gives null when the transform is not a RectTransform, unlike Unity, where a UI text
        /// always has one.
        /// </summary>
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Button : Component
    {
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    public class Image : Component
    {
        public Color color { get; set; } = new Color(1, 1, 1, 1);
    }
}
