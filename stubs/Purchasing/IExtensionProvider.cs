// Stand-in for Unity IAP (a billing service, not rebuilt): platform extensions; the game only keeps it.
namespace UnityEngine.Purchasing
{
    public interface IExtensionProvider
    {
    }
}
