/*
 * Gathers device facts for the rest of the game as static members: screen shape and density,
 * network reachability, device ids, the chosen language, consent flags and save paths.
 * InitializeScreenInfo must run before ScreenType, ScreenMatchValue, DPI or ScaledDensity are
 * read; until then they hold their default values. Language and both consent flags are kept in
 * PlayerPrefs, so they outlast a restart, while the rest are read fresh from Unity each time.
 */
using System.IO;
using UnityEngine;

// Device information: screen class and density, language, ids, consent flags and save paths.
public static class PhoneInfo
{
    // GDPR countries (EU, EEA, UK)
    const string euCountries = "AT BE BG HR CY CZ DK EE FI FR DE GR HU IE IT LV LT LU MT NL PL PT RO SK SI ES SE IS LI NO GB";

    public static eScreenType ScreenType { get; private set; }
    public static float ScreenMatchValue { get; private set; }
    public static float DPI { get; private set; }
    public static float ScaledDensity { get; private set; }

    public static void InitializeScreenInfo(Camera mainCamera)
    {
        // Height over width, so a portrait screen gives a value above 1: 1080x1920 gives 1.78
        // (Normal16_9), 1536x2048 gives 1.33 (Wide3_4) and 1080x2160 gives 2.0 (Wide18_9). Exactly
        // 1.55 or 1.89 also lands on Normal16_9, and a landscape screen, below 1, counts as
        // Wide3_4.
        float ratio = (float)Screen.height / Screen.width;
        if (ratio < 1.55f)
            ScreenType = eScreenType.Wide3_4;
        else if (ratio > 1.89f)
            ScreenType = eScreenType.Wide18_9;
        else
            ScreenType = eScreenType.Normal16_9;

        // wide screens fit the canvas by height; 0 keeps the scene's setting
        ScreenMatchValue = (ScreenType == eScreenType.Wide3_4) ? 1f : 0f;
        DPI = Screen.dpi;
        // Dots per inch over the 160 dpi baseline, so a 480 dpi screen gives 3.0; Unity reports 0
        // dpi when it cannot tell, and this is then 0 too.
        ScaledDensity = DPI / 160f; // Android dp
    }

    public static string UID { get { return SystemInfo.deviceUniqueIdentifier; } }
    public static string Model { get { return SystemInfo.deviceModel; } }
    // the game-service player id; no sign-in here, so empty (the save stays "Guest")
    public static string UserID { get { return string.Empty; } }

    public static bool IsEnableNetwork { get { return Application.internetReachability != NetworkReachability.NotReachable; } }

    // the chosen language is kept; the first time it follows the system language
    public static eLang Language
    {
        // The stored int is cast straight back to eLang, so the setter and getter must agree on
        // the enum's numbering.
        get { return PlayerPrefs.HasKey("Language") ? (eLang)PlayerPrefs.GetInt("Language") : systemLanguage(); }
        set { PlayerPrefs.SetInt("Language", (int)value); }
    }

    static eLang systemLanguage()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Korean: return eLang.KR;
            case SystemLanguage.Japanese: return eLang.JP;
            case SystemLanguage.ChineseTraditional: return eLang.ZhHant;
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified: return eLang.ZhHans;
            case SystemLanguage.German: return eLang.DE;
            case SystemLanguage.French: return eLang.FR;
            case SystemLanguage.Spanish: return eLang.ES;
            case SystemLanguage.Russian: return eLang.RU;
            case SystemLanguage.Thai: return eLang.TH;
            default: return eLang.EN;
        }
    }

    // consent given once is kept (set by the agreement windows)
    public static bool IsKRAgreementAccepted
    {
        get { return PlayerPrefs.GetInt("AgreementKR", 0) == 1; }
        set { PlayerPrefs.SetInt("AgreementKR", value ? 1 : 0); }
    }

    public static bool IsEUAgreementAccepted
    {
        get { return PlayerPrefs.GetInt("AgreementEU", 0) == 1; }
        set { PlayerPrefs.SetInt("AgreementEU", value ? 1 : 0); }
    }

    public static bool IsEUCountry()
    {
        // Matching is a substring test on the space-separated list, after upper-casing, so "de"
        // matches; the length check turns away anything that is not two characters.
        string iso = App.Instance.GetNativeInfo.CountryISOCode;
        return iso.Length == 2 && euCountries.Contains(iso.ToUpperInvariant());
    }

    public static string GetSavePath(eFile file)
    {
        return Path.Combine(Application.persistentDataPath, file + ".data");
    }

    public static string GetBackupSavePath(int slot)
    {
        string path = Path.Combine(Application.persistentDataPath, "Backup", slot.ToString());
        // Creates the folder if it is missing and does nothing if it exists, so callers always get
        // a folder they can write into, e.g. persistentDataPath/Backup/2 for slot 2.
        Directory.CreateDirectory(path);
        return path;
    }

    public static string GetEmergencyBackupSavePath()
    {
        return Path.Combine(Application.persistentDataPath, "EmergencyBackup.json");
    }
}
