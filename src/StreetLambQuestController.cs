/*
 * Runs the street lamp quest. It sets night on enable, takes the list of over-bright lamps from
 * LightSetter, and points the path at the nearest one. After each fix, CheckQuest retargets the
 * path and scans every serialized lamp. When none is still bright, it retires the quest, asks for
 * the next one, turns mission mode off and deactivates this object.
 */
using System.Collections.Generic;
using UnityEngine;

public class StreetLambQuestController : MonoBehaviour
{
    [SerializeField] private List<LightProbInteractable> lightProbInteractables;
    [SerializeField] private QuestISO myQuest;
    private List<LightProbInteractable> activatedLightProbInteractables = new List<LightProbInteractable>();

    public static StreetLambQuestController Instance {  get; private set; }  

    Transform player;
    Transform closest;

    private void Awake()
    {
        Instance = this;    
    }

    private void OnEnable()
    {
        // Night makes the lamps switch their lights on through their day and night handlers.
        WorldController.Instance.ChangeState(WorldController.DayState.Night);
    }

    public void Initialize(List<LightProbInteractable> activated)
    {
        // Keeps the caller's list object itself, so removals here also change that list.
        activatedLightProbInteractables = activated;
        player = GameManager.Instance.Player;

        PathController.Instance.SetNewTarget(FindClosestlightProbInteractable());
    }

    public void RemoveBright(LightProbInteractable bright) 
    { 
        activatedLightProbInteractables.Remove(bright);
    }

    /// <summary>
    /// Lamps farther than 10000 units are ignored; with none left, null is returned.
    /// </summary>
    Transform FindClosestlightProbInteractable()
    {
        float closestDistance = 10000;
        closest = null;

        foreach (LightProbInteractable lamp in activatedLightProbInteractables)
        {
            // Distance is measured from the player's position at search time.
            var distance = Vector3.Distance(player.position, lamp.gameObject.transform.position);

            if (distance < closestDistance)
            {
                closest = lamp.gameObject.transform;
                closestDistance = distance;
            }
        }

        return closest;
    }

    public void CheckQuest()
    {
        if(myQuest == null)
        {
            return;
        }

        // Once no lamp is left, this passes null to the path.
        PathController.Instance.SetNewTarget(FindClosestlightProbInteractable());

        if (myQuest.isActive && !myQuest.isCompleted)
        {
            // Completion checks the serialized lamp list, not the activated list.
            foreach (var lamp in lightProbInteractables)
            {
                if (lamp.isThisBright)
                {
                    return;
                }
            }

            QuestManager.Instance.RemoveQuest(myQuest);
            QuestManager.Instance.AddInfo(myQuest);
            QuestGiver.Instance.GiveQuest();
            OnQuestEnd();
        }
    }

    void OnQuestEnd()
    {
        // Deactivating fires OnEnable again if the object is later re-enabled, which sets night
        // once more.
        gameObject.SetActive(false);
        PathController.Instance.SetMissionMode(false);
    }
}
