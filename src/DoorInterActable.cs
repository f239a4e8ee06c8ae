/*
 * Opens and closes a door by rotating it between two local rotations. It starts out locked. Every
 * path that starts an animation first stops the running one, so two rotations never compete. A
 * locked door ignores InteractAction and shows no prompt. SetOpen, SetClose and UnlockDoor set the
 * state directly, regardless of the lock.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Localization;

public class DoorInterActable : MonoBehaviour, IInteractable
{
    public Quaternion OpenRotation;
    public Quaternion CloseRotation;
    private string interactionText = "E to Open/Close";

    public DoorState DoorMode = DoorState.Close;
    [SerializeField] private LocalizedString interactText;

    Coroutine Anim;

    /// <summary>
    /// Because this is false, the camera lamp search skips doors entirely.
    /// </summary>
    public bool CanInteract => false;

    public float AnimationDuration = 1f;

    public enum DoorState
    {
        Open,
        Close,
        Locked
    }

    private void Awake()
    {
        SetClose();
        // The close animation started just above keeps running, but the door now reports Locked.
        DoorMode = DoorState.Locked;
    }

    [ContextMenu("Open Door")]
    public void SetOpen()
    {
        DoorMode = DoorState.Open;
        if (Anim != null) StopCoroutine(Anim);
        Anim = StartCoroutine(DoorOpenCloseAnim(OpenRotation));
    }

    [ContextMenu("Close Door")]
    public void SetClose()
    {
        DoorMode = DoorState.Close;
        if (Anim != null) StopCoroutine(Anim);
        Anim = StartCoroutine(DoorOpenCloseAnim(CloseRotation));
    }
    
    private void OnEnable()
    {
        interactionText = interactText.GetLocalizedString();
    }

    public void InteractAction(GameObject player)
    {
        if (DoorMode == DoorState.Open)
        {
            DoorMode = DoorState.Close;
            if (Anim != null) StopCoroutine(Anim);
            Anim = StartCoroutine(DoorOpenCloseAnim(CloseRotation));
            return;
        }
        else if (DoorMode == DoorState.Close)
        {
            if (Anim != null) StopCoroutine(Anim);
            Anim = StartCoroutine(DoorOpenCloseAnim(OpenRotation));
            DoorMode = DoorState.Open;
        }
        else
        {
            // A locked door stays as it is.
            return;
        }
    }

    private IEnumerator DoorOpenCloseAnim(Quaternion targetRot)
    {
        // Zaman tamamen 0 ise anında ayarla
        if (AnimationDuration <= 0f)
        {
            transform.localRotation = targetRot;
            yield break;
        }

        // The animation starts from the current rotation, so an interrupted swing continues from
        // mid-way.
        Quaternion start = transform.localRotation;
        float elapsed = 0f;

        // Çok küçük mesafe farklarında animasyonu atlayabiliriz
        if (Quaternion.Dot(start, targetRot) > 0.9999f)
        {
            transform.localRotation = targetRot;
            yield break;
        }

        while (elapsed < AnimationDuration)
        {
            elapsed += Time.deltaTime;
            float t = Mathf.Clamp01(elapsed / AnimationDuration);

            // Basit smoothstep ile yumuşatma
            float eased = Mathf.SmoothStep(0f, 1f, t);

            transform.localRotation = Quaternion.Slerp(start, targetRot, eased);
            yield return null;
        }

        // Lands exactly on the target, since the last frame's Slerp may fall short.
        transform.localRotation = targetRot;
    }

    public string GetInteractionText()
    {
        return interactionText;
    }

    public void Interact()
    {
        if(DoorMode == DoorState.Locked)
        {
            return;
        }

        UIController.Instance.ShowMessage(interactionText);
    }

    public void UnlockDoor()
    {
        DoorMode = DoorState.Close;
        // Setting Close first is repeated inside SetClose.
        SetClose();
    }

    public void LockDoor()
    {
        // The closing swing plays while the state already reads Locked.
        SetClose();
        DoorMode = DoorState.Locked;
    }

    public void OnInteractExit()
    {

    }
}
