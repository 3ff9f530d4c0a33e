/*
 * Keeps the chosen display language in PlayerPrefs and translates text keys through
 * ConfManager.Instance.LangInfos.
 */
using UnityEngine;
using SchoolMaster.Conf;

public static class LanguageTool
{
    /// <summary>
    /// PlayerPrefs key for the language setting. SChinese is used until Init finds a saved value.
    /// </summary>
    static string _save = "Language";
    static LanguageKind _kind = LanguageKind.SChinese;

    public static void Init()
    {
        if (PlayerPrefs.HasKey(_save))
        {
            _kind = (LanguageKind)PlayerPrefs.GetInt(_save);
        }
    }

    public static void Set(LanguageKind kind)
    {
        _kind = kind;

        PlayerPrefs.SetInt(_save, (int)kind);
        PlayerPrefs.Save();
    }

    public static string Get(this string info)
    {
        var confm = ConfManager.Instance;
        // Text with no LangInfos entry, or any kind other than SChinese and TChinese, is returned
        // unchanged, so literal or already translated text passes through.
        if (!confm.LangInfos.ContainsKey(info))
        {
            return info;
        }
        switch (_kind)
        {
            case LanguageKind.SChinese:
                return confm.LangInfos[info].schinese;
            case LanguageKind.TChinese:
                return confm.LangInfos[info].tchinese;
            default:
                return info;
        }
    }
}
