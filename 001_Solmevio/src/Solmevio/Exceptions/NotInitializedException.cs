namespace Solmevio.Exceptions
{
    using System;

    /// <summary>
    /// Thrown when a part is used before what it needs has been set up.
    /// </summary>
    public class NotInitializedException : Exception
    {
        public NotInitializedException(string sMessage) : base(sMessage)
        {
        }
    }
}
