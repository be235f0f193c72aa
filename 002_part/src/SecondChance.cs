/*
 * Power-up that revives the player, plus the offer shown on death to spend one. ShowPowerupOption
 * chooses between a tutorial step, the picker window and game over. The picker's choice comes back
 * to OnSelectPowerup, which consumes a second chance, saves, and calls Activate. Activation
 * revives the player, waits for the revive to finish, then deactivates. Its effect and sound are
 * held back until the player animator enters the revive state. m_LastLevelIndex counts offers
 * within a run and selects the item level shown.
 */
using UnityEngine;
using System.Collections;
using Solmevio.Patterns;
using Solmevio.Trigger;

public class SecondChance : PowerUpBehaviour {

	PlayerAnimation m_pPlayerAnimation;
	public PlayerAnimation CachedPlayerAnimation {
		get {
			if (m_pPlayerAnimation == null) {
				m_pPlayerAnimation = GameManager.Player.PlayerAnimation;
			}
			return m_pPlayerAnimation;
		}
	}

	bool m_bPlayFxAsked = false;

	public int m_LastLevelIndex = -1;

	protected override void OnGameInit(GameMode gameMode)
	{
		base.OnGameInit(gameMode);
		// Reset after the base call so each run's first offer uses level index 0.
		m_LastLevelIndex = -1;
	}
	public override void Activate(float fValue, float fTime, System.Action<PowerUpBehaviour> pOnFinishEvt = null)
	{
		base.Activate(fValue, fTime, pOnFinishEvt);
		if( GameManager.Player.Health.Dead ){
			GameManager.Player.Health.RevivePlayer();
		}
		StartCoroutine(ReviveWait());
	}

	protected override void PlayFx ()
	{
		// The call made from OnEnable is absorbed here; only the revive-state handler sets the
		// flag, so the effect plays at the revive animation.
		if(m_bPlayFxAsked){
			base.PlayFx ();
		}
		m_bPlayFxAsked = false;
	}

	IEnumerator ReviveWait()
	{
		RunnerPlayerAnimatorBehaviour.OnStateMachineMoveEvt += RunnerPlayerAnimatorBehaviour_OnStateMachineMoveEvt;
		// The coroutine yields on the revive call's result, then deactivates, which runs the
		// finish callback and hides the bar.
		yield return GameManager.Player.Health.RevivePlayer();
		Deactivate();
	}

	void RunnerPlayerAnimatorBehaviour_OnStateMachineMoveEvt (int iStateHash)
	{
		if(iStateHash == Animator.StringToHash(CachedPlayerAnimation.revive)){
			m_bPlayFxAsked = true;
			PlayFx();
			// The handler unsubscribes itself after the first revive-state match.
			RunnerPlayerAnimatorBehaviour.OnStateMachineMoveEvt -= RunnerPlayerAnimatorBehaviour_OnStateMachineMoveEvt;		
		}
	}
	
	public void ShowPowerupOption(int iLives){
		// Returns before the level index is advanced, so an offer made without the HUD open does
		// not count.
		if (!UIWindowManager.IsOpen<GameplayHUDWindow>()) return;

		m_LastLevelIndex++;
		bool nextStep = true;

		float? timeoutTime = null;
		bool showPicker = true;

		//Shows a picker UI with the option to select a new power up to use,
		//else it goes to game over.
		if (SingletonComponent<Profile>.HasInstance())
		{
			var startStep = "GetStartTutorial_LifePart";
			var freeStep = "GetStartTutorial_FreeLife";
			if(Profile.IsTutorialCompleted(startStep) == false){
				// Once the step is completed the offer comes again, on the free-life step (unless this
				// run's object is gone by then).
				RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnTutorialCompleted, (pEvent) => { if (this != null) ShowPowerupOption(iLives); }, 1);
				RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnTutorialPlatformTrigger, startStep);
				
				showPicker = false;
				nextStep = false;
			}else if(Profile.IsTutorialCompleted(freeStep) == false){
				TutorialHelper.GivePowerup(PowerUpName.SecondChance, 1);

				RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnTutorialPlatformTrigger, freeStep);

				nextStep = false;
			}
		}

		if (showPicker)
		{
			var powerUpsItem = PowerupDataManager.Instance.GetPowerupByName(this.powerUpName);
			PowerupDataManager.PowerupItem[] possiblePowerUps = null;
          
			// With an item in stock, the picker offers just that item. Otherwise it offers one
			// entry per level returned for the current index, each a copy carrying that single
			// level. If there are none, the array stays null and is still passed to the picker.
			if (powerUpsItem.CanConsume()){
				possiblePowerUps = new PowerupDataManager.PowerupItem[1] { powerUpsItem };
			}else{
				System.Collections.Generic.List<PowerupData.PowerupXmlReader.ItemLevel> ItemLevels = powerUpsItem.GetItemLevels(m_LastLevelIndex);

				if( ItemLevels.Count > 0 ){                           			
					possiblePowerUps = new PowerupDataManager.PowerupItem[ ItemLevels.Count ]; 
                        
					for(int i = 0; i < ItemLevels.Count; i++){
						possiblePowerUps[i] = new PowerupDataManager.PowerupItem(powerUpsItem.PowerUpName);
						possiblePowerUps[i].pItemData = new PowerupData.PowerupXmlReader.Item( 
							powerUpName, 
							powerUpsItem.pItemData.Category, 
							powerUpsItem.pItemData.DescriptionId, 
							powerUpsItem.pItemData.TitleId, 
							new PowerupData.PowerupXmlReader.ItemLevel[] { ItemLevels[i] }, 
							true 
						);
						possiblePowerUps[i].pItemSave = new PowerupData.JsonSerializer.Item(powerUpsItem.PowerUpName, m_LastLevelIndex, powerUpsItem.Quantity);
					}
				}
			}
            
			GameUtility.OpenSelectPowerup(possiblePowerUps, OnSelectPowerup, timeoutTime);
			nextStep = false;
		}

		// Open Game Over.
		if (nextStep)
		{
			// Reached only when neither the picker nor a tutorial step was shown; the flag is true
			// when no lives remain.
			GameCycle.GameOver(iLives <= 0);
		}
	}

	private void OnSelectPowerup(PowerupDataManager.PowerupItem pPowerItem){
		// Any other result, including null, ends the run with game over.
		if (pPowerItem != null && pPowerItem.PowerUpName == PowerUpName.SecondChance){
			PowerupDataManager.PowerupItem _powerUpsItem = PowerupDataManager.Instance.GetPowerupByName(PowerUpName.SecondChance);
			_powerUpsItem.Consume();
			
			PowerupDataManager.Instance.Save();		
			Activate(pPowerItem.GetItemLevel(m_LastLevelIndex).Value, pPowerItem.GetItemLevel(m_LastLevelIndex).Time, null);			
		}
		else{
			GameCycle.GameOver(false);
		}
	}

}
