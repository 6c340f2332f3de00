using UnityEngine;

/// <summary>
/// A calendar day, kept as JSON for the daily login and reward checks.
/// </summary>
public class TimeData
{
    public int Year;
    public int Mouth;
    public int Day;
}
