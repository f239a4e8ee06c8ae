/*
 * Counts for one trash type: carried, delivered, and the delivered total required.
 */
using System;
using UnityEngine;

[Serializable]
public class TrashCollectionData
{
    public TrashType TrashType;

    [Space]
    public int CollectedTrashAmount = 0;
    public int DeliveredTrashAmount = 0;
    public int RequiredTrashAmount;
}
