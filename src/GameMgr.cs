/*
 * Central game loop and state machine: builds the scene objects, moves the camera and drives the
 * per-frame and physics updates of the enemy, bullet, coin and item controllers. Init must run
 * first, because it creates the controllers and finds the camera that the state code uses. Setting
 * m_GameState runs one-time entry work such as views, pausing and resets. Update runs the ongoing
 * work of the current state, including the Ready, Wait, Gaming steps driven by round set-up and
 * the first touch.
 */
using UnityEngine;

public class GameMgr : MonoBehaviour
{
    private GameModel gameModel;
    private GameState gameState = GameState.Begin;
    private float gameScore;
    private float singleGameScore;
    private float gameCoin;

    public float m_DeltaTime;
    public float m_UnScaleDeltaTime;

    private Vector3 beginCameraPos;
    private Vector3 endCameraPos;

    /// <summary>
    /// These bullet stats apply in every mode other than Action; the Action values come from
    /// InitData.
    /// </summary>
    public float InfiniteRepeatTimes = 10f;
    private float bulletRepeatTimes = 100f;
    private float bulletSpeed = 20f;
    public float InfinitePower = 2f;
    private float bulletPower = 1f;
    private float maxCoinNum = 50f;

    /// <summary>
    /// Makes the Ready set-up run once per round; the first Gaming frame clears it.
    /// </summary>
    private bool isInit = false;

    public GameModel m_GameModel { get { return gameModel; } set { gameModel = value; } }
    /// <summary>
    /// Score and coin setters broadcast on every write, even with an unchanged value;
    /// m_SingleGameScore instead has m_EnemyControl recompute its coefficient.
    /// </summary>
    public float m_GameScore { get { return gameScore; } set { gameScore = value; Singleton.Instance.m_EventMgr.DisEvent(EventName.UpdateGameScore, null); } }
    public float m_SingleGameScore { get { return singleGameScore; } set { singleGameScore = value; m_EnemyControl.RefreshCoefficient(); } }
    public float m_GameCoin { get { return gameCoin; } set { gameCoin = value; Singleton.Instance.m_EventMgr.DisEvent(EventName.UpdateGameCoin, null); } }

    /// <summary>
    /// The getters use the Action fields only in Action mode, but the setters always write the
    /// Action fields.
    /// </summary>
    public float m_BulletRepeatTimes { get { return m_GameModel == GameModel.Action? bulletRepeatTimes : InfiniteRepeatTimes; } set { bulletRepeatTimes = value; } }
    public float m_BulletSpeed { get { return bulletSpeed; } set { bulletSpeed = value; } }
    public float m_BulletPower { get { return m_GameModel == GameModel.Action ? bulletPower : InfinitePower; } set { bulletPower = value; } }
    public float m_MaxCoinNum { get { return maxCoinNum; } set { maxCoinNum = value; } }

    public GameState m_GameState
    {
        get
        {
            return gameState;
        }
        set
        {
            // Repeated sets of the same state are ignored, so each entry action runs once per
            // transition; since gameState starts as Begin, a first set to Begin does not call
            // Reset.
            if (value == gameState)
                return;
            gameState = value;
            switch (gameState)
            {
                case GameState.Sucess:                    
                    Singleton.Instance.m_UIMgr.CloseView(ViewName.GamePlay);
                    
                    Singleton.Instance.m_UIMgr.Show(ViewName.Main, new MainView(true));
                    Success();
                    break;
                case GameState.Begin:
                    Reset();
                    break;
                case GameState.Ready:
                    break;
                case GameState.Gaming:
                    break;
                case GameState.Pause:
                    Singleton.Instance.m_UIMgr.Show(ViewName.Pause, new PauseView());
                    m_EnemyControl.Pause();
                    m_ItemControl.Pause();
                    break;
                case GameState.Relive:
                    break;
                case GameState.Result:
                    // timeScale is restored to 1 before the mode's result view opens.
                    Time.timeScale = 1f;
                    Singleton.Instance.m_UIMgr.CloseView(ViewName.GamePlay);
                    if (m_GameModel == GameModel.Action)
                        Singleton.Instance.m_UIMgr.Show(ViewName.Result, new ResultView());
                    else
                        Singleton.Instance.m_UIMgr.Show(ViewName.InfiniteResult, new InfiniteResultView());
                    m_BulletControl.Reset();
                    break;
            }           
        }
    }

    public GameObject m_GameCamera { get; set; }
    public Camera m_Camera { get; set; }
    public CameraShake m_CameraShake { get; set; }
    public EZCameraShake.CameraShaker m_EZCameraShaker { get; set; }
    public GameWall m_Wall { get; set; }       
    public Player m_Player { get; set; }
    public EnemyControl m_EnemyControl { get; set; }
    public BulletControl m_BulletControl { get; set; }
    public CoinControl m_CoinControl { get; set; }
    public ItemControl m_ItemControl { get; set; }
    public bool m_EnemyIceState { get; set; }
    public void Init()
    {      
        m_GameCamera = GameObject.Find("GameCamera");
        Invoke("InitCamera", 0.1f);

        // m_Camera must be set before the wall is built, because GameWall.Awake calls UpdateBg,
        // which reads Singleton.Instance.m_GameMgr.m_Camera.
        m_Camera = Gutil.FindChildInParent("MainCamera", m_GameCamera.transform).GetComponent<Camera>();
        beginCameraPos = m_Camera.transform.localPosition;
        endCameraPos = new Vector3(0, 3.5f, -2.87f);

        // Both shaker components go on the same CameraShake child.
        m_EZCameraShaker = Gutil.FindChildInParent("CameraShake", m_GameCamera.transform).AddComponent<EZCameraShake.CameraShaker>();
        m_CameraShake = Gutil.FindChildInParent("CameraShake", m_GameCamera.transform).AddComponent<CameraShake>();

        m_EZCameraShaker.DefaultPosInfluence = new Vector3(0.3f, 0.3f, 0f);
        m_EZCameraShaker.DefaultRotInfluence = Vector3.zero;

        m_Wall = Gutil.InstanceGameObject("GameSprite/Wall", this.gameObject).AddComponent<GameWall>();

        GameObject bullet = new GameObject("BulletControl");
        bullet.transform.parent = this.transform;
        bullet.transform.localPosition = Vector3.zero;
        bullet.transform.localScale = Vector3.one;
        m_BulletControl = bullet.AddComponent<BulletControl>();

        m_Player = Gutil.InstanceGameObject("GameSprite/Player/Player", this.gameObject).AddComponent<Player>();
        m_Player.transform.localPosition = new Vector3(0f, -2.5f);
        m_Player.Init();
        GameObject enemy = new GameObject("EnemyControl");
        enemy.transform.parent = this.transform;
        enemy.transform.localPosition = Vector3.zero;
        m_EnemyControl = enemy.AddComponent<EnemyControl>();

        GameObject coin = new GameObject("CoinControl");
        coin.transform.parent = this.transform;
        coin.transform.localPosition = Vector3.zero;
        m_CoinControl = coin.AddComponent<CoinControl>();

        GameObject item = new GameObject("ItemControl");
        item.transform.parent = this.transform;
        item.transform.localPosition = Vector3.zero;
        m_ItemControl = item.AddComponent<ItemControl>();
    }

    void InitCamera()
    {
        // Fits the orthographic size to the canvas height: a canvas 1920 high gives 1920 / 200 =
        // 9.6.
        m_Camera.orthographicSize = Singleton.Instance.m_UIMgr.GetCanvas().GetComponent<RectTransform>().sizeDelta.y / 200f;
    }

    private void InitData()
    {
        // Action-mode stats from upgrades: speed level 3 gives 5 repeats; power level 6 gives 2 *
        // (1 + 5 * 0.1) = 3.
        m_BulletRepeatTimes = Singleton.Instance.m_GameDataMgr.m_SpeedLevel + 2;
        m_BulletPower = 2f * (1f + (Singleton.Instance.m_GameDataMgr.m_PowerLevel - 1) * 0.1f);
    }

    void Update()
    {
        
        if (m_Player != null)
            m_Player.OnUpdate();

        switch (m_GameState)
        {
            case GameState.Sucess:
            case GameState.Begin:
                // Each frame the camera moves deltaTime * 5 of the remaining distance, about 8% at
                // 60 frames per second.
                m_Camera.transform.localPosition = Vector3.Lerp(m_Camera.transform.localPosition, beginCameraPos, Time.deltaTime * 5f);
                break;
            case GameState.Ready:
                // Round set-up runs once, then the state moves straight to Wait and the play count
                // rises.
                if (!isInit)
                {
                    isInit = true;
                    m_EnemyControl.Init();
                    InitData();
                    // With integer division the event name is the level rounded up to a multiple
                    // of five: level 7 gives (6 / 5 + 1) * 5 = 10.
                    Singleton.Instance.m_GSdk.LogEvent(((Singleton.Instance.m_GameDataMgr.m_ActionLevel - 1) / 5 + 1) * 5 + "", "PlayAction");
                }
                m_GameState = GameState.Wait;
                Singleton.Instance.m_GameDataMgr.m_GameTimes += 1;
                break;
            case GameState.Wait:
                if (Input.touchCount > 0)
                {
                    m_GameState = GameState.Gaming;
                }
                m_Camera.transform.localPosition = Vector3.Lerp(m_Camera.transform.localPosition, endCameraPos, Time.deltaTime * 5f);
                break;
            case GameState.Gaming:
                // Clearing isInit here lets the next Ready set up a fresh round.
                isInit = false;
                m_Camera.transform.localPosition = Vector3.Lerp(m_Camera.transform.localPosition, endCameraPos, Time.deltaTime * 5f);

                m_UnScaleDeltaTime = Time.unscaledDeltaTime;
                m_DeltaTime = Time.deltaTime;
                if (m_EnemyControl != null)
                    m_EnemyControl.OnUpdate();
                if (m_BulletControl != null)
                    m_BulletControl.OnUpdate();
                if (m_CoinControl != null)
                    m_CoinControl.OnUpdate();
                if (m_ItemControl != null)
                    m_ItemControl.OnUpdate();
                break;
            case GameState.Relive:
                // Relive completes in one frame: back to Gaming, with the player revived and
                // enemies and items resumed.
                m_GameState = GameState.Gaming;
                m_Player.SetRevive();
                m_EnemyControl.GoOn();
                m_ItemControl.GoOn();
                m_Player.GameEnd();
                
                break;
            case GameState.Result:
                break;                      
        }
        
    }

    void FixedUpdate()
    {
        // Physics-step updates run only while Gaming.
        switch (m_GameState)
        {
            case GameState.Gaming:
                if (m_BulletControl != null)
                    m_BulletControl.OnFixUpdate();
                if (m_EnemyControl != null)
                    m_EnemyControl.OnFixedUpdate();
                break;
        }
    }

    public void IceItem(bool state)
    {
        // The flag is stored before the broadcast: balls spawned later read it in Init, while
        // existing ones react to UpdateIce.
        m_EnemyIceState = state;
        Singleton.Instance.m_EventMgr.DisEvent(EventName.UpdateIce, state);
    }

    private void Reset()
    {
        m_GameCoin = 0;
        m_GameScore = 0;
        m_SingleGameScore = 0;
        m_EnemyControl.Reset();
        m_CoinControl.Reset();
        m_BulletControl.Reset();
        m_ItemControl.Reset();
        Time.timeScale = 1;
    }

    /// <summary>
    /// Same as Reset except that the total m_GameScore is kept.
    /// </summary>
    private void Success()
    {
        m_GameCoin = 0;
        m_SingleGameScore = 0;
        m_EnemyControl.Reset();
        m_CoinControl.Reset();
        m_BulletControl.Reset();
        m_ItemControl.Reset();
        Time.timeScale = 1;
    }
}
