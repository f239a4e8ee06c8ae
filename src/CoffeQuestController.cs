/*
 * Checks a closing-time puzzle on a tablet. When both clock holders show exactly the configured
 * opening and closing times, it disables the confirm button and starts the light shutdown. After
 * the lights finish, it hands control back to the player and advances the quest chain.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoffeQuestController : MonoBehaviour
{
    [Header("Tablet Clock Holders / Quest")]
    [SerializeField] TabletClockHolder ClosingTime;
    [SerializeField] TabletClockHolder OpeningTime;
    [SerializeField] QuestISO quest;
    [Header("Quest Time Settings")] [SerializeField] private int OpeningHour = 8;
    [SerializeField] private int OpeningMinute = 0;
    [Space] [SerializeField] private int ClosingHour = 22;
    [SerializeField] private int ClosingMinute;
    [Space]
    [SerializeField] GameObject Player;
    [SerializeField] GameObject PlayGround;
    [SerializeField] LightCloseableAnimation animator;
    [SerializeField] Button ConfirmButton;
    public void CheckQuest()
    {
       // All four values must match exactly; with the defaults the tablet must read 08:00 and
       // 22:00.
       if( OpeningTime.hour == OpeningHour && OpeningTime.minute == OpeningMinute && ClosingTime.hour == ClosingHour && ClosingTime.minute == ClosingMinute)
        {
            ConfirmButton.interactable = false;
            animator.CloseLights();
            // The wait is the sum of the light groups' delays plus half a second, so CloseQuest
            // runs after the last group has turned off.
            Invoke(nameof(CloseQuest), animator.ReturnTotalSeconds() + 0.5f);

        }
    }
    /// <summary>
    /// Switches the world to Day, swaps the puzzle view for the player, moves the quest from active
    /// to info, requests the next quest and relocks the cursor.
    /// </summary>
    void CloseQuest()
    {
        WorldController.Instance.ChangeState(WorldController.DayState.Day);
        Player.SetActive(true); PlayGround.SetActive(false);
        QuestManager.Instance.RemoveQuest(quest);
        QuestManager.Instance.AddInfo(quest);
        QuestGiver.Instance.GiveQuest();
        Cursor.lockState = CursorLockMode.Locked; // İmleci kilitle

    }
}
