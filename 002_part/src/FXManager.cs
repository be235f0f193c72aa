/*
 * Plays named sound effects through two pools of AudioSource components: one-shot effects rotate
 * through audioSources and looping ones through audioSourcesForLoop. Clips are looked up by name
 * in a dictionary that Awake builds from the inspector list. Awake also subscribes handlers that
 * map game and trigger-manager events to effect names, then restores the saved volume. Static
 * methods reach the component through a lazily found singleton; they set one volume across both
 * pools and save its average to PlayerPrefs. Result-popup tween events are gathered into a
 * per-frame list with no repeated names, and the list plays at the end of the frame, with optional
 * delay or repeats.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Solmevio.Trigger;
using Solmevio.Utils;

public class FXManager : MonoBehaviour {
    private const string FX_VOLUME_KEY = "FxVolumeKey";
    
    [System.Serializable]
	public class AudioInformation{
		public string name;
		public AudioClip audioClip;
        public AudioClip[] RandomAudioClip;
        public Range PitchRange = new Range(1.0f, 1.0f);
        public float PitchRangeIncreaseResetTime = 0.5f;
        [Header("Pitch increase")]
        public float PitchRangeIncreaseValue;
        /// <summary>
        /// Per-entry state for the rising pitch: the time of the last play and how many plays have
        /// come close together since the last reset.
        /// </summary>
        float m_fPitchRangeIncreaseLastTime;
        int m_iPitchRangeIncreaseCount;
        public bool HasRandomPitch()
        {
            // The default range of 1 to 1 counts as no random pitch.
            return PitchRange.max!= PitchRange.min;
        }
        public bool HasIncreaserPitch()
        {
            return PitchRangeIncreaseValue!= 0;
        }
        /// <summary>
        /// A random range takes priority over the rising pitch, and an entry with neither gives 1.
        /// Example: with PitchRangeIncreaseValue 0.1 and plays 0.2 s apart under the 0.5 s reset
        /// time, pitches run 1.0, 1.1, 1.2. After a gap longer than 0.5 s the count resets and the
        /// next play is 1.0 again.
        /// </summary>
        public float GetPitch()
        {
            if (HasRandomPitch())
                return UnityEngine.Random.Range(PitchRange.min, PitchRange.max);
            if (HasIncreaserPitch())
            {
                if( (Time.time - m_fPitchRangeIncreaseLastTime)>PitchRangeIncreaseResetTime)
                     m_iPitchRangeIncreaseCount=0;
                float fPitch = 1 + (m_iPitchRangeIncreaseCount ) * PitchRangeIncreaseValue;
                m_iPitchRangeIncreaseCount++;
                m_fPitchRangeIncreaseLastTime = Time.time;
                return fPitch;
            }
           
            return 1;
        }
        public AudioClip GetAudioClip()
        {
            // A non-empty RandomAudioClip array overrides audioClip, picking one entry uniformly
            // each call.
            if( RandomAudioClip!=null &&  RandomAudioClip.Length >0)
            {
                return RandomAudioClip[UnityEngine.Random.Range(0, RandomAudioClip.Length)];
            }
            return audioClip;
        }
	};

    public List<AudioSource> audioSources;
	public List<AudioSource> audioSourcesForLoop;
    public List<AudioInformation> audios;
    /// <summary>
    /// Filled in Awake from audios. When two entries share a name, the first one is kept.
    /// </summary>
    private Dictionary<string, AudioInformation> audioDictionary;
	/// <summary>
	/// index and m_iLoopListIndex are round-robin cursors into audioSources and audioSourcesForLoop
	/// respectively.
	/// </summary>
	private int index;
	private int m_iLoopListIndex;
    /// <summary>
    /// Volume of the first one-shot source as set in the scene; ToggleOnOff restores this level
    /// when unmuting.
    /// </summary>
    private float initialVolume;
    /// <summary>
    /// Average volume over both pools after the last SetVolume or ToggleOnOff. This is the value
    /// saved to PlayerPrefs and returned by GetVolume.
    /// </summary>
    private float m_fTotalVolume;
    
    private static FXManager _instance;
    /// <summary>
    /// Falls back to searching the scene when no instance has run Awake yet.
    /// </summary>
    private static FXManager Instance {
        get {
            if(_instance == null) {
                _instance = (FXManager)FindObjectOfType(typeof(FXManager));
            }

            return _instance;
        }
    }
    
    /// <summary>
    /// Frame of the last NGUI button click or back input. IsPopupWithAudio compares against it so
    /// that, in that frame and the next, only the click or back sound plays.
    /// </summary>
    protected int m_iLastClickFrame;
    protected Type[] m_vPopupsWithAudio;
    /// <summary>
    /// Result-popup sounds queued for the current frame; null when no batch is pending.
    /// </summary>
    protected List<AudioData> m_lAudioToPlay;
    /// <summary>
    /// One scheduled effect: its name, the delay before it starts, the repeat count and the seconds
    /// between repeats.
    /// </summary>
    public class AudioData
    {
        public string m_sName;
        public float m_fDelay;
        public int m_iRepeat;
        public float m_fRepeatInterval;
        public AudioData(string sName)
        {
            m_sName = sName;
        }
    };

    void Awake()
    {
        _instance = this;

        // audio
		index = 0;
        // audioSources must hold at least one source, because its volume becomes the unmute level.
        initialVolume = audioSources[0].volume;

        audioDictionary = new Dictionary<string, AudioInformation>();
        foreach(AudioInformation audio in audios) {
			try{
				// Dictionary.Add throws on a duplicate name, so the catch logs it and keeps the
				// earlier entry.
				audioDictionary.Add(audio.name, audio);
			}
			catch (Exception e){
				Debug.Log("error adding sound name["+audio.name+"]: "+e.Message);
			}
        }

        // Events
        GameManager.OnPlayerJump += OnPlayerJump;
        GameManager.OnPlayerHit += OnPlayerHit;
        GameManager.OnPlayerDashEnabled += OnPlayerDashEnabled;
		GameManager.OnPlayerDashDisabled += OnPlayerDashDisabled;
        GameManager.OnPlayerInvincibility += OnPlayerInvincibility;
        GameManager.OnPlayerGrounded += OnPlayerGrounded;
        GameManager.OnPlayerLoseFalling += OnPlayerLoseFalling;
        GameManager.OnSpecialBoxCollected += OnSpecialBoxCollected;
        GameManager.OnObstacleBroken += OnObstacleBroken;
        GameManager.OnObstacleBrokenByBoots += OnObstacleBrokenByBoots;
        GameManager.OnBatteryCollected += OnBattery;
        PlayerAnimation.OnFootStepEvent += PlayerAnimation_OnFootStepEvent; 
        FloorTransition.OnStateChanged += OnTransitionStChanged;
        MissionManager.OnMissionCompleted += OnMissionCompleted;
        GameManager.OnGUIButton += OnGUIButtonPressed;

        RenrenorTriggerManager.AddEvent(RenrenorNGUI_TRIGGER.EVENT_ON_CLICK_BUTTON, RenrenorNguiOnClickButton);
        RenrenorTriggerManager.AddEvent(RenrenorNGUI_TRIGGER.EVENT_ON_INPUT_BACK, RenrenorNguiOnInputBack);
        RenrenorTriggerManager.AddEvent(RenrenorNGUIDefs.EVENT_PANEL_ON_CLOSE, RenrenorNguiOnPanelOnClose);
        RenrenorTriggerManager.AddEvent(RenrenorNGUIDefs.EVENT_PANEL_ON_WAKE, RenrenorNguiOnPanelOnWake);
        
        // Game
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnClickButton, GameOnClickButton);
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnConsumableCountDown, OnConsumableCountDown);
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnIntroTriggerAnimation, OnIntroTriggerAnimation);

        //Load Volume
        if (PlayerPrefs.HasKey(FX_VOLUME_KEY))
        {
            // A saved volume is applied without saving it again. On first run, full volume is set
            // and saved.
            SetVolume(PlayerPrefs.GetFloat(FX_VOLUME_KEY), false);
        }
        else
        {
            SetVolume(1f, true);
        }
    }

    void OnDestroy()
    {
        // Removes each handler added in Awake, so the static events no longer point at a destroyed
        // component.
        GameManager.OnPlayerJump -= OnPlayerJump;
        GameManager.OnPlayerHit -= OnPlayerHit;
        GameManager.OnPlayerDashEnabled -= OnPlayerDashEnabled;
		GameManager.OnPlayerDashDisabled -= OnPlayerDashDisabled;
        GameManager.OnPlayerInvincibility -= OnPlayerInvincibility;
        GameManager.OnPlayerGrounded -= OnPlayerGrounded;
        GameManager.OnPlayerLoseFalling -= OnPlayerLoseFalling;
        GameManager.OnSpecialBoxCollected -= OnSpecialBoxCollected;
        GameManager.OnObstacleBroken -= OnObstacleBroken;
        GameManager.OnObstacleBrokenByBoots -= OnObstacleBrokenByBoots;
        GameManager.OnBatteryCollected -= OnBattery;
        PlayerAnimation.OnFootStepEvent -= PlayerAnimation_OnFootStepEvent;
        FloorTransition.OnStateChanged -= OnTransitionStChanged;
        MissionManager.OnMissionCompleted -= OnMissionCompleted;
        GameManager.OnGUIButton -= OnGUIButtonPressed;
        
        RenrenorTriggerManager.RemoveEvent(this);
    }

    // Public methods
    public static bool IsOn() {

        // True only when every source in both pools has a nonzero volume; one muted source makes
        // it report off.
        if(Instance == null) {
            return false;
        }

        bool result = true;
        foreach(AudioSource audioSource in Instance.audioSources) {
            result = result && (audioSource.volume != 0); 
        }
		foreach(AudioSource audioSource in Instance.audioSourcesForLoop) {
			result = result && (audioSource.volume != 0); 
		}
        return result;
    }

    public static void ToggleOnOff(bool bPersist = true) {
        if(Instance == null) {
            return;
        }
        // Each source flips on its own current value. Example: sources at 0.6 and 0 with
        // initialVolume 1 become 0 and 1, and the saved average is 0.5.
        Instance.m_fTotalVolume = 0;
        int iCount = 0;
        foreach(AudioSource audioSource in Instance.audioSources) {
            // A sounding source, at any level SetVolume gave it, goes to 0; a silent one to
            // initialVolume.
            audioSource.volume = audioSource.volume != 0 ? 0 : Instance.initialVolume;
            Instance.m_fTotalVolume += audioSource.volume;
            iCount++;
        }
		foreach(AudioSource audioSource in Instance.audioSourcesForLoop) {
			audioSource.volume = audioSource.volume != 0 ? 0 : Instance.initialVolume;
            Instance.m_fTotalVolume += audioSource.volume;
            iCount++;
        }
        Instance.m_fTotalVolume /= iCount;

        if (bPersist)
        {
            PlayerPrefs.SetFloat(FX_VOLUME_KEY, Instance.m_fTotalVolume);
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// Clamps to the 0 to 1 range (1.5 becomes 1) and gives every source in both pools that level.
    /// The stored average therefore equals the clamped value.
    /// </summary>
    public static void SetVolume(float fVol, bool bPersist = true) {
        if (Instance == null)
        {
            return;
        }
		Instance.m_fTotalVolume = 0;
		int iCount = 0;
		foreach(AudioSource audioSource in Instance.audioSources) {
			audioSource.volume =  Mathf.Clamp01(fVol);
			Instance.m_fTotalVolume += audioSource.volume;
			iCount++;
		}
		foreach(AudioSource audioSource in Instance.audioSourcesForLoop) {
			audioSource.volume =  Mathf.Clamp01(fVol);
			Instance.m_fTotalVolume += audioSource.volume;
			iCount++;
		}
		Instance.m_fTotalVolume /= iCount;

        if (bPersist)
        {
            PlayerPrefs.SetFloat(FX_VOLUME_KEY, Instance.m_fTotalVolume);
            PlayerPrefs.Save();
        }
    }
	public static float GetVolume() {
		if(Instance == null || Instance.audioSources == null || Instance.audioSourcesForLoop == null)
		{
			return 0;
		}
		return Instance.m_fTotalVolume;
	}
    
	// Private methods
	private AudioSource PlayFX(string fx, bool bRandomPitch = true, bool bLoop = false) {
		// An unknown name returns null and plays nothing.
		if(audioDictionary.ContainsKey(fx)) {
            var oAudioInfo = audioDictionary[fx];

			if(bLoop)
			{
				AudioSource result = audioSourcesForLoop[m_iLoopListIndex];
				// A looping play takes the next loop source, replaces its clip and restarts it.
				// With 3 loop sources, the fourth looping call reuses and cuts off the first.
				result.pitch = bRandomPitch ? oAudioInfo.GetPitch() : 1;
				result.clip = oAudioInfo.GetAudioClip();
				result.loop = bLoop;
				result.Play();
				
				// Increment the index in the list
				m_iLoopListIndex = (m_iLoopListIndex + 1) % audioSourcesForLoop.Count;
				
				return result;
			}
			else
			{
				AudioSource result = audioSources[index];
                // PlayOneShot overlaps on the same source, so rotating sources only spreads load.
                result.pitch = bRandomPitch ? oAudioInfo.GetPitch() : 1;
                result.PlayOneShot(oAudioInfo.GetAudioClip());
				
				// Increment the index in the list
				index = (index + 1) % audioSources.Count;
				
				return result;
			}
		}
		
		return null;
	}


    /// <summary>
    /// Null or empty names are ignored. The loop and pitch flags are passed on to PlayFX in its own
    /// parameter order.
    /// </summary>
    public static AudioSource PlaySound(string sName, bool bLoop =false,bool bRandomPitch=true)
    {
        if ( string.IsNullOrEmpty(sName))
            return null;

        return Instance.PlayFX(sName, bRandomPitch, bLoop);
    }
    /// <summary>
    /// Runs as a coroutine on this component, so the sound is lost if the GameObject is deactivated
    /// or destroyed before the delay ends.
    /// </summary>
    protected IEnumerator WaitAndPlaySound(string sName, float fDelay  )
    {
        yield return new WaitForSeconds(fDelay);
        PlaySound(sName);
    }
    /// <summary>
    /// A delay of zero or less plays at once; otherwise Scheduler runs the same play after m_fDelay
    /// seconds.
    /// </summary>
    public static void PlayAudioData(AudioData pData)
    {
        if( pData.m_fDelay<=0)
        {
            _PlayAudioData(pData);
        }
        else
        {
            Scheduler.Execute(() =>
            {
                _PlayAudioData(pData);
            }, pData.m_fDelay);
        }
    }

    /// <summary>
    /// An m_iRepeat above 0 plays that many times, spaced by m_fRepeatInterval; otherwise the
    /// effect plays once.
    /// </summary>
    static void _PlayAudioData(AudioData pData)
    {
        if (pData.m_iRepeat > 0)
        {
            FXManager.PlayFXRepeat(pData.m_sName, pData.m_iRepeat, pData.m_fRepeatInterval);
        }
        else
        {
            Instance.PlayFX(pData.m_sName);
        }
    }
    public static void PlaySoundWithDelay(string sName, float fDelay)
    {
        if (string.IsNullOrEmpty(sName))
            return ;

        Instance.StartCoroutine(Instance.WaitAndPlaySound(sName, fDelay));

    }


    /// <summary>
    /// Plays a FX the proper amount of times with the proper interval.
    /// </summary>
    /// <param name="fx">Name of the FX </param>
    /// <param name="iAmount">Amount of times the fx will play, if 0 it's ignored </param>
    /// <param name="fInterval">Time in seconds before repeating. </param>
    public static void PlayFXRepeat(string fx, int iAmount, float fInterval) {
        // Calls with a negative count or a non-positive interval are dropped. A count of 0 starts
        // a coroutine that plays nothing.
        if(Instance != null && iAmount >= 0 && fInterval > 0f) {
            Instance.StartCoroutine(Instance._PlayFXRepeat(fx, iAmount, fInterval));
        }
    }
    
    // Coroutine
    private IEnumerator _PlayFXRepeat(string fx, int iAmount, float fInterval) {
        int i = 0;
        while(i < iAmount) {
            PlayFX(fx);
            // A real-time wait, so the spacing ignores Time.timeScale, for example while the game
            // is paused.
            yield return new WaitForSecondsRealtime(fInterval);
            ++i;
        }
    }
    

	/////////////////////////////
	// Event Handlers
	/////////////////////////////
	private void OnPlayerJump() {
		 PlayFX("jumping");
	}
	
	private void OnPlayerGrounded() {
		 PlayFX("landing");
	}
	
	private void OnPlayerLoseFalling() {
		 PlayFX("falling");
	}
	
	private void OnPlayerHit() {
		PlayFX("hurt");
	}

	private void OnPlayerDashEnabled() {
		PlayFX("dash");
	}
	private void OnPlayerDashDisabled()
	{
		// WE do nothing for now!
	}
    private void OnPlayerInvincibility() {
        PlayFX("invincibility");
    }
    private void OnSpecialBoxCollected() {
        PlayFX("box");
    }
    private void OnObstacleBrokenByBoots() {
        PlayFX("smash");
    }
    private void OnObstacleBroken() {
        PlayFX("obstacle");
    }
    private void OnMissionCompleted(Mission mission) {
        PlayFX("mission");
    }
    private void OnBattery() {
        PlayFX("battery");
    }
    private void PlayerAnimation_OnFootStepEvent()
    {
        PlayFX("FootStep");
    }
    /// <summary>
    /// Only the Initialized state plays the transition effect.
    /// </summary>
    private void OnTransitionStChanged(FloorTransition.TransitionState eSt)
    {
        if( eSt== FloorTransition.TransitionState.Initialized)
            PlayFX("transition");
    }
    private void OnCoinsBoughtAtStore() {
        PlayFX("coins");
    }
    private void OnGUIButtonPressed() {
        PlayFX("button");
    }
    private void OnGUIButtonError() {
        PlayFX("error");
    }

    /// <summary>
    /// True only for the listed popup types, and only when no click or back input came in this
    /// frame or the previous one. Example: a click at frame 100 and a wake at 101 give a delta of 1
    /// and no sound; a wake at 102 gives a delta of 2, so openui plays.
    /// </summary>
    protected bool IsPopupWithAudio( RenrenorTriggerEvent pEvent )
    {
        bool bResult = false;
        int iFrameDelta = Time.frameCount - m_iLastClickFrame;

        if (iFrameDelta < 2)
        {
            bResult = false;
        }
        else 
        {
            if ( m_vPopupsWithAudio==null)
            {
                // The type list is built on first use. Matching is by exact type, so subclasses of
                // these popups do not match.
                m_vPopupsWithAudio = new[]{ typeof(ConsumablePowerPopup),typeof(NewCollectablePopup),typeof(CollectableInfoPopup)};
            }
            var pPanel  =  pEvent.GetParam<UIRenrenorPanel>(0);
            var pType = pPanel.GetType();
            for( int i =0; i< m_vPopupsWithAudio.Length; i++)
            {
                if ( pType== m_vPopupsWithAudio[i])
                {
                    bResult = true;
                    break;
                }
            }
        }

        return bResult;
    }
    // --------------- ngui 
    protected void RenrenorNguiOnClickButton(RenrenorTriggerEvent pEvent)
    {
        // Only clicks whose first parameter is a UIRenrenorButton record the frame and play click.
        var pElement = pEvent.GetParam<UIRenrenorButton>(0);

        if (pElement != null)
        {
            m_iLastClickFrame = Time.frameCount;
            PlaySound("click");
        }
    }

    protected void RenrenorNguiOnInputBack(RenrenorTriggerEvent pEvent)
    {
        m_iLastClickFrame = Time.frameCount;
        PlaySound("back");
    }

    /// <summary>
    /// Closing a results popup stops the tween listening that its wake started.
    /// </summary>
    protected void RenrenorNguiOnPanelOnClose(RenrenorTriggerEvent pEvent)
    {
        if (IsPopupWithAudio(pEvent))
        {
            PlayFX("closeui");
        }
        else if (pEvent.HasParam<ResultsNormalPopup>(0))
        {
            SetListenToTween(false);
        }

    }

    protected void RenrenorNguiOnPanelOnWake(RenrenorTriggerEvent pEvent)
    {
        if (IsPopupWithAudio(pEvent))
        {
            PlayFX("openui");
        }
        else if (pEvent.HasParam<ResultsNormalPopup>(0))
        {
            SetListenToTween(true);
        }
    }
    // ngui down
    // -------------- game up

    protected void GameOnClickButton(RenrenorTriggerEvent pEvent)
    {
        // avoid double press if we press a ngui button and GAME_TRIGGER.OnClickButton is sent too
        if (pEvent.HasParam<UIGenericActionOnClickUrl>(0))
        {
            PlaySound("click");
        } 
        else if( pEvent.HasParam<GameObject>(0))
        {
            // A click on a GameObject whose name starts with Popup Shadow plays closeui; clicks on
            // other GameObjects play nothing here.
            var pGo = pEvent.GetParam<GameObject>(0);
            string sName=pGo.name;
            if ( sName.StartsWith("Popup Shadow"))
            {
                PlaySound("closeui");
            }
        }
        else
        {
            PlaySound("click");
        }
    }

    /// <summary>
    /// Countdown ticks above zero play a sound, and the 0 tick stays silent.
    /// </summary>
    protected void OnConsumableCountDown(RenrenorTriggerEvent pEvent)
    {
        var iSec = pEvent.GetParam<int>(0);
        if (iSec > 0)
        {
            PlaySound("countdown");
        }
    }
    protected void OnIntroTriggerAnimation(RenrenorTriggerEvent pEvent)
    {
        // The sound name is read from parameter 1. Since empty names are skipped, a null result
        // means the name is not in the dictionary.
        var sAudio = pEvent.GetParam<string>(1);
        if (!string.IsNullOrEmpty(sAudio))
        {
            var pAudio = PlaySound(sAudio);
            if (pAudio == null)
            {
                Debug.LogWarning("audio not ound:" + sAudio);
            }
        }
    }
    // game down
    
    // -------------- listen ngui

    protected void SetListenToTween(bool bEnabled)
    {
        // Removes the handler first and adds it back only when enabling, so repeated enables
        // replace the earlier entry instead of adding a second one.
        RenrenorTriggerManager.RemoveEvent(RenrenorNGUI_TRIGGER.EVENT_ON_TWEEN_STARTED, OnTweenStarted);
        if (bEnabled)
        {
            RenrenorTriggerManager.AddEvent(RenrenorNGUI_TRIGGER.EVENT_ON_TWEEN_STARTED, OnTweenStarted);
        }
    }

    protected void OnTweenStarted(RenrenorTriggerEvent pEvent)
    {
        ProcessTweenStartedResultPopup(pEvent);
    }
    /// <summary>
    /// Maps a tween to a sound. Position or scale tweens on anything but Label Title play
    /// frame_show. On number labels, m_labelDistanceCurrent plays mission. m_labelPriceValue plays
    /// collect 5 times at 0.1 s for the new-item grid value group, or button 3 times at 0.3 s
    /// otherwise. Any other tween plays nothing.
    /// </summary>
    protected void ProcessTweenStartedResultPopup(RenrenorTriggerEvent pEvent)
    {
        var pTween = pEvent.GetParam<UITweener>(0);
        string sAudio = null;
        int iRepeat=0;
        float fInterval = 0.1f;

        if ( pTween is TweenPosition || pTween is TweenScale)
        {
            var sGoName = pTween.name;

            if ( sGoName!= "Label Title")
            {
                sAudio = "frame_show";
            }
            
        }
        else if ( pTween is RenrenorTweenNumberLabel)
        {
            var sGoName = pTween.name;
            if ( sGoName== "m_labelDistanceCurrent")
            {
                sAudio = "mission";
            }
            else if ( sGoName== "m_labelPriceValue")
            {
                if (pTween.tweenGroup == (int)POPUP_TWEEN_T.POPUP_TWEEN_T_GRID_NEW_ITEM_VALUE)
                {
                    sAudio = "collect";
                    iRepeat = 5;
                }
                else
                {
                    sAudio = "button";
                    iRepeat = 3;
                    fInterval = 0.3f;
                }
                
            }
            
        }
        if ( !string.IsNullOrEmpty(sAudio))
        {
            // The first sound in a frame creates the list and starts the end-of-frame coroutine;
            // later tweens in the same frame only add to that list.
            if( m_lAudioToPlay== null )
            {
                m_lAudioToPlay = new List<AudioData>();
                StartCoroutine(PlayerResultPopupAudio());
            }
            // Keeps one entry per name per batch, so several frames appearing together play
            // frame_show once.
            if (!m_lAudioToPlay.Exists(obj => obj.m_sName == sAudio))
            {
                var pAudio = new AudioData(sAudio);
                pAudio.m_iRepeat = iRepeat;
                pAudio.m_fRepeatInterval = fInterval;

                m_lAudioToPlay.Add(pAudio);
            }
        }
    }

    protected IEnumerator PlayerResultPopupAudio()
    {
        yield return new WaitForEndOfFrame();
        for( int i =0; i< m_lAudioToPlay.Count;i++)
        {
            PlayAudioData(m_lAudioToPlay[i]);
        }
        // Clearing the list lets the next tween start a fresh batch and coroutine.
        m_lAudioToPlay = null;
    }


}
