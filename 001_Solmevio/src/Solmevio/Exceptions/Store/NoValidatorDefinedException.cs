namespace Solmevio.Exceptions.Store
{
    using System;

    /// <summary>
    /// Thrown when purchases are to be validated and the store config has no validator.
    /// </summary>
    public class NoValidatorDefinedException : Exception
    {
        public NoValidatorDefinedException(string sMessage) : base(sMessage)
        {
        }
    }
}
