/*
 * Holds the scene's power-up behaviours, named in an inspector array, and decides when they run.
 * On game init it picks a spawn rule from the player's segment tags and resets spawn spacing. It
 * then runs each enabled, unlocked permanent power-up and opens either the power-up shop or the
 * gameplay HUD, depending on tutorial and newbie tags. UsePowerup spends one item from the
 * power-up data and activates the matching behaviour with the current level's value and time. This
 * raises OnStartPowerup, and the behaviour's finish later raises OnFinishUsePowerup. It also
 * spaces collectible spawns by distance.
 */
using UnityEngine;
using System.Collections.Generic;
using Solmevio.Patterns;
using Solmevio.Trigger;
using Solmevio.Utils;

public class PowerUpsController : MonoBehaviour {

	[System.Serializable]
	public class PowerupReference{
		public PowerUpName m_PowerUpName;
		public PowerUpBehaviour m_PowerupGameObject;
	}


	public bool m_LoadLocalFile = false;

	public bool m_DrawPowers = true;
	public bool m_DrawPowersShop = false;
	public bool m_DebugDrawDash = false;

	public PowerupReference[] m_PowerupGOReference;

	Dictionary<PowerUpName, GameObject> Powers;

	public event System.Action<PowerupReference> OnStartPowerup;
	public event System.Action<PowerupReference> OnFinishUsePowerup;		

	float m_fLastSpawnPowerupDistance;
	float m_fNextSpawnDistance;

	#region Spawn

	SpawnSelector m_pSpawnSelector;
	public SpawnSelector MySpawnSelector {
		get {
			if( m_pSpawnSelector == null){
				// Taken from balance data on first use and kept for the object's lifetime.
				m_pSpawnSelector = SingletonClass<BalanceDataManager>.Instance.BalanceData.PowerupSpawnSelector;
			}
			return m_pSpawnSelector;
		}
	}
	#endregion

	#region Unity Callbacks
	void Awake(){

		GameCycle.OnGameInit += OnGameInit;
		GameCycle.OnGameQuit += GameCycle_OnGameOver;
		GameCycle.OnGameReset += GameCycle_OnGameOver;

		FloorTransition.OnStateChanged += FloorTransition_OnStateChanged;

		TransitionPlatformPosition.OnInitTriggerEnter += OnInitTransitionTriggerEnter;


		//... Load Powerups
		SingletonClass<PowerupDataManager>.Instance.RegisterInitializeCallback(OnPowerupDataManagerInitialize);
	}

	void OnDestroy(){

		GameCycle.OnGameInit -= OnGameInit;
		GameCycle.OnGameQuit -= GameCycle_OnGameOver;
		GameCycle.OnGameReset -= GameCycle_OnGameOver;

		FloorTransition.OnStateChanged -= FloorTransition_OnStateChanged;

		TransitionPlatformPosition.OnInitTriggerEnter -= OnInitTransitionTriggerEnter;
	}
	
	/// <summary>
	/// Only consumable power-ups that are currently on are turned off; the others are left as they
	/// are on quit and reset.
	/// </summary>
	void GameCycle_OnGameOver ()
	{
		foreach(PowerupReference power in m_PowerupGOReference){
			if( power.m_PowerupGameObject.IsEnabled ){
				if( PowerupDataManager.Instance.GetPowerupByName( power.m_PowerUpName ).pItemData.Category == PowerupData.Category.Consumable ){
					power.m_PowerupGameObject.Deactivate();					
				}
			}
		}
	}
	#endregion

	#region Powerups

	public void OnPowerupDataManagerInitialize(){
	}

	void OnInitTransitionTriggerEnter ()
	{
		// Entering the init transition trigger offers the shop to every player not tagged as a
		// newbie.
		if(!Solmevio.PlayerSegmentSystem.PlayerSegmentSystem.HasTag("NewbiePlayer")){
			ShowPowerupShop();
		}
	}

	#endregion


	#region GameCycle
	void OnGameInit(GameMode gameMode){
		InitializeSpawnSelector();
		// Spacing restarts from distance 0 with a newly rolled cooldown, so the first spawn waits
		// until the player has passed that cooldown.
		DefineNextSpawnPowerupDistance(0);


		//... Use permanent powers
		List<PowerupDataManager.PowerupItem> lPermanentPowerItems = SingletonClass<PowerupDataManager>.GetInstance().GetPowerupsByCategory( PowerupData.Category.Permanent );
		foreach( PowerupDataManager.PowerupItem item in lPermanentPowerItems){
			if (item.pItemData.Enabled && item.pItemSave.Unlocked){
				UsePowerup(item.PowerUpName);
			}
		}
		
		bool bOpenedShop = false;
		// Tutorial players get no shop; during their tutorial the HUD opens once it completes.
		if(Solmevio.PlayerSegmentSystem.PlayerSegmentSystem.HasTag("GameplayTutorial")){
			if(gameMode == GameMode.Tutorial){
				CheckFirstShowPowerupShop();
				bOpenedShop = true;
			}
		}
		else if(!Solmevio.PlayerSegmentSystem.PlayerSegmentSystem.HasTag("NewbiePlayer")){
			// Other non-newbie players get the shop after a 0.2-second delay.
			Scheduler.Execute(CheckFirstShowPowerupShop, 0.2f);
			bOpenedShop = true;
		}

		// Reached by newbies and by tutorial-tagged players outside tutorial mode, who get the HUD
		// at once.
		if(!bOpenedShop){
			UIWindowManager.OpenWindow<GameplayHUDWindow>();
		}
	}

	void FloorTransition_OnStateChanged (FloorTransition.TransitionState eState)
	{
		if( eState == FloorTransition.TransitionState.Finished ){
			if( GameCycle.IsNormalMode && GameManager.LastSpecialGameJudge != null ){
				// After a floor transition in normal mode, SuperStart runs with the last special
				// game's dash reward as its value. Its time of 0 means the base countdown does not
				// run for it.
				int iDash = GameManager.LastSpecialGameJudge.GetReward().IncreaseDash;
				
				GetPowerup(PowerUpName.SuperStart).Activate(iDash, 0f, null);
			}
		}
	}

	public void OnPowerupCollected(PowerUpName pPowerupName){
		UsePowerup(pPowerupName);
		RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnPowerupAcquired, pPowerupName);
	}

	void OnFinishPowerup(PowerUpBehaviour pPowerup){
		if (OnFinishUsePowerup != null) {
			OnFinishUsePowerup(GetPowerupReference(pPowerup.powerUpName));
		}
	}
	
	public void UsePowerup(PowerUpName ePowerName){

		//...Check if we can spend one of the level 
		PowerupDataManager.PowerupItem _item = SingletonClass<PowerupDataManager>.GetInstance().GetPowerupByName(ePowerName);
		
		// If the item cannot be consumed, only an error is logged. A name missing from the
		// reference array, or a missing level, stops the call before anything is consumed.
		if(_item.CanConsume()){

			PowerupReference powerUpReference = GetPowerupReference(ePowerName);
			if(powerUpReference != null){

				//... Get level
				PowerupData.PowerupXmlReader.ItemLevel level = _item.GetItemLevel();

				if(level == null){
					UnityEngine.Debug.LogError("Didnt fint level for "+_item.PowerUpName);
					return;
				}

				//... Now consume //
				_item.Consume();

				//... activate powers and send info to the hud.
				powerUpReference.m_PowerupGameObject.Activate(level.Value, level.Time, OnFinishPowerup);
				if (OnStartPowerup != null) {
					OnStartPowerup(powerUpReference);
				}
			}
		}else{
			UnityEngine.Debug.LogError("Can't consume!");
		}
	}
	
	public void UseCheatedPowerup(PowerUpName ePowerName, float fValue, float fTime){
		
		PowerupData.PowerupXmlReader.ItemLevel lvl = SingletonClass<PowerupDataManager>.GetInstance().GetCurrentItemLevel(ePowerName);
		// Activates with the given value and time directly: no item is spent and no finish
		// callback is passed, so OnFinishUsePowerup does not fire for it.
		PowerUpBehaviour pb = GetPowerup(ePowerName);
		if(pb){
			pb.Activate(fValue, fTime, null);
			if (OnStartPowerup != null) {
				OnStartPowerup( GetPowerupReference(ePowerName) );
			}
		}

	}

	/// <summary>
	/// Linear search over the reference array; the first entry with the name wins, and null means
	/// no entry matched.
	/// </summary>
	public PowerUpBehaviour GetPowerup( PowerUpName ePowerName ){
		for(int i = 0; i < m_PowerupGOReference.Length ; i++){
			if(m_PowerupGOReference[i].m_PowerUpName == ePowerName){
				return m_PowerupGOReference[i].m_PowerupGameObject;
			}
		}
		return null;
	}

	public PowerupReference GetPowerupReference( PowerUpName ePowerName ){
		for(int i = 0; i < m_PowerupGOReference.Length ; i++){
			if(m_PowerupGOReference[i].m_PowerUpName == ePowerName){
				return m_PowerupGOReference[i];
			}
		}
		return null;
	}

	#region Spawn
	void InitializeSpawnSelector(){
		string [] tags = SingletonClass<Solmevio.PlayerSegmentSystem.PlayerSegmentSystem>.Instance.GetTags();
		// Each tag that names a rule switches the selector to that rule, so when several tags
		// match, the last one in the returned order is the rule in effect.
		foreach(string tag in tags){
			if(MySpawnSelector.HasRuleWithName(tag) == true){
				MySpawnSelector.ChangeRuleName(tag);
				Debug.Log("Platform Rule Changed!! Rule Name["+tag+"]");
			}
		}
	}
	
	public bool ShouldSpawnPowerup(Vector3 vPosition){
		float fPlayerDistance 			= GameManager.GameJudge.DistanceFrom( vPosition );
		// Example: with the last spawn at 120 and the player at 150, the distance is 30, so a
		// spawn is allowed if 30 exceeds the rolled cooldown, and never while SuperStart is
		// active.
		float fDistanceFromLastPowerup 	= Mathf.Abs(m_fLastSpawnPowerupDistance - fPlayerDistance);

		return fDistanceFromLastPowerup > m_fNextSpawnDistance && !GetPowerup(PowerUpName.SuperStart).isActiveAndEnabled;
	}
	
	public string GetSpawnPowerupName(Vector3 vPosition){
		int iCurrentFloorIndex = LevelManager.Instance.CurrentLevelIdx; 

		string powerupName = MySpawnSelector.GetNext(iCurrentFloorIndex);

		float fPlayerDistance = GameManager.GameJudge.DistanceFrom( vPosition );
		// Choosing a name also records this distance as the last spawn and rolls a new cooldown,
		// so this belongs after ShouldSpawnPowerup has returned true.
		DefineNextSpawnPowerupDistance(fPlayerDistance);

		return powerupName;
	}

	public void DefineNextSpawnPowerupDistance(float fLastDistance){
		m_fNextSpawnDistance = Random.Range(MySpawnSelector.CurrentSelectorRule.MinDistanceCooldown, MySpawnSelector.CurrentSelectorRule.MaxDistanceCooldown);
		m_fLastSpawnPowerupDistance = fLastDistance;
	}

	#endregion

	#region Powerup Shop
	protected void CheckFirstShowPowerupShop(){
		// While a tutorial runs, the HUD opens on the tutorial-completed event instead of the shop
		// being shown.
		if(Tutorial.IsRunning()){
			RenrenorTriggerManager.AddEvent(
				GAME_TRIGGER.OnTutorialCompleted,  
				(obj) => {
					UIWindowManager.OpenWindow<GameplayHUDWindow>();
				}, 
				1
			);
		}else{
			ShowPowerupShop();
		}
	}

	void ShowPowerupShop (){
		//... Show Powerups
		PowerupDataManager.PowerupItem[] items = PowerupDataManager.Instance.GetGameplayPowerups();
		
		List<PowerupDataManager.PowerupItem> availableItems = new List<PowerupDataManager.PowerupItem>();
		
		foreach (PowerupDataManager.PowerupItem item in items){
			PowerUpBehaviour _powerUpCurrent = GetPowerup(item.PowerUpName);
			
			// Power-ups already running, such as permanent ones started at init, are left out of
			// the shop list.
			if (_powerUpCurrent.isActiveAndEnabled){
				continue;
			}					
			
			availableItems.Add(item);
		}			
		
		GameUtility.OpenSelectPowerup(availableItems.ToArray(), OnShopPowerupClose);						
	}

	void OnShopPowerupClose(PowerupDataManager.PowerupItem pPowerItem){
		// A null item means nothing was picked; in either case the HUD opens afterwards.
		if(pPowerItem != null){
			UsePowerup(pPowerItem.PowerUpName);
		}

		UIWindowManager.OpenWindow<GameplayHUDWindow>();
	}
	#endregion
	#endregion

	[ContextMenu("Renrenor CollectGOReferences")]
	public void CollectGOReferences(){
		List<PowerupReference> lReferences = new List<PowerupReference>();
		PowerUpBehaviour[] _goPowerups = GetComponentsInChildren<PowerUpBehaviour>(true);

		foreach( PowerUpBehaviour pb in _goPowerups){
			PowerupReference pr = new PowerupReference();
			pr.m_PowerUpName = pb.powerUpName;
			pr.m_PowerupGameObject = pb;
			lReferences.Add(pr);
		}

		m_PowerupGOReference = lReferences.ToArray();
	}
}
