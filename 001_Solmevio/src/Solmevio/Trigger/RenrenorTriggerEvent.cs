namespace Solmevio.Trigger
{
	using System;
	using System.Diagnostics;
	using UnityEngine;

	/// <summary>
	/// Container for event related data. 
	/// </summary>
	[DebuggerDisplay("{DebuggerDisplay}")]
	public class RenrenorTriggerEvent
	{
		private string m_sEventName;
		/// <summary>
		/// Stays null when the event was created from a string name only.
		/// </summary>
		internal Enum m_pEnum;
		protected object[] m_vParameters;
		protected int m_iRemainingCalls;
		protected Action<RenrenorTriggerEvent> m_pDelegate;
		protected bool m_bCancelled;

		/// <summary>
		/// Constructor for an event holding container object.
		/// </summary>
		/// <param name="triggerName">Trigger name.</param>
		/// <param name="pDelegate">P delegate.</param>
		public RenrenorTriggerEvent(string triggerName, Action<RenrenorTriggerEvent> pDelegate)
		{
			m_sEventName = triggerName;
			m_pDelegate = pDelegate;
		}

		/// <summary>
		/// Get the event name of the event ( this is the enum value literal name as a string or a string event name).
		/// </summary>
		/// <returns>The event name.</returns>
		public string GetEventName()
		{
			return m_sEventName;
		}

		/// <summary>
		/// Gets the event enum, which might be null if the event was registered with a string event name.
		/// </summary>
		/// <returns>The event enum.</returns>
		public Enum GetEventEnum()
		{
			return m_pEnum;
		}

		/// <summary>
		/// Gets the event enum type safe as <c>T</c>.
		/// </summary>
		/// <returns>The event enum.</returns>
		/// <typeparam name="T">The struct enum type.</typeparam>
		public T GetEventEnum<T>() where T : struct, IComparable, IConvertible, IFormattable
		{
			if (m_pEnum != null && m_pEnum.GetType() == typeof(T))
			{
				// Returns default(T) when the stored enum is of another type, so a mismatch is
				// indistinguishable from the first enum value.
				return ((T)(object)m_pEnum);
			}

			return default(T);
		}

		/// <summary>
		/// Determines if the event parameter at an index is castable to an object of type <c>T</c>.
		/// </summary>
		/// <returns><c>true</c> if the parameter had the given type, <c>false</c> otherwise.</returns>
		/// <param name="iIndex">The parameter index.</param>
		/// <typeparam name="T">The object type to cast the parameter as.</typeparam>
		public bool HasParam<T>(int iIndex)
		{
			bool bParam = false;

			// Throws if the event has never been executed, because the parameter array is still
			// null.
			if (iIndex < 0 || iIndex >= m_vParameters.Length)
			{
				bParam = false; // Cannot cast if the index is not valid
			}
			else if (m_vParameters[iIndex] is T)
			{
				bParam = true;
			}

			return bParam;
		}

		/// <summary>
		/// Gets the event parameter at an index casted as an object of type <c>T</c>.
		/// </summary>
		/// <returns>The parameter if it exists, else a default value.</returns>
		/// <param name="iIndex">The parameter index.</param>
		/// <param name="defaultValue">The default value to return if the parameter every fails to be returned.</param>
		/// <typeparam name="T">The object type to cast the parameter as.</typeparam>
		public T GetParam<T>(int iIndex, T defaultValue)
		{
			// Try to cast the parameter as the desired type
			if (iIndex < 0 || iIndex >= m_vParameters.Length)
			{
			}
			else if (m_vParameters[iIndex] is T)
			{
				// A null parameter fails the "is" test, so defaultValue is returned for it.
				return (T)m_vParameters[iIndex];
			}

			return defaultValue;
		}

		/// <summary>
		/// Gets the event parameter at an index casted as an object of type <c>T</c>.
		/// </summary>
		/// <returns>The parameter if it exists, else the default() value for type T.</returns>
		/// <param name="iIndex">The parameter index.</param>
		/// <typeparam name="T">The object type to cast the parameter as.</typeparam>
		public T GetParam<T>(int iIndex)
		{
			// Try to cast the parameter as the desired type
			if (iIndex < 0 || iIndex >= m_vParameters.Length)
			{
			}
			else if (m_vParameters[iIndex] is T)
			{
				return (T)m_vParameters[iIndex];
			}

			return default(T);
		}

		/// <summary>
		/// Returns the raw object array containing the event parameters.
		/// </summary>
		/// <returns>The raw parameter array.</returns>
		public object[] GetParams()
		{
			return m_vParameters;
		}

		/// <summary>
		/// Sets the remaining calls for this trigger event to be executed. Special values:
		/// - <c>-1</c> = infinite number of calls,
		/// - <c>0</c> = removed after this call,
		/// - <c>n</c> = remaining number of times.
		/// </summary>
		/// <param name="iAmount">The remaining calls amount.</param>
		public void SetRemainingCalls(int iAmount)
		{
			m_iRemainingCalls = iAmount;
		}

		/// <summary>
		/// Executes the event with the given parameters.
		/// </summary>
		/// <param name="vParameters">Event parameters.</param>
		public void Execute(object[] vParameters)
		{
			if (vParameters == null)
			{
				// A null parameter list becomes a one-element array holding null, so index 0 is
				// valid but never matches a type.
				vParameters = new object[1];
			}

			m_vParameters = vParameters;
			// The count is lowered before the delegate runs, so inside the delegate IsLastCall
			// sees the calls left after this one.
			m_iRemainingCalls--;
			// Throws if the event was created with a null delegate.
			m_pDelegate(this);
		}

		/// <summary>
		/// Returns if this is the last time the event will be called.
		/// </summary>
		/// <returns><c>true</c>, if it is the last call, <c>false</c> otherwise.</returns>
		public bool IsLastCall()
		{
			// Always return false for an infinite length process (-1, lowered further on each call)
			if (m_iRemainingCalls < 0)
			{
				return false;
			}

			// Execute lowers the count before the delegate runs: none left means this is the last call
			return m_iRemainingCalls == 0;
		}

		/// <summary>
		/// Cancels the event execution. Previous OnDispatch trigger actions may not have been called
		/// or a callback chain mechanism implemented by the framework client, which is also dependent
		/// on how the framework client applies information on the MultiTriggerDispatcher object, which is
		/// for now an implementation of the RenrenorTriggerDispatcher interface.
		/// </summary>
		public void Cancel()
		{
			m_bCancelled = true;
		}


		/// <summary>
		/// Returns if this event was cancelled by at a previous call in a trigger action chain on one of the assigned RenrenorTriggerDispatchers.
		/// Returns <c>true</c> if the event was cancelled, <c>false</c> otherwise.
		/// </summary>
		public bool IsCancelled()
		{
			return m_bCancelled;
		}

		/// <summary>
		/// Returns if this container's event matches the given trigger event.
		/// </summary>
		/// <returns><c>true</c>, if it matches the given event, <c>false</c> otherwise.</returns>
		/// <param name="del">The tester event.</param>
		public bool IsSameDelegate(Action<RenrenorTriggerEvent> del)
		{
			// Only the method is compared, not the target, so the same handler method on two
			// different objects counts as the same delegate.
			if (del != null && m_pDelegate != null && object.ReferenceEquals(del.Method,m_pDelegate.Method))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns if this container's delegate owner matches the given object.
		/// </summary>
		/// <returns><c>true</c>, if it matches the given object, <c>false</c> otherwise.</returns>
		/// <param name="pOwner">The tester object.</param>
		public bool IsSameOwner(object pOwner)
		{
			if (m_pDelegate != null && object.ReferenceEquals(m_pDelegate.Target,pOwner))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Debugger property showing a simple description of the invoker and events events
		/// </summary>
		/// <value>The debugger display.</value>
		private string DebuggerDisplay
		{
			get
			{
				string sInvoker = null;

				if (m_pDelegate != null && m_pDelegate.Target != null)
				{
					// Unity objects show their scene name; other targets show their type name.
					if (m_pDelegate.Target is UnityEngine.Object)
					{
						UnityEngine.Object pObj = (UnityEngine.Object) m_pDelegate.Target;
						sInvoker = pObj.name;
					}
					else
					{
						sInvoker = m_pDelegate.Target.GetType().Name;
					}

					if (m_pDelegate.Method != null)
					{
						sInvoker += "." + m_pDelegate.Method.Name;
					}
				}
				string sEvent;
				if (m_pEnum != null)
				{
					sEvent = m_pEnum.GetType().Name + "." + m_pEnum.ToString();
				}
				else
				{
					sEvent = m_sEventName;
				}
				
				return string.Format ("event = {0}, Invoker = {1}",sEvent, sInvoker);
			}
		}
	}
}
