/*
 * Loads each configuration table asset from Resources, copies the rows of its first sheet into a
 * dictionary keyed by id, and answers lookups that return null for an unknown id. One lazily
 * created instance holds all the state. Init must run once before any getter: until then the
 * dictionaries are empty and the list getters have no table to read. Every table asset must exist
 * under Resources/Table, because the loop after each load reads the loaded table's first sheet.
 */
using System.Collections.Generic;
using UnityEngine;

public class TableMgr
{
	/// <summary>
	/// Created on the first read of Instance and never replaced, so the dictionaries last for the
	/// whole run; calling Init a second time would re-add the same ids.
	/// </summary>
	private static TableMgr instance;
	
	/// <summary>
	/// Each loaded asset is kept so the list getters can hand back its first sheet's rows directly.
	/// </summary>
	private Td_Language m_Language;
	private Dictionary<int,Td_Language.Param> dicLanguage = new Dictionary<int,Td_Language.Param>();
	private Td_Skin m_Skin;
	private Dictionary<int,Td_Skin.Param> dicSkin = new Dictionary<int,Td_Skin.Param>();
	private Td_Weapon m_Weapon;
	private Dictionary<int,Td_Weapon.Param> dicWeapon = new Dictionary<int,Td_Weapon.Param>();
	private Td_Item m_Item;
	private Dictionary<int,Td_Item.Param> dicItem = new Dictionary<int,Td_Item.Param>();
	private Td_BallCreat m_BallCreat;
	private Dictionary<int,Td_BallCreat.Param> dicBallCreat = new Dictionary<int,Td_BallCreat.Param>();
	private Td_EnemyAction m_EnemyAction;
	private Dictionary<int,Td_EnemyAction.Param> dicEnemyAction = new Dictionary<int, Td_EnemyAction.Param>();
	private Td_EnemyGroup m_EnemyGroup;
	private Dictionary<int, Td_EnemyGroup.Param> dicEnemyGroup = new Dictionary<int, Td_EnemyGroup.Param>();

	private Td_Rank m_Rank;
	private Dictionary<int, Td_Rank.Param> dicRank = new Dictionary<int, Td_Rank.Param>();

	public static TableMgr Instance {
		get {
			if (instance == null) {
				instance = new TableMgr ();
			}
			return instance;
		}
	}

	public void Init()
	{
		Debug.Log ("Init Table...............");
		m_Language = GetTable<Td_Language> ("Language");
		// Only sheet 0 is read, and a repeated Key keeps the first row: two rows with Key 5 leave
		// the earlier one in the dictionary.
		for (int i = 0; i < m_Language.sheets [0].list.Count; ++i) {
			if (!dicLanguage.ContainsKey (m_Language.sheets [0].list[i].Key)) {
				dicLanguage.Add (m_Language.sheets [0].list[i].Key, m_Language.sheets [0].list[i]);
			}
		}
		// Unlike Language, a repeated Id here makes Add throw, which stops Init and leaves every
		// table loaded after this point empty.
		m_Rank = GetTable<Td_Rank> ("Rank");
		for (int i = 0; i < m_Rank.sheets [0].list.Count; ++i) {
			dicRank.Add (m_Rank.sheets [0].list [i].Id, m_Rank.sheets [0].list [i]);
		}

		m_EnemyAction = GetTable<Td_EnemyAction> ("EnemyAction");
		for (int i = 0; i < m_EnemyAction.sheets [0].list.Count; ++i) {
			dicEnemyAction.Add (m_EnemyAction.sheets [0].list [i].Id, m_EnemyAction.sheets [0].list [i]);
		}
		m_EnemyGroup = GetTable<Td_EnemyGroup> ("EnemyGroup");
		for (int i = 0; i < m_EnemyGroup.sheets [0].list.Count; ++i) {
			dicEnemyGroup.Add (m_EnemyGroup.sheets [0].list [i].Id, m_EnemyGroup.sheets [0].list [i]);
		}
		m_BallCreat = GetTable<Td_BallCreat> ("BallCreat");
		for (int i = 0; i < m_BallCreat.sheets [0].list.Count; ++i) {
			dicBallCreat.Add (m_BallCreat.sheets [0].list [i].Id, m_BallCreat.sheets [0].list [i]);
		}
			
		m_Item = GetTable<Td_Item> ("Item");
		for (int i = 0; i < m_Item.sheets [0].list.Count; ++i) {
			dicItem.Add (m_Item.sheets [0].list [i].Id, m_Item.sheets [0].list [i]);
		}
		m_Skin = GetTable<Td_Skin> ("Skin");
		for(int i = 0; i < m_Skin.sheets [0].list.Count; ++i)
		{
			// Skin rows are keyed by SkinId rather than Id.
			dicSkin.Add(m_Skin.sheets[0].list[i].SkinId, m_Skin.sheets[0].list[i]);
		}
		m_Weapon = GetTable<Td_Weapon> ("Weapon");
		for (int i = 0; i < m_Weapon.sheets [0].list.Count; ++i) {
			dicWeapon.Add (m_Weapon.sheets [0].list [i].Id, m_Weapon.sheets [0].list [i]);
		}
		
	}
	/// <summary>
	/// Returns null for a key that is not in the table, so callers check the result before reading
	/// a language column.
	/// </summary>
	public  Td_Language.Param GetLanguage(int key)
	{
		if (dicLanguage.ContainsKey (key)) {
			return dicLanguage [key];
		}
		return null;
	}

	public Td_Skin.Param GetSkin(int id)
	{
		if (dicSkin.ContainsKey (id)) {
			return dicSkin [id];
		}
		return null;
	}
	/// <summary>
	/// Returns the asset's own list, not a copy, so a caller that edits it changes the rows that
	/// GetSkin also returns.
	/// </summary>
	public List<Td_Skin.Param> GetSkinList(){
		return m_Skin.sheets[0].list;
	}

	public Td_Weapon.Param GetWeapon(int id){
		if (dicWeapon.ContainsKey (id)) {
			return dicWeapon[id];
		}
		return null;
	}
	public List<Td_Weapon.Param> GetWeaponList(){
		return m_Weapon.sheets [0].list;
	}
	public Td_Item.Param GetItem(int id){
		if (dicItem.ContainsKey (id)) {
			return dicItem [id];
		}
		return null;
	}
	public List<Td_Item.Param> GetItemList(){
		return m_Item.sheets [0].list;
	}
	/// <summary>
	/// BallCreat has no id lookup, only its rows in sheet order.
	/// </summary>
	public List<Td_BallCreat.Param> GetBallCreatList(){
		return m_BallCreat.sheets [0].list;
	}
	public Td_EnemyAction.Param getEnemyAction(int id){
		if (dicEnemyAction.ContainsKey (id)) {
			return dicEnemyAction [id];
		}
		return null;
	}

	public Td_EnemyGroup.Param GetEnemyGroup(int id){
		if (dicEnemyGroup.ContainsKey (id)) {
			return dicEnemyGroup [id];
		}
		return null;
	}
	public Td_Rank.Param GetRank(int id){
		if (dicRank.ContainsKey (id)) {
			return dicRank [id];
		}
		return null;
	}
	public List<Td_Rank.Param> GetRankList(){
		return m_Rank.sheets [0].list;
	}

	/// <summary>
	/// The path is relative to a Resources folder under "Table/"; the as-cast gives null both for a
	/// missing asset and for one of another type, and either case is logged before returning null.
	/// </summary>
	public T GetTable<T>(string path) where T : ScriptableObject
	{
		T table = Resources.Load ("Table/" + path) as T;
		if (table == null) {
			Debug.Log ("Table Error---------" + path);
			return null;
		}
		return table;
	}
}
