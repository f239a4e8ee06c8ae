/*
 * Shows the power level of the lamp under the player's gaze in a single on-screen text area,
 * reached through a static Instance. Lamps call Register each frame while targeted. The camera
 * search clears the readout through SetPowerLevelAsNone when no lamp is found.
 * PrintCurrentPowerLevel updates the number only while a lamp is remembered.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Localization;

public class CanvasInformationPrinter : MonoBehaviour
{
    public static CanvasInformationPrinter Instance { get; private set; }
    [SerializeField] private LightProbInteractable lightProbInteractable;
    [SerializeField] private float LastSavedPowerLevel;
    [SerializeField] TextMeshProUGUI textArea;
    [SerializeField] GameObject InfoHolder;
    public LocalizedString LocalizedPowerLevelText;
    public LocalizedString LocalizedPowerLevelNone;
    public string TextMessage;

    private void Awake()
    {
        // The most recent Awake wins if more than one printer exists.
        Instance = this;
    }

    private void OnEnable()
    {
        TextMessage = LocalizedPowerLevelNone.GetLocalizedString();
    }

    public void Register(LightProbInteractable lightProbInteractable, float PowerLevel)
    {

        // Register is called every targeted frame, so an unchanged lamp and level skip rebuilding
        // the text.
        if (this.lightProbInteractable == lightProbInteractable && LastSavedPowerLevel == PowerLevel)
            return;

        this.lightProbInteractable = lightProbInteractable;
        LastSavedPowerLevel = PowerLevel;
        InfoHolder.SetActive(true);
        // The cast truncates toward zero, so 255.9 is shown as 255.
        textArea.text = LocalizedPowerLevelText.GetLocalizedString() + " " + $"{(int) PowerLevel}";
    }

    /// <summary>
    /// Forgets the last lamp, so looking back at it shows its level again.
    /// </summary>
    public void SetPowerLevelAsNone()
    {
        lightProbInteractable = null;
        // InfoHolder stays active here; only the text changes.
        textArea.text = LocalizedPowerLevelNone.GetLocalizedString();
    }

    public void PrintCurrentPowerLevel(float PowerLevel)
    {
        if (lightProbInteractable == null)
            return;

        textArea.text = LocalizedPowerLevelText.GetLocalizedString() + " " + $"{(int) PowerLevel}";
    }
}
