using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Buy button of one store product: a click buys it through the IAP manager, which clears the
/// loading state when the purchase completes or fails.
/// </summary>
public class UIInApp : MonoBehaviour
{
    [System.Serializable]
    public class EditorReferences
    {
        public Button button;
        public GameObject loadingObject;
    }

    [SerializeField]
    public EditorReferences references = new EditorReferences();

    /// <summary>
    /// Store ID of the product, e.g. IAPManager.NO_ADS_ID; the skin gallery rebinds it to the
    /// highlighted skin.
    /// </summary>
    [SerializeField]
    private string _productId;

    public string ProductId
    {
        get { return _productId; }
        set { _productId = value; }
    }

    /// <summary>
    /// While loading, the button cannot start a second purchase.
    /// </summary>
    public void SetLoading(bool state)
    {
        references.loadingObject.SetActive(state);
        references.button.interactable = !state;
    }

    public void CALLBACK_BUTTON_Purchase()
    {
        DalmevanServiceLocator.IAP.Purchase(this);
    }
}
