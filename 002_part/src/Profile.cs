/*
 * Holds the player's profile as a singleton component whose static properties read and write the
 * current instance's ProfileData, returning defaults and ignoring writes when no instance exists.
 * Most setters skip unchanged values and raise a change event with the stored value. On game over
 * the run's distance and obstacle count are folded into the history, best values and total, scores
 * are pushed when a game center is present, and the data is saved. Tutorial progress is kept in a
 * TutorialData rebuilt from ProfileData.TutoJson and written back into the outgoing save data
 * before each data push.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Solmevio.Trigger;
using Solmevio.Patterns;
using Solmevio.Localization;
 
 /// <summary>
 /// Users profile, progress and saving states.
 /// </summary>
public class Profile : SingletonComponent<Profile>, IPlayerDataSave {
    /// <summary>
    /// When false, Load leaves the instance on the default ProfileData that the property creates on
    /// first access.
    /// </summary>
    public bool load;

    /// <summary>
    /// Raised only through the static setters, so direct writes to ProfileData fields, such as the
    /// in-place edits in OnGameOver, raise nothing.
    /// </summary>
    public static event Action<int> OnTotalRunUpdated;
    public static event Action<int> OnNewBestRun;
    public static event Action<int> OnMostObstaclesBroken;
    public static event Action<int> OnGamesPlayedUpdated;
    public static event Action<List<int>> OnLatestDistancesUpdated;
    public static event Action<bool> OnBootsCollectedUpdated;
    public static event Action<bool> OnHeadphoneCollectedUpdated;

    public static int TotalRun{
        get {

            if ( Instance == null )
                return 0;

            return Instance.ProfileData.TotalRun;
        }set {

            if ( Instance == null )
                return;

            // Assigning the current value is a no-op, so listeners see no event for it.
            if ( Instance.ProfileData.TotalRun == value )
                return;

            Instance.ProfileData.TotalRun = value;
            if ( OnTotalRunUpdated != null )
                OnTotalRunUpdated(Instance.ProfileData.TotalRun);
        }
    }
    public static int BestRun{
        get {

            if ( Instance == null )
                return 0;

            return Instance.ProfileData.BestRun;
        }set {

            if ( Instance == null )
                return;

            if ( Instance.ProfileData.BestRun == value )
                return;

            Instance.ProfileData.BestRun = value;
            if ( OnNewBestRun != null )
                OnNewBestRun(Instance.ProfileData.BestRun);
        }
    }
    /// <summary>
    /// Reads true with no instance. Every assignment saves at once, even when the value is
    /// unchanged, and raises no event.
    /// </summary>
    public static bool FirstGame{
        get {

            if ( Instance == null )
                return true;

            return Instance.ProfileData.FirstGame;
        }set {

            if ( Instance == null )
                return;

            Instance.ProfileData.FirstGame = value;
            Instance.Save();
        }
    }
    /// <summary>
    /// Kept in an instance field rather than ProfileData, so it is never saved. Awake resets it to
    /// true on each start.
    /// </summary>
    public static bool FirstNotification
    {
        get
        {

            if (Instance == null)
                return true;

            return Instance.firstNotification;
        }
        set
        {

            if (Instance == null)
                return;

            Instance.firstNotification = value;
        }
    }
    public static int MostObstaclesBroken{
        get {

            if ( Instance == null )
                return 0;

            return Instance.ProfileData.MostObstaclesBroken;
        }set {

            if ( Instance == null )
                return;

            if ( Instance.ProfileData.MostObstaclesBroken == value )
                return;

            Instance.ProfileData.MostObstaclesBroken = value;
            if ( OnMostObstaclesBroken != null )
                OnMostObstaclesBroken(Instance.ProfileData.MostObstaclesBroken);
        }
    }
    public static int GamesPlayed {
        get {

            if ( Instance == null )
                return 0;

            return Instance.ProfileData.GamesPlayed;
        }set {

            if ( Instance == null )
                return;

            if ( Instance.ProfileData.GamesPlayed == value )
                return;

            Instance.ProfileData.GamesPlayed = value;
            if ( OnGamesPlayedUpdated != null )
                OnGamesPlayedUpdated(Instance.ProfileData.GamesPlayed);
        }
    }
    /// <summary>
    /// The getter creates and stores a missing list so callers can edit it in place. Without an
    /// instance it returns a throwaway list, and edits to it are lost.
    /// </summary>
    public static List<int> LatestDistances{
        get {

            if ( Instance == null )
                return new List<int>();

            if ( Instance.ProfileData.LatestDistances == null ) {
                Instance.ProfileData.LatestDistances = new List<int>();
            }

            return Instance.ProfileData.LatestDistances;

        }set {

            if ( Instance == null )
                return;

            // This is a reference comparison, so reassigning the same list after editing it raises
            // no event.
            if ( Instance.ProfileData.LatestDistances == value )
                return;

            Instance.ProfileData.LatestDistances = value;
            if ( OnLatestDistancesUpdated != null )
                OnLatestDistancesUpdated(Instance.ProfileData.LatestDistances);
        }
    }
    public static bool BootsCollected{
        get {

            if ( Instance == null )
                return false;

            return Instance.ProfileData.BootsCollected;
        }set {

            if ( Instance == null )
                return;

            if ( Instance.ProfileData.BootsCollected == value )
                return;

            Instance.ProfileData.BootsCollected = value;
            if ( OnBootsCollectedUpdated != null )
                OnBootsCollectedUpdated(Instance.ProfileData.BootsCollected);
        }
    }
    public static bool HeadphoneCollected{
        get {

            if ( Instance == null )
                return false;

            return Instance.ProfileData.HeadphoneCollected;
        }set {

            if ( Instance == null )
                return;

            if ( Instance.ProfileData.HeadphoneCollected == value )
                return;

            Instance.ProfileData.HeadphoneCollected = value;
            if ( OnHeadphoneCollectedUpdated != null )
                OnHeadphoneCollectedUpdated(Instance.ProfileData.HeadphoneCollected);
        }
    }
    /// <summary>
    /// Unlike the other counters, a change saves immediately instead of raising an event.
    /// </summary>
    public static int ApplicationPirated
    {
        get
        {

            if (Instance == null)
                return 0;

            return Instance.ProfileData.ApplicationPirated;
        }
        set
        {

            if (Instance == null)
                return;

            if (Instance.ProfileData.ApplicationPirated == value)
                return;

            Instance.ProfileData.ApplicationPirated = value;
            Instance.Save();
        }
    }


    /// <summary>
    /// Gets or the profile data.
    /// </summary>
    /// <value>The profile data.</value>
    public ProfileData ProfileData {
        // Lazily creating the data means this getter never returns null, even before Load runs.
        get{
            if ( m_ProfileData == null )
                m_ProfileData = new ProfileData();

            return m_ProfileData;
        }set{
            m_ProfileData = value;
        }
    }

    private ProfileData m_ProfileData;
    private TutorialData m_pTutoData;

    private bool firstNotification;

    /// <summary>
    /// Registers the game over event
    /// </summary>
    protected override void Awake() {
        base.Awake();

        // Paired with the unsubscribe in OnDestroy, so a destroyed profile stops receiving game
        // overs.
        GameCycle.OnGameOver += OnGameOver;

        firstNotification = true;

        // Runs before the trigger handlers are registered, so tutorial data exists when a pre-save
        // push first arrives.
        Load();


        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnPreDataSave, OnPreDataSave);
        RenrenorTriggerManager.AddEvent("OnAccountCreated", OnAccountCreated);
    }

    /// <summary>
    /// Unregisters the game over event
    /// </summary>
    void OnDestroy () {
        GameCycle.OnGameOver -= OnGameOver;

        RenrenorTriggerManager.RemoveEvent(this);
    }

    /// <summary>
    /// Callback invoked when a game is over
    /// Calculates scores and updates profile
    /// </summary>
    void OnGameOver () {


        int _nDistanceRan = GameManager.Distance;
        int _nObstaclesBroken = GameManager.Obstacles;

        if ( ProfileData.LatestDistances == null ) {
            ProfileData.LatestDistances = new List<int>();
        }

        // The newest distance goes to index 0. After the insert a count of 101 drops index 100,
        // the oldest, which keeps at most 100 entries.
        ProfileData.LatestDistances.Insert(0, _nDistanceRan);
        if ( ProfileData.LatestDistances.Count > 100 )   {
            ProfileData.LatestDistances.RemoveAt(100);
        }

        // Compared against the stored value, then assigned through the property so OnNewBestRun
        // fires. For example, a best of 500 and a run of 620 sets 620 and pushes 620.
        if(_nDistanceRan > ProfileData.BestRun) {
            BestRun = _nDistanceRan;

            if ( RenrenorDirect.GameCenter != null )
            {
                string _sID = GameServerDefs.GetData().GetLongestDistanceId();
                RenrenorDirect.GameCenter.PushScore(_sID, BestRun);
            }
        }

        if(_nObstaclesBroken > ProfileData.MostObstaclesBroken) {
            MostObstaclesBroken = _nObstaclesBroken;
        }

        // This goes through the property, so OnTotalRunUpdated fires unless the distance was 0.
        TotalRun += _nDistanceRan;

        // The total is pushed after every game, not only on a new best.
        if ( RenrenorDirect.GameCenter != null )
        {
            string _sID = GameServerDefs.GetData().GetLongestTotalDistanceId();
            RenrenorDirect.GameCenter.PushScore(_sID, TotalRun);
        }

        // Persists the history, best values and total in one save at the end of the game.
        Save();

    }

    public void Load() {

        if ( !load )
            return;

        // Replaces the current data with the loaded result, then rebuilds tutorial state from its
        // TutoJson.
        ProfileData = ProfileData.Load();
        m_pTutoData = new TutorialData();
        m_pTutoData.FromJson(ProfileData.TutoJson);
    }

    public void Save()
    {
        ProfileData.Save();
    }

    /// <summary>
    /// After this, tutorial queries return false and SetTutorialCompleted does nothing until Load,
    /// LoadFromJson or ResetAllTutorial supplies new tutorial data.
    /// </summary>
    public void Clear()
    {
        ProfileData.Clear();
        m_pTutoData = null;
    }
   
    #region IPlayerDataSave
    public object Serialize()
    {
        // Returns the instance the profile itself uses, so later changes to the profile show in
        // the returned object.
        return ProfileData;
    }

    public void LoadFromJson(object sObj)
    {
        if (sObj != null)
        {
            // The object must already be a deserialized ProfileData. Any other non-null type
            // throws InvalidCastException on this cast.
            ProfileData = (ProfileData)sObj;
            m_pTutoData = new TutorialData();
            m_pTutoData.FromJson(ProfileData.TutoJson);

            // Just for stealth pregame install and first session DM = 21
            if(ProfileData.FirstLogin == 0)
            {
                // FirstLogin is stored as UTC ticks, and GetAccountAge turns them back into a
                // DateTime.
                ProfileData.FirstLogin = GetDateNow().Ticks;
            }

        }
        else
        {
            Debug.LogError("LoadFromJson has an invalid Object: " + sObj);
        }
    }

    public int GetId() {
        return ProfileData.PlayerId;
    }
    #endregion

    /// <summary>
    /// Returns false when there is no instance or no tutorial data.
    /// </summary>
    public static bool IsTutorialCompleted(string sTutorialName)
    {
        bool _bIsCompleted = false;

        if( Instance != null && Instance.m_pTutoData != null )
        {
            _bIsCompleted = Instance.m_pTutoData.IsCompleted(sTutorialName);
        }
        return _bIsCompleted;
    }

    public static void SetTutorialCompleted(string sTutorialName)
    {
        if (Instance != null && Instance.m_pTutoData != null)
        {
            Instance.m_pTutoData.SetCompleted(sTutorialName);
        }
    }

    /// <summary>
    /// Also recreates tutorial data after Clear. The reset reaches saved data only when a later
    /// pre-save push writes its TutoJson.
    /// </summary>
    public static void ResetAllTutorial()
    {
        if (Instance != null)
        {
            Instance.m_pTutoData = new TutorialData();
        }
    }

    public static bool IsTutorialCompletedAll()
    {
        bool _bIsCompleted = false;

        if (Instance != null && Instance.m_pTutoData != null)
        {
            _bIsCompleted = Instance.m_pTutoData.IsCompletedAll();
        }
        return _bIsCompleted;
    }

    public static TutorialData GetTutoData()
    {
        if (Instance != null)
        {
            return Instance.m_pTutoData;
        }
        return null;
    }

    #region Account & DM

    /// <summary>
    /// Returns date now to calculate the Account Age
    /// </summary>
    /// <returns></returns>
    protected DateTime GetDateNow()
    {
        return DateTime.UtcNow;
    }

    /// <summary>
    /// Returns the difference between Today and the First Session = DM
    /// </summary>
    /// <returns></returns>
    public TimeSpan GetAccountAge()
    {
        long _nFirstLoginTicks = ProfileData.FirstLogin;
        // DateTime subtraction compares ticks only, so these ticks line up with UtcNow. A
        // FirstLogin of 0 measures the age from year 1.
        DateTime _mFirstLogin  = new DateTime(_nFirstLoginTicks);
        DateTime _mNow = GetDateNow();

        return _mNow - _mFirstLogin;
    }

    protected void OnAccountCreated(RenrenorTriggerEvent pEvent)
    {
        // Stamps the first login and flags but does not save them; they persist with the next save
        // or data push.
        ProfileData.FirstLogin = GetDateNow().Ticks;
        ProfileData.SetBemobi(GameUtility.IsBemobiBuild());
    }
    #endregion

    /// <summary>
    /// Invoked when the SaveDataManager is about to push a progress.
    /// Allows to set data that will update server data.
    /// </summary>
    /// <param name="pEvent">P event.</param>
    protected void OnPreDataSave(RenrenorTriggerEvent pEvent)
    {
        // The first trigger parameter is the outgoing save data. Changes go into its profile
        // field.
        SaveDataManager.Data _pData = pEvent.GetParam<SaveDataManager.Data>(0);
        if(_pData != null)
        {
            if(m_pTutoData != null)
            {
                // Without tutorial data, the outgoing profile keeps whatever TutoJson it already
                // had.
                _pData.profile.TutoJson = m_pTutoData.ToJson();
            }

            _pData.profile.Language = Lokaki.GetUsingLanguage().ToString();
            _pData.profile.SetBemobi(GameUtility.IsBemobiBuild());
        }
    }
}
