/*
 * Shows a frame-rate readout, drawn either with immediate-mode GUI or written into an assigned UI
 * Text. Awake builds the GUI style and a one-pixel background texture and turns Auto into a
 * concrete mode. Update smooths the frame rate into fpsSmooth every frame and pushes text to the
 * UI Text when that mode is active. OnGUI reads the same fpsSmooth to draw its own label, so both
 * paths share one smoothed value.
 */
using UnityEngine;

/// <summary>
/// FPSCounter - OnGUI veya UnityUI Text ile FPS göstergesi.
/// - UnityUIText seçildiğinde Inspector'da Text alanı (type: UnityEngine.UI.Text) kullanılır.
/// </summary>
public class FPSCounter : MonoBehaviour
{
    /// <summary>
    /// Auto is resolved once in Awake and never picks TextMeshPro, which must be chosen explicitly.
    /// </summary>
    public enum DisplayMode { Auto, OnGUI, UnityUIText, TextMeshPro }

    [Header("Display")]
    public DisplayMode displayMode = DisplayMode.Auto;

    [Tooltip("Sürükle-bırak ile buraya bir UI.Text atayabilirsiniz (UnityEngine.UI.Text)")]
    public UnityEngine.UI.Text uiText;

    public Component tmpText;

    [Header("Appearance")]
    public Vector2 onGuiPosition = new Vector2(10, 10);
    public int fontSize = 18;
    public bool showMs = true;
    public bool showBackground = true;

    // internal
    private GUIStyle guiStyle;
    private Texture2D bgTexture;

    [Header("Smoothing / Performance")]
    [Range(0.01f, 1f)] public float smoothing = 0.08f;

    [Header("Thresholds (FPS)")]
    public int greenThreshold = 60;
    public int yellowThreshold = 30;

    [Header("Colors")]
    public Color greenColor = new Color(0.15f, 0.9f, 0.2f);
    public Color yellowColor = new Color(1.0f, 0.87f, 0.0f);
    public Color redColor = new Color(1.0f, 0.2f, 0.2f);
    public Color backgroundColor = new Color(0f, 0f, 0f, 0.45f);

    // keep a smoothed FPS
    private float fpsSmooth = 60f;

    void Awake()
    {
        // Prepare GUIStyle for OnGUI mode
        guiStyle = new GUIStyle();
        // Font size is clamped to at least 10 here and again in OnGUI, so Inspector changes take
        // effect while running.
        guiStyle.fontSize = Mathf.Max(10, fontSize);
        guiStyle.normal.textColor = Color.white;
        guiStyle.richText = true;

        // Background for OnGUI mode
        bgTexture = new Texture2D(1, 1);
        bgTexture.SetPixel(0, 0, Color.white);
        bgTexture.Apply();

        // Auto selection: prefer Unity Text if assigned, otherwise OnGUI
        if (displayMode == DisplayMode.Auto)
        {
            if (uiText != null) displayMode = DisplayMode.UnityUIText;
            else displayMode = DisplayMode.OnGUI;
        }

        // If uiText is assigned, ensure its font size is applied
        if (uiText != null)
        {
            // The UI Text font size is applied only here, so later fontSize changes do not reach
            // it.
            uiText.fontSize = fontSize;
        }
    }

    void Update()
    {
        // Unscaled time keeps the readout correct while the game is paused; the 0.0001 floor caps
        // the raw value at 10000 and avoids dividing by zero.
        float fpsTarget = 1.0f / Mathf.Max(0.0001f, Time.unscaledDeltaTime);
        // Exponential smoothing: from 60 with a 0.02 s frame (target 50) and smoothing 0.08,
        // fpsSmooth becomes 60 + (50 − 60) × 0.08 = 59.2.
        fpsSmooth = Mathf.Lerp(fpsSmooth, fpsTarget, smoothing);

        string txt = BuildText();

        if (displayMode == DisplayMode.UnityUIText)
        {
            if (uiText != null) uiText.text = txt;
        }
        // OnGUI handled in OnGUI()
    }

    private string BuildText()
    {
        int roundedFps = Mathf.RoundToInt(fpsSmooth);
        float ms = 1000f / Mathf.Max(0.0001f, fpsSmooth);

        Color color = Color.white;
        // Colour bands use the rounded value: with the defaults, 60 and above is green, 30 to 59
        // is yellow and anything lower is red.
        if (roundedFps >= greenThreshold) color = greenColor;
        else if (roundedFps >= yellowThreshold) color = yellowColor;
        else color = redColor;

        string openTag = "<color=#" + ColorUtility.ToHtmlStringRGB(color) + ">";
        string closeTag = "</color>";

        // Only the UI modes embed colour tags in the text; OnGUI colours its label through the
        // style instead.
        if (displayMode == DisplayMode.UnityUIText || displayMode == DisplayMode.TextMeshPro)
        {
            // Use colored text for UI/TMP
            if (showMs)
                return $"{openTag}{roundedFps} FPS ({ms:F1} ms){closeTag}";
            return $"{openTag}{roundedFps} FPS{closeTag}";
        }
        else
        {
            // OnGUI: plain string (we'll set GUI color before drawing)
            if (showMs)
                return $"{roundedFps} FPS ({ms:F1} ms)";
            return $"{roundedFps} FPS";
        }
    }

    void OnGUI()
    {
        if (displayMode != DisplayMode.OnGUI) return;

        guiStyle.fontSize = Mathf.Max(10, fontSize);

        // Determine color for OnGUI label
        int roundedFps = Mathf.RoundToInt(fpsSmooth);
        float ms = 1000f / Mathf.Max(0.0001f, fpsSmooth);
        Color color = Color.white;
        if (roundedFps >= greenThreshold) color = greenColor;
        else if (roundedFps >= yellowThreshold) color = yellowColor;
        else color = redColor;

        guiStyle.normal.textColor = color;

        string label = showMs ? $"{roundedFps} FPS ({ms:F1} ms)" : $"{roundedFps} FPS";

        // measure area
        Vector2 size = guiStyle.CalcSize(new GUIContent(label));
        // The box is 12 wider and 8 taller than the text, and the label below sits 6 in and 4
        // down, leaving even padding.
        Rect areaRect = new Rect(onGuiPosition.x, onGuiPosition.y, size.x + 12f, size.y + 8f);

        // background
        if (showBackground)
        {
            Color prevColor = GUI.color;
            GUI.color = backgroundColor;
            GUI.DrawTexture(areaRect, bgTexture);
            // Restoring the previous colour keeps the tint from also applying to the label drawn
            // afterwards.
            GUI.color = prevColor;
        }

        // draw
        Rect labelRect = new Rect(areaRect.x + 6, areaRect.y + 4, size.x, size.y);
        GUI.Label(labelRect, label, guiStyle);
    }
}
