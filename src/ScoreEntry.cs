using TMPro;
using UnityEngine;

/// <summary>
/// Fills one leaderboard row. Any text field left unassigned in the Inspector is skipped, not
/// filled.
/// </summary>
public class ScoreEntry : MonoBehaviour
{
    // Inspector'da bağlamak için public referanslar
    public TextMeshProUGUI rankText;      // Sıra sayısı text
    public TextMeshProUGUI usernameText;  // İsim text
    public TextMeshProUGUI timeText;      // Zaman text
    public TextMeshProUGUI wrongText;      // Yanlış sayısı text

    // Dışarıdan verileri set etmek için method
    public void SetValues(int rank, string username, float time,int WrongCount)
    {
        if (rankText != null)
            rankText.text = rank.ToString();

        if (usernameText != null)
            usernameText.text = username;

        // Two decimals plus an "s", so 12.345 shows as "12.35s". The decimal separator follows the
        // current culture.
        if (timeText != null)
            timeText.text = $"{time:F2}s"; // Örn: 12.34s

        if (wrongText != null)
            wrongText.text = $"{WrongCount}";
    }
}
