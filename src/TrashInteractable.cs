/*
 * A trash piece that registers with the collection manager each time it is enabled and, on action,
 * counts itself as carried, adds one to its type's recycle display, then unregisters, which
 * destroys it and moves the path target.
 */
using UnityEngine;
using UnityEngine.Localization;


public class TrashInteractable : MonoBehaviour, IInteractable
{
   private string InteractionText = "Inspect Trash";

   public TrashType TrashType;
   
   [SerializeField] private LocalizedString localizedInteractionText;

   void OnEnable()
   {
      TrashCollectionManager.Instance.RegisterTrash(this);
      
      InteractionText = localizedInteractionText.GetLocalizedString();
   }

   public bool CanInteract => true;

   public string GetInteractionText()
   {
      return InteractionText;
   }

   public void Interact()
   {
      UIController.Instance.ShowMessage(InteractionText);
   }

   public void InteractAction(GameObject player)
   {
      TrashCollectionManager.Instance.CollectThisTrash(this);
      
      RecycleUISetter.Instance.SetData(TrashType, 1);
      
      TrashCollectionManager.Instance.UnregisterTrash(this);
   }

   public void OnInteractExit()
   {
     
   }
}
