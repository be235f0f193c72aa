namespace Solmevio.Store
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Checks saved purchases with a validation server and reports a result for each.
    /// </summary>
    public interface IPurchaseValidator
    {
        void ValidatePurchase(PurchaseValidationData dPurchaseParameters, Action<PurchaseValidationResult, PurchaseValidationData> dDone = null);

        void ValidatePurchases(List<PurchaseValidationData> lPurchases, Action<PurchaseValidationResult, PurchaseValidationData> dStepFinished = null, Action dDone = null);
    }
}
