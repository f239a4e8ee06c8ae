/*
 * Entry point to the fruit-washing view: clicking it switches from the player to PlayableCamera
 * and frees the cursor, and IsInteracted reports whether that switch happened.
 */
using UnityEngine;
using UnityEngine.Localization;

public class FruitWashInteractable : MonoBehaviour, IInteractable
{
    bool isInteracted;
    public bool CanInteract => true;
    public LocalizedString localizedInteractionText;
    public string InteractionText;
    private void OnEnable()
    {
        InteractionText = localizedInteractionText.GetLocalizedString();
    }

    public string GetInteractionText()
    {
        return InteractionText; 
    }

    public void Interact()
    {
        UIController.Instance.ShowMessage(InteractionText);
    }
    public GameObject PlayableCamera;
    public void InteractAction(GameObject player)
    {
        PlayableCamera.SetActive(true); 
        // Disables the player's parent object, so the player passed in must have a parent.
        player.transform.parent.gameObject.SetActive(false);
        Cursor.lockState = CursorLockMode.None;
        isInteracted = true;
    }

    public bool IsInteracted()
    {
        return isInteracted;
    }

    public void OnInteractExit()
    {
        
    }
}
