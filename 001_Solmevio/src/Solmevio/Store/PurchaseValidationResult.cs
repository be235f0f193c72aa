namespace Solmevio.Store
{
    /// <summary>
    /// What the validation server said of one purchase.
    /// </summary>
    public enum PurchaseValidationResult
    {
        RequestSuccessful,
        RequestTampered,
        Exception
    }
}
