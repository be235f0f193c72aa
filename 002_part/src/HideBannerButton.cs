/*
 * Hooks the Button on the same object to hide the ad system's banner. Every frame it leaves the
 * button interactable only while a banner is showing.
 */
using UnityEngine;
using UnityEngine.UI;
using Solmevio.AdSystem;

public class HideBannerButton : MonoBehaviour
{
    [SerializeField]
    private RenrenorAdSystem m_pAdSystem;
    [SerializeField]
    private Button m_pButton;

    protected virtual void Start()
    {
        m_pButton = GetComponent<Button>();
        m_pButton.onClick.AddListener(OnClick);
    }

    protected virtual void Update()
    {
        m_pButton.interactable = m_pAdSystem.IsShowingBanner();
    }

    private void OnClick()
    {
        m_pAdSystem.HideBanner();
    }
}
