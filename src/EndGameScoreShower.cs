/*
 * Waits each frame until the nickname holder reports its score as set, then has the score manager
 * fetch scores, clears that flag, and loads the main menu seven seconds later.
 */
using System.Collections;
using UnityEngine;

public class EndGameScoreShower : MonoBehaviour
{
    public void ShowScore(ScoreShowManager shower, NickNameHolder holder)
    {
        StartCoroutine(ShowScores(shower, holder));
    }
    
    IEnumerator ShowScores(ScoreShowManager shower, NickNameHolder holder)
    {
        while (!holder.SettedScore)
        {
            yield return null;
        }
        
        shower.GetScores();
        holder.SettedScore = false;
        yield return new WaitForSeconds(7);
        SceneLoadManager.Instance.LoadScene("MainMenu");
    }
}
