// Stand-in for the Unity engine, written for this project (not Unity's code): the UI components and
// events that the game's scripts use.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> _Listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => _Listeners.Add(call);

        public void Invoke() => _Listeners.ForEach(call => call());
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }
}
