// Stand-in for UnityEngine.Rect: an axis-aligned rectangle from a corner (x, y) and a size.
using System.Globalization;

namespace UnityEngine
{
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y)
        {
        }

        public float xMin => x;
        public float yMin => y;
        public float xMax => x + width;
        public float yMax => y + height;
        public Vector2 min => new Vector2(xMin, yMin);
        public Vector2 max => new Vector2(xMax, yMax);
        public Vector2 position => new Vector2(x, y);
        public Vector2 size => new Vector2(width, height);
        public Vector2 center => new Vector2(x + width / 2f, y + height / 2f);

        // Edges xMin/yMin included, xMax/yMax not (negative sizes allowed).
        public bool Contains(Vector2 p)
        {
            float x0 = Mathf.Min(xMin, xMax), x1 = Mathf.Max(xMin, xMax);
            float y0 = Mathf.Min(yMin, yMax), y1 = Mathf.Max(yMin, yMax);
            return p.x >= x0 && p.x < x1 && p.y >= y0 && p.y < y1;
        }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture,
            "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
    }
}
