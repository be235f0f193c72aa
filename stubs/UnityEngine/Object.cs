// Stand-in for Unity's engine (UnityEngine.Object): not the engine, a plain object model that the
// project's scripts run on. A destroyed object compares equal to null, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Object
    {
        internal bool m_bDestroyed;
        private string m_sName;

        public string name
        {
            get { return this is Component c && c.m_pGameObject != null ? c.m_pGameObject.name : m_sName; }
            set
            {
                if (this is Component c && c.m_pGameObject != null)
                {
                    c.m_pGameObject.name = value;
                }
                else
                {
                    m_sName = value;
                }
            }
        }

        public int GetInstanceID()
        {
            // Unity hands each object its own instance ID; here it is the runtime's reference hash
            // code, which two live objects can share.
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        private static bool IsAlive(Object o)
        {
            return !ReferenceEquals(o, null) && !o.m_bDestroyed;
        }

        public static implicit operator bool(Object o)
        {
            return IsAlive(o);
        }

        public static bool operator ==(Object a, Object b)
        {
            bool bA = IsAlive(a);
            bool bB = IsAlive(b);
            if (!bA || !bB)
            {
                return !bA && !bB;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return !IsAlive(this);
            }
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return GetInstanceID();
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (IsAlive(obj))
            {
                EngineHost.ScheduleDestroy(obj, t);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsAlive(obj))
            {
                EngineHost.DestroyNow(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject pGo = target as GameObject ?? (target as Component)?.gameObject;
            if (pGo != null)
            {
                // Unity applies this only to a root object or a component on one and warns
                // otherwise; this stub marks the root of whatever object it is given.
                pGo.transform.root.gameObject.m_bDontDestroy = true;
            }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, parent);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            Object pCopy = Instantiate(original);
            GameObject pGo = pCopy as GameObject ?? (pCopy as Component)?.gameObject;
            pGo.transform.SetParent(parent, false);
            return pCopy;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object pCopy = Instantiate(original);
            GameObject pGo = pCopy as GameObject ?? (pCopy as Component)?.gameObject;
            pGo.transform.position = position;
            pGo.transform.rotation = rotation;
            return pCopy;
        }

        public static Object Instantiate(Object original)
        {
            if (!IsAlive(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (original is GameObject pGo)
            {
                return EngineHost.Clone(pGo, null);
            }
            if (original is Component pComp)
            {
                GameObject pCopy = EngineHost.Clone(pComp.gameObject, null);
                int iIndex = pComp.gameObject.m_lComponents.IndexOf(pComp);
                return pCopy.m_lComponents[iIndex];
            }
            // MemberwiseClone copies fields shallowly, so reference fields are shared with the
            // original, where Unity copies the object's serialized data.
            Object pPlain = (Object)original.MemberwiseClone();
            pPlain.name = original.name + "(Clone)";
            return pPlain;
        }

        public static T FindObjectOfType<T>() where T : class
        {
            return FindObjectOfType(typeof(T)) as T;
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : class
        {
            return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> lFound = new List<Object>();
            foreach (GameObject pGo in EngineHost.AllGameObjects())
            {
                if (!pGo.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(pGo))
                {
                    lFound.Add(pGo);
                }
                foreach (Component pComp in pGo.m_lComponents)
                {
                    if (type.IsInstanceOfType(pComp))
                    {
                        lFound.Add(pComp);
                    }
                }
            }
            return lFound.ToArray();
        }
    }
}
