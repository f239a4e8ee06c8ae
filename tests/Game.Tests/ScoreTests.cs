/*
 * Checks that a floating score effect adds its amount to the score kept in PlayerPrefs and
 * refreshes the score text: 7 stored plus 5 spawned gives 12.
 */
using UnityEngine;
using Xunit;

public class ScoreTests : World
{
    [Fact]
    public void J6_score_effect_adds_to_the_kept_score_and_shows_it()
    {
        PlayerPrefs.SetInt(GameManager.ScoreSaveKey, 7);
        var scene = Play();
        Frames(2);
        Assert.Equal("7", scene.ScoreText.text);

        FloatingScoreManager.Instance.SpawnScoreEffect(new Vector3(0, 0, 5), 5, Make<Camera>("Camera"));
        Engine.Run(1.5f);

        Assert.Equal(12, PlayerPrefs.GetInt(GameManager.ScoreSaveKey));
        Assert.Equal("12", scene.ScoreText.text);
    }
}
