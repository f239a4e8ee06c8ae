/*
 * Tracks the registered computers and completes the quest when every one of them is in eco mode.
 * CheckMission points the path at the first computer, in registration order, that is still not
 * switched, and stops there. Otherwise it removes the quest, records its info, asks for the next
 * quest and fires OnMissionDone.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

public class ComputerMissionController : MonoBehaviour
{
    public static ComputerMissionController Instance;

    [SerializeField] private QuestISO myQuest;
    public List<ComputerController> computers = new List<ComputerController>();
    [SerializeField] private UnityEvent OnMissionDone;

    void Awake()
    {
        if (Instance == null) Instance = this;
        else Destroy(this);
    }

    public void Register(ComputerController computer)
    {
        computers.Add(computer);
    }

    public void CheckMission()
    {
        foreach (var comp in computers)
        {
            if (!comp.isEcoMode)
            {
                PathController.Instance.SetNewTarget(comp.transform);
                return;
            }
        }

        // An empty list also reaches this point and completes the quest.
        QuestManager.Instance.RemoveQuest(myQuest);
        QuestManager.Instance.AddInfo(myQuest);
        QuestGiver.Instance.GiveQuest();

        OnMissionDone?.Invoke();
    }
}
