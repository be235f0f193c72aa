using UnityEngine;

/// <summary>
/// Base of the player's motors: the player and its capsule collider that the motor drives.
/// </summary>
public class BaseMotor : MonoBehaviour
{
	private RunnerPlayer m_pRunnerPlayer;

	public RunnerPlayer m_RunnerPlayer
	{
		get
		{
			if (m_pRunnerPlayer == null)
				m_pRunnerPlayer = GetComponent<RunnerPlayer>();

			return m_pRunnerPlayer;
		}
		set { m_pRunnerPlayer = value; }
	}

	public Collider col
	{
		get { return m_RunnerPlayer.CapsCollider; }
	}
}
