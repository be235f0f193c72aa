using Solmevio.Patterns;
using Solmevio.Trigger;

/// <summary>
/// End-of-run results: distance, obstacles and currency of the run, and whether the distance is a
/// new record. Announces OnResultsAnimationEnded once shown, so the progress is saved.
/// </summary>
public class ResultsNormalPopup : UIPopup
{
	public class SummaryData
	{
		private readonly int m_iDistance;
		private readonly int m_iObstacles;
		private readonly int m_iSoftCurrency;
		private readonly bool m_bNewRecord;

		public SummaryData(int iDistance, int iObstacles, int iSoftCurrency, bool bNewRecord)
		{
			m_iDistance = iDistance;
			m_iObstacles = iObstacles;
			m_iSoftCurrency = iSoftCurrency;
			m_bNewRecord = bNewRecord;
		}

		public int GetDistance()
		{
			return m_iDistance;
		}

		public int GetObstacles()
		{
			return m_iObstacles;
		}

		public int GetSoftCurrency()
		{
			return m_iSoftCurrency;
		}

		public bool IsNewRecord()
		{
			return m_bNewRecord;
		}
	}

	private SummaryData m_pSummaryData;

	public SummaryData GetSummaryData()
	{
		return m_pSummaryData;
	}

	/// <summary>
	/// The profile has taken the run's distance at game over, so a record equals its best run.
	/// </summary>
	protected override void OnWake()
	{
		base.OnWake();

		int iDistance = GameManager.Distance;
		bool bRecord = iDistance > 0 && SingletonComponent<Profile>.HasInstance() && iDistance >= Profile.BestRun;
		m_pSummaryData = new SummaryData(iDistance, GameManager.Obstacles, GameManager.SoftCurrency, bRecord);

		RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnResultsAnimationEnded);
	}

	/// <summary>
	/// Leaving the results ends the game and goes back to the menu.
	/// </summary>
	protected override void OnClose()
	{
		base.OnClose();

		GameCycle.QuitGame();
		ContentManager.ChangeScreen("mainmenu");
	}
}
