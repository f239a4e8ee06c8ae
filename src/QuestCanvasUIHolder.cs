/*
 * Fills a panel's header and description texts and removes the panel in two steps: DestroyQuest
 * fires the animator's "Destroy" trigger, and DestroyQuestObject destroys the game object.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;



public class QuestCanvasUIHolder : MonoBehaviour
{
    public TextMeshProUGUI QuestHeader;
    public TextMeshProUGUI QuestDescription;
    public GameObject Tips;
    public Animator Animator;
    public void IntializeQuest(string QuestHeader, string QuestDescription)
    {
        this.QuestHeader.text = QuestHeader;
        this.QuestDescription.text = QuestDescription;
        // Tips is optional; only the quest variant shows it, not IntializeInfo.
        if (Tips != null)
        {
            Tips.SetActive(true);
        }

    }

    public void IntializeInfo(string InfoHeader, string InfoDescription)
    {
        QuestHeader.text = InfoHeader;
        QuestDescription.text = InfoDescription;

    }

    public void DestroyQuest()
    {
        Animator.SetTrigger("Destroy");
    }

    public void DestroyQuestObject()
    {
        Destroy(gameObject);
    }
}
