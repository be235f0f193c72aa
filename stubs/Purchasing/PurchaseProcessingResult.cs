// Stand-in for Unity IAP (a billing service, not rebuilt): Pending keeps a delivered purchase until it is confirmed.
namespace UnityEngine.Purchasing
{
    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }
}
