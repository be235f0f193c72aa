using System; 
 
namespace Solmevio.Utils
{
    /// <summary>
    /// It's a custom attribute to mark fields that shouldn't be scanned by RenrenorMonoBehaviourUtility.ScanFieldReferences.
    /// </summary>
    public sealed class IgnoreAutoReference : Attribute
    {
        /// <summary>
        /// Takes no arguments; only the attribute's presence on a field matters.
        /// </summary>
        public IgnoreAutoReference()
        {
        }
    }
}
