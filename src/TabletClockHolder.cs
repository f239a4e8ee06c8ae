/*
 * Settable clock on a tablet: hour and minute are stepped up or down separately, each wrapping
 * within its own range without carrying into the other, and every change redraws "HH:mm".
 */
using TMPro;
using UnityEngine;

public class TabletClockHolder : MonoBehaviour
{
    public int hour = 22;
    public int minute = 30;

    public TextMeshProUGUI clockText;
    private void Start()
    {
        UpdateClockText();
    }
    public void IncreaseHour()
    {
        hour = (hour + 1) % 24;
        UpdateClockText();
    }

    public void IncreaseMinute()
    {
        // 59 wraps to 0 without changing the hour.
        minute = (minute + 1) % 60;
        UpdateClockText();
    }

    public void DecreaseHour()
    {
        // Adding 24 before the modulo keeps the result non-negative: 0 - 1 becomes 23, not -1.
        hour = (hour - 1 + 24) % 24;
        UpdateClockText();
    }

    public void DecreaseMinute()
    {
        minute = (minute - 1 + 60) % 60;
        UpdateClockText();
    }

    private void UpdateClockText()
    {
        clockText.text = $"{hour:00}:{minute:00}";
    }
}
