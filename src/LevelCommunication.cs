/*
 * An asset that stores the chosen level type, so any scene that references it can read or compare
 * it.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "LevelCommunication", menuName = "Scriptable Objects/LevelCommunication")]
public class LevelCommunication : ScriptableObject
{
    public LevelType ActiveLevelType;


    public bool IsThisLevelActiveType(LevelType levelType)
    {
        return ActiveLevelType == levelType;
    }
}
