/// <summary>
/// Thin wrappers over Lean Localization; a missing translation returns the key itself, so a lookup
/// never yields null.
/// </summary>
public static class LocalizationManager {
    public static string GetLanguage() {
        return Lean.Localization.LeanLocalization.CurrentLanguage;
    }

    public static string GetTranslation(string key) {
        string s = Lean.Localization.LeanLocalization.GetTranslationText(key);
        if(s == null) {
            return key;
        }
        return s;
    }
}
