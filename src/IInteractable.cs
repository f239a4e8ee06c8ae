using UnityEngine;

/// <summary>
/// Anything the player can use: Interact shows the prompt while it is targeted, InteractAction
/// does the work, and OnInteractExit runs when the target is left.
/// </summary>
public interface IInteractable
{
    bool CanInteract { get; }
    string GetInteractionText();
    void Interact();
    void InteractAction(GameObject player);
    void OnInteractExit();
}
