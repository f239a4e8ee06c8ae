/*
 * Tests the scene loader against a stubbed three-scene build list, treating the appearance of a
 * SceneLoad_*.log file in the data folder as the end of a load attempt. Each test waits for that
 * file, then runs extra frames so callbacks and activation settle before it checks events, the
 * active scene and the log text.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SceneLoadTests : World
{
    SceneLoadManager Loader()
    {
        SceneManager.BuildList = new[] { "MainMenu", "Level", "EnergyScene" };
        return Make<SceneLoadManager>("SceneLoadManager");
    }

    string[] Logs() => Directory.GetFiles(DataPath, "SceneLoad_*.log");

    [Fact]
    public void J4_load_reports_progress_activates_the_scene_keeps_persistent_objects_and_writes_a_log()
    {
        GameObject built = null;
        SceneManager.RegisterBuilder("Level", () => built = new GameObject("LevelRoot"));
        var loader = Loader();
        var menuObject = new GameObject("MenuObject");
        var progress = new List<float>();
        int completed = 0;
        loader.OnLoadProgress += progress.Add;
        loader.OnLoadComplete += () => completed++;

        loader.LoadScene("Level");
        loader.LoadScene("Level"); // a second request while loading is ignored
        Assert.True(Engine.RunUntil(() => Logs().Length == 1, 10f));
        Frames(20);

        Assert.Equal(1f, progress.Last());
        // Comparing the list with its sorted copy checks that progress never goes down, however
        // many reports arrive.
        Assert.Equal(progress.OrderBy(p => p), progress);
        Assert.Equal(1, completed);
        Assert.Equal("Level", SceneManager.GetActiveScene().name);
        Assert.True(built != null);
        // Unity's overloaded equality makes a destroyed object equal null, so this shows the menu
        // object went with the old scene while the loader survived.
        Assert.True(menuObject == null);
        Assert.True(loader != null);
        string log = loader.GetLatestLogContent();
        Assert.Contains("Active scene: Level", log);
        Assert.Contains("Scene: Level", log);
    }

    [Fact]
    public void J4_unknown_scene_or_index_is_logged_and_saved_without_loading()
    {
        var loader = Loader();
        int completed = 0;
        loader.OnLoadComplete += () => completed++;
        Frames(1);

        loader.LoadScene("Nowhere");
        Assert.True(Engine.RunUntil(() => Logs().Length == 1, 10f));
        Frames(20);

        Assert.True(Logged("ERROR: Scene not found in build settings!"));
        Assert.Contains("ERROR: Scene not found in build settings!", loader.GetLatestLogContent());
        // Index 9 is past the three entries; it must add a second log without firing completion or
        // leaving MainMenu.
        loader.LoadSceneByIndex(9);
        Assert.True(Engine.RunUntil(() => Logs().Length == 2, 10f));
        Frames(20);
        Assert.Equal(0, completed);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void J4_load_by_index_keeps_the_newest_five_logs_and_reads_the_latest()
    {
        for (int i = 1; i <= 5; i++) // older, though their scene name sorts after the new log's
        {
            string path = Path.Combine(DataPath, $"SceneLoad_SchoolScene_2020010{i}_000000.log");
            File.WriteAllText(path, "old " + i);
            // Write times, not names, set the age here; the first of the five is the oldest, and
            // the wait below expects it deleted so that five logs remain.
            File.SetLastWriteTime(path, new System.DateTime(2020, 1, i));
        }
        var loader = Loader();

        loader.LoadSceneByIndex(1);
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "EnergyScene" && !Logs().Any(f => f.EndsWith("20200101_000000.log")), 10f));

        Assert.Equal(5, Logs().Length);
        // The new log sorts first by name, so reading it back shows that the latest is picked by
        // time.
        Assert.Contains("Scene: EnergyScene", loader.GetLatestLogContent());
    }
}
