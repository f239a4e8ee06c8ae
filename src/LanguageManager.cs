/*
 * Restores a saved locale once Unity Localization is ready and lets UI switch locales at runtime.
 * Each successful choice is saved under one PlayerPrefs key.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Localization.Settings;

public class LanguageManager : MonoBehaviour
{
    public const string LanguageSaveKey = "selectedLang";

    void Start()
    {
        StartCoroutine(InitializeLocale());
        Cursor.lockState = CursorLockMode.None;
    }

    private IEnumerator InitializeLocale()
    {
        // Yerelleştirme başlatılmasını bekle
        yield return LocalizationSettings.InitializationOperation;

        // Kaydedilmiş dil var mı?
        string savedLocaleCode = PlayerPrefs.GetString(LanguageSaveKey, "");
        // The empty default means no choice was saved, so the project's default locale stays in
        // place.
        if (!string.IsNullOrEmpty(savedLocaleCode))
        {
            yield return SetLocale(savedLocaleCode);
        }
    }

    public void ChangeLocale(string localeCode)
    {
        StartCoroutine(SetLocale(localeCode));
    }

    private IEnumerator SetLocale(string localeCode)
    {
        // Locales are matched by exact identifier code; an unknown code changes nothing and is not
        // saved.
        foreach (var locale in LocalizationSettings.AvailableLocales.Locales)
        {
            if (locale.Identifier.Code == localeCode)
            {
                LocalizationSettings.SelectedLocale = locale;
                // The code is saved only after the newly selected locale has finished loading.
                yield return LocalizationSettings.InitializationOperation;

                // Dil kodunu kaydet
                PlayerPrefs.SetString(LanguageSaveKey, localeCode);
                break;
            }
        }
    }
}
