using System;
using System.Collections.Generic;
using Firebase.Extensions;
using Firebase.Firestore;
using UnityEngine;

/// <summary>
/// Fills the leaderboard from the User_Score collection: players who finished, fastest first.
/// </summary>
public class ScoreShowManager : MonoBehaviour
{
    public static ScoreShowManager Instance { get; private set; }

    [SerializeField] private ScoreEntry scoreEntryPrefab;
    [SerializeField] private Transform scoreListContent;

    private void Awake()
    {
        Instance = this;
    }

    public void GetScores()
    {
        FirebaseFirestore.DefaultInstance.Collection("User_Score").GetSnapshotAsync().ContinueWithOnMainThread(task =>
        {
            if (task.IsFaulted || task.IsCanceled)
            {
                Debug.LogError("Firebase Error (Native): " + (task.Exception?.ToString() ?? "Canceled"));
                return;
            }

            List<UserData> users = new List<UserData>();
            foreach (DocumentSnapshot document in task.Result.Documents)
            {
                Dictionary<string, object> data = document.ToDictionary();
                UserData user = new UserData
                {
                    Username = data["Username"].ToString(),
                    // Firestore hands numbers back as double and long, so they are converted.
                    FinishTime = Convert.ToSingle(data["FinishTime"]),
                    WrongCount = Convert.ToInt32(data["WrongCount"])
                };

                // A finish time of 0 means the player has logged in but not finished yet.
                if (user.FinishTime > 0)
                {
                    users.Add(user);
                }
            }
            users.Sort((a, b) => a.FinishTime.CompareTo(b.FinishTime));

            // Rows from an earlier call are removed so the list is never shown twice.
            foreach (Transform child in scoreListContent)
            {
                Destroy(child.gameObject);
            }

            for (int i = 0; i < users.Count; i++)
            {
                ScoreEntry entry = Instantiate(scoreEntryPrefab, scoreListContent);
                entry.SetValues(i + 1, users[i].Username, users[i].FinishTime, users[i].WrongCount);
            }
        });
    }
}
