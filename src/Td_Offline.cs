/*
 * Holds per-level offline coin rows in the same serialized sheet layout as the other tables, each
 * with a MaxCoin cap column.
 */
using System.Collections.Generic;
using UnityEngine;

public class Td_Offline : ScriptableObject
{
	public List<Sheet> sheets = new List<Sheet>();

	[System.Serializable]
	public class Sheet
	{
		public string name = string.Empty;
		public List<Param> list  = new List<Param>();
	}

	[System.Serializable]
	public class Param
	{
		public int Level;  //当前等级
		public float Power;  //离线金币
		public float Cost;  //升级价格
		public int UnLock;  //玩家等级开放
		public int MaxCoin;	//最大离线金币	
	}

}
