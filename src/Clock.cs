/*
 * Runs an in-game clock that starts at the inspector hour and minute and advances one minute every
 * minuteInterval seconds of game time. Minutes carry into hours, 23:59 wraps to 00:00, and the
 * time is written as "HH:mm" to a TextMeshPro label.
 */
using UnityEngine;
using TMPro;

public class Clock : MonoBehaviour
{
    [Header("Başlangıç Saati")]
    [Range(0, 23)]
    public int startHour;
    [Range(0, 59)]
    public int startMinute = 0;

    public TextMeshProUGUI clockText;

    public float minuteInterval = 1f;

    private int hour;
    private int minute;
    private float timer;

    void Start()
    {
        hour = startHour;
        minute = startMinute;
        UpdateClockText();
    }

    void Update()
    {
        timer += Time.deltaTime;
        if (timer >= minuteInterval)
        {
            // Resetting to zero drops any overshoot past minuteInterval, and at most one minute is
            // added per frame.
            timer = 0f;
            IncreaseMinute();
            UpdateClockText();
        }
    }

    public void IncreaseHour()
    {
        hour = (hour + 1) % 24;
        UpdateClockText();
    } 
    public void IncreaseMinute()
    {
        minute++;
        // At minute 60 the minute resets and IncreaseHour both advances and redraws; for example
        // 23:59 becomes 00:00.
        if (minute >= 60)
        {
            minute = 0;
            IncreaseHour();
        }
        else
        {
            UpdateClockText();
        }
    }

    /// <summary>
    /// Out-of-range values are clamped, not wrapped: SetTime(25, 70) shows 23:59.
    /// </summary>
    public void SetTime(int h, int m)
    {
        hour = Mathf.Clamp(h, 0, 23);
        minute = Mathf.Clamp(m, 0, 59);
        UpdateClockText();
    }

  

    private void UpdateClockText()
    {
        if (clockText != null)
        {
            clockText.text = string.Format("{0:00}:{1:00}", hour, minute);
        }
    }
}
