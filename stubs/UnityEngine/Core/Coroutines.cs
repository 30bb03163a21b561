// Stands in for Unity's yield instructions: WaitForSeconds, WaitForEndOfFrame, Coroutine and AsyncOperation.
using System.Collections;

namespace UnityEngine
{
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string name;
        internal object wait;
        internal int waitFrame;
        internal double until;
        internal bool done;
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }
}
