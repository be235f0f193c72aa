/*
 * Selects a game server from a server list, tests it, and checks all traffic around that choice,
 * on top of RenrenorWebServiceBase. TryConnect runs _TryConnect, which clears the known servers
 * and then runs a timeout coroutine and _SelectAndTestServer side by side. It waits on the shared
 * m_bTryingConnect flag, which whichever path ends first clears, and then reports the outcome from
 * IsReady. Response text is decompressed and screened in ParseResponse, then
 * OnRequestResponseReceived removes the Passed code when the body reports passed 0 or carries a
 * bad or missing signature. The player segment is kept in PlayerPrefs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Solmevio.Crypto;
using Solmevio.JSON;
using Solmevio.Utils;
using Solmevio.Utils.Extensions;
using Solmevio.Patterns;
namespace Solmevio.Web
{
	/// <summary>
	/// The debugger shows readiness and the URL of the selected server.
	/// </summary>
	[DebuggerDisplay("Ready = {m_bReady}, Server = {m_pSelectedServer.sServerUrl}")]
    public class RenrenorGameWebServiceBase : RenrenorWebServiceBase
    {
		/// <summary>
		/// PlayerPrefs key that SetSegment writes and GetSegment reads back.
		/// </summary>
		public const string PREFS_SEGMENT_KEY = "PlayerSegment";

		private IEnumerator m_pCheckConnectionRoutine = null;

		/// <summary>
		/// Counts retries of the server-list download and is reset to 0 at the start of each
		/// _TryConnect.
		/// </summary>
		private int m_iSelectServerAttempts = 0;
		/// <summary>
		/// _TryConnect polls this each frame; the timeout, the test callback or an unusable list
		/// clears it.
		/// </summary>
		protected bool m_bTryingConnect = false;
        /// <summary>
        /// "none" means no segment was set this session, so GetSegment falls back to PlayerPrefs.
        /// </summary>
        protected string m_sSegment = "none";
        /// <summary>
        /// With 2, the server list is fetched at most three times per connect.
        /// </summary>
        int m_iMaxRetries = 2;
        /// <summary>
        /// Indexes already picked, so a retry draws a different server until every entry has been
        /// tried.
        /// </summary>
        ArrayList m_lServerIndexTested = new ArrayList();

		/// <summary>
		/// While not ready, these actions fail at once through CreateFailureRequest.
		/// </summary>
		protected List<string> m_lListOfActionsNotAllowedOffline = new List<string>();

		public RenrenorGameWebServiceBase() 
		{
        }

		/// <summary>
		/// Gets the instance.
		/// </summary>
		/// <returns>The instance.</returns>
		public static RenrenorGameWebServiceBase GetInstance()
		{
			// The cast throws InvalidCastException if the shared instance is not of this type.
			return (RenrenorGameWebServiceBase)RenrenorWebServiceBase.GetInstance();
		}

		/// <summary>
		/// Gets the json object result.
		/// </summary>
		/// <returns>The json object result.</returns>
		/// <param name="pResponse">P response.</param>
		public static JsonObjectHelper GetJsonObjectResult(RenrenorWebRequestResponse pResponse)
		{
			JsonObjectHelper rObjReturn = null;

			// validation and parsing into object
			if(pResponse.Passed())
			{
				rObjReturn = new JsonObjectHelper(pResponse.sResponse);
				
				if(rObjReturn.IsInitialized())
				{
					// Narrows the parsed body to its "result" table.
					rObjReturn = new JsonObjectHelper(rObjReturn.GetHastable("result"));
				}
			}
			return rObjReturn;
		}
		public static JsonObjectHelper GetJsonObjectResponse(RenrenorWebRequestResponse pResponse)
		{
			JsonObjectHelper rObjReturn = null;
			
			// validation and parsing into object
			if(pResponse.Passed())
			{
				rObjReturn = new JsonObjectHelper(pResponse.sResponse);
				
				if(rObjReturn.IsInitialized())
				{
					// If parsing fails, the uninitialized helper is still returned, so callers
					// check IsInitialized, as OnRequestResponseReceived does.
					return rObjReturn;
				}
			}
			return rObjReturn;
		}


		/// <summary>
		/// Generates the response signed.
		/// </summary>
		/// <returns>The response signed.</returns>
		/// <param name="sRaw">S raw.</param>
		public string GenerateResponseSigned (string sRaw) 
		{
			
			// Make sure there is no White spaces or formatting issues
			sRaw = sRaw.Replace (" ", string.Empty);
			sRaw = sRaw.Replace ("\\", string.Empty);
			char[] chars = sRaw.ToCharArray();
			// Sorting the characters makes the signature independent of key order in the
			// re-encoded Hashtable, e.g. "ba" and "ab" both sign as "ab".
			Array.Sort (chars);
			sRaw = new string(chars);
			return GenerateSignature(sRaw);
		}

        protected void CheckConnection()
        {
            TestServer(null);
        }

        public void SetSegment(string sValue)
        {
            // Example: "[a b ]" becomes "a,b," and the Substring drops the trailing comma, leaving
            // "a,b"; Max keeps an empty input from giving a negative length.
            sValue = sValue.Replace("]", string.Empty).Replace("[", string.Empty).Replace(" ", ",");
            m_sSegment = sValue.Substring(0, Mathf.Max(sValue.Length - 1, 0));
            PlayerPrefs.SetString(PREFS_SEGMENT_KEY, m_sSegment);
        }

		public string GetSegment(){

			if(m_sSegment == "none"){
				if(PlayerPrefs.HasKey(PREFS_SEGMENT_KEY)){
					return PlayerPrefs.GetString(PREFS_SEGMENT_KEY);
				}
			}
			return m_sSegment;
		}

		void TriggerDummyResponse(RenrenorWebRequestCallback pCallback) {
			if( pCallback != null ) {
				pCallback( new RenrenorWebRequestData(), new RenrenorWebRequestResponse(string.Empty, string.Empty, RenrenorWebRequestResponseCode.Passed) );
			}
		}

		/// <summary>
		/// Gets the download settings URL.
		/// </summary>
		/// <returns>The download settings URL.</returns>
		public string GetDownloadSettingsUrl()
		{
			string sClientId = string.Empty;
			// TryGetValue sets the out value to null when "ci" is absent, which the null check
			// below catches.
			m_pConfig.lDefaultParams.TryGetValue("ci", out sClientId);
			if(sClientId == null)
			{
				throw new ServerNotWellConfiguredException("custom field ci must be passed to WebService Config");
			}
			
			// Gives server URL + "/RequestConfigPath/" + ci + "/" + segment + "/".
			return m_pSelectedServer.GetServerUrl() + "/RequestConfigPath/" + sClientId + "/" + GetSegment() + "/"; 
		}

		protected  override void Awake()
		{
			base.Awake();
			// Supplies the utility that ParseResponse uses to detect and undo compression.
			SetCompressionUtility (new StringCompressionUtility());
		}

		protected override void OnRequestError(RenrenorWebRequest pRequest) {
			// Only a request that will not retry itself, failing while the service counts as
			// ready, triggers a new server test.
			if( !pRequest.CanAutoRetry() && IsReady() ) {
				CheckConnection ();
			}
			base.OnRequestError (pRequest);
		}
		protected override void OnRequestResponseReceived(RenrenorWebRequest pRequest) {

			RenrenorWebRequestResponse rRes = pRequest.RequestResponse;
			WWW pWww = pRequest.WWW;
			
			if( pWww.error == null ) {			

				JsonObjectHelper pObject = GetJsonObjectResponse(rRes);
				if( pObject != null && pObject.IsInitialized() ) {

					// check passed
					int iPassed = pObject.GetInt("passed", -1);
					// A body without "passed" reads as -1 and goes on to the signature check.
					if(iPassed == 0) {
						rRes.ResultCode = rRes.ResultCode.Remove(RenrenorWebRequestResponseCode.Passed);
					}
					else {

						if(pObject.ContainsKey("sig")) {

							string sSignature = pObject.GetString("sig", null);

							Hashtable ht = pObject.ToHashtable();
							// The signature covers every field except itself, so "sig" is removed
							// before re-encoding.
							ht.Remove("sig");
							
							string sJson = MiniJSON.JsonEncode(ht);
							
							// Check signature
							string sSignatureCompare = GenerateResponseSigned (sJson);
							
							if(sSignature != sSignatureCompare){
								
								UnityEngine.Debug.LogWarning("Signed Response is invalid");
								rRes.ResultCode = rRes.ResultCode.Remove(RenrenorWebRequestResponseCode.Passed);
							}
						}
						else if(m_pConfig.bSignedRequestEnabled) {
							UnityEngine.Debug.LogWarning("Signed Response is missing");
							rRes.ResultCode = rRes.ResultCode.Remove(RenrenorWebRequestResponseCode.Passed);
						}
					}
				}
			}
			pRequest.RequestResponse = rRes;
		}
		public override RenrenorWebRequest CallWebServer (RenrenorWebRequestData pData, params RenrenorWebRequestCallback[] pCallbacks)
		{
			// The test action is let through so that a server test can make the service ready.
			if (! IsReady () && pData.sAct != TEST_ACTION ) {
				if(m_lListOfActionsNotAllowedOffline.Contains(pData.sAct)) {
					OnRequestResponseDone(RenrenorWebRequest.CreateFailureRequest(pData, pCallbacks ));
					return null;
				}
				else {

					RenrenorWebRequest rRequest = new RenrenorWebRequest(pData, pCallbacks );
					
					rRequest.AddParameters (m_pConfig.lDefaultParams);
					
					if( m_pConfig.bSignedRequestEnabled ) {
						GenerateSignature(rRequest);
					}
					string sJson = rRequest.ToJson();
					
					return null;
				}
			}
			return base.CallWebServer( pData, pCallbacks );
		}

		/// <summary>
		/// Parses the response.
		/// </summary>
		/// <returns>The response.</returns>
		/// <param name="www">To check for www response</param>
		protected override string ParseResponse(WWW www) {
			string sReturn = string.Empty;
			if (www.error == null) {
				string szText = www.text;
                // Decompression comes before the brace check, since compressed text would not
                // start with "{".
                if( GetCompressionUtility ().IsCompressed(szText)) {
					szText = GetCompressionUtility().UnCompress(szText);
				}
				
				if (szText.StartsWith ("{")) {
					sReturn = szText;
				} else {
					// Bodies that are not a JSON object get an "[ERROR] " prefix.
					sReturn = "[ERROR] " + szText;
				}
			} else {
				sReturn = www.error;
			}
			return sReturn;
		}

		/// <summary>
		/// Counts whole seconds: with fDefaultTimeOut 5 the check first passes when the count
		/// reaches 6, after about six one-second waits, then clears m_bTryingConnect.
		/// </summary>
		IEnumerator HandleConnectTimeout(Action delOnTimeOut = null, float fDefaultTimeOut = 30f){
			
			float fElapsedTime = 0;
			while(true){
				fElapsedTime+= 1;
				yield return new WaitForSecondsRealTime(1f);
				if(fElapsedTime > fDefaultTimeOut){
					m_bTryingConnect = false;
					if(delOnTimeOut != null){
						delOnTimeOut();
					}
					break;
				}
			}
		}

		protected IEnumerator _SelectAndTestServer(string sServerListUrl, string sServerList = "")
		{
			// An empty list string means the list must be downloaded from sServerListUrl.
			if(sServerList == string.Empty){
				WWW www = new WWW (sServerListUrl);
				yield return www;

				//retry in case of fatal error
				if(www.error != null){
					// On a download error it waits 1 s and recurses until m_iMaxRetries is
					// reached, then falls through with the list still empty.
					if(m_iSelectServerAttempts < m_iMaxRetries){
						m_iSelectServerAttempts ++;
						yield return new WaitForSecondsRealTime(1f);
						yield return _SelectAndTestServer(sServerListUrl, sServerList);
						yield break;
					}
				}else{
					sServerList = www.text;
				}
			}

			JsonObjectHelper pServerListJson = new JsonObjectHelper(sServerList);
			// Expects a non-empty JSON array of server URLs.
			if(pServerListJson.IsInitialized() && pServerListJson.ToArray().Count > 0){
				ArrayList list = pServerListJson.ToArray();
				int index = 0;
				//try again to connect
				if(list.Count > 1){
					// Once every index has been tried, the history is cleared so the cycle starts
					// over.
					if(m_lServerIndexTested.Count >= list.Count){
						m_lServerIndexTested.Clear();
					}
					//to retry succesfully the index of server that was tested should not be the same.
					index = UnityEngine.Random.Range(0, list.Count);
					while(m_lServerIndexTested.Contains(index)){
						index = UnityEngine.Random.Range(0, list.Count);
					}
				}
				m_lServerIndexTested.Add(index);

				string server = list[index].ToString();

				RenrenorServerConfig pServerConfig = new RenrenorServerConfig(server, "%SERVER_URL%/%ACTION%", server);

				AddServer(pServerConfig);

				// The callback ends the wait in _TryConnect whatever the result; success is then
				// judged by IsReady.
				TestServer(delegate(RenrenorWebRequestData pRequest, RenrenorWebRequestResponse pResponse)
				{
					m_bTryingConnect = false;
				});

			}else{
				m_bTryingConnect = false;
			}
		}


		/// <summary>
		/// Trys the connect to valid servers and identifies the IReady.
		/// Ex. for retryconnect button
		/// </summary>
		/// <returns> if there is server available, IsReady() will TRUE.</returns>
		/// <param name="dOnSuccess">
		/// Callback action on success.
		/// </param>
		protected IEnumerator _TryConnect(string sServerListUrl, string sServerList = "",  int iTimeOut = 5,
		                                          Action dOnSuccess = null, Action<string> dOnFailure = null){
			m_bTryingConnect = true;
			m_iSelectServerAttempts = 0;
			// clears all servers first.
			this.Servers.Clear();

			// The timeout also clears m_bTryingConnect, so the wait ends on whichever comes first.
			Coroutine pTimeout = StartCoroutine(HandleConnectTimeout(null, iTimeOut));

			// get new servers
			Coroutine pSelect = StartCoroutine(_SelectAndTestServer(sServerListUrl, sServerList));
			while(m_bTryingConnect){
				yield return null;
			}

			// stops what this connect started; requests sent meanwhile go on
			StopCoroutine(pTimeout);
			StopCoroutine(pSelect);
			// The outcome depends on IsReady, not on which path ended the wait.
			if(IsReady())
			{
				if(dOnSuccess != null)
				{
					dOnSuccess();
				}
			}
			else
			{
				if(dOnFailure != null)
				{
					dOnFailure("Failed to select server. Starting in offline mode.");
				}  
			}
		}


		/// <summary>
		/// Tries the connect to server/s.
		/// </summary>
		/// <param name="sServerListUrl">S server list URL.</param>
		/// <param name="iTimeOut">I time out.</param>
		/// <param name="dOnSuccess">D on success.</param>
		/// <param name="dOnFailure">D on failure.</param>
		public void TryConnect( string sServerListUrl, string sServerList = "",int iTimeOut = 5,
		                       System.Action dOnSuccess = null, System.Action<string> dOnFailure = null){
			// Runs as a coroutine; overlapping calls share the same flag, retry counter and server
			// list.
			StartCoroutine(_TryConnect(sServerListUrl, sServerList, iTimeOut, dOnSuccess, dOnFailure));
		}

    }




}
