using UnityEngine;

/// <summary>
/// The player's total play time in seconds; NickNameHolder adds to it every frame and
/// MissionResetTool sets it back to 0.
/// </summary>
[CreateAssetMenu(fileName = "TimeHolderISO", menuName = "Scriptable Objects/TimeHolderISO")]
public class TimeHolderISO : ScriptableObject
{
    public float Time;
}
