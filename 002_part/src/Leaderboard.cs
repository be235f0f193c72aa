using Solmevio.Social.GameCenter;

/// <summary>
/// Sends scores to the game center's boards when a game-center backend is registered.
/// </summary>
public static class Leaderboard
{
	public static void ReportScore(string sBoardId, int iScore)
	{
		RenrenorSocialGameCenter pGameCenter = RenrenorDirect.GameCenter;
		if (pGameCenter != null && pGameCenter.IsAuthenticated())
		{
			pGameCenter.PushScore(sBoardId, iScore);
		}
	}
}
