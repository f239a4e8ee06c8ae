/*
 * A pressable dishwasher button. Clicking it plays a push-in-and-back animation and, if no
 * animation is running, reports to the parent DishwasherInteractableController. Mode buttons call
 * CheckButton so the controller learns whether the correct mode was chosen, and Start_Cancel
 * buttons call ControllEverything to try to finish the task. OnPressedControll later answers
 * whether this button is both pressed and the correct one.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
public class DishwasherButtonInteractable : MonoBehaviour, IInteractable
{
    public DishwasherButtonType ButtonType;
    DishwasherInteractableController dishwasherInteractableController;
    public bool IsTrueMod;
    [SerializeField]float BackOffset = 0.306f;
    [SerializeField] float StartOffset = 0.306f;

    [SerializeField] float AnimationTime = 2;
    public bool CanInteract => true;
    bool isPressed;
    public string InteractionText;
    public LocalizedString LocalizedInteractionText;
    public UnityEvent OnPressed;

    private void Start()
    {
        StartOffset = transform.localPosition.z;
        
        // Looked up in the parents, so the button must sit under a controller before
        // InteractAction runs.
        dishwasherInteractableController = GetComponentInParent<DishwasherInteractableController>();
    }
    private void OnEnable()
    {
        InteractionText = LocalizedInteractionText.GetLocalizedString();

    }
    public string GetInteractionText()
    {
        return InteractionText;
    }

    public void Interact()
    {
        UIController.Instance.ShowMessage(InteractionText);
    }
    Coroutine pressAnimation;
    public void InteractAction(GameObject player)
    {
        // A running animation blocks the controller calls, but OnPressed and isPressed below still
        // fire on every click.
        if(pressAnimation == null)
        {
            pressAnimation = StartCoroutine(BackButtonAnimation(AnimationTime));
            if (ButtonType == DishwasherButtonType.Mode)
            {
                dishwasherInteractableController.CheckButton(this);
            }
            if(ButtonType == DishwasherButtonType.Start_Cancel) 
            {
                dishwasherInteractableController.ControllEverything();
            }

        }
        OnPressed?.Invoke();
        isPressed = true;
      


    }

    private IEnumerator BackButtonAnimation(float totalTime)
    {
        // Hedef pozisyon: z ekseninde BackOffset
        Vector3 start = transform.localPosition;
        // BackOffset is used as an absolute local z, not as a distance from the start.
        Vector3 end = new Vector3(start.x, start.y, BackOffset);

        // Önce geri doğru animasyon (sürenin ilk yarısı)
        float halfTime = totalTime / 2f;
        // The total time is split evenly: AnimationTime 2 gives one second going in and one second
        // coming back.
        float elapsed = 0f;
        while (elapsed < halfTime)
        {
            elapsed += Time.deltaTime;
            float t = Mathf.Clamp01(elapsed / halfTime);
            transform.localPosition = Vector3.Lerp(start, end, t);
            yield return null;
        }

        // Sonra tekrar başlangıca dönme (sürenin ikinci yarısı)
        elapsed = 0f;
        while (elapsed < halfTime)
        {
            elapsed += Time.deltaTime;
            float t = Mathf.Clamp01(elapsed / halfTime);
            transform.localPosition = Vector3.Lerp(end, start, t);
            yield return null;
        }


        // Clearing the handle lets the next click start a new press and notify the controller
        // again.
        pressAnimation = null;
    }

    public bool OnPressedControll()
    {
        return isPressed && IsTrueMod;
    }

    public void OnInteractExit()
    {
        
    }
}
