// Stand-in for UnityEngine's coroutine types: Coroutine, YieldInstruction, WaitForSeconds. The frame loop
// (StandIn) resumes them.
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
        internal enum Wait { Frame, Time, Routine }

        internal MonoBehaviour owner;
        internal string name;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Wait wait;
        internal double until;
        internal int frame;
        internal bool done, stopped;
        internal Coroutine waitFor;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }
}
