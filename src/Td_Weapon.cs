using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds weapon rows in serialized sheets; TableMgr indexes the first sheet by Id and also returns
/// the rows in sheet order.
/// </summary>
public class Td_Weapon : ScriptableObject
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
		public string Path;  //枪模型
		public int Type;  //枪属性
		public int Cost;  //价格
		public string Icon;  //图标
		/// <summary>
		/// The drawing offsets are kept in separate X and Y float columns.
		/// </summary>
		public float GunPosX;  //模型绘制X
		public float GunPosY;  //模型绘制Y	
		public string PathCannon;  //炮弹
		public float Speed;  //攻速
	}

}
