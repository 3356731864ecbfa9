// Stand-in for Unity's UI package (UnityEngine.UI) and scene manager (UnityEngine.SceneManagement):
// plain components holding what the screen shows; the host clicks buttons.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public class Text : Component { public string text = ""; }

    public class Image : Component
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Button : Component
    {
        public bool interactable = true;
        public readonly ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>A click reaches the listeners only on an active, interactable button.</summary>
        public bool Click()
        {
            if (!interactable || !gameObject.activeInHierarchy) return false;
            onClick.Invoke();
            return true;
        }

        public class ButtonClickedEvent
        {
            readonly List<Action> calls = new List<Action>();
            public void AddListener(Action call) => calls.Add(call);
            public void Invoke() => calls.ToList().ForEach(call => call());
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Declared only: the scripts import the namespace and call nothing in it.</summary>
    public static class SceneManager { }
}
