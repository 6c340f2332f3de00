/*
 * Holds per-level speed rows in the same serialized sheet layout as the other tables; Bps is an
 * integer column.
 */
using System.Collections.Generic;
using UnityEngine;

public class Td_Speed : ScriptableObject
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
		public int Bps;  //攻速
		public float Cost;  //升级价格
	}

}
