using UnityEngine;
using Solmevio.Utils;

/// <summary>
/// Counts a label's number from one value to another.
/// </summary>
[RequireComponent(typeof(UILabel))]
public class RenrenorTweenNumberLabel : UITweener
{
	public int from;
	public int to;

	UILabel m_pLabel;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (m_pLabel == null)
		{
			m_pLabel = GetComponent<UILabel>();
		}
		int iValue = Mathf.RoundToInt(Mathf.Lerp(from, to, factor));
		m_pLabel.text = RenrenorGeneralUtility.ThousandFormat(iValue);
	}
}
