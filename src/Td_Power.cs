/*
 * Holds per-level power rows in the same serialized sheet layout as the other tables; each row is
 * identified by its Level value.
 */
using System.Collections.Generic;
using UnityEngine;

public class Td_Power : ScriptableObject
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
		public float Power;  //攻击力
		public float Cost;  //升级价格
		public int UnLock;  //玩家等级开放
	}

}
