// Stand-in for the camera tween helper PunchPosition: pushes the object's local position by the
// magnitude and eases it back over the time given.
using System;
using System.Collections;
using UnityEngine;

public class PunchPosition : MonoBehaviour
{
    private Vector3 m_vMagnitude;
    private float m_fTime;
    private float m_fDelay;
    private Action m_dOnDone;

    public static PunchPosition Do(GameObject target, Vector3 magnitude, float time, float delay, Action onStart, Action onDone)
    {
        PunchPosition pPunch = target.AddComponent<PunchPosition>();
        pPunch.m_vMagnitude = magnitude;
        pPunch.m_fTime = time;
        pPunch.m_fDelay = delay;
        pPunch.m_dOnDone = onDone;
        if (onStart != null)
        {
            onStart();
        }
        pPunch.StartCoroutine(pPunch.Run());
        return pPunch;
    }

    private IEnumerator Run()
    {
        if (m_fDelay > 0f)
        {
            yield return new WaitForSeconds(m_fDelay);
        }
        Vector3 vStart = transform.localPosition;
        float fStart = Time.time;
        while (Time.time - fStart < m_fTime)
        {
            float t = (Time.time - fStart) / m_fTime;
            transform.localPosition = vStart + m_vMagnitude * (1f - t);
            yield return null;
        }
        transform.localPosition = vStart;
        if (m_dOnDone != null)
        {
            m_dOnDone();
        }
        Destroy(this);
    }
}
