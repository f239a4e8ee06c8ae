/*
 * Resets game progress held in quest objects, the saved score and a time holder, and can push a
 * set of quests to the quest manager for testing. ResetAll combines the quest reset, the score
 * reset and zeroing the time.
 */
using UnityEngine;

public class MissionResetTool : MonoBehaviour
{
    public QuestISO[] Quests;       // Reset edilecek görevler
    public QuestISO[] StartQuestTest;       // Test için başlatılacak görevler
    public TimeHolderISO  time;       // Reset edilecek Zaman
    // Görevleri sıfırlayan fonksiyon
    public void ResetQuests()
    {
        foreach (QuestISO quest in Quests)
        {
            if (quest != null)
            {
                quest.isCompleted = false;
                quest.isActive = false;
            }
        }

        // After clearing, only the first quest is left active, so progress starts again at the
        // beginning of the list.
        if (Quests.Length > 0)
        {
            Quests[0].isActive = true;
        }
    }
    public void ResetScore()
    {
        // Score is stored in PlayerPrefs under the key GameManager defines, so writing 0 resets it
        // across sessions.
        PlayerPrefs.SetInt(GameManager.ScoreSaveKey, 0); // Puanı sıfırla
    }
    public void ResetAll()
    {
        ResetQuests();
        ResetScore();
        time.Time = 0;
        Debug.Log("All missions and scores have been reset.");
    }
    public void StartTestQuests()
    {
        foreach (QuestISO quest in StartQuestTest)
        {
            if (quest != null)
            {
                // Null entries are skipped; each other quest is handed to the quest manager.
                QuestManager.Instance.AddQuest(quest);
                Debug.Log($"Quest {quest.name} has been activated for testing.");
            }
        }
    }
    /// <summary>
    /// Unlike ResetAll, this clears quests and score but neither activates the first quest nor
    /// resets the time.
    /// </summary>
    public void ForceRest()
    {
        foreach (QuestISO quest in Quests)
        {
            if (quest != null)
            {
                quest.isCompleted = false;
                quest.isActive = false;
            }
        }
        ResetScore();
    }
}
