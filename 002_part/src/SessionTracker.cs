/**
 * @file SessionTracker.cs
 * @brief Tracks the sessionid and timestamp.
 */
using System;
using UnityEngine;
using Solmevio.Patterns;

/**
 * @class SessionTracker
 * @brief Tracks the sessionid and timestamp.
 */
public class SessionTracker : SingletonComponent<SessionTracker>
{
    /// <summary>
    /// Seconds a pause may last and still be treated as the same session.
    /// </summary>
    private const float MaxSupportedTimeToAvoidCounting = 60;

    private float m_fOnPauseEnterTime = 0;
    private float m_fStartSession = 0;

    /// <summary>
    /// Makes the first resume count as a session however short the pause was.
    /// </summary>
    private bool m_bFirstSession = true;

    /**
     * Initialization.
     */
    void Start()
    {
        DontDestroyOnLoad(this);
    }

    /**
     * Called once per paused state.
     */
    private void OnApplicationPause(bool bPaused)
    {
        if (!bPaused) // leaves pause, session incremented
        {
            // Real time keeps running while paused, so the difference is the pause length; e.g.
            // paused at 100 s and resumed at 190 s gives 90 s, over 60, so a new session is
            // counted.
            float fTimeInPause = Mathf.Abs(Time.realtimeSinceStartup - m_fOnPauseEnterTime);
            if (m_bFirstSession || fTimeInPause > MaxSupportedTimeToAvoidCounting)
            {
                m_bFirstSession = false;
                OnIncreaseSession();
            }
        }
        else // enters pause
        {
            m_fOnPauseEnterTime = Time.realtimeSinceStartup;
        }
    }

    private void OnIncreaseSession()
    {
        SessionId++;

        // The day is stored as the ticks of today's midnight; on a new day the daily counter
        // restarts so the first session that day becomes 1.
        if (DayOfSession != DateTime.Today.Ticks)
        {
            DayOfSession = DateTime.Today.Ticks;
            DaySessionId = 0;
        }

        DaySessionId++;

        m_fStartSession = Time.realtimeSinceStartup;
    }

    public static bool IsFirstSessionOfDay()
    {
        // OnIncreaseSession resets the daily counter to 0 on a new day and then increments it, so
        // on a new day the first counted session leaves it at 1.
        return DaySessionId == 0;
    }

    public static bool IsFirstSession()
    {
        return SessionId == 0;
    }

    public static int SessionId
    {
        get { return PlayerPrefs.GetInt("RenrenorSessionTracker.SessionId", 0); }
        set { PlayerPrefs.SetInt("RenrenorSessionTracker.SessionId", value); }
    }

    public static int DaySessionId
    {
        get { return PlayerPrefs.GetInt("RenrenorSessionTracker.DaySessionId", 0); }
        set { PlayerPrefs.SetInt("RenrenorSessionTracker.DaySessionId", value); }
    }

    public static long DayOfSession
    {
        // Stored as a string because PlayerPrefs has no long type.
        get { return long.Parse(PlayerPrefs.GetString("RenrenorSessionTracker.DayOfSession", "0")); }
        set { PlayerPrefs.SetString("RenrenorSessionTracker.DayOfSession", value.ToString()); }
    }

    public static float SessionTime
    {
        // Seconds since the last counted session began, or 0 when no tracker instance exists.
        get { return SessionTracker.Instance ? Time.realtimeSinceStartup - SessionTracker.Instance.m_fStartSession : 0.0f; }
    }

    public static void SetSessionId(int iSessionId)
    {
        SessionId = iSessionId;
    }
}
