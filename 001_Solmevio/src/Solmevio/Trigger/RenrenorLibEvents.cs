/*
 * Holds string constants naming events that the framework dispatches, so code can refer to one
 * event name instead of repeating the literal.
 */
namespace Solmevio.Trigger
{
	/// <summary>
	/// Constant container for the event names dispatched by the Solmevio framework
	/// </summary>
	public class RenrenorLibEvents
	{
		/// <summary>
		/// Values shorten words that the constant names spell out, such as FB, so compare against
		/// the value rather than the constant's name.
		/// </summary>
		public const string ON_FACEBOOK_IMPLEMENTATION_SET = "OKTLIB_ON_FB_IMPL_SET";
		public const string ON_FACEBOOK_INITIALIZED = "OKTLIB_ON_FB_INIT";
		public const string ON_FACEBOOK_RESTORED = "OKTLIB_ON_FB_RESTORED";
		public const string ON_FACEBOOK_LOGIN = "OKTLIB_ON_FB_LOGIN";
		public const string ON_FACEBOOK_LOGOUT = "OKTLIB_ON_FB_LOGOUT";
		public const string ON_APPLICATION_PAUSED = "OKTLIB_ON_APP_PAUSED";
		public const string ON_APPLICATION_FOCUS = "OKTLIB_ON_APP_FOCUS";
		public const string ON_SAVE_RESTORED = "OKTLIB_ON_SAVE_RESTORED";
		public const string ON_ACHIEVEMENTS_INITIALIZED = "OKTLIB_ON_ACHIEVEMENTS_INITIALIZED";
		public const string ON_ACHIEVEMENT_UNLOCKED = "OKTLIB_ON_ACHIEVEMENT_UNLOCKED";
		public const string ON_GAME_CENTER_AUTHENTICATED = "OKTLIB_ON_GAME_CENTER_AUTHENTICATED";
		/// <summary>
		/// This value runs ONBACK together with no underscore, so it must be matched exactly as
		/// written.
		/// </summary>
		public const string ON_BACK_BUTTON_PRESSED = "OKTLIB_ONBACK_BUTTON_PRESSED";

		public const string ON_FACEBOOK_INVITE = "OKTLIB_ON_FACEBOOK_INVITE";
	}
}
