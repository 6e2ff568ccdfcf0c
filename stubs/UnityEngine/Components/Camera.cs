// Stand-in for UnityEngine.Camera: a perspective camera looking along +z (no rotation) and its point conversions.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;         // vertical, degrees
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>The first enabled Camera on an object tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (var go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    foreach (var c in go.GetComponents<Camera>())
                    {
                        if (c.enabled) return c;
                    }
                }
                return null;
            }
        }

        // Half the view height at a depth along +z.
        private float HalfHeight(float depth) => depth * MathF.Tan(fieldOfView * MathF.PI / 360f);

        /// <summary>x, y in 0..1 over the view; z = depth in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 d = p - transform.position;
            float h = HalfHeight(d.z);
            return new Vector3(0.5f + d.x / (2f * h * aspect), 0.5f + d.y / (2f * h), d.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float h = HalfHeight(v.z);
            return transform.position + new Vector3((v.x - 0.5f) * 2f * h * aspect, (v.y - 0.5f) * 2f * h, v.z);
        }

        /// <summary>Screen pixels and z = depth from the camera to a world point.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 s) =>
            ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
    }
}
