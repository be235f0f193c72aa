using UnityEngine;

/// <summary>
/// Particle effect of a power-up: the particle systems under this object, played and stopped
/// together.
/// </summary>
public class ParticleFx : MonoBehaviour
{
	ParticleSystem[] m_vParticles;

	public void Initialize()
	{
		m_vParticles = GetComponentsInChildren<ParticleSystem>(true);
		Stop();
	}

	public void Play()
	{
		if (m_vParticles == null)
			Initialize();
		gameObject.SetActive(true);
		foreach (ParticleSystem pParticles in m_vParticles)
			pParticles.Play();
	}

	public void Stop()
	{
		if (m_vParticles == null)
			return;
		foreach (ParticleSystem pParticles in m_vParticles)
			pParticles.Stop();
	}
}
