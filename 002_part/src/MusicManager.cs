/*
 * Plays background music on one AudioSource, choosing a named track for each game phase: menu on
 * the main menu screen and after quitting, play at game start, results once at game over, and an
 * intro track while the intro window is open. Tracks are looked up by name in a dictionary built
 * in Awake. Static methods on a singleton mute, toggle and set the volume, saving it to
 * PlayerPrefs. A playlist mode enables Update, which starts the next clip in turn whenever the
 * source stops, and playing a track by name disables Update again.
 */
using UnityEngine;
using System.Collections.Generic;

using Solmevio.Trigger;


public class MusicManager : MonoBehaviour {
    private const string MUSIC_VOLUME_KEY = "MusicVolumeKey";

    [System.Serializable]
    public class AudioInformation {
        public string name;
        public AudioClip audioClip;
    }

    public UnityEngine.AudioSource audioSource;     
    public List<AudioInformation> musics;

    private Dictionary<string, AudioClip> musicDictionary;
    private int index;
    private float initialVolume;

    /// <summary>
    /// Name of the current track. Requesting the same name again returns early, so that track keeps
    /// playing instead of restarting.
    /// </summary>
    private string activeMusic;
    private List<string> playList;

    private static MusicManager _instance;
    private static MusicManager Instance {
        get {
            if(_instance == null) {
                _instance = (MusicManager)FindObjectOfType(typeof(MusicManager));
            }
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;

        // audio
        index = 0;
        initialVolume = audioSource.volume;
        musicDictionary = new Dictionary<string, AudioClip>();
        foreach(AudioInformation music in musics) {
            // Dictionary.Add throws here when two entries share a name.
            musicDictionary.Add(music.name, music.audioClip);
        }

        // EVENTS
		GameCycle.OnGameQuit += OnGameQuit;
        GameCycle.OnGameOver += GameCycle_OnGameOver;
        GameCycle.OnGameInit += GameCycle_OnGameInit;
        ContentManager.OnScreenChanged += HandleScreenManagerOnScreenChanged;

        RenrenorTriggerManager.AddEvent(RenrenorNGUIDefs.EVENT_PANEL_ON_CLOSE, RenrenorNguiOnPanelOnClose);
        RenrenorTriggerManager.AddEvent(RenrenorNGUIDefs.EVENT_PANEL_ON_WAKE, RenrenorNguiOnPanelOnWake);

        // Starts menu music at once, as if the main menu screen had just appeared; this also
        // disables Update through PlayMusic.
        HandleScreenManagerOnScreenChanged(string.Empty, "mainmenu");
        if (PlayerPrefs.HasKey(MUSIC_VOLUME_KEY))
        {
            SetVolume(PlayerPrefs.GetFloat(MUSIC_VOLUME_KEY), false);
        }
        else
        {
            SetVolume(1f, true);
        }
    }

	// CHECK IF THERE IS ANY SONG
	void Update()
	{
		// IF THERE IS NOTHING PLAYING
		if(audioSource.isPlaying == false)
		{
			// GET NEXT SONG AND SET THE NEW AUDIOCLIP
			activeMusic = NextMusic();
			// This code runs only while the component is enabled, and only the playlist overload
			// turns that on. A name missing from the dictionary leaves the source stopped, so the
			// next frame moves on to the following entry.
			if (musicDictionary.ContainsKey(activeMusic)) 
			{
				audioSource.clip = musicDictionary[activeMusic];
				
				// PLAY IT
				audioSource.Play();
			}
		}		
}

    void OnDestroy()
    {
        GameCycle.OnGameOver -= GameCycle_OnGameOver;
        GameCycle.OnGameQuit -= OnGameQuit;
        GameCycle.OnGameInit -= GameCycle_OnGameInit;
        ContentManager.OnScreenChanged -= HandleScreenManagerOnScreenChanged;
		RenrenorTriggerManager.RemoveEvent(this);
	}
	
    // Public methods
    public static bool IsOn() {
        if(Instance == null) {
            return false;
        }

        return Instance.audioSource.volume != 0;
    }

    public static void ToggleOnOff(bool bPersist = true) {
        if(Instance == null) {
            return;
        }

        // Unmuting restores the volume found in the scene at Awake, not the last level set by
        // SetVolume.
        Instance.audioSource.volume = Instance.audioSource.volume != 0 ? 0 : Instance.initialVolume;

        if (bPersist)
        {
            PlayerPrefs.SetFloat(MUSIC_VOLUME_KEY, Instance.audioSource.volume);
            PlayerPrefs.Save();
        }
    }
    public static void SetVolume(float fVol, bool bPersist = true)
    {
        if (Instance == null || Instance.audioSource==null )
            return;
        Instance.audioSource.volume = Mathf.Clamp01(fVol);
        if (bPersist)
        {
            PlayerPrefs.SetFloat(MUSIC_VOLUME_KEY, Instance.audioSource.volume);
            PlayerPrefs.Save();
        }
    }
	public static float GetVolume()
	{
		if(Instance == null || Instance.audioSource==null )
		{
			return 0;
		}
		return Instance.audioSource.volume ;
	}

	// Private methods
	private void PlayMusic(string name, bool bLoop = true) {
        if(activeMusic == name) {
            return; // already playing that music
        }
        activeMusic = name;
        // Turns off the playlist step in Update, so a finished non-looping track such as results
        // is followed by silence.
        enabled = false;
		
        audioSource.loop = bLoop; 		
        audioSource.Stop();			
        // Every new track starts from 0; OnGameLoaded moves the time forward only after this call
        // returns.
        audioSource.time = 0;	
                
        if(musicDictionary.ContainsKey(activeMusic))
		{                           
            audioSource.clip = musicDictionary[activeMusic];    
            audioSource.Play();                                 
        }
    }
    /// <summary>
    /// Stops the source and starts the list at a random entry. Update then plays it on the next
    /// frame because the source is no longer playing.
    /// </summary>
    private void PlayMusic(List<string> playList, bool bLoop = true) {
        // bLoop is ignored
        audioSource.loop = false; 
        audioSource.Stop();
        this.playList = playList;
        enabled = true;
        // Example: with 4 tracks and a start index of 2, tracks play in the order 2, 3, 0, 1.
        index = Random.Range(0, this.playList.Count); // first one is randomly selected
    }

    private string NextMusic() {
        return playList[(index++) % playList.Count];
    }

    private void HandleScreenManagerOnScreenChanged(string previous, string current)
    {
        if (current == "mainmenu")
        {
            PlayMusic("menu");
        }
    }

    private void GameCycle_OnGameInit(GameMode eMode)
    {
        OnGameLoaded();
    }

    // Event handlers
    private void OnGameLoaded() {
            PlayMusic("play");
            // The start offset in seconds is picked at random from this list and applied after
            // PlayMusic has reset time to 0.
            float[] times = {0, 23, 41, 33};
            audioSource.time = times[Random.Range(0, times.Length)];
    }
    private void OnGameQuit() {
        PlayMusic("menu");
    }
    private void GameCycle_OnGameOver()
    {
		// Plays results once without looping.
		PlayMusic("results", false);
    }
	
	// GET INPUT / SCREEN TO CHANGE MUSIC
	protected void RenrenorNguiOnPanelOnWake(RenrenorTriggerEvent pEvent)
    {
        // Waking the intro window switches to its track, and closing it returns to menu music.
        var pPopup = pEvent.GetParam<UIRenrenorPanel>(0);
        if (pPopup is PlayIntroWindow)
        {
            PlayMusic("BGM_Intro_Music");
        }
    }

    protected void RenrenorNguiOnPanelOnClose(RenrenorTriggerEvent pEvent)
    {
        var pPopup = pEvent.GetParam<UIRenrenorPanel>(0);
        if (pPopup is PlayIntroWindow)
        {
            PlayMusic("menu");
        }
    }


}
