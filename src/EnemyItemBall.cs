/*
 * Runs one item ball that glides in from a screen side, is then launched into a physics fall, and
 * breaks into an item after enough bullet hits. The owner calls Init to spawn it and onUpdate
 * every frame. OnTriggerEnter2D counts hits, grows the ball and swaps its crack sprite. Past the
 * level's life it hands the ball to m_ItemControl and plays a blast. Freezing reaches the ball
 * through m_GameMgr.m_EnemyIceState at spawn and the UpdateIce event afterwards, both handled by
 * Pause and GoOn.
 */
using UnityEngine;

public class EnemyItemBall : MonoBehaviour
{
    private SpriteRenderer spr_Item;
    private SpriteRenderer spr_EnemyIce;

    private TweenScale m_TweenScale;

    /// <summary>
    /// Bullet hits taken so far; it drives the growth, crack sprite, rock animation and break test.
    /// </summary>
    private float hitPoint = 0f;
    private Rigidbody2D m_Rigidbody2d;
    private Animation m_Rock;

    /// <summary>
    /// True spawns at x = -6 and travels right; false spawns at x = 6 and travels left. It also
    /// sets the launch direction and spin sign.
    /// </summary>
    private bool m_IsClock = false;
    /// <summary>
    /// Set once the ball goes to BuildItem, so later hits cannot build a second item; Init clears
    /// it.
    /// </summary>
    private bool isCreate = false;
    private Vector3 m_Velocity;
    private float moveSpeed = 0.1f;
    private float rotateSpeed = 1f;
    private bool IsInGame = true;

    private int m_EnemyLevel = 3;

    private Color[] m_EffectColor = {
        new Color(255f/255f, 51f/255f, 51f/255f,1f),
        new Color(255f/255f, 102f/255f, 51f/255f,1f),
        new Color(255f/255f, 153f/255f, 51f/255f,1f),
        new Color(255f/255f, 187f/255f, 51f/255f,1f),
        new Color(255f/255f, 221f/255f, 51f/255f,1f),
        new Color(255f/255f, 255f/255f, 77f/255f,1f),
        new Color(170f/255f, 196f/255f, 35f/255f,1f),
        new Color(116f/255f, 166f/255f, 66f/255f,1f),
        new Color(46f/255f, 138f/255f, 230f/255f,1f),
        new Color(109f/255f, 61f/255f, 204f/255f,1f),
    };
    void Awake()
    {
        m_Rigidbody2d = GetComponent<Rigidbody2D>();
        spr_Item = Gutil.FindChildInParent("spr_Item", transform).GetComponent<SpriteRenderer>();
        spr_EnemyIce = Gutil.FindChildInParent("spr_EnemyIce", transform).GetComponent<SpriteRenderer>();

        transform.localScale = new Vector3(0.35f, 0.35f, 0.35f);
        spr_Item.material.color = Color.white;

        m_Rock = Gutil.FindChildInParent("Rock", transform).GetComponent<Animation>();
        // Hit pulse: begin and end both start at one, so nothing changes until a hit raises end to
        // 1.3 and plays a 0.1 second tween.
        m_TweenScale = spr_Item.gameObject.AddComponent<TweenScale>();
        m_TweenScale.IsLoop = false;
        m_TweenScale.begin = Vector3.one;
        m_TweenScale.end = Vector3.one;
        m_TweenScale.costTime = 0.1f;

        Singleton.Instance.m_EventMgr.AddEvent(EventName.UpdateIce, UpdateIceCallback);
    }
    void OnDestroy()
    {
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.UpdateIce, UpdateIceCallback);
    }
    public void Init()
    {
        m_Rigidbody2d.gravityScale = 0f;
        m_IsClock = Random.Range(0f, 1f) > 0.5f;
        IsInGame = true;
        transform.localPosition = new Vector3(m_IsClock ? -6f : 6f, Random.Range(5f, 12f));

        // A ball spawned during a freeze shows its ice and is made kinematic before it moves.
        if (Singleton.Instance.m_GameMgr.m_EnemyIceState)
        {
            spr_EnemyIce.gameObject.SetActive(true);
            Pause();
        }
        else
        {
            spr_EnemyIce.gameObject.SetActive(false);
        }

        isCreate = false;
    }

    public void onUpdate()
    {
        if(IsInGame)
        {
            transform.Translate(m_IsClock ? new Vector3(moveSpeed, 0, 0) : new Vector3(-moveSpeed, 0, 0));

            // Velocity is zeroed on every glide call, so the body does not drift while the
            // transform is moved directly.
            m_Rigidbody2d.velocity = Vector2.zero;

            // Crossing x = -4.5 (or 4.5 from the right) ends the glide: IsInGame goes false and a
            // 100 unit force pushes the ball inward, after which physics moves it.
            if (transform.localPosition.x > -4.5f && m_IsClock)
            {

                m_Rigidbody2d.velocity = Vector2.zero;
                IsInGame = false;

                m_Rigidbody2d.simulated = true;

                m_Rigidbody2d.AddForce(new Vector2(100f, 0));
            }
            if (transform.localPosition.x < 4.5f && !m_IsClock)
            {
                m_Rigidbody2d.velocity = Vector2.zero;
                IsInGame = false;

                m_Rigidbody2d.simulated = true;

                m_Rigidbody2d.AddForce(new Vector2(-100f, 0));
            }

        }
        else
        {
            // After release, gravity is on and the ball spins toward its travel; rotateSpeed is 0
            // while frozen.
            m_Rigidbody2d.gravityScale = 1f;
            transform.Rotate(m_IsClock ?  new Vector3(0, 0, rotateSpeed) : new Vector3(0, 0, -rotateSpeed));
        }

        // Catches balls that were below y = 2 when the freeze event arrived, once they rise past
        // it.
        if (Singleton.Instance.m_GameMgr.m_EnemyIceState)
        {
            if (transform.localPosition.y > 2f && !m_Rigidbody2d.isKinematic)
            {
                Pause();
            }
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Bullet")
        {
            BulletItem bullet = collision.GetComponent<BulletItem>();
            // A disabled collider marks a spent bullet, so one bullet never counts twice.
            if (!bullet.m_BoxCollider.enabled)
                return;
            hitPoint += 1;
            bullet.m_BoxCollider.enabled = false;
            m_TweenScale.end = new Vector3(1.3f, 1.3f, 1.3f);
            m_TweenScale.Play();

            // The rock shake starts above 70% of the life: with life 10, from the 8th hit.
            if (hitPoint > GetItemBallLife() * 0.7f)
            {
                m_Rock.Play("aniRock");
            }
            // Size grows linearly from 0.35 to 1.0 at full life: 5 hits of 10 gives 0.35 + 0.65 *
            // 0.5 = 0.675.
            transform.localScale = new Vector3(0.35f, 0.35f, 0.35f) + new Vector3(0.65f, 0.65f, 0.65f) * (hitPoint / GetItemBallLife());
            ChangeCrack();

            // Breaks only when hits exceed the life, so life 10 breaks on the 11th hit; the ball
            // leaves m_ItemControl's list before BuildItem gets it.
            if (hitPoint > GetItemBallLife() && !isCreate)
            {
                isCreate = true;
                Singleton.Instance.m_GameMgr.m_ItemControl.RemoveItemBall(this);

                Singleton.Instance.m_GameMgr.m_ItemControl.BuildItem(this);

                if (Singleton.Instance.m_GameDataMgr.m_MobileOpen)
                    Singleton.Instance.m_GSdk.Shake(20, 1);
                InitEffect();
            }
            Singleton.Instance.m_GameMgr.m_BulletControl.RemoveBullet(bullet);
        }

    }

    /// <summary>
    /// Life rises by 5 per band of five action levels: up to 5 gives 10, above 5 through 10 gives
    /// 15, and above 25 gives 35; level 12 gives 20.
    /// </summary>
    private float GetItemBallLife()
    {
        if (Singleton.Instance.m_GameDataMgr.m_ActionLevel <= 5)
            return 10f;
        if (Singleton.Instance.m_GameDataMgr.m_ActionLevel > 5 && Singleton.Instance.m_GameDataMgr.m_ActionLevel <= 10)
            return 15f;
        if (Singleton.Instance.m_GameDataMgr.m_ActionLevel > 10 && Singleton.Instance.m_GameDataMgr.m_ActionLevel <= 15)
            return 20f;
        if (Singleton.Instance.m_GameDataMgr.m_ActionLevel > 15 && Singleton.Instance.m_GameDataMgr.m_ActionLevel <= 20)
            return 25f;
        if (Singleton.Instance.m_GameDataMgr.m_ActionLevel > 20 && Singleton.Instance.m_GameDataMgr.m_ActionLevel <= 25)
            return 30f;
        return 35f;
    }

    void InitEffect()
    {
        // m_EnemyLevel is fixed at 3, so the base scale is 3 * 0.5 + 1 = 2.5: skin 1007 uses
        // "blast" at 2.5 * 6 = 15, other skins "blast02" at 2.5 * 3 = 7.5.
        if (Singleton.Instance.m_GameMgr.m_Wall.m_skin.SkinId != 1007)
        {
            GameObject effect01 = EffectMgr.Instance.ShowEffectOut("blast02", this.gameObject, Vector3.zero, m_EffectColor[Random.Range(0, m_EffectColor.Length)], false);
            effect01.transform.localScale = new Vector3(m_EnemyLevel * 0.5f + 1f, m_EnemyLevel * 0.5f + 1f, m_EnemyLevel * 0.5f + 1f) * 3;
        }

        else
        {
            GameObject effect01 = EffectMgr.Instance.ShowEffectOut("blast", this.gameObject, Vector3.zero, m_EffectColor[Random.Range(0, m_EffectColor.Length)], false);
            effect01.transform.localScale = new Vector3(m_EnemyLevel * 0.5f + 1f, m_EnemyLevel * 0.5f + 1f, m_EnemyLevel * 0.5f + 1f) * 6;
        }

        // The extra effect is parented to the wall, not the ball, and placed at the ball's world
        // position.
        if (Singleton.Instance.m_GameMgr.m_Wall.m_skin.SkinId == 1005)
        {
            EnemyEffect effect2 = Gutil.InstanceGameObject("Effect/EnemyEffect", Singleton.Instance.m_GameMgr.m_Wall.gameObject).AddComponent<EnemyEffect>();
            effect2.transform.position = transform.position;
            effect2.Init(m_EffectColor[Random.Range(0, m_EffectColor.Length)]);
            effect2.transform.localScale = new Vector3(m_EnemyLevel * 0.2f + 1f, m_EnemyLevel * 0.2f + 1f, m_EnemyLevel * 0.2f + 1f);
        }
    }

    private void ChangeCrack()
    {
        // The crack sprite steps every 5 hits regardless of life: 0–4 hits use 1, 5–9 use 2, and
        // 25 or more use 6; 7 hits loads prop_crack_2.
        int level = 1;

        if (hitPoint < 5)
            level = 1;
        else if (hitPoint >= 5 && hitPoint < 10)
            level = 2;
        else if (hitPoint >= 10 && hitPoint < 15)
            level = 3;
        else if (hitPoint >= 15 && hitPoint < 20)
            level = 4;
        else if (hitPoint >= 20 && hitPoint < 25)
            level = 5;
        else
            level = 6;

        spr_Item.sprite = Gutil.GetUISpriteByPath("Sprite/ItemCrack/prop_crack_" + level);
    }

    /// <summary>
    /// GoOn reverses this; a second Pause before GoOn saves a zero velocity.
    /// </summary>
    public void Pause()
    {
        m_Velocity = m_Rigidbody2d.velocity;
        m_Rigidbody2d.isKinematic = true;
        m_Rigidbody2d.velocity = Vector3.zero;

    }

    public void GoOn()
    {
        m_Rigidbody2d.isKinematic = false;
        m_Rigidbody2d.velocity = m_Velocity;
    }

    private void UpdateIceCallback(int id, object param)
    {
        bool state = (bool)param;
        spr_EnemyIce.gameObject.SetActive(state);

        if (state)
        {
            // Balls below y = 2 only show ice; onUpdate freezes them if they rise past it.
            if (transform.localPosition.y < 2f)
                return;
            Pause();
            rotateSpeed = 0f;
        }
        else
        {
            GoOn();
            rotateSpeed = 1f;

            // Zero after GoOn means the saved velocity was zero, as for a ball paused while
            // gliding. Such a ball is launched inward here, as onUpdate does at the release line.
            if (m_Rigidbody2d.velocity == Vector2.zero)
            {
                if (m_IsClock)
                {
                    m_Rigidbody2d.velocity = Vector2.zero;
                    IsInGame = false;

                    m_Rigidbody2d.simulated = true;

                    m_Rigidbody2d.AddForce(new Vector2(100f, 0));
                }
                if (!m_IsClock)
                {
                    m_Rigidbody2d.velocity = Vector2.zero;
                    IsInGame = false;

                    m_Rigidbody2d.simulated = true;

                    m_Rigidbody2d.AddForce(new Vector2(-100f, 0));
                }
             }
        }
    }
}
