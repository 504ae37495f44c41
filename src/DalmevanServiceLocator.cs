/*
 * Holds global, settable references to the ad, analytics and purchase managers.
 */
using UnityEngine;

public static class DalmevanServiceLocator
{
    public static AdManager Ads { get; set; }
    public static AnalyticsManager Analytics { get; set; }
    public static IAPManager IAP { get; set; }
}
