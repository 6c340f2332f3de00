/*
 * Shows one background theme's unlock goal as a popup: its icon, a localized description, a
 * "progress/target" counter and a slider filled by that ratio. Awake finds the children by name,
 * so Init must run after Awake; AddComponent on an active object runs Awake at once. The Ok button
 * plays a sound and destroys the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinTargetUI : MonoBehaviour 
{
	private Image spr_Icon;
	private Text lbl_TargetDes;
	private Text lbl_TargetNum;
	private Slider slider_Target;
	private Button btn_Ok;
	private Td_Skin.Param m_TdSkin;
	private Text lbl_New;

	private void Awake()
	{
		spr_Icon = Gutil.FindChildInParent (nameof (spr_Icon), transform).GetComponent<Image> ();
		lbl_TargetDes = Gutil.FindChildInParent (nameof (lbl_TargetDes), transform).GetComponent<Text> ();
		lbl_TargetNum = Gutil.FindChildInParent (nameof (lbl_TargetNum), transform).GetComponent<Text> ();
		slider_Target = Gutil.FindChildInParent (nameof (slider_Target), transform).GetComponent<Slider> ();
		btn_Ok = Gutil.FindChildInParent (nameof (btn_Ok), transform).GetComponent<Button> ();
		btn_Ok.onClick.AddListener (OnClickOk);
		lbl_New = Gutil.FindChildInParent (nameof (lbl_New), transform).GetComponent<Text> ();
	}

	public void Init(Td_Skin.Param tdSkin,bool isNew = false)
	{
		m_TdSkin = tdSkin;
		lbl_New.gameObject.SetActive (isNew);
		spr_Icon.sprite = Gutil.GetUISpriteByPath (tdSkin.Icon);

		int num = 0;

		// Type 0 hides the slider and counter. Types 1 to 4 read the matching GameDataMgr stat as
		// progress. Any other type leaves num at 0.
		switch (tdSkin.Type) {
		case 0:
			slider_Target.gameObject.SetActive (false);
			lbl_TargetNum.gameObject.SetActive (false);
			break;
		case 1:
			num = Singleton.Instance.m_GameDataMgr.m_SingleScore;
			break;
		case 2:
			num = Singleton.Instance.m_GameDataMgr.m_PlayAction;
			break;
		case 3:
			num = Singleton.Instance.m_GameDataMgr.m_ActionLevel;
			break;
		case 4:
			num = Singleton.Instance.m_GameDataMgr.m_LoginDays;
			break;
		}
		lbl_TargetDes.text = Singleton.Instance.m_GameLanguage.GetInfo (m_TdSkin.LanguageId,lbl_TargetDes);
		// These are written for type 0 as well, even though their objects are hidden.
		lbl_TargetNum.text = num + "/" + m_TdSkin.Num;
		// The float cast avoids integer division; for example, num 30 with Num 100 shows "30/100"
		// and a slider value of 0.3, where int division would give 0.
		slider_Target.value = (float)num / m_TdSkin.Num;
	}

	private void OnClickOk()
	{
		Singleton.Instance.m_MusicMgr.PlayerSoundNormal ();
		Destroy (gameObject);
	}
}
