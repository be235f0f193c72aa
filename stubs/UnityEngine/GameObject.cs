// Stand-in for Unity's GameObject: holds its components, active state, tag and layer.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> m_lComponents = new List<Component>();
        internal bool m_bActiveSelf = true;
        internal bool m_bDontDestroy;
        private Transform m_pTransform;

        /// <summary>
        /// Any string is accepted here, while Unity raises an error for a tag not defined in its
        /// tag list, whether it is assigned, compared or searched for.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// Any int is kept here, while Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, new Type[0])
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_pTransform = new Transform();
            m_pTransform.m_pGameObject = this;
            m_lComponents.Add(m_pTransform);
            EngineHost.Register(this);
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        public Transform transform
        {
            get { return m_pTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_bActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (m_bDestroyed || !m_bActiveSelf)
                {
                    return false;
                }
                Transform pParent = m_pTransform.parent;
                return pParent == null || pParent.gameObject.activeInHierarchy;
            }
        }

        [Obsolete("Use activeSelf / SetActive")]
        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public void SetActive(bool value)
        {
            if (m_bActiveSelf == value)
            {
                return;
            }
            bool bWas = activeInHierarchy;
            m_bActiveSelf = value;
            bool bNow = activeInHierarchy;
            if (bWas != bNow)
            {
                EngineHost.ActivationChanged(this, bNow);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                return UseRectTransform();
            }
            foreach (RequireComponent pReq in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new[] { pReq.m_Type0, pReq.m_Type1 })
                {
                    if (t != null && GetComponent(t) == null)
                    {
                        AddComponent(t);
                    }
                }
            }
            Component pComp = (Component)Activator.CreateInstance(type, true);
            pComp.m_pGameObject = this;
            m_lComponents.Add(pComp);
            if (activeInHierarchy)
            {
                EngineHost.Awaken(pComp);
            }
            return pComp;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return m_lComponents.FirstOrDefault(c => !c.m_bDestroyed && type.IsInstanceOfType(c));
        }

        public Component GetComponent(string type)
        {
            return m_lComponents.FirstOrDefault(c => !c.m_bDestroyed && c.GetType().Name == type);
        }

        public T[] GetComponents<T>()
        {
            return m_lComponents.Where(c => !c.m_bDestroyed && c is T).Cast<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public Component GetComponentInChildren(Type type)
        {
            return EngineHost.Walk(this, false).SelectMany(g => g.m_lComponents)
                .FirstOrDefault(c => !c.m_bDestroyed && type.IsInstanceOfType(c));
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return EngineHost.Walk(this, includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_pTransform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy)
                {
                    continue;
                }
                T pFound = t.gameObject.GetComponent<T>();
                if (pFound != null)
                {
                    return pFound;
                }
            }
            return default(T);
        }

        public T[] GetComponentsInParent<T>()
        {
            List<T> lFound = new List<T>();
            // Components on inactive objects are included too, while Unity's GetComponentsInParent
            // without includeInactive skips them.
            for (Transform t = m_pTransform; t != null; t = t.parent)
            {
                lFound.AddRange(t.gameObject.GetComponents<T>());
            }
            return lFound.ToArray();
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool bReceived = false;
            foreach (MonoBehaviour pBehaviour in GetComponents<MonoBehaviour>())
            {
                bReceived |= EngineHost.SendTo(pBehaviour, methodName, value);
            }
            if (!bReceived && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // The options argument is ignored and every object is sent DontRequireReceiver, so,
            // unlike Unity, no error is logged when nothing receives the message.
            foreach (GameObject pGo in EngineHost.Walk(this, false).ToList())
            {
                pGo.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
            }
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] vParts = name.Trim('/').Split('/');
                foreach (GameObject pRoot in EngineHost.AllGameObjects().Where(g => g.transform.parent == null && g.name == vParts[0]))
                {
                    Transform pFound = pRoot.transform.Find(string.Join("/", vParts.Skip(1)));
                    if (vParts.Length == 1)
                    {
                        return pRoot;
                    }
                    if (pFound != null && pFound.gameObject.activeInHierarchy)
                    {
                        return pFound.gameObject;
                    }
                }
                return null;
            }
            return EngineHost.AllGameObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return EngineHost.AllGameObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }
}
