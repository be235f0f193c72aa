namespace Solmevio.Trigger
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// The framework's event bus. Listeners are kept per event name (the enum value's literal name or a
	/// string name); each keeps its own RenrenorTriggerEvent, with its owner (the delegate's target) and
	/// the calls it has left.
	/// </summary>
	public static class RenrenorTriggerManager
	{
		/// <summary>
		/// A registered listener: the event container it receives on every call.
		/// </summary>
		private sealed class Listener : RenrenorTriggerEvent
		{
			public Listener(string sEventName, Action<RenrenorTriggerEvent> pDelegate, int iCalls) : base(sEventName, pDelegate)
			{
				SetRemainingCalls(iCalls);
			}

			public bool IsSpent
			{
				get { return m_iRemainingCalls == 0; }
			}

			public void Prepare(Enum pEnum)
			{
				m_pEnum = pEnum;
				m_bCancelled = false;
			}
		}

		private static readonly Dictionary<string, List<Listener>> m_vListeners = new Dictionary<string, List<Listener>>();

		/// <summary>
		/// Adds a listener for an enum event. <c>iCalls</c> is how many times it runs before it is removed; -1 keeps it.
		/// </summary>
		public static void AddEvent(Enum pKey, Action<RenrenorTriggerEvent> pDelegate, int iCalls = -1)
		{
			AddEvent(pKey.ToString(), pDelegate, iCalls);
		}

		/// <summary>
		/// Adds a listener for a string event. <c>iCalls</c> is how many times it runs before it is removed; -1 keeps it.
		/// </summary>
		public static void AddEvent(string sKey, Action<RenrenorTriggerEvent> pDelegate, int iCalls = -1)
		{
			List<Listener> lList;
			if (!m_vListeners.TryGetValue(sKey, out lList))
			{
				lList = new List<Listener>();
				m_vListeners[sKey] = lList;
			}
			lList.Add(new Listener(sKey, pDelegate, iCalls));
		}

		/// <summary>
		/// Calls the listeners of an enum event with the parameters, in the order they were added.
		/// </summary>
		public static void TriggerEvent(Enum pKey, params object[] vParameters)
		{
			Dispatch(pKey.ToString(), pKey, vParameters);
		}

		/// <summary>
		/// Calls the listeners of a string event with the parameters, in the order they were added.
		/// </summary>
		public static void TriggerEvent(string sKey, params object[] vParameters)
		{
			Dispatch(sKey, null, vParameters);
		}

		private static void Dispatch(string sKey, Enum pEnum, object[] vParameters)
		{
			List<Listener> lList;
			if (!m_vListeners.TryGetValue(sKey, out lList))
			{
				return;
			}
			foreach (Listener pListener in lList.ToArray())
			{
				// A listener removed by an earlier one in this call is skipped.
				if (!lList.Contains(pListener))
				{
					continue;
				}
				pListener.Prepare(pEnum);
				pListener.Execute(vParameters);
				if (pListener.IsSpent)
				{
					lList.Remove(pListener);
				}
				// A cancelled event reaches no further listener.
				if (pListener.IsCancelled())
				{
					break;
				}
			}
		}

		/// <summary>
		/// Removes every listener whose delegate belongs to the owner.
		/// </summary>
		public static void RemoveEvent(object pOwner)
		{
			foreach (List<Listener> lList in m_vListeners.Values)
			{
				lList.RemoveAll(l => l.IsSameOwner(pOwner));
			}
		}

		/// <summary>
		/// Removes the delegate from every event.
		/// </summary>
		public static void RemoveEvent(Action<RenrenorTriggerEvent> pDelegate)
		{
			foreach (List<Listener> lList in m_vListeners.Values)
			{
				lList.RemoveAll(l => IsSame(l, pDelegate));
			}
		}

		/// <summary>
		/// Removes the delegate from one enum event.
		/// </summary>
		public static void RemoveEvent(Enum pKey, Action<RenrenorTriggerEvent> pDelegate)
		{
			RemoveEvent(pKey.ToString(), pDelegate);
		}

		/// <summary>
		/// Removes the delegate from one string event.
		/// </summary>
		public static void RemoveEvent(string sKey, Action<RenrenorTriggerEvent> pDelegate)
		{
			List<Listener> lList;
			if (m_vListeners.TryGetValue(sKey, out lList))
			{
				lList.RemoveAll(l => IsSame(l, pDelegate));
			}
		}

		private static bool IsSame(Listener pListener, Action<RenrenorTriggerEvent> pDelegate)
		{
			// The method alone would match the same handler of another object: the owner must match too.
			return pListener.IsSameDelegate(pDelegate) && pListener.IsSameOwner(pDelegate.Target);
		}
	}
}
