/*
 * Lets the player drag clickable objects with the left mouse button and drop them onto bins. A
 * mouse press raycasts on targetLayer, and if the hit carries an interactable
 * RecycleableObjectInteraction, BeginDrag records the object's start position, the mouse position
 * and the object's screen position. While dragging, each frame the mouse offset since the press is
 * projected back into the world at the object's original depth and applied in the X/Y plane, in
 * world or parent-local space, clamped to the bounds. On release, EndDrag asks the object to
 * CheckBin and then forgets it.
 */
using UnityEngine;

public class CameraControllerRcycle : MonoBehaviour
{
    [Header("Raycast / Target")]
    [SerializeField] private LayerMask targetLayer;        // Tıklanabilir obje katmanı (fiziksel collider gerekli)
    [SerializeField] private GameObject targetObject;      // Kilitlenen hedef

    /// <summary>
    /// Reassigned by each press that hits targetLayer, even when no drag starts, and cleared by
    /// EndDrag.
    /// </summary>
    [SerializeField] RecycleableObjectInteraction targetInteraction;

    [Header("Movement")]
    [SerializeField] private float panSpeed = 1f;          // Fare hareket hızı

    [SerializeField] private bool invertX;                 // X ekseni ters
    [SerializeField] private bool invertY;                 // Y ekseni ters
    [Header("Position Mode")]
    [SerializeField] bool useLocalPosition;                // Local
    [Header("Optional bounds (world X/Y)")]
    [SerializeField] private Vector2 minXY = new Vector2(-1000, -1000);
    [SerializeField] private Vector2 maxXY = new Vector2(1000, 1000);

    private Camera cam;                                    // Kamera
    private bool isDragging = false;
    /// <summary>
    /// These start values are captured once in BeginDrag; every DragUpdate measures from them
    /// rather than from the previous frame, so each frame's result depends only on the total mouse
    /// offset since the press.
    /// </summary>
    private Vector3 startTargetWorldPos;
    private Vector3 startTargetLocalPos;
    private Vector3 startMousePos;
    private Vector3 startTargetScreenPos;
    void Awake()
    {
        // Falls back to the main camera when this object has no Camera; everything after assumes
        // cam is non-null.
        cam = GetComponent<Camera>();
        if (cam == null) cam = Camera.main;

    }

    void Update()
    {
        HandleInput();

        if (isDragging)
        {
            DragUpdate();
        }
    }


    void HandleInput()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = cam.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out RaycastHit hit, Mathf.Infinity, targetLayer))
            {
                targetInteraction = hit.transform.GetComponent<RecycleableObjectInteraction>();
                if (targetInteraction != null)
                {
                    if (targetInteraction.Interactable)
                    {
                        // The dragged object is the collider's GameObject, while the interaction
                        // component was looked up on hit.transform, which is the Rigidbody's
                        // transform when one is attached.
                        targetObject = hit.collider.gameObject;
                        BeginDrag();
                    }
                }

            }


        }

        // Release is only handled while a drag is active, so a release after a click on a
        // non-interactable object does nothing.
        if (isDragging && Input.GetMouseButtonUp(0))
        {
            EndDrag();
        }
    }



    void BeginDrag()
    {
        if (targetObject == null) return;
        isDragging = true;
        startTargetWorldPos = targetObject.transform.position;
        startMousePos = Input.mousePosition;
        // The screen position keeps the object's camera depth in z, which lets ScreenToWorldPoint
        // in DragUpdate return a point at that same depth.
        startTargetScreenPos = cam.WorldToScreenPoint(startTargetWorldPos);
        if (useLocalPosition)
        {
            startTargetLocalPos = targetObject.transform.localPosition;

        }
    }



    void DragUpdate()
    {
        if (targetObject == null) { isDragging = false; return; }
        // Example: the object starts at screen (400, 300) at depth 10 and the mouse moves +50, +20
        // pixels, so newScreenPos is (450, 320, 10) and projectedDelta is the world offset from
        // the start position to that point.
        Vector3 mouseDelta = Input.mousePosition - startMousePos;
        Vector3 newScreenPos = startTargetScreenPos + new Vector3(mouseDelta.x, mouseDelta.y, 0f);
        Vector3 projectedPoint = cam.ScreenToWorldPoint(newScreenPos);
        Vector3 projectedDelta = projectedPoint - startTargetWorldPos;
        // Eksen tersliği
        float signX = invertX ? -1f : 1f;
        float signY = invertY ? -1f : 1f;
        // Local kullanıyorsak parent'a göre
        if (useLocalPosition)
        {
            Transform parent = targetObject.transform.parent;
            Vector3 worldDir = projectedDelta;
            // InverseTransformVector applies the parent's rotation and scale, so under a parent
            // scaled by 2 a world offset of 1 becomes a local offset of 0.5.
            Vector3 localDir = (parent != null)
                ? parent.InverseTransformVector(worldDir)
                : worldDir;
            Vector3 newLocal = startTargetLocalPos + new Vector3(localDir.x * panSpeed * signX,
                                                                localDir.y * panSpeed * signY,
                                                                0f);
            // Clamping is per axis against minXY and maxXY, so at an edge the object still slides
            // along the other axis.
            newLocal.x = Mathf.Clamp(newLocal.x, minXY.x, maxXY.x);
            newLocal.y = Mathf.Clamp(newLocal.y, minXY.y, maxXY.y);
            newLocal.z = startTargetLocalPos.z; // Z sabit
            targetObject.transform.localPosition = newLocal;
        }
        else
        {
            // WORLD space konumlandırma
            Vector3 newWorld = startTargetWorldPos + new Vector3(projectedDelta.x * panSpeed * signX,
                                                                projectedDelta.y * panSpeed * signY,
                                                                0f);
            newWorld.x = Mathf.Clamp(newWorld.x, minXY.x, maxXY.x);
            newWorld.y = Mathf.Clamp(newWorld.y, minXY.y, maxXY.y);
            newWorld.z = startTargetWorldPos.z; // Z sabit

            targetObject.transform.position = newWorld;
        }
    }

    void EndDrag()
    {
        if (targetInteraction != null)
        {
            // CheckBin runs before the references are cleared, since it needs the component that
            // was just dragged.
            targetInteraction.CheckBin();
        }
        isDragging = false;
        targetObject = null;

        targetInteraction = null;
    }
    // Dışarıdan hedef temizlemek için
    public void ClearTarget()
    {
        // Only the object and the drag flag are cleared here; targetInteraction is kept and no
        // CheckBin runs.
        targetObject = null;
        isDragging = false;
    }

}
