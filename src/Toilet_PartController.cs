/*
 * Completes a toilet repair quest when the rotator tab changes state after
 * SetDoneEverything(true). It then sets the tab back to base mode, marks the quest inactive and
 * completed, moves it from the quest list to info, locks the cursor, spawns a five-point score
 * effect here and invokes OnMissionDone, once only. It listens to the tab's event only while
 * enabled. isRemoval tells each part which way to move, and SetRemovelMode also lets the listed
 * parts award points again.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;

public class Toilet_PartController : MonoBehaviour
{
    public bool isDoneEverything;
    [SerializeField] private QuestISO myQuest;
    [SerializeField] private RotatorTab rotatorTab;
    [SerializeField] private Toilet_PartInteractable[] parts;
    
    
    
    [SerializeField] private Toilet_PartInteractable[] CanGiveSecondPoints; 

    public bool isRemoval = true;

    public Camera targetCam;

    [SerializeField] private UnityEvent OnMissionDone;

    private bool oneTime = true;
    
    
    void OnEnable()
    {
        rotatorTab.OnTabStateChanged += RotatorTab_OnTabStateChanged;
        // Without an assigned camera the main camera is used, both here and by the parts' score
        // effects.
        if (targetCam == null)
        {
            targetCam = Camera.main;
        }
    }

    void OnDisable()
    {
        rotatorTab.OnTabStateChanged -= RotatorTab_OnTabStateChanged;
    }

    private void RotatorTab_OnTabStateChanged(object sender, bool e)
    {
        if (isDoneEverything)
        {
            // oneTime keeps later tab changes from completing the quest a second time.
            if (oneTime)
            {
                Debug.Log("Toilet Part Controller: Herşey bitti, tab durumu değişti: " + e);
                rotatorTab.switch_Mode = RotatorMode.BaseMode;
                
                oneTime = false;
                myQuest.isActive = false;
                myQuest.isCompleted = true;
                
                Cursor.lockState = CursorLockMode.Locked;
                
                QuestManager.Instance.RemoveQuest(myQuest);
                QuestManager.Instance.AddInfo(myQuest);
                
                FloatingScoreManager.Instance.SpawnScoreEffect(transform.position, 5,  targetCam);
                
                OnMissionDone?.Invoke();
            }
        }
    }

    /// <summary>
    /// Only parts in CanGiveSecondPoints get their point flag back; other parts that have already
    /// scored stay spent.
    /// </summary>
    public void SetRemovelMode(bool mode)
    {
        isRemoval = mode;
        
        foreach (var item in CanGiveSecondPoints)
        {
            item.CanGivePoint = true;
        }
    }

    public void SetDoneEverything(bool done)
    {
        isDoneEverything = done;
    }
}
