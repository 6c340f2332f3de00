/*
 * One character cell in the character carousel. Init shows the icon at native size and sets the
 * lock overlays. A click asks the view to centre this cell and makes it the selection. Every frame
 * the cell scales up as it nears the view root horizontally.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponItem : MonoBehaviour
{
	public Td_Weapon.Param m_TdWeapon{get;set;}
	private Image spr_Select;
	private Image spr_Skin;
	private GameObject m_Weapon;
	private Button btn;
	private GameObject m_Lock;
	private GameObject m_Random;

	private WeaponView m_WeaponView;

	private void Awake()
	{
		spr_Skin = Gutil.FindChildInParent (nameof (spr_Skin), transform).GetComponent<Image> ();
		spr_Select = Gutil.FindChildInParent (nameof (spr_Select), transform).GetComponent<Image> ();
		m_Lock = Gutil.FindChildInParent ("Lock", transform).gameObject;
		m_Weapon = Gutil.FindChildInParent ("Weapon", transform).gameObject;
		m_Random = Gutil.FindChildInParent ("Random", transform).gameObject;
		btn = GetComponent<Button> ();
		btn.onClick.AddListener (OnClickItem);
	}

	public void Init(Td_Weapon.Param tdWeapon,WeaponView weaponview)
	{
		m_TdWeapon = tdWeapon;
		m_WeaponView = weaponview;
		spr_Skin.sprite = Gutil.GetUISpriteByPath (tdWeapon.Icon);
		spr_Skin.SetNativeSize ();
		// Id 0 is the random entry: it shows only the Random overlay and leaves Lock and Weapon
		// untouched. WeaponView calls Init again after a purchase to refresh the lock state.
		if (m_TdWeapon.Id != 0)
		{
			if (Singleton.Instance.m_GameDataMgr.IsUnLockWeapon (m_TdWeapon.Id)) 
			{
				m_Lock.gameObject.SetActive (false);
				m_Weapon.gameObject.SetActive (true);
			} 
			else
			{
				m_Lock.gameObject.SetActive (true);
				m_Weapon.gameObject.SetActive (false);
			}
		}
		else
		{
			m_Random.SetActive (true);
		}
	}

	public void ShowSelect(bool state)
	{
	}

	private void OnClickItem()
	{
		m_WeaponView.SelectItem (this.gameObject);
		m_WeaponView.m_SelectItem = this;
	}

	void Update () {
		// Lerp clamps t to 0–1; at a distance of 0 the scale is 1.5, at 100 it is 1.25, and at 200
		// or more it is 1.
		transform.localScale = Vector3.Lerp (new Vector3 (1.5f, 1.5f, 1.5f), Vector3.one, Mathf.Abs (transform.position.x - m_WeaponView.m_WeaponUI.transform.position.x)/200f);
	}
}
