/*
 * Quest asset holding the quest and info texts in four public fields, together with the reward and
 * progress flags. While subscribed, the localized-string handlers overwrite those fields. Callers
 * subscribe, read the texts through the IInformationData getters, then unsubscribe.
 */
using UnityEngine;
using UnityEngine.Localization;

[CreateAssetMenu(fileName = "QuestISO", menuName = "Scriptable Objects/QuestISO")]
public class QuestISO : ScriptableObject, IInformationData
{
    [Header("Quest")]
    [SerializeField] private LocalizedString localizedQuestTitle;
    /// <summary>
    /// This field is replaced by the localized title whenever the handler runs, so a value typed in
    /// the inspector does not last once the quest has been subscribed.
    /// </summary>
    public string QuestTitle;

    [SerializeField] private LocalizedString localizedQuestDescription;
    [TextArea]
    public string QuestDescription;

    [Header("Info")]
    [SerializeField] private LocalizedString localizedInfoTitle;
    public string QuestInfoTitle;

    [SerializeField] private LocalizedString localizedInfoDescription;
    [TextArea]
    public string QuestInfoDescription;

    [Header("State")]
    public int QuestReward;
    /// <summary>
    /// Kept in the asset, so the state carries over from scene to scene; MissionResetTool clears
    /// it.
    /// </summary>
    public bool isActive;
    /// <summary>
    /// QuestGiver skips a quest once this is set, and QuestManager.RemoveQuest sets it.
    /// </summary>
    public bool isCompleted;

    public string InfoTitle => QuestInfoTitle;

    public string InfoDescription => QuestInfoDescription;

    public string Title => QuestTitle;

    public string Description => QuestDescription;

    public int Reward => QuestReward;

    /// <summary>
    /// Each handler copies the new text of its LocalizedString into the matching public field, and
    /// it runs again on every locale change while it stays subscribed.
    /// </summary>
    public void SubscribeLocolizedChange()
    {
        localizedQuestTitle.StringChanged += ChangeQuestTitleLanguage;
        localizedQuestDescription.StringChanged += ChangeQuestDescriptionLanguage;
        localizedInfoTitle.StringChanged += ChangeInfoTitleLanguage;
        localizedInfoDescription.StringChanged += ChangeInfoDescriptionLanguage;
    }
    /// <summary>
    /// After this the fields keep the language they last received, until the next subscribe.
    /// </summary>
    public void UnsubscribeLocalizedChange()
    {
        localizedQuestTitle.StringChanged -= ChangeQuestTitleLanguage;
        localizedQuestDescription.StringChanged -= ChangeQuestDescriptionLanguage;
        localizedInfoTitle.StringChanged -= ChangeInfoTitleLanguage;
        localizedInfoDescription.StringChanged -= ChangeInfoDescriptionLanguage;
    }
    private void ChangeQuestTitleLanguage(string value)
    {
        QuestTitle = value;
    }

    private void ChangeQuestDescriptionLanguage(string value)
    {
        QuestDescription = value;
    }

    private void ChangeInfoTitleLanguage(string value)
    {
        QuestInfoTitle = value;
    }

    private void ChangeInfoDescriptionLanguage(string value)
    {
        QuestInfoDescription = value;
    }
}
