using UnityEngine;

public class CameraControl : MonoBehaviour
{
    public CameraData gameCameraData = new CameraData(6f, 0, 15, 2, 5);
    public CameraData speedUpCameraData = new CameraData(3.4f, 0, 2, 0.5f, 2);
    public CameraData beginCameraData = new CameraData(6.5f, 180, 15, 0.36f, 100);
    public float distance = 4.98f;
    public float mX = 180;
    public float mY = 15;
    public float mHeight = 0.36f;

    public bool isNeedDamping = true;

    public float damping = 100;


    private Vector3 m_CameraBeginPos;
    private Vector3 m_PlayerBeginPos;
    private GameObject m_Player;

    private bool IsGameCamera;//是否镜头拉近
    private float gameTimer;


    /// <summary>
    /// Remembers the camera's starting local position for Reset, then applies the opening view with
    /// damping off, so the first FixedUpdate snaps straight to it; until this runs, FixedUpdate
    /// leaves the camera alone.
    /// </summary>
    public void Init(GameObject player)
    {
        m_Player = player;
        m_CameraBeginPos = transform.localPosition;
        m_PlayerBeginPos = player.transform.localPosition;
        BeginCamera();
    }

    public void Reset()
    {
        // Nothing is restored before Init; the next FixedUpdate recomputes position from the
        // player anyway.
        if (m_Player == null)
            return;
        transform.localPosition = m_CameraBeginPos;
    }

    public void BeginCamera()
    {
        isNeedDamping = false;
        InitCamera(beginCameraData);
    }

    /// <summary>
    /// 游戏开始镜头运动
    /// </summary>
    public void GameCamera()
    {
        // Starts a sweep that FixedUpdate drives; the other orbit values stay as they are until
        // the sweep ends.
        gameTimer = 0;
        IsGameCamera = true;
        isNeedDamping = false;
    }

    public void InitCamera(CameraData cameraData)
    {

        distance = cameraData.distance;
        mX = cameraData.mX;
        mY = cameraData.mY;
        mHeight = cameraData.mHeight;
        damping = cameraData.damping;
    }


    private void FixedUpdate()
    {
        if (IsGameCamera)
        {
            // Half speed makes the sweep last about two seconds, e.g. 100 steps of 0.02.
            gameTimer += Time.deltaTime*0.5f;
            mX =Mathf.Lerp(180f, 0,gameTimer);
            if (gameTimer >= 1)
            {
                IsGameCamera = false;
                isNeedDamping = true;
                // Distance and height switch only now, and damping eases the jump.
                InitCamera(gameCameraData);
            }        
        }

        if (m_Player != null)
        {
            Quaternion rotation = Quaternion.Euler(mY, mX, 0);
            // Orbits the player: a point distance behind on -Z, turned by pitch mY and yaw mX,
            // then lifted mHeight; mX 0 and mY 0 with distance 6 sit 6 units behind.
            Vector3 position = rotation * new Vector3(0, 0, -distance) + m_Player.transform.position + new Vector3(0, mHeight, 0);
            if (isNeedDamping)
            {
                // With damping 5 and a 0.02 step, t is 0.1, closing 10% of the gap each step.
                transform.rotation = Quaternion.Lerp(transform.rotation, rotation, Time.deltaTime * damping);
                transform.position = Vector3.Lerp(transform.position, position, Time.deltaTime * damping);
            }
            else
            {
                transform.rotation = rotation;
                transform.position = position;
            }
        }

    }

    private float ClampAngle(float angle, float min, float max)
    {
        // Wraps by one turn only, so 400 becomes 40 before clamping.
        if (angle < -360)
            angle += 360;
        if (angle > 360)
            angle -= 360;
        return Mathf.Clamp(angle, min, max);
    }
}
