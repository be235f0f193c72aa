// The start: plays Unity's part. It registers the scene builders (which objects, with which
// components, each scene holds), loads the first scene and steps frames, printing what happens.
using System;
using System.Collections.Generic;
using System.IO;
using Solmevio.CoroutineTrees;
using Solmevio.FileSystem;
using Solmevio.Localization;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public const string SCENE_BOOT = "Initializer";
    public const float FRAME_TIME = 1f / 60f;

    /// <summary>Set when the preloader reaches the main menu (GAME_TRIGGER.OnEndLoadingMainMenu).</summary>
    private static bool s_bMainMenu;

    public static int Main(string[] vArgs)
    {
        EngineHost.PersistentDataPath = Path.GetFullPath(vArgs.Length > 0 ? vArgs[0] : "game-data");
        // Without a folder given, the first start is on an empty "game-data" folder.
        if (vArgs.Length == 0 && Directory.Exists(EngineHost.PersistentDataPath))
        {
            Directory.Delete(EngineHost.PersistentDataPath, true);
        }
        Directory.CreateDirectory(EngineHost.PersistentDataPath);
        Console.WriteLine("[Example] Data folder: " + EngineHost.PersistentDataPath);

        // The game's server stand-in, at the address the web-service settings name.
        string sSettings = Path.Combine(EngineHost.ResourcesPath, "GameSettings");
        System.Xml.XmlDocument pConfig = new System.Xml.XmlDocument();
        pConfig.Load(Path.Combine(sSettings, GameServer.LocalGameServer.CONFIG_FILE));
        Uri pServerList = new Uri(pConfig.DocumentElement["ServerListUrl"].InnerText);
        GameServer.LocalGameServer pServer = new GameServer.LocalGameServer(sSettings, pServerList.Port);
        Console.WriteLine("[Example] Game server stand-in at " + pServer.BaseUrl);
        // What the server holds for the player: its segment, two notifications and a pending reward.
        pServer.NewPlayerSegment = new[] { "Ads" };
        pServer.Notifications.Add(Newtonsoft.Json.Linq.JObject.Parse("{\"id\":1,\"name_English\":\"Welcome\",\"description_English\":\"Hello\",\"action\":\"DoNothing\"}"));
        pServer.Notifications.Add(Newtonsoft.Json.Linq.JObject.Parse("{\"id\":2,\"name_English\":\"News\",\"description_English\":\"A new level\",\"action\":\"DoNothing\"}"));
        pServer.Rewards.Add(Newtonsoft.Json.Linq.JObject.Parse("{\"id\":7,\"reward_json\":[{\"type\":\"SHOP_ITEM_CURRENCY\",\"data\":\"HARD_CURRENCY\",\"amount\":3}]}"));

        EngineHost.RegisterScene(SCENE_BOOT, BuildBootScene);
        EngineHost.RegisterScene(ScenePreload.SCENE_PRELOAD, BuildPreloaderScene);
        EngineHost.RegisterScene(ScenePreload.SCENE_RESTARTER, () => { });

        Solmevio.Trigger.RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnEndLoadingMainMenu, (e) => s_bMainMenu = true);
        SceneManager.LoadScene(SCENE_BOOT);
        bool bPreloader = EngineHost.RunUntil(() => Application.loadedLevelName == ScenePreload.SCENE_PRELOAD, 600, FRAME_TIME);

        Console.WriteLine("[Example] Frames: " + Time.frameCount + ", scene: " + Application.loadedLevelName);
        Console.WriteLine("[Example] Language: " + Lokaki.GetUsingLanguage() + ", sleep timeout: " + Screen.sleepTimeout);
        if (!bPreloader)
        {
            Console.WriteLine("[Example] The boot did not reach " + ScenePreload.SCENE_PRELOAD);
            return 1;
        }
        bool bMainMenu = RunPreloader("First start, empty data folder");
        PrintServerParts();
        Console.WriteLine("[Example] Web service ready: " + GameWebService.GetInstance().IsReady() + ", server actions: " + string.Join(", ", pServer.Actions));
        TryStore();
        SignInPlayGames();
        if (!bMainMenu || !PlayRun())
        {
            return 1;
        }
        PrintBoards();
        EngineHost.Quit();

        // The second start: the same data folder, the engine started again.
        s_bMainMenu = false;
        EngineHost.Reset();
        SceneManager.LoadScene(SCENE_BOOT);
        EngineHost.RunUntil(() => Application.loadedLevelName == ScenePreload.SCENE_PRELOAD, 600, FRAME_TIME);
        bMainMenu &= RunPreloader("Second start, the saved data");
        PrintServerParts();
        EngineHost.Quit();
        pServer.Dispose();
        return bMainMenu ? 0 : 1;
    }

    /// <summary>
    /// Steps frames at their real pace (so the server's replies come in within the time limits) until
    /// the preloader has reached the main menu, playing the player's taps on the login window and the
    /// country popup; prints the player's data.
    /// </summary>
    public static bool RunPreloader(string sTitle)
    {
        Console.WriteLine("[Example] " + sTitle);
        for (int i = 0; i < 1200 && !s_bMainMenu; i++)
        {
            System.Threading.Thread.Sleep(16);
            EngineHost.Step(FRAME_TIME);
            PlayerTaps();
        }
        ProfileData pProfile = Profile.Instance.ProfileData;
        Console.WriteLine("[Example] Main menu reached: " + s_bMainMenu + "; first login pending: " + GameUtility.IsFirstLogin()
            + "; player " + pProfile.PlayerId + ", country " + pProfile.CountryId + ", best run " + pProfile.BestRun
            + "; coins " + Wallet.CurrentSoftCurrency + ", gems " + Wallet.CurrentHardCurrency);
        return s_bMainMenu;
    }

    /// <summary>
    /// The store that the boot started (after which it validated the queued receipts): its products with
    /// their prices, and one purchase, which the billing stand-in answers unpaid.
    /// </summary>
    public static void TryStore()
    {
        Solmevio.Store.RenrenorStoreManager pStore = RenrenorDirect.Store;
        EngineHost.RunUntil(() => pStore.IsInitialized, 60, FRAME_TIME);
        Console.WriteLine("[Example] Store started: " + pStore.IsInitialized + "; receipts still queued: " + pStore.HasUnvalidatedPurchases());
        foreach (Solmevio.Store.IRenrenorStore pShop in pStore.Stores)
        {
            foreach (Solmevio.Store.RenrenorStoreProduct pProduct in pShop.AvailableProducts ?? new List<Solmevio.Store.RenrenorStoreProduct>())
            {
                Console.WriteLine("[Example] Store product " + pProduct.Name + " (" + pProduct.ProductIdentifier + "): " + pProduct.Title + ", " + pProduct.GetFormattedPrice());
            }
        }
        string sResult = null;
        int iGems = Wallet.CurrentHardCurrency;
        pStore.PurchaseProductByProductName("coins_pack_1", 1, s => sResult = "paid", s => sResult = "failed, " + s, s => sResult = "cancelled");
        EngineHost.RunUntil(() => sResult != null, 60, FRAME_TIME);
        Console.WriteLine("[Example] Purchase of coins_pack_1: " + sResult + "; gems " + iGems + " before, " + Wallet.CurrentHardCurrency + " after");
    }

    /// <summary>
    /// At the main menu: the player's segment and what it makes eligible, and, once the server has
    /// answered, what came into the notification and reward centres.
    /// </summary>
    public static void PrintServerParts()
    {
        GameWebService pService = GameWebService.GetInstance();
        Console.WriteLine("[Example] Segment: " + pService.GetSegment() + "; settings path " + pService.GetDownloadSettingsUrl()
            + "; rewarded ad event eligible: " + AdSystemHelper.CanShowEvent("Reward"));
        Solmevio.NotificationCenter.NotificationManager pNotifications = Solmevio.NotificationCenter.NotificationManager.GetInstance();
        for (int i = 0; i < 120 && !(pNotifications.HasNotification() && Solmevio.RewardCenter.RewardManager.GetInstance().GetReward(7) != null); i++)
        {
            System.Threading.Thread.Sleep(16);
            EngineHost.Step(FRAME_TIME);
        }
        GameRewardData pReward = Solmevio.RewardCenter.RewardManager.GetInstance().GetReward(7) as GameRewardData;
        Console.WriteLine("[Example] Notification centre: " + pNotifications.GetNotificationAll().Length + " notifications; reward centre: "
            + (pReward != null ? "reward 7, " + pReward.GetRewardsDisplayString(", ", false) : "no reward 7"));
    }

    /// <summary>
    /// The player's part: confirms a message, plays as a guest on the login window and picks the first
    /// country offered.
    /// </summary>
    public static void PlayerTaps()
    {
        LoginWindow pLogin = UIWindowManager.GetWindow<LoginWindow>(false);
        if (pLogin != null && pLogin.IsOpen() && !pLogin.IsAnimating())
        {
            Console.WriteLine("[Example] Login window: the player plays as a guest");
            pLogin.OnClickGuest();
        }
        GenericPopup pMessage = UIPopupManager.GetPopup<GenericPopup>(false);
        if (pMessage != null && pMessage.IsOpen() && !pMessage.IsAnimating())
        {
            Console.WriteLine("[Example] Message popup: the player confirms");
            pMessage.Close();
        }
        SelectCountryPopup pCountry = UIPopupManager.GetPopup<SelectCountryPopup>(false);
        if (pCountry != null && pCountry.IsOpen() && !pCountry.IsAnimating())
        {
            PressBackOnCountry(pCountry);
            CountryData pFirst = pCountry.GetCountries()[0];
            Console.WriteLine("[Example] Country popup: the player picks country " + pFirst.Id);
            pCountry.SelectCountry(pFirst.Id);
        }
    }

    private static bool s_bBackPressed;

    /// <summary>The player first tries the back key on the forced country choice, once.</summary>
    public static void PressBackOnCountry(SelectCountryPopup pCountry)
    {
        if (!s_bBackPressed)
        {
            s_bBackPressed = true;
            Input.PressKey(KeyCode.Escape);
            EngineHost.Step(FRAME_TIME);
            Console.WriteLine("[Example] Country popup: the back key pressed, the popup still open: " + pCountry.IsOpen());
        }
    }

    /// <summary>
    /// The player signs in to Play Games: the stand-in accepts the next sign-in, and the game logs in
    /// through RenrenorDirect.GameCenter.
    /// </summary>
    public static void SignInPlayGames()
    {
        GooglePlayGames.PlayGamesPlatform.Instance.AcceptSignIn("Runner", "g1");
        RenrenorDirect.GameCenter.LogIn((sError) => Console.WriteLine("[Example] Play Games sign-in: " + (sError ?? "signed in as " + RenrenorDirect.GameCenter.GetPlayerName())));
    }

    /// <summary>The best run and the scores that the run pushed to the Play Games boards.</summary>
    public static void PrintBoards()
    {
        List<string> lScores = new List<string>();
        foreach (KeyValuePair<string, long> pScore in GooglePlayGames.PlayGamesPlatform.Instance.m_dScores)
        {
            lScores.Add(pScore.Key + " " + pScore.Value);
        }
        Console.WriteLine("[Example] Best run " + Profile.BestRun + "; pushed to the boards: " + string.Join(", ", lScores));
    }

    /// <summary>
    /// The first scene: the coroutine trees with the "Scene Initialization" tree, and SceneInitializer, which starts it.
    /// </summary>
    public static void BuildBootScene()
    {
        GameObject pRoot = new GameObject("SceneInitializer");
        pRoot.AddComponent<RenrenorCoroutineTrees>();
        new GameObject("Scene Initialization").transform.SetParent(pRoot.transform);
        SceneInitializer pInitializer = pRoot.AddComponent<SceneInitializer>();
        GameObject pWebService = new GameObject("GameWebService");
        pWebService.AddComponent<GameWebService>();
        UnityEngine.Object.DontDestroyOnLoad(pWebService);
        GameObject pAds = new GameObject("AdSystem", typeof(RenrenorAdmob), typeof(RenrenorUnityAds), typeof(RenrenorFyberAds), typeof(RenrenorAdColony), typeof(Solmevio.AdSystem.RenrenorAdSystem), typeof(OlympicRunnerAdHandler));
        UnityEngine.Object.DontDestroyOnLoad(pAds);
        // The player's data, kept across scenes: its files, profile, wallet, resource log,
        // sessions and device data.
        GameObject pPlayerData = new GameObject("PlayerData");
        pPlayerData.AddComponent<RenrenorFileSystem>();
        pPlayerData.AddComponent<Profile>();
        pPlayerData.AddComponent<Wallet>();
        pPlayerData.AddComponent<ResourceLogManager>();
        pPlayerData.AddComponent<SessionTracker>();
        pPlayerData.AddComponent<DeviceDataManager>();
        UnityEngine.Object.DontDestroyOnLoad(pPlayerData);
        // The store, kept across scenes: the manager, the receipt validator and the Unity IAP store under them.
        GameObject pStore = new GameObject("Store", typeof(Solmevio.Store.RenrenorStoreManager), typeof(RenrenorUnityIAPPurchaseValidator));
        new GameObject("UnityIAP", typeof(RenrenorUnityIAP)).transform.SetParent(pStore.transform);
        UnityEngine.Object.DontDestroyOnLoad(pStore);
        // The Play Games bridge (it registers as RenrenorDirect.GameCenter) and the leaderboard manager.
        UnityEngine.Object.DontDestroyOnLoad(new GameObject("GameCenter", typeof(RenrenorGooglePlayGames), typeof(LeaderboardManager)));
        Console.WriteLine("[Example] Boot scene built; version " + pInitializer.GetCi());
    }

    /// <summary>
    /// The preloader scene: the coroutine trees with the "Scene Preload" tree and its nodes in order, and
    /// ScenePreload, which starts the tree when the scene has loaded.
    /// </summary>
    public static void BuildPreloaderScene()
    {
        GameObject pRoot = new GameObject("Preloader");
        pRoot.AddComponent<RenrenorCoroutineTrees>();
        GameObject pTree = new GameObject("Scene Preload");
        pTree.transform.SetParent(pRoot.transform);
        pTree.AddComponent<AttemptLoginNode>();
        pTree.AddComponent<CreateAccountNode>();
        pTree.AddComponent<DownloadGameSettingsNode>();
        pTree.AddComponent<SelectCountryNode>();
        pTree.AddComponent<SyncAccountNode>();
        pTree.AddComponent<SyncFacebookFriendsNode>();
        new GameObject("ScenePreload").AddComponent<ScenePreload>();
        Console.WriteLine("[Example] Preloader scene built");
    }

    public const string SCENE_GAME = "MainScene";

    /// <summary>The sound manager's one-shot sources, read for the sounds the run played.</summary>
    private static List<AudioSource> s_lSoundSources;

    /// <summary>
    /// Loads the game scene and plays one run through the menu's play (GameUtility.LoadGame) with the
    /// bot motor at the controls, until the results popup shows. Unity's contact solver is not
    /// rebuilt: the host raises OnTriggerEnter when the player's box meets an obstacle's.
    /// </summary>
    public static bool PlayRun()
    {
        EngineHost.RegisterScene(SCENE_GAME, BuildGameScene);
        SceneManager.LoadScene(SCENE_GAME);
        EngineHost.Step(FRAME_TIME);
        GameUtility.LoadGame();
        Console.WriteLine("[Example] Run started in mode " + GameCycle.Mode);

        RunnerPlayer pPlayer = GameManager.Player;
        pPlayer.PowerUpsController.OnStartPowerup += (pReference) => Console.WriteLine("[Example] Power-up on: " + pReference.m_PowerUpName + " at " + GameManager.Distance + " m");
        pPlayer.PowerUpsController.OnFinishUsePowerup += (pReference) => Console.WriteLine("[Example] Power-up off: " + pReference.m_PowerUpName + " at " + GameManager.Distance + " m");
        Battery pBattery = UnityEngine.Object.FindObjectOfType<Battery>();
        Action<Mission> dMission = (pMission) => Console.WriteLine("[Example] Mission completed: " + pMission.name);
        MissionManager.OnMissionCompleted += dMission;
        Action dBroken = () => Console.WriteLine("[Example] The protected player breaks the obstacle; lives " + pPlayer.Health.Lives);
        GameManager.OnObstacleBroken += dBroken;
        WatchJumpsAndLandings(pPlayer);
        List<string> lSounds = new List<string>();
        bool bPicked = false;
        HashSet<ObstacleBehaviour> lTouched = new HashSet<ObstacleBehaviour>();
        int iLastLevel = -1;
        bool bResults = EngineHost.RunUntil(() =>
        {
            foreach (ObstacleBehaviour pObstacle in UnityEngine.Object.FindObjectsOfType<ObstacleBehaviour>())
            {
                if (!lTouched.Contains(pObstacle) && pObstacle.GetComponent<Collider>().bounds.Intersects(pPlayer.CapsCollider.bounds))
                {
                    lTouched.Add(pObstacle);
                    Console.WriteLine("[Example] Player hits " + pObstacle.name + " at " + GameManager.Distance + " m");
                    pObstacle.SendMessage("OnTriggerEnter", pPlayer.CapsCollider);
                }
            }
            if (pBattery != null && pBattery.GetComponent<Collider>().bounds.Intersects(pPlayer.CapsCollider.bounds))
            {
                Console.WriteLine("[Example] Player collects the battery at " + GameManager.Distance + " m");
                pBattery.SendMessage("OnTriggerEnter", pPlayer.CapsCollider);
                pBattery = null;
            }
            if (LevelManager.Instance.CurrentLevelIdx != iLastLevel)
            {
                iLastLevel = LevelManager.Instance.CurrentLevelIdx;
                Console.WriteLine("[Example] Level " + iLastLevel + " at " + GameManager.Distance + " m, speed target " + pPlayer.MovementMotor.targetSpeed);
            }
            foreach (AudioSource pSource in s_lSoundSources)
            {
                if (pSource.m_pLastOneShot != null && !lSounds.Contains(pSource.m_pLastOneShot.name))
                {
                    lSounds.Add(pSource.m_pLastOneShot.name);
                }
                pSource.m_pLastOneShot = null;
            }
            // The player's tap on the picker: the Invulnerability it offers.
            ConsumablePowerPopup pPicker = UIPopupManager.GetPopup<ConsumablePowerPopup>(false);
            UIViewPowerupItem pTile = pPicker != null && pPicker.IsOpen() ? pPicker.GetPowerupItemByType(PowerUpName.Invulnerability) : null;
            if (!bPicked && pTile != null && pTile.ActionEnabled)
            {
                bPicked = true;
                Console.WriteLine("[Example] Power-up picker: the player picks " + pTile.GetPowerupItem().PowerUpName);
                pTile.SendMessage("OnClick");
            }
            TutorialTap();
            if (pPlayer.Health.Dead && pPicker != null && pPicker.IsOpen() && !lSounds.Contains("second chance"))
            {
                lSounds.Add("second chance");
                Console.WriteLine("[Example] Second-chance offer shown; the player lets it run out");
            }
            GoAwayAndBack(pPlayer);
            return UIPopupManager.IsOpen<ResultsNormalPopup>();
        }, 6000, FRAME_TIME);
        lSounds.Remove("second chance");
        MissionManager.OnMissionCompleted -= dMission;
        GameManager.OnObstacleBroken -= dBroken;
        Console.WriteLine("[Example] Sounds played: " + string.Join(", ", lSounds));

        if (!bResults)
        {
            Console.WriteLine("[Example] The run did not reach the results");
            return false;
        }
        ResultsNormalPopup.SummaryData pSummary = UIPopupManager.GetPopup<ResultsNormalPopup>(false).GetSummaryData();
        Console.WriteLine("[Example] Game over after " + GameCycle.Duration.ToString("0.0") + " s: distance " + pSummary.GetDistance() + " m, obstacles " + pSummary.GetObstacles() + ", currency " + pSummary.GetSoftCurrency() + ", new record " + pSummary.IsNewRecord());
        return true;
    }

    /// <summary>Prints each jump from the ground and each landing with the clip it played.</summary>
    private static void WatchJumpsAndLandings(RunnerPlayer pPlayer)
    {
        PlayerAnimation pAnimation = pPlayer.GetComponentInChildren<PlayerAnimation>();
        Animator pAnimator = pPlayer.GetComponentInChildren<Animator>();
        pPlayer.MoveController.OnJump += () => Console.WriteLine("[Example] Jump at x " + pPlayer.Transform.position.x.ToString("0.0"));
        pPlayer.MovementMotor.OnGrounded += () => Console.WriteLine("[Example] Landing at x " + pPlayer.Transform.position.x.ToString("0.0") + ", clip " + pAnimation.HashToName(pAnimator.m_lTriggers[pAnimator.m_lTriggers.Count - 1]));
    }

    /// <summary>Frames since the app went to the background in the run, -1 before it went.</summary>
    private static int s_iFramesAway = -1;

    /// <summary>The player sends the app to the background past 30 m and brings it back 30 frames later.</summary>
    private static void GoAwayAndBack(RunnerPlayer pPlayer)
    {
        if (s_iFramesAway < 0 && pPlayer.Transform.position.x > 30f)
        {
            EngineHost.SetApplicationPaused(true);
            s_iFramesAway = 0;
            Console.WriteLine("[Example] App to the background at x " + pPlayer.Transform.position.x.ToString("0.0") + ": run paused " + GameCycle.paused);
        }
        else if (s_iFramesAway >= 0 && s_iFramesAway < 30 && ++s_iFramesAway == 30)
        {
            EngineHost.SetApplicationPaused(false);
            Console.WriteLine("[Example] App back after 30 frames at x " + pPlayer.Transform.position.x.ToString("0.0") + ": run paused " + GameCycle.paused);
        }
    }

    /// <summary>
    /// The player's tap on the tutorial dialog (the get-start steps of a first death) closes it.
    /// </summary>
    public static void TutorialTap()
    {
        UITutorialManager pTutorial = UnityEngine.Object.FindObjectOfType<UITutorialManager>();
        if (pTutorial.IsOpen)
        {
            Console.WriteLine("[Example] Tutorial step: \"" + pTutorial.Text + "\"; the player closes it");
            pTutorial.CloseDialog();
        }
    }

    /// <summary>
    /// The game scene: the game cycle and its managers, the camera, a level of platforms (layer 11)
    /// with a gap, low obstacles (layer 12) and walls, the music, and the player with its motors and
    /// the bot at the controls.
    /// </summary>
    public static void BuildGameScene()
    {
        new GameObject("GameCycle", typeof(GameCycle), typeof(PlatformThemeManager), typeof(LevelManager), typeof(FloorManager), typeof(FloorTransition));

        float[] vPlatforms = { 0f, 40f, 44f, 100f };
        for (int i = 0; i < vPlatforms.Length; i += 2)
        {
            GameObject pPlatform = new GameObject("Platform_" + i / 2);
            pPlatform.SetActive(false);
            pPlatform.layer = 11;
            pPlatform.transform.position = new Vector3(vPlatforms[i], 0f, 0f);
            BoxCollider pBox = pPlatform.AddComponent<BoxCollider>();
            pBox.center = new Vector3(vPlatforms[i + 1] / 2f, -0.5f, 0f);
            pBox.size = new Vector3(vPlatforms[i + 1], 1f, 1f);
            PlatformPosition pPosition = pPlatform.AddComponent<PlatformPosition>();
            pPosition.m_Length = vPlatforms[i + 1];
            pPosition.queryBoardTransformsList.Add(pPlatform.transform);
            pPlatform.SetActive(true);
        }
        float[] vObstacles = { 25f, 1.2f, 30f, 8f, 60f, 1.2f, 80f, 1.2f, 120f, 8f };
        for (int i = 0; i < vObstacles.Length; i += 2)
        {
            GameObject pObstacle = new GameObject((vObstacles[i + 1] > 2f ? "Wall_" : "Ground_") + i / 2);
            pObstacle.layer = 12;
            pObstacle.transform.position = new Vector3(vObstacles[i], vObstacles[i + 1] / 2f, 0f);
            pObstacle.AddComponent<BoxCollider>().size = new Vector3(0.5f, vObstacles[i + 1], 1f);
            pObstacle.AddComponent<ObstacleBehaviour>();
        }

        GameObject pMusic = new GameObject("Music");
        pMusic.SetActive(false);
        MusicManager pMusicManager = pMusic.AddComponent<MusicManager>();
        pMusicManager.audioSource = pMusic.AddComponent<AudioSource>();
        pMusicManager.musics = new List<MusicManager.AudioInformation>();
        foreach (string sName in new[] { "menu", "play", "results" })
        {
            pMusicManager.musics.Add(new MusicManager.AudioInformation { name = sName, audioClip = new AudioClip { name = sName } });
        }
        pMusic.SetActive(true);

        GameObject pGo = new GameObject("Player");
        pGo.SetActive(false);
        pGo.tag = "Player";
        pGo.transform.position = new Vector3(1f, 1f, 0f);
        pGo.AddComponent<Rigidbody>();
        pGo.AddComponent<CapsuleCollider>();
        pGo.AddComponent<RunnerPlayer>();
        Health pHealth = pGo.AddComponent<Health>();
        pGo.AddComponent<Charge>();
        MovementMotor pMotor = pGo.AddComponent<MovementMotor>();
        MoveController pMove = pGo.AddComponent<MoveController>();
        BasicJumpMovementMotor pJump = pGo.AddComponent<BasicJumpMovementMotor>();
        LongJumpMotor pLong = pGo.AddComponent<LongJumpMotor>();
        pMove.motor = pMotor;
        pMove.basicJump = pJump;
        pMove.jumps = new List<JumpMovementMotor> { pJump, pLong };
        pGo.AddComponent<PlayerBotMotor>().motor = pMotor;
        GameObject pBody = new GameObject("Body");
        pBody.transform.SetParent(pGo.transform);
        pBody.AddComponent<Motors>();
        pBody.AddComponent<JetpackMotor>().m_MotorType = Motors.MotorType.Jetpack;
        PowerUpsController pPowerUps = pBody.AddComponent<PowerUpsController>();
        foreach (PowerUpName eName in new[] { PowerUpName.Dash, PowerUpName.DoubleJump, PowerUpName.Invulnerability, PowerUpName.SecondChance, PowerUpName.SuperStart })
        {
            GameObject pPowerUp = new GameObject(eName.ToString());
            pPowerUp.transform.SetParent(pBody.transform);
            Type pType = eName == PowerUpName.SecondChance ? typeof(SecondChance) : eName == PowerUpName.SuperStart ? typeof(SuperStart) : eName == PowerUpName.Dash ? typeof(Dash) : typeof(ChargedPowerUp);
            PowerUpBehaviour pBehaviour = (PowerUpBehaviour)pPowerUp.AddComponent(pType);
            pBehaviour.powerUpName = eName;
        }
        pPowerUps.CollectGOReferences();
        pBody.AddComponent<Animator>();
        PlayerAnimation pAnimation = pBody.AddComponent<PlayerAnimation>();
        pAnimation.motor = pMotor;
        pAnimation.moveController = pMove;
        pAnimation.m_Health = pHealth;
        pAnimation.m_LongJumpMotor = pLong;
        string[] vClips = { "Run", "Takeoff", "Jump", "Flip", "Fall", "Land", "Roll", "GlideJump", "GlideStart", "GlideFinish" };
        pAnimation.runName = vClips[0]; pAnimation.takeoffName = vClips[1]; pAnimation.jumpName = vClips[2]; pAnimation.flipName = vClips[3];
        pAnimation.fallName = vClips[4]; pAnimation.landingName = vClips[5]; pAnimation.rollingName = vClips[6];
        pAnimation.glideJump = vClips[7]; pAnimation.glideStart = vClips[8]; pAnimation.glideFinish = vClips[9];
        pGo.SetActive(true);

        // The sound manager, one clip per sound name, and the missions of the run.
        GameObject pFx = new GameObject("FXManager");
        pFx.SetActive(false);
        FXManager pFxManager = pFx.AddComponent<FXManager>();
        pFxManager.audioSources = new List<AudioSource>();
        for (int i = 0; i < 8; i++)
        {
            pFxManager.audioSources.Add(pFx.AddComponent<AudioSource>());
        }
        pFxManager.audioSourcesForLoop = new List<AudioSource> { pFx.AddComponent<AudioSource>() };
        pFxManager.audios = new List<FXManager.AudioInformation>();
        foreach (string sName in new[] { "jumping", "landing", "falling", "hurt", "dash", "invincibility", "obstacle", "battery", "mission", "transition", "click", "closeui", "openui", "countdown" })
        {
            pFxManager.audios.Add(new FXManager.AudioInformation { name = sName, audioClip = new AudioClip { name = sName } });
        }
        pFx.SetActive(true);
        s_lSoundSources = pFxManager.audioSources;
        new GameObject("NinjaStyle").AddComponent<NinjaStyle>().obstaclesEvaded = 1;
        new GameObject("BreakingBad").AddComponent<BreakingBad>().obstaclesBroken = 1;
        new GameObject("LivingOnTheEdge").AddComponent<LivingOnTheEdge>().edgeJumps = 1;

        // A battery pickup over the second platform, with its burst.
        GameObject pBatteryGo = new GameObject("Battery");
        pBatteryGo.transform.position = new Vector3(50f, 1f, 0f);
        pBatteryGo.AddComponent<BoxCollider>().isTrigger = true;
        pBatteryGo.AddComponent<Battery>();
        pBatteryGo.AddComponent<BatteryFX>().collectedParticles = new GameObject("BatteryBurst");

        // The power-up picker with its tile pool and container (the scene's own references).
        GameObject pPicker = new GameObject("ConsumablePowerPopup", typeof(UIPanel));
        ConsumablePowerPopup pPopup = pPicker.AddComponent<ConsumablePowerPopup>();
        GameObject pTile = new GameObject("PowerupTile", typeof(UIWidget), typeof(UIViewPowerupItem));
        pTile.SetActive(false);
        Solmevio.Spawnpool.SpawnPool pPool = new GameObject("PowerupPool").AddComponent<Solmevio.Spawnpool.SpawnPool>();
        pPool.m_pPrefab = pTile;
        UIRenrenorContainer pContainer = new GameObject("PowerupContainer").AddComponent<UIRenrenorContainer>();
        pContainer.m_AlignSettings = new AlignSetting();
        pContainer.transform.SetParent(pPicker.transform);
        System.Reflection.BindingFlags eFlags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
        typeof(ConsumablePowerPopup).GetField("m_poolPowerups", eFlags).SetValue(pPopup, pPool);
        typeof(ConsumablePowerPopup).GetField("m_pContainerPowerup", eFlags).SetValue(pPopup, pContainer);
        pPicker.SetActive(false);

        // The tutorial HUD with its dialog, closed.
        UITutorialManager pTutorialHud = new GameObject("TutorialHud").AddComponent<UITutorialManager>();
        pTutorialHud.dialog = new GameObject("TutorialDialog");
        pTutorialHud.dialog.transform.SetParent(pTutorialHud.transform);
        pTutorialHud.label = pTutorialHud.dialog.AddComponent<UILabel>();
        pTutorialHud.dialog.SetActive(false);

        GameObject pCamera = new GameObject("GameplayCamera", typeof(Camera));
        GameplayCamera pGameplayCamera = pCamera.AddComponent<GameplayCamera>();
        pGameplayCamera.offset = new Vector3(3f, 2f, 10f);
        pGameplayCamera.ReadyGoAnim = new GameObject("ReadyGo").AddComponent<Animator>();
        Console.WriteLine("[Example] Game scene built");
    }
}

