/*
 * Judges answers for the green energy quest and runs its completion steps. AmITrue fires
 * OnQuestTrue for a correct answer. For a wrong one, it adds to the wrong count when
 * NickNameHolder exists and records the WrongAnswer info. SetQuestDone retires the quest and asks
 * for the next one. SetAnimatorCloseAndWait waits, then turns the OpenOnQuestDone objects on and
 * the CloseOnQuestDone objects off.
 */
using UnityEngine;
using UnityEngine.Events;

public class QuestController_GreenEnergy : MonoBehaviour
{
    [SerializeField] private QuestISO myQuest;
    [SerializeField] private QuestISO WrongAnswer;
    [Space(20)]
    [SerializeField] private GameObject[] OpenOnQuestDone;
    [SerializeField] private GameObject[] CloseOnQuestDone;
    [SerializeField] private UnityEvent OnQuestTrue;

    public void AmITrue(IsAnswerTrue answer)
    {
        if (answer.isTrue)
        {
            OnQuestTrue?.Invoke();
        }
        else
        {
            // 🔹 Yanlış cevap sayısını artır
            if (NickNameHolder.Instance != null)
            {
                // Skipped without error when no NickNameHolder exists.
                NickNameHolder.Instance.IncraseTotalWrongCount(1);
            }

            // 🔹 Quest'i yanlış olarak ekle
            QuestManager.Instance.AddInfo(WrongAnswer);
        }
    }

    public void SetQuestDone()
    {
        // Removal comes before AddInfo, and GiveQuest runs last, once this quest is gone.
        QuestManager.Instance.RemoveQuest(myQuest);
        QuestManager.Instance.AddInfo(myQuest);
        QuestGiver.Instance.GiveQuest();
    }

    public void SetAnimatorCloseAndWait(float Delay)
    {
        StartCoroutine(Invoker(Delay));
    }

    System.Collections.IEnumerator Invoker(float delay)
    {
        // Scaled time, so a paused time scale holds the swap back.
        yield return new WaitForSeconds(delay);

        foreach (var openObject in OpenOnQuestDone)
        {
            openObject.SetActive(true);
        }

        foreach (var closeObject in CloseOnQuestDone)
        {
            closeObject.SetActive(false);
        }
    }
}
