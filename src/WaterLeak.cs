/*
 * While CanInteract is true, calls Interact every physics step on each IInteractable with waterTag
 * that stays inside this trigger.
 */
using UnityEngine;

public class WaterLeak : MonoBehaviour
{
    [SerializeField] string waterTag = "MiniGame";
    public bool CanInteract;

    private void OnTriggerStay(Collider other)
    {
        if (CanInteract)
        {
            if (other.gameObject.CompareTag(waterTag))
            {
                if (other.TryGetComponent(out IInteractable interactable))
                {
                    interactable.Interact();
                }
            }
        }   
    }
}
