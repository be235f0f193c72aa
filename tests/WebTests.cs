using System.Collections.Generic;
using Solmevio.JSON;
using Solmevio.Web;
using UnityEngine;
using Xunit;

public class WebTests : ServerFixture
{
    [Fact]
    public void SignedCallReachesServerAndCallbackGetsResult_TamperedReplyFails()
    {
        GameWebService pService = ConnectedService(m_pServer.ServerListUrl);
        Assert.True(pService.IsReady());

        RenrenorWebRequestResponse? pResult = null;
        pService.CallProcessAddLeaderboardScore(42, (pRequest, pResponse) => pResult = pResponse);
        Assert.True(RunUntil(() => pResult.HasValue));
        Assert.True(pResult.Value.Passed());
        // A default of -1 tells a missing "best" apart from the sent score.
        Assert.Equal(42, RenrenorGameWebServiceBase.GetJsonObjectResult(pResult.Value).GetInt("best", -1));
        Assert.Contains("ProcessAddLeaderboardScore", m_pServer.Actions);

        // Replies altered after signing must make the response fail.
        m_pServer.TamperReplies = true;
        pResult = null;
        pService.CallProcessAddLeaderboardScore(7, (pRequest, pResponse) => pResult = pResponse);
        Assert.True(RunUntil(() => pResult.HasValue));
        Assert.False(pResult.Value.Passed());
    }

    [Fact]
    public void OfflineNotAllowedActionGetsFailureCallback()
    {
        GameWebService pService = new GameObject("WebService").AddComponent<GameWebService>();
        Assert.False(pService.IsReady());

        RenrenorWebRequestResponse? pResult = null;
        pService.CallRequestPlayerNotifications((pRequest, pResponse) => pResult = pResponse);
        // No pumping is needed: a not-allowed action fails its callback at once, in the same call,
        // while the service is offline.
        Assert.True(pResult.HasValue);
        Assert.False(pResult.Value.Passed());
        // The failed call must never reach the server.
        Assert.Empty(m_pServer.Actions);
    }

    [Fact]
    public void TryConnectPicksAndTestsServer_NoAnswerInTimeFails()
    {
        GameWebService pService = new GameObject("WebService").AddComponent<GameWebService>();
        bool? bConnected = null;
        pService.TryConnect(m_pServer.ServerListUrl, "", 5, () => bConnected = true, s => bConnected = false);
        Assert.True(RunUntil(() => pService.IsReady()));
        // A request sent in the frame the service became ready outlives the end of the connect.
        RenrenorWebRequestResponse? pResult = null;
        pService.CallProcessAddLeaderboardScore(1, (pRequest, pResponse) => pResult = pResponse);
        // Waits for both, as the connect's end and the request's reply may come in either order.
        Assert.True(RunUntil(() => bConnected.HasValue && pResult.HasValue));
        Assert.True(bConnected.Value);
        Assert.True(pResult.Value.Passed());
        // Connecting sends a "#test" action to the chosen server.
        Assert.Contains("#test", m_pServer.Actions);

        // A reconnect: the new server is not ready before it has answered its test.
        m_pServer.Mute = true;
        bConnected = null;
        // The muted server never answers its test, so this connect must end in the failure
        // callback.
        pService.TryConnect(m_pServer.ServerListUrl, "[\"" + m_pServer.BaseUrl + "\"]", 2, () => bConnected = true, s => bConnected = false);
        // Readiness drops as soon as a reconnect starts, before any answer.
        Assert.False(pService.IsReady());
        Assert.True(RunUntil(() => bConnected.HasValue));
        Assert.False(bConnected.Value);
        Assert.False(pService.IsReady());
    }

    [Fact]
    public void SegmentTakenFromTheServerListForm_EmptyListGivesNoSegment()
    {
        GameWebService pService = new GameObject("WebService").AddComponent<GameWebService>();
        // Brackets are stripped and the space-separated names are joined with commas; the trailing
        // space adds no empty entry.
        pService.SetSegment("[Ads Vip ]");
        Assert.Equal("Ads,Vip", pService.GetSegment());
        pService.SetSegment("[]");
        Assert.Equal("", pService.GetSegment());
    }

    [Fact]
    public void RequestSavedToJsonLoadsBack()
    {
        RenrenorWebRequestData pData = new RenrenorWebRequestData();
        pData.sAct = "ProcessCollectReward";
        pData.lParams["reward_id"] = "5";
        RenrenorWebRequest pRequest = new RenrenorWebRequest(pData, null);
        pRequest.SetSignature("abc");
        pRequest.RequestResponse = new RenrenorWebRequestResponse("{\"passed\":1}", pData.sAct, RenrenorWebRequestResponseCode.Created | RenrenorWebRequestResponseCode.Passed);

        // A fresh, empty request, so every checked field must come from the JSON.
        RenrenorWebRequest pLoaded = new RenrenorWebRequest(new RenrenorWebRequestData(), null);
        pLoaded.FromJson(pRequest.ToJson());

        Assert.Equal("ProcessCollectReward", pLoaded.RequestData.sAct);
        Assert.Equal("abc", pLoaded.RequestData.sSignature);
        Assert.Equal("5", pLoaded.RequestData.lParams["reward_id"]);
        Assert.Equal(pRequest.RequestRaw, pLoaded.RequestRaw);
        Assert.Equal("{\"passed\":1}", pLoaded.RequestResponse.sResponse);
        Assert.Equal(pRequest.RequestResponse.ResultCode, pLoaded.RequestResponse.ResultCode);
    }
}
