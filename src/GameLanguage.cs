/*
 * Picks the display language and fills UI Text labels from the language table. The first read of
 * m_Language maps the device language to a Language value and saves it; later reads use the saved
 * value. The setter saves a new choice and raises UpdateLanguage. GetInfo looks up a row by key,
 * returns the text for the chosen language, and switches the label to one of two fonts taken from
 * Singleton at construction.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameLanguage
{
    public SystemLanguage m_SystemLanguage;
    Language language = Language.En;
    private Font m_HuaWen;
    private Font m_ArialRoundedBold;

    public GameLanguage()
    {
        // The fonts are copied once here, so Singleton must have them assigned before this object
        // is built.
        m_HuaWen =Singleton.Instance.m_Huawei;
        m_ArialRoundedBold = Singleton.Instance.m_ArialRoundedBold;
    }

    public Language m_Language
    {
        get
        {
            // UserLanguage 0 means no choice is saved yet; any system language without a case
            // falls back to En.
            if (PlayerPrefs.GetInt("UserLanguage", 0) == 0)
            {
                m_SystemLanguage = Application.systemLanguage;
                switch (m_SystemLanguage)
                {
                    case SystemLanguage.English:
                        language = Language.En;
                        break;
                    case SystemLanguage.ChineseSimplified:
                        language = Language.Cn;
                        break;
                    case SystemLanguage.French:
                        language = Language.FR;
                        break;
                    case SystemLanguage.German:
                        language = Language.DE;
                        break;
                    case SystemLanguage.Italian:
                        language = Language.IT;
                        break;
                    case SystemLanguage.Portuguese:
                        language = Language.PT;
                        break;
                    case SystemLanguage.Spanish:
                        language = Language.XB;
                        break;
                    case SystemLanguage.ChineseTraditional:
                        language = Language.TW;
                        break;
                    default:
                        language = Language.En;
                        break;
                }
                PlayerPrefs.SetInt("UserLanguage", 1);
                PlayerPrefs.SetInt("language", (int)language);
            }
            else
            {
                language = (Language)PlayerPrefs.GetInt("language", 1);
            }
            return language;
        }
        set
        {
            // Compares against the cached field, which stays En until the getter runs; an
            // unchanged value is neither saved nor announced.
            if (language == value)
            {
                return;
            }
            language = value;
            PlayerPrefs.SetInt("language", (int)value);
            Singleton.Instance.m_EventMgr.DisEvent(EventName.UpdateLanguage, null);
        }
    }

    public string GetInfo(int key,Text lbl,Language lan = Language.None)
    {
        string info = string.Empty;
        Td_Language.Param language = TableMgr.Instance.GetLanguage(key);
        // Language.None, the default, means the current m_Language is used.
        Language lanEnum = lan == Language.None ? m_Language : lan;
        // Each case also sets lbl's font, so lbl must not be null; a Language value with no case
        // returns an empty string and leaves the font unchanged.
        switch (lanEnum)
        {
            case Language.En:
                info = language.EN;
                lbl.font = m_HuaWen;
                break;
            case Language.Cn:
                info = language.CN;
                lbl.font = m_HuaWen;
                break;
            case Language.NL:
                info = language.NL;
                lbl.font = m_HuaWen;
                break;
            case Language.FR:
                info = language.FR;
                lbl.font = m_ArialRoundedBold;
                break;
            case Language.DE:
                info = language.DE;
                lbl.font = m_ArialRoundedBold;
                break;
            case Language.IT:
                info = language.IT;
                lbl.font = m_HuaWen;
                break;
            case Language.ML:
                info = language.ML;
                lbl.font = m_HuaWen;
                break;
            case Language.PT:
                info = language.PT;
                lbl.font = m_ArialRoundedBold;
                break;
            case Language.XB:
                info = language.XB;
                lbl.font = m_ArialRoundedBold;
                break;
            case Language.TW:
                info = language.TW;
                lbl.font = m_ArialRoundedBold;
                break;
        }
        return info;
    }
}
