/*
 * Holds item rows in serialized sheets; TableMgr indexes the first sheet by Id and also returns
 * the full list in sheet order.
 */
using System.Collections.Generic;
using UnityEngine;

public class Td_Item : ScriptableObject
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
		public string name;  //名称
		public int weight;  //出现权重
		public string Icon;  //图标
	}

}
