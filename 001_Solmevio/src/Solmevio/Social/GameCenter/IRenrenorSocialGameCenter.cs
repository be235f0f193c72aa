using System;
using UnityEngine.SocialPlatforms;

namespace Solmevio.Social.GameCenter
{
    /// <summary>
    /// One platform's game-center backend. Callbacks take null or an empty string on success and an
    /// error text otherwise.
    /// </summary>
    public interface IRenrenorSocialGameCenter
    {
        string GetPlayerName();
        string GetPlayerIdentifier();
        void LogIn(Action<string> pOnResponse);
        void LogOut(Action<string> pOnResponse);
        bool IsAuthenticated();
        string GetServiceName();
        void PushScore(string sLeaderboardId, long iScore);
        void ShowLeaderboards(string sLeaderboardId);
        /// <summary>fPercent is 0..1; pOnDone, if given, gets the platform's answer (false when it refused).</summary>
        void PushAchievement(string sAchievementIdentifier, float fPercent, Action<bool> pOnDone = null);
        void ShowAchievements();
        IAchievement[] GetAchievementList();
        IAchievement GetAchievementById(string sId);
        bool IsAchievementDataLoaded();
    }
}
