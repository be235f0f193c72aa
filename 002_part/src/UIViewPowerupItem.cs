using UnityEngine;
using Solmevio.Utils;

/// <summary>
/// One power-up tile of the picker: its stock or its price, and an action button that hands the
/// tile to the popup it sits in.
/// </summary>
[RequireComponent(typeof(UIWidget))]
public class UIViewPowerupItem : MonoBehaviour
{
	[SerializeField]
	protected UILabel m_labelName = null;

	[SerializeField]
	protected UILabel m_labelQuantity = null;

	[SerializeField]
	protected GameObject m_pCurrencyView = null;

	[SerializeField]
	protected UILabel m_labelPrice = null;

	protected PowerupDataManager.PowerupItem m_pItem = null;
	protected bool m_bActionEnabled = true;

	public bool ActionEnabled { get { return m_bActionEnabled; } }

	public void SetPowerupItem(PowerupDataManager.PowerupItem pItem)
	{
		m_pItem = pItem;
		if (m_labelName != null)
			m_labelName.text = pItem.PowerUpName.ToString();
		if (m_labelQuantity != null)
			m_labelQuantity.text = RenrenorGeneralUtility.ThousandFormat(pItem.Quantity);
		PowerupData.PowerupXmlReader.ItemLevel pLevel = pItem.GetItemLevelBuy();
		if (m_labelPrice != null && pLevel != null)
			m_labelPrice.text = pLevel.CurrencyType == SHOP_ITEM_CURRENCY.ADS ? "AD" : RenrenorGeneralUtility.ThousandFormat(pLevel.Price);
	}

	public PowerupDataManager.PowerupItem GetPowerupItem()
	{
		return m_pItem;
	}

	public void SetQuantityVisible(bool bVisible)
	{
		if (m_labelQuantity != null)
		{
			if (bVisible && m_pItem != null)
				m_labelQuantity.text = RenrenorGeneralUtility.ThousandFormat(m_pItem.Quantity);
			m_labelQuantity.gameObject.SetActive(bVisible);
		}
	}

	public void SetCurrencyViewVisible(bool bVisible)
	{
		if (m_pCurrencyView != null)
			m_pCurrencyView.SetActive(bVisible);
	}

	public void SetActionButtonEnabled(bool bEnabled)
	{
		m_bActionEnabled = bEnabled;
	}

	/// <summary>
	/// The tile's click (sent by the UI camera) picks it in the popup holding it.
	/// </summary>
	void OnClick()
	{
		if (!m_bActionEnabled) return;

		ConsumablePowerPopup pPopup = GetComponentInParent<ConsumablePowerPopup>();
		if (pPopup != null)
			pPopup.OnClickPowerup(this);
	}
}
