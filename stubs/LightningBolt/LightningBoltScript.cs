// Stand-in for the LightningBolt asset's LightningBoltScript: Trigger() lays a jagged line on the LineRenderer.
using System.Collections.Generic;
using UnityEngine;

namespace DigitalRuby.LightningBolt
{
    public class LightningBoltScript : MonoBehaviour
    {
        // The line runs from StartObject's position to EndObject's.
        public GameObject StartObject;
        public GameObject EndObject;
        // Times each segment is split at a midpoint pushed sideways (2^Generations segments).
        public int Generations = 6;
        // Largest sideways push as a share of the segment's length.
        public float ChaosFactor = 0.15f;

        public void Trigger()
        {
            Vector3 a = StartObject.transform.position;
            Vector3 b = EndObject.transform.position;
            var pts = new List<Vector3> { a, b };
            for (int g = 0; g < Generations; g++)
            {
                for (int i = pts.Count - 1; i > 0; i--)
                {
                    Vector3 p = pts[i - 1], d = pts[i] - p;
                    Vector3 side = new Vector3(-d.y, d.x, 0f) * (ChaosFactor * Random.Range(-1f, 1f));
                    pts.Insert(i, p + d * 0.5f + side);
                }
            }
            var line = GetComponent<LineRenderer>();
            line.positionCount = pts.Count;
            for (int i = 0; i < pts.Count; i++)
            {
                line.SetPosition(i, pts[i]);
            }
        }
    }
}
