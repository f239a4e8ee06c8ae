/*
 * Coordinates the forest fire mission. Fires register themselves and become path targets. After
 * each fire is put out, CheckMission either guides the player to the next open fire or closes out
 * the quest.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;

public class ForestFireMissionController : MonoBehaviour
{
     public static ForestFireMissionController Instance;
    public Transform AnimalSafePoint;

    [Header("Mission")]
    [SerializeField] private List<FireQuestObjectController> MyObjects = new List<FireQuestObjectController>();
    [SerializeField] UnityEvent onMissionComplate;

    [SerializeField] private QuestISO myQuest;
    private void Awake()
    {
        // Assigned without a check, so the fires see whichever controller woke last.
        Instance = this;
    }

    public void Register(FireQuestObjectController registered)
    {
        if (!MyObjects.Contains(registered))
        {
            MyObjects.Add(registered);

        }
        // The target is set on every registration, so the fire registered last is pointed at until
        // CheckMission runs.
        PathController.Instance.SetNewTarget(registered.transform);
    }

    public void CheckMission()
    {
        foreach (var item in MyObjects)
        {
            if (item.OnInteracted != true)
            {
                PathController.Instance.SetNewTarget(item.transform);
                return;
            }
        }
        // Reached only when every registered fire has been interacted with, and also when the list
        // is empty.
        onMissionComplate?.Invoke();
        QuestManager.Instance.RemoveQuest(myQuest);
        QuestManager.Instance.AddInfo(myQuest);
        QuestGiver.Instance.GiveQuest();
        PathController.Instance.ClosePath();
    }
}
