/*
 * Each frame finds the nearest IInteractable within a sphere around detectionCenter. It calls
 * Interact on that target every frame, and InteractAction when E is pressed. When the nearest
 * target changes or disappears, the previous one gets OnInteractExit once. The public Interact
 * method runs the same search and action on demand.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Collider))]
public class PlayerInteractableChecker : MonoBehaviour
{
    [Header("Detection Settings")]
    [Tooltip("Transform from which to cast the detection radius.")]
    public Transform detectionCenter;
    [Tooltip("Radius around the center to search for interactables.")]
    public float detectionRadius = 3f;
    [Tooltip("Layer mask to filter which objects are considered interactable.")]
    public LayerMask interactableLayer;

    /// <summary>
    /// The buffer holds at most three colliders, and OverlapSphereNonAlloc drops any beyond that,
    /// so the true nearest may be missed when more overlap.
    /// </summary>
    private Collider[] _hits = new Collider[3];
    int Hitcount;
    private IInteractable _previousInteractable;

    private void Update()
    {
        if (detectionCenter == null)
        {
            Debug.LogWarning("Detection Center is not assigned.", this);
            return;
        }

        IInteractable currentInteractable = FindInteractable();


        if (_previousInteractable != null && _previousInteractable != currentInteractable)
        {
            _previousInteractable.OnInteractExit();
        }


        if (currentInteractable != null)
        {
            currentInteractable.Interact();
            if(Input.GetKeyDown(KeyCode.E))
            PerformInteraction(currentInteractable);
        }


        // Stored after the exit check so the next frame can tell a change; null here means nothing
        // was in range.
        _previousInteractable = currentInteractable;
    }

    private IInteractable FindInteractable()
    {
        IInteractable closest = null;

        Hitcount = Physics.OverlapSphereNonAlloc(detectionCenter.position, detectionRadius, _hits, interactableLayer.value);

        if (Hitcount > 0)
        {
            float closestDistanceSqr = float.MaxValue;
            for (int i = 0; i < Hitcount; i++)
            {
                Collider col = _hits[i];
                if (col == null) continue;

                // Distance is measured to the collider's transform origin, not its surface;
                // squared values skip the square root and keep the same order.
                float distanceSqr = (col.transform.position - detectionCenter.position).sqrMagnitude;

                if (col.TryGetComponent<IInteractable>(out var interactable))
                {
                    if (distanceSqr < closestDistanceSqr)
                    {
                        closestDistanceSqr = distanceSqr;
                        closest = interactable;
                    }
                }
            }

           
            // Clearing the used slots leaves no stale references between calls.
            for (int i = 0; i < Hitcount; i++)
            {
                _hits[i] = null;
            }
        }

        return closest;
    }

    
    public void  Interact()
    {
        IInteractable interactable = FindInteractable();
        PerformInteraction(interactable);
    }

    private void PerformInteraction(IInteractable interact)
    {
        if (interact != null)
        {
            interact.InteractAction(gameObject);
        }
    }

    private void OnDrawGizmosSelected()
    {
        if (detectionCenter != null)
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(detectionCenter.position, detectionRadius);
        }
    }
}
