/*
 * Adapts Google Play Games, reached through Unity's Social API, to the IRenrenorSocialGameCenter
 * interface. Start activates the platform and registers this component with
 * RenrenorSocialGameCenter. LogIn keeps the caller's callback in a field and authenticates. On
 * success it first loads achievements and only then answers the callback with null; on failure it
 * answers with a message. In both cases the callback is cleared afterwards. Achievements are
 * cached in a list that GetAchievementById searches first and extends with entries built from the
 * platform's own data, while scores, progress and the leaderboard and achievement screens go
 * straight to the platform.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Solmevio.Social.GameCenter;

public class RenrenorGooglePlayGames : MonoBehaviour, IRenrenorSocialGameCenter
{
    /// <summary>
    /// Pending login callback: set by LogIn, called and cleared by OnLoginResponse or
    /// OnLoadAchievements. A second LogIn before the answer replaces it.
    /// </summary>
    private Action<string> m_pOnLoginResponse                    = null;
    private List<IAchievement> m_pAchievementList                = new List<IAchievement>();

    public void Start()
    {
		// Activate makes Play Games the platform behind Social.Active, which the other methods
		// use, so Start has to run before them.
		GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = false;
		GooglePlayGames.PlayGamesPlatform.Activate();
        RenrenorSocialGameCenter.RegisterGCSystem(this);
	}

	public string GetPlayerName()
	{
		return Social.Active.localUser.userName;
	}

    public string GetPlayerIdentifier()
    {
        return Social.Active.localUser.id;
    }

    public void LogIn(Action<string> pOnResponse)
    {
        m_pOnLoginResponse = pOnResponse;
        Social.Active.localUser.Authenticate(this.OnLoginResponse);
        
    }

    private void LoadAchievements()
    {
        Social.Active.LoadAchievements(this.OnLoadAchievements);
    }

    private void OnLoginResponse(bool bSuccess)
    {
        // On success the answer waits for the achievement load, so the caller hears of the login
        // only once the list is filled.
        if (bSuccess)
        {
            LoadAchievements();
            return;
        }

        if (m_pOnLoginResponse != null)
        {
            m_pOnLoginResponse("Service is unavailable.");
        }

        m_pOnLoginResponse = null;
    }

    private void OnLoadAchievements(IAchievement[] pAchievementList)
    {
        // A null array keeps the previous list; otherwise the list is replaced, not merged.
        if (pAchievementList != null)
        {
            this.m_pAchievementList = new List<IAchievement>();
            this.m_pAchievementList.AddRange(pAchievementList);
        } 

        if (m_pOnLoginResponse != null)
        {
            // Null tells the caller the login succeeded; a failure passes a message instead.
            m_pOnLoginResponse(null);
        }

        m_pOnLoginResponse = null;
    }

    public void LogOut(Action<string> pOnResponse)
    {
        GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
        if (pOnResponse != null)
        {
            // Read right after SignOut: an empty string means the user is no longer authenticated,
            // and a message is passed otherwise.
            if (!Social.localUser.authenticated)
            {
                pOnResponse(string.Empty);
            }
            else
            {
                pOnResponse("Something went wrong! Could not logout!");
            }           
        }
    }

    public bool IsAuthenticated()
    {
        return Social.Active.localUser.authenticated;
    }

	public string GetServiceName()
	{
		return "GooglePlay";
	}

    public void PushScore(string sLeaderboardId, long iScore)
	{
        // No callback is given, so the result of the report is not seen here.
        Social.Active.ReportScore(iScore, sLeaderboardId, null);
    }

    public void ShowLeaderboards(string sLeaderboardId)
    {
        GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI(sLeaderboardId);
    }

    public void PushAchievement(string sAchievementIdentifier, float fPercent, Action<bool> pOnDone = null)
    {
        // Progress comes in as a fraction and leaves as a percentage, e.g. 0.25 becomes 25.0.
        double fCompletePercent = Convert.ToDouble(fPercent * 100);
        Social.Active.ReportProgress(sAchievementIdentifier, fCompletePercent, pOnDone);
    }

    public void ShowAchievements()
    {
        Social.Active.ShowAchievementsUI();
    }

#region ACHIEVEMENTS_SPECIFIC
    public IAchievement[] GetAchievementList()
    {
        return m_pAchievementList.ToArray();
    }

    public IAchievement GetAchievementById(string sId)
    {
        // Cached entries are matched first, by exact id.
        if (m_pAchievementList != null)
        {
            foreach (IAchievement pAchievement in m_pAchievementList)
            {
                if (sId == pAchievement.id)
                {
                    return pAchievement;
                }
            }
        }

        // Fallback to the platform's data; the entry built from it joins the cache, so the next
        // lookup finds it in the list.
        GooglePlayGames.BasicApi.Achievement pData = GooglePlayGames.PlayGamesPlatform.Instance.GetAchievement(sId);

        if (pData != null)
        {
            try
            {
                // An unlocked achievement is complete; else the steps done as a percentage, for
                // example current 4 of total 10 gives 40, and 0 while no step is done.
                double fCompletion = 100;
                if (!pData.IsUnlocked)
                {
                    fCompletion = pData.TotalSteps > 0 ? 100.0 * pData.CurrentSteps / pData.TotalSteps : 0;
                }

                RenrenorAchievementData pAchievement = new RenrenorAchievementData(this, pData.IsUnlocked, pData.IsRevealed, 
                                                                         pData.Id, System.DateTime.Now, fCompletion);
                m_pAchievementList.Add(pAchievement);
                return pAchievement;
            }
            catch(Exception pError)
            {
                // A failure while building the entry is logged, and null is returned.
                Debug.LogError("[RenrenorGPG] error creating achievent: " + pError.Message);
            }
        }
        else
        {
            Debug.LogError("[RenrenorGPG] has no achievement id["+sId+"]");
        }

        return null;
    }

    public bool IsAchievementDataLoaded()
    {
        // Returns true whether or not any achievements were loaded.
        return true;
    }
#endregion // ACHIEVEMENTS_SPECIFIC
}
