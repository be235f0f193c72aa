// Stand-in for Unity IAP (a billing service, not rebuilt): why a purchase was not delivered.
namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason
    {
        PaymentDeclined,
        ProductUnavailable,
        ExistingPurchasePending,
        UserCancelled
    }
}
