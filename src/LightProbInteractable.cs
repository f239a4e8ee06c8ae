/*
 * Makes a street lamp that can be made too bright and then fixed by the player. Awake stores the
 * light's starting intensity as the base. Once enable has run its course, the lamp follows day and
 * night by switching its light off and on. While targeted, it reports its level to the on-screen
 * readout. A bright lamp's action restores the defaults, removes it from the quest's active list
 * and asks the quest to check for completion.
 */
using UnityEngine;
using UnityEngine.Localization;

public class LightProbInteractable : MonoBehaviour, IInteractable
{
    public bool CanInteract => true;

    public bool isThisBright = false;
    [SerializeField] LocalizedString InteractionTextLocalized;
    public string InteractionText;

    private float BaseLightIntensity = 1;
    private float SetableLightIntensity;
    public float CurrentLightIntensity;
    [SerializeField] Light lightSource;
    Color DefaultColor;

    private void Awake()
    {
        // Forces the color to white, so the color set in the editor is replaced.
        lightSource.color = Color.white;
        DefaultColor = Color.white;
        BaseLightIntensity = lightSource.intensity;
        SetableLightIntensity = BaseLightIntensity * 3;
        CurrentLightIntensity = BaseLightIntensity;
    }

    private void OnEnable()
    {
        InteractionText = InteractionTextLocalized.GetLocalizedString();
        // Subscribing waits until the end of the frame, so WorldController.Instance only needs to
        // exist by then.
        StartCoroutine(LateStart());
    }

    private void OnDisable()
    {
        // Detaching here keeps the world controller from calling a disabled lamp.
        WorldController.Instance.OnDayNightChange -= HandleDayNightChange;
    }

    System.Collections.IEnumerator LateStart()
    {
        yield return new WaitForEndOfFrame();
        WorldController.Instance.OnDayNightChange += HandleDayNightChange;
    }

    void HandleDayNightChange(bool isDay)
    {
        if (isDay)
        {
            lightSource.enabled= false;
            return;
        }
        else
        {
            lightSource.enabled = true;
        }
    }

    public string GetInteractionText()
    {
        return InteractionText;
    }

    /// <summary>
    /// Every targeted lamp reports its power level; only over-bright lamps show a prompt.
    /// </summary>
    public void Interact()
    {
        CanvasInformationPrinter.Instance.Register(this, CurrentLightIntensity);
        if (!isThisBright)
        {
            return;
        }

        UIController.Instance.ShowMessage(InteractionText);
    }

    public void InteractAction(GameObject player)
    {
        if (isThisBright)
        {
            SetDefaultLight();
            // Removal comes before CheckQuest, so the path search skips this lamp.
            StreetLambQuestController.Instance.RemoveBright(this);
            StreetLambQuestController.Instance.CheckQuest();
        }

        else
        {
            return;
        }
    }

    public void SetFixableLight(int intensity, Color wrongColor)
    {
        isThisBright = true;
        // The int becomes the light's intensity directly; LightSetter passes 255.
        lightSource.intensity = intensity;
        CurrentLightIntensity = intensity;
        lightSource.color = wrongColor;
    }

    void SetDefaultLight()
    {
        isThisBright = false;
        lightSource.intensity = BaseLightIntensity;
        CurrentLightIntensity = BaseLightIntensity;
        lightSource.color = DefaultColor;
    }

    public void OnInteractExit()
    {
        
    }
}
