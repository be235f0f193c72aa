/*
 * Queues a download of url for this object through UtilityWWW on Start, and resizes the required
 * UITexture to pixel-perfect every frame.
 */
using UnityEngine;
using Solmevio.Web;

[RequireComponent(typeof(UITexture))]
public class UIRenrenorDownloadTexture : Solmevio.Utils.AutoReferenceMonoBehaviour 
{
	public string url = "https://www.google.com.br/images/branding/googlelogo/2x/googlelogo_color_272x92dp.png";

	protected void Start()
	{
		ImageToDownload image = new ImageToDownload(gameObject, url);
		UtilityWWW.AddToList(image);
	}
	
	protected void Update()
	{
		GetComponent<UITexture>().MakePixelPerfect();
	}
}
