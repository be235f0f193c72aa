/*
 * Holds one achievement in Unity's IAchievement shape, as a game-center backend reported it.
 * Progress goes back through that same backend.
 */
using System;
using UnityEngine.SocialPlatforms;

namespace Solmevio.Social.GameCenter
{
    /// <summary>
    /// An achievement as a backend reports it; its progress is reported back through that backend.
    /// </summary>
    public class RenrenorAchievementData : IAchievement
    {
        private readonly IRenrenorSocialGameCenter m_pOwner;
        private readonly bool m_bRevealed;
        private readonly DateTime m_pLastReported;

        /// <summary>
        /// fCompletion is on a 0..100 scale, because ReportProgress divides it by 100 for the
        /// backend's 0..1 range.
        /// </summary>
        public RenrenorAchievementData(IRenrenorSocialGameCenter pOwner, bool bUnlocked, bool bRevealed, string sId, DateTime pLastReported, double fCompletion)
        {
            m_pOwner = pOwner;
            completed = bUnlocked;
            m_bRevealed = bRevealed;
            id = sId;
            m_pLastReported = pLastReported;
            percentCompleted = fCompletion;
        }

        public string id { get; set; }
        public double percentCompleted { get; set; }
        public bool completed { get; private set; }
        /// <summary>
        /// Hidden is simply the inverse of the revealed flag given at construction.
        /// </summary>
        public bool hidden { get { return !m_bRevealed; } }
        public DateTime lastReportedDate { get { return m_pLastReported; } }

        public void ReportProgress(Action<bool> pCallback)
        {
            // For example, percentCompleted 50 reaches the backend as 0.5f; pCallback gets the
            // backend's answer.
            m_pOwner.PushAchievement(id, (float)(percentCompleted / 100.0), pCallback);
        }
    }
}
