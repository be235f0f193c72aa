using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Solmevio.Web
{
	/// <summary>
	/// Downloads queued pictures one after another, on an object of its own that is kept across
	/// scene loads.
	/// </summary>
	public class UtilityWWW : MonoBehaviour
	{
		protected static UtilityWWW m_pInstance;

		protected readonly Queue<ImageToDownload> m_qImages = new Queue<ImageToDownload>();
		protected bool m_bDownloading;

		public static void AddToList(ImageToDownload pImage)
		{
			if (m_pInstance == null)
			{
				GameObject pObject = new GameObject("UtilityWWW");
				DontDestroyOnLoad(pObject);
				m_pInstance = pObject.AddComponent<UtilityWWW>();
			}
			m_pInstance.m_qImages.Enqueue(pImage);
			if (!m_pInstance.m_bDownloading)
			{
				m_pInstance.StartCoroutine(m_pInstance.DownloadAll());
			}
		}

		protected IEnumerator DownloadAll()
		{
			m_bDownloading = true;
			while (m_qImages.Count > 0)
			{
				yield return m_qImages.Dequeue().Download();
			}
			m_bDownloading = false;
		}
	}
}
