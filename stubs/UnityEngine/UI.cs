// Stand-in for Unity's engine, not Unity: the UI image and button, and the event system's pointer
// check, which answers the flag that the host sets.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Image : Behaviour
    {
        public Color color = Color.white;
    }

    public class Button : Behaviour
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            private readonly List<Action> listeners = new List<Action>();

            public void AddListener(Action call) => listeners.Add(call);

            internal void Invoke()
            {
                foreach (Action call in listeners.ToArray()) call();
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }

        private void Awake()
        {
            current = this;
        }

        public bool IsPointerOverGameObject() => Engine.PointerOverUI;
    }
}
