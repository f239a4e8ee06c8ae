/*
 * Each frame, moves a UI element onto a world object's screen position and hides the element while
 * the object is behind the camera. A missing camera falls back to Camera.main, and a missing
 * canvas falls back to the parent Canvas.
 */
using UnityEngine;

public class WorldToCanvasPosition : MonoBehaviour
{
    public Transform target;          // Model or object in the world
    public RectTransform canvasRect;  // The UI Canvas
    public RectTransform uiElement;   // Your UI element
    public Camera mainCamera;

    void Start()
    {
        if (mainCamera == null)
            mainCamera = Camera.main;
        if (canvasRect == null)
            canvasRect = GetComponentInParent<Canvas>()?.GetComponent<RectTransform>();
    }

    void Update()
    {
        if (target == null || canvasRect == null || uiElement == null || mainCamera == null)
            return;

        Vector3 screenPoint = mainCamera.WorldToScreenPoint(target.position);

        // A negative z means the point lies behind the camera.
        if (screenPoint.z < 0f)
        {
            Debug.Log("Target is behind the camera, hiding UI element. " + screenPoint);
            uiElement.gameObject.SetActive(false);
            return;
        }
        uiElement.gameObject.SetActive(true);

        Vector2 localPoint;
        // A null camera suits a Screen Space Overlay canvas. localPoint is relative to the canvas
        // rect's pivot.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(
            canvasRect,
            screenPoint,
            null, // Overlay
            out localPoint
        );

        Debug.Log("Target is bal bla " + localPoint);
        uiElement.anchoredPosition = localPoint;
    }
}
