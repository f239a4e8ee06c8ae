/*
 * Marks a screw slot as taken; ScrewController sets and checks isFull.
 */
using UnityEngine;

public class ScrewPlaceHolder : MonoBehaviour
{
    public bool isFull = false;
}
