namespace Solmevio.Store
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A platform store as the RenrenorStoreManager drives it: started with its products, asked for them by name,
    /// used for purchases and told how the validation of its purchases went.
    /// </summary>
    public interface IRenrenorStore
    {
        string StoreType { get; }

        List<RenrenorStoreProduct> AvailableProducts { get; }

        bool IsAvailable { get; }

        RenrenorStoreProduct PurchasingProduct { get; set; }

        void Reset();

        void Initialize(List<RenrenorStoreProduct> lProducts, OnRequestProductCallback dRequestProductInfoHandler = null);

        RenrenorStoreProduct GetProductByName(string sName);

        void Purchase(RenrenorStoreProduct pProduct, int iAmount, Action<string> delOnSuccess, Action<string> delOnFail, Action<string> delOnCancel);

        void OnPurchaseValidated(PurchaseValidationData dPurchaseData);

        void OnPurchaseNotValidated(PurchaseValidationData dPurchaseData);

        void OnValidationFinished();
    }
}
