/*
 * Builds and drives the main menu, which doubles as the level-complete screen: it spawns the
 * MainUI prefab, looks up its child widgets by name, and wires buttons, toggles and a drag trigger
 * to handlers here. The constructor flag picks the start or success layout. Five toggles choose an
 * upgrade type, and the m_UpgradeType setter re-runs InitData, which recolours the panel, rewrites
 * labels and costs, and decides through InitBtnState which buttons show. A random AdIndex offers
 * one upgrade for a rewarded ad instead of coins. Ad and event callbacks go through the shared
 * event manager and are matched by site name and request timestamp.
 */
#region using

using System;
using EventSystems = UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

#endregion

public class MainView : ViewBase{
    /// <summary>
    /// MainUI component added to the instantiated prefab root; every FindChildInParent lookup in
    /// Init searches under its transform, and Exit destroys it after the out animation.
    /// </summary>
    MainUI m_MainUI;
    Button btn_SwipeToBegin;
    GameObject SelectGameModel;
    Text lbl_SwipeToBegin;
    Image spr_Mask;

    /// <summary>
    /// Only one toggle's isOn is meant to be true at a time. OnToggleValueChange checks them in
    /// declaration order, so if several are on, the last one checked wins.
    /// </summary>
    Toggle toggle_Speed, toggle_Power, toggle_Time, toggle_Coin, toggle_OffTime;
    /// <summary>
    /// Blink markers light up when coins cover that upgrade's next level. Time has no marker, so
    /// InitBlink skips it.
    /// </summary>
    GameObject blink_Speed, blink_Power, blink_Coin, blink_OffTime;

    GameObject m_Title, m_TopLeft, m_TopRight, m_Success;

    Text lbl_Score, lbl_CurLevel, lbl_NextLevel, lbl_Progress;
    Slider Slider_Progress;
    Button btn_TapToContinue;
    Text lbl_TapToContinue;

    Image spr_Bg, spr_BgTitle;
    Text lbl_AttributeUpgradeTitle, lbl_AttributeUpgrade;
    Button btn_Upgrade;
    Image spr_Upgrade;
    Text lbl_Upgrade, lbl_Cost;
    Button btn_Free;
    Image spr_Free;
    Text lbl_Max;

    Button btn_Skin,btn_Weapon, btn_NoAds, btn_SettingOut;
    Button btn_Setting, btn_Language, btn_Gdpr, btn_MobileShake, btn_Sound, btn_Music,btn_Restore,btn_Rank;
    /// <summary>
    /// Tween on the settings panel. OnClickSetting plays it one way or the other depending on
    /// IsShowSetting.
    /// </summary>
    TweenPosition m_Setting;

    /// <summary>
    /// Badge under btn_Skin, shown when at least one unlocked skin is still flagged as new.
    /// </summary>
    GameObject skinNew;

    /// <summary>
    /// Animation on the "Down" child. Exit plays its "MoveOut" clip and takes the close delay from
    /// that clip's length.
    /// </summary>
    Animation m_Down;

    /// <summary>
    /// True while the settings panel is treated as shown, so the first settings click runs the hide
    /// branch.
    /// </summary>
    bool IsShowSetting=true;
    /// <summary>
    /// Set only by the constructor; chooses the success layout in InitUIState.
    /// </summary>
    bool m_IsSuccess;
    /// <summary>
    /// -1 means no free upgrade is offered. Otherwise it holds 0 or 1, which InitBtnState casts to
    /// UpgradeType to find the upgrade whose free button replaces the paid one.
    /// </summary>
    int AdIndex = -1;

    /// <summary>
    /// Latched by the start and continue handlers. A click and a BeginDrag on the same button can
    /// both fire, and this flag lets only the first one change game state and close the view.
    /// Nothing here clears it, so a view instance starts the game at most once.
    /// </summary>
    bool isClickOrDrag;

    /// <summary>
    /// Strong accent colours indexed by upgrade: Speed 0, Time 1, Power 2, Coin 3, OffTime 4, as
    /// InitData uses them for the title strip and both buttons.
    /// </summary>
    Color[] bgColors = {
        new Color (31 / 255f, 165 / 255f, 1),
        new Color (180 / 255f, 31 / 255f, 1),
        new Color (1, 98 / 255f, 31 / 255f),
        new Color (1, 210 / 255f, 31 / 255f),
        new Color (91 / 255f, 194 / 255f, 23 / 255f)
    };

    /// <summary>
    /// Pale background tints at the same indices as bgColors, applied to spr_Bg, so each upgrade
    /// pairs one strong colour with one light one.
    /// </summary>
    Color[] bgDiColors = {

        new Color (194 / 255f, 231 / 255f, 1),
        new Color (241 / 255f, 214 / 255f, 1),
        new Color (1, 216 / 255f, 214 / 255f),
        new Color (245 / 255f, 235 / 255f, 196 / 255f),
        new Color (215 / 255f, 245 / 255f, 196 / 255f)
    };

    UpgradeType upgradeType = UpgradeType.Power;
    /// <summary>
    /// Writing this property always calls InitData, even when the value is unchanged, so any
    /// assignment refreshes colours, labels, costs and button states.
    /// </summary>
    public UpgradeType m_UpgradeType{
        get { return upgradeType; }
        set {
            upgradeType = value;
            InitData ();
        }
    }

    /// <summary>
    /// isSuccess true builds the level-complete screen; the default builds the start screen.
    /// </summary>
    public MainView(bool isSuccess=false){
        m_IsSuccess = isSuccess;
    }

    /// <summary>
    /// Widget lookups must all finish before the Init* calls at the end, since those read the
    /// fields. The toggle listeners already fire InitData during setup, so spr_BgTitle,
    /// spr_Upgrade, spr_Free, spr_Bg, the labels and the blink objects have to be found before
    /// toggle_Speed is switched on.
    /// </summary>
    public override void Init(){
        m_MainUI = Gutil.InstanceGameObject ("UI/MainUI", Singleton.Instance.m_UIMgr.GetCanvas ().gameObject).AddComponent<MainUI>();

        btn_SwipeToBegin = Gutil.FindChildInParent ("btn_SwipeToBegin", m_MainUI.transform).GetComponent<Button> ();
        lbl_SwipeToBegin = Gutil.FindChildInParent ("lbl_SwipeToBegin", btn_SwipeToBegin.transform).GetComponent<Text> ();
        btn_SwipeToBegin.onClick.AddListener (OnClickSwipeToBegin);
        SelectGameModel = Gutil.FindChildInParent("SelectGameModel", m_MainUI.transform);
        // Besides onClick, a BeginDrag entry on the same button routes to the overload that takes
        // BaseEventData, so a swipe also starts the game.
        EventTrigger trigger = btn_SwipeToBegin.gameObject.AddComponent<EventTrigger> ();
        EventTrigger.Entry entry = new EventTrigger.Entry ();
        entry.eventID = EventTriggerType.BeginDrag;
        entry.callback = new EventTrigger.TriggerEvent ();
        entry.callback.AddListener (OnClickSwipeToBegin);
        trigger.triggers.Add (entry);

        spr_Mask = Gutil.FindChildInParent ("spr_Mask", m_MainUI.transform).GetComponent<Image> ();
        toggle_Speed =Gutil.FindChildInParent ("toggle_Speed", m_MainUI.transform).GetComponent<Toggle> ();
        toggle_Speed.onValueChanged.AddListener (OnToggleValueChange);
        toggle_Power =Gutil.FindChildInParent ("toggle_Power", m_MainUI.transform).GetComponent<Toggle> ();
        toggle_Power.onValueChanged.AddListener (OnToggleValueChange);
        toggle_Time =Gutil.FindChildInParent ("toggle_Time", m_MainUI.transform).GetComponent<Toggle> ();
        toggle_Time.onValueChanged.AddListener (OnToggleValueChange);
        toggle_Coin =Gutil.FindChildInParent ("toggle_Coin", m_MainUI.transform).GetComponent<Toggle> ();
        toggle_Coin.onValueChanged.AddListener (OnToggleValueChange);
        toggle_OffTime =Gutil.FindChildInParent ("toggle_OffTime", m_MainUI.transform).GetComponent<Toggle> ();
        toggle_OffTime.onValueChanged.AddListener (OnToggleValueChange);

        blink_Speed =Gutil.FindChildInParent ("blink_Speed", m_MainUI.transform);
        blink_Power =Gutil.FindChildInParent ("blink_Power", m_MainUI.transform);
        blink_Coin =Gutil.FindChildInParent ("blink_Coin", m_MainUI.transform);
        blink_OffTime =Gutil.FindChildInParent ("blink_OffTime", m_MainUI.transform);

        m_Down = Gutil.FindChildInParent ("Down", m_MainUI.transform).GetComponent<Animation> ();

        spr_Bg = Gutil.FindChildInParent ("spr_Bg", m_MainUI.transform).GetComponent<Image> ();
        spr_BgTitle = Gutil.FindChildInParent ("spr_BgTitle", m_MainUI.transform).GetComponent<Image> ();
        lbl_AttributeUpgradeTitle = Gutil.FindChildInParent ("lbl_AttributeUpgradeTitle", m_MainUI.transform).GetComponent<Text> ();
        lbl_AttributeUpgrade = Gutil.FindChildInParent ("lbl_AttributeUpgrade", m_MainUI.transform).GetComponent<Text> ();

        btn_Upgrade = Gutil.FindChildInParent ("btn_Upgrade", m_MainUI.transform).GetComponent<Button> ();
        btn_Upgrade.onClick.AddListener (OnClickUpgrade);
        spr_Upgrade = btn_Upgrade.GetComponent<Image> ();
        lbl_Upgrade = Gutil.FindChildInParent ("lbl_Upgrade", m_MainUI.transform).GetComponent<Text> ();
        lbl_Cost = Gutil.FindChildInParent ("lbl_Cost", m_MainUI.transform).GetComponent<Text> ();

        btn_Free = Gutil.FindChildInParent ("btn_Free", m_MainUI.transform).GetComponent<Button> ();
        btn_Free.onClick.AddListener (OnClickFree);
        spr_Free = btn_Free.GetComponent<Image> ();

        lbl_Max = Gutil.FindChildInParent ("lbl_Max", m_MainUI.transform).GetComponent<Text> ();

        // Setting isOn fires the listener only if the value changes, so the explicit call that
        // follows makes sure InitData runs once with Speed selected either way. At this point
        // AdIndex is still -1, so no free button shows yet.
        toggle_Speed.isOn = true;
        OnToggleValueChange (true);

        btn_Skin = Gutil.FindChildInParent ("btn_Skin", m_MainUI.transform).GetComponent<Button> ();
        btn_Skin.onClick.AddListener (OnClickSkin);
        skinNew = Gutil.FindChildInParent ("SkinNew", btn_Skin.transform);

        btn_Weapon = Gutil.FindChildInParent ("btn_Weapon", m_MainUI.transform).GetComponent<Button> ();
        btn_Weapon.onClick.AddListener (OnClickWeapon);
        btn_NoAds = Gutil.FindChildInParent ("btn_NoAds", m_MainUI.transform).GetComponent<Button> ();
        btn_NoAds.onClick.AddListener (OnClickNoAds);

        btn_SettingOut = Gutil.FindChildInParent ("btn_SettingOut", m_MainUI.transform).GetComponent<Button> ();
        btn_SettingOut.onClick.AddListener (OnClickSetting);

        btn_Rank = Gutil.FindChildInParent ("btn_Rank", m_MainUI.transform).GetComponent<Button> ();
        btn_Rank.onClick.AddListener (OnClickRank);

        btn_Setting = Gutil.FindChildInParent ("btn_Setting", m_MainUI.transform).GetComponent<Button> ();
        btn_Setting.onClick.AddListener (OnClickSetting);
        btn_Language = Gutil.FindChildInParent ("btn_Language", m_MainUI.transform).GetComponent<Button> ();
        btn_Language.onClick.AddListener (OnClickLanguage);
        btn_Gdpr = Gutil.FindChildInParent ("btn_Gdpr", m_MainUI.transform).GetComponent<Button> ();
        btn_Gdpr.onClick.AddListener (OnClickGdpr);
        btn_MobileShake = Gutil.FindChildInParent ("btn_MobleShake", m_MainUI.transform).GetComponent<Button> ();
        btn_MobileShake.onClick.AddListener (OnClickMobileShake);
        btn_Sound = Gutil.FindChildInParent ("btn_Sound", m_MainUI.transform).GetComponent<Button> ();
        btn_Sound.onClick.AddListener (OnClickSound);
        btn_Music = Gutil.FindChildInParent ("btn_Music", m_MainUI.transform).GetComponent<Button> ();
        btn_Music.onClick.AddListener (OnClickMusic);
        btn_Restore = Gutil.FindChildInParent ("btn_Restore", m_MainUI.transform).GetComponent<Button> ();
        btn_Restore.onClick.AddListener (OnClickRestore);
        m_Setting = Gutil.FindChildInParent ("Setting", m_MainUI.transform).GetComponent<TweenPosition> ();



        m_Title = Gutil.FindChildInParent ("Title", m_MainUI.transform);
        m_TopLeft = Gutil.FindChildInParent ("TopLeft", m_MainUI.transform);
        m_TopRight = Gutil.FindChildInParent ("TopRight", m_MainUI.transform);
        m_Success = Gutil.FindChildInParent ("Sucess", m_MainUI.transform);
        lbl_Score = Gutil.FindChildInParent ("lbl_Score", m_MainUI.transform).GetComponent<Text> ();
        lbl_CurLevel = Gutil.FindChildInParent ("lbl_CurLevel", m_MainUI.transform).GetComponent<Text> ();
        lbl_NextLevel = Gutil.FindChildInParent ("lbl_NextLevel", m_MainUI.transform).GetComponent<Text> ();
        lbl_Progress = Gutil.FindChildInParent ("lbl_Progress", m_MainUI.transform).GetComponent<Text> ();
        Slider_Progress = Gutil.FindChildInParent ("Slider_Progress", m_MainUI.transform).GetComponent<Slider> ();

        btn_TapToContinue = Gutil.FindChildInParent ("btn_TapToContinue", m_MainUI.transform).GetComponent<Button> ();
        btn_TapToContinue.onClick.AddListener (OnClickTapToContinue);
        lbl_TapToContinue = Gutil.FindChildInParent ("lbl_TapToContinue", m_MainUI.transform).GetComponent<Text> ();


        // Order matters here. InitUIState may roll AdIndex and advance the level, and the InitData
        // that follows re-evaluates the buttons with that roll.
        InitOffLine ();
        InitUIState ();
        InitGdpr ();
        InitData ();
        InitSetting ();
        InitSkinNew ();

        // The mask colour comes from the saved skin id in the skin table, but UpdateBgCallBack on
        // the next line sets it again from the wall's current skin, so the wall's value is what
        // stays.
        Td_Skin.Param skin= TableMgr.Instance.GetSkin (Singleton.Instance.m_GameDataMgr.m_SkinId);
        spr_Mask.color = Gutil.StringToColor (skin.MainBgColor);
        UpdateBgCallBack (0, null);
        // Label colours follow Gutil.SkinChangeColor: white text on skins where it returns true,
        // black otherwise. The continue label is semi-transparent in both cases (alpha 180/255 or
        // 130/255).
        if (Gutil.SkinChangeColor ()) {
            lbl_SwipeToBegin.color = Color.white;
            lbl_TapToContinue.color = new Color(1, 1, 1, 180 / 255f);
        } else {
            lbl_SwipeToBegin.color = Color.black;
            lbl_TapToContinue.color = new Color(0, 0, 0, 130 / 255f);
        }

        // Runs after InitUIState has set AdIndex. Switching on the matching toggle fires
        // OnToggleValueChange, so the panel opens on the upgrade that is offered for free.
        InitAdState ();
        // Both the no-ads and GDPR buttons start hidden whatever the saved state, although their
        // click handlers stay attached.
        btn_NoAds.gameObject.SetActive (false);

        btn_Gdpr.gameObject.SetActive (false);
    }

    /// <summary>
    /// Maps the rolled AdIndex to a toggle: 0 selects Speed and 1 selects Power. With -1 the
    /// toggles keep their current state.
    /// </summary>
    void InitAdState(){
        if (AdIndex != -1 && AdIndex == 0) {
            toggle_Speed.isOn = true;
        } else if(AdIndex != -1 && AdIndex == 1){
            toggle_Power.isOn = true;
        }
    }

    void InitGdpr(){
    }

    /// <summary>
    /// In success mode this hides the start widgets, shows the "Sucess" panel, fills the score and,
    /// if an "Upgrade" ad is available, rolls AdIndex. Then it records the play and advances
    /// m_ActionLevel. InitSuccess runs before the increment, so it shows the level just finished.
    /// </summary>
    void InitUIState(){
        if (m_IsSuccess) {
            SelectGameModel.gameObject.SetActive (false);
            btn_SwipeToBegin.gameObject.SetActive (false);
            m_Title.SetActive (false);
            m_TopLeft.SetActive (false);
            m_TopRight.SetActive (false);
            m_Success.SetActive (true);
            InitSuccess ();

            if (Singleton.Instance.m_GSdk.AdAvailable ("Upgrade")) {
                // Integer Random.Range excludes its upper bound, so this yields 0 or 1.
                AdIndex =UnityEngine.Random.Range (0, 2);
                if(AdIndex>=2){
                    AdIndex = 1;
                }
            }
            lbl_Score.text = Gutil.ConvertNum (Singleton.Instance.m_GameMgr.m_GameScore);
            if (!Singleton.Instance.m_GameDataMgr.m_IsNoAds) {
                Singleton.Instance.m_GSdk.AdAvailable ("PerLevel");
            }
             
            // Counts the finished play and lets CheckSkin react to the new counts, before the
            // level number moves on.
            Singleton.Instance.m_GameDataMgr.m_PlayAction++;
            Singleton.Instance.m_GameDataMgr.CheckSkin ();
            // Logs the win in buckets of five levels using integer division. Levels 1 to 5 log
            // "5", 6 to 10 log "10"; for example, level 7 gives ((7-1)/5+1)*5 = (1+1)*5 = 10.
            Singleton.Instance.m_GSdk.LogEvent(((((Singleton.Instance.m_GameDataMgr.m_ActionLevel-1)/5)+1)*5).ToString(),"WinAction");
            Singleton.Instance.m_GameDataMgr.m_ActionLevel++;
        } else {
            // On the start screen, the game-mode selector is switched on once m_ActionLevel
            // reaches 12. Below that it keeps whatever state the prefab gave it.
            if (Singleton.Instance.m_GameDataMgr.m_ActionLevel >= 12) {
                SelectGameModel.SetActive(true);
            }
        }
        
        // The UnLockSurvival popup appears once per install. The PlayerPrefs flag is set to 1
        // right after it is spawned, so later views at level 12 or above skip it.
        if(Singleton.Instance.m_GameDataMgr.m_ActionLevel>=12 && PlayerPrefs.GetInt("UnLockSurvival", 0) != 1){
            GameObject c=Gutil.InstanceGameObject("UI/UnLockSurvival", m_MainUI.gameObject);
            c.AddComponent<UnLockSurvival>();
            PlayerPrefs.SetInt("UnLockSurvival", 1);
        }
    }

    /// <summary>
    /// Each AddEvent here has a matching RemoveEvent in OnUnRegister. A new subscription has to be
    /// added to both, or a closed view keeps receiving callbacks.
    /// </summary>
    public override void OnRegister(){
        Singleton.Instance.m_EventMgr.AddEvent (EventName.UpdateLanguage, UpdateLanguageCallBack);
        Singleton.Instance.m_EventMgr.AddEvent (EventName.AdRequestCallBack, AdRequestCallBack);
        Singleton.Instance.m_EventMgr.AddEvent (EventName.AdMoiveEnd, AdMoiveEndCallBack);
        Singleton.Instance.m_EventMgr.AddEvent (EventName.AdClose, AdCloseCallBack);
        Singleton.Instance.m_EventMgr.AddEvent (EventName.BuySubscriptionSucess, BuySubscriptionSucess);
        Singleton.Instance.m_EventMgr.AddEvent (EventName.UpdateBg, UpdateBgCallBack);
    }

    public override void OnUnRegister(){
        Singleton.Instance.m_EventMgr.RemoveEvent (EventName.UpdateLanguage, UpdateLanguageCallBack);
        Singleton.Instance.m_EventMgr.RemoveEvent (EventName.AdRequestCallBack, AdRequestCallBack);
        Singleton.Instance.m_EventMgr.RemoveEvent (EventName.AdMoiveEnd, AdMoiveEndCallBack);
        Singleton.Instance.m_EventMgr.RemoveEvent (EventName.AdClose, AdCloseCallBack);
        Singleton.Instance.m_EventMgr.RemoveEvent (EventName.BuySubscriptionSucess, BuySubscriptionSucess);
        Singleton.Instance.m_EventMgr.RemoveEvent (EventName.UpdateBg, UpdateBgCallBack);
    }

    /// <summary>
    /// When another view closes and this one is active again, only the skin badge is refreshed,
    /// since the skin screen may have cleared the new flags.
    /// </summary>
    public override void BackToMe(){
        InitSkinNew ();
    }

    /// <summary>
    /// Plays the MoveOut clip, tells MainUI to close 0.1 s before the clip ends, and schedules
    /// destruction of the MainUI component after the same delay. For a 0.5 s clip, both happen at
    /// 0.4 s.
    /// </summary>
    public override void Exit(){
        m_Down.Play ("MoveOut");
        m_MainUI.CloseMain (m_Down ["MoveOut"].length-0.1f);

        Singleton.Instance.m_TimeUtil.AddTimer (new TimerData (m_Down ["MoveOut"].length - 0.1f, () => {
            UnityEngine.GameObject.Destroy(m_MainUI);
        }));
    }

    /// <summary>
    /// Handles the UpdateBg event and also runs directly from Init with id 0 and null param, which
    /// it ignores. It recolours the mask from the wall's skin and re-applies the white or black
    /// label scheme.
    /// </summary>
    void UpdateBgCallBack(int id,object param){
        Td_Skin.Param skin=Singleton.Instance.m_GameMgr.m_Wall.m_skin;
        spr_Mask.color = Gutil.StringToColor (skin.MainBgColor);
        if (Gutil.SkinChangeColor ()) {
            lbl_SwipeToBegin.color = Color.white;
            lbl_TapToContinue.color = new Color(1, 1, 1, 180 / 255f);
        } else {
            lbl_SwipeToBegin.color = Color.black;
            lbl_TapToContinue.color = new Color(0, 0, 0, 130 / 255f);
        }
    }

    /// <summary>
    /// After a language change, only the title of the selected upgrade is re-fetched. The value
    /// line is rebuilt only for Speed, so the other types keep their numeric text, which does not
    /// depend on language.
    /// </summary>
    void UpdateLanguageCallBack(int id,object param){
        switch (upgradeType) {
        case UpgradeType.Speed:
            lbl_AttributeUpgradeTitle.text = Singleton.Instance.m_GameLanguage.GetInfo (10001, lbl_AttributeUpgradeTitle);
            // The Speed value shows level + 2, so level 1 reads "3" followed by the localized
            // unit.
            lbl_AttributeUpgrade.text = (Singleton.Instance.m_GameDataMgr.m_SpeedLevel + 2) + " " + Singleton.Instance.m_GameLanguage.GetInfo (10002, lbl_AttributeUpgrade);
            break;
        case UpgradeType.Power:
            lbl_AttributeUpgradeTitle.text = Singleton.Instance.m_GameLanguage.GetInfo (10003, lbl_AttributeUpgradeTitle);
            break;
        case UpgradeType.Time:
            lbl_AttributeUpgradeTitle.text = Singleton.Instance.m_GameLanguage.GetInfo (10009, lbl_AttributeUpgradeTitle);
            break;
        case UpgradeType.Coin:
            lbl_AttributeUpgradeTitle.text = Singleton.Instance.m_GameLanguage.GetInfo (10004, lbl_AttributeUpgradeTitle);
            break;
        case UpgradeType.OffTime:
            lbl_AttributeUpgradeTitle.text = Singleton.Instance.m_GameLanguage.GetInfo (10005, lbl_AttributeUpgradeTitle);
            break;
        }
    }


    /// <summary>
    /// If the data manager says offline earnings are due, the offline view is shown on top of this
    /// one during Init.
    /// </summary>
    void InitOffLine(){
        if (Singleton.Instance.m_GameDataMgr.IsShowOffline ()) {
            Singleton.Instance.m_UIMgr.Show (ViewName.OffLine,new OffLineUI());
        }
    }

    /// <summary>
    /// Each case sets the colour pair for the selected upgrade, its title and value text, and the
    /// cost of the next level from GetLevelUpCoin. InitBtnState then sets which buttons show and
    /// whether they are enabled. Every coin change on this screen is followed by a call here,
    /// through OnClickUpgrade, UpdateLevel or the setter.
    /// </summary>
    void InitData(){
        switch (upgradeType) {
        case UpgradeType.Speed:
            spr_BgTitle.color = bgColors [0];
            spr_Upgrade.color = bgColors [0];
            spr_Free.color = bgColors [0];
            spr_Bg.color = bgDiColors [0];
            lbl_AttributeUpgradeTitle.text = Singleton.Instance.m_GameLanguage.GetInfo (10001, lbl_AttributeUpgradeTitle);
            lbl_AttributeUpgrade.text = (Singleton.Instance.m_GameDataMgr.m_SpeedLevel + 2) + " " + Singleton.Instance.m_GameLanguage.GetInfo (10002, lbl_AttributeUpgrade);
            lbl_Cost.text = Gutil.ConvertNum(GetLevelUpCoin (Singleton.Instance.m_GameDataMgr.m_SpeedLevel));
            break;
        case UpgradeType.Power:
            spr_BgTitle.color = bgColors [2];
            spr_Upgrade.color = bgColors [2];
            spr_Free.color = bgColors [2];
            spr_Bg.color = bgDiColors [2];
            lbl_AttributeUpgradeTitle.text = Singleton.Instance.m_GameLanguage.GetInfo (10003, lbl_AttributeUpgradeTitle);
            // Power, Coin and OffTime share a 10% per level display: level 1 shows (0*0.1+1)*100 =
            // 100%, and level 3 shows (2*0.1+1)*100 = 120%. Float ToString has no format here,
            // unlike the Time case.
            lbl_AttributeUpgrade.text = (((Singleton.Instance.m_GameDataMgr.m_PowerLevel-1)*0.1f+1)*100).ToString ()+"%";
            lbl_Cost.text = Gutil.ConvertNum(GetLevelUpCoin (Singleton.Instance.m_GameDataMgr.m_PowerLevel));
            break;
        case UpgradeType.Time:
            spr_BgTitle.color = bgColors [1];
            spr_Upgrade.color = bgColors [1];
            spr_Free.color = bgColors [1];
            spr_Bg.color = bgDiColors [1];
            lbl_AttributeUpgradeTitle.text = Singleton.Instance.m_GameLanguage.GetInfo (10009, lbl_AttributeUpgradeTitle);
			// Time shows Gutil.GetItemTime on a 10 second base as a whole percentage. If it
			// returned 12, the label would read 120%.
			lbl_AttributeUpgrade.text = ((Gutil.GetItemTime(10f)/10f)*100).ToString ("f0")+"%";
            lbl_Cost.text =Gutil.ConvertNum(GetLevelUpCoin (Singleton.Instance.m_GameDataMgr.m_TimeLevel));
            break;
        case UpgradeType.Coin:
            spr_BgTitle.color = bgColors [3];
            spr_Upgrade.color = bgColors [3];
            spr_Free.color = bgColors [3];
            spr_Bg.color = bgDiColors [3];
            lbl_AttributeUpgradeTitle.text = Singleton.Instance.m_GameLanguage.GetInfo (10004, lbl_AttributeUpgradeTitle);
            lbl_AttributeUpgrade.text = (((Singleton.Instance.m_GameDataMgr.m_CoinLevel-1)*0.1f+1)*100).ToString ()+"%";
            lbl_Cost.text =Gutil.ConvertNum(GetLevelUpCoin (Singleton.Instance.m_GameDataMgr.m_CoinLevel));
            break;
        case UpgradeType.OffTime:
            spr_BgTitle.color = bgColors [4];
            spr_Upgrade.color = bgColors [4];
            spr_Free.color = bgColors [4];
            spr_Bg.color = bgDiColors [4];
            lbl_AttributeUpgradeTitle.text = Singleton.Instance.m_GameLanguage.GetInfo (10005, lbl_AttributeUpgradeTitle);
            lbl_AttributeUpgrade.text = (((Singleton.Instance.m_GameDataMgr.m_OffLineLevel-1)*0.1f+1)*100).ToString ()+"%";
            lbl_Cost.text = Gutil.ConvertNum(GetLevelUpCoin (Singleton.Instance.m_GameDataMgr.m_OffLineLevel));
            break;
        default:
            break;
        }

        InitBtnState ();
    }

    /// <summary>
    /// First chooses between the free button and the paid one, then sets the paid button's enabled
    /// state and grey look per type. The paid button's state is updated even when it is hidden, so
    /// it is already correct when AdMoiveEndCallBack swaps it back.
    /// </summary>
    void InitBtnState(){
        // The free offer appears only on the upgrade whose enum value equals AdIndex. Re-enabling
        // interactable here undoes the lock OnClickFree applies while an ad is pending.
        if (AdIndex != -1 && m_UpgradeType == (UpgradeType)AdIndex) {
            btn_Free.gameObject.SetActive (true);
            btn_Free.interactable = true;
            btn_Upgrade.gameObject.SetActive (false);
        } else {
            btn_Free.gameObject.SetActive (false);
            btn_Upgrade.gameObject.SetActive (true);
        }
        // For paid upgrades, the button is enabled with the default material when coins cover
        // GetLevelUpCoin for the current level, and greyed out otherwise.
        switch (m_UpgradeType) {
        case UpgradeType.Speed:
                if (Singleton.Instance.m_GameDataMgr.m_Coin >= GetLevelUpCoin (Singleton.Instance.m_GameDataMgr.m_SpeedLevel)) {
                btn_Upgrade.interactable=true;
                spr_Upgrade.material = null;
            } else {
                btn_Upgrade.interactable=false;
                Gutil.SetColorGrey (spr_Upgrade);
            }
            lbl_Max.gameObject.SetActive (false);
            lbl_Cost.gameObject.SetActive (true);
            break;
        case UpgradeType.Power:
                if (Singleton.Instance.m_GameDataMgr.m_Coin >= GetLevelUpCoin (Singleton.Instance.m_GameDataMgr.m_PowerLevel)) {
                    btn_Upgrade.interactable = true;
                spr_Upgrade.material = null;
            } else {
                    btn_Upgrade.interactable = false;
                Gutil.SetColorGrey (spr_Upgrade);
            }
            lbl_Max.gameObject.SetActive (false);
            lbl_Cost.gameObject.SetActive (true);
            break;
        case UpgradeType.Time:
			// Time is the only upgrade capped in this view. From level 40 the cost label is
			// replaced by lbl_Max and the button is disabled whatever the coin balance.
			if (Singleton.Instance.m_GameDataMgr.m_TimeLevel>=40) {
                lbl_Max.gameObject.SetActive (true);
                lbl_Cost.gameObject.SetActive (false);
                btn_Upgrade.interactable=false;
                Gutil.SetColorGrey (spr_Upgrade);
            } else {
                lbl_Max.gameObject.SetActive (false);
                lbl_Cost.gameObject.SetActive (true);
                if (Singleton.Instance.m_GameDataMgr.m_Coin >= GetLevelUpCoin (Singleton.Instance.m_GameDataMgr.m_TimeLevel)) {
                    btn_Upgrade.interactable=true;
                    spr_Upgrade.material = null;
                } else {
                    btn_Upgrade.interactable=false;
                    Gutil.SetColorGrey (spr_Upgrade);
                }
            }
            break;
        case UpgradeType.Coin:
            lbl_Max.gameObject.SetActive (false);
            lbl_Cost.gameObject.SetActive (true);
                if (Singleton.Instance.m_GameDataMgr.m_Coin >= GetLevelUpCoin (Singleton.Instance.m_GameDataMgr.m_CoinLevel)) {
                btn_Upgrade.interactable=true;
                spr_Upgrade.material = null;
            } else {
                btn_Upgrade.interactable=false;
                Gutil.SetColorGrey (spr_Upgrade);
            }
            break;
        case UpgradeType.OffTime:
            lbl_Max.gameObject.SetActive (false);
            lbl_Cost.gameObject.SetActive (true);
                if (Singleton.Instance.m_GameDataMgr.m_Coin >= GetLevelUpCoin (Singleton.Instance.m_GameDataMgr.m_OffLineLevel)) {
                btn_Upgrade.interactable=true;
                spr_Upgrade.material = null;
            } else {
                btn_Upgrade.interactable=false;
                Gutil.SetColorGrey (spr_Upgrade);
            }
            break;
        default:
            break;
        }
		InitBlink ();
    }

	/// <summary>
	/// Lights each blink marker when the coin balance covers that upgrade's next level, whichever
	/// upgrade is selected. Time is not checked here.
	/// </summary>
	void InitBlink(){
        if (Singleton.Instance.m_GameDataMgr.m_Coin >= GetLevelUpCoin (Singleton.Instance.m_GameDataMgr.m_SpeedLevel)) {
            blink_Speed.gameObject.SetActive (true);
        } else {
            blink_Speed.gameObject.SetActive (false);
        }
        if (Singleton.Instance.m_GameDataMgr.m_Coin >= GetLevelUpCoin (Singleton.Instance.m_GameDataMgr.m_PowerLevel)) {
            blink_Power.SetActive (true);
        } else {
            blink_Power.SetActive (false);
        }
        if (Singleton.Instance.m_GameDataMgr.m_Coin >= GetLevelUpCoin (Singleton.Instance.m_GameDataMgr.m_CoinLevel)) {
            blink_Coin.SetActive (true);
        } else {
            blink_Coin.SetActive (false);
        }
        if (Singleton.Instance.m_GameDataMgr.m_Coin >= GetLevelUpCoin (Singleton.Instance.m_GameDataMgr.m_OffLineLevel)) {
            blink_OffTime.SetActive (true);
        } else {
            blink_OffTime.SetActive (false);
        }
	}

    /// <summary>
    /// Scans the whole skin table. The badge shows if any skin is both unlocked and still marked
    /// new, and hides if none is, including when the list is empty.
    /// </summary>
    void InitSkinNew(){
        bool skinNewState = false;
        var skinList = TableMgr.Instance.GetSkinList ();
        for (int i = 0; i < skinList.Count; i++) {
            if (Singleton.Instance.m_GameDataMgr.IsUnLockSkin (skinList [i].SkinId)) {
                if(Singleton.Instance.m_GameDataMgr.IsSkinNew(skinList[i].SkinId)){
                    skinNewState = true;
                }
            }
        }
        skinNew.gameObject.SetActive (skinNewState);
    }

    /// <summary>
    /// The BeginDrag path from the EventTrigger. It shares the isClickOrDrag latch with the onClick
    /// overload, so a drag that also ends in a click starts the game only once.
    /// </summary>
    void OnClickSwipeToBegin(EventSystems.BaseEventData data){
        if (isClickOrDrag) {
            return;
        }
        isClickOrDrag = true;

        Singleton.Instance.m_GameMgr.m_GameState = GameState.Ready;
        Singleton.Instance.m_UIMgr.CloseView (ViewName.Main);
    }

    /// <summary>
    /// The onClick path of the same button: it sets the state to Ready and closes this view through
    /// the UI manager.
    /// </summary>
    void OnClickSwipeToBegin(){
        if (isClickOrDrag) {
            return;
        }
        isClickOrDrag = true;

        Singleton.Instance.m_GameMgr.m_GameState = GameState.Ready;
        Singleton.Instance.m_UIMgr.CloseView (ViewName.Main);
    }



    /// <summary>
    /// Continue button on the success screen, guarded by the same latch. Before closing, it fires
    /// UpdateBg and UpdatePlayer when random skin or weapon is on, so the next level starts with
    /// the new look.
    /// </summary>
    void OnClickTapToContinue(){
        if (isClickOrDrag) {
            return;
        }
        isClickOrDrag = true;

        Singleton.Instance.m_MusicMgr.PlayerSoundNormal ();

        if (Singleton.Instance.m_GameDataMgr.IsRandomSkin) {
            Singleton.Instance.m_EventMgr.DisEvent (EventName.UpdateBg);
        }
        if (Singleton.Instance.m_GameDataMgr.IsWeaponRandom) {
            Singleton.Instance.m_EventMgr.DisEvent (EventName.UpdatePlayer);
        }
        // The between-level ad is considered only after level 5 and when no-ads is not owned. The
        // timestamp is kept so a later AdRequestCallBack with the same adReqTime can still display
        // it.
        if (Singleton.Instance.m_GameDataMgr.m_ActionLevel > 5 &&!Singleton.Instance.m_GameDataMgr.m_IsNoAds) {
            PerLevelTimer=TimeUtil.GetNowTimeFrom1970();
            if (Singleton.Instance.m_GSdk.AdAvailable ("PerLevel",PerLevelTimer)) {
                Singleton.Instance.m_GSdk.DisplayAd ("PerLevel",PerLevelTimer);
            }
        }
        Singleton.Instance.m_GameMgr.m_GameState=GameState.Ready;
        Singleton.Instance.m_UIMgr.CloseView (ViewName.Main);
    }

    /// <summary>
    /// Each case checks the balance again even though the button should be disabled when coins are
    /// short. It then subtracts the cost of the current level before raising it, so the price paid
    /// is the one shown on the label.
    /// </summary>
    void OnClickUpgrade(){
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal ();
        switch (m_UpgradeType) {
        case UpgradeType.Speed:
            // Example: at Speed level 2 the cost is GetLevelUpCoin(2) = 3 coins, and afterwards
            // the level is 3.
            if (Singleton.Instance.m_GameDataMgr.m_Coin >= GetLevelUpCoin (Singleton.Instance.m_GameDataMgr.m_SpeedLevel)) {
                Singleton.Instance.m_GameDataMgr.m_Coin -= GetLevelUpCoin (Singleton.Instance.m_GameDataMgr.m_SpeedLevel);
                Singleton.Instance.m_GameDataMgr.m_SpeedLevel++;
                Singleton.Instance.m_GSdk.LogEvent("UpgradeSpeed","SpendCoins");
            }
            break;
        case UpgradeType.Power:
            if (Singleton.Instance.m_GameDataMgr.m_Coin >= GetLevelUpCoin (Singleton.Instance.m_GameDataMgr.m_PowerLevel)) {
                Singleton.Instance.m_GameDataMgr.m_Coin -= GetLevelUpCoin(Singleton.Instance.m_GameDataMgr.m_PowerLevel);
                Singleton.Instance.m_GameDataMgr.m_PowerLevel++;
                Singleton.Instance.m_GSdk.LogEvent("UpgradePower","SpendCoins");
            }
            break;
        case UpgradeType.Time:
            if (Singleton.Instance.m_GameDataMgr.m_Coin >= GetLevelUpCoin (Singleton.Instance.m_GameDataMgr.m_TimeLevel)) {
                Singleton.Instance.m_GameDataMgr.m_Coin -= GetLevelUpCoin (Singleton.Instance.m_GameDataMgr.m_TimeLevel);
                Singleton.Instance.m_GameDataMgr.m_TimeLevel++;
                Singleton.Instance.m_GSdk.LogEvent("UpgradeItem","SpendCoins");
            }
            break;
        case UpgradeType.Coin:
            if (Singleton.Instance.m_GameDataMgr.m_Coin >= GetLevelUpCoin (Singleton.Instance.m_GameDataMgr.m_CoinLevel)) {
                Singleton.Instance.m_GameDataMgr.m_Coin -= GetLevelUpCoin (Singleton.Instance.m_GameDataMgr.m_CoinLevel);
                Singleton.Instance.m_GameDataMgr.m_CoinLevel++;
                Singleton.Instance.m_GSdk.LogEvent("UpgradeCoin","SpendCoins");
            }
            break;
        case UpgradeType.OffTime:
            if (Singleton.Instance.m_GameDataMgr.m_Coin >= GetLevelUpCoin (Singleton.Instance.m_GameDataMgr.m_OffLineLevel)) {
                Singleton.Instance.m_GameDataMgr.m_Coin -= GetLevelUpCoin (Singleton.Instance.m_GameDataMgr.m_OffLineLevel);
                Singleton.Instance.m_GameDataMgr.m_OffLineLevel++;
                Singleton.Instance.m_GSdk.LogEvent("UpgradeOffLine","SpendCoins");
            }
            break;
        default:
            break;
        }

        // Runs even when nothing was bought, so labels and button states always match the balance
        // after a click.
        InitData ();
    }

    /// <summary>
    /// Raises the selected upgrade by one level without spending coins or checking the Time cap. It
    /// is called only when a rewarded upgrade ad finishes.
    /// </summary>
    void UpdateLevel(){
        switch (m_UpgradeType) {
        case UpgradeType.Speed:
            Singleton.Instance.m_GameDataMgr.m_SpeedLevel++;
            break;
        case UpgradeType.Power:
            Singleton.Instance.m_GameDataMgr.m_PowerLevel++;
            break;
        case UpgradeType.Time:
            Singleton.Instance.m_GameDataMgr.m_TimeLevel++;
            break;
        case UpgradeType.Coin:
            Singleton.Instance.m_GameDataMgr.m_CoinLevel++;
            break;
        case UpgradeType.OffTime:
            Singleton.Instance.m_GameDataMgr.m_OffLineLevel++;
            break;
        default:
            break;
        }

        InitData ();
    }

    /// <summary>
    /// The bool argument is ignored. Every toggle change, including one turning off, re-reads all
    /// five toggles and assigns the type of the last one found on, so InitData can run more than
    /// once for a single switch.
    /// </summary>
    void OnToggleValueChange(bool state){
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal ();
        if (toggle_Speed.isOn) {
            m_UpgradeType = UpgradeType.Speed;
        }

        if (toggle_Power.isOn) {
            m_UpgradeType = UpgradeType.Power;
        }

        if (toggle_Time.isOn) {
            m_UpgradeType = UpgradeType.Time;
        }

        if (toggle_Coin.isOn) {
            m_UpgradeType = UpgradeType.Coin;
        }

        if (toggle_OffTime.isOn) {
            m_UpgradeType = UpgradeType.OffTime;
        }
    }
        
    /// <summary>
    /// Shows m_ActionLevel as the current level and the next one beside it, with a full progress
    /// bar, because InitUIState calls this before the level counter is incremented.
    /// </summary>
    void InitSuccess(){
        lbl_CurLevel.text = Singleton.Instance.m_GameDataMgr.m_ActionLevel.ToString ();
        lbl_NextLevel.text = (Singleton.Instance.m_GameDataMgr.m_ActionLevel + 1).ToString ();
        lbl_Progress.text = Singleton.Instance.m_GameLanguage.GetInfo (10012, lbl_Progress) + " " + Singleton.Instance.m_GameDataMgr.m_ActionLevel+" "+Singleton.Instance.m_GameLanguage.GetInfo (10013, lbl_Progress);
        Slider_Progress.value = 1;
    }

    /// <summary>
    /// First press hides the panel and the outer settings button at once. The next press plays the
    /// tween back and re-shows that button only in the completion callback, so it cannot be pressed
    /// again before the tween has finished.
    /// </summary>
    void OnClickSetting(){
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal ();
        if (IsShowSetting) {
            IsShowSetting = false;
            m_Setting.Play (false, null);
            btn_SettingOut.gameObject.SetActive (false);
        } else {
            m_Setting.Play (true, () => {
                btn_SettingOut.gameObject.SetActive(true);
			});
            IsShowSetting=true;
        }
    }

    void OnClickSkin(){
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal ();
        Singleton.Instance.m_UIMgr.Show (ViewName.Skin,new SkinView());
        Singleton.Instance.m_GSdk.LogEvent("IntoScene","IntoInterface");
    }

    void OnClickWeapon(){
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal ();
        Singleton.Instance.m_UIMgr.Show (ViewName.Weapon, new WeaponView ());
        Singleton.Instance.m_GSdk.LogEvent("IntoPlayRole","IntoInterface");
    }

	void OnClickLanguage(){
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal ();
        Singleton.Instance.m_UIMgr.Show (ViewName.Language,new LanguageView());
	}

    void OnClickGdpr(){
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal ();
        Singleton.Instance.m_UIMgr.Show (ViewName.Gdpr,new GdprView());
    }

    void OnClickNoAds(){
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal ();
        Singleton.Instance.GetComponent<IAPManager>().BuyProductID("noads");
    }

    void OnClickRank(){
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal ();
        Singleton.Instance.m_UIMgr.Show (ViewName.Rank, new RankView ());
    }

    /// <summary>
    /// Handles the subscription success event by setting the no-ads flag, which the between-level
    /// ad checks read.
    /// </summary>
    void BuySubscriptionSucess(int id,object param){
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal ();
        Singleton.Instance.m_GameDataMgr.m_IsNoAds = true;
    }

    /// <summary>
    /// Toggles vibration and swaps the button sprite to the matching on or off art. SetNativeSize
    /// is needed because the two sprites may differ in size.
    /// </summary>
    void OnClickMobileShake(){
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal ();
        Singleton.Instance.m_GameDataMgr.m_MobileOpen =!Singleton.Instance.m_GameDataMgr.m_MobileOpen;
        btn_MobileShake.GetComponent<Image>().sprite= Singleton.Instance.m_GameDataMgr.m_MobileOpen ? Gutil.GetUISpriteByPath ("Sprite/Add/home_page_icon_vibration_on@2x") : Gutil.GetUISpriteByPath ("Sprite/Add/home_page_icon_vibration_off@2x");
        btn_MobileShake.GetComponent<Image> ().SetNativeSize ();
    }

    void OnClickSound(){
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal ();
        Singleton.Instance.m_GameDataMgr.m_SoundOpen =!Singleton.Instance.m_GameDataMgr.m_SoundOpen;
        btn_Sound.GetComponent<Image>().sprite=Singleton.Instance.m_GameDataMgr.m_SoundOpen ? Gutil.GetUISpriteByPath ("Sprite/Add/home_page_icon_sound_on@2x") : Gutil.GetUISpriteByPath ("Sprite/Add/home_page_icon_sound_off@2x");
        btn_Sound.GetComponent<Image> ().SetNativeSize ();
    }

    void OnClickMusic(){
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal ();
        Singleton.Instance.m_GameDataMgr.m_MusicOpen =!Singleton.Instance.m_GameDataMgr.m_MusicOpen;
        btn_Music.GetComponent<Image>().sprite= Singleton.Instance.m_GameDataMgr.m_MusicOpen ? Gutil.GetUISpriteByPath ("Sprite/Add/home_page_icon_music_on@2x") : Gutil.GetUISpriteByPath ("Sprite/Add/home_page_icon_music_off@2x");
        btn_Music.GetComponent<Image> ().SetNativeSize ();
    }

    void OnClickRestore(){
        Singleton.Instance.GetComponent<IAPManager>().RestorePurchases();
    }

    /// <summary>
    /// Sets the three toggle icons from the saved flags when the view opens, using the same paths
    /// and SetNativeSize calls as the click handlers.
    /// </summary>
    void InitSetting(){
        btn_Music.GetComponent<Image>().sprite=Singleton.Instance.m_GameDataMgr.m_MusicOpen ? Gutil.GetUISpriteByPath ("Sprite/Add/home_page_icon_music_on@2x") : Gutil.GetUISpriteByPath ("Sprite/Add/home_page_icon_music_off@2x");
        btn_Sound.GetComponent<Image>().sprite=Singleton.Instance.m_GameDataMgr.m_SoundOpen ? Gutil.GetUISpriteByPath ("Sprite/Add/home_page_icon_sound_on@2x") : Gutil.GetUISpriteByPath ("Sprite/Add/home_page_icon_sound_off@2x");
        btn_MobileShake.GetComponent<Image>().sprite= Singleton.Instance.m_GameDataMgr.m_MobileOpen ? Gutil.GetUISpriteByPath ("Sprite/Add/home_page_icon_vibration_on@2x") : Gutil.GetUISpriteByPath ("Sprite/Add/home_page_icon_vibration_off@2x");
        btn_MobileShake.GetComponent<Image> ().SetNativeSize ();
        btn_Sound.GetComponent<Image> ().SetNativeSize ();
        btn_Music.GetComponent<Image> ().SetNativeSize ();
    }
		

    /// <summary>
    /// The event payload is a JSON string parsed into AdSiteData. When the "Upgrade" ad ends, the
    /// offer is cleared, the paid button returns, and the selected upgrade gains one free level.
    /// </summary>
    void AdMoiveEndCallBack(int id,object param){
        string json=(string)param;
        AdSiteData data=JsonUtility.FromJson<AdSiteData> (json);
        if (data != null) {
            if (data.adSite == "Upgrade") {
                AdIndex = -1;
                btn_Free.gameObject.SetActive (false);
                btn_Upgrade.gameObject.SetActive (true);
                UpdateLevel ();
            }
        }
    }

    /// <summary>
    /// For "Upgrade" it rolls a new AdIndex without refreshing the buttons. It then displays an ad
    /// only if the payload's adReqTime equals the timestamp this view stored when it asked, so
    /// responses to other requests are ignored.
    /// </summary>
    void AdRequestCallBack(int id,object param){
        string json=(string)param;
        AdSiteData data=JsonUtility.FromJson<AdSiteData> (json);
        if (data != null) {
            if (data.adSite == "Upgrade") {
                AdIndex = UnityEngine.Random.Range (0, 2);
                if(AdIndex>=2){
                    AdIndex = 1;
                }
            }
            if (data.adSite == "Upgrade" && data.adReqTime==UpgradeTimer) {
                Singleton.Instance.m_GSdk.DisplayAd ("Upgrade",UpgradeTimer);
            }

            if (data.adSite == "PerLevel" && data.adReqTime==PerLevelTimer) {
                Singleton.Instance.m_GSdk.DisplayAd ("PerLevel",PerLevelTimer);
            }
        }
    }

    public void AdCloseCallBack(int id,object param){
        string json=(string)param;
        AdSiteData data=JsonUtility.FromJson<AdSiteData> (json);
        if (data != null) {
            if (data.adSite == "Upgrade") {
            }
        }
    }
        

    /// <summary>
    /// Timestamps from TimeUtil.GetNowTimeFrom1970, saved when this view asks for an ad, so
    /// AdRequestCallBack can recognise the response. Both start at -1.
    /// </summary>
    long UpgradeTimer=-1;
    long PerLevelTimer=-1;
    /// <summary>
    /// Stores a fresh request time and, if the "Upgrade" ad is available, disables the free button
    /// until InitBtnState or AdMoiveEndCallBack resets it. If no ad is available, the button stays
    /// enabled and nothing else happens.
    /// </summary>
    void OnClickFree(){
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal ();
        UpgradeTimer=TimeUtil.GetNowTimeFrom1970();
            if (Singleton.Instance.m_GSdk.AdAvailable ("Upgrade",UpgradeTimer)) {
                btn_Free.interactable = false;
                Singleton.Instance.m_GSdk.DisplayAd ("Upgrade",UpgradeTimer);
            }
    }

    /// <summary>
    /// Cost grows a little faster than linearly: ceil((level-1)*1.05^level + 1). Level 1 costs 1,
    /// level 2 costs ceil(1*1.1025+1) = 3, and level 10 costs ceil(9*1.629+1) = ceil(15.66) = 16.
    /// Level 0 costs 0.
    /// </summary>
    public int GetLevelUpCoin(int level){
        return Mathf.CeilToInt ((level - 1) * Mathf.Pow(1.05f,level) + 1);
    }
}
