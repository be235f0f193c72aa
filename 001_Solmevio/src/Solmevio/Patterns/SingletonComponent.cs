/*
 * Caches one MonoBehaviour of type T, found in the scene with FindObjectOfType on first access or
 * set when a component's Awake runs. With m_bLoadOnce set, a later duplicate destroys only its own
 * component, not its GameObject; otherwise the latest Awake replaces the cached instance.
 */
using UnityEngine;

namespace Solmevio.Patterns
{
	public abstract class SingletonComponent<T> : MonoBehaviour where T : SingletonComponent<T>
	{
        protected bool m_bLoadOnce = false;
		private static T m_pInstance;
		protected SingletonComponent() {}

        public static T GetInstance()
        {
            if (m_pInstance == null)
            {
                m_pInstance = FindObjectOfType<T>();
            }
            return m_pInstance;
        }
		public static T Instance {get{return GetInstance();}}
		
		protected virtual void Awake()
		{
            if (m_bLoadOnce && m_pInstance != null && m_pInstance != this)
            {
                Destroy(this);
                return;
            }

            m_pInstance = (T)this;
        }
		
		public static bool HasInstance()
		{
			return (m_pInstance != null);
		}
	}



    public static class SingletonManager
    {
        public static void Add(Object comp)
        {
        }

        public static void Remove(Object comp)
        {
        }

        public static void Clear()
        {
        }
    }
}
