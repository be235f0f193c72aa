using System;
using System.Collections;
using UnityEngine;

namespace Solmevio.CoroutineTrees
{
	/// <summary>
	/// One step of a coroutine tree: a component on the tree's GameObject. Its step runs as a coroutine
	/// and reports through the two callbacks; the tree goes on when the step ends without a failure.
	/// </summary>
	public abstract class BaseCoroutineNode : MonoBehaviour
	{
		/// <summary>
		/// The context keys this node reads.
		/// </summary>
		public abstract string[] InputContextVariables { get; }

		/// <summary>
		/// The context keys this node writes.
		/// </summary>
		public abstract string[] OutputContextVariables { get; }

		public abstract string NodeDescription { get; }

		/// <summary>
		/// The node's work; it calls <c>dNotifySuccess</c> or <c>dNotifyFailure</c> with a message.
		/// </summary>
		protected abstract IEnumerator ExecuteStep(CoroutineTreeContext pContext, Action<string> dNotifySuccess, Action<string> dNotifyFailure);

		/// <summary>
		/// Resets the node's state before each run.
		/// </summary>
		public virtual void ClearNode()
		{
		}

		protected void InjectInContext(CoroutineTreeContext pContext, string sKey, object pValue)
		{
			pContext[sKey] = pValue;
		}

		/// <summary>
		/// Runs the step and then <c>dDone</c>; a step that throws never reaches <c>dDone</c>.
		/// </summary>
		internal IEnumerator RunStep(CoroutineTreeContext pContext, Action<string> dNotifySuccess, Action<string> dNotifyFailure, Action dDone)
		{
			yield return ExecuteStep(pContext, dNotifySuccess, dNotifyFailure);
			dDone();
		}
	}
}
