using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds skin rows in serialized sheets; TableMgr indexes the first sheet by SkinId and also
/// returns the full list.
/// </summary>
public class Td_Skin : ScriptableObject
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
		/// This is the dictionary key used by GetSkin, so each SkinId must be unique.
		/// </summary>
		public int SkinId;  //ID
		public string Icon;  //图标
		public string Path;  //土豆模型
		public int Type;  //土豆属性 
		public int Num;  //逃跑土豆数量
		public string Des;  //描述
		public int LanguageId;  //语言ID
		/// <summary>
		/// Colours are stored as strings, not as Color values.
		/// </summary>
		public string HexColor;  //颜色
		public string MainBgColor;
		public string BallSkin;	//大皮肤

	}

}
