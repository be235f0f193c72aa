// Placeholder, not outside code: a panel that opens and closes, until issue C brings
// 001_Solmevio/src/UIRenrenorPanel.cs into the build. Delete this file then (the two would clash).
using UnityEngine;

public class UIRenrenorPanel : MonoBehaviour
{
    private bool m_bOpen;

    public bool IsOpen()
    {
        return m_bOpen;
    }

    public virtual void Open()
    {
        m_bOpen = true;
        OnWake();
    }

    public virtual bool Close()
    {
        if (!m_bOpen)
        {
            return false;
        }
        m_bOpen = false;
        OnClose();
        return true;
    }

    protected virtual void OnWake()
    {
    }

    protected virtual void OnClose()
    {
    }

    public static T FindPanel<T>(bool bCreate) where T : UIRenrenorPanel
    {
        T pPanel = FindObjectOfType<T>();
        if (pPanel == null && bCreate)
        {
            pPanel = new GameObject(typeof(T).Name).AddComponent<T>();
        }
        return pPanel;
    }
}
