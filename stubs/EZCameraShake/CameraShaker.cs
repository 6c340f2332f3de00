// Stand-in for the EZ Camera Shake package: ShakeOnce moves this object's transform around its
// rest position, fading out over the shake's time, then puts it back.
using UnityEngine;

namespace EZCameraShake
{
    public class CameraShaker : MonoBehaviour
    {
        public static CameraShaker Instance;
        public Vector3 DefaultPosInfluence = new Vector3(0.15f, 0.15f, 0.15f);
        public Vector3 DefaultRotInfluence = new Vector3(1, 1, 1);
        Vector3 m_RestPosition;
        float m_Magnitude, m_Roughness, m_FadeIn, m_FadeOut, m_Time, m_Seed;

        void Awake() { Instance = this; m_RestPosition = transform.localPosition; }

        /// <summary>
        /// Returns void and replaces any running shake, moving position only; EZ Camera Shake
        /// returns a CameraShakeInstance, adds shakes together and also rotates the transform.
        /// </summary>
        public void ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
        {
            if (m_Time <= 0f) m_RestPosition = transform.localPosition;
            m_Magnitude = magnitude; m_Roughness = roughness; m_FadeIn = fadeInTime; m_FadeOut = fadeOutTime;
            m_Time = fadeInTime + fadeOutTime;
            m_Seed = Random.Range(0f, 100f);
        }

        void Update()
        {
            if (m_Time <= 0f) return;
            m_Time -= Time.deltaTime;
            if (m_Time <= 0f) { transform.localPosition = m_RestPosition; return; }
            float elapsed = m_FadeIn + m_FadeOut - m_Time;
            float strength = elapsed < m_FadeIn ? elapsed / m_FadeIn : m_Time / Mathf.Max(m_FadeOut, 1e-4f);
            float t = (m_Seed + elapsed) * m_Roughness;
            Vector3 noise = new Vector3(Mathf.Sin(t * 1.3f), Mathf.Sin(t * 1.7f + 1f), Mathf.Sin(t * 2.1f + 2f));
            transform.localPosition = m_RestPosition + Vector3.Scale(noise, DefaultPosInfluence) * m_Magnitude * strength;
        }
    }
}
