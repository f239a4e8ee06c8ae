/*
 * Records whether the correct mode was chosen. When a start button calls ControllEverything, it
 * completes the dishwasher quest only if every controller in OtherControllers reports true, then
 * gives 20 points, logs the quest, locks the cursor and hands out the next quest.
 */
using UnityEngine;
using UnityEngine.Events;

public class DishwasherInteractableController : MonoBehaviour
{
    public QuestGiver QuestGiver;
    public bool IsEverytingTrue;
    [SerializeField] Camera _camera;
    public void CheckButton(DishwasherButtonInteractable button)
    {
        // Nothing here resets the flag, so one correct press keeps it true.
        if(button.IsTrueMod)
            IsEverytingTrue = true;
    }

    [SerializeField] QuestISO myQuest;

    public bool GetIsEverytingTrue()
    {
        return IsEverytingTrue;
    }
    [SerializeField] DishwasherInteractableController[] OtherControllers; 
    public UnityEvent UnityEvent;
    public void ControllEverything()
    {
        // An empty OtherControllers array passes this check at once.
        foreach (var item in OtherControllers)
        {
            if(item.IsEverytingTrue == false)
                return; 
        }
        myQuest.isActive = false;   
        myQuest.isCompleted = true;

        if (_camera == null)
        {
            _camera = Camera.main;
        }

        FloatingScoreManager.Instance.SpawnScoreEffect(this.transform.position, 20, _camera);  
        QuestManager.Instance.RemoveQuest(myQuest);
        QuestManager.Instance.AddInfo(myQuest);

        UnityEvent?.Invoke();


        Cursor.lockState = CursorLockMode.Locked;
        QuestGiver.GiveQuest();


        Debug.Log("All controllers are true, proceeding with the action."); return;
    }
}
