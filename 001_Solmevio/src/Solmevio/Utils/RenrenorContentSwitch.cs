using System.Collections.Generic;
using UnityEngine;

namespace Solmevio.Utils
{
	/// <summary>
	/// A group of contents of which one is shown: the chosen one is turned on and the others off,
	/// or, when tweens are asked for and a content has play tweens, they play forward for the
	/// chosen one and back for the others.
	/// </summary>
	public class RenrenorContentSwitch
	{
		protected List<Transform> m_lContents = new List<Transform>();

		public void AddRange(Transform[] vContents)
		{
			if (vContents != null)
			{
				m_lContents.AddRange(vContents);
			}
		}

		public void SetEnabled(Transform pTarget, bool bPlayTween)
		{
			foreach (Transform pContent in m_lContents)
			{
				if (pContent == null)
				{
					continue;
				}
				bool bOn = pContent == pTarget;
				UIPlayTween[] vTweens = bPlayTween ? pContent.GetComponents<UIPlayTween>() : new UIPlayTween[0];
				if (vTweens.Length == 0)
				{
					pContent.gameObject.SetActive(bOn);
					continue;
				}
				foreach (UIPlayTween pTween in vTweens)
				{
					pTween.Play(bOn);
				}
			}
		}
	}
}
