namespace Solmevio.Web
{
	/// <summary>
	/// The answer to a request: its text, action, state flags and the time it was created.
	/// </summary>
	public struct RenrenorWebRequestResponse
	{
		public string sResponse;
		public string sAct;
		public RenrenorWebRequestResponseCode ResultCode;
		public float fTime;

		public RenrenorWebRequestResponse(string sResponse, string sAct, RenrenorWebRequestResponseCode eCode)
		{
			this.sResponse = sResponse;
			this.sAct = sAct;
			ResultCode = eCode;
			fTime = 0f;
		}

		private bool Has(RenrenorWebRequestResponseCode eFlag)
		{
			return (ResultCode & eFlag) == eFlag;
		}

		public bool Passed()
		{
			return Has(RenrenorWebRequestResponseCode.Passed) && !Has(RenrenorWebRequestResponseCode.NotPassed);
		}

		/// <summary>
		/// True once an answer (passed or not) is in.
		/// </summary>
		public bool Completed()
		{
			return Has(RenrenorWebRequestResponseCode.Passed) || Has(RenrenorWebRequestResponseCode.NotPassed);
		}

		/// <summary>
		/// A failure that sending again will not mend.
		/// </summary>
		public bool IsFatalError()
		{
			return Has(RenrenorWebRequestResponseCode.NotPassed) && !Has(RenrenorWebRequestResponseCode.Retry);
		}
	}
}
