using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Solmevio.AdSystem
{
	/// <summary>
	/// Base of the components that receive ad results: the methods a subclass marks with
	/// [AdEventHandler] or [AdPreloadHandler] are called for their event name while the component is
	/// active and enabled. Registration lives in Awake and OnDestroy, which subclasses do not declare.
	/// </summary>
	public class RenrenorAdHandler : MonoBehaviour
	{
		private static readonly List<RenrenorAdHandler> s_lHandlers = new List<RenrenorAdHandler>();

		private MethodInfo[] m_vMethods;

		protected virtual void Awake()
		{
			m_vMethods = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			s_lHandlers.Add(this);
		}

		protected virtual void OnDestroy()
		{
			s_lHandlers.Remove(this);
		}

		/// <summary>
		/// Calls every live handler's [AdEventHandler] methods for the event name and ad type.
		/// </summary>
		public static void DispatchEvent(string sEventName, RenrenorAdType eAdType, params object[] vArgs)
		{
			foreach (RenrenorAdHandler pHandler in s_lHandlers.ToArray())
			{
				if (pHandler != null && pHandler.isActiveAndEnabled)
				{
					foreach (MethodInfo pMethod in pHandler.m_vMethods)
					{
						foreach (AdEventHandlerAttribute pAttribute in pMethod.GetCustomAttributes<AdEventHandlerAttribute>(true))
						{
							if (pAttribute.EventName == sEventName && pAttribute.AdType == eAdType)
							{
								pMethod.Invoke(pHandler, vArgs);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Calls every live handler's [AdPreloadHandler] methods for the event name.
		/// </summary>
		public static void DispatchPreload(string sEventName, bool bAvailable, string sError)
		{
			foreach (RenrenorAdHandler pHandler in s_lHandlers.ToArray())
			{
				if (pHandler != null && pHandler.isActiveAndEnabled)
				{
					foreach (MethodInfo pMethod in pHandler.m_vMethods)
					{
						foreach (AdPreloadHandlerAttribute pAttribute in pMethod.GetCustomAttributes<AdPreloadHandlerAttribute>(true))
						{
							if (pAttribute.EventName == sEventName)
							{
								pMethod.Invoke(pHandler, new object[] { bAvailable, sError });
							}
						}
					}
				}
			}
		}
	}
}
