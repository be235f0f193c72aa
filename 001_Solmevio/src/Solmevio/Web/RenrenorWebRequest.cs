using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Solmevio.Utils.Extensions;
using Solmevio.Utils;
using Solmevio.JSON;
namespace Solmevio.Web
{
  ///-----------------------------------------------------------
  /// -------------  RenrenorWebRequest  -------------
  ///  RenrenorWebRequest is web request class for Solmevio's web servers
  ///-----------------------------------------------------------
  public class RenrenorWebRequest
	{
		private string m_sId;
		private Dictionary<string,string> m_pFormData = new Dictionary<string, string>();
		protected Dictionary<string,string> m_Headers = new Dictionary<string, string>();
		public RenrenorWebRequestResponse m_RequestResponse;
		protected RenrenorWebRequestData m_RequestData;

		protected WWWForm m_pForm;
		private WWW m_pWWW;
		protected string m_sRequestRaw;

		protected RenrenorWebRequestCallback[] m_pCallbacks;

		private int m_iRetryCount;
		
		private float m_fTime;

		protected bool m_bShowingLoading;

		protected bool m_bExpired;

		protected IEnumerator m_pRequestRoutine;


		#region constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="Solmevio.Web.RenrenorWebRequest"/> class.
		/// </summary>
		/// <param name="pRequestData">P request data.</param>
		/// <param name="pCallbacks">P callbacks.</param>
		public RenrenorWebRequest(RenrenorWebRequestData pRequestData, RenrenorWebRequestCallback[] pCallbacks) {
			
			m_RequestData = pRequestData;
			m_pCallbacks = pCallbacks;
			m_pForm = new WWWForm();
			m_sRequestRaw = string.Empty;
			// Constructor parameters are added here, so their values start the raw string.
			// Parameters added later are appended after them.
			AddParameters(pRequestData.lParams);
			m_iRetryCount = 0;
			// Start time used by MayShowLoading.
			m_fTime = UnityEngine.Time.time;
			m_bExpired = false;
		}
		
		#endregion

		#region properties & getters

		/// <summary>
		/// Gets or sets the www.
		/// </summary>
		/// <value>The www.</value>
		public WWW WWW {
			get {
				return m_pWWW;
			}
			set {
				m_pWWW = value;
			}
		}

		/// <summary>
		/// Gets the form data.
		/// </summary>
		/// <value>The form data.</value>
		public Dictionary<string,string> FormData {
			get {
				return m_pFormData;
			}
		}

		/// <summary>
		/// Gets the form.
		/// </summary>
		/// <value>The form.</value>
		public WWWForm Form {
			get {
				return m_pForm;
			}
		}

		/// <summary>
		/// Gets the request raw.
		/// </summary>
		/// <value>The request raw.</value>
		public string RequestRaw {
			get {
				return m_sRequestRaw;
			}
		}

		/// <summary>
		/// Gets the identifier.
		/// </summary>
		/// <returns>The identifier.</returns>
		public string GetId() {
			return m_sId;
		}

		/// <summary>
		/// Gets the request data.
		/// </summary>
		/// <value>The request data.</value>
		public RenrenorWebRequestData RequestData {
			get {
				return m_RequestData;
			}
		}

		/// <summary>
		/// Gets or sets the request response.
		/// </summary>
		/// <value>The request response.</value>
		public RenrenorWebRequestResponse RequestResponse {
			get {
				return m_RequestResponse;
			}
			set {
				m_RequestResponse = value;
			}
		}


		/// <summary>
		/// Gets the retry count.
		/// </summary>
		/// <value>The retry count.</value>
		public int RetryCount {
			get {
				return m_iRetryCount;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Solmevio.Web.RenrenorWebRequest"/> showing loading.
		/// </summary>
		/// <value><c>true</c> if showing loading; otherwise, <c>false</c>.</value>
		public bool ShowingLoading {
			get {
				return m_bShowingLoading;
			}
			set {
				m_bShowingLoading = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Solmevio.Web.RenrenorWebRequest"/> expired.
		/// </summary>
		/// <value><c>true</c> if expired; otherwise, <c>false</c>.</value>
		public bool Expired {
			get {
				return m_bExpired;
			}
			set {
				m_bExpired = value;
			}
		}

		#endregion

		#region manipulation

		/// <summary>
		/// Adds the header.
		/// </summary>
		/// <param name="sParam">S parameter.</param>
		/// <param name="sValue">S value.</param>
		public void AddHeader(string sParam, string sValue) {
			// A repeated header name overwrites the earlier value.
			m_Headers[sParam] = sValue;
		}
		
		/// <summary>
		/// Adds the parameter.
		/// </summary>
		/// <param name="sParam">S parameter.</param>
		/// <param name="sValue">S value.</param>
		public void AddParameter(string sParam, string sValue) {
			// Dictionary.Add throws on a duplicate key. Default params added after the constructor
			// must not repeat a request parameter.
			m_pFormData.Add(sParam, sValue);
			// The raw string joins only the values, with no keys or separators. For example, a=1
			// and b=23 give "123".
			m_sRequestRaw += sValue;
		}

		/// <summary>
		/// Adds the parameters.
		/// </summary>
		/// <param name="lParameters">L parameters.</param>
		public void AddParameters(Dictionary<string,string> lParameters) {
			
			if( lParameters != null && lParameters.Count > 0) {
				
				foreach( KeyValuePair<string,string> parameter in lParameters ) {
					AddParameter( parameter.Key, parameter.Value );
				}
			}
		}

		/// <summary>
		/// Sets signature of this request
		/// </summary>
		/// <param name="sSig">S sig.</param>
		public void SetSignature(string sSig) {
			m_RequestData.sSignature = sSig;
		}

		/// <summary>
		/// Loads the form.
		/// </summary>
		private void LoadForm() {
			
			foreach(KeyValuePair<string,string> parameter in m_pFormData) {
				Form.AddField( parameter.Key, parameter.Value );
			}
		}

		/// <summary>
		/// Prepares web server request.
		/// </summary>
		public void CreateRequest(RenrenorServerConfig pServer) {
			
			Log( "CreateRequest: " + pServer.GetUrl(m_RequestData.sAct), 1 );
			
			// generate ticks as the request ID
			m_sId = DateTime.UtcNow.Ticks.ToString();
			
			// Created is added to the existing flags, not set in their place.
			m_RequestResponse.ResultCode = m_RequestResponse.ResultCode.Add(RenrenorWebRequestResponseCode.Created);
			m_RequestResponse.sAct = m_RequestData.sAct;
			m_RequestResponse.fTime = UnityEngine.Time.time;

			// The form is filled from the form data here, so only parameters added before this
			// call are sent.
			LoadForm();
			
			// An empty form gives a plain URL request. Headers are only passed on the form
			// request.
			if(m_pForm.data.Length == 0) 
			{
				m_pWWW = new WWW( pServer.GetUrl(m_RequestData.sAct)  );
			}
			else
			{
				m_pWWW = new WWW( pServer.GetUrl(m_RequestData.sAct), m_pForm.data, m_Headers);
			}
		}

		/// <summary>
		/// Prepares to retry.
		/// </summary>
		public void PrepareToRetry() {
			m_iRetryCount++;
			// Retry replaces every accumulated flag instead of being added to them.
			m_RequestResponse.ResultCode = RenrenorWebRequestResponseCode.Retry;
		}

		/// <summary>
		/// Determines whether this instance can auto retry.
		/// </summary>
		/// <returns><c>true</c> if this instance can auto retry; otherwise, <c>false</c>.</returns>
		public bool CanAutoRetry() {
			
			// RetryCount counts earlier retries. For example, iMaxAttempt 3 allows retries at
			// counts 0, 1 and 2. A fatal error never retries.
			if( m_RequestData.bAutoRetry && 
			   RetryCount < m_RequestData.iMaxAttempt && 
			   !m_RequestResponse.IsFatalError() )
			{
				return true;
			}
		    return false;
		}
		
		/// <summary>
		/// Sets the response.
		/// </summary>
		/// <param name="pResponse">P response.</param>
		public void SetResponse(RenrenorWebRequestResponse pResponse) {
			// Result flags are combined, so Created set in CreateRequest is kept.
			m_RequestResponse.ResultCode = m_RequestResponse.ResultCode.Add(pResponse.ResultCode);
			m_RequestResponse.sResponse = pResponse.sResponse;
		}

		/// <summary>
		/// Execute callbacks
		/// </summary>
		public void Callback() {
			
			if( m_pCallbacks != null ) {
				foreach(RenrenorWebRequestCallback callback in m_pCallbacks) {
					if( callback != null ) {
						callback(RequestData, m_RequestResponse);
					}
				}
			}
		}
		
		/// <summary>
		/// Mays the show loading.
		/// </summary>
		/// <returns><c>true</c>, if show loading was mayed, <c>false</c> otherwise.</returns>
		/// <param name="fTolerance">F tolerance.</param>
		public bool MayShowLoading(float fTolerance = 0.2f) {
			// Time.time is game time at frame start, measured from construction. The default
			// tolerance is 0.2 s.
			float fElapsedTime = UnityEngine.Time.time - m_fTime;
			
			UnityEngine.Debug.Log("fElapsedTime :" + fElapsedTime);
			if(fElapsedTime > fTolerance)
			{
				return true;
			}
			return false;
			
		}



		#endregion

		/// <summary>
		/// Sets the request routine.
		/// </summary>
		/// <param name="pRequestRoutine">P request routine.</param>
		public void SetRequestRoutine(IEnumerator pRequestRoutine)
		{
			m_pRequestRoutine = pRequestRoutine;
		}

		/// <summary>
		/// Gets the request routine.
		/// </summary>
		/// <returns>The request routine.</returns>
		public IEnumerator GetRequestRoutine()
		{
			return m_pRequestRoutine;
		}

		#region static methods for json and debug etc

		/// <summary>
		/// Convert this request to json
		/// </summary>
		/// <returns>The json.</returns>
		public string ToJson() {
			
			Hashtable headerObject = new Hashtable();
			
			Hashtable requestHashtable = new Hashtable();
			requestHashtable.Add("act", m_RequestData.sAct);
			requestHashtable.Add("sig", m_RequestData.sSignature);
			requestHashtable.Add("raw", m_sRequestRaw);
			if(m_RequestData.lParams != null){
				requestHashtable.Add("params", m_RequestData.lParams.ToHashtable());
			}
			headerObject.Add("request", requestHashtable);

			// The response block is written only for completed requests, so FromJson may find no
			// "response".
			if(m_RequestResponse.Completed()) {
				Hashtable responseHashtable = new Hashtable();
				responseHashtable.Add("response", m_RequestResponse.sResponse);
				responseHashtable.Add("resultcode", m_RequestResponse.ResultCode.ToString());
				headerObject.Add("response", responseHashtable);
			}
			return MiniJSON.JsonEncode(headerObject);
		}
		
		/// <summary>
		/// From the specified jsonString.
		/// </summary>
		/// <param name="sJson">Json string.</param>
		public void FromJson(string sJson) {
			
			JsonObjectHelper helper = new JsonObjectHelper(sJson);
			if( helper.IsInitialized() ) {
				
				Hashtable requestTable = helper.GetHastable("request");
				Hashtable responseTable = helper.GetHastable("response");
				
				if( requestTable != null ) {
					
					JsonObjectHelper requestHelper = new JsonObjectHelper(requestTable);
					
					m_RequestData.sSignature = requestHelper.GetString("sig");
					m_RequestData.sAct = requestHelper.GetString("act");
					
					m_sRequestRaw = requestHelper.GetString("raw");

					if(requestHelper.GetHastable("params") != null){
						Dictionary<string,string> dicParams = RenrenorGeneralUtility.HashtabletoDictionary<string ,string >(requestHelper.GetHastable("params"));

						m_RequestData.lParams = new Dictionary<string, string>();
						foreach(KeyValuePair<string, string> pair in dicParams){
							m_RequestData.lParams.Add(pair.Key.ToString(), pair.Value.ToString());
						}
					}
				}
				
				if( responseTable != null ) {
					
					JsonObjectHelper responseHelper = new JsonObjectHelper(responseTable);
					
					// Enum.Parse throws if "resultcode" is missing or names no member. A flags
					// value written by ToString as "A, B" parses back.
					m_RequestResponse.ResultCode = (RenrenorWebRequestResponseCode)Enum.Parse(typeof(RenrenorWebRequestResponseCode), responseHelper.GetString("resultcode"));
					m_RequestResponse.sResponse = responseHelper.GetString("response");
					
					UnityEngine.Debug.Log("Response Loaded: " + m_RequestResponse.sResponse);
				}
			}
		}
		
		/// <summary>
		/// Loads request from file.
		/// </summary>
		/// <param name="sFileName">S file name.</param>
		public void LoadRequestFromFile(string sFileName) {
			string sJson = FileUtility.LoadFile(sFileName);
			FromJson(sJson);
		}

		/// <summary>
		/// Creates the failure request.
		/// </summary>
		/// <returns>The failure request.</returns>
		/// <param name="pRequestData">P request data.</param>
		/// <param name="pCallbacks">P callbacks.</param>
		public static RenrenorWebRequest CreateFailureRequest( RenrenorWebRequestData pRequestData, params RenrenorWebRequestCallback[] pCallbacks ) {
			
			RenrenorWebRequest request = new RenrenorWebRequest(pRequestData,pCallbacks);
			// Read, change and reassign, so the added NotPassed flag is kept on the request.
			RenrenorWebRequestResponse response = request.RequestResponse;
			response.ResultCode = response.ResultCode.Add(RenrenorWebRequestResponseCode.NotPassed);
			request.RequestResponse = response;
			
			return request;
		}
		
		/// <summary>
		/// Dumps the request.
		/// </summary>
		public void Dump() {
			
			string sJson = ToJson();
			
			// save request
			string sFilename = "Request." + m_RequestData.sAct + "." + m_sId + ".json";
			FileUtility.SaveFile(sFilename, sJson);
			
			// append request list
			string sRequestListFileName = "requestlist.json";
			string sJsonRequestList = FileUtility.LoadFile(sRequestListFileName);
			
			// create request list file for the first time
			Hashtable list = new Hashtable();
			
			// A missing list file starts a new list holding only this file name.
			if(sJsonRequestList == null) {
				
				ArrayList arrayFilenames = new ArrayList();
				arrayFilenames.Add(sFilename);
				list.Add("list", arrayFilenames);
			}
			
			// append existing list file
			else {
				
				JsonObjectHelper helper = new JsonObjectHelper(sJsonRequestList);
				// If the existing list cannot be parsed, the saved file gets an object without
				// "list", and earlier entries are dropped.
				if( helper.IsInitialized() ) {
					
					ArrayList array = helper.ToArray("list");
					array.Add(sFilename);
					
					list.Add("list", array);
				}
			}
			
			FileUtility.SaveFile(sRequestListFileName, MiniJSON.JsonEncode(list));
		}

		#endregion
		

		#region LOGGER

		/// <summary>
		/// Log the specified msg.
		/// </summary>
		/// <param name="msg">Message.</param>
		/// <param name="level">Level.</param>
		public void Log( string msg, int level = 1 ) {
		}
		
		#endregion
	}
}
