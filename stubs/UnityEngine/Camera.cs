// Stand-in for UnityEngine.Camera: perspective and orthographic projection between world, viewport and
// screen on the fixed screen size; Camera.main is the enabled camera tagged MainCamera.
using System.Linq;

namespace UnityEngine
{
    public partial class Camera : Behaviour
    {
        float? aspectOverride;
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        /// <summary>The screen this camera draws to: the fixed 1920x1080 of Screen (ui stand-in).</summary>
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public float aspect { get => aspectOverride ?? (float)pixelWidth / pixelHeight; set => aspectOverride = value; }

        public static Camera main => Engine.objects
            .Where(g => !g.destroyed && g.activeInHierarchy && g.CompareTag("MainCamera"))
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        /// <summary>Half extents of the view at distance 1 (perspective) or of the box (orthographic).</summary>
        Vector2 HalfView => orthographic
            ? new Vector2(orthographicSize * aspect, orthographicSize)
            : new Vector2(Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * aspect, Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad));

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 h = HalfView;
            float d = orthographic ? 1f : l.z;
            return new Vector3((l.x / (d * h.x) + 1) * 0.5f, (l.y / (d * h.y) + 1) * 0.5f, l.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector2 h = HalfView;
            float d = orthographic ? 1f : position.z;
            var l = new Vector3((position.x * 2 - 1) * h.x * d, (position.y * 2 - 1) * h.y * d, position.z);
            return transform.position + transform.rotation * l;
        }
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 dir = orthographic ? transform.forward : origin - transform.position;
            return new Ray(origin, dir);
        }

        Vector3 ToViewport(Vector3 p) => new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z);
        Vector3 ToScreen(Vector3 p) => new Vector3(p.x * pixelWidth, p.y * pixelHeight, p.z);
        public Vector3 WorldToScreenPoint(Vector3 position) => ToScreen(WorldToViewportPoint(position));
        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ToViewport(position));
        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ToViewport(position));
    }
}
