using System.Globalization;

/// <summary>
/// A list of strings as the XML data holds it (balance themes, spawn sequences).
/// </summary>
[System.Serializable]
public class StringArray
{
	public string[] List;

	/// <summary>
	/// The comma-separated numbers of the text; an entry that is not a number takes the default.
	/// Null for an empty text.
	/// </summary>
	public static float[] ParseToFloatArray(string sText, float fDefault)
	{
		if (string.IsNullOrEmpty(sText))
		{
			return null;
		}
		string[] vParts = sText.Split(',');
		float[] vValues = new float[vParts.Length];
		for (int i = 0; i < vParts.Length; i++)
		{
			if (!float.TryParse(vParts[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out vValues[i]))
			{
				vValues[i] = fDefault;
			}
		}
		return vValues;
	}
}
