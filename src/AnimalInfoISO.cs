/*
 * Holds an animal's name and description as an asset that information panels read through
 * IInformationData. Once subscribed, each localized entry writes its translated text into the
 * matching public field, so InfoTitle and InfoDescription return the current language. The
 * quest-only members return null or zero.
 */
using UnityEngine;
using UnityEngine.Localization;

[CreateAssetMenu(fileName = "AnimalDataISO", menuName = "Scriptable Objects/AnimalDataISO")]
public class AnimalInfoISO : ScriptableObject,IInformationData
{
    [SerializeField] private LocalizedString localizedAnimalName;
    public string AnimalName;

    [SerializeField] private LocalizedString localizedAnimalDescription;
    [TextArea]
    public string AnimalDescription;

    public string InfoTitle => AnimalName;

    public string InfoDescription => AnimalDescription;

    public string Title => null;

    public string Description => null;

    public int Reward => 0;
    /// <summary>
    /// Must be paired with UnsubscribeLocalizedChange. Until it runs, the public fields keep their
    /// serialized text.
    /// </summary>
    public void SubscribeLocolizedChange()
    {
        localizedAnimalName.StringChanged += ChangeAnimalNameLanguage;
        localizedAnimalDescription.StringChanged += ChangeAnimalDescriptionLanguage;
    }
    public void UnsubscribeLocalizedChange()
    {
        localizedAnimalName.StringChanged -= ChangeAnimalNameLanguage;
        localizedAnimalDescription.StringChanged -= ChangeAnimalDescriptionLanguage;
    }
    private void ChangeAnimalDescriptionLanguage(string value)
    {
        AnimalDescription = value;
    }

    private void ChangeAnimalNameLanguage(string value)
    {
        AnimalName = value;
    }
}
