/*
 * Lazily creates one T per closed generic type with new T() on the first GetInstance or Instance
 * call; HasInstance checks without creating one.
 */
namespace Solmevio.Patterns
{
	public abstract class SingletonClass<T> where T : SingletonClass<T>, new()
	{
		protected static T m_pInstance;
		
		protected SingletonClass() {}
		
		public static T GetInstance()
		{			
			if(m_pInstance == null)
			{				
				m_pInstance = new T();
			}
			
			return m_pInstance;			
		}
		
		public static T Instance {get {return GetInstance();}}
		
		public static bool HasInstance()
		{
			return (m_pInstance != null);
		} 
	}
}
