/*
 * A context-menu command that reads every document in the Firestore User_Score collection. It
 * writes them as a JSON-like text file under Application.persistentDataPath, replacing any earlier
 * backup.
 */
using UnityEngine;
using Firebase.Firestore;
using Firebase.Extensions;
using System.IO;
using System;
using System.Collections.Generic;
using System.Text;


[Serializable]
public class UserData
{
    public string Username;
    public float FinishTime;
    public int WrongCount;
}

public class SimpleBackupManager : MonoBehaviour
{
    [ContextMenu("Backup Data to JSON File")]
    public void BackupData()
    {
        FirebaseFirestore.DefaultInstance.Collection("User_Score").GetSnapshotAsync().ContinueWithOnMainThread(task =>
        {
            // ContinueWithOnMainThread runs this writing step on Unity's main thread once the
            // snapshot query completes.
            var list = new List<Dictionary<string, object>>();
            foreach (DocumentSnapshot document in task.Result.Documents)
            {
                list.Add(document.ToDictionary());
            }

            string path = Path.Combine(Application.persistentDataPath, "User_Score_Backup.json");
            File.WriteAllText(path, DumpDictionaryList(list));
            Debug.Log("Backup saved: " + path);
        });
    }

    private string DumpDictionaryList(List<Dictionary<string, object>> list)
    {
        var sb = new StringBuilder();
        sb.AppendLine("[");
        foreach (var dict in list)
        {
            sb.Append("  { ");
            foreach (var kv in dict)
            {
                // Every value is written in its string form inside quotes, so FinishTime 12.5
                // appears as "12.5" and a row looks like { "Username": "abc", "FinishTime":
                // "12.5",  },.
                sb.Append($"\"{kv.Key}\": \"{kv.Value}\", ");
            }
            sb.AppendLine(" },");
        }
        sb.AppendLine("]");
        return sb.ToString();
    }

    private class UserListWrapper
    {
        public List<Dictionary<string, object>> users;
    }
}
