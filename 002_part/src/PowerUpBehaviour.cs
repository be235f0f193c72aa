/*
 * Base for a power-up that runs while its game object is active and stops when it is switched off.
 * Activate stores the value, duration and a finish callback, then enables the object. Unity's
 * OnEnable and OnDisable then report the change to GameManager, start or stop the effect and
 * sound, and raise the events. Update counts down timed power-ups and feeds the HUD energy bar.
 * Deactivate and Cancel both disable the object and invoke the finish callback, but only
 * Deactivate hides the bar.
 */
using System;
using UnityEngine;
using Solmevio.Patterns;
using Solmevio.Trigger;

public abstract class PowerUpBehaviour : MonoBehaviour {

	protected Action<PowerUpBehaviour> m_pOnFinishEvt = null;

	public PowerUpName powerUpName;
	public ParticleFx PowerupFxEffect;
	
	float m_fPowerupValue;
	public float PowerupValue { get { return m_fPowerupValue; } }

	float m_fPowerupTime;
	public float PowerupTime { get { return m_fPowerupTime; } }

	float m_fTimeLeft;

	public bool m_UsesEnergyBar = false;

	[Header ("Sounds")]
	public string m_SoundFxName;
	public bool m_LoopSound = false;

	GameplayHUDWindow m_pHUD;
	GameplayHUDWindow Hud {
		get {
			if (m_pHUD == null) {
				m_pHUD = UIWindowManager.GetWindow<GameplayHUDWindow>();
			}
			return m_pHUD;
		}
	}

	GameObject m_pHUDGO;
	/// <summary>
	/// Looked up from the HUD window on first use and kept once found; the bar methods do nothing
	/// while no HUD window is found.
	/// </summary>
	GameObject HudGO {
		get {
			if (m_pHUDGO == null && Hud != null) {
				m_pHUDGO = Hud.energy.gameObject;
			}
			return m_pHUDGO;
		}
	}

	GameObject m_CachedGameObject;
	public GameObject CachedGameObject {
		get {
			if (m_CachedGameObject == null) {
				m_CachedGameObject = gameObject;
			}
			return m_CachedGameObject;
		}
	}

	Transform m_CachedGameTransform;
	public Transform CachedTransform {
		get {
			if (m_CachedGameTransform == null) {
				m_CachedGameTransform = transform;
			}
			return m_CachedGameTransform;
		}
	}

	public bool IsEnabled {
		get {
			return isActiveAndEnabled;
		}
	}

	protected AudioSource m_pAudio;

	public event Action OnEnabled;
	public event Action OnDisabled;

	protected virtual void Awake(){
		
		// Subscribing here rather than in OnEnable lets game init, reset and death reach the
		// power-up even while its object is inactive.
		GameCycle.OnGameInit += OnGameInit;
		GameCycle.OnGameReset += OnGameReset;

		GameManager.OnPlayerDeath += OnPlayerDeath;

		CachedGameObject.SetActive(false);
		
		if( PowerupFxEffect != null ){
			PowerupFxEffect.Initialize();
		}

	}

	protected virtual void Start(){

	}

	/// <summary>
	/// A power-up with a time counts it down while on, its energy bar following, and turns off
	/// when it has run out; one with no time stays on until something else turns it off.
	/// </summary>
	protected virtual void Update(){
		if (m_fPowerupTime <= 0f) {
			return;
		}
		m_fTimeLeft -= Time.deltaTime;
		// Example: with a time of 10 and 2.5 seconds left, the bar shows 0.25. The clamp keeps the
		// last frame's overshoot from showing a negative value.
		UpdatePowerBarHUD(Mathf.Max(0f, m_fTimeLeft) / m_fPowerupTime);
		if (m_fTimeLeft <= 0f) {
			Deactivate();
		}
	}

	protected virtual void OnDestroy(){

		GameCycle.OnGameInit -= OnGameInit;
		GameCycle.OnGameReset -= OnGameReset;

		GameManager.OnPlayerDeath -= OnPlayerDeath;
	}

	protected virtual void OnEnable(){
		GameManager.PowerUpEnabled(powerUpName);
		PlayFx();
		if( OnEnabled != null ) OnEnabled();
	}

	protected virtual void PlayFx(){
		if( PowerupFxEffect != null ){
			PowerupFxEffect.Play();
		}
		PlaySoundFx();
	}

	protected virtual void StopFx(){
		if (PowerupFxEffect != null) {
			PowerupFxEffect.Stop();
		}
		if( m_pAudio != null ){
			m_pAudio.Stop();
		}
	}

	protected virtual void PlaySoundFx(){
		if( !string.IsNullOrEmpty(m_SoundFxName) ){
			// Keeping the returned source lets StopFx stop a looping sound when the power-up turns
			// off.
			m_pAudio = FXManager.PlaySound(m_SoundFxName, m_LoopSound); 
		}
	}

	protected virtual void OnDisable(){
		GameManager.PowerUpDisabled(powerUpName);
		StopFx();
		if( OnDisabled != null ) OnDisabled();
	}

	protected virtual void OnPlayerDeath(int distance){
	
	}

	protected virtual void OnGameReset(){

	}

	protected virtual void OnGameInit(GameMode gameMode)
	{
		// Running Start again lets subclasses reset per-run state on each game init.
		Start();
	}

	public virtual void Activate(float fValue, float fTime, Action<PowerUpBehaviour> pOnFinishEvt = null){
		m_fPowerupValue = fValue; 
		m_fPowerupTime = fTime;
		m_fTimeLeft = fTime;
		m_pOnFinishEvt = pOnFinishEvt;
		CachedGameObject.SetActive(true);

		ShowHUD();
	}

	public virtual void Deactivate(){
		CachedGameObject.SetActive(false);
		// The callback is cleared after use, so a later Deactivate or Cancel without a new
		// Activate does not call it again.
		if (m_pOnFinishEvt != null) {
			m_pOnFinishEvt(this);
		}
		m_pOnFinishEvt = null;

		HideHUD();
	}

	/// <summary>
	/// Unlike Deactivate, Cancel leaves the energy bar as it is.
	/// </summary>
	public virtual void Cancel(){
		CachedGameObject.SetActive(false);
		if (m_pOnFinishEvt != null) {
			m_pOnFinishEvt(this);
		}
		m_pOnFinishEvt = null;
	}

	protected virtual void ShowHUD(){
		if (m_UsesEnergyBar && Hud != null) {
			HudGO.SetActive(true);
		}
	}
	protected virtual void HideHUD(){
		if (m_UsesEnergyBar && Hud != null) {
			HudGO.SetActive(false);
		}
	}
	public virtual void UpdatePowerBarHUD(float fValue){
		if (m_UsesEnergyBar && Hud != null) {
			Hud.energy.Value = fValue;
		}
	}		
}
