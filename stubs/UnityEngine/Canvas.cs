// Stand-in for UnityEngine's UI core: Canvas, CanvasGroup and CanvasRenderer (they record alpha),
// Screen (a fixed 1920x1080 display) and RectTransformUtility (screen point to rectangle, for real).
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public partial class Canvas : Behaviour { }

    public partial class CanvasGroup : Behaviour
    {
        float a = 1f;
        public float alpha { get => a; set => a = Mathf.Clamp01(value); }
    }

    public partial class CanvasRenderer : Component
    {
        float a = 1f;
        public void SetAlpha(float alpha) => a = alpha;
        public float GetAlpha() => a;
    }

    public static partial class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
        public static float dpi => 96f;
    }

    public static partial class RectTransformUtility
    {
        /// <summary>Where the ray through the screen point meets the rectangle's plane; with no camera (overlay canvas)
        /// world units are screen pixels and the ray runs straight along +z.</summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            Vector3 origin, dir;
            if (cam == null) { origin = new Vector3(screenPoint.x, screenPoint.y, -100000f); dir = Vector3.forward; }
            else { var ray = cam.ScreenPointToRay(screenPoint); origin = ray.origin; dir = ray.direction; }
            Vector3 normal = rect.rotation * Vector3.back;
            float denom = Vector3.Dot(normal, dir);
            if (Mathf.Abs(denom) < 1e-6f) return false;
            float enter = Vector3.Dot(normal, rect.position - origin) / denom;
            if (enter < 0) return false;
            worldPoint = origin + dir * enter;
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out var world)) return false;
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }
    }
}
