/*
 * A toilet part that, on action, tweens with DOTween to MovePos while its controller is in removal
 * mode, or otherwise back to the position it had at Start. After the tween it invokes the matching
 * event and may award five points. CanGivePoint limits points to one until the controller's
 * SetRemovelMode sets it again for the parts in its list.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using Unity.Mathematics;

public class Toilet_PartInteractable : MonoBehaviour, IInteractable
{
    [SerializeField] private Toilet_PartController partController;
    private ITipGiver tipGiver;
    
    public string interactText;
    public LocalizedString localizedInteractText;
    
    [SerializeField] private float AnimatioDuration = 0.5f;
    private bool Interactable = true;

    public Transform MovePos;
    
    public Vector3 BasePos;
    public UnityEvent OnMoveNewPos;
    public UnityEvent OnMoveBasePos;

    
    public bool CanGivePoint;

    
    public bool CanInteract => true;

    
    void Start()
    {
        // BasePos records the Start position; a move in placement mode returns here.
        BasePos = transform.position;
        CanGivePoint = true;
        tipGiver = GetComponent<ITipGiver>();
    }
    
    
    void OnEnable()
    {
        interactText = localizedInteractText.GetLocalizedString();
    }

    public string GetInteractionText()
    {
        return interactText;
    }

    public void Interact()
    {
        UIController.Instance.ShowMessage(interactText);
    }

    public void InteractAction(GameObject player)
    {
        // While disabled through SetInteractionMode no tween starts and any tip is left running.
        if (!Interactable) return;

        if (tipGiver != null) tipGiver.CancelTip();
        
        // The controller's mode is read at each action, so the part moves toward MovePos or
        // BasePos as the controller says at that moment, not by where it sits.
        if (partController.isRemoval)
        {
            transform.DOMove(MovePos.position, AnimatioDuration).OnComplete(() =>
            {
                OnMoveNewPos?.Invoke();
                GivePoint();
            });
        }
        else
        {
            transform.DOMove(BasePos, AnimatioDuration).OnComplete(() =>
            {
                OnMoveBasePos?.Invoke();
                GivePoint();
            });
        }
    }

    private void GivePoint()
    {
        if (CanGivePoint)
        {
            FloatingScoreManager.Instance.SpawnScoreEffect(transform.position, 5, partController.targetCam);
            CanGivePoint = false;
        }
    }
    
    public void SetInteractionMode(bool mode)
    {
        Interactable = mode;
    }

    public void OnInteractExit()
    {
        
    }
}
