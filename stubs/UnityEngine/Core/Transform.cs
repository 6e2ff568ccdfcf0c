// Stand-in for UnityEngine.Transform and RectTransform: hierarchy, local TRS, world values through the parent chain
// (world = parentWorld * local, scale then rotation then translation), Translate/Rotate in self space.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World,
        Self
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Vector3 lp;
        [NonSerialized] internal Quaternion lr = new Quaternion(0f, 0f, 0f, 1f);
        [NonSerialized] internal Vector3 ls = new Vector3(1f, 1f, 1f);
        [NonSerialized] internal Transform par;
        internal readonly List<Transform> kids = new List<Transform>();

        internal virtual void CopyFrom(Transform t)
        {
            lp = t.lp;
            lr = t.lr;
            ls = t.ls;
        }

        public Vector3 localPosition
        {
            get => lp;
            set => lp = value;
        }

        public Quaternion localRotation
        {
            get => lr;
            set => lr = value;
        }

        public Vector3 localScale
        {
            get => ls;
            set => ls = value;
        }

        public Vector3 position
        {
            get => par is null ? lp : par.TransformPoint(lp);
            set => lp = par is null ? value : par.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => par is null ? lr : par.rotation * lr;
            set => lr = par is null ? value : Quaternion.Inverse(par.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public Vector3 lossyScale => par is null ? ls : Vector3.Scale(par.lossyScale, ls);

        public Vector3 right => rotation * new Vector3(1f, 0f, 0f);
        public Vector3 up => rotation * new Vector3(0f, 1f, 0f);
        public Vector3 forward => rotation * new Vector3(0f, 0f, 1f);

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = lr * Vector3.Scale(ls, p) + lp;
            return par is null ? v : par.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(lr) * ((par is null ? p : par.InverseTransformPoint(p)) - lp);
            return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
        }

        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        public void Translate(Vector3 translation, Space relativeTo = Space.Self) =>
            position += relativeTo == Space.Self ? TransformDirection(translation) : translation;

        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) => Turn(Quaternion.Euler(x, y, z), relativeTo);

        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self) => Turn(Quaternion.AngleAxis(angle, axis), relativeTo);

        void Turn(Quaternion q, Space s)
        {
            if (s == Space.Self)
            {
                lr = lr * q;
            }
            else
            {
                rotation = q * rotation;
            }
        }

        // ---- hierarchy ----

        public Transform parent
        {
            get => par;
            set => SetParent(value, true);
        }

        public Transform root => par is null ? this : par.root;
        public Transform GetChild(int index) => kids[index];

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, par))
            {
                return;
            }
            for (var t = p; t is not null; t = t.par)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("Cannot make " + name + " a child of itself or of its children.");
                    return;
                }
            }
            Vector3 wp = position, wsc = lossyScale;
            Quaternion wr = rotation;
            Attach(p);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                var ps = p is null ? new Vector3(1f, 1f, 1f) : p.lossyScale;
                ls = new Vector3(Div(wsc.x, ps.x), Div(wsc.y, ps.y), Div(wsc.z, ps.z));
            }
            StandIn.Refresh(go);
        }

        // Re-links without touching local values or sending messages.
        internal void Attach(Transform p)
        {
            par?.kids.RemoveAll(k => ReferenceEquals(k, this));
            par = p;
            p?.kids.Add(this);
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                t = t?.kids.Find(k => k.go.nm == part);
            }
            return t;
        }

        public void SetSiblingIndex(int index)
        {
            // A root transform keeps its place in this stub, while Unity reorders it among the
            // scene's root objects.
            if (par is null)
            {
                return;
            }
            par.kids.RemoveAll(k => ReferenceEquals(k, this));
            par.kids.Insert(Math.Clamp(index, 0, par.kids.Count), this);
        }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        /// <summary>
        /// This stub enumerates a copy of the child list taken at the call, so every child is still
        /// visited even if children are reparented during a foreach; Unity's enumerator reads the
        /// live children by index.
        /// </summary>
        public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();
    }

    // UI transform; the canvas is screen-space overlay, so positions are screen pixels and anchoredPosition is
    // simply the local position (anchors are kept for scripts that copy them).
    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        internal override void CopyFrom(Transform t)
        {
            base.CopyFrom(t);
            if (t is RectTransform r)
            {
                anchorMin = r.anchorMin;
                anchorMax = r.anchorMax;
                pivot = r.pivot;
                sizeDelta = r.sizeDelta;
            }
        }

        public Vector2 anchoredPosition
        {
            get => new Vector2(lp.x, lp.y);
            set => lp = new Vector3(value.x, value.y, lp.z);
        }

        /// <summary>
        /// Size comes from sizeDelta alone and the anchors are ignored; in Unity, stretched anchors
        /// also add the parent's size times (anchorMax - anchorMin), so this matches Unity only
        /// when each anchorMin equals its anchorMax.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }
}
