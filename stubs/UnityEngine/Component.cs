// Stand-in for Unity's Component, Behaviour and MonoBehaviour: components reach their GameObject,
// behaviours are switched by `enabled`, and MonoBehaviours run coroutines and timed invokes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Component : Object
    {
        internal GameObject m_pGameObject;
        internal bool m_bAwoken;

        public GameObject gameObject
        {
            get { return m_pGameObject; }
        }

        public Transform transform
        {
            get { return m_pGameObject.transform; }
        }

        public string tag
        {
            get { return m_pGameObject.tag; }
            set { m_pGameObject.tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return m_pGameObject.CompareTag(tag);
        }

        public T GetComponent<T>() { return m_pGameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_pGameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_pGameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_pGameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_pGameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_pGameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_pGameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_pGameObject.GetComponentInParent<T>(); }
        public T[] GetComponentsInParent<T>() { return m_pGameObject.GetComponentsInParent<T>(); }

        public void SendMessage(string methodName) { m_pGameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { m_pGameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { m_pGameObject.SendMessage(methodName, value, options); }
        public void BroadcastMessage(string methodName, object parameter = null) { m_pGameObject.BroadcastMessage(methodName, parameter); }
    }

    public partial class Behaviour : Component
    {
        internal bool m_bEnabled = true;

        public bool enabled
        {
            get { return m_bEnabled; }
            set
            {
                if (m_bEnabled == value)
                {
                    return;
                }
                m_bEnabled = value;
                if (m_bAwoken && !m_bDestroyed && gameObject.activeInHierarchy)
                {
                    EngineHost.Message(this, value ? "OnEnable" : "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_bEnabled && !m_bDestroyed && gameObject.activeInHierarchy; }
        }
    }

    public partial class MonoBehaviour : Behaviour
    {
        internal bool m_bStarted;
        internal readonly List<Coroutine> m_lCoroutines = new List<Coroutine>();
        internal readonly List<EngineHost.InvokeInfo> m_lInvokes = new List<EngineHost.InvokeInfo>();

        /// <summary>
        /// Starts false in this stub, unlike Unity, where it starts true.
        /// </summary>
        public bool useGUILayout { get; set; }

        public static void print(object message)
        {
            Debug.Log(message);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new ArgumentNullException("routine");
            }
            Coroutine pCoroutine = new Coroutine(this, routine);
            m_lCoroutines.Add(pCoroutine);
            pCoroutine.Step();
            return pCoroutine;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            System.Reflection.MethodInfo pMethod = EngineHost.FindMethod(GetType(), methodName);
            object[] vArgs = pMethod.GetParameters().Length == 0 ? null : new[] { value };
            return StartCoroutine((IEnumerator)pMethod.Invoke(this, vArgs));
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.Stop();
            }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in m_lCoroutines.ToArray())
            {
                if (c.m_pRoot == routine)
                {
                    c.Stop();
                }
            }
        }

        /// <summary>
        /// Unity stops only coroutines started through the string overload under that name, while
        /// this stub stops every coroutine of this behaviour whose enumerator's type name contains
        /// the name in angle brackets, however it was started.
        /// </summary>
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in m_lCoroutines.ToArray())
            {
                if (c.m_pRoot.GetType().Name.Contains("<" + methodName + ">"))
                {
                    c.Stop();
                }
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in m_lCoroutines.ToArray())
            {
                c.Stop();
            }
        }

        public void Invoke(string methodName, float time)
        {
            m_lInvokes.Add(new EngineHost.InvokeInfo(methodName, Time.time + time, -1f));
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            m_lInvokes.Add(new EngineHost.InvokeInfo(methodName, Time.time + time, repeatRate));
        }

        public void CancelInvoke()
        {
            m_lInvokes.Clear();
        }

        public void CancelInvoke(string methodName)
        {
            m_lInvokes.RemoveAll(i => i.m_sMethod == methodName);
        }

        public bool IsInvoking()
        {
            return m_lInvokes.Count > 0;
        }

        public bool IsInvoking(string methodName)
        {
            return m_lInvokes.Exists(i => i.m_sMethod == methodName);
        }
    }
}
