/*
 * Stores per-state visual settings in parallel arrays, each indexed by state number. The arrays
 * are built by chained Add calls, each adding one entry to its array, so the order of the Add
 * calls decides which state an entry belongs to. Each Has method checks that its array exists and
 * that the index is in range. Each Get method relies on its Has method and returns a fixed default
 * instead of throwing. String overloads parse colours and vectors before adding them.
 */
namespace Solmevio.UI
{
	/// <summary>
	/// Holds style values for stateful classes, one entry per state index
	/// (normal, hover, pressed, disabled).
	/// 
	/// Getters return a default value rather than throwing when no entry exists
	/// for the given index.
	/// </summary>
	public class SpriteStyle
	{
		/// <summary>
		/// Jagged: each state entry can hold several colours, and GetColor returns only the first
		/// of them.
		/// </summary>
		protected UnityEngine.Color[][] 	m_vColors;
		protected UnityEngine.Vector3[]		m_vOffset;
		protected int[]						m_vFontSize;
		protected string[]					m_vFontName;
		protected string[]					m_vTrueTypeFontName;
		protected string[]					m_vSpriteName;
		/// <summary>
		/// A single value shared by all states rather than an array, and AddDuration overwrites it.
		/// </summary>
		protected float?					m_fDuration;
		protected string[]					m_vTextCase;
		protected string[] 					m_vSubStyle;
		protected UnityEngine.Vector3[]		m_vScales;
		protected string[]					m_vEffectType;
		protected UnityEngine.Vector2[]		m_vEffectDistance;

		public string m_sGroup;

		public SpriteStyle(){}
		
		public UnityEngine.Color GetColor(int iIndex)
		{
			if (HasColor(iIndex)){
				return m_vColors[iIndex][0];
			}
			// A missing entry gives white, so callers that copy colours unchecked get white, not
			// black or clear.
			return UnityEngine.Color.white;
		}
		
		public UnityEngine.Color[] GetColors(int iIndex)
		{
			if (HasColor(iIndex)){
				return m_vColors[iIndex];
			}
			return null;
		}
		
		/// <summary>
		/// Unlike the other Has methods, this one also rejects a null or empty inner array, so a
		/// stored entry of length 0 counts as absent.
		/// </summary>
		public bool HasColor(int iIndex)
		{
			if (m_vColors == null || 
			    iIndex < 0 || 
			    iIndex >= m_vColors.Length) 
			{
				return false;
			}
			
			if (m_vColors[iIndex] == null || m_vColors[iIndex].Length == 0)
			{
				return false;
			}
			return true;
		}
		
		public UnityEngine.Vector3 GetOffset(int iIndex)
		{
			if (HasOffset(iIndex)){
				return m_vOffset[iIndex];
			}			
			return UnityEngine.Vector3.zero;
		}
		
		/// <summary>
		/// Returns the stored array itself, not a copy, so writing into it changes this style.
		/// </summary>
		public UnityEngine.Vector3[] GetOffsets(){
			return m_vOffset;
		}
		
		public bool HasOffset(int iIndex)
		{
			if (m_vOffset == null ||
			    iIndex < 0 ||
			    iIndex >= m_vOffset.Length) 
			{
				return false;
			}
			return true;
		}
		
		public int GetFontSize(int iIndex)
		{
			if (HasFontSize(iIndex)){
				return m_vFontSize[iIndex];
			}
			return 0;
		}
		
		public int[] GetFontSizes(){
			return m_vFontSize;
		}
		
		public bool HasFontSize(int iIndex)
		{
			if (m_vFontSize == null ||
			    iIndex < 0 ||
			    iIndex >= m_vFontSize.Length) 
			{
				return false;
			}
			
			return true;
		}
		
		public string GetFontName(int iIndex)
		{
			if (HasFontName(iIndex)){
				return m_vFontName[iIndex];
			}
			return null;
		}
		
		public string[] GetFontNames(){
			return m_vFontName;
		}
		
		/// <summary>
		/// Only checks bounds, so a name that was added as null still counts as present and
		/// GetFontName then returns null.
		/// </summary>
		public bool HasFontName(int iIndex){
			if (m_vFontName == null ||
			    iIndex < 0 ||
			    iIndex >= m_vFontName.Length) 
			{
				return false;
			}
			
			return true;
		}
		
		
		public string GetTrueTypeFontName(int iIndex)
		{
			if (HasTrueTypeFontName(iIndex)){
				return m_vTrueTypeFontName[iIndex];
			}
			return null;
		}
		
		public string[] GetTrueTypeFontNames(){
			return m_vTrueTypeFontName;
		}
		
		public bool HasTrueTypeFontName(int iIndex){
			if (m_vTrueTypeFontName == null ||
			    iIndex < 0 ||
			    iIndex >= m_vTrueTypeFontName.Length) 
			{
				return false;
			}
			return true;
		}
		
		public string GetSpriteName(int iIndex)
		{
			if (HasSpriteName(iIndex)){
				return m_vSpriteName[iIndex];
			}
			return null;
		}
			
		public string[] GetSpriteNames(){
			return m_vSpriteName;
		}
			
		public bool HasSpriteName(int iIndex)
		{
			if (m_vSpriteName == null ||
			    iIndex < 0 ||
			    iIndex >= m_vSpriteName.Length) 
			{
				return false;
			}
			
			return true;
		}
		
		/// <summary>
		/// Returns 0 when no duration was set; callers that must tell 0 from unset should check
		/// HasDuration first.
		/// </summary>
		public float GetDuration()
		{
			if (HasDuration()){
				return m_fDuration.Value;
			}
			return 0f;
		}
		
		public bool HasDuration()
		{
			return m_fDuration.HasValue;
		}

		public string GetTextCase(int iIndex)
		{
			if (HasTextCase(iIndex)){
				return m_vTextCase[iIndex];
			}
			return null;
		}
		
		public string[] GetTextCases(){
			return m_vTextCase;
		}
		
		public bool HasTextCase(int iIndex)
		{
			if (m_vTextCase == null ||
			    iIndex < 0 ||
			    iIndex >= m_vTextCase.Length) 
			{
				return false;
			}
			return true;
		}
		
		
		public string GetSubStyle(int iIndex)
		{
			if (HasSubStyle(iIndex)){
				return m_vSubStyle[iIndex];
			}
			return null;
		}
		
		public string[] GetSubStyles(){
			return m_vSubStyle;
		}
		
		public bool HasSubStyle(int iIndex)
		{
			if (m_vSubStyle == null ||
			    iIndex < 0 ||
			    iIndex >= m_vSubStyle.Length) 
			{
				return false;
			}
			return true;
		}
		
		public UnityEngine.Vector3 GetScale(int iIndex)
		{
			if (HasScale(iIndex)){
				return m_vScales[iIndex];
			}			
			// Defaults to one, not zero, so a state with no scale entry leaves the target at its
			// natural size.
			return UnityEngine.Vector3.one;
		}
		
		public UnityEngine.Vector3[] GetScales(){
			return m_vScales;
		}
		
		public bool HasScale(int iIndex)
		{
			if (m_vScales == null ||
			    iIndex < 0 ||
			    iIndex >= m_vScales.Length) 
			{
				return false;
			}
			return true;
		}
		
		public string GetEffectType(int iIndex)
		{
			if (HasEffectType(iIndex)){
				return m_vEffectType[iIndex];
			}			
			// Returns an empty string where the other string getters return null.
			return string.Empty;
		}
		
		public string[] GetEffectType(){
			return m_vEffectType;
		}
		
		public bool HasEffectType(int iIndex)
		{
			if (m_vEffectType == null ||
			    iIndex < 0 ||
			    iIndex >= m_vEffectType.Length) 
			{
				return false;
			}
			return true;
		}
		
		
		public UnityEngine.Vector2 GetEffectDistance(int iIndex)
		{
			if (HasEffectDistance(iIndex)){
				return m_vEffectDistance[iIndex];
			}			
			// Defaults to (1,1), unlike the offset default of zero.
			return UnityEngine.Vector2.one;
		}
		
		public UnityEngine.Vector2[] GetEffectDistances(){
			return m_vEffectDistance;
		}
		
		public bool HasEffectDistance(int iIndex)
		{
			if (m_vEffectDistance == null ||
			    iIndex < 0 ||
			    iIndex >= m_vEffectDistance.Length) 
			{
				return false;
			}
			return true;
		}
		
		public SpriteStyle AddColor(params UnityEngine.Color[] vColor){
			if (m_vColors == null){
				// The first call creates a one-slot array holding the given colours as entry 0.
				m_vColors = new UnityEngine.Color[1][];
				m_vColors[0] = vColor;
			}else{
				// Later calls pass the current array and a one-entry array to
				// RenrenorArrayUtility.Merge and keep the array it returns.
				m_vColors = Solmevio.Utils.RenrenorArrayUtility.Merge(m_vColors, new UnityEngine.Color[][]{vColor});
			}
			return this;
		}
		
		public SpriteStyle AddOffset(UnityEngine.Vector3 vOffset){
			if (m_vOffset == null){
				m_vOffset = new UnityEngine.Vector3[]{vOffset};
			}else{
				m_vOffset = Solmevio.Utils.RenrenorArrayUtility.Merge(m_vOffset, new UnityEngine.Vector3[]{vOffset});
			}
			return this;
		}
		
		public SpriteStyle AddFontSize(int iFontSize){
			if (m_vFontSize == null){
				m_vFontSize = new int[]{iFontSize};
			}else{
				m_vFontSize = Solmevio.Utils.RenrenorArrayUtility.Merge(m_vFontSize, new int[]{iFontSize});
			}
			return this;
		}
		
		public SpriteStyle AddFontName(string sFontName){
			if (m_vFontName == null){
				m_vFontName = new string[]{sFontName};
			}else{
				m_vFontName = Solmevio.Utils.RenrenorArrayUtility.Merge(m_vFontName, new string[]{sFontName});
			}
			return this;
		}
		
		public SpriteStyle AddTrueTypeFontName(string sFontName){
			if (m_vTrueTypeFontName == null){
				m_vTrueTypeFontName = new string[]{sFontName};
			}else{
				m_vTrueTypeFontName = Solmevio.Utils.RenrenorArrayUtility.Merge(m_vTrueTypeFontName, new string[]{sFontName});
			}
			return this;
		}
		
		public SpriteStyle AddSpriteName(string sSpriteName){
			if (m_vSpriteName == null){
				m_vSpriteName = new string[]{sSpriteName};
			}else{
				m_vSpriteName = Solmevio.Utils.RenrenorArrayUtility.Merge(m_vSpriteName, new string[]{sSpriteName});
			}
			return this;
		}
		
		/// <summary>
		/// Unlike the other Add methods, this sets the value rather than appending, so the last
		/// call wins.
		/// </summary>
		public SpriteStyle AddDuration(float fDuration){
			m_fDuration = fDuration;
			return this;
		}
		
		public SpriteStyle AddTextCase(string sTextCase){
			if (m_vTextCase == null){
				m_vTextCase = new string[]{sTextCase};
			}else{
				m_vTextCase = Solmevio.Utils.RenrenorArrayUtility.Merge(m_vTextCase, new string[]{sTextCase});
			}
			return this;
		}
		
		public SpriteStyle AddSubStyle(string sSubStyle){
			if (m_vSubStyle == null){
				m_vSubStyle = new string[]{sSubStyle};
			}else{
				m_vSubStyle = Solmevio.Utils.RenrenorArrayUtility.Merge(m_vSubStyle, new string[]{sSubStyle});
			}
			return this;
		}
		
		public SpriteStyle AddScale(UnityEngine.Vector3 vScale){
			if (m_vScales == null){
				m_vScales = new UnityEngine.Vector3[]{vScale};
			}else{
				m_vScales = Solmevio.Utils.RenrenorArrayUtility.Merge(m_vScales, new UnityEngine.Vector3[]{vScale});
			}
			return this;
		}

		public SpriteStyle AddEffectType(string sEffectType){
			if (m_vEffectType == null){
				m_vEffectType = new string[]{sEffectType};
			}else{
				m_vEffectType = Solmevio.Utils.RenrenorArrayUtility.Merge(m_vEffectType, new string[]{sEffectType});
			}
			return this;
		}
		
		public SpriteStyle AddEffectDistance(UnityEngine.Vector2 vDistance){
			if (m_vEffectDistance == null){
				m_vEffectDistance = new UnityEngine.Vector2[]{vDistance};
			}else{
				m_vEffectDistance = Solmevio.Utils.RenrenorArrayUtility.Merge(m_vEffectDistance, new UnityEngine.Vector2[]{vDistance});
			}
			return this;
		}
		
		
		/// <summary>
		/// One entry holding several comma-separated colours, each parsed by RenrenorColor. A null
		/// string throws at Split.
		/// </summary>
		public SpriteStyle AddColor(string sColorString){
			string[] vSplit = sColorString.Split(',');
			UnityEngine.Color[] vColor = new UnityEngine.Color[vSplit.Length];
			for (int i = 0 ; i < vSplit.Length ; ++i){
				// Each comma-separated part becomes one colour, so "a,b" stores two colours in one
				// state entry.
				vColor[i] = (UnityEngine.Color)new Solmevio.Utils.RenrenorColor(vSplit[i]);
			}
			return AddColor(vColor);
		}
		
		public SpriteStyle AddOffset(string sOffset){
			return AddOffset(StringToVector3(sOffset));
		}
		
		public SpriteStyle AddScale(string sScale){
			return AddScale(StringToVector3(sScale));
		}
		
		/// <summary>
		/// The parsed Vector3 is converted to Vector2 when passed on, dropping z: "2,3,4" is stored
		/// as (2,3).
		/// </summary>
		public SpriteStyle AddEffectDistance(string sEffectDistance){
			return AddEffectDistance(StringToVector3(sEffectDistance));
		}
		
		/// <summary>
		/// Parses "x,y,z" after removing every 'f'. A part that fails to parse, and any component
		/// not given, stays 0. For example "1.5f,2f" gives (1.5, 2, 0). A fourth component throws
		/// from the Vector3 indexer. The dot is the decimal mark on every machine.
		/// </summary>
		public static UnityEngine.Vector3 StringToVector3(string sValue){
			UnityEngine.Vector3 vResult = UnityEngine.Vector3.zero;
			
			if (string.IsNullOrEmpty(sValue)){
				return vResult;
			}
			
			// Strips the float suffix so "1.5f" can be parsed; this removes every 'f' anywhere in
			// the string.
			sValue = sValue.Replace("f",string.Empty);
			
			int iIdx = 0;
			int iStart = 0;
			int iCutAt = 0;
			// Bounds the loop; with at most three components, the Vector3 indexer throws long
			// before the cap is reached.
			int iIterations = 999;
			do{
				iCutAt = sValue.IndexOf(',',iStart);		
				
				if(iCutAt == -1) {
					iCutAt = sValue.Length;
				}
				
				// An empty part, as in "1,,2", fails to parse and stores 0 in its slot, giving
				// (1,0,2).
				string floatString = sValue.Substring(iStart,iCutAt-iStart);
				float fConverted = 0f;
				// NumberStyles.Float allows surrounding spaces, a sign and an exponent, so "1,
				// -2e1" gives (1,-20,0).
				if (float.TryParse(floatString,System.Globalization.NumberStyles.Float,System.Globalization.CultureInfo.InvariantCulture,out fConverted)){
				}else{
					fConverted = 0f;
				}
				
				vResult[iIdx++] = fConverted;
				
				iStart = iCutAt + 1;		
				// Stops after a trailing comma: "1,2," gives (1,2,0) without parsing an empty
				// third part.
				if (iStart >= sValue.Length)
				{
					break;
				}
			}while(iIterations-- > 0);
			return vResult;
		}
	}
}
