using UnityEngine;

/// <summary>
/// 离线记录类
/// </summary>
public class OffLineTime
{
    public int Year;  //年
    public int Mouth;  //月份
    public int Day;  //日期
    public int Hour;  //小时
    public int Minute;  //分钟
    public int Second;  //秒

}
