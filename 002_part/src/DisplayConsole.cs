/*
 * Mirrors Unity log messages into a Text component on the same object as colored rich text. While
 * the component is enabled, HandleLog appends each message to a linked list. Update trims the
 * oldest entries down to the limit and rebuilds the whole displayed string every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class DisplayConsole : MonoBehaviour
{
    [SerializeField]
    private int m_iMaxLinesToDisplay = 100;

    private Text m_pText;
    private LinkedList<Log> m_lLogList = new LinkedList<Log>();

    private struct Log
    {
        public string sCondition;
        public string sStackTrace;
        public LogType eType;
    }

    protected virtual void OnEnable()
    {
        if (m_pText == null)
        {
            m_pText = GetComponent<Text>();
        }
        // Needed so the color tags added in Update render as colors instead of appearing as
        // literal text.
        m_pText.supportRichText = true;
        Application.logMessageReceived += HandleLog;
    }

    protected virtual void Update()
    {
        // Trimming happens here rather than in HandleLog, so the list can briefly hold more than
        // the limit. With a limit of 100 and 103 queued entries, the three oldest are dropped.
        while (m_lLogList.Count > m_iMaxLinesToDisplay)
        {
            m_lLogList.RemoveFirst();
        }

        string sText = string.Empty;

        foreach (Log pLog in m_lLogList)
        {
            string sLog = "[" + pLog.eType.ToString() + "]: " + pLog.sCondition;
            switch (pLog.eType)
            {
                case LogType.Log:
                case LogType.Assert:
                    sLog = "<color=white>" + sLog + "</color>";
                    break;
                case LogType.Warning:
                    sLog = "<color=yellow>" + sLog + "</color>";
                    break;
                case LogType.Error:
                case LogType.Exception:
                    sLog = "<color=red>" + sLog + "</color>";
                    break;
                default:
                    break;
            }

            sText += sLog;
            sText += System.Environment.NewLine;
        }
        m_pText.text = sText;
    }

    protected virtual void OnDisable()
    {
        // Pairs with the subscription in OnEnable, so a component that is disabled and re-enabled
        // does not receive each message twice.
        Application.logMessageReceived -= HandleLog;
    }

    private void HandleLog(string condition, string stackTrace, LogType type)
    {
        Log pLog = new Log();
        pLog.sCondition = condition;
        pLog.sStackTrace = stackTrace;
        pLog.eType = type;

        m_lLogList.AddLast(pLog);
    }
}
