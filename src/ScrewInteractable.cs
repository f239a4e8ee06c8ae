/*
 * Gives a draggable screw its hover text and returns it to its starting local pose whenever it
 * falls to resetYThreshold or below. Its interaction methods only write log messages.
 */
using UnityEngine;

public class ScrewInteractable : MonoBehaviour, IInteractable
{
    public float resetYThreshold = -6.708f;
    private Vector3 basePos;
    private Quaternion baseRot;

    public string InteractionText = "Sol cliğe basarak vidayı taşı.";
    public UnityEngine.Localization.LocalizedString localizedInteractionText;
    public bool CanInteract => true;

    void Start()
    {
        // Recorded at Start, so the reset pose is wherever the screw sits at that moment, relative
        // to its parent.
        basePos = transform.localPosition;
        baseRot = transform.localRotation;
        Debug.Log($"ScrewInteractable initialized with base position: {basePos}");
    }

    void OnEnable()
    {
        // OnEnable runs before Start and on every re-enable, so the localized text replaces the
        // serialized default each time.
        InteractionText = localizedInteractionText.GetLocalizedString();
    }

    public void Interact()
    {
        Debug.Log("ScrewInteractable Interact called.");
    }

    public void InteractAction(GameObject player)
    {
       Debug.Log($"ScrewInteractable InteractAction called with player: {player.name}");
    }

    void Update()
    {
        if (transform.localPosition.y <= resetYThreshold)
        {
            transform.localPosition = basePos;
            transform.localRotation = baseRot;
        }
    }

    public string GetInteractionText()
    {
        return InteractionText;
    }

    public void OnInteractExit()
    {
      
    }
}
