/*
 * Extends the base notification item with an optional sender player and three extra action kinds.
 * FromJsonObject runs the base parsing first and then builds the sender from a "sender" table when
 * one is present. DoAction lets the base class handle the action first. Only when the base returns
 * false does it try "Eval", "OpenPopup" or "OpenUrlWebview", each driven by m_sActionParam.
 */
using UnityEngine;
using Solmevio.NotificationCenter;

public class GameNotificationItem : NotificationItem
{
    /// <summary>
    /// Stays null unless the notification JSON carried a "sender" key.
    /// </summary>
    protected PlayerData m_pSenderPlayer;

    public override void FromJsonObject(Solmevio.JSON.JsonObjectHelper pData)
    {
        base.FromJsonObject(pData);
        if (pData.ContainsKey("sender"))
        {
            m_pSenderPlayer = new PlayerData();
            Solmevio.JSON.JsonObjectHelper pJsonObjectHelper = new Solmevio.JSON.JsonObjectHelper(pData.GetHastable("sender"));
            m_pSenderPlayer.FromJsonObject(pJsonObjectHelper);
        }
    }

    public override bool DoAction()
    {
        bool bResult = base.DoAction();

        if (!bResult)
        {
            switch (m_sAction)
            {
                case "Eval":
                    {
                        bResult = true;
                        Solmevio.RenrenorEval.Eval(m_sActionParam, Solmevio.RenrenorEval.EVAL_OPTIONS.ASYNC);
                    } break;
                case "OpenPopup":
                    {
                        // The action counts as handled even when no popup is registered under the
                        // given name.
                        bResult = true;
                        UIPopup pPopup = UIPopupManager.GetPopup(m_sActionParam);
                        if (pPopup != null)
                        {
                            pPopup.Open();
                        }
                    } break;
                case "OpenUrlWebview":
                    {
                        bResult = true;
                        WebViewPopup.OpenUrl(m_sActionParam);
                    } break;
            }
        }

        // An action name that neither the base nor these cases recognise returns false.
        return bResult;
    }

    public PlayerData GetSenderPlayer()
    {
        return m_pSenderPlayer;
    }
}
