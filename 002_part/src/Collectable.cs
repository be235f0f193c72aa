using System;

/// <summary>
/// One collectable (a picture or a wallpaper) and whether the player has it.
/// </summary>
[Serializable]
public class Collectable
{
	public enum Category
	{
		Picture,
		Wallpaper
	}

	public int Id;
	public Category Type;
	public bool Collected;
}
