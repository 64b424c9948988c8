/*
 * Sets the I2 Localization language from the device's system language each time this is enabled,
 * and wraps I2's translation lookup and current-language query. Only the twelve listed system
 * languages are mapped; any other leaves I2's current language as it was.
 */
using I2.Loc;
using UnityEngine;

public class LocalizationManager : Singleton<LocalizationManager> {
    private void OnEnable() {
        SetLanguage();
    }

    /// <summary>
    /// Every call is fully qualified because this class shares its name with I2's
    /// LocalizationManager. The argument is passed as the term to translate, and the result comes
    /// back in whatever language is current.
    /// </summary>
    public string GetString(string locale) {
        return I2.Loc.LocalizationManager.GetTranslation(locale);
    }

    public string GetCurrentLanguage() {
        return I2.Loc.LocalizationManager.CurrentLanguage;
    }

    /// <summary>
    /// Each string assigned here has to match a language name defined in the I2 sources, for
    /// example "Chinese (Simplified)", for the switch to select that language.
    /// </summary>
    private void SetLanguage() {
        var language = Application.systemLanguage;
        switch (language) {
            case SystemLanguage.ChineseSimplified:
                I2.Loc.LocalizationManager.CurrentLanguage = "Chinese (Simplified)";
                break;
            case SystemLanguage.English:
                I2.Loc.LocalizationManager.CurrentLanguage = "English";
                break;
            case SystemLanguage.French:
                I2.Loc.LocalizationManager.CurrentLanguage = "French";
                break;
            case SystemLanguage.Japanese:
                I2.Loc.LocalizationManager.CurrentLanguage = "Japanese";
                break;
            case SystemLanguage.Korean:
                I2.Loc.LocalizationManager.CurrentLanguage = "Korean";
                break;
            case SystemLanguage.Spanish:
                I2.Loc.LocalizationManager.CurrentLanguage = "Spanish";
                break;
            case SystemLanguage.Indonesian:
                I2.Loc.LocalizationManager.CurrentLanguage = "Indonesian";
                break;
            case SystemLanguage.German:
                I2.Loc.LocalizationManager.CurrentLanguage = "German";
                break;
            case SystemLanguage.Italian:
                I2.Loc.LocalizationManager.CurrentLanguage = "Italian";
                break;
            case SystemLanguage.ChineseTraditional:
                I2.Loc.LocalizationManager.CurrentLanguage = "Chinese (Traditional)";
                break;
            case SystemLanguage.Portuguese:
                I2.Loc.LocalizationManager.CurrentLanguage = "Portuguese";
                break;
            case SystemLanguage.Russian:
                I2.Loc.LocalizationManager.CurrentLanguage = "Russian";
                break;
        }
    }
}
