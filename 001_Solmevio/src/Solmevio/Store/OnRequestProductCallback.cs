namespace Solmevio.Store
{
    /// <summary>
    /// Called when a store has answered the request for its product data.
    /// </summary>
    public delegate void OnRequestProductCallback(bool bError, string sMessage);
}
