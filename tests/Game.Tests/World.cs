using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Base of the tests: each starts on an empty world with its own persistent-data folder.</summary>
public abstract class World
{
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected World()
    {
        Debug.Quiet = true;
        Engine.Reset(DataPath);
    }

    /// <summary>A new object with the given component, its serialized fields set as a scene file would.</summary>
    protected static T Make<T>(string name = null, Transform parent = null, params (string field, object value)[] fields) where T : Component
    {
        var go = new GameObject(name ?? typeof(T).Name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(false);
        var c = go.AddComponent<T>();
        foreach (var (field, value) in fields) Engine.Set(c, field, value);
        go.SetActive(true);
        return c;
    }

    protected static void Frames(int n = 1) { for (int i = 0; i < n; i++) Engine.Frame(); }

    protected static void Key(KeyCode key)
    {
        Input.Press(key); Engine.Frame();
        Input.Release(key); Engine.Frame();
    }

    protected static bool Logged(string text) => Debug.Logs.Exists(l => l.message.Contains(text));
}
