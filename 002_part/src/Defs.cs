/*
 * Shared constants for stored preference keys, loading timeouts, game identity values, permission
 * scopes and download retry limits.
 */
using UnityEngine;

public static class Defs {

	public const string LAST_FB_GET_KEY					= "FacebookLastGetFriendsKey";
	public const string FB_CONNECTION_KEY 				= "FacebookConnectionStatus";
	public const string PLAYER_ID_KEY				    = "LoggedPlayerId";

	public const float LOADING_SHOP_TIMEOUT 			= 10.0f;
	public const float LOADING_DEFAULT_TIMEOUT			= 5.0f;

	public const string ANDROID_GCM = "YOUR_GCM_SENDER_ID";

	/// <summary>
	/// These use ObscuredTypes structs, which can't be declared const, so they are static readonly
	/// fields initialised from plain literals.
	/// </summary>
	public static readonly CodeStage.AntiCheat.ObscuredTypes.ObscuredInt SKU					                    = 1;
    public static readonly CodeStage.AntiCheat.ObscuredTypes.ObscuredInt GAME_VERSION_NUMBER					= 2;
    public static readonly CodeStage.AntiCheat.ObscuredTypes.ObscuredString VERSION_NAME					    = "1.0.0";
    public const string GAME_NAME 						= "Summer Games: Vinicius's Run";
    /// <summary>
    /// Unlike the const entries, this field and the static fields after it are not readonly and can
    /// be reassigned at runtime.
    /// </summary>
    public static string PACKAGE_NAME					= "com.solmeviogames.viniciusrun";

    public static string SERVER_RESPONSE_ERROR_NO_DATA  = "ERROR_NO_DATA";

    public const int GAME_ID							= 40;

    public const string FACEBOOK_PERMISSIONS					= "public_profile, email, user_friends, publish_actions";

    public static Vector3 VECTOR3_ALMOST_ZERO                   = new Vector3(0.0001f, 0.0001f, 0.0001f);

    public static int DOWNLOAD_MAX_ATTEMPTS_XML = 5;
}
