// Stand-in for UnityEngine.LayerMask: a bit mask of layers (bit n = layer n), convertible to and from int.
namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int bits) => new LayerMask { value = bits };

        // Mask of the named layers (built-in layer names; unknown names add nothing).
        public static int GetMask(params string[] names)
        {
            int m = 0;
            foreach (string n in names)
            {
                int l = NameToLayer(n);
                if (l >= 0)
                {
                    m |= 1 << l;
                }
            }
            return m;
        }

        public static int NameToLayer(string name) => System.Array.IndexOf(Names, name);

        public static string LayerToName(int layer) => layer >= 0 && layer < Names.Length ? Names[layer] : "";

        // The engine's built-in layers; the game's own layers (e.g. 8, 14) are used by number.
        static readonly string[] Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
    }
}
