// Stand-in for UnityEngine.Object: identity, name, Instantiate (copies what Unity serializes), deferred Destroy,
// DontDestroyOnLoad, FindObjectOfType(s), and the == / bool operators that treat a destroyed object as null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int ids;
        [NonSerialized] internal int id = ++ids;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] internal string nm = "";

        public virtual string name
        {
            get => nm;
            set => nm = value;
        }

        public override string ToString() => destroyed ? "null" : name + " (" + GetType().FullName + ")";

        public override int GetHashCode() => id;

        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;

        static bool Gone(Object o) => o is null || o.destroyed;

        public static implicit operator bool(Object o) => !Gone(o);

        public static bool operator ==(Object a, Object b) => Gone(a) || Gone(b) ? Gone(a) && Gone(b) : ReferenceEquals(a, b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        // ---- Instantiate -----------------------------------------------------------------------------------------

        public static Object Instantiate(Object original) => Copy(original, null, false, default, default);

        public static Object Instantiate(Object original, Transform parent) => Copy(original, parent, false, default, default);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Copy(original, null, true, position, rotation);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) =>
            Copy(original, parent, true, position, rotation);

        public static T Instantiate<T>(T original) where T : Object => (T)Copy(original, null, false, default, default);

        public static T Instantiate<T>(T original, Transform parent) where T : Object =>
            (T)Copy(original, parent, false, default, default);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Copy(original, null, true, position, rotation);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Copy(original, parent, true, position, rotation);

        static Object Copy(Object original, Transform parent, bool pose, Vector3 pos, Quaternion rot)
        {
            if (Gone(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src is null)
            {
                // Other assets (materials, ...): a plain member copy with its own identity.
                var o = (Object)original.MemberwiseClone();
                // MemberwiseClone is shallow, so arrays, lists and nested objects stay shared with
                // the original; Unity copies an asset's serialized fields, giving the clone its
                // own containers.
                o.id = ++ids;
                o.nm = original.nm + "(Clone)";
                return o;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            GameObject copy = CopyTree(src, map, pairs);
            copy.nm = src.nm + "(Clone)";
            foreach (var (from, to) in pairs)
            {
                CopyFields(from, to, map, 0);
                if (from is Behaviour b)
                {
                    ((Behaviour)to).on = b.on;
                }
            }
            Transform t = copy.tr, st = src.tr;
            if (parent is null)
            {
                t.lp = pose ? pos : st.position;
                t.lr = pose ? rot : st.rotation;
            }
            else
            {
                t.Attach(parent);
                if (pose)
                {
                    t.position = pos;
                    t.rotation = rot;
                }
            }
            StandIn.Activate(copy);
            return original is Component c ? map[c] : copy;
        }

        static GameObject CopyTree(GameObject s, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(s.nm) { tagName = s.tagName, layer = s.layer, selfActive = s.selfActive };
            if (s.tr is RectTransform)
            {
                g.UseRect();
            }
            map[s] = g;
            foreach (var c in s.comps)
            {
                if (c is Transform st)
                {
                    g.tr.CopyFrom(st);
                    map[st] = g.tr;
                    continue;
                }
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var k in s.tr.kids)
            {
                CopyTree(k.go, map, pairs).tr.Attach(g.tr);
            }
            return g;
        }

        // Fields Unity serializes: public or [SerializeField]; not static/readonly/[NonSerialized]/delegates/other
        // System types. Engine stand-ins (this assembly) keep their public auto-properties too.
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] Serialized(Type type)
        {
            if (fieldCache.TryGetValue(type, out var r))
            {
                return r;
            }
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || Unserializable(f.FieldType))
                    {
                        continue;
                    }
                    bool auto = t.Assembly == typeof(Object).Assembly && f.Name.StartsWith("<") && f.Name.EndsWith(">k__BackingField")
                        && t.GetProperty(f.Name.Substring(1, f.Name.IndexOf('>') - 1))?.GetMethod?.IsPublic == true;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), true) || auto)
                    {
                        list.Add(f);
                    }
                }
            }
            return fieldCache[type] = list.ToArray();
        }

        static bool Unserializable(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return false;
            }
            return (t.Namespace ?? "").StartsWith("System");
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in Serialized(from.GetType()))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null)
            {
                return null;
            }
            if (v is Object o)
            {
                return map.TryGetValue(o, out var m) ? m : o;
            }
            Type t = v.GetType();
            // Past nesting depth 10 the value is shared as it is, whereas Unity stops serializing
            // at that depth, leaving the deeper parts out of its copy.
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate || depth > 10)
            {
                return v;
            }
            if (v is Array a)
            {
                if (a.Rank != 1)
                {
                    // A multi-dimensional array is shared by reference; Unity does not serialize
                    // these, so its clone keeps the new component's own initial value.
                    return a;
                }
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                }
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v)
                {
                    l.Add(CopyValue(x, map, depth + 1));
                }
                return l;
            }
            if (!t.IsDefined(typeof(SerializableAttribute), false) || (t.Namespace ?? "").StartsWith("System"))
            {
                // A plain class instance is shared between original and clone here, while Unity
                // skips fields of a class without [Serializable], so its clone keeps its own
                // initial value.
                return v; // plain class: the same reference; struct: already a boxed copy
            }
            if (t.IsValueType)
            {
                CopyFields(v, v, map, depth + 1); // v is a fresh box: deep-copy its containers in place
                return v;
            }
            object copy;
            try
            {
                copy = Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                copy = RuntimeHelpers.GetUninitializedObject(t);
            }
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }

        // ---- Destroy and the rest ---------------------------------------------------------------------------------

        // Takes effect at the end of the frame (after t seconds of scaled time).
        public static void Destroy(Object obj, float t = 0f)
        {
            if (!Gone(obj))
            {
                StandIn.doomed.Add((obj, StandIn.time + t));
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var g = target as GameObject ?? (target as Component)?.gameObject;
            if (g is not null)
            {
                // The root of whatever object is passed is marked; Unity applies DontDestroyOnLoad
                // only to root objects or components on them and warns otherwise.
                g.tr.root.go.ddol = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            var all = FindObjectsOfType(typeof(T));
            return all.Length > 0 ? (T)all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));

        public static Object FindObjectOfType(Type type)
        {
            var all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        // Objects of the type on active scene objects; the array is of that type (so `as GameObject[]` works).
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var g in StandIn.objects)
            {
                if (g.destroyed || !g.InScene || !g.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(g))
                {
                    found.Add(g);
                }
                foreach (var c in g.comps)
                {
                    if (type.IsInstanceOfType(c))
                    {
                        found.Add(c);
                    }
                }
            }
            var arr = (Object[])Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
            found.CopyTo(arr);
            return arr;
        }
    }
}
