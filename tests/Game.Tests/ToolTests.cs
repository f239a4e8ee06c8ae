/*
 * Covers small utility components, one per test: the Firestore score backup, the FPS counter's
 * on-screen and UI-text output, saving a texture as PNG, copying a box collider onto a nav mesh
 * obstacle, and the randomised sound mixer. Each test builds the component, drives it through
 * frames or a direct call, then checks files, labels or component fields.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Firebase.Firestore;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

public class ToolTests : World
{
    [Fact]
    public void J29_backup_writes_every_user_score_document_to_a_file()
    {
        var backup = Make<SimpleBackupManager>();
        string file = Path.Combine(Application.persistentDataPath, "User_Score_Backup.json");

        Engine.Send(backup, "BackupData"); Frames(1);
        // An empty collection still writes the opening and closing brackets; carriage returns are
        // stripped so the check holds with either line ending.
        Assert.Equal("[\n]\n", File.ReadAllText(file).Replace("\r", ""));

        var users = FirebaseFirestore.DefaultInstance.Collection("User_Score");
        users.Document("ali").SetAsync(new Dictionary<string, object> { { "Username", "ali" }, { "FinishTime", 0 }, { "WrongCount", 0 } });
        users.Document("ece").SetAsync(new Dictionary<string, object> { { "Username", "ece" }, { "FinishTime", 95.5f }, { "WrongCount", 3 } });
        Engine.Send(backup, "BackupData"); Frames(1);

        var lines = File.ReadAllLines(file);
        // Two documents give four lines, one per document between the brackets; each field value
        // is written as a string followed by a comma, the last one included.
        Assert.Equal(4, lines.Length);
        Assert.Equal("  { \"Username\": \"ali\", \"FinishTime\": \"0\", \"WrongCount\": \"0\",  },", lines[1]);
        Assert.Equal("  { \"Username\": \"ece\", \"FinishTime\": \"95.5\", \"WrongCount\": \"3\",  },", lines[2]);
        Assert.True(Logged(file));
    }

    [Fact]
    public void J31_fps_counter_shows_the_smoothed_rate_on_screen()
    {
        var fps = Make<FPSCounter>();
        Engine.Run(5, 1 / 30f);

        // After five seconds of 1/30 s frames the rate reads 30, and 1000/30 shows as 33.3 ms to
        // one decimal.
        Assert.Contains("30 FPS (33.3 ms)", GUI.Labels);
        Assert.Equal(fps.yellowColor, Engine.Get<GUIStyle>(fps, "guiStyle").normal.textColor);
    }

    [Theory]
    [InlineData(60, "green")]
    [InlineData(30, "yellow")]
    [InlineData(29, "red")]
    public void J31_ui_text_is_coloured_by_the_thresholds(int rate, string colour)
    {
        var text = Make<Text>();
        // Assigning a UI text sends the output there instead of to GUI labels, and turning showMs
        // off drops the millisecond part.
        var fps = Make<FPSCounter>(null, null, ("uiText", text), ("showMs", false));
        Engine.Run(5, 1f / rate);

        var expected = colour == "green" ? fps.greenColor : colour == "yellow" ? fps.yellowColor : fps.redColor;
        Assert.Equal($"<color=#{ColorUtility.ToHtmlStringRGB(expected)}>{rate} FPS</color>", text.text);
        Assert.Empty(GUI.Labels);
    }

    [Fact]
    public void J32_texture_is_saved_as_a_png_in_the_data_folder()
    {
        var texture = new Texture2D(3, 2);
        Make<TextureToPNG>(null, null, ("texture", texture));
        Frames(1);

        var png = File.ReadAllBytes(Path.Combine(Application.dataPath, "SavedImage.png"));
        Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, png.Take(8));
        Assert.Equal(new byte[] { 0, 0, 0, 3, 0, 0, 0, 2 }, png.Skip(16).Take(8));   // IHDR width, height
    }

    [Fact]
    public void J32_texture_to_png_without_texture_logs_an_error_and_writes_nothing()
    {
        Make<TextureToPNG>();
        Frames(1);

        Assert.Contains(Debug.Logs, l => l.type == LogType.Error);
        Assert.False(File.Exists(Path.Combine(Application.dataPath, "SavedImage.png")));
    }

    [Fact]
    public void J32_obstacle_paste_copies_the_box_collider_shape()
    {
        var go = new GameObject("Table");
        var box = go.AddComponent<BoxCollider>();
        box.center = new Vector3(0, 0.5f, 1); box.size = new Vector3(2, 1, 3);
        var obstacle = go.AddComponent<NavMeshObstacle>();

        Engine.Send(go.AddComponent<ObstaclePaste>(), "SetValues");

        Assert.Equal(box.center, obstacle.center);
        Assert.Equal(box.size, obstacle.size);
    }

    [Fact]
    public void J32_sound_mixer_gives_each_source_its_own_pitch_and_volume()
    {
        var a = Make<SoundMixer>().GetComponent<AudioSource>();
        var b = Make<SoundMixer>().GetComponent<AudioSource>();

        foreach (var s in new[] { a, b })
        {
            // Each mixer draws its own random pitch and volume; the last check relies on two draws
            // differing.
            Assert.InRange(s.pitch, 0.6f, 1.5f);
            Assert.InRange(s.volume, 0.8f, 1f);
            Assert.Equal(1f, s.spatialBlend);
        }
        Assert.NotEqual(a.pitch, b.pitch);
    }
}
