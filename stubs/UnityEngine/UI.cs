// Stand-in for Unity's UI (Image, Text, Button) and the SceneManagement namespace: the components
// keep their state; the example taps a Button through onClick.Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Image : Component
    {
        float fill = 1;
        public Color color { get; set; } = new Color(1, 1, 1, 1);
        public Sprite sprite { get; set; }
        public bool raycastTarget { get; set; } = true;
        public float fillAmount { get => fill; set => fill = Math.Clamp(value, 0f, 1f); }
    }

    public class Text : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = new Color(1, 1, 1, 1);
    }

    public class Button : Component
    {
        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();
            public void AddListener(Action call) => listeners.Add(call);
            public void Invoke() => listeners.ForEach(call => call());
        }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }
}

namespace UnityEngine.SceneManagement
{
    public class SceneManager { }
}
