namespace Solmevio.Social.GameCenter
{
	/// <summary>
	/// Game-centre facade that RenrenorDirect.GameCenter hands out: sign-in state, player name and
	/// score pushes.
	/// </summary>
	public class RenrenorSocialGameCenter
	{
		protected bool m_bAuthenticated;
		protected string m_sPlayerName = string.Empty;

		public bool IsAuthenticated()
		{
			return m_bAuthenticated;
		}

		public string GetPlayerName()
		{
			return m_sPlayerName;
		}

		/// <summary>
		/// Sends a score to a leaderboard; nothing is sent while not signed in.
		/// </summary>
		public virtual void PushScore(string sLeaderboardId, long iScore)
		{
		}
	}
}
