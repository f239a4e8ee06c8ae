/*
 * Holds a flag that QuestController_GreenEnergy.AmITrue reads to judge an answer.
 */
using UnityEngine;

public class IsAnswerTrue : MonoBehaviour
{
    public bool isTrue = false;
}
