/*
 * Holds enemy action rows in serialized sheets; TableMgr indexes the first sheet by Id and
 * requires those ids to be unique.
 */
using System.Collections.Generic;
using UnityEngine;

public class Td_EnemyAction : ScriptableObject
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
		public int Id;  //战斗行为
		/// <summary>
		/// The five behaviour groups are kept as raw strings and are not parsed here.
		/// </summary>
		public string Grounp1;  //行为组1
		public string Grounp2;  //行为组2
		public string Grounp3;  //行为组3
		public string Grounp4;  //行为组4
		public string Grounp5;  //行为组5
		public float Min;  //移动范围最大（暂时不用，以下改为固定数据）
		public float Max;  //移动范围最小
		public float MaxLife;  //最大血量
		public double Ballnumber;  //击杀土豆奖励	
	}

}
