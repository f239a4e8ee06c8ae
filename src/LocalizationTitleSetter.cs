/*
 * Fills the single named placeholder of a localized smart string and shows the result in a
 * TextMeshPro label. Every TitleData gets its argument in Awake, but only the last entry is
 * displayed or updated.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
[Serializable]
public class TitleData
{
    public LocalizedString Title;

    [Tooltip("Smart String içindeki değişken ismi bla bla {pointer} bla bla")]
    public string TargetPointer;

    [Tooltip("{pointer} yerine gelecek değer")]
    public string ReplacedText;
    public void SetTitle()
    {
        // With Title "Score: {pointer}", TargetPointer "pointer" and ReplacedText "42", the
        // formatted string becomes "Score: 42".
        Dictionary<string, object> args = new Dictionary<string, object>
        {
            { TargetPointer, ReplacedText }
        };
        Title.Arguments = new[] { args };
    }
}
public class LocalizationTitleSetter : MonoBehaviour
{
    public TextMeshProUGUI PlaceableText;
    public TitleData[] Titles;

    private void Awake()
    {
        for(int i=0;i<Titles.Length;i++)
        {
            Titles[i].SetTitle();
        }
        
        // Any value set in the Inspector is replaced by the component on this object; if there is
        // none, the text and color calls do nothing.
        PlaceableText = GetComponent<TextMeshProUGUI>();

        if (PlaceableText != null)
        {
            PlaceableText.text = Titles[Titles.Length - 1].Title.GetLocalizedString();
        }
    }

    public void UpdatePointerText(string newText)
    {
        if (Titles.Length == 0) return;

        Titles[Titles.Length - 1].ReplacedText = newText;
        Titles[Titles.Length - 1].SetTitle();

        if (PlaceableText != null)
        {
            PlaceableText.text = Titles[Titles.Length - 1].Title.GetLocalizedString();
        }
    }

    public void SetColor(Color color)
    {
        if (PlaceableText != null)
        {
            PlaceableText.color = color;
        }
    }
}
