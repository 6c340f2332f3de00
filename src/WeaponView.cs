/*
 * Character picker built the same way as the theme picker, plus coin purchases. InitData creates
 * the cells, counts unlocked ones, reads the current price and enables or greys the unlock button.
 * Buying unlocks a random locked cell, deducts coins, centres that cell and rereads the price for
 * the next purchase. Ok saves the centred choice and closes the view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



public class WeaponView : ViewBase 
{
	public GameObject m_WeaponUI;
	private Text lbl_UnLockNum;
	private Toggle toggle_Random;
	private Button btn_Ok;
	private Button btn_UnLock;
	private Text lbl_Coin;
	/// <summary>
	/// Cached price of the next purchase, reread after each buy.
	/// </summary>
	private int needCoin;
	/// <summary>
	/// Count of unlocked cells; a buy is refused once it reaches the cell count.
	/// </summary>
	private int unLockNum;
	private ScrollRect ScrollView;
	private GridLayoutGroup m_Grid;
	private CenterOnChild m_CenterOnChild;
	private WeaponItem selectItem;
	public WeaponItem m_SelectItem
	{
		get{ return selectItem; }
		set
		{ 
			if (selectItem != null)
			{
				selectItem.ShowSelect (false);
			}
			selectItem = value;
			selectItem.ShowSelect (true);
		}
	}

	/// <summary>
	/// Every cell in table order; a buy scans it for locked entries.
	/// </summary>
	private List<WeaponItem> listWeaponItem = new List<WeaponItem>();

	public override void Init ()
	{
		m_WeaponUI = Gutil.InstanceGameObject ("UI/Weapon/WeaponUI",Singleton.Instance.m_UIMgr.GetCanvas().gameObject);
		toggle_Random = Gutil.FindChildInParent (nameof (toggle_Random), m_WeaponUI.transform).GetComponent<Toggle> ();
		btn_Ok = Gutil.FindChildInParent (nameof(btn_Ok), m_WeaponUI.transform).GetComponent<Button>();
		btn_Ok.onClick.AddListener (OnClickOk);
		btn_UnLock = Gutil.FindChildInParent (nameof(btn_UnLock), m_WeaponUI.transform).GetComponent<Button>();
		btn_UnLock.onClick.AddListener (OnClickUnLock);
		lbl_Coin = Gutil.FindChildInParent(nameof(lbl_Coin),m_WeaponUI.transform).GetComponent<Text>();
		ScrollView = Gutil.FindChildInParent (nameof(ScrollView), m_WeaponUI.transform).GetComponent<ScrollRect>();
		m_Grid = Gutil.FindChildInParent ("Grid", m_WeaponUI.transform).GetComponent<GridLayoutGroup>();
		lbl_UnLockNum = Gutil.FindChildInParent (nameof (lbl_UnLockNum), m_WeaponUI.transform).GetComponent<Text> ();        
		InitData ();
		m_CenterOnChild = ScrollView.gameObject.AddComponent<CenterOnChild> ();
		SelectItem (m_SelectItem.gameObject);
	}

	public override  void OnRegister ()
	{
		m_CenterOnChild.onCenter += OnCenter;
	}

	public override void OnUnRegister ()
	{
		m_CenterOnChild.onCenter -= OnCenter;
	}

	private void InitData()
	{
		List<Td_Weapon.Param> list = TableMgr.Instance.GetWeaponList ();
		for (int i = 0; i < list.Count; i++) 
		{
			GameObject item =  Gutil.InstanceGameObject ("UI/Weapon/WeaponItem",m_Grid.gameObject);
			WeaponItem weapon = item.AddComponent<WeaponItem> ();
			weapon.Init (list [i],this);
			if (Singleton.Instance.m_GameDataMgr.m_WeaponId == list [i].Id)
			{
				m_SelectItem = weapon;
			}
			if (Singleton.Instance.m_GameDataMgr.IsUnLockWeapon(list [i].Id)) 
			{
				unLockNum++;
			}
			listWeaponItem.Add (weapon);
		}
		needCoin = Singleton.Instance.m_GameDataMgr.GetWeaponLevelUpCoins ();
		lbl_Coin.text = Gutil.ConvertNum (needCoin);
		// Setting the material to null restores the default look that SetColorGrey replaced.
		if (Singleton.Instance.m_GameDataMgr.m_Coin >= needCoin) 
		{
			btn_UnLock.interactable = true;
			btn_UnLock.GetComponent<Image> ().material = null;
		} 
		else 
		{
			btn_UnLock.interactable = false;
			Gutil.SetColorGrey (btn_UnLock.GetComponent<Image> ());
		}
		lbl_UnLockNum.text = unLockNum + "/" + list.Count;
	}

	public override void Exit ()
	{
		GameObject.Destroy (m_WeaponUI);
	}

	private void OnCenter(GameObject obj)
	{
		m_SelectItem = obj.GetComponent <WeaponItem>();
	}

	public void SelectItem(GameObject obj)
	{
		m_CenterOnChild.SetCenter (obj);
	}

	private void OnClickOk()
	{
		Singleton.Instance.m_MusicMgr.PlayerSoundNormal ();

		// The random entry (id 0) is saved with no unlock check. For other ids the analytics event
		// is sent even when a locked choice is not saved.
		if (selectItem.m_TdWeapon.Id != 0) 
		{
			if (Singleton.Instance.m_GameDataMgr.IsUnLockWeapon(selectItem.m_TdWeapon.Id)) 
			{
				Singleton.Instance.m_GameDataMgr.m_WeaponId = selectItem.m_TdWeapon.Id;
				Singleton.Instance.m_EventMgr.DisEvent (EventName.UpdatePlayer);
			}
            Singleton.Instance.m_GSdk.LogEvent("SelectPlayRole", "IntoInterface");
        }
        else
		{
			Singleton.Instance.m_GameDataMgr.m_WeaponId = selectItem.m_TdWeapon.Id;
            Singleton.Instance.m_GSdk.LogEvent("SelectRondomPlayRole", "IntoInterface");
        }
        Singleton.Instance.m_UIMgr.CloseView (ViewName.Weapon);
	}

	private void OnClickUnLock()
	{
		Singleton.Instance.m_MusicMgr.PlayerSoundNormal ();
        if (unLockNum >= listWeaponItem.Count)return;
		if (Singleton.Instance.m_GameDataMgr.m_Coin >= needCoin) 
		{
			// Collects the cells that are still locked.
			List<WeaponItem> list = new List<WeaponItem> ();
			for (int i = 0; i < listWeaponItem.Count; i++) 
			{
				if (!Singleton.Instance.m_GameDataMgr.IsUnLockWeapon (listWeaponItem [i].m_TdWeapon.Id))
				{
					list.Add (listWeaponItem [i]);
				}
			}
			// The int overload excludes max, so for 4 locked cells id falls in 1–3. With 1 locked
			// cell, Range(1,1) returns 1, and the check below turns it into 0.
			int id = Random.Range (1, list.Count);
			if (id == list.Count) 
			{
				id = list.Count - 1;
			}
			// Unlock, payment and BuyWeapon all happen before the price is reread below.
			Singleton.Instance.m_GameDataMgr.SetWeaponUnLock(list[id].m_TdWeapon.Id);
			Singleton.Instance.m_GameDataMgr.m_Coin -= needCoin;
			Singleton.Instance.m_GameDataMgr.BuyWeapon ();
			SelectItem (list[id].gameObject);
			// Re-running Init on the bought cell swaps its Lock overlay for Weapon.
			list[id].Init (list[id].m_TdWeapon, this);

			needCoin = Singleton.Instance.m_GameDataMgr.GetWeaponLevelUpCoins ();
			lbl_Coin.text = Gutil.ConvertNum (needCoin);

			unLockNum ++;
			lbl_UnLockNum.text = unLockNum + "/" + listWeaponItem.Count;
			// Same enable-or-grey rule as InitData, applied to the new price and balance.
			if (Singleton.Instance.m_GameDataMgr.m_Coin >= needCoin) 
			{
				btn_UnLock.interactable = true;
				btn_UnLock.GetComponent<Image> ().material = null;
			} 
			else 
			{
				btn_UnLock.interactable = false;
				Gutil.SetColorGrey (btn_UnLock.GetComponent<Image> ());
			}
			Singleton.Instance.m_GSdk.LogEvent("BuyPlayRole", "SpendCoins");
        }
	}
}
