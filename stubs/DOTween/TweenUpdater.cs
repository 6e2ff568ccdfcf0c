// Stand-in for DOTween's hidden updater: the "[DOTween]" object whose component steps every tween each frame.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Plugins
{
    public class TweenUpdater : MonoBehaviour
    {
        // Made on the first tween; when it was destroyed (e.g. StandIn.Reset) a new one starts with no tweens.
        static TweenUpdater current;
        readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            if (current == null)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                current = go.AddComponent<TweenUpdater>();
            }
            current.tweens.Add(t);
        }

        internal static int Kill(object target, bool complete)
        {
            int n = 0;
            if (current != null)
            {
                foreach (var t in current.tweens.ToArray())
                {
                    if (t.active && ReferenceEquals(t.target, target))
                    {
                        t.Kill(complete);
                        n++;
                    }
                }
            }
            return n;
        }

        // Steps the tweens there were at the start; ones made by callbacks start next frame.
        void Update()
        {
            try
            {
                foreach (var t in tweens.ToArray())
                {
                    t.Step(Time.deltaTime);
                }
            }
            finally
            {
                tweens.RemoveAll(t => !t.active);
            }
        }
    }
}
