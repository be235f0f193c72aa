using UnityEngine;

/// <summary>
/// Lets the player pick the country that the profile represents.
/// </summary>
public class SelectCountryPopup : GameBasePopup
{
	/// <summary>
	/// The popup holds its close button, which SetCloseButtonVisible shows and hides.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		if (m_buttonClose == null)
		{
			m_buttonClose = CreateButton("Close", OnClickCloseButton);
		}
	}

	public void SetCloseButtonVisible(bool bVisible)
	{
		if (m_buttonClose != null)
		{
			m_buttonClose.gameObject.SetActive(bVisible);
		}
	}

	/// <summary>
	/// The countries the player can pick from (the downloaded CountriesConfig).
	/// </summary>
	public CountryData[] GetCountries()
	{
		return GameDataReaderUtility.GetCountryDataAll();
	}

	/// <summary>
	/// A country's button: sets it on the profile, saves and closes.
	/// </summary>
	public void SelectCountry(int iCountryId)
	{
		if (Profile.Instance != null)
		{
			Profile.Instance.ProfileData.CountryId = iCountryId;
			Profile.Instance.Save();
		}
		Close();
	}
}
