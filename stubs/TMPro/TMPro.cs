// Stand-in for TextMeshPro (TMPro): text components record their text; TMP_InputField holds its text and
// raises onValueChanged when it changes (the host types by setting text).
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        string value = "";
        public virtual string text { get => value; set => this.value = value ?? ""; }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        string value = "";
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public TMP_Text textComponent { get; set; }
        public int characterLimit { get; set; }

        public string text { get => value; set => Set(value); }
        void Set(string input)
        {
            input ??= "";
            if (characterLimit > 0 && input.Length > characterLimit) input = input.Substring(0, characterLimit);
            if (input == value) return;
            value = input;
            if (textComponent != null) textComponent.text = value;
            onValueChanged.Invoke(value);
        }
    }
}
