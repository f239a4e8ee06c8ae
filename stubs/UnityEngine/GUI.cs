// Stand-in for Unity's immediate-mode GUI (GUI, GUIStyle, GUIContent, GUISkin): nothing is drawn; the texts that
// GUI.Label gets in the last OnGUI pass are kept for reading. Also Font, TextAnchor, FontStyle, ColorUtility.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public partial class Font : Object { }

    public static partial class GUI
    {
        /// <summary>Texts given to GUI.Label in this frame's OnGUI pass (cleared before each pass).</summary>
        public static readonly List<string> Labels = new List<string>();
        static GUI()
        {
            Engine.BeforeGUI += Clear;
            Engine.Resetting += () => { Clear(); skin = new GUISkin(); };
        }
        static void Clear() { Labels.Clear(); color = backgroundColor = contentColor = Color.white; }

        public static GUISkin skin { get; set; } = new GUISkin();
        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;

        public static void Label(Rect position, string text, GUIStyle style) => Labels.Add(text ?? "");
        public static void Box(Rect position, string text) { }
        public static void DrawTexture(Rect position, Texture image) { }
    }

    public partial class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
        public Texture2D background { get; set; }
    }

    public partial class GUIStyle
    {
        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            name = other.name; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment;
            richText = other.richText; wordWrap = other.wordWrap; font = other.font;
            normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
        }
        public string name { get; set; } = "";
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool richText { get; set; }
        public bool wordWrap { get; set; }
        public Font font { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();

        /// <summary>No font here: a glyph is taken as half the font size wide and a line as 1.2 times it high
        /// (font size 0 is the default 13); rich-text tags take no room.</summary>
        public Vector2 CalcSize(GUIContent content)
        {
            string text = content?.text ?? "";
            if (richText) text = Regex.Replace(text, "<[^>]+>", "");
            var lines = text.Split('\n');
            float size = fontSize > 0 ? fontSize : 13;
            return new Vector2(lines.Max(l => l.Length) * size * 0.5f, lines.Length * size * 1.2f);
        }
    }

    public partial class GUIContent
    {
        public GUIContent(string text) { this.text = text; }
        public string text { get; set; } = "";
    }

    public partial class GUISkin : ScriptableObject
    {
        public GUIStyle label { get; set; } = new GUIStyle { name = "label", normal = new GUIStyleState { textColor = new Color(0.9f, 0.9f, 0.9f) }, wordWrap = true };
        public GUIStyle box { get; set; } = new GUIStyle { name = "box", alignment = TextAnchor.UpperCenter, normal = new GUIStyleState { textColor = new Color(0.9f, 0.9f, 0.9f) } };
    }

    public static partial class ColorUtility
    {
        static string Hex(float v) => Mathf.RoundToInt(Mathf.Clamp01(v) * 255f).ToString("X2");
        public static string ToHtmlStringRGB(Color color) => Hex(color.r) + Hex(color.g) + Hex(color.b);
    }
}
