using UnityEngine;

namespace Solmevio.UI
{
	/// <summary>
	/// Holds the fonts of the resolution in use, set on the object in the scene, and finds them by name.
	/// </summary>
	public class ResolutionSwitchController : MonoBehaviour
	{
		public UIFont[] m_vFonts = new UIFont[0];
		public Font[] m_vDynamicFonts = new Font[0];

		/// <summary>
		/// Null when no controller is in the scene or none of its bitmap fonts has the name.
		/// </summary>
		public static UIFont GetUIFont(string sName)
		{
			ResolutionSwitchController pController = FindObjectOfType<ResolutionSwitchController>();
			return pController != null ? System.Array.Find(pController.m_vFonts, f => f != null && f.name == sName) : null;
		}

		public static Font GetDynamicFont(string sName)
		{
			ResolutionSwitchController pController = FindObjectOfType<ResolutionSwitchController>();
			return pController != null ? System.Array.Find(pController.m_vDynamicFonts, f => f != null && f.name == sName) : null;
		}
	}
}
