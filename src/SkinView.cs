/*
 * Builds the background-theme picker. It instantiates SkinUI under the canvas and adds one
 * SkinItem per table row to the grid. A CenterOnChild on the scroll view reports whichever item
 * ends up centred, and that item becomes the selection. Ok saves the selection, returns to the
 * main view and closes this view; Info opens the goal popup for the current selection.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class SkinView : ViewBase 
{
	public GameObject m_SkinUI;
	private Text lbl_UnLockNum;
	private Toggle toggle_Random;
	private Button btn_Ok;
	private Button btn_Info;
	private ScrollRect ScrollView;
	private GridLayoutGroup m_Grid;
	private CenterOnChild m_CenterOnChild;
	private SkinItem selectItem;
	/// <summary>
	/// The setter clears the highlight on the previous item before highlighting the new one. The
	/// value must be non-null, because ShowSelect is called on it.
	/// </summary>
	public SkinItem m_SelectItem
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
	/// InitData must run before SelectItem, since it sets m_SelectItem from the saved m_SkinId.
	/// CenterOnChild must be added before SelectItem centres that item, so this needs a table row
	/// whose id matches the saved one.
	/// </summary>
	public override void Init ()
	{
		m_SkinUI = Gutil.InstanceGameObject ("UI/Skin/SkinUI",Singleton.Instance.m_UIMgr.GetCanvas().gameObject);
		toggle_Random = Gutil.FindChildInParent (nameof (toggle_Random), m_SkinUI.transform).GetComponent<Toggle> ();
		btn_Ok = Gutil.FindChildInParent (nameof(btn_Ok), m_SkinUI.transform).GetComponent<Button>();
		btn_Ok.onClick.AddListener (OnClickOk);
		btn_Info = Gutil.FindChildInParent (nameof (btn_Info), m_SkinUI.transform).GetComponent<Button> ();
		btn_Info.onClick.AddListener (OnClickInfo);
		ScrollView = Gutil.FindChildInParent (nameof(ScrollView), m_SkinUI.transform).GetComponent<ScrollRect>();
		m_Grid = Gutil.FindChildInParent ("Grid", m_SkinUI.transform).GetComponent<GridLayoutGroup>();
		lbl_UnLockNum = Gutil.FindChildInParent (nameof (lbl_UnLockNum), m_SkinUI.transform).GetComponent<Text> ();      
		InitData ();
		m_CenterOnChild = ScrollView.gameObject.AddComponent<CenterOnChild> ();
		SelectItem (m_SelectItem.gameObject);
	}

	/// <summary>
	/// Depends on Init having already created m_CenterOnChild.
	/// </summary>
	public override  void OnRegister ()
	{
		m_CenterOnChild.onCenter += OnCenter;
	}

	public override void OnUnRegister ()
	{
		m_CenterOnChild.onCenter -= OnCenter;
	}

	/// <summary>
	/// Counts unlocked rows while building; for example, 5 rows with 2 unlocked shows "2/5".
	/// </summary>
	private void InitData()
	{
		List<Td_Skin.Param> list = TableMgr.Instance.GetSkinList ();
		int num = 0;
		for (int i = 0; i < list.Count; i++) 
		{
			GameObject item =  Gutil.InstanceGameObject ("UI/Skin/SkinItem",m_Grid.gameObject);
			SkinItem skin = item.AddComponent<SkinItem> ();
			skin.Init (list [i], this);
			if (Singleton.Instance.m_GameDataMgr.m_SkinId == list [i].SkinId)
			{
				m_SelectItem = skin;
			}
			if (Singleton.Instance.m_GameDataMgr.IsUnLockSkin(list [i].SkinId))
			{
				num++;
			}
		}
		lbl_UnLockNum.text = num + "/" + list.Count;
	}

	public override void Exit ()
	{
		GameObject.Destroy (m_SkinUI);
	}

	private void OnCenter(GameObject obj)
	{
		m_SelectItem = obj.GetComponent <SkinItem>();
	}

	public void SelectItem(GameObject obj)
	{
		m_CenterOnChild.SetCenter (obj);
	}

	private void OnClickOk()
	{
		Singleton.Instance.m_MusicMgr.PlayerSoundNormal ();

       
		// Id 1000 is always accepted and reported as a random choice. Other ids are saved and
		// announced through UpdateBg only if they are unlocked.
		if (selectItem.m_TdSkin.SkinId != 1000)
		{
			if (Singleton.Instance.m_GameDataMgr.IsUnLockSkin (selectItem.m_TdSkin.SkinId))
			{
				Singleton.Instance.m_GameDataMgr.m_SkinId = selectItem.m_TdSkin.SkinId;
				Singleton.Instance.m_EventMgr.DisEvent (EventName.UpdateBg);
                Singleton.Instance.m_GSdk.LogEvent("SelectScene", "IntoInterface");
            }
       
        }
		else
		{
			Singleton.Instance.m_GameDataMgr.m_SkinId = selectItem.m_TdSkin.SkinId;
            Singleton.Instance.m_GSdk.LogEvent("SelectRondomScene", "IntoInterface");
        }
        // This runs whether or not a choice was saved, so picking a locked theme simply closes the
        // view.
        ViewBase play = Singleton.Instance.m_UIMgr.GetView (ViewName.Main);
		if (play != null) 
		{
			play.BackToMe ();
		}
		Singleton.Instance.m_UIMgr.CloseView (ViewName.Skin);
	}

	private void OnClickInfo()
	{
		Singleton.Instance.m_MusicMgr.PlayerSoundNormal ();
		// The popup is parented under m_SkinUI, so Exit's Destroy removes it as well. Init is
		// called with isNew left false.
		GameObject ui = Gutil.InstanceGameObject ("UI/Skin/SkinTargetUI",m_SkinUI);
		SkinTargetUI skin =  ui.AddComponent<SkinTargetUI> ();
		skin.Init (m_SelectItem.m_TdSkin);
	}
}
