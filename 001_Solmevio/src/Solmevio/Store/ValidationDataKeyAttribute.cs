namespace Solmevio.Store
{
    using System;

    /// <summary>
    /// Marks a constant that names a key stored in a PurchaseValidationData.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ValidationDataKeyAttribute : Attribute
    {
    }
}
