namespace Solmevio.IoC
{
	/// <summary>
	/// Marks a property to be filled by injection.
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Property)]
	public class InjectAttribute : System.Attribute
	{
	}
}
