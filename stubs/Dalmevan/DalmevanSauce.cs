// Stand-in for the publisher SDK DalmevanSauce: ads (rewarded videos are always available and watched
// to the end; interstitial, banner, cross promotion and rater are printed), billing (every purchase
// fails unpaid; only a test may accept payments), premium, GDPR consent and analytics (each event is
// printed to stdout).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public interface IPurchaseDelegate
{
    void OnInitializeSuccess();
    void OnInitializeFailure(InitializationFailureReason reason);
    void OnPurchaseComplete(string productId);
    void OnPurchaseFailure(string productId, PurchaseFailureReason reason);
}

public static class DalmevanSauce
{
    const string PREMIUM_KEY = "DalmevanSauce_Premium";

    // Host switch (not SDK API), for tests only: while true the stand-in store is paid and purchases
    // complete. Cleared by EngineLoop.Reset.
    public static bool TestPaymentsAccepted;

    static IPurchaseDelegate _purchaseDelegate;
    static readonly HashSet<string> _ownedProducts = new HashSet<string>();

    static DalmevanSauce()
    {
        EngineLoop.OnReset += () =>
        {
            TestPaymentsAccepted = false;
            _purchaseDelegate = null;
            _ownedProducts.Clear();
        };
    }

    // Billing

    public static void RegisterPurchaseDelegate(IPurchaseDelegate purchaseDelegate)
    {
        _purchaseDelegate = purchaseDelegate;
        purchaseDelegate.OnInitializeSuccess();
    }

    public static void Purchase(string productId)
    {
        if (!TestPaymentsAccepted)
        {
            Console.WriteLine("[billing] purchase failed (unpaid) " + productId);
            _purchaseDelegate?.OnPurchaseFailure(productId, PurchaseFailureReason.PaymentDeclined);
            return;
        }
        Console.WriteLine("[billing] purchased " + productId);
        _ownedProducts.Add(productId);
        _purchaseDelegate?.OnPurchaseComplete(productId);
    }

    public static void RestorePurchases()
    {
        Console.WriteLine("[billing] restore: " + _ownedProducts.Count + " product(s)");
        foreach (string productId in new List<string>(_ownedProducts))
            _purchaseDelegate?.OnPurchaseComplete(productId);
    }

    // The stand-in store sells every product at one price tier.
    public static string GetLocalizedProductPrice(string productId)
    {
        return "$0.99";
    }

    public static bool IsPremium()
    {
        return PlayerPrefs.GetInt(PREMIUM_KEY, 0) == 1;
    }

    public static void EnablePremium()
    {
        PlayerPrefs.SetInt(PREMIUM_KEY, 1);
    }

    // Ads and consent

    public static bool IsRewardedVideoAvailable()
    {
        return true;
    }

    public static void ShowRewardedVideo(Action<bool> onFinished)
    {
        Console.WriteLine("[ads] rewarded video watched");
        onFinished?.Invoke(true);
    }

    public static void ShowInterstitial(Action onClosed)
    {
        Console.WriteLine("[ads] interstitial shown");
        onClosed?.Invoke();
    }

    // The callback gets the banner height (a standard 50 point banner).
    public static void ShowBanner(Action<float> onShown)
    {
        Console.WriteLine("[ads] banner shown");
        onShown?.Invoke(50f);
    }

    public static void ShowCrossPromo()
    {
        Console.WriteLine("[ads] cross promotion shown");
    }

    public static void HideCrossPromo()
    {
        Console.WriteLine("[ads] cross promotion hidden");
    }

    public static void ShowRater()
    {
        Console.WriteLine("[ads] rating prompt shown");
    }

    public static void ShowGDPRBanner()
    {
        Console.WriteLine("[ads] GDPR consent banner shown");
    }

    public static void RequestGdprApplicability(Action<bool> callback)
    {
        callback?.Invoke(true);
    }

    public static void ShowGDPRSettings(Action onClosed)
    {
        Console.WriteLine("[ads] GDPR consent settings shown");
        onClosed?.Invoke();
    }

    // Analytics

    public static void OnGameStarted()
    {
        Console.WriteLine("[analytics] GameStarted");
    }

    public static void OnGameFinished(bool win, int score)
    {
        Console.WriteLine("[analytics] GameFinished win=" + win + " score=" + score);
    }

    public static void TrackCustomEvent(string eventName)
    {
        Console.WriteLine("[analytics] " + eventName);
    }
}
