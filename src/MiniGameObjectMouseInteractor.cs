/*
 * Lets the mouse pick up and move objects in a mini game. While nothing is held, it raycasts on
 * interactableLayer and starts a drag on click. While something is held, the object follows the
 * cursor in a camera-facing plane, moves along world Z with the vertical axis and is dropped when
 * the button is released. Rigidbody settings are stored when a drag starts and restored on
 * release. A held ScrewController is turned toward its nearest slot every frame and asked to place
 * itself when dropped.
 */
using UnityEngine;

public class MiniGameObjectMouseInteractor : MonoBehaviour
{
    private Camera cam;
    private GameObject draggedObject;
    private Rigidbody draggedRb;
    private bool originalKinematic;
    private bool originalUseGravity;
    private Vector3 dragOffset;
    private Plane dragPlane;
    private Vector3 initialPosition;
    private ScrewController currentScrewHandler;

    [Header("Drag Settings")]
    [Tooltip("Speed of object movement along Z-axis when holding.")]
    public float zMoveSpeed = 2f;

    public LayerMask interactableLayer;

    public bool LockX;
    public bool LockY;

    void Awake()
    {
        cam = Camera.main;
    }

    void Update()
    {
        // Only one branch runs per frame, so hovering and clicking are ignored while an object is
        // held.
        if (draggedObject != null)
        {
            DragObject();
            MoveAlongZ();
            if (Input.GetMouseButtonUp(0))
            {
                ReleaseObject();
            }
        }
        else
        {
            HandleHoverAndClick();
        }
    }

    void HandleHoverAndClick()
    {
        Ray ray = cam.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out RaycastHit hit, Mathf.Infinity, interactableLayer))
        {
            var interactable = hit.collider.GetComponent<IInteractable>();
            var tipGiver = hit.collider.GetComponent<ITipGiver>();

            // An IInteractable takes priority when the collider also has an ITipGiver. The drag
            // starts before InteractAction is called.
            if (interactable != null)
            {
                UIController.Instance.ShowMessage(interactable.GetInteractionText());
                if (Input.GetMouseButtonDown(0))
                {
                    StartDrag(hit.collider.gameObject);
                    interactable.InteractAction(this.gameObject);
                }
            }
            else if (tipGiver != null)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    StartDrag(hit.collider.gameObject);
                    tipGiver.CancelTip();
                }
            }
        }
    }

    void StartDrag(GameObject obj)
    {
        draggedObject = obj;
        initialPosition = obj.transform.position;

        // Drag için yüzey: Kameranın baktığı yönde objenin bulunduğu yerden geçen bir düzlem
        dragPlane = new Plane(-cam.transform.forward, initialPosition);

        Ray ray = cam.ScreenPointToRay(Input.mousePosition);
        // The offset keeps the grab point under the cursor instead of snapping the object's centre
        // to it. If the ray misses the plane, the offset left from the previous drag is used.
        if (dragPlane.Raycast(ray, out float enter))
        {
            Vector3 hitPoint = ray.GetPoint(enter);
            dragOffset = obj.transform.position - hitPoint;
        }

        draggedRb = obj.GetComponent<Rigidbody>();
        if (draggedRb != null)
        {
            originalKinematic = draggedRb.isKinematic;
            originalUseGravity = draggedRb.useGravity;
            // Kinematic with gravity off lets the position be set directly each frame without
            // physics moving the object.
            draggedRb.isKinematic = true;
            draggedRb.useGravity = false;
        }

        currentScrewHandler = obj.GetComponent<ScrewController>();
    }

    void DragObject()
    {
        Ray ray = cam.ScreenPointToRay(Input.mousePosition);
        if (dragPlane.Raycast(ray, out float enter))
        {
            Vector3 targetPos = ray.GetPoint(enter);

            // X... Y... kilitleri burada kullanılıyor
            if (LockX)
            {
                // LockX keeps x and is checked first, so it wins when both locks are set. z always
                // comes from the object itself, which leaves depth to MoveAlongZ.
                draggedObject.transform.position = new Vector3(
                    draggedObject.transform.position.x,
                    targetPos.y + dragOffset.y,
                    draggedObject.transform.position.z
                );
            }
            else if (LockY)
            {
                draggedObject.transform.position = new Vector3(
                    targetPos.x + dragOffset.x,
                    draggedObject.transform.position.y,
                    draggedObject.transform.position.z
                );
            }
            else
            {
                draggedObject.transform.position = new Vector3(
                    targetPos.x + dragOffset.x,
                    targetPos.y + dragOffset.y,
                    draggedObject.transform.position.z
                );
            }
        }

        if (currentScrewHandler != null)
        {
            currentScrewHandler.MatchRotationWithProximit();
        }
    }

    void MoveAlongZ()
    {
        float moveInput = Input.GetAxis("Vertical");

        if (Mathf.Abs(moveInput) > 0.01f)
        {
            Vector3 moveDir = Vector3.forward; // Z ekseni boyunca hareket
            // With full input 1, zMoveSpeed 2 and a 0.02 s frame, the object moves 0.04 units
            // toward negative world Z; the -1 reverses the axis direction.
            draggedObject.transform.position += moveDir * moveInput * zMoveSpeed * Time.deltaTime * -1;
        }
    }

    void ReleaseObject()
    {
        // A held screw gets its placement attempt before the reference is cleared.
        if (currentScrewHandler != null)
        {
            currentScrewHandler.TryPlaceScrew();
            currentScrewHandler = null;
        }

        // Restores the physics flags saved in StartDrag.
        if (draggedRb != null)
        {
            draggedRb.isKinematic = originalKinematic;
            draggedRb.useGravity = originalUseGravity;
        }

        draggedObject = null;
    }
}
