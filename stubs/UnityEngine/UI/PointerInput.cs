// Stand-in for UnityEngine.EventSystems pointer events (PointerEventData, the handler interfaces), plus
// PointerInput, the host's way to press, drag, release and click UI objects.
using System;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public Vector2 position;

        public Camera pressEventCamera => null;   // overlay canvas: no camera
    }

    /// <summary>
    /// Sends pointer events to the enabled handler components of a target object, as the raycaster would: not when
    /// the target is inactive or an enabled CanvasGroup on it or above it has blocksRaycasts off (then false).
    /// Drag and release still reach the object that took the press, as in Unity.
    /// </summary>
    public static class PointerInput
    {
        private static GameObject pressed;

        public static bool Press(GameObject target, Vector2 screenPos)
        {
            if (Blocked(target)) return false;
            pressed = target;
            return Send<IPointerDownHandler>(target, screenPos, (h, e) => h.OnPointerDown(e));
        }

        public static bool Drag(GameObject target, Vector2 screenPos) =>
            Send<IDragHandler>(target, screenPos, (h, e) => h.OnDrag(e));

        public static bool Release(GameObject target, Vector2 screenPos)
        {
            bool sent = Send<IPointerUpHandler>(target, screenPos, (h, e) => h.OnPointerUp(e));
            pressed = null;
            return sent;
        }

        /// <summary>Press and release at the object's position, then its Button's onClick if enabled.</summary>
        public static bool Click(GameObject target)
        {
            if (Blocked(target)) return false;
            Vector2 p = target.transform.position;
            Press(target, p);
            Release(target, p);
            var b = target.GetComponent<Button>();
            if (b != null && b.enabled) b.onClick.Invoke();
            return true;
        }

        private static bool Send<T>(GameObject target, Vector2 pos, Action<T, PointerEventData> call)
        {
            bool held = target != null && target == pressed && target.activeInHierarchy;
            if (!held && Blocked(target)) return false;
            var e = new PointerEventData { position = pos };
            foreach (var c in target.GetComponents<Component>())
            {
                if (c is T h && (!(c is Behaviour b) || b.enabled)) call(h, e);
            }
            return true;
        }

        private static bool Blocked(GameObject target) =>
            target == null || !target.activeInHierarchy || InGroup(target, g => !g.blocksRaycasts);

        // True when an enabled CanvasGroup on the target or a parent matches.
        private static bool InGroup(GameObject target, Func<CanvasGroup, bool> match)
        {
            for (var t = target.transform; t != null; t = t.parent)
            {
                foreach (var g in t.gameObject.GetComponents<CanvasGroup>())
                {
                    if (g.enabled && match(g)) return true;
                }
            }
            return false;
        }
    }
}
