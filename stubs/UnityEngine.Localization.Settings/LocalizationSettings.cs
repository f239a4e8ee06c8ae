// Stand-in for UnityEngine.Localization.Settings.LocalizationSettings: locales and string tables read
// from a plain JSON file that the host names, {"en": {"Table": {"Key": "Text"}}, "tr": {...}}; the first
// locale in the file is the default one. Selecting a locale refreshes every LocalizedString that has
// StringChanged subscribers.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.Localization.Settings
{
    public interface ILocalesProvider
    {
        List<Locale> Locales { get; }
    }

    public partial class LocalizationSettings : ScriptableObject
    {
        class LocalesProvider : ILocalesProvider
        {
            public List<Locale> Locales { get; } = new List<Locale>();
        }

        static readonly LocalesProvider locales = new LocalesProvider();
        static Dictionary<string, Dictionary<string, Dictionary<string, string>>> tables = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();
        static Locale selected;

        static LocalizationSettings()
        {
            Engine.Resetting += () => selected = locales.Locales.FirstOrDefault();
        }

        /// <summary>Host: reads the locales and their string tables from a JSON file (locale -> table -> key -> text)
        /// and selects the first locale. Kept across Engine.Reset, which selects the first locale again.</summary>
        public static void LoadTables(string path)
        {
            using var doc = JsonDocument.Parse(File.ReadAllText(path));
            tables = doc.RootElement.Deserialize<Dictionary<string, Dictionary<string, Dictionary<string, string>>>>();
            locales.Locales.Clear();
            foreach (var p in doc.RootElement.EnumerateObject()) locales.Locales.Add(Locale.CreateLocale(p.Name));
            SelectedLocale = locales.Locales.FirstOrDefault();
        }

        internal static string Lookup(string table, string key) =>
            selected != null && tables.TryGetValue(selected.Identifier.Code, out var t) && t.TryGetValue(table, out var entries)
            && entries.TryGetValue(key, out var text) ? text : null;

        public static ILocalesProvider AvailableLocales => locales;
        public static AsyncOperationHandle<LocalizationSettings> InitializationOperation => default;
        public static Locale SelectedLocale
        {
            get => selected;
            set
            {
                if (ReferenceEquals(selected, value)) return;
                selected = value;
                LocalizedString.RefreshAll();
            }
        }
    }
}
