/*
 * Keeps one global instance that owns the player score. The score is loaded from PlayerPrefs on
 * startup, and every change is saved and shown through FloatingScoreManager.
 */
using System.Collections;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public const string ScoreSaveKey = "ScoreKey";

    public Transform Player;

    public VirtualJoystick MovementJoystick;
    public VirtualJoystick CameraJoystick;
    public static GameManager Instance { get; private set; }
    public bool isCurrentSystemisMobile;
    public int Score { get; private set; } = 0;

    private void Awake()
    {
        if (Instance == null)
            Instance = this;
        else
        {
            Destroy(this);
            DontDestroyOnLoad(gameObject);
        }

        if (PlayerPrefs.HasKey(ScoreSaveKey))
        {
            Score = PlayerPrefs.GetInt(ScoreSaveKey);
            StartCoroutine(LayzScoreUpdate());
        }
        else
        {
            PlayerPrefs.SetInt(ScoreSaveKey, 0);
            Score = 0;
        }
    }

    public System.Collections.IEnumerator LayzScoreUpdate()
    {
        // Waiting until the end of the frame lets other objects run Awake and Start before
        // FloatingScoreManager.Instance is read.
        yield return new WaitForEndOfFrame();
        FloatingScoreManager.Instance.UpdateScoreText(Score.ToString());
    }

    public void AddScore(int amount)
    {
        Score += amount;
        // The score is saved on every call, so the stored value keeps up with the display; a
        // negative amount lowers it with no floor.
        PlayerPrefs.SetInt(ScoreSaveKey, Score);
        FloatingScoreManager.Instance.UpdateScoreText(Score.ToString());
    }
}
