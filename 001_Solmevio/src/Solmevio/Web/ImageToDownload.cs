using System.Collections;
using UnityEngine;

namespace Solmevio.Web
{
	/// <summary>
	/// One picture to download and show on the UITexture of its target object.
	/// </summary>
	public class ImageToDownload
	{
		protected GameObject m_pTarget;
		protected string m_sUrl;

		public ImageToDownload(GameObject pTarget, string sUrl)
		{
			m_pTarget = pTarget;
			m_sUrl = sUrl;
		}

		public string Url
		{
			get { return m_sUrl; }
		}

		/// <summary>
		/// Downloads the picture; when it arrives and the target still exists, it becomes the
		/// target's texture. A failed download is logged and leaves the texture as it was.
		/// </summary>
		public IEnumerator Download()
		{
			WWW pRequest = new WWW(m_sUrl);
			yield return pRequest;

			if (!string.IsNullOrEmpty(pRequest.error))
			{
				Debug.LogWarning("[ImageToDownload] " + m_sUrl + ": " + pRequest.error);
				yield break;
			}
			if (m_pTarget == null)
			{
				yield break;
			}
			UITexture pTexture = m_pTarget.GetComponent<UITexture>();
			if (pTexture != null)
			{
				Texture2D pImage = new Texture2D(2, 2);
				pImage.name = m_sUrl;
				pImage.LoadImage(pRequest.bytes);
				pTexture.mainTexture = pImage;
			}
		}
	}
}
