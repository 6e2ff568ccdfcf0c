// Stand-in for UnityEngine's coroutine types: Coroutine, YieldInstruction, WaitForSeconds(Realtime),
// WaitForEndOfFrame, WaitForFixedUpdate, CustomYieldInstruction. The frame loop (StandIn) resumes them.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    // A running coroutine: a stack of enumerators (nested IEnumerator yields) and what it waits for.
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Time, Routine, EndOfFrame, Fixed }

        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string name;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Wait wait;
        internal double until;
        internal int frame, fixedMark;
        internal bool eof, done, stopped;
        internal Coroutine waitFor;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    // Yields until keepWaiting is false (checked once per frame).
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly double end;
        public WaitForSecondsRealtime(float time) => end = StandIn.unscaledTime + time;
        public override bool keepWaiting => StandIn.unscaledTime < end - 1e-6;
    }
}
