using System;
using UnityEngine;

/// <summary>
/// The game's side of the ad network (publisher SDK): rewarded videos, interstitials, banner,
/// GDPR consent, cross promotion and rater. A premium (No Ads) player gets no interstitial, banner
/// or cross promotion; their callbacks still run.
/// </summary>
public class AdManager : MonoBehaviour
{
    public static AdManager Instance = null;

    /// <summary>
    /// Only the first instance survives scene loads and serves as the ad service.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DalmevanServiceLocator.Ads = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// True once No Ads is bought (IAPManager enables premium in the SDK).
    /// </summary>
    public bool IsPremium()
    {
        return DalmevanSauce.IsPremium();
    }

    public bool IsRewardedVideoAvailable()
    {
        return DalmevanSauce.IsRewardedVideoAvailable();
    }

    /// <summary>
    /// The callback gets true when the video was watched to the end.
    /// </summary>
    public void ShowRV(Action<bool> callback)
    {
        DalmevanSauce.ShowRewardedVideo(callback);
    }

    /// <summary>
    /// The callback runs once the interstitial is closed, at once for a premium player.
    /// </summary>
    public void ShowFS(Action callback)
    {
        if (IsPremium())
        {
            callback();
            return;
        }

        DalmevanSauce.ShowInterstitial(callback);
    }

    /// <summary>
    /// The callback gets the banner height, 0 for a premium player.
    /// </summary>
    public void ShowBanner(Action<float> callback)
    {
        if (IsPremium())
        {
            callback(0f);
            return;
        }

        DalmevanSauce.ShowBanner(callback);
    }

    public void ShowGDPRBanner()
    {
        DalmevanSauce.ShowGDPRBanner();
    }

    public void ShowGDPRSettings()
    {
        DalmevanSauce.ShowGDPRSettings(null);
    }

    public void RequestGdprApplicability(Action<bool> callback)
    {
        DalmevanSauce.RequestGdprApplicability(callback);
    }

    public void ShowCrossPromo()
    {
        if (!IsPremium())
            DalmevanSauce.ShowCrossPromo();
    }

    public void HideCrossPromo()
    {
        DalmevanSauce.HideCrossPromo();
    }

    public void ShowRater()
    {
        DalmevanSauce.ShowRater();
    }
}
