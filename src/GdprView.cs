/*
 * Shows the consent screen from the UI/GdprUI prefab. Page1 holds two toggles and a Play button;
 * Page2 is reached through the privacy policy button and left with Back. Both toggle handlers
 * apply the same rule, enabling Play only while both toggles are on. Play closes the view, starts
 * the launch sequence the first time consent is given, and then records that consent in the game
 * data manager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GdprView : ViewBase
{
    GameObject m_GdprUI;
    GameObject m_Page1;
    Toggle toggle_PrivacyPolicy;
    Image spr_PrivacyPolicy;
    Image spr_PrivacyPolicyBg;
    Button btn_PrivacyPolicy;

    Toggle toggle_Data;
    Image spr_Data;
    Image spr_DataBg;

    Button btn_Play;

    GameObject m_Page2;
    Button btn_Back;

    public override void Init()
    {
        m_GdprUI = Gutil.InstanceGameObject("UI/GdprUI", Singleton.Instance.m_UIMgr.GetCanvas().gameObject);

        m_Page1 = Gutil.FindChildInParent("Page1", m_GdprUI.transform);
        toggle_PrivacyPolicy = Gutil.FindChildInParent("toggle_ProvacyPolicy", m_Page1.transform).GetComponent<Toggle>();
        // Listeners are only attached here, so until a toggle changes, btn_Play keeps the state it
        // was instantiated with.
        toggle_PrivacyPolicy.onValueChanged.AddListener(OnPrivacyPolicyChange);
        btn_PrivacyPolicy = Gutil.FindChildInParent("btn_PrivacyPolicy", m_Page1.transform).GetComponent<Button>();
        btn_PrivacyPolicy.onClick.AddListener(OnClickPrivacyPolicy);
        toggle_Data = Gutil.FindChildInParent("toggle_Data", m_Page1.transform).GetComponent<Toggle>();
        toggle_Data.onValueChanged.AddListener(OnDataChange);
        btn_Play = Gutil.FindChildInParent("btn_Play", m_Page1.transform).GetComponent<Button>();
        btn_Play.onClick.AddListener(OnClickPlay);

        m_Page2 = Gutil.FindChildInParent("Page2", m_GdprUI.transform);
        btn_Back = Gutil.FindChildInParent("btn_Back", m_GdprUI.transform).GetComponent<Button>();
        btn_Back.onClick.AddListener(OnClickBack);
    }




    public override void Exit()
    {
        Object.Destroy(m_GdprUI);
    }

    /// <summary>
    /// The state argument is ignored and both toggles are read, so checking one while the other is
    /// off leaves Play disabled. Clearing the material removes the grey that SetColorGrey applied.
    /// </summary>
    void OnPrivacyPolicyChange(bool state)
    {
        if (toggle_PrivacyPolicy.isOn && toggle_Data.isOn)
        {
            btn_Play.interactable = true;
            btn_Play.GetComponent<Image>().material = null;
        }
        else
        {
            btn_Play.interactable = false;
            Gutil.SetColorGrey(btn_Play.GetComponent<Image>());
        }
    }
    /// <summary>
    /// Uses the same rule as OnPrivacyPolicyChange, because a change to either toggle must
    /// reevaluate both.
    /// </summary>
    void OnDataChange(bool state)
    {
        if (toggle_PrivacyPolicy.isOn && toggle_Data.isOn)
        {
            btn_Play.interactable = true;
            btn_Play.GetComponent<Image>().material = null;
        }
        else
        {
            btn_Play.interactable = false;
            Gutil.SetColorGrey(btn_Play.GetComponent<Image>());
        }
    }
    void OnClickBack()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        m_Page2.SetActive(false);
        m_Page1.SetActive(true);
    }
    void OnClickPlay()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        Singleton.Instance.m_UIMgr.CloseView(ViewName.Gdpr);


        // The flag is read before it is set, so InitLaunch runs only on the first acceptance;
        // later visits just close the view.
        if (Singleton.Instance.m_GameDataMgr.m_IsGdpr == false)
        {
            Singleton.Instance.InitLaunch();
        }
        Singleton.Instance.m_GameDataMgr.m_IsGdpr = true;
    }
    void OnClickPrivacyPolicy()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        // Swaps pages inside the same view, and OnClickBack reverses the swap.
        m_Page2.SetActive(true);
        m_Page1.SetActive(false);

    }


}
