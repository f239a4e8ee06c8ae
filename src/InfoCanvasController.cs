using UnityEngine;

/// <summary>
/// Shows the info card of a found animal; only the last card it created can be removed.
/// </summary>
public class InfoCanvasController : MonoBehaviour
{
    [SerializeField] private QuestCanvasUIHolder InfoPanelPrefab;
    [SerializeField] private Transform InfoArea;

    private QuestCanvasUIHolder lastInfo;

    public void CreateInfo(AnimalInfoISO animalInfo)
    {
        lastInfo = Instantiate(InfoPanelPrefab, InfoArea);
        // Subscribing fills the animal's texts in the current language; they are read before
        // unsubscribing.
        animalInfo.SubscribeLocolizedChange();
        lastInfo.IntializeInfo(animalInfo.InfoTitle, animalInfo.InfoDescription);
        animalInfo.UnsubscribeLocalizedChange();
    }

    /// <summary>
    /// Does nothing before the first card; the card is removed at once, without an animation.
    /// </summary>
    public void RemoveLastQuest()
    {
        if (lastInfo != null)
        {
            lastInfo.DestroyQuestObject();
        }
    }
}
