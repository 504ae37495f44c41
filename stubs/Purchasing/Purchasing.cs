// Stand-in for Unity IAP (UnityEngine.Purchasing): the failure reasons the publisher SDK's purchase callbacks carry.
namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason { PurchasingUnavailable }

    public enum PurchaseFailureReason { PaymentDeclined }
}
