// Stand-in for the Google Play Games plugin: a sign-in service, not rebuilt. Nobody is signed in
// until a test calls AcceptSignIn; then the scores and achievement progress reported are kept, and
// the progress reported for a known achievement moves its steps.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        private static PlayGamesPlatform s_pInstance;
        private string m_sAcceptedName;
        private string m_sAcceptedId;
        private bool m_bSignedIn;

        public static bool DebugLogEnabled;

        /// <summary>Scores reported, by board id (the last one reported).</summary>
        public readonly Dictionary<string, long> m_dScores = new Dictionary<string, long>();

        /// <summary>Achievement progress reported, by achievement id (0..100).</summary>
        public readonly Dictionary<string, double> m_dProgress = new Dictionary<string, double>();

        /// <summary>The board last shown, or null.</summary>
        public string m_sShownLeaderboard;
        public bool m_bShownAchievements;

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (s_pInstance == null)
                {
                    s_pInstance = new PlayGamesPlatform();
                }
                return s_pInstance;
            }
        }

        public static PlayGamesPlatform Activate()
        {
            UnityEngine.Social.Active = Instance;
            return Instance;
        }

        /// <summary>Test hook: the next sign-in is accepted as this player (null refuses again).</summary>
        public void AcceptSignIn(string sName, string sId)
        {
            m_sAcceptedName = sName;
            m_sAcceptedId = sId;
        }

        public ILocalUser localUser { get { return this; } }
        public string userName { get { return m_bSignedIn ? m_sAcceptedName : ""; } }
        public string id { get { return m_bSignedIn ? m_sAcceptedId : "0"; } }
        public bool authenticated { get { return m_bSignedIn; } }

        public void Authenticate(Action<bool> callback)
        {
            m_bSignedIn = m_sAcceptedName != null;
            if (callback != null)
            {
                callback(m_bSignedIn);
            }
        }

        public void SignOut()
        {
            m_bSignedIn = false;
        }

        /// <summary>The known achievements with their progress; none while signed out.</summary>
        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            if (callback != null)
            {
                callback(m_bSignedIn ? new List<IAchievement>(m_dAchievements.Values).ToArray() : new IAchievement[0]);
            }
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (m_bSignedIn)
            {
                m_dScores[board] = score;
            }
            if (callback != null)
            {
                callback(m_bSignedIn);
            }
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (m_bSignedIn)
            {
                m_dProgress[achievementID] = progress;
                BasicApi.Achievement pAchievement;
                if (m_dAchievements.TryGetValue(achievementID, out pAchievement))
                {
                    pAchievement.percentCompleted = progress;
                }
            }
            if (callback != null)
            {
                callback(m_bSignedIn);
            }
        }

        public void ShowAchievementsUI()
        {
            m_bShownAchievements = true;
        }

        public void ShowLeaderboardUI()
        {
            m_sShownLeaderboard = "";
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            m_sShownLeaderboard = leaderboardId;
        }

        /// <summary>An achievement with the steps a test has set for it, or null for an unknown id.</summary>
        public BasicApi.Achievement GetAchievement(string achId)
        {
            BasicApi.Achievement pAchievement;
            return m_dAchievements.TryGetValue(achId, out pAchievement) ? pAchievement : null;
        }

        /// <summary>Achievements the platform knows, by id (a test fills it).</summary>
        public readonly Dictionary<string, BasicApi.Achievement> m_dAchievements = new Dictionary<string, BasicApi.Achievement>();
    }
}

namespace GooglePlayGames.BasicApi
{
    /// <summary>An achievement: unlocked, or the steps done of its total (none for a one-step achievement).</summary>
    public class Achievement : IAchievement
    {
        public string Id;
        public bool IsUnlocked;
        public bool IsRevealed;
        public int CurrentSteps;
        public int TotalSteps;

        string IAchievement.id { get { return Id; } set { Id = value; } }
        public bool completed { get { return IsUnlocked; } }
        public bool hidden { get { return !IsRevealed; } }
        public DateTime lastReportedDate { get; private set; }

        /// <summary>0..100: 100 once unlocked, else the steps done over the total. Setting it moves the steps; 100 unlocks.</summary>
        public double percentCompleted
        {
            get { return IsUnlocked ? 100 : TotalSteps > 0 ? 100.0 * CurrentSteps / TotalSteps : 0; }
            set
            {
                IsUnlocked = value >= 100;
                CurrentSteps = IsUnlocked ? TotalSteps : (int)(value * TotalSteps / 100);
                lastReportedDate = DateTime.Now;
            }
        }

        public void ReportProgress(Action<bool> callback)
        {
            PlayGamesPlatform.Instance.ReportProgress(Id, percentCompleted, callback);
        }
    }
}
