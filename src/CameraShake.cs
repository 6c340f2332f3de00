/*
 * Forwards shakes to the EZCameraShake shaker with zero fade-in; pressing 0 fires one using the
 * Magnitude, Roughness and FadeOutTime fields.
 */
using UnityEngine;

/// <summary>
/// 相机抖动
/// </summary>
public class CameraShake : MonoBehaviour {

    public float Magnitude = 2f;
    public float Roughness = 10f;
    public float FadeOutTime = 1.5f;
    public CameraShake() { 
    }

    public void ShakeOnce(float Magnitude, float Roughness, float FadeOutTime)
    {
        EZCameraShake.CameraShaker.Instance.ShakeOnce(Magnitude, Roughness, 0, FadeOutTime);
    }

    private void Update()
    {

        if (Input.GetKeyDown(KeyCode.Alpha0))
        {
            ShakeOnce(Magnitude, Roughness, FadeOutTime);
        }

    }

}
