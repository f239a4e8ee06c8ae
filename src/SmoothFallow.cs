/*
 * Moves this object smoothly toward the target's position plus per-axis offsets, can turn it to
 * face the target, and can zoom an orthographic camera with the mouse wheel. The useLateUpdate
 * flag picks either LateUpdate or Update to call DoFollow each frame. Zoom is handled only in
 * Update.
 */
using UnityEngine;

public class SmoothFallow : MonoBehaviour
{

    [Header("Target")]
    [Tooltip("The transform this object will follow.")]
    public Transform target;

    [Header("Per-axis offsets (added to target position)")]
    [Tooltip("Offset added to target.x (e.g. 2 => follow at target.x + 2)")]
    public float offsetX;          // 2 => target.x + 2
    [Tooltip("Offset added to target.y (e.g. 20 => follow at target.y + 20)")]
    public float offsetY;          // 20 => target.y + 20
    [Tooltip("Offset added to target.z (e.g. 2 => follow at target.z + 2)")]
    public float offsetZ;          // 2 => target.z + 2

    [Header("Smoothing")]
    [Tooltip("Time it takes to smooth toward the target. Smaller = snappier, larger = slower.")]
    public float smoothTime = 0.3f;

    [Tooltip("If true, the follow update happens in LateUpdate (useful for cameras). If false, uses Update.")]
    public bool useLateUpdate = true;

    [Header("Optional")]
    [Tooltip("If true, this object will rotate to look at the target every frame.")]
    public bool lookAtTarget;
    public float zoomSpeed = 2f;
    // Internal
    private Vector3 velocity = Vector3.zero;
    public float maxZoomOut = 7f;
    
    public bool ScroolToZoom;
    Camera Cam;
    /// <summary>
    /// Cam comes from this same GameObject, so zooming needs a Camera component here.
    /// </summary>
    void Start() => Cam = GetComponent<Camera>();


    void LateUpdate()
    {
      
        if (useLateUpdate) DoFollow();
    }

    void Update()
    {
        if (!useLateUpdate) DoFollow();
        if(ScroolToZoom) DoZoom();
    }

    void DoZoom()
    {
        float scroll = Input.GetAxis("Mouse ScrollWheel");

        if (scroll != 0f)
        {
            Cam.orthographicSize += scroll * zoomSpeed;
            // The size is kept between 2 and maxZoomOut. For example, size 6.8 with scroll 0.1 and
            // zoomSpeed 2 becomes 7.0 and then stops at the default limit of 7.
            Cam.orthographicSize = Mathf.Clamp(Cam.orthographicSize, 2, maxZoomOut);
        }
    }

    void DoFollow()
    {

        // With no target the object stays in place and its stored velocity is left unchanged.
        if (target == null) return;
        

        Vector3 targetPos = new Vector3(
            target.position.x + offsetX,
            target.position.y + offsetY,
            target.position.z + offsetZ
        );
        transform.position = Vector3.SmoothDamp(
            transform.position,
            targetPos,
            ref velocity,
            Mathf.Max(0.0001f, smoothTime)
        );

        if (lookAtTarget)
        {
            transform.LookAt(target);
        }
    }

    /// <summary>
    /// Set offsets at runtime (useful for editor tools or UI).
    /// </summary>
    public void SetOffsets(float x, float y, float z)
    {
        offsetX = x;
        offsetY = y;
        offsetZ = z;
    }

    /// <summary>
    /// Returns the world-space point this object will try to reach (target + offsets).
    /// </summary>
    public Vector3 GetFollowPoint()
    {
        // Without a target the current position is returned, which matches DoFollow leaving the
        // object where it is.
        if (target == null) return transform.position;
        return new Vector3(target.position.x + offsetX, target.position.y + offsetY, target.position.z + offsetZ);
    }
}
