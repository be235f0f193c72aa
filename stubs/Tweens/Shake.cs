// Stand-in for the camera tween helper Shake: moves the object's local position by a random offset
// within the magnitude for the time given, then puts it back and calls the end callback.
using System;
using System.Collections;
using UnityEngine;

public class Shake : MonoBehaviour
{
    private Vector3 m_vMagnitude;
    private float m_fForce;
    private float m_fTime;
    private float m_fDelay;
    private Action m_dOnDone;

    public static Shake Do(GameObject target, Vector3 magnitude, float force, float time, float delay, Action onStart, Action onDone)
    {
        Shake pShake = target.AddComponent<Shake>();
        pShake.m_vMagnitude = magnitude;
        pShake.m_fForce = force;
        pShake.m_fTime = time;
        pShake.m_fDelay = delay;
        pShake.m_dOnDone = onDone;
        if (onStart != null)
        {
            onStart();
        }
        pShake.StartCoroutine(pShake.Run());
        return pShake;
    }

    private IEnumerator Run()
    {
        if (m_fDelay > 0f)
        {
            yield return new WaitForSeconds(m_fDelay);
        }
        Vector3 vStart = transform.localPosition;
        float fEnd = Time.time + m_fTime;
        while (Time.time < fEnd)
        {
            transform.localPosition = vStart + Vector3.Scale(m_vMagnitude, new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f))) * m_fForce;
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
