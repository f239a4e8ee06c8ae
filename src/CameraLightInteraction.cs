/*
 * Looks for an interactable lamp near the spot the camera points at, but only while first-person
 * view is active. Awake subscribes to the view changer, which turns CanFind on for first person
 * and off for third person. Each frame, Update casts a ray from CamTransform and gathers
 * LightLayer colliders around the hit point. It keeps the closest interactable and calls Interact
 * on it. A key press runs that target's InteractAction. When no target is found, the power readout
 * is cleared.
 */
using UnityEngine;

public class CameraLightInteraction : MonoBehaviour
{
    [Header("Detection")]
    public float rayDistance = 10f;
    public float sphereRadius = 1f;
    public LayerMask LightLayer;

    [Header("Performance")]
    [Tooltip("OverlapSphereNonAlloc için buffer boyutu")]
    public int maxOverlapResults = 8;

    [Header("Input")]
    public KeyCode interactionKey = KeyCode.E;

    [Header("System Work State")]
    [SerializeField] private bool CanFind = false;
    [SerializeField] TPS_FPS_Changer tpsFpsChanger;

    [Header("Player (opsiyonel)")]
    [Tooltip("InteractAction çağrılırken player objesi parametresi olarak gönderilecek. Boşsa root otomatik alınır.")]
    public GameObject player;
    [SerializeField] Transform CamTransform;

    Collider[] _overlapBuffer;
    IInteractable _currentInteractable;

    void Awake()
    {
        // The buffer must hold at least one slot. Overlaps beyond its size are dropped, so with 8
        // slots a ninth nearby lamp is never considered.
        _overlapBuffer = new Collider[Mathf.Max(1, maxOverlapResults)];

        if (player == null)
            player = transform.root != null ? transform.root.gameObject : null;

        // The handler receives isTps, so searching runs only in first person.
        tpsFpsChanger.OnCheckboxClicked += (isTps) => CanFind = !isTps;
    }

    void Update()
    {
        if (!CanFind)
            return;

        Ray ray = new Ray(CamTransform.position, CamTransform.forward);

        // The ray uses the default layer mask, so any collider can stop it before a lamp does.
        if (Physics.Raycast(ray, out RaycastHit hit, rayDistance))
        {
            // The buffer keeps stale entries from earlier frames, so the loop below reads only the
            // first count slots.
            int count = Physics.OverlapSphereNonAlloc(
                hit.point,
                sphereRadius,
                _overlapBuffer,
                LightLayer
            );

            IInteractable closest = null;
            float shortestDistance = float.MaxValue;

            for (int i = 0; i < count; i++)
            {
                Collider col = _overlapBuffer[i];
                if (col == null) continue;

                // Also searches parents, so a child collider can stand for its lamp. Interactables
                // whose CanInteract is false, such as doors, are skipped.
                var interactable = col.GetComponentInParent<IInteractable>();
                if (interactable == null || !interactable.CanInteract)
                    continue;

                // Distance is measured to the collider's transform origin, not to its nearest
                // surface point.
                float distance = Vector3.Distance(hit.point, col.transform.position);

                if (distance < shortestDistance)
                {
                    shortestDistance = distance;
                    closest = interactable;
                }
            }

            _currentInteractable = closest;

            if (_currentInteractable != null)
            {
                // Runs every frame while the target is held, which keeps the prompt and the power
                // readout current.
                _currentInteractable.Interact();

                if (Input.GetKeyDown(interactionKey))
                {
                    _currentInteractable.InteractAction(player);
                }
            }
            else
            {
                // No lamp near the hit point clears the readout too.
                CanvasInformationPrinter.Instance.SetPowerLevelAsNone();
            }
        }
        else
        {
            _currentInteractable = null;
            CanvasInformationPrinter.Instance.SetPowerLevelAsNone();
        }
    }

    /// <summary>
    /// Uses the target cached by the latest Update and runs both the prompt and the action without
    /// a key press. It does nothing if no target is cached.
    /// </summary>
    public void InteractLamb()
    {
        if(_currentInteractable != null)
        {
            _currentInteractable.Interact();
            _currentInteractable.InteractAction(player);
        }
    }

    // Debug
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawLine(transform.position, transform.position + transform.forward * rayDistance);
    }
}
