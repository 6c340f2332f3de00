/*
 * Holds enemy group rows in serialized sheets; TableMgr indexes the first sheet by Id, and a
 * repeated Id stops loading.
 */
using System.Collections.Generic;
using UnityEngine;

public class Td_EnemyGroup : ScriptableObject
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
		public int Id;  //战斗行为组
		public string EnemyGroup;  //出现士兵类型组
	}

}
