using System;
using UnityEngine;

/// <summary>
/// Scene singleton for day and night: switches the sun and tells listeners whether it is day.
/// </summary>
public class WorldController : MonoBehaviour
{
    public enum DayState
    {
        Day,
        Night
    }

    public static WorldController Instance { get; private set; }

    [SerializeField] private Light Sun;

    /// <summary>
    /// Raised with true for day and false for night; street lamps light up on false.
    /// </summary>
    public event Action<bool> OnDayNightChange;

    private void Awake()
    {
        Instance = this;
    }

    public void ChangeState(DayState state)
    {
        bool isDay = state == DayState.Day;
        Sun.enabled = isDay;
        OnDayNightChange?.Invoke(isDay);
    }
}
