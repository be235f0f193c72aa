/*
 * Forwards game-center calls to a single registered backend. GetInstance returns whatever
 * RegisterGCSystem last set. Registering again replaces the instance, and registering null clears
 * it.
 */
using System;

namespace Solmevio.Social.GameCenter
{
    /// <summary>
    /// Facade over the game-center backend registered by the platform bridge; reached through
    /// RenrenorDirect.GameCenter, which stays null until a backend registers.
    /// </summary>
    public class RenrenorSocialGameCenter
    {
        private static RenrenorSocialGameCenter m_pInstance;
        private readonly IRenrenorSocialGameCenter m_pSystem;

        /// <summary>
        /// Only RegisterGCSystem constructs this, and only with a non-null backend, so m_pSystem is
        /// never null in a live instance.
        /// </summary>
        private RenrenorSocialGameCenter(IRenrenorSocialGameCenter pSystem)
        {
            m_pSystem = pSystem;
        }

        /// <summary>
        /// Null before any registration or after null was registered, so callers must check it.
        /// </summary>
        public static RenrenorSocialGameCenter GetInstance()
        {
            return m_pInstance;
        }

        public static void RegisterGCSystem(IRenrenorSocialGameCenter pSystem)
        {
            // A new facade is made on each registration, so a reference held from an earlier
            // GetInstance keeps the old backend.
            m_pInstance = pSystem == null ? null : new RenrenorSocialGameCenter(pSystem);
        }

        public bool IsAuthenticated()
        {
            return m_pSystem.IsAuthenticated();
        }

        public void LogIn(Action<string> pOnResponse)
        {
            m_pSystem.LogIn(pOnResponse);
        }

        public void LogOut(Action<string> pOnResponse)
        {
            m_pSystem.LogOut(pOnResponse);
        }

        public string GetPlayerName()
        {
            return m_pSystem.GetPlayerName();
        }

        /// <summary>
        /// The int score widens to the backend's long without loss.
        /// </summary>
        public void PushScore(string sLeaderboardId, int iScore)
        {
            m_pSystem.PushScore(sLeaderboardId, iScore);
        }

        public void ShowAchievements()
        {
            m_pSystem.ShowAchievements();
        }

        public void ShowLeaderboards(string sLeaderboardId)
        {
            m_pSystem.ShowLeaderboards(sLeaderboardId);
        }
    }
}
