/*
 * Marks a bin with the RecycleableType that CheckBin compares against a dragged item's type.
 */
using UnityEngine;

public class RecycableBin : MonoBehaviour
{
    public RecycleableType Type;
}
