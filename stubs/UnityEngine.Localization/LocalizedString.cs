// Stand-in for UnityEngine.Localization.LocalizedString, Locale and LocaleIdentifier: a table + entry
// looked up in the selected locale's string tables (LocalizationSettings.LoadTables), with Smart-String
// placeholders ({0}, {name}, {name.member}, {value:F2}) filled from Arguments; StringChanged is raised on
// subscribe, on RefreshString and when the selected locale changes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;

namespace UnityEngine.Localization
{
    [Serializable]
    public partial class LocalizedString
    {
        public delegate void ChangeHandler(string value);

        [SerializeField] TableReference m_TableReference;
        [SerializeField] TableEntryReference m_TableEntryReference;

        // Subscribers live outside the instance, so that a copy made by Instantiate starts with none.
        static readonly Dictionary<LocalizedString, ChangeHandler> subscribed = new Dictionary<LocalizedString, ChangeHandler>(ReferenceEqualityComparer.Instance);
        static LocalizedString() { Engine.Resetting += () => subscribed.Clear(); }

        public LocalizedString() { }
        public LocalizedString(TableReference tableReference, TableEntryReference entryReference)
        {
            m_TableReference = tableReference;
            m_TableEntryReference = entryReference;
        }

        public IList<object> Arguments { get; set; }

        public event ChangeHandler StringChanged
        {
            add
            {
                subscribed[this] = subscribed.TryGetValue(this, out var h) ? h + value : value;
                value?.Invoke(GetLocalizedString());
            }
            remove
            {
                if (!subscribed.TryGetValue(this, out var h)) return;
                h -= value;
                if (h == null) subscribed.Remove(this); else subscribed[this] = h;
            }
        }

        public string GetLocalizedString() => GetLocalizedString(Arguments);
        string GetLocalizedString(IList<object> arguments)
        {
            string table = m_TableReference.TableCollectionName, key = m_TableEntryReference.Key;
            string text = LocalizationSettings.Lookup(table, key);
            return text == null ? $"No translation found for '{key}' in {table}" : SmartFormat(text, arguments);
        }

        public void RefreshString()
        {
            if (subscribed.TryGetValue(this, out var h)) h(GetLocalizedString());
        }
        internal static void RefreshAll()
        {
            foreach (var s in subscribed.Keys.ToList()) s.RefreshString();
        }

        public override string ToString() => $"{m_TableReference.TableCollectionName}/{m_TableEntryReference.Key}";

        // ---- Smart-String placeholders ----
        static string SmartFormat(string text, IList<object> args)
        {
            if (text.IndexOf('{') < 0) return text;
            var sb = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                int end = text[i] == '{' ? text.IndexOf('}', i) : -1;
                if (end < 0) { sb.Append(text[i]); continue; }
                string inner = text.Substring(i + 1, end - i - 1);
                sb.Append(Resolve(inner, args, out string value) ? value : text.Substring(i, end - i + 1));
                i = end;
            }
            return sb.ToString();
        }

        static bool Resolve(string placeholder, IList<object> args, out string result)
        {
            result = null;
            int colon = placeholder.IndexOf(':');
            string selector = colon < 0 ? placeholder : placeholder.Substring(0, colon);
            string format = colon < 0 ? null : placeholder.Substring(colon + 1);
            string[] path = selector.Split('.');
            object value = null;
            bool found = false;
            if (args != null && int.TryParse(path[0], out int index)) { found = index >= 0 && index < args.Count; if (found) value = args[index]; }
            else if (args != null)
                foreach (var a in args) if (Member(a, path[0], out value)) { found = true; break; }
            for (int i = 1; found && i < path.Length; i++) found = Member(value, path[i], out value);
            if (!found) return false;
            result = format != null && value is IFormattable f ? f.ToString(format, CultureInfo.CurrentCulture) : value?.ToString() ?? "";
            return true;
        }

        static bool Member(object source, string name, out object value)
        {
            value = null;
            if (source == null) return false;
            if (source is IDictionary d) { if (!d.Contains(name)) return false; value = d[name]; return true; }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public;
            var t = source.GetType();
            var p = t.GetProperty(name, flags);
            if (p != null && p.GetIndexParameters().Length == 0) { value = p.GetValue(source); return true; }
            var fi = t.GetField(name, flags);
            if (fi != null) { value = fi.GetValue(source); return true; }
            return false;
        }
    }

    [Serializable]
    public struct LocaleIdentifier
    {
        [SerializeField] string m_Code;
        public LocaleIdentifier(string code) { m_Code = code; }
        public string Code => m_Code ?? "";
        public override string ToString() => Code;
    }

    public partial class Locale : ScriptableObject
    {
        public LocaleIdentifier Identifier { get; set; }
        public string LocaleName { get => name; set => name = value; }
        public static Locale CreateLocale(string code)
        {
            string english;
            try { english = CultureInfo.GetCultureInfo(code).EnglishName; }
            catch (CultureNotFoundException) { english = code; }
            return new Locale { Identifier = new LocaleIdentifier(code), LocaleName = $"{english} ({code})" };
        }
        public override string ToString() => LocaleName;
    }
}
