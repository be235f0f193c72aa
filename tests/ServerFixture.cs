using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using GameServer;
using UnityEngine;

/// <summary>Engine reset, a fresh data folder and the server stand-in on a free loopback port.</summary>
public abstract class ServerFixture : IDisposable
{
    protected readonly LocalGameServer m_pServer;

    /// <summary>The server's settings folder: a copy of the build's, with the language table beside it, that a test may change.</summary>
    protected readonly string m_sServerFiles;

    protected ServerFixture()
    {
        EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(EngineHost.PersistentDataPath);
        EngineHost.Reset();
        m_sServerFiles = Path.Combine(EngineHost.PersistentDataPath + "-server", "GameSettings");
        Directory.CreateDirectory(m_sServerFiles);
        foreach (string sFile in Directory.GetFiles(Path.Combine(EngineHost.ResourcesPath, "GameSettings")))
        {
            File.Copy(sFile, Path.Combine(m_sServerFiles, Path.GetFileName(sFile)));
        }
        File.Copy(Path.Combine(EngineHost.ResourcesPath, "Lokakit.txt"), Path.Combine(m_sServerFiles, "..", "Lokakit.txt"));
        m_pServer = new LocalGameServer(m_sServerFiles, 0);
    }

    /// <summary>Steps frames as long as the real time they take, so loopback replies and timeouts meet; answers the condition.</summary>
    protected static bool RunUntil(Func<bool> dCondition, double fRealSeconds = 10)
    {
        Stopwatch pWatch = Stopwatch.StartNew();
        double fLast = 0;
        while (!dCondition() && pWatch.Elapsed.TotalSeconds < fRealSeconds)
        {
            Thread.Sleep(5);
            double fNow = pWatch.Elapsed.TotalSeconds;
            EngineHost.Step((float)(fNow - fLast));
            fLast = fNow;
        }
        return dCondition();
    }

    protected static GameWebService ConnectedService(string sServerListUrl, GameObject pRoot = null)
    {
        GameWebService pService = (pRoot ?? new GameObject("WebService")).AddComponent<GameWebService>();
        bool bDone = false;
        pService.TryConnect(sServerListUrl, "", 5, () => bDone = true, s => bDone = true);
        RunUntil(() => bDone);
        return pService;
    }

    public void Dispose()
    {
        m_pServer.Mute = false;
        m_pServer.Dispose();
        EngineHost.Reset();
    }
}
