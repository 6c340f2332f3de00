/*
 * Lets the player pick one of ten languages with toggles and previews the choice on the view's own
 * title and OK labels. It commits the choice to the global language setting on OK or close. The
 * pending choice lives in m_Language: OnValueChange rebuilds it from all toggles and redraws the
 * two labels by passing it explicitly to GetInfo. Until a commit, the global setting keeps the old
 * language. Init selects the toggle for the current language before any user input, so the preview
 * starts from it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class LanguageView : ViewBase
{
    GameObject m_LanguageUI;
    Button btn_Close;
    Button btn_Ok;


    Toggle toggle_Cn;
    Toggle toggle_En;
    Toggle toggle_NL;
    Toggle toggle_FR;
    Toggle toggle_DE;
    Toggle toggle_IT;
    Toggle toggle_ML;
    Toggle toggle_PT;
    Toggle toggle_XB;
    Toggle toggle_TW;

    Text lbl_Title;
    Text lbl_Ok;

    /// <summary>
    /// Holds the pending selection, not yet global. If the global language matches none of the
    /// cases in Init, it stays Cn, and that is what OK or close would commit.
    /// </summary>
    Language m_Language = Language.Cn;

    public override void Init()
    {
        m_LanguageUI = Gutil.InstanceGameObject("UI/LanguageUI", Singleton.Instance.m_UIMgr.GetCanvas().gameObject);
        btn_Close = Gutil.FindChildInParent("btn_Close", m_LanguageUI.transform).GetComponent<Button>();
        btn_Close.onClick.AddListener(OnClickClose);
        btn_Ok = Gutil.FindChildInParent("btn_Ok", m_LanguageUI.transform).GetComponent<Button>();
        btn_Ok.onClick.AddListener(OnClickOk);


        toggle_Cn = Gutil.FindChildInParent("toggle_Cn", m_LanguageUI.transform).GetComponent<Toggle>();
        toggle_En = Gutil.FindChildInParent("toggle_En", m_LanguageUI.transform).GetComponent<Toggle>();
        toggle_NL = Gutil.FindChildInParent("toggle_NL", m_LanguageUI.transform).GetComponent<Toggle>();
        toggle_FR = Gutil.FindChildInParent("toggle_FR", m_LanguageUI.transform).GetComponent<Toggle>();
        toggle_DE = Gutil.FindChildInParent("toggle_DE", m_LanguageUI.transform).GetComponent<Toggle>();
        toggle_IT = Gutil.FindChildInParent("toggle_IT", m_LanguageUI.transform).GetComponent<Toggle>();
        toggle_ML = Gutil.FindChildInParent("toggle_ML", m_LanguageUI.transform).GetComponent<Toggle>();
        toggle_PT = Gutil.FindChildInParent("toggle_PT", m_LanguageUI.transform).GetComponent<Toggle>();
        toggle_XB = Gutil.FindChildInParent("toggle_XB", m_LanguageUI.transform).GetComponent<Toggle>();
        toggle_TW = Gutil.FindChildInParent("toggle_TW", m_LanguageUI.transform).GetComponent<Toggle>();

        // Every toggle shares one handler. The listeners are attached before Init sets isOn below,
        // so that assignment can already trigger OnValueChange.
        toggle_Cn.onValueChanged.AddListener(OnValueChange);
        toggle_En.onValueChanged.AddListener(OnValueChange);
        toggle_NL.onValueChanged.AddListener(OnValueChange);
        toggle_FR.onValueChanged.AddListener(OnValueChange);
        toggle_DE.onValueChanged.AddListener(OnValueChange);
        toggle_IT.onValueChanged.AddListener(OnValueChange);
        toggle_ML.onValueChanged.AddListener(OnValueChange);
        toggle_PT.onValueChanged.AddListener(OnValueChange);
        toggle_XB.onValueChanged.AddListener(OnValueChange);
        toggle_TW.onValueChanged.AddListener(OnValueChange);

        lbl_Title = Gutil.FindChildInParent("lbl_Title", m_LanguageUI.transform).GetComponent<Text>();
        lbl_Ok = Gutil.FindChildInParent("lbl_Ok", m_LanguageUI.transform).GetComponent<Text>();

        // Each case turns on the matching toggle and then calls OnValueChange directly. This
        // refreshes the labels even when the toggle was already on and no event fired. A language
        // with no case, such as Language.None, leaves every toggle and both labels as
        // instantiated.
        switch (Singleton.Instance.m_GameLanguage.m_Language)
        {
            case Language.Cn:
                toggle_Cn.isOn = true;
                OnValueChange(true);
                break;
            case Language.En:
                toggle_En.isOn = true;
                OnValueChange(true);
                break;
            case Language.NL:
                toggle_NL.isOn = true;
                OnValueChange(true);
                break;
            case Language.FR:
                toggle_FR.isOn = true;
                OnValueChange(true);
                break;
            case Language.DE:
                toggle_DE.isOn = true;
                OnValueChange(true);
                break;
            case Language.IT:
                toggle_IT.isOn = true;
                OnValueChange(true);
                break;
            case Language.ML:
                toggle_ML.isOn = true;
                OnValueChange(true);
                break;
            case Language.PT:
                toggle_PT.isOn = true;
                OnValueChange(true);
                break;
            case Language.XB:
                toggle_XB.isOn = true;
                OnValueChange(true);
                break;
            case Language.TW:
                toggle_TW.isOn = true;
                OnValueChange(true);
                break;
        }
    }

    public override void Exit()
    {
        Object.Destroy(m_LanguageUI);
    }

    /// <summary>
    /// The state argument is ignored. The checks run in a fixed order and the last toggle that is
    /// on wins, so with En and TW both on the result is TW. It also runs when a toggle turns off;
    /// if none is on, m_Language keeps its previous value.
    /// </summary>
    void OnValueChange(bool state)
    {
        if (toggle_Cn.isOn)
            m_Language = Language.Cn;
        if (toggle_En.isOn)
            m_Language = Language.En;
        if (toggle_NL.isOn)
            m_Language = Language.NL;
        if (toggle_FR.isOn)
            m_Language = Language.FR;
        if (toggle_DE.isOn)
            m_Language = Language.DE;
        if (toggle_IT.isOn)
            m_Language = Language.IT;
        if (toggle_ML.isOn)
            m_Language = Language.ML;
        if (toggle_PT.isOn)
            m_Language = Language.PT;
        if (toggle_XB.isOn)
            m_Language = Language.XB;
        if (toggle_TW.isOn)
            m_Language = Language.TW;

        // Passing m_Language previews the labels in the pending language rather than the global
        // one.
        lbl_Ok.text = Singleton.Instance.m_GameLanguage.GetInfo(30001, lbl_Ok, m_Language);
        lbl_Title.text = Singleton.Instance.m_GameLanguage.GetInfo(10011, lbl_Title, m_Language);
    }
    void OnClickOk()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        // The global setting changes only here and in OnClickClose, each time just before the view
        // is closed.
        Singleton.Instance.m_GameLanguage.m_Language = m_Language;
        Singleton.Instance.m_UIMgr.CloseView(ViewName.Language);
    }
    void OnClickClose()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        Singleton.Instance.m_GameLanguage.m_Language = m_Language;
        Singleton.Instance.m_UIMgr.CloseView(ViewName.Language);
    }
}
