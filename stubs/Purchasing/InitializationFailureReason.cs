// Stand-in for Unity IAP (a billing service, not rebuilt): why the store could not start.
namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason
    {
        NoProductsAvailable
    }
}
