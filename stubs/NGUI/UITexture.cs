// Stand-in for NGUI's UITexture (outside code): a widget showing a whole texture.
using UnityEngine;

public class UITexture : UIWidget
{
	[SerializeField] protected Texture mTexture;

	public Texture mainTexture
	{
		get { return mTexture; }
		set
		{
			mTexture = value;
			mChanged = true;
		}
	}

	/// <summary>Takes the texture's pixel size as the widget size.</summary>
	public void MakePixelPerfect()
	{
		if (mTexture != null)
		{
			SetDimensions(mTexture.width, mTexture.height);
		}
	}
}
