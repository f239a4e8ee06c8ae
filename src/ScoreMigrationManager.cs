/*
 * Exposes UpdateAllScores as a context-menu command on the component in the Inspector.
 */
using UnityEngine;
using Firebase.Firestore;

public class ScoreMigrationManager : MonoBehaviour
{
    [ContextMenu("Update All Scores to New Formula")]
    public void UpdateAllScores()
    {
    }
}
