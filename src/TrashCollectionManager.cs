/*
 * Tracks a trash-sorting task: trash pieces register on enable and bins at Start, picking up a
 * piece raises its type's carried count, and a bin delivery moves the whole carried count to
 * delivered. After each change the path controller is pointed at the next goal, either a bin for
 * carried trash or the first trash left. When every type's delivered amount reaches its required
 * amount, the quest moves to info and the quest giver hands out the next quest.
 */
using System;
using System.Collections.Generic;
using Invector.vCharacterController;
using UnityEngine;
using UnityEngine.UI;

public class TrashCollectionManager : MonoBehaviour
{                                                                                                                     
    [SerializeField] private QuestISO myQuest;
    public static TrashCollectionManager Instance;
    [SerializeField] private TrashCollectionData[] TrashCollectionDatas;
    private List<TrashInteractable> TrashesInScene = new List<TrashInteractable>();
    private List<TrashBinInteractable> TrashBinsInScene = new List<TrashBinInteractable>();

    void Awake()
    {
        // A later duplicate destroys only its own component and leaves the first as Instance.
        if (Instance != null && Instance != this)
        {
            Destroy(this);
            return;
        }
        
        Instance = this;
    }

    /// <summary>
    /// True when no entry is short of its required amount, so an empty data array or requirements
    /// of 0 count as done.
    /// </summary>
    private bool IsAllTrashDelivered()
    {
        foreach (var trashData in TrashCollectionDatas)
        {
            if (trashData.DeliveredTrashAmount < trashData.RequiredTrashAmount)
            {
                return false; 
            }
        }
        return true; 
    }
    
    private bool IsAnyTrashInScene()
    {
        return TrashesInScene.Count > 0;
    }

    /// <summary>
    /// Only the first data entry of the matching type is counted; a type with no entry is logged
    /// and dropped.
    /// </summary>
    public void CollectThisTrash(TrashInteractable trash)
    {
        foreach (var trashData in TrashCollectionDatas)
        {
            if (trashData.TrashType == trash.TrashType)
            {
                trashData.CollectedTrashAmount++;
                Debug.Log($"Collected {trashData.TrashType}. Total Collected: {trashData.CollectedTrashAmount}");
                return;
            }
        }
        Debug.LogWarning($"Trash type {trash.TrashType} not recognized.");
    }
    
    public bool CanIDeliver(TrashBinInteractable trashBin)
    {
        foreach (var trashData in TrashCollectionDatas)
        {
            if (trashData.TrashType == trashBin.trashType)
            {
                // The first entry for the bin's type decides; a type with no entry returns false.
                return trashData.CollectedTrashAmount > 0;
            }
        }
        return false;
    }

    public void DeliverTrash(TrashBinInteractable TrashBin)
    {
        foreach (var trashData in TrashCollectionDatas)
        {
            if (trashData.TrashType == TrashBin.trashType)
            {
                // The whole carried count is delivered at once: with 3 carried, 2 delivered and 5
                // required, delivered becomes 5 and carried 0, and the check below ends the quest
                // if every other type is met too.
                int amountToDeliver = trashData.CollectedTrashAmount;
                
                if (amountToDeliver > 0)
                {
                    trashData.DeliveredTrashAmount += amountToDeliver;
                    RecycleUISetter.Instance.SetData(trashData.TrashType, amountToDeliver);
                    trashData.CollectedTrashAmount -= amountToDeliver;
                    Debug.Log($"Delivered {amountToDeliver} of {trashData.TrashType}. Total Delivered: {trashData.DeliveredTrashAmount}");
                }
                else
                {
                    Debug.Log($"No {trashData.TrashType} to deliver or already fulfilled.");
                }

                if (IsAllTrashDelivered())
                {
                    Debug.Log("All trash types have been delivered! Mini-game complete.");
                    EndQuest();
                    return;
                }

                // If more remains to do, the path moves on to the next bin with carried trash, or
                // to the trash still left.
                SetTrashBinTarget();
                
                return;
            }
        }
    }

    

    /// <summary>
    /// Each newly registered piece becomes the path target, so the last one enabled is pointed at
    /// first.
    /// </summary>
    public void RegisterTrash(TrashInteractable trash)
    {
        TrashesInScene.Add(trash);
        PathController.Instance.SetNewTarget(trash.transform);
    }

    public void RegisterTrashBin(TrashBinInteractable trashBin)
    {
        TrashBinsInScene.Add(trashBin);
    }

    public void UnregisterTrash(TrashInteractable trash)
    {
        // Only a listed piece is removed and destroyed; the path is retargeted either way, to the
        // first remaining piece or, with none left, through SetTrashBinTarget.
        if (TrashesInScene.Contains(trash))
        {
            TrashesInScene.Remove(trash);
            Destroy(trash.gameObject);
        }

        if (IsAnyTrashInScene())
        {
            PathController.Instance.SetNewTarget(TrashesInScene[0].transform);
        }
        else
        {
            SetTrashBinTarget();
        }
    }
    
    /// <summary>
    /// Points to the first bin for the first type in data order that has trash carried; with none
    /// carried it points to the first trash left, and the path closes when none is left.
    /// </summary>
    public void SetTrashBinTarget()
    {
        foreach (var trashData in TrashCollectionDatas)
        {
            if (trashData.CollectedTrashAmount > 0)
            {
                foreach (var trashBin in TrashBinsInScene)
                {
                    if (trashBin.trashType == trashData.TrashType)
                    {
                        PathController.Instance.SetNewTarget(trashBin.transform);
                        return;
                    }
                }
            }
        }
        if (IsAnyTrashInScene())
            PathController.Instance.SetNewTarget(TrashesInScene[0].transform);
        else
            PathController.Instance.ClosePath();
    }

    /// <summary>
    /// Adds the quest to info, removes it, then asks the shared quest giver for the next quest.
    /// </summary>
    public void EndQuest()
    {
        QuestManager.Instance.AddInfo(myQuest);
        
        QuestManager.Instance.RemoveQuest(myQuest);
        
        QuestGiver.Instance.GiveQuest();
    }
}
