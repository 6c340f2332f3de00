/*
 * Controls the player object: it builds the cannon skin from the weapon table, follows touch input
 * horizontally and manages two translucent wingman cannons. It also runs the death, revive-blink
 * and end-of-round flash sequences. Per-frame work happens in OnUpdate, which Unity does not call
 * by itself, and it branches on the game state held by Singleton.Instance.m_GameMgr. Collisions
 * reach OnTriggerEnter2DEvent through helper components added to each skin collider and lower
 * m_Life. Its setter switches the game to Relife or Result and sets IsEnd, which OnUpdate reads to
 * flash the skin.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 玩家控制
/// </summary>
public class Player : MonoBehaviour
{
    public Transform m_SkinPos; //皮肤位置
    public Transform m_Left;
    public Transform m_Right;
    public PlayerCannon playerSkin;
    public PlayerCannon leftSkin;
    public PlayerCannon rightSkin;
    /// <summary>
    /// Renderers of the current skin, cached by UpdateSkin and recoloured during the end-of-round
    /// flash and in GameEnd.
    /// </summary>
    private SpriteRenderer[] skinImages;
    public GameObject m_BulletPos;

    private EnemyItem m_EnemyItem;
    private RectTransform rectTransform;
    public bool IsEnd;//结束
    private float timer;//计时器
    private float moveTimer;//移动计时器
    private float damping = 15.0f;//移动速度
    private float reviveTimer = 3;         //复活计时器
    private int life = 1;
    private bool isback;
    /// <summary>
    /// 生命
    /// </summary>
    public int m_Life
    {
        get { return this.life; }
        // Runs on every assignment, but the death sequence fires only while the state is Gaming.
        // Because the state is changed inside, the sequence cannot repeat for the same death.
        set
        {
            this.life = value;
            if (this.life <= 0 && Singleton.Instance.m_GameMgr.m_GameState == GameState.Gaming)//结束的时候
            {
                Singleton.Instance.m_MusicMgr.PlayerSound("hurt");//碎玻璃声
                Handheld.Vibrate();//手机震动
                Singleton.Instance.m_GameMgr.m_CameraShake.ShakeOnce(2, 10, 2);//撞击震动
                // A revive is offered when a Revive ad is available or at least one heart remains;
                // otherwise the round goes straight to the result.
                if (Singleton.Instance.m_GSdk.AdAvailable("Revive") || Singleton.Instance.m_GameDataMgr.m_HeartNum > 0)
                {
                    Singleton.Instance.m_UIMgr.Show(ViewName.Relife, new ReliveView());
                    Singleton.Instance.m_GameMgr.m_GameState = GameState.Relife;//设置游戏状态 玩家 死亡
                }
                else
                {
                    Singleton.Instance.m_GameMgr.m_GameState = GameState.Result;
                }
                Singleton.Instance.m_GameMgr.m_EnemyControl.Pause();
                Singleton.Instance.m_GameMgr.m_ItemControl.Pause();

                // Starts the red/white flash that OnUpdate plays for 1.5 seconds before calling
                // GameEnd.
                this.IsEnd = true;
                this.timer = 0;
            }
        }
    }
    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        UpdateSkin();
    }

    private void UpdateSkin()
    {
        Td_Weapon.Param param = null;
        if (Singleton.Instance.m_GameDataMgr.IsWeaponRandom)
        {
            List<Td_Weapon.Param> list = TableMgr.Instance.GetWeaponList();
            List<Td_Weapon.Param> unLockList = new List<Td_Weapon.Param>();
            for (int i = 0; i < list.Count; i++)
            {
                if (Singleton.Instance.m_GameDataMgr.IsUnLockWeapon(list[i].Id))
                {
                    unLockList.Add(list[i]);
                }
            }
            // Unity's integer Range excludes its upper bound, so this picks an index from 1 to
            // Count - 1. With a single unlocked weapon, Range(1, 1) returns 1, which the clamp
            // below turns into 0.
            int index = UnityEngine.Random.Range(1, unLockList.Count);
            if (index == unLockList.Count)
            {
                index = unLockList.Count - 1;
            }
            param = unLockList[index];

        }
        else
        {
            param = TableMgr.Instance.GetWeapon(Singleton.Instance.m_GameDataMgr.m_WeaponId);
        }
        // ClearList destroys the old skin immediately, so the component lookups below only find
        // the new one.
        Gutil.ClearList(this.m_SkinPos);
        this.playerSkin = Gutil.InstanceGameObject(param.PathCannon, this.m_SkinPos.gameObject).AddComponent<PlayerCannon>();
        this.playerSkin.speed = param.Speed;
        this.playerSkin.WeaponId = param.Id;
        this.skinImages = this.m_SkinPos.GetComponentsInChildren<SpriteRenderer>();
        Collider2D[] cs = this.m_SkinPos.GetComponentsInChildren<Collider2D>();


        for (int j = 0; j < cs.Length; j++)
        {
            // Every collider in the new skin forwards its trigger hits to this player.
            cs[j].gameObject.AddComponent<OnTriggerEnter2DEvent>().Init(this.OnTriggerEnter2DEvent);
        }
    }

    private void Awake()
    {
        // Requires children named skin, Left and Right somewhere under this object; the event
        // registered here is removed in OnDestroy.
        this.m_SkinPos = Gutil.FindChildInParent("skin", transform).GetComponent<Transform>();
        this.m_Left = Gutil.FindChildInParent("Left", transform).GetComponent<Transform>();
        this.m_Right = Gutil.FindChildInParent("Right", transform).GetComponent<Transform>();
        Singleton.Instance.m_EventMgr.AddEvent(EventName.UpdatePlayer, UpdateSkinCallBack);
    }

    private void OnDestroy()
    {
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.UpdatePlayer, UpdateSkinCallBack);
    }

    private void UpdateSkinCallBack(int id, object param)
    {
        this.UpdateSkin();
    }

    private float successMoveTimer;//进入关卡时无敌时间
    private bool isMoveIn;
    private bool isMoveOut;
    private bool IsSuccessMove = true;
    public void OnUpdate()
    {
        // && binds tighter than ||, so this branch runs while Gaming, or while Ready as long as
        // IsSuccessMove is still true.
        if (Singleton.Instance.m_GameMgr.m_GameState == GameState.Gaming || Singleton.Instance.m_GameMgr.m_GameState == GameState.Ready && IsSuccessMove)
        {
            if (Singleton.Instance.m_GameMgr.m_GameState == GameState.Ready)
            {
                // In Ready the player gets 2 seconds here. Then IsSuccessMove turns false, and
                // later Ready frames fall to the idle back-and-forth branch at the end until
                // Gaming sets it true again.
                if (successMoveTimer < 2)
                {
                    IsSuccessMove = true;
                    successMoveTimer += Time.deltaTime;
                }
                else
                {
                    IsSuccessMove = false;
                    successMoveTimer = 0;
                }
            }
            else
            {
                IsSuccessMove = true;
            }
            if (Input.touchCount > 0)//触摸移动
            {
                // Maps the first touch's pixel x to a world x from -5 to 5; for example, pixel 810
                // on a 1080-wide screen gives 270 / 1080 * 10 = 2.5. The lerp uses unscaled time,
                // so the player still follows the touch while time scale is changed.
                transform.position = Vector3.Lerp(transform.position, new Vector3((Input.GetTouch(0).position.x - Screen.width / 2) / Screen.width * 10, transform.position.y, transform.position.z), Time.unscaledDeltaTime * damping);
            }
            //横向身体移动
            if (Singleton.Instance.m_GameMgr.m_ItemControl.m_ItemType == ItemType.Wingman)//双人模式
            {
                if (isMoveIn)
                {
                    if (leftSkin != null)
                    {
                        if (moveTimer < 1)
                        {
                            // Dividing by 3 makes the slide-in take about three seconds, and
                            // lerping from the current position with a growing factor eases both
                            // cannons toward their anchors. The right cannon is created and
                            // destroyed together with the left, so one null check covers both.
                            moveTimer += Singleton.Instance.m_GameMgr.m_UnScaleDeltaTime / 3;
                            leftSkin.transform.localPosition = Vector3.Lerp(leftSkin.transform.localPosition, Vector3.zero, moveTimer);
                            rightSkin.transform.localPosition = Vector3.Lerp(rightSkin.transform.localPosition, Vector3.zero, moveTimer);
                        }
                        else
                        {
                            isMoveIn = false;
                            moveTimer = 0;
                        }
                    }
                }

            }
            else
            {
                if (leftSkin != null)
                {
                    if (moveTimer < 1)
                    {
                        moveTimer += Singleton.Instance.m_GameMgr.m_UnScaleDeltaTime;
                        // Outside wingman mode the side cannons slide off by a screen width in
                        // about a second and are then destroyed. Once destroyed they compare equal
                        // to null, which ends this block.
                        leftSkin.transform.localPosition = Vector3.Lerp(leftSkin.transform.localPosition, new Vector3(-Screen.width, 0), moveTimer);
                        rightSkin.transform.localPosition = Vector3.Lerp(rightSkin.transform.localPosition, new Vector3(Screen.width, 0), moveTimer);
                    }
                    else
                    {
                        Destroy(leftSkin.gameObject);
                        Destroy(rightSkin.gameObject);
                        moveTimer = 0;
                    }
                }
            }

            if (IsRevive)
            {
                reviveTimer -= Singleton.Instance.m_GameMgr.m_DeltaTime;
                if (reviveTimer > 0)
                {
                    // Blinks in 0.3-second cycles, hiding the skin while the remainder exceeds
                    // 0.15. Example: with 2.9 seconds left, 2.9 % 0.3 = 0.2, so the skin is
                    // hidden.
                    if (reviveTimer % 0.3 > 0.15)
                    {
                        m_SkinPos.gameObject.SetActive(false);
                    }
                    else
                    {
                        m_SkinPos.gameObject.SetActive(true);
                    }
                }
                else
                {
                    IsRevive = false;
                    m_SkinPos.gameObject.SetActive(true);
                }
            }
        }
        else if (Singleton.Instance.m_GameMgr.m_GameState == GameState.Result || Singleton.Instance.m_GameMgr.m_GameState == GameState.Relife)
        {
            if (IsEnd)
            {
                if (timer < 1.5f)
                {
                    timer += Time.unscaledDeltaTime;

                    // Toggles every 0.1 seconds of unscaled time. It also tints the life label of
                    // the enemy that caused the death, when one was recorded.
                    if (timer % 0.2f > 0.1f)
                    {
                        for (int i = 0; i < this.skinImages.Length; i++)
                        {
                            this.skinImages[i].color = Color.red;
                        }
                        if (m_EnemyItem != null)
                        {
                            m_EnemyItem.lbl_EnemyLife.color = Color.red;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < this.skinImages.Length; i++)
                        {
                            this.skinImages[i].color = Color.white;
                        }
                        if (m_EnemyItem != null)
                        {
                            m_EnemyItem.lbl_EnemyLife.color = Color.white;
                        }
                    }
                }
                else
                {
                    GameEnd();
                }
                if (leftSkin != null)
                {
                    if (moveTimer < 1)
                    {
                        moveTimer += Singleton.Instance.m_GameMgr.m_UnScaleDeltaTime;
                        leftSkin.transform.localPosition = Vector3.Lerp(leftSkin.transform.localPosition, new Vector3(-Screen.width, 0), moveTimer);
                        rightSkin.transform.localPosition = Vector3.Lerp(rightSkin.transform.localPosition, new Vector3(Screen.width, 0), moveTimer);
                    }
                    else
                    {
                        Destroy(leftSkin.gameObject);
                        Destroy(rightSkin.gameObject);
                        moveTimer = 0;
                    }
                }
            }
        }
        else if (Singleton.Instance.m_GameMgr.m_GameState == GameState.Begin || Singleton.Instance.m_GameMgr.m_GameState == GameState.Ready && !IsSuccessMove)
        {
            // Idle patrol: walks at 2 units per second between local x -2.5 and 2.5 and flips
            // direction at each end.
            if (isback)
            {
                transform.localPosition += new Vector3(2 * Time.deltaTime,0);
                if (transform.localPosition.x >= 2.5f)
                {
                    isback = false;
                }
            }
            else
            {
                transform.localPosition -= new Vector3(2 * Time.deltaTime, 0);
                if (transform.localPosition.x <= -2.5f)
                {
                    isback = true;
                }
            }
          
        }
    }
    /// <summary>
    /// 设置双人
    /// </summary>
    public void SetWingman(bool state)
    {
        // Only adding is handled here; removal happens in OnUpdate once the item type is no longer
        // Wingman. A second call while the cannons exist does nothing.
        if (state)
        {
            if (leftSkin == null)
            {
                // Integer Range excludes 18, so each side gets a random weapon id from 1 to 17.
                // The cannons start off-screen at local x -10 and 10 and are drawn translucent.
                Td_Weapon.Param param = TableMgr.Instance.GetWeapon(Random.Range(1, 18));
                leftSkin = Gutil.InstanceGameObject(param.PathCannon, this.m_Left.gameObject).AddComponent<PlayerCannon>();
                leftSkin.SetColor(true);
                leftSkin.transform.localPosition = new Vector3(-10, 0);
                leftSkin.speed = param.Speed;
                Td_Weapon.Param param1 = TableMgr.Instance.GetWeapon(Random.Range(1, 18));
                rightSkin = Gutil.InstanceGameObject(param1.PathCannon, this.m_Right.gameObject).AddComponent<PlayerCannon>();
                rightSkin.SetColor(true);
                rightSkin.transform.localPosition = new Vector3(10, 0);
                isMoveIn = true;
                rightSkin.speed = param1.Speed;
            }
        }
    }
    bool IsRevive;
    /// <summary>
    /// 设置复活
    /// </summary>
    public void SetRevive()
    {
        // Gives 3 seconds in which collisions are ignored and OnUpdate blinks the skin.
        IsRevive = true;
        reviveTimer = 3;
       
    }

    public void GameEnd()
    {
        // Enemies and items resume only in Result; in Relife they stay paused.
        if (Singleton.Instance.m_GameMgr.m_GameState == GameState.Result)
        {
            Singleton.Instance.m_GameMgr.m_EnemyControl.GoOn();
            Singleton.Instance.m_GameMgr.m_ItemControl.GoOn();
        }
        this.timer = 0;
        this.IsEnd = false;
        for (int i = 0; i < this.skinImages.Length; i++)
        {
            // Destroyed or missing renderers are skipped.
            if (this.skinImages[i] == null)
                continue;
            this.skinImages[i].color = Color.white;
        }
        if (m_EnemyItem != null)
        {
            m_EnemyItem.lbl_EnemyLife.color = Color.white;
        }
    }


    private void OnTriggerEnter2DEvent(Collider2D collision)//碰撞检测
    {
        if (IsRevive)
        {
            return;
        }
        // m_Life-- goes through the setter, so the death sequence has already run by the time the
        // killing enemy is stored for the flash.
        if (collision.tag == "Enemy" || collision.tag == "EnemyItemBall")
        {
            this.m_Life--;
            if (m_Life <= 0)
            {
                m_EnemyItem = collision.GetComponent<EnemyItem>();
            }
        }
    }

    public void ChangeSmall(bool state)//大小缩放
    {
        if (state)
        {
            // Scale is 0.6 when shrunk and 0.8 otherwise.
            transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
        }
        else
        {
            transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }
    }
}
