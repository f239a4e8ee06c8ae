/*
 * Finishes the kitchen repair quest. Once every screw reports placed, or the faucet swap reports
 * done, it waits waitTime seconds. It then shows the character, hides the kitchen, locks the
 * cursor and hands out the next quest.
 */
using UnityEngine;
using System.Collections;

public class ScrewPlacementController : MonoBehaviour
{
    public QuestGiver QuestGiver;
    public QuestISO questISO;

    public ScrewController[] screws;
    public KitchenInteractable kitchenInteractable;
    public GameObject character;
    public GameObject kitchen;

    public float waitTime = 185f;
    public void IDONE()
    {
        // Each screw calls this after placing. It returns until all screws are placed, and with an
        // empty array it completes on the first call.
        foreach (var item in screws)
        {
            if (item.isPlaced != true)
            {
                return;
            }
        }
        kitchenInteractable.InteractAction(null);
        StartCoroutine(waitUntil(waitTime));
    }

    public void QuestDone()
    {
       StartCoroutine(waitUntil(waitTime));
    }
    
    private IEnumerator waitUntil(float time)
    {
        yield return new WaitForSeconds(time);
        character.SetActive(true);
        kitchen.SetActive(false);
        QuestManager.Instance.RemoveQuest(questISO);
        QuestManager.Instance.AddInfo(questISO);
        Cursor.lockState = CursorLockMode.Locked;
        this.QuestGiver.GiveQuest();
    }

}
