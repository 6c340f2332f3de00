/*
 * Shape of the JSON parsed from the ad-available callback: a placement name and a request stamp.
 */
using UnityEngine;

public class AdSiteData
{
    public string adSite;
    public long adReqTime;
}
