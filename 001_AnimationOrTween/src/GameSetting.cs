/*
 * Caches the language index read from the PlayerPrefs key "lang" (default 0), with -1 meaning not
 * yet loaded, and writes it back whenever it is set.
 */
using UnityEngine;

public static class GameSetting
{
    private const string LANG = "lang";

    private static int Language = -1;

    public static int GetLanguageSetting()
    {
        if (Language < 0)
        {
            Language = PlayerPrefs.GetInt(LANG, 0);
        }
        return (Language >= 0) ? Language : 0;
    }

    public static void SetLanguageSetting(int langIndex)
    {
        Language = langIndex;
        PlayerPrefs.SetInt(LANG, Language);
    }
}
