/*
 * Tracks the animals of a find-the-animals mission. Each animal registers itself, and CheckMission
 * either guides the path to the next unfound one or, once all are found, completes the quest and
 * asks QuestGiver for the next.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class AnimalMissionController : MonoBehaviour
{
    [SerializeField] private QuestISO myQuest;
    public static AnimalMissionController instance;
    [SerializeField] UnityEvent onMissionComplete;
    [SerializeField] List<AnimalInteractable> animalMissions;
    public InfoCanvasController infoCanvasController;
    public ScreenAnimation ScreenAnimation;
    private void Awake()
    {
        // Only the first instance is kept; any later one destroys its whole GameObject.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void Register(AnimalInteractable questObject)
    {
      if (!animalMissions.Contains(questObject) == true)
        {
            animalMissions.Add(questObject);
        }
    }

    public void CheckMission()
    {
        if (animalMissions.Count == 0)
        {
            return;
        }

        // List order decides the target. With animals A, B and C and only A found, the path goes
        // to B.
        foreach (AnimalInteractable item in animalMissions)
        {
            if (item.isFinded == true)
            {
                continue;
            }

            PathController.Instance.SetNewTarget(item.transform);
            return;

        }
            onMissionComplete.Invoke();
            QuestManager.Instance.RemoveQuest(myQuest);
            QuestGiver.Instance.GiveQuest();
        
    }


}
