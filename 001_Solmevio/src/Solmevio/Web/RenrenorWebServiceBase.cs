using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Solmevio.Patterns;
using Solmevio.Utils;
using Solmevio.Utils.Extensions;

namespace Solmevio.Web
{
	/// <summary>
	/// Client of the game servers: keeps the server list and the selected server, tests it,
	/// signs and sends requests, reads the responses, retries what may pass when sent again and
	/// calls the request's callbacks.
	/// </summary>
	public class RenrenorWebServiceBase : SingletonComponent<RenrenorWebServiceBase>
	{
		public const string TEST_ACTION = "#test";
		public const string SIGNATURE_HEADER = "sig";

		[SerializeField]
		protected RenrenorWebServiceConfig m_pConfig = new RenrenorWebServiceConfig();

		protected RenrenorServerConfig m_pSelectedServer;
		protected bool m_bReady = false;
		protected float m_fRetryDelay = 1f;

		private readonly List<RenrenorServerConfig> m_lServers = new List<RenrenorServerConfig>();
		private StringCompressionUtility m_pCompressionUtility;

		protected override void Awake()
		{
			base.Awake();
		}

		public List<RenrenorServerConfig> Servers
		{
			get { return m_lServers; }
		}

		/// <summary>
		/// True once a server of the present list has passed its test.
		/// </summary>
		public bool IsReady()
		{
			return m_bReady && m_lServers.Contains(m_pSelectedServer);
		}

		public void AddServer(RenrenorServerConfig pServer)
		{
			m_lServers.Add(pServer);
		}

		public void SetCompressionUtility(StringCompressionUtility pUtility)
		{
			m_pCompressionUtility = pUtility;
		}

		public StringCompressionUtility GetCompressionUtility()
		{
			return m_pCompressionUtility;
		}

		/// <summary>
		/// Sends the test action to the selected server (or the last one added) and selects it when
		/// it answers; IsReady tells the result.
		/// </summary>
		public void TestServer(RenrenorWebRequestCallback dCallback)
		{
			RenrenorServerConfig pServer = m_lServers.Contains(m_pSelectedServer) ? m_pSelectedServer
				: (m_lServers.Count > 0 ? m_lServers[m_lServers.Count - 1] : null);
			RenrenorWebRequestData pData = new RenrenorWebRequestData();
			pData.sAct = TEST_ACTION;
			if (pServer == null)
			{
				m_bReady = false;
				OnRequestResponseDone(RenrenorWebRequest.CreateFailureRequest(pData, dCallback));
				return;
			}
			// A new server is not ready until it has answered; a check of the selected one keeps its state meanwhile.
			m_bReady = m_bReady && pServer == m_pSelectedServer;
			m_pSelectedServer = pServer;
			CallWebServer(pData, delegate(RenrenorWebRequestData pRequest, RenrenorWebRequestResponse pResponse)
			{
				m_bReady = pResponse.Passed();
				if (dCallback != null)
				{
					dCallback(pRequest, pResponse);
				}
			});
		}

		/// <summary>
		/// Signature of a text: MD5 (hex) of the text followed by the configured key.
		/// </summary>
		public string GenerateSignature(string sText)
		{
			byte[] vHash = MD5.HashData(Encoding.UTF8.GetBytes(sText + m_pConfig.sSignatureKey));
			return Convert.ToHexString(vHash).ToLowerInvariant();
		}

		/// <summary>
		/// Signs the request over its parameter values, in the order they were added, and sends the
		/// signature with it.
		/// </summary>
		public void GenerateSignature(RenrenorWebRequest pRequest)
		{
			string sSignature = GenerateSignature(pRequest.RequestRaw);
			pRequest.SetSignature(sSignature);
			pRequest.AddHeader(SIGNATURE_HEADER, sSignature);
		}

		/// <summary>
		/// Sends the request to the selected server; the callbacks get the response.
		/// </summary>
		public virtual RenrenorWebRequest CallWebServer(RenrenorWebRequestData pData, params RenrenorWebRequestCallback[] pCallbacks)
		{
			if (m_pSelectedServer == null)
			{
				OnRequestResponseDone(RenrenorWebRequest.CreateFailureRequest(pData, pCallbacks));
				return null;
			}
			RenrenorWebRequest pRequest = new RenrenorWebRequest(pData, pCallbacks);
			pRequest.AddParameters(m_pConfig.lDefaultParams);
			if (m_pConfig.bSignedRequestEnabled)
			{
				GenerateSignature(pRequest);
			}
			IEnumerator pRoutine = _SendRequest(pRequest, m_pSelectedServer);
			pRequest.SetRequestRoutine(pRoutine);
			StartCoroutine(pRoutine);
			return pRequest;
		}

		protected IEnumerator _SendRequest(RenrenorWebRequest pRequest, RenrenorServerConfig pServer)
		{
			while (true)
			{
				pRequest.CreateRequest(pServer);
				yield return pRequest.WWW;

				string sText = ParseResponse(pRequest.WWW);
				RenrenorWebRequestResponseCode eCode = RenrenorWebRequestResponseCode.Passed;
				if (pRequest.WWW.error != null)
				{
					eCode = RenrenorWebRequestResponseCode.NotPassed | RenrenorWebRequestResponseCode.Retry;
				}
				else if (!sText.StartsWith("{"))
				{
					eCode = RenrenorWebRequestResponseCode.NotPassed;
				}
				pRequest.SetResponse(new RenrenorWebRequestResponse(sText, pRequest.RequestData.sAct, eCode));
				OnRequestResponseReceived(pRequest);

				if (pRequest.RequestResponse.Passed())
				{
					break;
				}
				RenrenorWebRequestResponse pResponse = pRequest.RequestResponse;
				pResponse.ResultCode = pResponse.ResultCode.Add(RenrenorWebRequestResponseCode.NotPassed);
				pRequest.RequestResponse = pResponse;
				OnRequestError(pRequest);
				if (!pRequest.CanAutoRetry())
				{
					break;
				}
				pRequest.PrepareToRetry();
				yield return new WaitForSecondsRealTime(m_fRetryDelay);
			}
			OnRequestResponseDone(pRequest);
		}

		/// <summary>
		/// The response text: the answer, or the error when there was none.
		/// </summary>
		protected virtual string ParseResponse(WWW www)
		{
			return www.error ?? www.text;
		}

		/// <summary>
		/// Checks a received response; subclasses clear Passed from a response they refuse.
		/// </summary>
		protected virtual void OnRequestResponseReceived(RenrenorWebRequest pRequest)
		{
		}

		protected virtual void OnRequestError(RenrenorWebRequest pRequest)
		{
			UnityEngine.Debug.LogWarning("[WebService] " + pRequest.RequestData.sAct + " failed: " + pRequest.RequestResponse.sResponse);
		}

		public void OnRequestResponseDone(RenrenorWebRequest pRequest)
		{
			pRequest.Callback();
		}
	}
}
