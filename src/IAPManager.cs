/*
 * Routes in-app purchases between UI items and an external purchase service. Awake registers a
 * nested delegate with DalmevanSauce, Purchase starts a buy or a restore, and the service calls
 * the delegate back on initialization, completion or failure. The delegate writes the manager's
 * private state directly: the initialized flag, the UI item currently showing a loading state, and
 * the list of store IDs started through the string overload. A completed purchase grants its
 * reward, premium for the ads item or a skin for IDs containing the skin prefix, and then clears
 * that pending state.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;

/// <summary>
/// Manager handling In App Purchase system
/// </summary>
public class IAPManager : MonoBehaviour
{
    // STORE IDS
    /// <summary>
    /// ID of the Restore purchases button
    /// </summary>
    public const string RESTORE_PURCHASES = "com.allatix.holeio.iap.restore";

    /// <summary>
    /// ID of the "No Ads" IAP
    /// </summary>
    public const string NO_ADS_ID = "com.allatix.holeio.iap.noads";

    /// <summary>
    /// Beginning of ID of all skin IAP
    /// </summary>
    public const string SKIN_ID = "com.allatix.holeio.iap.skin";

    /// <summary>
    /// Instance of the Manager
    /// </summary>
	public static IAPManager Instance;

    /// <summary>
    /// Is the IAP System Initialized
    /// </summary>
    public bool IsInitialized
    {
        get { return _isInitialized; }
    }
    private bool _isInitialized;

    private UIInApp _currentIAP;
    private IAPManagerDelegate iapDelegate;

    /// <summary>
    /// Store IDs started with Purchase(string) and not yet completed or failed; the same ID can
    /// appear twice because Add does not check for it.
    /// </summary>
    private System.Collections.Generic.List<string> _currentlyBuying = new System.Collections.Generic.List<string>();
    public System.Collections.Generic.List<string> CurrentlyBuying {
        get { return _currentlyBuying; }
    }

    #region Unity Methods

    /// <summary>
    /// The first instance becomes the singleton and survives scene loads; any later copy destroys
    /// its own GameObject, so only one delegate gets registered.
    /// </summary>
    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            DalmevanServiceLocator.IAP = this;
            iapDelegate = new IAPManagerDelegate(this);
            DalmevanSauce.RegisterPurchaseDelegate(iapDelegate);
            DontDestroyOnLoad(gameObject);
        }
    }

    #endregion

    #region IAPManagerDelegate Methods
    public class IAPManagerDelegate : IPurchaseDelegate {
        private IAPManager manager;

        public IAPManagerDelegate(IAPManager m) {
            manager = m;
        }

        public void OnInitializeSuccess()
        {
            manager._isInitialized = true;
        }

        public void OnInitializeFailure(InitializationFailureReason reason)
        {
            // A failed initialization leaves IAP off (IsInitialized stays false) rather than
            // retrying here.
            manager._isInitialized = false;
        }

        public void OnPurchaseComplete(string productId)
        {
            if (productId == NO_ADS_ID)
            {
                // The premium check turns a repeated or restored no-ads completion into a no-op
                // instead of enabling premium again.
                if (!DalmevanSauce.IsPremium())
                {
                    DalmevanSauce.EnablePremium();
                    DalmevanServiceLocator.Ads.HideCrossPromo();
                }
            }
            manager.EndPurchase(productId);

            // Contains rather than equality, so any ID that includes the skin prefix, such as the
            // prefix plus a suffix, is treated as a skin and looked up in SkinManager by its full
            // store ID.
            if (productId.Contains(SKIN_ID))
            {
                SkinParameters parameters = SkinManager.Instance.GetSkinWithStoreID(productId);
                SkinManager.Instance.UnlockSkinWithIAP(parameters.skinIndex);
                HomeManager.Instance.references.skins.OnSkinPurchaseComplete(productId);
            }

            // Only the UI item that started this product is released; a callback for a different
            // product leaves the current loading state on.
            if (manager._currentIAP != null && manager._currentIAP.ProductId == productId)
            {
                manager._currentIAP.SetLoading(false);
                manager._currentIAP = null;
            }
        }

        public void OnPurchaseFailure(string productId, PurchaseFailureReason reason)
        {
            if (manager._currentIAP != null && manager._currentIAP.ProductId == productId)
            {
                manager._currentIAP.SetLoading(false);
                manager._currentIAP = null;
            }

            manager.EndPurchase(productId);
        }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Remembers the item and shows its loading state until a completion or failure callback with
    /// the same product ID clears it; the restore ID goes to the service's restore call instead of
    /// a purchase.
    /// </summary>
    public void Purchase(UIInApp iap)
    {
        _currentIAP = iap;
        _currentIAP.SetLoading(true);

        if (iap.ProductId == RESTORE_PURCHASES)
        {
            DalmevanSauce.RestorePurchases();
        }
        else
        {
            DalmevanSauce.Purchase(iap.ProductId);
        }
    }

    public void Purchase(string storeID)
    {
        _currentlyBuying.Add(storeID);
        DalmevanSauce.Purchase(storeID);
    }

    /// <summary>
    /// Removes one occurrence; an unknown ID is ignored, so completions for purchases started
    /// through the UI overload pass through harmlessly.
    /// </summary>
    public void EndPurchase(string storeID)
    {
        if (_currentlyBuying.Contains(storeID))
        {
            _currentlyBuying.Remove(storeID);
        }
    }
    #endregion
}
