using Solmevio.Social.Facebook;
using Solmevio.Social.GameCenter;

/// <summary>
/// Hands out the framework's registered services; a service that is not registered is null.
/// </summary>
public static class RenrenorDirect
{
	private static RenrenorSocialFacebook m_pFacebook = new RenrenorSocialFacebook();

	public static RenrenorSocialFacebook Facebook
	{
		get { return m_pFacebook; }
	}

	public static RenrenorSocialGameCenter GameCenter
	{
		get { return RenrenorSocialGameCenter.GetInstance(); }
	}

	/// <summary>
	/// The ad system registers itself here when it wakes.
	/// </summary>
	public static Solmevio.AdSystem.RenrenorAdSystem AdSystem { get; set; }

	/// <summary>
	/// The scene's store manager; the purchase validator sits under it.
	/// </summary>
	public static Solmevio.Store.RenrenorStoreManager Store
	{
		get { return UnityEngine.Object.FindObjectOfType<Solmevio.Store.RenrenorStoreManager>(); }
	}
}
