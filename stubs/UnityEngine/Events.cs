// Stand-in for the Unity engine: no part of the game. Events that scripts listen to.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.RemoveAll(l => l == call);

        public void Invoke()
        {
            foreach (var call in listeners.ToArray())
                call();
        }
    }
}
