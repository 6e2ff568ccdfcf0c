// Stand-in for UnityEngine renderers (Renderer, SpriteRenderer, TrailRenderer, LineRenderer), Sprite and Material:
// they draw nothing, they only keep what scripts set and read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        [SerializeField] private Material mMaterial;

        public Material material { get => mMaterial ??= new Material(); set => mMaterial = value; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
    }

    public class TrailRenderer : Renderer
    {
        /// <summary>Drops the drawn trail (there is none to drop).</summary>
        public void Clear()
        {
        }
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] private Vector3[] positions = new Vector3[2];
        public Color startColor = Color.white, endColor = Color.white;

        public int positionCount { get => positions.Length; set => Array.Resize(ref positions, value); }
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    /// <summary>A placeholder image asset.</summary>
    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    /// <summary>A material: colour and texture offsets by property name ("_MainTex" is the main one).</summary>
    public class Material : Object
    {
        public Color color = Color.white;
        private readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out var v) ? v : Vector2.zero;
        public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
    }
}
