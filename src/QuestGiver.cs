using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds a scene's quests in order and hands out the first one not yet completed.
/// </summary>
public class QuestGiver : MonoBehaviour
{
    public static QuestGiver Instance { get; private set; }

    [SerializeField] private List<QuestISO> Quests = new List<QuestISO>();

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// With every quest completed nothing is given.
    /// </summary>
    public void GiveQuest()
    {
        foreach (QuestISO quest in Quests)
        {
            if (!quest.isCompleted)
            {
                QuestManager.Instance.AddQuest(quest);
                return;
            }
        }
    }
}
