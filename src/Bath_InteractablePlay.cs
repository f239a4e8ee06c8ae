/*
 * Turns a bath interaction into a switch to a play area. InteractAction turns on PlayGround, then
 * hides this object and the player's parent object, and unlocks the cursor.
 */
using UnityEngine;
using UnityEngine.Localization;

public class Bath_InteractablePlay : MonoBehaviour, IInteractable
{
    public string InteractionText = "Play in the bath";
    [SerializeField] GameObject PlayGround;

    public LocalizedString InteractionTextLocalized;

    public bool CanInteract => true;

    void OnEnable()
    {
        // Replaces the serialized default text with the localized string each time the object is
        // enabled.
        InteractionText = InteractionTextLocalized.GetLocalizedString();
    }
    public string GetInteractionText() => InteractionText;

    public void Interact()
    {
        UIController.Instance.ShowMessage(InteractionText);
    }

    public void InteractAction(GameObject player)
    {
        PlayGround.SetActive(true);
        gameObject.SetActive(false);
        player.transform.parent.gameObject.SetActive(false);
        Cursor.lockState = CursorLockMode.None;
    }

    public void OnInteractExit()
    {
       
    }
}
