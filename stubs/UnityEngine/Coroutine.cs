// Stand-in for Unity's coroutines and yield instructions: a coroutine steps its enumerator once
// when started and then in the frame phase that its last yielded value waits for.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { NextFrame, Seconds, EndOfFrame, FixedUpdate, Other }

        internal readonly MonoBehaviour m_pOwner;
        internal readonly IEnumerator m_pRoot;
        private readonly Stack<IEnumerator> m_vStack = new Stack<IEnumerator>();
        internal bool m_bDone;
        internal Wait m_eWait;
        internal int m_iFrame;
        internal float m_fUntil;
        internal Coroutine m_pOther;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_pOwner = owner;
            m_pRoot = routine;
            m_vStack.Push(routine);
        }

        internal void Stop()
        {
            m_bDone = true;
            m_pOwner.m_lCoroutines.Remove(this);
        }

        internal bool IsReady(Wait ePhase)
        {
            if (m_bDone)
            {
                return false;
            }
            switch (m_eWait)
            {
                case Wait.NextFrame:
                    return ePhase == Wait.NextFrame && Time.frameCount > m_iFrame;
                case Wait.Seconds:
                    return ePhase == Wait.NextFrame && Time.frameCount > m_iFrame && Time.time >= m_fUntil;
                case Wait.Other:
                    return ePhase == Wait.NextFrame && m_pOther.m_bDone;
                default:
                    return ePhase == m_eWait && Time.frameCount >= m_iFrame;
            }
        }

        internal void Step()
        {
            while (!m_bDone)
            {
                IEnumerator pTop = m_vStack.Peek();
                bool bMore;
                try
                {
                    bMore = pTop.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (m_bDone)
                {
                    return;
                }
                if (!bMore)
                {
                    m_vStack.Pop();
                    if (m_vStack.Count == 0)
                    {
                        Stop();
                        return;
                    }
                    continue;
                }
                object pValue = pTop.Current;
                m_iFrame = Time.frameCount;
                if (pValue is IEnumerator pNested)
                {
                    m_vStack.Push(pNested);
                    continue;
                }
                if (pValue is Coroutine pOther)
                {
                    if (pOther.m_bDone)
                    {
                        continue;
                    }
                    m_pOther = pOther;
                    m_eWait = Wait.Other;
                    return;
                }
                if (pValue is WaitForSeconds pSeconds)
                {
                    m_eWait = Wait.Seconds;
                    m_fUntil = Time.time + pSeconds.m_fSeconds;
                    return;
                }
                if (pValue is WaitForEndOfFrame)
                {
                    m_eWait = Wait.EndOfFrame;
                    return;
                }
                if (pValue is WaitForFixedUpdate)
                {
                    m_eWait = Wait.FixedUpdate;
                    m_iFrame = Time.frameCount + 1;
                    return;
                }
                m_eWait = Wait.NextFrame;
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_fSeconds;

        public WaitForSeconds(float seconds)
        {
            m_fSeconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    /// <summary>A yield that waits while keepWaiting is true; the coroutine steps it each frame.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float m_fUntil;

        public WaitForSecondsRealtime(float time)
        {
            m_fUntil = Time.realtimeSinceStartup + time;
        }

        public override bool keepWaiting
        {
            get { return Time.realtimeSinceStartup < m_fUntil; }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_dPredicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_dPredicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !m_dPredicate(); }
        }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> m_dPredicate;

        public WaitWhile(Func<bool> predicate)
        {
            m_dPredicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return m_dPredicate(); }
        }
    }
}
