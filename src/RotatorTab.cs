/*
 * Turns a lid or tab between the rotation it had at Start and TargetRotation. Requests are made by
 * setting switch_Mode through InteractAction, SetOpenTab or SetCloseTab. Update starts one
 * coroutine at a time, guarded by isRotating, and when the turn ends OnTabStateChanged reports
 * true for open and false for closed. Bowl and WaterLeakController listen to that event.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Localization;

public class RotatorTab : MonoBehaviour, IInteractable
{
    public bool isTabOpen;      // Şu anki açık/kapalı durum

    /// <summary>
    /// Treated as a world rotation, since the coroutine compares it with and assigns it to
    /// transform.rotation.
    /// </summary>
    [SerializeField] Quaternion TargetRotation;     // Açma için açı
    Quaternion baseRotation;                        // Kapalı açı
    
    public RotatorMode switch_Mode;
    public float RotationSpeed = 90f;
    [SerializeField]string interactText = "Rotate";
    public bool Interactable = true;
    public bool CanInteract => true;


    public event System.EventHandler<bool> OnTabStateChanged;
    private RotatorMode previousMode;


   [SerializeField] LocalizedString interactTextLocalized;
    bool isRotating; 
    private const float angleThreshold = 0.1f;   // Hedef açıya "varmış" saymak için eşik

    private void Start()
    {
        // The world rotation at start becomes the closed pose.
        baseRotation = transform.rotation;
    }

    private void OnEnable()
    {
        interactTextLocalized.StringChanged += SetInteractText;
    }

    private void OnDisable()
    {
        interactTextLocalized.StringChanged -= SetInteractText;    
    }

    private void Update()
    {
        if (isRotating)
            return;

        switch (switch_Mode)
        {
            case RotatorMode.Rotate:
            case RotatorMode.BaseMode:
                StartCoroutine(RotateCoroutine(switch_Mode));
                break;

            default:
                break;
        }
    }

    private IEnumerator RotateCoroutine(RotatorMode mode)
    {
        isRotating = true;

        // Hedef Quaternion
        Quaternion target = (mode == RotatorMode.Rotate) ? TargetRotation : baseRotation;

        // Hedefe varana kadar döndür
        while (Quaternion.Angle(transform.rotation, target) > angleThreshold)
        {
            // Each frame turns at most RotationSpeed times the frame time, so a 90 degree turn at
            // the default speed of 90 takes about one second.
            transform.rotation = Quaternion.RotateTowards(
                transform.rotation,
                target,
                RotationSpeed * Time.deltaTime
            );
            yield return null;
        }
        transform.rotation = target;  // Tam hedefe sabitle
        previousMode = mode;
        // Clearing the mode before isRotating drops stops Update from starting the same rotation
        // again; a different request made meanwhile is kept.
        if (switch_Mode == mode)
            switch_Mode = RotatorMode.None;
        isRotating = false;
        // Reaching TargetRotation counts as open; the other target, the base rotation, counts as
        // closed.
        if(target == TargetRotation)
        {
            isTabOpen = true; 
            OnTabStateChanged?.Invoke(this, true);

        }
        else
        {
            isTabOpen = false;
            OnTabStateChanged?.Invoke(this, false);
        }
    }

    public void InteractAction(GameObject player)
    {
        // Interactable only gates player clicks; SetOpenTab and SetCloseTab still work when it is
        // false.
        if (!Interactable)
            return; 

        // Picks the opposite of the last finished turn. A second click before the turn ends
        // repeats the same request, because previousMode has not changed yet.
        if (previousMode == RotatorMode.None)
        {
            switch_Mode = RotatorMode.Rotate;
        }
        else if (previousMode == RotatorMode.Rotate)
        {
            switch_Mode = RotatorMode.BaseMode;
        }
        else if (previousMode == RotatorMode.BaseMode)
        {
            switch_Mode = RotatorMode.Rotate;
        }
    }

    public void Interact()
    {
        UIController.Instance.ShowMessage(interactText);
    }

    public void SetInteractText(string text)
    {
        interactText = text;
    }

    public string GetInteractionText()
    {
        return interactText;
    }

    public void SetInteractMode(bool mode)
    {
        Interactable = mode; 
    }

    public void SetOpenTab()
    {
        switch_Mode = RotatorMode.Rotate;   
    }
    public void SetCloseTab()
    {
        switch_Mode = RotatorMode.BaseMode;
    }

    public void OnInteractExit()
    {

    }
}
