// Stand-in for UnityEngine.GameObject: components, tag/layer, active state, Find by name/tag, SendMessage;
// and MissingReferenceException, thrown when a destroyed object is used.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message)
        {
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal Transform tr;
        internal bool selfActive = true;
        internal bool assetRoot;
        internal bool ddol;
        internal string tagName = "Untagged";

        /// <summary>
        /// A plain field with no range check, unlike Unity, which refuses a layer outside 0 to 31
        /// and logs an error.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            nm = name;
            tr = new Transform();
            Attach(tr);
            StandIn.objects.Add(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components)
            {
                AddComponent(t);
            }
        }

        public Transform transform => tr;
        public GameObject gameObject => this;

        public string tag
        {
            get => tagName;
            // Any string is stored, unlike Unity, which throws when the tag is not defined in the
            // project's tag list.
            set => tagName = value;
        }

        public bool activeSelf => selfActive;

        public bool activeInHierarchy => selfActive && (tr.par is null || tr.par.go.activeInHierarchy);

        // In the scene: not destroyed and not part of a prefab asset.
        internal bool InScene => !destroyed && !tr.root.go.assetRoot;

        public void SetActive(bool value)
        {
            if (selfActive != value)
            {
                selfActive = value;
                StandIn.Refresh(this);
            }
        }

        internal void Attach(Component c)
        {
            c.go = this;
            comps.Add(c);
            StandIn.comps.Add(c);
        }

        // Turns the plain Transform into a RectTransform (UI objects), keeping place and hierarchy.
        internal void UseRect()
        {
            if (tr is RectTransform)
            {
                return;
            }
            var old = tr;
            var r = new RectTransform { go = this, par = old.par };
            r.CopyFrom(old);
            r.kids.AddRange(old.kids);
            foreach (var k in r.kids)
            {
                k.par = r;
            }
            if (old.par is not null)
            {
                old.par.kids[old.par.kids.FindIndex(k => ReferenceEquals(k, old))] = r;
            }
            comps[0] = r;
            StandIn.comps[StandIn.comps.FindIndex(c => ReferenceEquals(c, old))] = r;
            old.destroyed = true;
            tr = r;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform))
                {
                    UseRect();
                }
                return tr;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            StandIn.Activate(c);
            return c;
        }

        public T GetComponent<T>()
        {
            if (destroyed)
            {
                // As Unity: a destroyed object compares equal to null, but using it throws.
                throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            }
            foreach (var c in comps)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default;
        }

        /// <summary>
        /// Unlike GetComponent&lt;T&gt; here and unlike Unity, there is no check for a destroyed
        /// object; the component list is searched anyway.
        /// </summary>
        public Component GetComponent(Type type) => comps.Find(type.IsInstanceOfType);

        public Component GetComponent(string type) => comps.Find(c => c.GetType().Name == type || c.GetType().FullName == type);

        public T[] GetComponents<T>() => comps.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray();

        // Depth first from this object; only active objects unless includeInactive.
        internal IEnumerable<GameObject> Tree(bool includeInactive)
        {
            if (includeInactive || activeInHierarchy)
            {
                yield return this;
            }
            foreach (var k in tr.kids.ToArray())
            {
                foreach (var g in k.go.Tree(includeInactive))
                {
                    yield return g;
                }
            }
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            foreach (var g in Tree(includeInactive))
            {
                var c = g.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var r = new List<T>();
            foreach (var g in Tree(includeInactive))
            {
                r.AddRange(g.GetComponents<T>());
            }
            return r.ToArray();
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            // includeInactive is ignored and inactive parents are searched too, unlike Unity,
            // which by default only returns components on active objects.
            for (var t = tr; t is not null; t = t.par)
            {
                var c = t.go.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default;
        }

        // Calls the method (private too) on every component of an active object.
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            bool any = false;
            foreach (var c in comps.ToArray())
            {
                any |= !c.destroyed && StandIn.Send(c, methodName, value, value != null);
            }
            if (!any && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        // ---- finding scene objects (active ones) ----

        static IEnumerable<GameObject> Active()
        {
            foreach (var g in StandIn.objects.ToArray())
            {
                if (!g.destroyed && g.InScene && g.activeInHierarchy)
                {
                    yield return g;
                }
            }
        }

        // By name.
        public static GameObject Find(string name)
        {
            foreach (var g in Active())
            {
                // Only the whole name is compared; Unity's Find also reads a name containing '/'
                // as a path through the hierarchy.
                if (g.nm == name)
                {
                    return g;
                }
            }
            return null;
        }

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // An undefined tag just finds nothing here, where Unity throws.
            foreach (var g in Active())
            {
                if (g.tagName == tag)
                {
                    return g;
                }
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) => new List<GameObject>(Active()).FindAll(g => g.tagName == tag).ToArray();
    }
}
