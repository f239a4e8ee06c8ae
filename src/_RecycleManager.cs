/*
 * Tracks every recyclable item and, once none is still interactable, completes the recycling quest
 * and requests the next one. It then fires onComplate, locks the cursor and, when mobile controls
 * are on, shows the mobile buttons again. Items call CheckAllObjects after each one finishes its
 * move into a bin.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class _RecycleManager : MonoBehaviour
{
    public List<RecycleableObjectInteraction> RecycleableObjects;
    public static _RecycleManager Instance;

    [SerializeField] QuestISO myquest;
    [SerializeField] UnityEvent onComplate;
    //mobile
    [SerializeField] GameObject MobileButtons;
    bool isInMobile;
    private void Awake()
    {
        Instance = this;
        // Mobile mode is read once from the "UsingMobileControls" PlayerPrefs key: 1 means on, and
        // a missing key counts as off.
        isInMobile = PlayerPrefs.GetInt("UsingMobileControls", 0) == 1;
    }
    public void CheckAllObjects()
    {
        // Any item that is still interactable stops the check; an empty list completes the quest
        // at once.
        foreach (RecycleableObjectInteraction item in RecycleableObjects)
        {
            if (item.Interactable)
                return; // Eğer hala kullanılabilir bir nesne varsa, işlem yapma
        }


        QuestManager.Instance.AddInfo(myquest);
        QuestManager.Instance.RemoveQuest(myquest);
        QuestGiver.Instance.GiveQuest();
        onComplate?.Invoke();
        Cursor.lockState = CursorLockMode.Locked; // İmleci kilitle
        if (isInMobile && MobileButtons != null)
        {
            MobileButtons.SetActive(true); // Mobil kontroller aktif et
        }


    }
}
