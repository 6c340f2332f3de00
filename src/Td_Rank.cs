/*
 * Holds rank rows in serialized sheets; TableMgr indexes the first sheet by Id and also returns
 * the list in sheet order.
 */
using System.Collections.Generic;
using UnityEngine;

public class Td_Rank : ScriptableObject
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
		public int Id;  //id
		public string Name;  //名称
		public int Score;  //分数
		public int Icon;  //图标
	}

}
