/*
 * Invokes a UnityEvent when a collider whose tag equals TargetTag enters this trigger; an empty
 * TargetTag matches nothing.
 */
using UnityEngine;
using UnityEngine.Events;

public class TriggerEvent : MonoBehaviour
{
    #region Public Properties

    public string TargetTag;
    public UnityEvent m_TriggerEnterEvent;

    #endregion


    #region TriggerEnter

    public void OnTriggerEnter(Collider other)
    {
        if (!string.IsNullOrEmpty(TargetTag) && other.gameObject.tag == TargetTag && m_TriggerEnterEvent != null)
        {
            m_TriggerEnterEvent.Invoke();
        }
    }

    #endregion
}
