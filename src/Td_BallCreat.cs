/*
 * Holds the BallCreat rows in serialized sheets; TableMgr reads only the first sheet and exposes
 * it as a list with no id lookup.
 */
using System.Collections.Generic;
using UnityEngine;

public class Td_BallCreat : ScriptableObject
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
		public int Id;  //ID
		public int Action;  //行为
		public int Persent;  //概率
	}

}
