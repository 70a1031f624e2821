// Stand-in for the Unity engine's MonoBehaviour: Invoke/IsInvoking/CancelInvoke by name and coroutines.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) { Engine.ScheduleInvoke(this, methodName, time); }
        public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }
        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public Coroutine StartCoroutine(string methodName) { return Engine.StartCoroutine(this, methodName); }
    }

    // Returned by StartCoroutine; the game never keeps it.
    public sealed class Coroutine
    {
        internal Coroutine() { }
    }
}
