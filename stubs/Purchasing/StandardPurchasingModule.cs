// Stand-in for Unity IAP (a billing service, not rebuilt): the platform module handed to the configuration.
namespace UnityEngine.Purchasing
{
    public class StandardPurchasingModule
    {
        private static readonly StandardPurchasingModule s_pInstance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return s_pInstance;
        }
    }
}
