/*
 * Sends each new best-run score from the profile to the leaderboard under "Score", subscribing in
 * Awake and unsubscribing on destroy.
 */
using UnityEngine;
using Solmevio.Patterns;

public class LeaderboardManager : MonoBehaviour
{
	private static LeaderboardManager _instance;

	private static LeaderboardManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = (LeaderboardManager) FindObjectOfType(typeof(LeaderboardManager));
			}
			return _instance;
		}
	}

	void Awake()
	{
		Profile.OnNewBestRun += OnNewBestRun;
	}

	void OnDestroy()
	{
		Profile.OnNewBestRun -= OnNewBestRun;
	}

	void OnNewBestRun(int score)
	{
		Leaderboard.ReportScore("Score", score);
	}
}
