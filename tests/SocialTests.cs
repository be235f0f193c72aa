/*
 * Tests for the Play Games bridge, the social panel, the game-center helper popups and the
 * leaderboard scores pushed after a run. SocialTests drives PlayGamesPlatform.Instance directly:
 * AcceptSignIn decides whether a sign-in succeeds and with which name and id, and its achievement,
 * score and progress dictionaries are seeded and read by the tests. LeaderboardTests instead plays
 * a short run on the fixture's fresh data folder and checks what reaches the boards at game over.
 */
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using Solmevio.Social.GameCenter;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

public class SocialTests
{
    /// <summary>The bridge as a scene holds it: it activates Play Games and registers on Start.</summary>
    private static RenrenorGooglePlayGames StartBridge()
    {
        // Refusing sign-in and signing out after the reset makes every test start logged out,
        // since the platform instance is shared.
        EngineHost.Reset();
        PlayGamesPlatform.Instance.AcceptSignIn(null, null);
        PlayGamesPlatform.Instance.SignOut();
        RenrenorGooglePlayGames pBridge = new GameObject("GPG").AddComponent<RenrenorGooglePlayGames>();
        // The single frame is what lets Start run before the bridge is used.
        EngineHost.Step(0.02f);
        return pBridge;
    }

    [Fact]
    public void Play_games_bridge_logs_in_only_when_accepted_and_reports_scores_and_progress()
    {
        RenrenorGooglePlayGames pBridge = StartBridge();
        List<string> lAnswers = new List<string>();
        // These are the platform's own achievements, so entries added here are what the bridge
        // reads; clearing drops any left by another test.
        Dictionary<string, Achievement> dKept = PlayGamesPlatform.Instance.m_dAchievements;
        dKept.Clear();
        // Three of eight steps done: 3 / 8 = 0.375, reported below as 37.5 percent.
        dKept["steps"] = new Achievement { Id = "steps", CurrentSteps = 3, TotalSteps = 8, IsRevealed = true };

        // Sign-in is still refused, so the callback gets an error text instead of null and the
        // bridge stays logged out.
        pBridge.LogIn(lAnswers.Add);
        Assert.Equal("Service is unavailable.", lAnswers[0]);
        Assert.False(RenrenorDirect.GameCenter.IsAuthenticated());

        PlayGamesPlatform.Instance.AcceptSignIn("Runner", "g42");
        // Logging in through RenrenorDirect.GameCenter reaches the same bridge, which answers null
        // on success; name and id then come from the accepted sign-in.
        RenrenorDirect.GameCenter.LogIn(lAnswers.Add);
        Assert.Null(lAnswers[1]);
        Assert.Equal("Runner", RenrenorDirect.GameCenter.GetPlayerName());
        Assert.Equal("g42", pBridge.GetPlayerIdentifier());
        Assert.Equal(37.5, Assert.Single(pBridge.GetAchievementList()).percentCompleted, 3);

        // Scores pass through unchanged, while achievement progress is given as a fraction and
        // kept as a percentage: 0.25 becomes 25.
        RenrenorDirect.GameCenter.PushScore("board", 1200);
        pBridge.PushAchievement("ach", 0.25f);
        Assert.Equal(1200, PlayGamesPlatform.Instance.m_dScores["board"]);
        Assert.Equal(25.0, PlayGamesPlatform.Instance.m_dProgress["ach"], 3);

        // Asked for after the login: 0 % until a step is done or it is unlocked, then the steps done.
        dKept["locked"] = new Achievement { Id = "locked" };
        dKept["more"] = new Achievement { Id = "more", TotalSteps = 8 };
        dKept["four"] = new Achievement { Id = "four", CurrentSteps = 4, TotalSteps = 10 };
        Assert.Equal(0.0, pBridge.GetAchievementById("locked").percentCompleted);
        Assert.Equal(40.0, pBridge.GetAchievementById("four").percentCompleted, 3);
        IAchievement pMore = pBridge.GetAchievementById("more");
        Assert.Equal(0.0, pMore.percentCompleted);
        // An id the platform does not hold gives null, not an empty achievement.
        Assert.Null(pBridge.GetAchievementById("unknown"));
        List<bool> lReported = new List<bool>();
        // Fifty percent of an eight-step achievement is reported as 8 × 0.5 = 4 steps; while
        // logged in the report callback gets true.
        pMore.percentCompleted = 50;
        pMore.ReportProgress(lReported.Add);
        Assert.Equal(4, PlayGamesPlatform.Instance.GetAchievement("more").CurrentSteps);

        // Log-out answers an empty string, where a successful log-in answers null.
        RenrenorDirect.GameCenter.LogOut(lAnswers.Add);
        Assert.Equal(string.Empty, lAnswers[2]);
        Assert.False(pBridge.IsAuthenticated());
        // Once logged out, reporting 100 percent answers false and leaves the achievement locked,
        // so the results read true then false.
        pMore.percentCompleted = 100;
        pMore.ReportProgress(lReported.Add);
        Assert.Equal(new[] { true, false }, lReported);
        Assert.False(PlayGamesPlatform.Instance.GetAchievement("more").IsUnlocked);
    }

    [Fact]
    public void Social_panel_opens_only_with_a_social_component_and_reports_closing()
    {
        EngineHost.Reset();
        List<string> lOpened = new List<string>();
        int iClosed = 0;
        Social.OnOpen = lOpened.Add;
        Social.OnClose = () => iClosed++;

        // With no Social component in the scene, Show does nothing and the open hook is not
        // called.
        Social.Show("menu");
        Assert.Empty(lOpened);

        new GameObject("Social").AddComponent<Social>();
        Social.Show("menu");
        // IsClosed is what fires the close hook here, exactly once.
        Social.IsClosed();
        Assert.Equal(new[] { "menu" }, lOpened);
        Assert.Equal(1, iClosed);
    }

    private static string[] PopupTexts()
    {
        // The popup's label texts in child order; tests compare them whole or search them.
        GenericPopup pPopup = Object.FindObjectOfType<GenericPopup>();
        return System.Array.ConvertAll(pPopup.GetComponentsInChildren<UIRenrenorLabel>(), l => l.text);
    }

    [Fact]
    public void Game_center_helpers_toggle_login_with_popups_and_show_boards()
    {
        StartBridge();
        List<object> lStates = new List<object>();
        System.Action<Solmevio.Trigger.RenrenorTriggerEvent> dOnState = e => lStates.Add(e.GetParam<bool>(0));
        Solmevio.Trigger.RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnChangeGameCenterState, dOnState);

        // Sign-in is refused here, so the toggle hides the loading indicator again and shows the
        // failure popup, raising no state change.
        GameSocialGameCenter.ToggleGameCenterLoggedState();
        Assert.False(Loading.IsShowing());
        Assert.Contains("Could not sign in.", PopupTexts());
        Assert.False(GameSocialGameCenter.IsLoggedIn());
        // Each popup is destroyed before the next toggle so PopupTexts finds only the new one.
        Object.DestroyImmediate(Object.FindObjectOfType<GenericPopup>().gameObject);

        PlayGamesPlatform.Instance.AcceptSignIn("Runner", "g42");
        GameSocialGameCenter.ToggleGameCenterLoggedState();
        Assert.True(GameSocialGameCenter.IsLoggedIn());
        Assert.Contains("You are signed in.", PopupTexts());
        Assert.Equal("Game center", GameSocialGameCenter.GetGameCenterName());
        Object.DestroyImmediate(Object.FindObjectOfType<GenericPopup>().gameObject);

        // Toggling while logged in asks first, with title, question and two buttons; the state
        // stays logged in until Yes is clicked.
        GameSocialGameCenter.ToggleGameCenterLoggedState();
        Assert.Equal(new[] { "Game center", "Sign out Game center?", "Yes", "Cancel" }, PopupTexts());
        Assert.True(GameSocialGameCenter.IsLoggedIn());
        Object.FindObjectOfType<GenericPopup>().transform.Find("Yes").SendMessage("OnClick");
        // Sign-out completes over these frames; the state list then holds exactly the sign-in and
        // the sign-out.
        EngineHost.RunFrames(3, 0.5f);
        Assert.False(GameSocialGameCenter.IsLoggedIn());
        Assert.Equal(new object[] { true, false }, lStates);

        GameSocialGameCenter.ShowLeaderboards();
        GameSocialGameCenter.ShowAchievements();
        // The board shown is the longest-distance board named in the game settings.
        Assert.Equal(GameServerDefs.GetData().GetLongestDistanceId(), PlayGamesPlatform.Instance.m_sShownLeaderboard);
        Assert.True(PlayGamesPlatform.Instance.m_bShownAchievements);
        Solmevio.Trigger.RenrenorTriggerManager.RemoveEvent(dOnState);
    }
}

public class LeaderboardTests : ServerFixture
{
    [Fact]
    public void A_run_reports_the_new_best_and_pushes_best_and_total_distance()
    {
        GameplayScene.Build(false, 0f, 400f);
        new GameObject("PlayerData", typeof(SceneInitializer), typeof(Solmevio.FileSystem.RenrenorFileSystem), typeof(Profile), typeof(Wallet),
            typeof(LeaderboardManager), typeof(RenrenorGooglePlayGames));
        PlayGamesPlatform.Instance.m_dScores.Clear();
        PlayGamesPlatform.Instance.AcceptSignIn("Runner", "g42");
        // One frame lets the player-data components start before the login, as in StartBridge.
        EngineHost.Step(GameplayScene.DT);
        RenrenorDirect.GameCenter.LogIn(null);
        GameplayScene.Play();
        EngineHost.RunFrames(90, GameplayScene.DT);
        GameCycle.GameOver(false);
        EngineHost.RunFrames(3, GameplayScene.DT);

        GameSettingsData pSettings = GameServerDefs.GetData();
        Assert.True(Profile.BestRun > 0);
        // The best run goes to both the "Score" board and the longest-distance board; the total
        // distance goes to its own board.
        Assert.Equal(Profile.BestRun, PlayGamesPlatform.Instance.m_dScores["Score"]);
        Assert.Equal(Profile.BestRun, PlayGamesPlatform.Instance.m_dScores[pSettings.GetLongestDistanceId()]);
        Assert.Equal(Profile.TotalRun, PlayGamesPlatform.Instance.m_dScores[pSettings.GetLongestTotalDistanceId()]);
        // Sign-in is refused again, the same state StartBridge sets.
        PlayGamesPlatform.Instance.AcceptSignIn(null, null);
    }
}
