using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Checks an answer to the bath question; a wrong answer counts a miss each time, and a right
/// answer rewards and moves on only once.
/// </summary>
public class Bath_QuestController : MonoBehaviour
{
    [SerializeField] private QuestGiver questGiver;

    [SerializeField] private QuestISO quest;
    [SerializeField] private QuestISO WrongAnswer;

    RectTransform canvasRectTransform;
    
    public UnityEvent OnQuestTrue;

    private bool OneTime = true;

    void Start()
    {
        canvasRectTransform = GetComponent<RectTransform>();
    }

    /// <summary>
    /// A wrong answer counts a miss on every call, and the wrong-answer info is shown again each
    /// time.
    /// </summary>
    public void IsQuestDone(IsAnswerTrue answer)
    {
        if (!answer.isTrue)
        {
            if (NickNameHolder.Instance != null)
            {
                NickNameHolder.Instance.IncraseTotalWrongCount(1);
            }
            QuestManager.Instance.AddInfo(WrongAnswer);
        }
        
        if (answer.isTrue)
        {
            // OneTime keeps a repeated right answer from adding score again or starting another
            // coroutine, which loads the scene.
            if (OneTime)
            {
                OneTime = false;

                FloatingScoreManager.Instance.SpawnScoreEffectFromCanvas(canvasRectTransform.anchoredPosition, 10);
                
                Cursor.lockState = CursorLockMode.Locked;
                StartCoroutine(Invoker());
            }
        }
    }

    /// <summary>
    /// Waits two seconds, then fires the event, swaps the finished quest for the next one from the
    /// quest giver and loads the energy scene.
    /// </summary>
    System.Collections.IEnumerator Invoker()
    {
        yield return new WaitForSeconds(2f);
        OnQuestTrue?.Invoke();
        // The quest is removed before its info is added, so the completed quest stays visible only
        // as info.
        QuestManager.Instance.RemoveQuest(quest);
        QuestManager.Instance.AddInfo(quest);
        questGiver.GiveQuest();
        SceneLoadManager.Instance.LoadScene("EnergyScene");
    }
}
