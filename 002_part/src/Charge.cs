using UnityEngine;

/// <summary>
/// The player's charge, used up over time while the run goes on; floor transitions pause it.
/// </summary>
public class Charge : MonoBehaviour
{
	public float maxCharge = 100f;
	public float consumptionPerSecond = 1f;

	private float m_fCharge;

	public bool ConsumptionPaused { get; set; }

	public float Value
	{
		get { return m_fCharge; }
	}

	private void Awake()
	{
		m_fCharge = maxCharge;
		GameCycle.OnGameInit += GameCycle_OnGameInit;
	}

	private void OnDestroy()
	{
		GameCycle.OnGameInit -= GameCycle_OnGameInit;
	}

	private void Update()
	{
		if (!ConsumptionPaused && GameCycle.playing)
			m_fCharge = Mathf.Max(0f, m_fCharge - consumptionPerSecond * Time.deltaTime);
	}

	private void GameCycle_OnGameInit(GameMode eMode)
	{
		m_fCharge = maxCharge;
		ConsumptionPaused = false;
	}
}
