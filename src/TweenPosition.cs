/*
 * Slides the object between two local places over duration: Play(true) from "from" to "to",
 * Play(false) back; onFinished runs when the slide ends.
 */
using System;
using UnityEngine;

public class TweenPosition : MonoBehaviour
{
    public Vector3 from;
    public Vector3 to;
    public float duration = 0.3f;
    private Vector3 m_Start;
    private Vector3 m_End;
    private float m_Timer = -1f;
    private Action m_OnFinished;

    public void Play(bool forward, Action onFinished)
    {
        m_Start = transform.localPosition;
        m_End = forward ? to : from;
        m_OnFinished = onFinished;
        m_Timer = 0f;
    }

    void Update()
    {
        if (m_Timer < 0f)
        {
            return;
        }
        m_Timer += Time.unscaledDeltaTime;
        float t = duration > 0f ? m_Timer / duration : 1f;
        transform.localPosition = Vector3.Lerp(m_Start, m_End, t);
        if (t >= 1f)
        {
            m_Timer = -1f;
            if (m_OnFinished != null)
            {
                m_OnFinished();
            }
        }
    }
}
