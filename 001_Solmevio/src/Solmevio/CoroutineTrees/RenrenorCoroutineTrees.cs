using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Solmevio.CoroutineTrees
{
	/// <summary>
	/// Runs named trees of coroutine nodes. A tree is a child GameObject named after it; its
	/// BaseCoroutineNode components run one after the other, in the order they were added, sharing one
	/// CoroutineTreeContext. The tree ends in the success callback after the last node, or in the
	/// failure callback at the first node that notifies a failure or throws.
	/// </summary>
	public class RenrenorCoroutineTrees : MonoBehaviour
	{
		/// <summary>
		/// One tree being executed.
		/// </summary>
		private sealed class TreeRun
		{
			public string m_sOwner;
			public CoroutineTreeContext m_pContext;
			public Coroutine m_pRoutine;
			public BaseCoroutineNode m_pNode;
			public Coroutine m_pNodeRoutine;
		}

		private readonly Dictionary<string, TreeRun> m_vRunning = new Dictionary<string, TreeRun>();
		private CoroutineTreeContext m_pLastContext;

		/// <summary>
		/// Starts the named tree for the owner; <c>pContext</c> seeds the shared context (a new one when null).
		/// </summary>
		public void ExecuteTree(string sTreeName, string sOwner, Action dOnSuccess, Action dOnFailure, CoroutineTreeContext pContext = null)
		{
			InterruptTreeExecution(sTreeName);

			TreeRun pRun = new TreeRun();
			pRun.m_sOwner = sOwner;
			pRun.m_pContext = pContext ?? new CoroutineTreeContext();
			m_pLastContext = pRun.m_pContext;
			m_vRunning[sTreeName] = pRun;
			Coroutine pRoutine = StartCoroutine(RunTree(sTreeName, pRun, dOnSuccess, dOnFailure));
			if (m_vRunning.ContainsKey(sTreeName) && m_vRunning[sTreeName] == pRun)
			{
				pRun.m_pRoutine = pRoutine;
			}
		}

		public bool IsTreeExecuting(string sTreeName)
		{
			return m_vRunning.ContainsKey(sTreeName);
		}

		/// <summary>
		/// Stops the named tree and its current node; neither callback runs.
		/// </summary>
		public void InterruptTreeExecution(string sTreeName)
		{
			TreeRun pRun;
			if (!m_vRunning.TryGetValue(sTreeName, out pRun))
			{
				return;
			}
			m_vRunning.Remove(sTreeName);
			StopCoroutine(pRun.m_pRoutine);
			if (pRun.m_pNodeRoutine != null)
			{
				pRun.m_pNode.StopCoroutine(pRun.m_pNodeRoutine);
			}
			Debug.Log("[CoroutineTrees] '" + sTreeName + "' interrupted");
		}

		/// <summary>
		/// The context of the tree started last.
		/// </summary>
		public CoroutineTreeContext GetTreeContainer()
		{
			return m_pLastContext;
		}

		private IEnumerator RunTree(string sTreeName, TreeRun pRun, Action dOnSuccess, Action dOnFailure)
		{
			Transform pTree = transform.Find(sTreeName);
			string sFailure = null;
			if (pTree == null)
			{
				sFailure = "no tree of that name under " + name;
			}
			else
			{
				Debug.Log("[CoroutineTrees] '" + sTreeName + "' started by " + pRun.m_sOwner);
				foreach (BaseCoroutineNode pNode in pTree.GetComponents<BaseCoroutineNode>())
				{
					bool bDone = false;
					pNode.ClearNode();
					pRun.m_pNode = pNode;
					pRun.m_pNodeRoutine = pNode.StartCoroutine(pNode.RunStep(pRun.m_pContext,
						(sMessage) => Debug.Log("[CoroutineTrees] " + pNode.GetType().Name + ": " + sMessage),
						(sMessage) => sFailure = pNode.GetType().Name + ": " + sMessage,
						() => bDone = true));
					yield return pRun.m_pNodeRoutine;
					pRun.m_pNodeRoutine = null;
					if (sFailure == null && !bDone)
					{
						sFailure = pNode.GetType().Name + " stopped with an error";
					}
					if (sFailure != null)
					{
						break;
					}
				}
			}

			m_vRunning.Remove(sTreeName);
			if (sFailure == null)
			{
				Debug.Log("[CoroutineTrees] '" + sTreeName + "' succeeded");
				if (dOnSuccess != null)
				{
					dOnSuccess();
				}
			}
			else
			{
				Debug.LogWarning("[CoroutineTrees] '" + sTreeName + "' failed: " + sFailure);
				if (dOnFailure != null)
				{
					dOnFailure();
				}
			}
		}
	}
}
