/*
 * Shows WaterArea while the linked RotatorTab is open and hides it when it is closed, and decides
 * when the fruit-washing quest is done. ControllIsMissionDone succeeds only after the bowl has
 * scored and every fruit in Fruits is washed. It then raises OnMissionDone, logs the quest, locks
 * the cursor and gives the next quest.
 */
using UnityEngine;
using UnityEngine.Events;

public class WaterLeakController : MonoBehaviour
{
     [SerializeField] QuestGiver QuestGiver;

    [SerializeField] QuestISO myQuest;

   [SerializeField] RotatorTab rotatorTab; 
    [SerializeField] GameObject WaterArea;
    [SerializeField] Bowl bowl;

    [SerializeField] FruitInteractable[] Fruits;

    public UnityEvent OnMissionDone;

    private void OnEnable()
    {
        if (rotatorTab != null)
        {
            rotatorTab.OnTabStateChanged += HandleTabStateChanged;
        }
    }

    private void OnDisable()
    {
        if (rotatorTab != null)
        {
            rotatorTab.OnTabStateChanged -= HandleTabStateChanged;
        }
    }

    private void HandleTabStateChanged(object sender, bool isOpen)
    {
        if (isOpen)
        {
            WaterArea.SetActive(true);  
        }
        else
        {
            WaterArea.SetActive(false); 
        }
    }

    public bool ControllIsMissionDone()
    {
        if(bowl.OneTimeScore)
        {
            // With an empty Fruits array, the bowl score alone completes the mission.
            foreach (FruitInteractable fruit in Fruits)
            {
                if(!fruit.isWashed)
                    return false;
            }
            OnMissionDone?.Invoke();

            QuestManager.Instance.RemoveQuest(myQuest);
            QuestManager.Instance.AddInfo(myQuest);


           
            Cursor.lockState = CursorLockMode.Locked;
            QuestGiver.GiveQuest();         



            return true;
        }
        return false;
    }
}
