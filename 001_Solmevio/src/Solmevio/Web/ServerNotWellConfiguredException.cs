/*
 * Exception type that adds only a constructor taking the message.
 */
using System;

namespace Solmevio.Web
{
	public class ServerNotWellConfiguredException : Exception
	{
		public ServerNotWellConfiguredException(string sMessage) : base(sMessage)
		{
		}
	}
}
