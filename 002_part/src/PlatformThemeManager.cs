using Platform;
using Solmevio.Patterns;

/// <summary>
/// Tells whether a floor is one of the balance data's normal themes; the other floors are the
/// special-mode floors.
/// </summary>
public class PlatformThemeManager : SingletonComponent<PlatformThemeManager>
{
	public bool IsTheme(Floor eFloor)
	{
		BalanceData pData = SingletonClass<BalanceDataManager>.Instance.BalanceData;
		if (pData == null || pData.PlatformThemeRules == null || pData.PlatformThemeRules.NormalTheme == null)
			return eFloor == Floor.Default;

		return System.Array.IndexOf(pData.PlatformThemeRules.NormalTheme.List, eFloor.ToString()) >= 0;
	}
}
