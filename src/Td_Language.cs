/*
 * Holds localized text rows with one string column per language; TableMgr indexes the first sheet
 * by Key.
 */
using System.Collections.Generic;
using UnityEngine;

public class Td_Language : ScriptableObject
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
		/// <summary>
		/// Unlike the Id columns of the other tables, a repeated Key is tolerated, and the first
		/// row with that Key wins.
		/// </summary>
		public int Key;  //key
		public string EN;  //English
		public string CN;  //中文简体
		public string TW;  //中文繁体
		public string NL;  //荷兰语
		public string FR;  //法语
		public string DE;  //德语
		public string IT;  //意大利语
		public string ML;  //马来语
		public string PT;  //葡萄牙语
		public string XB;  //西班牙语
	}

}
