using UnityEngine;
using Solmevio.Utils;

/// <summary>
/// Currency bar shown over windows and popups: the wallet's soft and hard currency, kept up to
/// date while it is open.
/// </summary>
public class WalletCurrencyFrame : UIRenrenorPanel
{
	[SerializeField]
	protected UILabel m_labelSoftCurrency = null;

	[SerializeField]
	protected UILabel m_labelHardCurrency = null;

	protected override void OnWake()
	{
		base.OnWake();
		Wallet.OnSoftCurrencyUpdated += OnSoftCurrencyUpdated;
		Wallet.OnHardCurrencyUpdated += OnHardCurrencyUpdated;
		OnSoftCurrencyUpdated(Wallet.CurrentSoftCurrency);
		OnHardCurrencyUpdated(Wallet.CurrentHardCurrency);
	}

	protected override void OnClose()
	{
		base.OnClose();
		Wallet.OnSoftCurrencyUpdated -= OnSoftCurrencyUpdated;
		Wallet.OnHardCurrencyUpdated -= OnHardCurrencyUpdated;
	}

	void OnSoftCurrencyUpdated(int iAmount)
	{
		if (m_labelSoftCurrency != null)
			m_labelSoftCurrency.text = RenrenorGeneralUtility.ThousandFormat(iAmount);
	}

	void OnHardCurrencyUpdated(int iAmount)
	{
		if (m_labelHardCurrency != null)
			m_labelHardCurrency.text = RenrenorGeneralUtility.ThousandFormat(iAmount);
	}
}
