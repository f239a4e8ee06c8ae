/*
 * Free-look camera for the dishwasher view. Each frame it slides sideways with A and D, zooms by
 * changing the main camera's field of view with W and S, and raycasts from the mouse into
 * interactableLayer. A click calls InteractAction with this object as the player; otherwise a
 * hovered IInteractable gets Interact every frame.
 */
using UnityEngine;

public class DishwasherCameraController : MonoBehaviour
{
    [Header("Hareket Ayarları")]
    [SerializeField] private float moveSpeed = 5f;
    [SerializeField] private float zoomSpeed = 30f;

    [Header("FOV Limitleri")]
    [SerializeField] private float minFOV = 20f;
    [SerializeField] private float maxFOV = 100f;

    [Header("Hareket Limitleri")]
    [SerializeField] private float minX = -.25f;
    [SerializeField] private float maxX = -0.1f;

    [Header("Etkileşim Ayarları")]
    [SerializeField] private LayerMask interactableLayer;

    private Camera cam;

    private void Awake()
    {
        cam = Camera.main;
    }

    private void Update()
    {
        HandleMovement();
        HandleZoom();
        HandleRaycastAndClick();
    }

    private void OnEnable()
    {
        // Unlocks the cursor so the mouse can point at buttons; ControllEverything locks it again
        // when the task ends.
        Cursor.lockState = CursorLockMode.None;
    }

    private void HandleMovement()
    {
        Vector3 move = Vector3.zero;

        // The bound is checked before moving, so the position can pass maxX or minX by up to one
        // frame's step.
        if (Input.GetKey(KeyCode.A) && transform.localPosition.x < maxX)
            move += Vector3.left;

        if (Input.GetKey(KeyCode.D) && transform.localPosition.x > minX)
            move += Vector3.right;

        transform.Translate(move * moveSpeed * Time.deltaTime, Space.Self);
    }

    private void HandleZoom()
    {
        float fov = cam.fieldOfView;

        if (Input.GetKey(KeyCode.W))
            fov -= zoomSpeed * Time.deltaTime;
        if (Input.GetKey(KeyCode.S))
            fov += zoomSpeed * Time.deltaTime;

        // Clamping after each change keeps the FOV between 20 and 100 with the defaults.
        cam.fieldOfView = Mathf.Clamp(fov, minFOV, maxFOV);
    }

    private void HandleRaycastAndClick()
    {
        Ray ray = cam.ScreenPointToRay(Input.mousePosition);
        Debug.DrawRay(ray.origin, ray.direction * 100, Color.green);


        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, Mathf.Infinity, interactableLayer))
        {
            
            IInteractable interactable = hit.transform.GetComponent<IInteractable>();
           
            if (Input.GetMouseButtonDown(0))
            {
                if (interactable != null)
                    interactable.InteractAction(this.gameObject);

                Debug.Log("Interacted with: " + hit.transform.name);
                // Returning here skips the hover Interact call on the click frame.
                return;
            }
            if(interactable != null)
            {
                interactable.Interact();
            }


        }
    }
}
