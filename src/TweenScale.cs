/*
 * A pop of the object's scale: Play grows it from begin to end over costTime and brings it back to
 * begin over the same time. With IsLoop the pop repeats.
 */
using UnityEngine;

public class TweenScale : MonoBehaviour
{
    public Vector3 begin = Vector3.one;
    public Vector3 end = Vector3.one;
    public float costTime = 0.2f;
    public bool IsLoop;
    private float m_Timer = -1f;

    public void Play()
    {
        m_Timer = 0f;
        transform.localScale = begin;
    }

    void Update()
    {
        if (m_Timer < 0f)
        {
            return;
        }
        m_Timer += Time.unscaledDeltaTime;
        float t = costTime > 0f ? m_Timer / costTime : 2f;
        if (t >= 2f)
        {
            transform.localScale = begin;
            m_Timer = IsLoop ? 0f : -1f;
            return;
        }
        transform.localScale = t < 1f ? Vector3.Lerp(begin, end, t) : Vector3.Lerp(end, begin, t - 1f);
    }
}
