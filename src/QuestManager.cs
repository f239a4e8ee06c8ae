using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene singleton that shows one panel per active quest, even when it is given twice, and one
/// entry per info, both from the QuestCanvasUIHolder prefab.
/// </summary>
public class QuestManager : MonoBehaviour
{
    public static QuestManager Instance { get; private set; }

    [Header("Panels")]
    [SerializeField] private QuestCanvasUIHolder QuestPanelPrefab;
    [SerializeField] private Transform QuestArea;
    [SerializeField] private Transform InfoArea;

    private Dictionary<QuestISO, QuestCanvasUIHolder> activeQuests = new Dictionary<QuestISO, QuestCanvasUIHolder>();

    private void Awake()
    {
        // The last instance to wake replaces any earlier one, so each scene uses its own panels.
        Instance = this;
    }

    public void AddQuest(QuestISO quest)
    {
        quest.isActive = true;
        if (activeQuests.ContainsKey(quest))
            return;

        QuestCanvasUIHolder panel = Instantiate(QuestPanelPrefab, QuestArea);
        // Subscribing fills the texts in the current language; they are read before unsubscribing.
        quest.SubscribeLocolizedChange();
        panel.IntializeQuest(quest.Title, quest.Description);
        quest.UnsubscribeLocalizedChange();

        activeQuests[quest] = panel;
    }

    /// <summary>
    /// A quest that was never shown, e.g. one activated by MissionResetTool, is only marked
    /// completed.
    /// </summary>
    public void RemoveQuest(QuestISO quest)
    {
        quest.isActive = false;
        quest.isCompleted = true;

        if (activeQuests.TryGetValue(quest, out QuestCanvasUIHolder panel))
        {
            // The panel plays its destroy animation, which removes the object at its end.
            panel.DestroyQuest();
            activeQuests.Remove(quest);
        }
    }

    /// <summary>
    /// Info entries are never removed; a wrong answer adds its info again on every miss.
    /// </summary>
    public void AddInfo(QuestISO info)
    {
        QuestCanvasUIHolder panel = Instantiate(QuestPanelPrefab, InfoArea);
        info.SubscribeLocolizedChange();
        panel.IntializeInfo(info.InfoTitle, info.InfoDescription);
        info.UnsubscribeLocalizedChange();
    }
}
