// Stand-in for the UnityEngine.UI graphics (Graphic, Image, RawImage, Text): they draw nothing, they keep values.
namespace UnityEngine.UI
{
    public abstract class Graphic : Behaviour
    {
        public Color color = Color.white;
        [SerializeField] private Material mMaterial;

        public Material material { get => mMaterial ??= new Material(); set => mMaterial = value; }
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        [SerializeField] private float mFillAmount = 1f;

        public float fillAmount { get => mFillAmount; set => mFillAmount = Mathf.Clamp01(value); }
    }

    public class RawImage : Graphic
    {
    }

    public class Text : Graphic
    {
        public string text = "";
    }
}
