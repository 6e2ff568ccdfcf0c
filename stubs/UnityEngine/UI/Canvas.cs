// Stand-in for UnityEngine.Canvas, CanvasGroup and RectTransformUtility: a screen-space-overlay canvas, where
// screen pixels are world units.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }

    /// <summary>Alpha and raycast blocking for a UI subtree (PointerInput honours blocksRaycasts).</summary>
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
    }

    public static class RectTransformUtility
    {
        /// <summary>Overlay canvas: the screen point relative to the rect's position (its pivot); cam is unused.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam,
            out Vector2 localPoint)
        {
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }
}
