/*
 * A fruit that respawns at its enable-time position whenever it falls to yLimit or below. It gives
 * 2 points the first time Bowl marks it washed, and the isWashed flag makes later calls do
 * nothing.
 */
using UnityEngine;
using UnityEngine.Localization;

public class FruitInteractable : MonoBehaviour, IInteractable
{
    public bool isWashed;
    public bool CanInteract => true;

    public float yLimit = 0.646f;
    public string InteractionText = "Taşımak için sol cliğe bas";
    [SerializeField] LocalizedString localizedInteractionText;

    public Camera currentCam;

    private Vector3 InitialPos;

    

    public string GetInteractionText()
    {
        return InteractionText;
    }

    private void OnEnable()
    {
        InteractionText =  localizedInteractionText.GetLocalizedString();
   
        // Captured on every enable, so re-enabling moves the respawn point to wherever the fruit
        // is at that moment.
        InitialPos = transform.position;
        currentCam = Camera.main;
    }
    private void Update()
    {
        if (transform.position.y <= yLimit)
        {
            transform.position = InitialPos;
        }
    }

    public void Interact()
    {
        UIController.Instance.ShowMessage(InteractionText);  
    }

    public void InteractAction(GameObject player)
    {
        
    }

    public void SetWashedMode()
    {
        if (isWashed) return;
        isWashed = true;

        FloatingScoreManager.Instance.SpawnScoreEffect(transform.position, 2, currentCam);
    }

    public void OnInteractExit()
    {
        
    }
}
