/*
 * Drives one enemy ball from spawn to removal. Init gives it a level, life and direction. While
 * IsInGame, OnUpdate slides it sideways with physics velocity held at zero; once it passes the
 * edge distance, gravity, rotation and a sideways push take over, and OnFixedUpdate bounces it up
 * from a floor height. Bullet hits lower m_Life, whose setter updates the label and tint; at life
 * below 1 it splits into a lower level or may drop a coin, then removes itself through
 * EnemyControl. Freeze, life-reset and bomb events are subscribed in Awake and dropped in
 * OnDestroy, and Pause/GoOn save and restore velocity around freezes.
 */
using TMPro;
using UnityEngine;

public class EnemyItem : MonoBehaviour
{

    /// <summary>
    /// Level 0 is the smallest. m_EnemySize indexes a four-entry table with it and InitEffect's
    /// shake switch covers 0 to 3, so those are the levels the size and shake code supports.
    /// </summary>
    private int enemyLevel = 0;

    public int m_EnemyLevel
    {
        get
        {
            return enemyLevel;
        }
        set
        {
            enemyLevel = value;
            // Scale grows by half of the 0.35 base per level: level 0 gives 0.35, level 2 gives
            // 0.35 * 2 = 0.7.
            transform.localScale = new Vector3(0.35f, 0.35f, 0.35f) * (enemyLevel * 0.5f + 1); ;
        }
    }

    /// <summary>
    /// Used as the multiplier on the bounce force in OnFixedUpdate. For example, level 3 with a
    /// camera x scale of 1 gives 3.
    /// </summary>
    public float m_EnemySize
    {
        get
        {
            return m_EnemySizeLevel[m_EnemyLevel] * Singleton.Instance.m_GameMgr.m_Camera.transform.localScale.x;
        }
    }

    private float life;

    /// <summary>
    /// Every assignment refreshes the label and tint, and every assignment below 1 runs the whole
    /// death path. Init assigns life before level, so a life below 1 passed to Init dies using the
    /// level the object had before.
    /// </summary>
    public float m_Life
    {
        get
        {
            return life;
        }
        set
        {
            life = value;
            lbl_EnemyLife.text = Gutil.ConvertNum(life);
            spr_EnemyItem.material.color = GetColorValue(life);

            if (life < 1)
            {
                // Vibration only fires when the game data's mobile flag is on.
                if (Singleton.Instance.m_GameDataMgr.m_MobileOpen)
                {
                    Singleton.Instance.m_GSdk.Shake(20, 1);
                }

                InitEffect();
                if (m_EnemyLevel > 0)
                {
                    // Children get half the parent's max life, truncated and floored at 1: max 7
                    // gives 3, max 1 gives 0, which is raised to 1.
                    int deptLife = (int)(m_MaxLife / 2);
                    //最低生命值为1
                    if (deptLife < 1)
                    {
                        deptLife = 1;
                    }

                    // Only enemies above level 0 split, and the pieces are one level lower. The
                    // builder receives this instance before RemoveItem runs below.
                    int level = m_EnemyLevel - 1;
                    Singleton.Instance.m_GameMgr.m_EnemyControl.BuildSplitEnemy(level, deptLife, this);
                }
                else
                {
                    // Integer Random.Range excludes the upper bound, so values are 0 to 99, and
                    // values under 80 give an 80 percent coin chance.
                    int isCreateCoin = UnityEngine.Random.Range(0, 100);
                    if (isCreateCoin < 80)
                    {
                        Singleton.Instance.m_GameMgr.m_CoinControl.BuildCoin(this);
                    }
                    // Only level-0 deaths add to the count here; a splitting parent adds nothing.
                    Singleton.Instance.m_GameMgr.m_EnemyControl.DestroyEnemyCount++;
                }
                Singleton.Instance.m_GameMgr.m_EnemyControl.RemoveItem(this);

            }
        }
    }

    /// <summary>
    /// Shake strength rises with level. A level outside 0 to 3 reuses whatever shakeLevel was
    /// stored last, since it is a field.
    /// </summary>
    private void InitEffect()
    {
        switch (enemyLevel)
        {
            case 0:
                shakeLevel = 0.3f;
                break;
            case 1:
                shakeLevel = 0.6f;
                break;
            case 2:
                shakeLevel = 1.2f;
                break;
            case 3:
                shakeLevel = 2;
                break;
        }
        Singleton.Instance.m_GameMgr.m_CameraShake.ShakeOnce(shakeLevel, 10, 1.5f);

        // Every skin other than 1007 gets a gray blast scaled (level*0.5+1)*3 plus a dust puff at
        // half that. Level 1 gives 4.5 and 2.25.
        if (Singleton.Instance.m_GameMgr.m_Wall.m_skin.SkinId != 1007)
        {
            GameObject effect = EffectMgr.Instance.ShowEffectOut("blast02", this.gameObject, Vector3.zero, new Color(50 / 255f, 51 / 255f, 51 / 255f), false);
            effect.transform.localScale = new Vector3(m_EnemyLevel * 0.5f + 1, m_EnemyLevel * 0.5f + 1, m_EnemyLevel * 0.5f + 1) * 3;

            GameObject effect1 = EffectMgr.Instance.ShowEffect("DustDirtyPoof", this.gameObject, Vector3.zero, false);
            effect1.transform.localScale = new Vector3(m_EnemyLevel * 0.5f + 1, m_EnemyLevel * 0.5f + 1, m_EnemyLevel * 0.5f + 1) *1.5f;
        }
        else
        {
            // Skin 1007 instead gets one blast tinted with a random palette color at six times the
            // level factor.
            GameObject effect2 = EffectMgr.Instance.ShowEffectOut("blast", this.gameObject, Vector3.zero, m_EffectColor[UnityEngine.Random.Range(0, m_EffectColor.Length)], false);
            effect2.transform.localScale = new Vector3(m_EnemyLevel * 0.5f + 1, m_EnemyLevel * 0.5f + 1, m_EnemyLevel * 0.5f + 1) * 6;
        }

        if (Singleton.Instance.m_GameMgr.m_Wall.m_skin.SkinId == 1005)
        {
            // Skin 1005 adds an extra effect parented to the wall object rather than to this
            // enemy, placed at the enemy's world position.
            EnemyEffect enemyEffect = Gutil.InstanceGameObject("Effect/EnemyEffect", Singleton.Instance.m_GameMgr.m_Wall.gameObject).AddComponent<EnemyEffect>();
            enemyEffect.transform.position = transform.position;
            enemyEffect.Init(m_EffectColor[UnityEngine.Random.Range(0, m_EffectColor.Length)]);
            enemyEffect.transform.localScale = new Vector3(m_EnemyLevel * 0.2f + 1, m_EnemyLevel * 0.2f + 1, m_EnemyLevel * 0.2f + 1);
        }
    }

    /// <summary>
    /// Called only from BombCallBack, so bombed enemies get this effect instead of the InitEffect
    /// ones.
    /// </summary>
    private void InitBombEffect()
    {
        GameObject effect = EffectMgr.Instance.ShowEffectOut("ExplosionRoundFire", this.gameObject, Vector3.zero, m_EffectColor[UnityEngine.Random.Range(0, m_EffectColor.Length)], false);
        effect.transform.localScale = new Vector3(m_EnemyLevel * 0.5f + 1, m_EnemyLevel * 0.5f + 1, m_EnemyLevel * 0.5f + 1) * 1f;
    }
    /// <summary>
    /// Ten colors picked uniformly by index for blasts and the bomb effect.
    /// </summary>
    Color[] m_EffectColor = new Color[]{
                new Color(255/255f,51/255f,51/255f),
                new Color(255/255f,102/255f,51/255f),
                new Color(255/255f,153/255f,51/255f),
                new Color(255/255f,187/255f,51/255f),
                new Color(255/255f,221/255f,51/255f),
                new Color(255/255f,255/255f,77/255f),
                new Color(170/255f,196/255f,35/255f),
                new Color(116/255f,166/255f,66/255f),
                new Color(46/255f,138/255f,230/255f),
                new Color(109/255f,61/255f,204/255f)
        };

    /// <summary>
    /// Indexed by level in m_EnemySize; a level above 3 would index past the end.
    /// </summary>
    float[] m_EnemySizeLevel = new float[] { 2.25f, 2.5f, 2.75f, 3f };

    /// <summary>
    /// Returns the tint for a given life and, as side effects, sets the sprite frame and label
    /// placement for skins 1015 and 1016. The m_Life setter calls it on every change, and the hit
    /// effect calls it after damage.
    /// </summary>
    private Color GetColorValue(float hp)
    {
        if (Singleton.Instance.m_GameMgr.m_Wall.m_skin.SkinId == 1015)
        {
            // beginColor and endColor are the hue range in degrees, reset on each call according
            // to the skin.
            beginColor = 160;
            endColor = 255;
        }
        else if (Singleton.Instance.m_GameMgr.m_Wall.m_skin.SkinId == 1016)
        {
            beginColor = 100;
            endColor = 240;
        }
        else
        {
            beginColor = 130;
            endColor = 360;
        }

        // Life is measured against 90 percent of EnemyControl.maxScore. With maxScore 100 and hp
        // 45, hpPercent = 0.5.
        float hpPercent = hp / (Singleton.Instance.m_GameMgr.m_EnemyControl.maxScore * 0.9f);
        float num = 0;
        if (hp < 2)
        {
            // Life under 2 pins the hue to the start of the range.
            num = beginColor;
        }
        else
        {
            // Default skin with hpPercent 0.5: 0.5 * (360 - 130) + 130 = 245 degrees. A higher
            // percent is capped at endColor just below.
            num = hpPercent * (endColor - beginColor) + beginColor;
        }

        if (num > endColor)
        {
            num = endColor;
        }

        Color outColor = Color.white;
        if (Singleton.Instance.m_GameMgr.m_Wall.m_skin.SkinId == 1015)
        {
            // Skin 1015 derives saturation and a hue shift from hpPercent. At 0.5, saturation is
            // 207.5/255 and the hue is (50 - 5)/360.
            float saturation = hpPercent * 95 + 160;
            float luminance = hpPercent * 10; ;

            if (hp < 2)
            {
                // Low life gives zero saturation, which is white at full value, and the first
                // sprite frame.
                luminance = 40;
                saturation = 0;
                spr_EnemyItem.sprite = Gutil.GetUISpriteByPath(Singleton.Instance.m_GameMgr.m_Wall.m_skin.BallSkin + "_1");
            }
            else
            {
                // The frame suffix 1 to 5 comes from GetPercentNum, so the sprite itself shows how
                // much life is left.
                spr_EnemyItem.sprite = Gutil.GetUISpriteByPath(Singleton.Instance.m_GameMgr.m_Wall.m_skin.BallSkin + "_" + GetPercentNum(hpPercent));
            }

            outColor = Color.HSVToRGB((50 - luminance) / 360, saturation / 255, 1);
            lbl_EnemyLife.materialForRendering.SetTexture("_FaceTex", null);
            lbl_EnemyLife.transform.localPosition = new Vector3(0, 0.36f, 0);
        }
        else if (Singleton.Instance.m_GameMgr.m_Wall.m_skin.SkinId == 1016)
        {
            float luminance = (hp / (Singleton.Instance.m_GameMgr.m_EnemyControl.maxScore * 0.9f)) * 140;
            if (luminance > 140)
            {
                luminance = 140;
            }

            if (hp < 2)
            {
                luminance = 100;
                spr_EnemyItem.sprite = Gutil.GetUISpriteByPath(Singleton.Instance.m_GameMgr.m_Wall.m_skin.BallSkin + "_1");
            }
            else
            {
                // Skin 1016 also swaps frames by life bucket; its tint stays white below, so only
                // the frame changes.
                spr_EnemyItem.sprite = Gutil.GetUISpriteByPath(Singleton.Instance.m_GameMgr.m_Wall.m_skin.BallSkin + "_" + GetPercentNum(hpPercent));
            }

            lbl_EnemyLife.transform.localPosition = new Vector3(0, 0.36f, 0);
            outColor =  Color.white;
            lbl_EnemyLife.materialForRendering.SetTexture("_FaceTex", null);
        }
        else
        {
            // The default skin centers the label and sets the outline alpha to zero. The tint uses
            // the computed hue with fixed saturation and value.
            lbl_EnemyLife.transform.localPosition = Vector3.zero;
            lbl_EnemyLife.outlineColor = new Color(138 / 255f, 75 / 255f, 0 / 255f, 0f);
            lbl_EnemyLife.materialForRendering.SetTexture("_FaceTex", null);
            outColor = Color.HSVToRGB(num / 360, 198 / 255f, 234 / 255f);
        }

        return outColor;
    }

    /// <summary>
    /// Maps a life fraction to a frame number: 1.2 gives 5, 0.8 gives 4, 0.6 gives 3, 0.3 gives 2,
    /// and anything under 0.25 (including negatives) gives 1.
    /// </summary>
    private int GetPercentNum(float percent)
    {
        if (percent > 1)
        {
            return 5;
        }
        else if (percent >= 0.75f && percent <= 1f)
        {
            return 4;
        }
        else if (percent >= 0.50f && percent < 0.75f)
        {
            return 3;
        }
        else if (percent >= 0.25f && percent < 0.50f)
        {
            return 2;
        }
        else
        {
            return 1;
        }
    }

    /// <summary>
    /// Set from Init's life and reset to 1 by the meteor event. It halves into split children and
    /// scales the bomb score.
    /// </summary>
    public float m_MaxLife { get; set; }
    /// <summary>
    /// True means the enemy spawns at x = -6, slides toward +x and spins with positive z rotation;
    /// false mirrors all three.
    /// </summary>
    public bool m_IsClock;
    //脚本
    private SpriteRenderer spr_EnemyItem;
    public TextMeshProUGUI lbl_EnemyLife;
    private SpriteRenderer spr_EnemyIce;
    public Rigidbody2D m_Rigidbody2d;
    private bool IsInGame;
    private TweenScale m_TweenScale;
    private Animation aniHit;
    private GameObject EffectPosParent;
    private GameObject EffectPos;
    private GameObject m_Rotate;
    private GameObject spr_EnemyLight;
    private Canvas m_Canvas;


    //出现的屏幕方位
    private float[] bornPos = new float[] { 400, 500, 700, 900 };

    /// <summary>
    /// Defaults for the hue range; GetColorValue overwrites both on every call before reading them.
    /// </summary>
    private float beginColor = 130;
    private float endColor = 360;
    /// <summary>
    /// Child parts are looked up by name, so the prefab needs children with these names.
    /// </summary>
    private void Awake()
    {
        spr_EnemyItem = Gutil.FindChildInParent("spr_EnemyItem", transform).GetComponent<SpriteRenderer>();
        lbl_EnemyLife = Gutil.FindChildInParent("lbl_EnemyLife", transform).GetComponent<TextMeshProUGUI>();
        spr_EnemyIce = Gutil.FindChildInParent("spr_EnemyIce", transform).GetComponent<SpriteRenderer>();
        m_Rigidbody2d = GetComponent<Rigidbody2D>();
        m_TweenScale = spr_EnemyItem.gameObject.AddComponent<TweenScale>();
        m_TweenScale.IsLoop = false;
        m_TweenScale.begin = Vector3.one;
        m_TweenScale.end = Vector3.one;
        m_TweenScale.costTime = 0.1f;
        aniHit = spr_EnemyItem.GetComponent<Animation>();
        EffectPosParent = Gutil.FindChildInParent("EffectPosParent", transform);
        EffectPos = Gutil.FindChildInParent("EffectPos", transform);
        m_Canvas = Gutil.FindChildInParent("Canvas", transform).GetComponent<Canvas>();

        m_Rotate = Gutil.FindChildInParent("Rotate", transform);
        spr_EnemyLight = Gutil.FindChildInParent("spr_EnemyLight", transform);

        // Each handler subscribed here is removed in OnDestroy with the same delegate.
        Singleton.Instance.m_EventMgr.AddEvent(EventName.UpdateIce, UpdateIceCallback);
        Singleton.Instance.m_EventMgr.AddEvent(EventName.ChangeEnemyLife, ChangeEnemyLife);
        Singleton.Instance.m_EventMgr.AddEvent(EventName.Bomb, BombCallBack);

        // This skin keeps the sprite on the root, so it does not spin with Rotate, and shows the
        // light. Every other skin puts the sprite under Rotate, so OnUpdate's rotation turns it.
        if (Singleton.Instance.m_GameMgr.m_Wall.m_skin.BallSkin == "Sprite/Ball/play_icon_text_gem_bg_3")
        {
            spr_EnemyLight.SetActive(true);
            spr_EnemyItem.transform.SetParent(transform);
            spr_EnemyItem.transform.localEulerAngles = Vector3.zero;
        }
        else
        {
            spr_EnemyItem.transform.SetParent(m_Rotate.transform);
            spr_EnemyLight.SetActive(false);
        }

        // Skins 15 and 16 skip the base sprite because GetColorValue assigns a frame per life
        // bucket.
        if (Singleton.Instance.m_GameMgr.m_Wall.m_skin.BallSkin != "Sprite/Ball/play_icon_text_gem_bg_15"
            && Singleton.Instance.m_GameMgr.m_Wall.m_skin.BallSkin != "Sprite/Ball/play_icon_text_gem_bg_16")
        {
            spr_EnemyItem.sprite = Gutil.GetUISpriteByPath(Singleton.Instance.m_GameMgr.m_Wall.m_skin.BallSkin);
        }
    }

    /// <summary>
    /// Adds index*10 to each renderer's current order, so repeated calls add up: two calls with 1
    /// raise each by 20. The four layers keep their relative order.
    /// </summary>
    public void ChangeSortLayer(int index)
    {
        spr_EnemyIce.sortingOrder += index * 10;
        spr_EnemyItem.sortingOrder += index * 10;
        m_Canvas.sortingOrder += index * 10;
        SpriteRenderer spr = spr_EnemyLight.GetComponent<SpriteRenderer>();
        spr.sortingOrder += index * 10;
    }

    private void OnDestroy()
    {
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.UpdateIce, UpdateIceCallback);
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.ChangeEnemyLife, ChangeEnemyLife);
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.Bomb, BombCallBack);
    }

    /// <summary>
    ///    爆炸接口 
    /// </summary>
    /// <param name="id"></param>
    /// <param name="param"></param>
    private void BombCallBack(int id, object param)
    {
        // Bypasses the m_Life setter, so a bombed enemy never splits or drops a coin. The score
        // gains its current life plus max life times level, and the count gains 2^level (level 2
        // gives 4).
        InitBombEffect();
        Singleton.Instance.m_GameMgr.m_EnemyControl.DestroyEnemyCount += (int)Mathf.Pow(2, m_EnemyLevel);
        Singleton.Instance.m_GameMgr.m_GameScore += m_Life;
        Singleton.Instance.m_GameMgr.m_GameScore += m_MaxLife * m_EnemyLevel;
        Singleton.Instance.m_GameMgr.m_EnemyControl.RemoveItem(this);
    }

    /// <summary>
    ///  流星
    /// </summary>
    /// <param name="id"></param>
    /// <param name="param"></param>
    private void ChangeEnemyLife(int id, object param)
    {
        // Going through the setter sets the label to 1 and the low-life look without dying,
        // because 1 is not below 1. The next hit kills it, and any split gets children of life 1.
        m_Life = 1;
        m_MaxLife = 1;

        GameObject effect = EffectMgr.Instance.ShowEffect("CloudExplosionGreen", this.gameObject, Vector3.zero, false);
        effect.transform.localScale = new Vector3(m_EnemyLevel * 0.5f + 1, m_EnemyLevel * 0.5f + 1, m_EnemyLevel * 0.5f + 1) * 1f;
    }

    private void UpdateIceCallback(int id, object param)
    {
        // The event carries the freeze state as a bool. Enemies below local y 2 show the ice
        // overlay but keep moving.
        bool isIce = (bool)param;
        spr_EnemyIce.gameObject.SetActive(isIce);

        if (isIce)
        {
            if (transform.localPosition.y < 2)
            {
                return;
            }
            Pause();
            rotateSpeed = 0;
        }
        else
        {
            GoOn();
            rotateSpeed = 1f;
            // Zero velocity after thawing means the enemy was paused while still sliding, where
            // OnUpdate holds velocity at zero. It is pushed into the falling phase with a 100-unit
            // sideways force whose sign depends on its x against the negated edge distance.
            if (m_Rigidbody2d.velocity == Vector2.zero)
            {
                if (m_IsClock)
                {
                    if (transform.localPosition.x < -GetMoveOutDis())
                    {
                        m_Rigidbody2d.velocity = Vector2.zero;
                        IsInGame = false;
                        m_Rigidbody2d.simulated = true;
                        m_Rigidbody2d.AddForce(new Vector2(100, 0));
                    }
                    else
                    {
                        m_Rigidbody2d.velocity = Vector2.zero;
                        IsInGame = false;
                        m_Rigidbody2d.simulated = true;
                        m_Rigidbody2d.AddForce(new Vector2(-100, 0));
                    }
                }
                if (!m_IsClock)
                {
                    if (transform.localPosition.x > -GetMoveOutDis())
                    {
                        m_Rigidbody2d.velocity = Vector2.zero;
                        IsInGame = false;
                        m_Rigidbody2d.simulated = true;
                        m_Rigidbody2d.AddForce(new Vector2(-100, 0));
                    }
                    else
                    {
                        m_Rigidbody2d.velocity = Vector2.zero;
                        IsInGame = false;
                        m_Rigidbody2d.simulated = true;
                        m_Rigidbody2d.AddForce(new Vector2(100, 0));
                    }
                }
            }

        }
    }
    /// <summary>
    /// 初始化生命值
    /// </summary>
    public void Init(int enemyLevel, int life, bool isClock, bool isInGame = true)
    {
        // Rigidbody is made non-kinematic before the freeze check because Pause sets it kinematic
        // and saves the current velocity.
        m_Life = life;
        m_MaxLife = life;
        m_EnemyLevel = enemyLevel;
        IsInGame = isInGame;
        m_IsClock = isClock;
        m_Rigidbody2d.isKinematic = false;
        if (Singleton.Instance.m_GameMgr.m_EnemyIceState)
        {
            spr_EnemyIce.gameObject.SetActive(true);
            Pause();
            rotateSpeed = 0;
        }
        else
        {
            spr_EnemyIce.gameObject.SetActive(false);
            rotateSpeed = 1f;
        }
        if (IsInGame)
        {
            m_Rigidbody2d.gravityScale = 0;
        // Spawn x is one side or the other by direction, and y is a random float from 5 to 12.
        transform.localPosition = new Vector3(m_IsClock?-6:6, UnityEngine.Random.Range(5f,12f));
        }
    }

    /// <summary>
    /// Degrees added per OnUpdate call; set to 0 while frozen.
    /// </summary>
    float rotateSpeed = 1f;
    /// <summary>
    /// Units moved per OnUpdate call, not scaled by elapsed time.
    /// </summary>
    private float moveSpeed = 0.05f;

    private Vector3 m_Velocity;

    /// <summary>
    /// 更新
    /// </summary>
    public void OnUpdate()
    {
        // During the sliding phase, velocity is cleared each call so physics does not move the
        // enemy while Translate does.
        if (IsInGame)
        {
            transform.Translate(m_IsClock ?new Vector3(moveSpeed,0,0): new Vector3(-moveSpeed, 0, 0), Space.Self);
            m_Rigidbody2d.velocity = Vector2.zero;
            //右
            if ((transform.localPosition.x > GetMoveOutDis())&& m_IsClock)
            {
                m_Rigidbody2d.velocity = Vector2.zero;
                IsInGame = false;
                m_Rigidbody2d.simulated = true;
                m_Rigidbody2d.AddForce(new Vector2(100, 0));
            }
            // For the other direction, at level 1 the switch happens once x falls below 4.35, with
            // a -100 push.
            if ((transform.localPosition.x < GetMoveOutDis())&& !m_IsClock)
            {

                m_Rigidbody2d.velocity = Vector2.zero;
                IsInGame = false;
                m_Rigidbody2d.simulated = true;
                m_Rigidbody2d.AddForce(new Vector2(-100, 0));
            }
        }
        else
        {
            // Falling phase: gravity is on and the Rotate child spins each call.
            m_Rigidbody2d.gravityScale = 1;
            m_Rotate.transform.Rotate(m_IsClock ? new Vector3(0,0,rotateSpeed) : new Vector3(0,0,-rotateSpeed));
            // Outside these bounds the enemy is removed and counted as 2^level destroyed, the same
            // amount a bomb adds.
            if (transform.localPosition.y < -30 || transform.localPosition.x < -10
                || transform.localPosition.x > 10)
            {
                Debug.LogError("Error -- " + gameObject.name);
                Singleton.Instance.m_GameMgr.m_EnemyControl.RemoveItem(this);
                Singleton.Instance.m_GameMgr.m_EnemyControl.DestroyEnemyCount += (int)Mathf.Pow(2, m_EnemyLevel);
            }
        }

        if (Singleton.Instance.m_GameMgr.m_EnemyIceState)
        {
            // Catches enemies that rise above y 2 after the freeze began. The isKinematic check
            // keeps a second Pause from saving the already zeroed velocity.
            if (transform.localPosition.y > 2 && !m_Rigidbody2d.isKinematic)
            {
                Pause();
            }
        }
    }

    /// <summary>
    /// The edge moves inward by 0.3 per level: level 3 gives -3.75 for m_IsClock and 3.75
    /// otherwise, so larger enemies stop sliding sooner.
    /// </summary>
    public float GetMoveOutDis()
    {
        if (m_IsClock)
        {
            return -4.65f + 0.3f * enemyLevel;
        }
        else
        {
            return 4.65f - 0.3f * enemyLevel;
        }
    }
    /// <summary>
    /// 物理更新
    /// </summary>
    public void OnFixedUpdate()
    {
        // Below the floor, vertical speed is cleared and an upward force of 260 times m_EnemySize
        // is applied, for example 585 at level 0 with a camera scale of 1. This repeats each
        // physics step until the enemy rises.
        if (transform.localPosition.y < GetDownPos())
        {
            Debug.Log("<color=#00FF2C>OnFixedUpdate --</color> -- ");
            m_Rigidbody2d.velocity = new Vector2(m_Rigidbody2d.velocity.x, 0);
            m_Rigidbody2d.AddForce(new Vector2(0, 260f) * m_EnemySize);
        }
    }

    private float GetDownPos()
    {
        // The floor rises 0.3 per level: -2 at level 0, -1.1 at level 3.
        return -2f + 0.3f * enemyLevel;
    }

    bool IsShowEffect = true;
    int effectCount = 0;
    float effectTimer = 0;
    private void Update()
    {
        // Throttles hit effects: after one spawns, the next waits until 0.01 of the game's delta
        // time has accumulated.
        if (!IsShowEffect)
        {
            if (effectTimer < 0.01f)
            {
                effectTimer += Singleton.Instance.m_GameMgr.m_DeltaTime;
            }
            else
            {
                IsShowEffect = true;
            }
        }
    }

    /// <summary>
    /// 当碰撞
    /// </summary>
    /// <param name="collision"></param>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Hits count only while the game state is Gaming.
        if (Singleton.Instance.m_GameMgr.m_GameState != GameState.Gaming)
            return;

        if (collision.tag == "Bullet")
        {
            BulletItem bulletItem = collision.GetComponent<BulletItem>();

            // A disabled collider marks a bullet that has already hit something, so it cannot hit
            // again.
            if (!bulletItem.m_BoxCollider.enabled)
                return;

            // A bullet that reaches an enemy already below 1 life does no damage but is still
            // removed below.
            if (m_Life >= 1)
            {
                bulletItem.m_BoxCollider.enabled = false;
                if (bulletItem.m_IsWingmanBullet)
                {
                    // Both bullet kinds deal and score the full bullet power, even past the
                    // remaining life: life 3 hit by power 5 scores 5.
                    m_Life -= Singleton.Instance.m_GameMgr.m_BulletPower;
                    Singleton.Instance.m_GameMgr.m_GameScore += Singleton.Instance.m_GameMgr.m_BulletPower;
                    Singleton.Instance.m_GameMgr.m_SingleGameScore += Singleton.Instance.m_GameMgr.m_BulletPower;
                }
                else
                {
                    m_Life -= Singleton.Instance.m_GameMgr.m_BulletPower;
                    Singleton.Instance.m_GameMgr.m_GameScore += Singleton.Instance.m_GameMgr.m_BulletPower;
                    Singleton.Instance.m_GameMgr.m_SingleGameScore += Singleton.Instance.m_GameMgr.m_BulletPower;
                }
                aniHit.Play("BallHit");
                // Points the effect anchor's right axis toward the bullet, so the hit effect
                // appears on the struck side.
                EffectPosParent.transform.right = bulletItem.transform.position - transform.position;

                if (IsShowEffect)
                {
                    IsShowEffect = false;
                    effectTimer = 0;
                    GameObject effect = EffectMgr.Instance.ShowEffectOut("EnemyHitEffect", EffectPos, Vector3.zero, GetColorValue(m_Life), false);
                    // The effect is reparented to the enemy's parent so it stays where it was
                    // spawned instead of following the enemy.
                    effect.transform.SetParent(transform.parent);
                }
            }
            Singleton.Instance.m_GameMgr.m_BulletControl.RemoveBullet(bulletItem);
        }
    }
    /// <summary>
    /// Persists between deaths, which is why InitEffect can reuse an earlier value.
    /// </summary>
    private float shakeLevel = 0;
    public void Pause()
    {
        // Saves velocity for GoOn and then freezes the body. Calling it twice would overwrite the
        // saved value with zero.
        m_Velocity = m_Rigidbody2d.velocity;
        m_Rigidbody2d.isKinematic = true;
        m_Rigidbody2d.velocity = Vector3.zero;
    }

    public void GoOn()
    {
        m_Rigidbody2d.isKinematic = false;
        // Restores whatever the last Pause saved.
        m_Rigidbody2d.velocity = m_Velocity;

    }
}
