using System;

namespace Solmevio.AdSystem
{
	/// <summary>
	/// Marks a RenrenorAdHandler method (bool available, string error) that receives the preload
	/// answers of one ad event.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true, Inherited = true)]
	public class AdPreloadHandlerAttribute : Attribute
	{
		public string EventName { get; private set; }

		public AdPreloadHandlerAttribute(string sEventName)
		{
			EventName = sEventName;
		}
	}
}
