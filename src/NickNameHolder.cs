using System.Collections.Generic;
using Firebase.Extensions;
using Firebase.Firestore;
using UnityEngine;

/// <summary>
/// Persistent singleton that keeps the logged-in nickname, the wrong answer count and the play
/// time, and writes the result to the player's Firestore document at the end of the game.
/// </summary>
public class NickNameHolder : MonoBehaviour
{
    public static NickNameHolder Instance { get; private set; }

    [SerializeField] private TimeHolderISO totalTime;

    public string NickName { get; private set; }

    /// <summary>
    /// Set once the finish write is done; EndGameScoreShower waits for it and clears it.
    /// </summary>
    public bool SettedScore { get; set; }

    private int totalWrongCount;

    /// <summary>
    /// The first holder survives scene changes; the copy in a reloaded main menu destroys itself,
    /// so the nickname is kept.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void Update()
    {
        totalTime.Time += Time.deltaTime;
    }

    public void SetNickName(string nickName)
    {
        NickName = nickName;
    }

    public void IncraseTotalWrongCount(int amount)
    {
        totalWrongCount += amount;
    }

    /// <summary>
    /// Updates only the time and wrong count fields; the document itself was written at login.
    /// </summary>
    public void SetTotalFinishTime()
    {
        DocumentReference docRef = FirebaseFirestore.DefaultInstance.Collection("User_Score").Document(NickName);

        var data = new Dictionary<string, object>
        {
            { "FinishTime", totalTime.Time },
            { "WrongCount", totalWrongCount }
        };

        docRef.UpdateAsync(data).ContinueWithOnMainThread(task =>
        {
            if (task.IsCompleted && !task.IsFaulted && !task.IsCanceled)
            {
                SettedScore = true;
            }
            else
            {
                Debug.LogError("Firebase Error (Native): " + (task.Exception?.ToString() ?? "Canceled"));
            }
        });
    }
}
