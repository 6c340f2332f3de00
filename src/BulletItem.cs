/*
 * Moves one pooled bullet each frame, using the controller's current m_BulletType rather than a
 * type of its own, so changing that type changes every live bullet. Straight bullets rise and ease
 * sideways into their row, fan bullets fly along their own rotation, and homing bullets rise
 * briefly before chasing a random enemy. Leaving past local y 20, or 20 seconds of homing, returns
 * the bullet through RemoveBullet.
 */
using UnityEngine;

public class BulletItem : MonoBehaviour {

    private bool isSetLine;
    private float m_Speed;
    float timer;

    EnemyItem target;

    public bool m_IsWingmanBullet;
    private GameObject m_Rock;
    private TrailRenderer m_RockEffect;
    private float rowIndex;
    private float rowNum;
    private float moveX;
    public BoxCollider2D m_BoxCollider;

    private SpriteRenderer spr_Bullet;

    public BulletItem() { 
    }

    private void Awake()
    {
        m_Rock = Gutil.FindChildInParent("Rock",this.transform);
        m_BoxCollider = GetComponent<BoxCollider2D>();
        spr_Bullet = Gutil.FindChildInParent("Image", this.transform).GetComponent<SpriteRenderer>();
        m_RockEffect = Gutil.FindChildInParent("RockEffect",this.transform).GetComponent<TrailRenderer>();
    }

    public void OnUpdate()
    {
        if (Singleton.Instance.m_GameMgr.m_BulletControl.m_BulletType==BulletType.Normal)
        {
            //让子弹向y轴正方向发射
            transform.Translate(Vector3.up * Singleton.Instance.m_GameMgr.m_BulletSpeed * Singleton.Instance.m_GameMgr.m_UnScaleDeltaTime, Space.World);
            // Eases x toward the row slot: rowIndex times 0.22, minus half the row span, plus the
            // x saved by SetLine. For three rows the offsets are -0.22, 0 and 0.22. The factor
            // local y / 0.5 puts the bullet fully in its slot from y 0.5 on.
            transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3((rowIndex * 0.22f - ((rowNum - 1) / 2) * 0.22f)  + moveX, transform.localPosition.y),transform.localPosition.y/0.5f);
            //给出一个最大范围  当子弹跑出屏幕的时候  移除
            if (transform.localPosition.y > 20) 
            {
                Singleton.Instance.m_GameMgr.m_BulletControl.RemoveBullet(this);
            }
        }
        else if (Singleton.Instance.m_GameMgr.m_BulletControl.m_BulletType == BulletType.Scattering)
        {
            //让子弹向y轴正方向发射
            transform.Translate(Vector3.up * Singleton.Instance.m_GameMgr.m_BulletSpeed * Singleton.Instance.m_GameMgr.m_UnScaleDeltaTime, Space.Self);
            //给出一个最大范围  当子弹跑出屏幕的时候  移除
            if (transform.localPosition.y > 20)
            {
                Singleton.Instance.m_GameMgr.m_BulletControl.RemoveBullet(this);
            }
        }
        else if (Singleton.Instance.m_GameMgr.m_BulletControl.m_BulletType == BulletType.Follow)
        {
            // Homing bullets fly straight until local y 0.3 before any targeting.
            if (transform.localPosition.y < 0.3f)
            {
                transform.Translate(Vector3.up * Singleton.Instance.m_GameMgr.m_BulletSpeed * Singleton.Instance.m_GameMgr.m_UnScaleDeltaTime, Space.Self);
                return;
            }
            // A missing or inactive target is replaced by a random entry of m_ListEnemy; with no
            // enemies the bullet takes the drifting branch below.
            if (target == null || !target.gameObject.activeSelf)
            {
                //目标死亡
                if (Singleton.Instance.m_GameMgr.m_EnemyControl.m_ListEnemy.Count > 0)
                {
                    target= Singleton.Instance.m_GameMgr.m_EnemyControl.m_ListEnemy[UnityEngine.Random.Range(0, Singleton.Instance.m_GameMgr.m_EnemyControl.m_ListEnemy.Count)];
                }
            }
            timer += Singleton.Instance.m_GameMgr.m_UnScaleDeltaTime;
            // Removal does not return, so this frame's movement still runs.
            if (timer > 20)
            { 
                Singleton.Instance.m_GameMgr.m_BulletControl.RemoveBullet(this);
            }
            //子弹跟踪敌人
            if (target == null || !target.gameObject.activeSelf)
            {
                // Without a target, the bullet eases toward a point at the player's x and height
                // 20, spinning randomly around it.
                Vector3 targetPos = new Vector3(Singleton.Instance.m_GameMgr.m_Player.transform.position.x, 20);
                transform.position = Vector3.Lerp(transform.position, targetPos, Singleton.Instance.m_GameMgr.m_UnScaleDeltaTime * 6f);
                if (m_Rock != null && target != null)
                {
                    m_Rock.transform.up = target.transform.position - transform.position;
                }
                transform.RotateAround(targetPos,Vector3.forward, Singleton.Instance.m_GameMgr.m_UnScaleDeltaTime * UnityEngine.Random.Range(-500, 500));
                if (transform.localPosition.y > 20)
                {
                    Singleton.Instance.m_GameMgr.m_BulletControl.RemoveBullet(this);
                }
            }
            else
            {
                // With a target, the bullet closes in by 5 times the frame time, points Rock at
                // the enemy and jitters around it.
                transform.position = Vector3.Lerp(transform.position, target.transform.position, Singleton.Instance.m_GameMgr.m_UnScaleDeltaTime * 5);
                m_Rock.transform.up = target.transform.position - transform.position;
                transform.RotateAround(target.transform.position, Vector3.forward, Singleton.Instance.m_GameMgr.m_UnScaleDeltaTime * UnityEngine.Random.Range(-200, 200));
            }
        }
    }



    /// <summary>
    /// Hides or shows the Rock child: GetBullet passes false and BuildFollow passes true.
    /// </summary>
    public void Init(bool state = false)
    {
        m_Rock.SetActive(state);
    }

    public void SetLine(float rowIndex,float rowNum)
    { 
        this.isSetLine = true;
        this.rowNum = rowNum;
        this.rowIndex = rowIndex;
        // moveX is the local x at this call, used as the row's base.
        moveX = this.transform.localPosition.x;
    }


    public void InitSkin()
    {
        if (Gutil.SkinChangeColor())
        {
            spr_Bullet.sprite = Gutil.GetUISpriteByPath("Sprite/Bullet/play_icon_bullet_white");
        }else
        {
            spr_Bullet.sprite = Gutil.GetUISpriteByPath("Sprite/Bullet/play_icon_bullet");
        }
    }

    public void SetTime()
    {
        timer = 0;
    }
}
