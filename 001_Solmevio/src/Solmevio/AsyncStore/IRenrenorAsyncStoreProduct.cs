namespace Solmevio.AsyncStore
{
    /// <summary>
    /// A product offered by a store.
    /// </summary>
    public interface IRenrenorAsyncStoreProduct
    {
    }
}
