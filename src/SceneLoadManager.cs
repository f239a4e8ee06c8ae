/*
 * Wraps scene switching in a single persistent loader that also records diagnostics. LoadScene or
 * LoadSceneByIndex starts LoadSceneRoutine, which runs in fixed phases: a census of the current
 * scene, a memory snapshot, forced collection and unloading of unused assets, a lookup of the
 * scene in build settings, an async load held back before activation, activation, and a post-load
 * census of objects, meshes, materials and textures. While a load runs, Update samples FPS and
 * memory into fields the routine also reads, and OnGUI draws them. Log entries gather in
 * _logBuilder, which SaveLogToFile writes to persistentDataPath when the routine ends or fails.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Text;
using System.IO;
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;
using UnityEngine.Profiling;
using System.Diagnostics;

public class SceneLoadManager : MonoBehaviour
{
    [Header("Debug Settings")]
    [Tooltip("Debug loglamayı aktif/pasif yapar")]
    public bool enableDebugLogging = true;
    [Tooltip("Ekranda debug overlay göster")]
    public bool showDebugOverlay = true;

    /// <summary>
    /// Holds the whole report for one load. It is cleared at routine start and written out by
    /// SaveLogToFile, so each file contains exactly one load.
    /// </summary>
    private StringBuilder _logBuilder = new StringBuilder();
    /// <summary>
    /// The total stopwatch times the whole load for Log timestamps and the summary. The phase
    /// stopwatch is restarted by every LogPhase call to time the phase that just ended.
    /// </summary>
    private Stopwatch _totalStopwatch = new Stopwatch();
    private Stopwatch _phaseStopwatch = new Stopwatch();
    private string _debugOverlayText = "";
    /// <summary>
    /// Lines shown under the overlay header. UpdateOverlay rebuilds them every 60 load frames, and
    /// OnGUI reads them on each GUI pass.
    /// </summary>
    private List<string> _overlayLines = new List<string>();

    public static SceneLoadManager Instance { get; private set; }
    /// <summary>
    /// Raised once per load-loop frame with the raw operation progress, which stays below 0.9
    /// there. It is raised once more with 1 just before activation.
    /// </summary>
    public event Action<float> OnLoadProgress; // Yüzdeyi (0-1) aktarır
    /// <summary>
    /// Raised before the new scene is activated, right after the final progress value of 1, not
    /// once the scene is active.
    /// </summary>
    public event Action OnLoadComplete;
    private string _currentSceneName;
    /// <summary>
    /// Guards against overlapping loads and gates sampling in Update and drawing in OnGUI. Every
    /// exit path of LoadSceneRoutine clears it, otherwise LoadScene would ignore all later
    /// requests.
    /// </summary>
    private bool _isLoading = false;
    private float _lastProgress = -1f;

    private float _lastReportedProgress = -1f;
    private int _frameCount = 0;
    private float _lastFrameTime = 0f;
    private int _stuckFrameCount = 0;
    private float _peakMemoryDuringLoad = 0f;
    /// <summary>
    /// Starting at float.MaxValue lets the first real FPS sample become the minimum. It is reset to
    /// this value at each load start, like the peak memory above.
    /// </summary>
    private float _lowestFpsDuringLoad = float.MaxValue;
    /// <summary>
    /// Gen-0 collection count taken before the forced collections. Later counts subtract it to
    /// report how many gen-0 collections happened during the load.
    /// </summary>
    private int _gcCollectCountAtStart = 0;
    private int _totalFramesDuringLoad = 0;
    private float _asyncOpStartTime = 0f;

    private void Awake()
    {
        // Keeps one instance. The first survives scene loads through DontDestroyOnLoad, which lets
        // LoadSceneRoutine keep running after the old scene is replaced; any later copy destroys
        // its own GameObject.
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

    void Update()
    {
        if (_isLoading)
        {
            _totalFramesDuringLoad++;
            // Uses unscaled delta, so timeScale does not change the figure; for example, a 0.05s
            // frame gives 20 FPS. Samples of 0.1 FPS or less, meaning frames over 10s, are not
            // used for the minimum.
            float fps = 1f / Time.unscaledDeltaTime;
            if (fps < _lowestFpsDuringLoad && fps > 0.1f)
                _lowestFpsDuringLoad = fps;

            float memMB = GetTotalMemoryMB();
            if (memMB > _peakMemoryDuringLoad)
                _peakMemoryDuringLoad = memMB;

            // Her 60 frame'de bir overlay güncelle
            if (_totalFramesDuringLoad % 60 == 0)
            {
                // The counter restarts at 0 for each load, so the first refresh comes on frame 60
                // of the load. Until then OnGUI shows whatever the list already holds.
                UpdateOverlay(fps, memMB);
            }
        }
    }

    // ==================== DEBUG OVERLAY ====================

    void OnGUI()
    {
        if (!showDebugOverlay || !_isLoading) return;

        // DPI'a göre font büyüklüğü hesapla
        float scale = Screen.dpi > 0 ? Screen.dpi / 160f : 1f;
        // Sizes scale from a 160 dpi baseline. At 320 dpi the scale is 2, giving a 28px font, 20px
        // padding and 36px lines; an unreported dpi of 0 keeps the scale at 1.
        int fontSize = Mathf.RoundToInt(14f * scale);
        int padding = Mathf.RoundToInt(10f * scale);
        int lineHeight = Mathf.RoundToInt(18f * scale);

        GUIStyle style = new GUIStyle(GUI.skin.label);
        style.fontSize = fontSize;
        style.normal.textColor = Color.white;

        GUIStyle boxStyle = new GUIStyle(GUI.skin.box);
        boxStyle.fontSize = fontSize;

        // Height covers the header, the overlay lines, one spare line and padding top and bottom.
        // With five lines at scale 1 this is 7*18+20 = 146px.
        int boxHeight = (_overlayLines.Count + 2) * lineHeight + padding * 2;
        GUI.Box(new Rect(padding, padding, Screen.width - padding * 2, boxHeight), "");

        int y = padding + lineHeight / 2;
        GUI.Label(new Rect(padding * 2, y, Screen.width, lineHeight), $"<b>SCENE LOAD DEBUG - {_currentSceneName}</b>", style);
        y += lineHeight;

        foreach (string line in _overlayLines)
        {
            GUI.Label(new Rect(padding * 2, y, Screen.width, lineHeight), line, style);
            y += lineHeight;
        }
    }

    private void UpdateOverlay(float fps, float memoryMB)
    {
        _overlayLines.Clear();
        // Rebuilt from scratch on each call. Peak and lowest come from the fields Update
        // maintains, and heap and graphics sizes are converted from bytes by dividing by 1048576.
        _overlayLines.Add($"Elapsed: {_totalStopwatch.Elapsed.TotalSeconds:F1}s | Frames: {_totalFramesDuringLoad}");
        _overlayLines.Add($"FPS: {fps:F0} | Lowest: {_lowestFpsDuringLoad:F0}");
        _overlayLines.Add($"Memory: {memoryMB:F0}MB | Peak: {_peakMemoryDuringLoad:F0}MB");
        _overlayLines.Add($"Mono Heap: {Profiler.GetMonoHeapSizeLong() / 1048576f:F0}MB");
        _overlayLines.Add($"GFX Memory: {Profiler.GetAllocatedMemoryForGraphicsDriver() / 1048576f:F0}MB");
    }

    // ==================== LOGGING SYSTEM ====================

    private void Log(string message)
    {
        // When disabled, nothing reaches _logBuilder or the console. The header and system info
        // that LoadSceneRoutine appends directly still go in, and the file is still saved. Entries
        // look like "[2.350s] [Mem:512MB] message".
        if (!enableDebugLogging) return;

        float elapsed = (float)_totalStopwatch.Elapsed.TotalSeconds;
        float memMB = GetTotalMemoryMB();
        string entry = $"[{elapsed:F3}s] [Mem:{memMB:F0}MB] {message}";
        _logBuilder.AppendLine(entry);
        UnityEngine.Debug.Log($"[SceneLoad] {entry}");
    }

    private void LogPhase(string phaseName)
    {
        // Reads the phase stopwatch before restarting it, so the logged duration belongs to the
        // previous phase. The first call reports the time since the routine started.
        float phaseElapsed = (float)_phaseStopwatch.Elapsed.TotalMilliseconds;
        _phaseStopwatch.Restart();
        Log($"── PHASE: {phaseName} (prev phase: {phaseElapsed:F0}ms) ──");
    }

    private float GetTotalMemoryMB()
    {
        // Converts bytes to MB; for example, 268435456 bytes / 1048576 = 256MB.
        return Profiler.GetTotalAllocatedMemoryLong() / (1024f * 1024f);
    }

    private string GetSystemInfo()
    {
        StringBuilder info = new StringBuilder();
        info.AppendLine("╔══════════════════════════════════════╗");
        info.AppendLine("║       SYSTEM & DEVICE INFO           ║");
        info.AppendLine("╚══════════════════════════════════════╝");
        info.AppendLine($"Device: {SystemInfo.deviceModel}");
        info.AppendLine($"OS: {SystemInfo.operatingSystem}");
        info.AppendLine($"CPU: {SystemInfo.processorType} ({SystemInfo.processorCount} cores)");
        info.AppendLine($"GPU: {SystemInfo.graphicsDeviceName}");
        info.AppendLine($"GPU Memory: {SystemInfo.graphicsMemorySize}MB");
        info.AppendLine($"System Memory: {SystemInfo.systemMemorySize}MB");
        info.AppendLine($"Max Texture Size: {SystemInfo.maxTextureSize}");
        info.AppendLine($"NPOT Support: {SystemInfo.npotSupport}");
        info.AppendLine($"Graphics API: {SystemInfo.graphicsDeviceType}");
        info.AppendLine($"Shader Level: {SystemInfo.graphicsShaderLevel}");
        info.AppendLine($"Screen: {Screen.width}x{Screen.height} @ {Screen.dpi}dpi");
        info.AppendLine($"Target FPS: {Application.targetFrameRate}");
        info.AppendLine($"VSync: {QualitySettings.vSyncCount}");
        // Looks up the active quality level's name by its index in the names array.
        info.AppendLine($"Quality Level: {QualitySettings.names[QualitySettings.GetQualityLevel()]} ({QualitySettings.GetQualityLevel()})");
        // Reports the default render pipeline asset's name, or Built-in when none is assigned.
        info.AppendLine($"Render Pipeline: {(GraphicsSettings.defaultRenderPipeline != null ? GraphicsSettings.defaultRenderPipeline.name : "Built-in")}");
        return info.ToString();
    }

    // ==================== SCENE LOADING ====================

    /// <summary>
    /// A request made while a load is in progress is ignored.
    /// </summary>
    public void LoadScene(string sceneName)
    {
        if (_isLoading) return;
        StartCoroutine(LoadSceneRoutine(sceneName));
    }

    public void LoadSceneByIndex(int id)
    {
        // Maps fixed ids to scene names. An id outside 0–3 leaves the name empty, and it is still
        // passed on to LoadScene.
        string sceneName = string.Empty;
        switch (id)
        {
            case 0:
                sceneName = "MainScene";
                break;
            case 1:
                sceneName = "EnergyScene";
                break;
            case 2:
                sceneName = "SchoolScene";
                break;
            case 3:
                sceneName = "Recycle Warriors";
                break;
        }
        LoadScene(sceneName);
    }

    private IEnumerator LoadSceneRoutine(string sceneName)
    {
        // Resets every per-load counter, timer and the log buffer before anything is written, so
        // the report and summary cover only this load.
        _isLoading = true;
        _currentSceneName = sceneName;
        _frameCount = 0;
        _stuckFrameCount = 0;
        _lastReportedProgress = -1f;
        _peakMemoryDuringLoad = 0f;
        _lowestFpsDuringLoad = float.MaxValue;
        _totalFramesDuringLoad = 0;
        _logBuilder.Clear();
        _totalStopwatch.Restart();
        _phaseStopwatch.Restart();

        // ========================================
        // PHASE 0: PRE-LOAD DIAGNOSTICS
        // ========================================

        _logBuilder.AppendLine($"╔══════════════════════════════════════╗");
        // Pads the scene name on the right to 20 characters to fit the box; longer names are not
        // shortened.
        _logBuilder.AppendLine($"║  SCENE LOAD LOG: {sceneName,-20}║");
        _logBuilder.AppendLine($"║  Date: {System.DateTime.Now:yyyy-MM-dd HH:mm:ss}       ║");
        _logBuilder.AppendLine($"╚══════════════════════════════════════╝");
        _logBuilder.AppendLine();
        _logBuilder.AppendLine(GetSystemInfo());
        _logBuilder.AppendLine();

        // Aktif scene'deki objeleri say
        Scene currentScene = SceneManager.GetActiveScene();
        Log($"Current scene: {currentScene.name} (rootCount: {currentScene.rootCount})");

        // Census of the outgoing scene. Each count is per GameObject that has that component, so
        // an object with several of one kind counts once.
        GameObject[] allObjects = FindObjectsByType<GameObject>(FindObjectsSortMode.None);
        int activeCount = 0;
        int renderers = 0;
        int skinnedMeshes = 0;
        int lights = 0;
        int particles = 0;
        int audioSources = 0;
        int canvases = 0;

        foreach (var go in allObjects)
        {
            if (go.activeInHierarchy) activeCount++;
            if (go.GetComponent<MeshRenderer>()) renderers++;
            if (go.GetComponent<SkinnedMeshRenderer>()) skinnedMeshes++;
            if (go.GetComponent<Light>()) lights++;
            if (go.GetComponent<ParticleSystem>()) particles++;
            if (go.GetComponent<AudioSource>()) audioSources++;
            if (go.GetComponent<Canvas>()) canvases++;
        }

        Log($"Current scene objects - Total: {allObjects.Length}, Active: {activeCount}");
        Log($"  MeshRenderers: {renderers}, SkinnedMesh: {skinnedMeshes}");
        Log($"  Lights: {lights}, Particles: {particles}");
        Log($"  AudioSources: {audioSources}, Canvas: {canvases}");

        // ========================================
        // PHASE 1: MEMORY SNAPSHOT (PRE-LOAD)
        // ========================================

        LogPhase("PRE-LOAD MEMORY SNAPSHOT");
        Log($"Total Allocated: {Profiler.GetTotalAllocatedMemoryLong() / (1024f * 1024f):F1}MB");
        Log($"Total Reserved: {Profiler.GetTotalReservedMemoryLong() / (1024f * 1024f):F1}MB");
        Log($"Mono Heap: {Profiler.GetMonoHeapSizeLong() / (1024f * 1024f):F1}MB");
        Log($"Mono Used: {Profiler.GetMonoUsedSizeLong() / (1024f * 1024f):F1}MB");
        Log($"GFX Driver Alloc: {Profiler.GetAllocatedMemoryForGraphicsDriver() / (1024f * 1024f):F1}MB");
        Log($"Temp Allocator: {Profiler.GetTempAllocatorSize() / (1024f * 1024f):F1}MB");

        _gcCollectCountAtStart = System.GC.CollectionCount(0);

        // ========================================
        // PHASE 2: YIELD & CLEANUP
        // ========================================

        LogPhase("YIELD FRAME (pre-GC)");
        // Each yield between cleanup steps lets a frame pass, so Update keeps sampling and the
        // overlay can draw.
        yield return null;
        Log("First yield complete");

        LogPhase("GC COLLECT");
        long memBeforeGC = Profiler.GetTotalAllocatedMemoryLong();
        // Measures allocated memory around a forced full collection and logs the difference as
        // freed memory; for example, 600MB before and 550MB after reports 50.0MB.
        System.GC.Collect();
        long memAfterGC = Profiler.GetTotalAllocatedMemoryLong();
        Log($"GC freed: {(memBeforeGC - memAfterGC) / (1024f * 1024f):F1}MB");
        Log($"Memory after GC: {memAfterGC / (1024f * 1024f):F1}MB");
        yield return null;
        Log("Post-GC yield complete");

        // Resources.UnloadUnusedAssets
        LogPhase("RESOURCES UNLOAD");
        AsyncOperation unloadOp = Resources.UnloadUnusedAssets();
        // Polls the unload operation once per frame until it reports done.
        while (!unloadOp.isDone)
        {
            yield return null;
        }
        Log($"Resources.UnloadUnusedAssets complete. Memory: {GetTotalMemoryMB():F1}MB");

        // Extra GC after unload
        System.GC.Collect();
        yield return null;
        Log($"Post-unload GC. Memory: {GetTotalMemoryMB():F1}MB");

        // ========================================
        // PHASE 3: SCENE VALIDATION
        // ========================================

        LogPhase("SCENE VALIDATION");
        // First tries the path Scenes/<name>. If that returns -1, every build scene whose path
        // contains the name as a substring is checked, and the last match wins; for example,
        // MainScene matches a path ending in Scenes/MainScene.unity.
        int buildIndex = SceneUtility.GetBuildIndexByScenePath($"Scenes/{sceneName}");
        if (buildIndex == -1)
        {
            Log($"WARNING: Scene '{sceneName}' not found with path 'Scenes/{sceneName}'");
            Log("Searching all build scenes...");
            for (int i = 0; i < SceneManager.sceneCountInBuildSettings; i++)
            {
                string path = SceneUtility.GetScenePathByBuildIndex(i);
                Log($"  Build[{i}]: {path}");
                if (path.Contains(sceneName))
                {
                    buildIndex = i;
                    Log($"  >>> FOUND at index {i}");
                }
            }
        }
        else
        {
            Log($"Scene '{sceneName}' found at build index {buildIndex}");
        }

        // If the scene is still not found, the partial log is saved and the flag cleared before
        // stopping, so a later LoadScene call is accepted.
        if (buildIndex == -1)
        {
            Log("ERROR: Scene not found in build settings!");
            SaveLogToFile();
            _isLoading = false;
            yield break;
        }

        // ========================================
        // PHASE 4: ASYNC LOAD - THE CRITICAL PHASE
        // ========================================

        LogPhase("ASYNC LOAD START");
        Log($"Calling SceneManager.LoadSceneAsync('{sceneName}')...");

        _asyncOpStartTime = Time.realtimeSinceStartup;
        AsyncOperation operation;

        try
        {
            // The load is requested by name; buildIndex only confirmed that a matching scene
            // exists. An exception here, or a null result below, ends the routine the same way:
            // save, clear the flag, stop.
            operation = SceneManager.LoadSceneAsync(sceneName);
        }
        catch (Exception e)
        {
            Log($"EXCEPTION during LoadSceneAsync: {e.Message}\n{e.StackTrace}");
            SaveLogToFile();
            _isLoading = false;
            yield break;
        }

        if (operation == null)
        {
            Log("ERROR: LoadSceneAsync returned null!");
            SaveLogToFile();
            _isLoading = false;
            yield break;
        }

        // With activation held back, Unity stops progress at 0.9 until activation is allowed,
        // which is why the loop below ends at 0.9 rather than 1.
        operation.allowSceneActivation = false;
        Log("allowSceneActivation = false, entering load loop...");

        LogPhase("LOAD LOOP");

        float loadStartTime = Time.realtimeSinceStartup;
        float lastProgressChangeTime = Time.realtimeSinceStartup;
        float lastProgressValue = 0f;
        int progressStuckWarnings = 0;
        bool slowLoadWarned = false;

        while (operation.progress < 0.9f)
        {
            _frameCount++;
            float currentTime = Time.realtimeSinceStartup;
            float frameDeltaTime = Time.unscaledDeltaTime;
            float currentFPS = frameDeltaTime > 0 ? 1f / frameDeltaTime : 0;

            // Stuck detection
            if (Mathf.Abs(operation.progress - lastProgressValue) > 0.001f)
            {
                // Progress counts as changed only when it moves by more than 0.001. The time of
                // the last change drives the stuck warning.
                lastProgressChangeTime = currentTime;
                lastProgressValue = operation.progress;
            }

            // Progress reporting every 10%
            float progressPercent = operation.progress * 100f;
            float lastPercent = _lastReportedProgress * 100f;
            // Logs on the first pass, while the reported value is still -1, and then whenever
            // progress has advanced 10 points since the last log. For example, last 0.30 and now
            // 0.41 gives 41-30 = 11, so it logs and records 0.41.
            if (progressPercent - lastPercent >= 10f || _lastReportedProgress < 0f)
            {
                _lastReportedProgress = operation.progress;
                float loadElapsed = currentTime - loadStartTime;
                Log($"Progress: {operation.progress:P1} | Frame: {_frameCount} | " +
                    $"Time: {loadElapsed:F1}s | FPS: {currentFPS:F0} | " +
                    $"Mem: {GetTotalMemoryMB():F0}MB | " +
                    $"GFX: {Profiler.GetAllocatedMemoryForGraphicsDriver() / (1024f * 1024f):F0}MB");
            }

            // Stuck warning every 5 seconds
            float timeSinceProgressChange = currentTime - lastProgressChangeTime;
            // After 5s without change it logs a detailed warning and resets the change time.
            // Warnings therefore repeat about every 5s of stall, at most 10 per load.
            if (timeSinceProgressChange > 5f && progressStuckWarnings < 10)
            {
                progressStuckWarnings++;
                Log($"⚠️ WARNING: Progress STUCK at {operation.progress:P1} for {timeSinceProgressChange:F1}s!");
                Log($"  Frame: {_frameCount} | FPS: {currentFPS:F0} | Memory: {GetTotalMemoryMB():F0}MB");
                Log($"  Mono Heap: {Profiler.GetMonoHeapSizeLong() / (1024f * 1024f):F0}MB");
                Log($"  GFX Memory: {Profiler.GetAllocatedMemoryForGraphicsDriver() / (1024f * 1024f):F0}MB");
                Log($"  GC Collections since start: {System.GC.CollectionCount(0) - _gcCollectCountAtStart}");
                lastProgressChangeTime = currentTime; // Reset to avoid spam
            }

            // Slow load warning
            if (currentTime - loadStartTime > 30f && progressStuckWarnings == 0 && !slowLoadWarned)
            {
                // Logged once, after 30s of loading, and only if no stuck warning has fired yet.
                Log($"⚠️ SLOW LOAD: 30s elapsed, progress at {operation.progress:P1}");
                slowLoadWarned = true;
            }

            // Frame time spike detection
            if (frameDeltaTime > 0.5f)
            {
                // Every frame longer than 500ms is logged; for example, a 0.8s delta prints 800ms.
                Log($"🔴 FRAME SPIKE: {frameDeltaTime * 1000:F0}ms (frame {_frameCount}) at progress {operation.progress:P1}");
            }

            OnLoadProgress?.Invoke(operation.progress);
            yield return null;
        }

        // Measured from the start of the loop, so the cleanup and validation phases are excluded.
        float totalLoadTime = Time.realtimeSinceStartup - loadStartTime;
        LogPhase("LOAD LOOP COMPLETE");
        Log($"Load loop finished in {totalLoadTime:F2}s ({_frameCount} frames)");
        Log($"Progress reached: {operation.progress:P1}");

        // ========================================
        // PHASE 5: PRE-ACTIVATION
        // ========================================

        LogPhase("PRE-ACTIVATION");
        Log($"Memory before activation: {GetTotalMemoryMB():F1}MB");
        Log($"GFX Memory: {Profiler.GetAllocatedMemoryForGraphicsDriver() / (1024f * 1024f):F1}MB");

        // Listeners get a final 1 and the completion event before the scene switch actually
        // happens.
        OnLoadProgress?.Invoke(1f);
        OnLoadComplete?.Invoke();

        // This pause runs on scaled time, so with timeScale at 0 it does not end and activation
        // never starts.
        yield return new WaitForSeconds(0.2f);

        // ========================================
        // PHASE 6: ACTIVATION - CRITICAL PHASE
        // ========================================

        LogPhase("SCENE ACTIVATION");
        Log("Setting allowSceneActivation = true...");

        float activationStart = Time.realtimeSinceStartup;
        // Releasing activation lets the operation finish; isDone becomes true once the new scene
        // is loaded and active.
        operation.allowSceneActivation = true;

        // Track activation progress
        while (!operation.isDone)
        {
            float activationElapsed = Time.realtimeSinceStartup - activationStart;
            // Once activation passes 2s, a warning is logged on every frame until it finishes.
            if (activationElapsed > 2f)
            {
                Log($"⚠️ Activation taking long: {activationElapsed:F1}s | isDone: {operation.isDone}");
            }
            yield return null;
        }

        float totalActivationTime = Time.realtimeSinceStartup - activationStart;
        Log($"Activation complete in {totalActivationTime:F2}s");

        // ========================================
        // PHASE 7: POST-LOAD DIAGNOSTICS
        // ========================================
        LogPhase("POST-LOAD ANALYSIS");

        // Waits one more frame after activation before inspecting the new active scene.
        yield return null;

        Scene loadedScene = SceneManager.GetActiveScene();
        Log($"Active scene: {loadedScene.name}");

        // Count loaded objects
        GameObject[] loadedObjects = FindObjectsByType<GameObject>(FindObjectsSortMode.None);
        int loadActiveCount = 0;
        int loadRenderers = 0;
        int loadSkinnedMeshes = 0;
        int loadLights = 0;
        int loadParticles = 0;
        int loadAudioSources = 0;
        int loadCanvases = 0;
        long totalVertexCount = 0;
        long totalTriangleCount = 0;
        HashSet<Material> uniqueMaterials = new HashSet<Material>();
        HashSet<Texture> uniqueTextures = new HashSet<Texture>();

        foreach (var go in loadedObjects)
        {
            if (go.activeInHierarchy) loadActiveCount++;

            MeshRenderer mr = go.GetComponent<MeshRenderer>();
            if (mr != null)
            {
                loadRenderers++;
                MeshFilter mf = go.GetComponent<MeshFilter>();
                if (mf != null && mf.sharedMesh != null)
                {
                    totalVertexCount += mf.sharedMesh.vertexCount;
                    // Triangles come from the index list when the mesh is readable. Otherwise
                    // vertexCount/3 is used, so 3000 vertices count as 1000 triangles.
                    totalTriangleCount += mf.sharedMesh.isReadable ? mf.sharedMesh.triangles.Length / 3 : mf.sharedMesh.vertexCount / 3;
                }
                // Materials and their main textures go into hash sets, so assets shared by many
                // renderers are counted once.
                foreach (var mat in mr.sharedMaterials)
                {
                    if (mat != null)
                    {
                        uniqueMaterials.Add(mat);
                        if (mat.mainTexture != null) uniqueTextures.Add(mat.mainTexture);
                    }
                }
            }

            SkinnedMeshRenderer smr = go.GetComponent<SkinnedMeshRenderer>();
            if (smr != null)
            {
                loadSkinnedMeshes++;
                if (smr.sharedMesh != null)
                {
                    totalVertexCount += smr.sharedMesh.vertexCount;
                    totalTriangleCount += smr.sharedMesh.isReadable ? smr.sharedMesh.triangles.Length / 3 : smr.sharedMesh.vertexCount / 3;
                }
                foreach (var mat in smr.sharedMaterials)
                {
                    if (mat != null)
                    {
                        uniqueMaterials.Add(mat);
                        if (mat.mainTexture != null) uniqueTextures.Add(mat.mainTexture);
                    }
                }
            }

            if (go.GetComponent<Light>()) loadLights++;
            if (go.GetComponent<ParticleSystem>()) loadParticles++;
            if (go.GetComponent<AudioSource>()) loadAudioSources++;
            if (go.GetComponent<Canvas>()) loadCanvases++;
        }

        Log($"Scene Objects - Total: {loadedObjects.Length}, Active: {loadActiveCount}");
        Log($"  MeshRenderers: {loadRenderers}, SkinnedMesh: {loadSkinnedMeshes}");
        Log($"  Lights: {loadLights}, Particles: {loadParticles}");
        Log($"  AudioSources: {loadAudioSources}, Canvas: {loadCanvases}");
        Log($"  Total Vertices: {totalVertexCount:N0}, Triangles: {totalTriangleCount:N0}");
        Log($"  Unique Materials: {uniqueMaterials.Count}");
        Log($"  Unique Textures: {uniqueTextures.Count}");

        // Texture memory estimation
        long textureMemory = 0;
        foreach (var tex in uniqueTextures)
        {
            // Only Texture2D main textures add to the estimate. Any texture over 4MB (4194304
            // bytes) is also logged on its own line.
            if (tex is Texture2D tex2D)
            {
                long texMem = Profiler.GetRuntimeMemorySizeLong(tex2D);
                textureMemory += texMem;
                if (texMem > 4 * 1024 * 1024) // > 4MB textures
                {
                    Log($"  🔶 Large Texture: {tex2D.name} ({tex2D.width}x{tex2D.height}, {tex2D.format}) = {texMem / (1024f * 1024f):F1}MB");
                }
            }
        }
        Log($"  Total Texture Memory (estimated): {textureMemory / (1024f * 1024f):F1}MB");

        // ========================================
        // FINAL SUMMARY
        // ========================================
        LogPhase("FINAL SUMMARY");

        // This total covers every phase since routine start, not just the load loop and
        // activation.
        float finalTotalTime = (float)_totalStopwatch.Elapsed.TotalSeconds;

        Log($"╔══════════════════════════════════════╗");
        Log($"║           LOAD SUMMARY               ║");
        Log($"╚══════════════════════════════════════╝");
        Log($"Scene: {sceneName}");
        Log($"Total Time: {finalTotalTime:F2}s");
        Log($"  - Load Loop: {totalLoadTime:F2}s");
        Log($"  - Activation: {totalActivationTime:F2}s");
        Log($"Total Frames: {_totalFramesDuringLoad}");
        Log($"Lowest FPS: {_lowestFpsDuringLoad:F0}");
        Log($"Peak Memory: {_peakMemoryDuringLoad:F1}MB");
        Log($"Final Memory: {GetTotalMemoryMB():F1}MB");
        Log($"GC Collections: {System.GC.CollectionCount(0) - _gcCollectCountAtStart}");
        Log($"Stuck Warnings: {progressStuckWarnings}");
        Log($"Final GFX Memory: {Profiler.GetAllocatedMemoryForGraphicsDriver() / (1024f * 1024f):F1}MB");

        // Clearing the flag here stops Update sampling and hides the overlay before the log is
        // saved.
        _isLoading = false;
        _totalStopwatch.Stop();

        // Save log to file
        SaveLogToFile();
    }

    // ==================== LOG FILE ====================

    private void SaveLogToFile()
    {
        try
        {
            // The file name joins the scene name and a local timestamp in yyyyMMdd_HHmmss form.
            // Any exception while writing is reported with LogError instead of being thrown.
            string fileName = $"SceneLoad_{_currentSceneName}_{System.DateTime.Now:yyyyMMdd_HHmmss}.log";
            string filePath = Path.Combine(Application.persistentDataPath, fileName);
            File.WriteAllText(filePath, _logBuilder.ToString());
            UnityEngine.Debug.Log($"[SceneLoad] ✅ Log saved to: {filePath}");

            // Eski log dosyalarını temizle (son 5 tane tut)
            CleanupOldLogs(5);
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError($"[SceneLoad] Failed to save log: {e.Message}");
        }
    }

    /// <summary>
    /// Deletes the oldest files beyond keepCount, by write time; any error is ignored.
    /// </summary>
    private void CleanupOldLogs(int keepCount)
    {
        try
        {
            string[] files = Directory.GetFiles(Application.persistentDataPath, "SceneLoad_*.log");
            if (files.Length > keepCount)
            {
                // Sorts paths by last write time in ascending order, oldest first. With 7 files
                // and keepCount 5, indices 0 and 1 are deleted.
                System.Array.Sort(System.Array.ConvertAll(files, File.GetLastWriteTime), files);
                for (int i = 0; i < files.Length - keepCount; i++)
                {
                    File.Delete(files[i]);
                }
            }
        }
        catch { }
    }

    /// <summary>
    /// Son loglara erişim için debug methodu - Editor console'dan çağrılabilir
    /// </summary>
    public string GetLatestLogPath()
    {
        string[] files = Directory.GetFiles(Application.persistentDataPath, "SceneLoad_*.log");
        if (files.Length == 0) return null;
        // Uses the same ascending sort as the cleanup, so the last entry is the most recently
        // written file. Returns null when the folder holds no logs.
        System.Array.Sort(System.Array.ConvertAll(files, File.GetLastWriteTime), files);
        return files[files.Length - 1];
    }

    public string GetLatestLogContent()
    {
        string path = GetLatestLogPath();
        // Returns a fixed message instead of null when no log exists.
        if (path == null) return "No logs found.";
        return File.ReadAllText(path);
    }

    /// <summary>
    /// Console'a tüm log dosyalarını print eder
    /// </summary>
    public void PrintAllLogsToConsole()
    {
        // Prints files in the order the directory listing returns them, not sorted by time.
        string[] files = Directory.GetFiles(Application.persistentDataPath, "SceneLoad_*.log");
        foreach (var file in files)
        {
            UnityEngine.Debug.Log($"=== {Path.GetFileName(file)} ===\n{File.ReadAllText(file)}");
        }
    }
}
