/*
 * One dropped coin bounces under physics and, after resting about three seconds against a wall,
 * blinks out and returns to the pool. While the magnet is on it slides toward the player. On
 * touching the player it credits its value and goes back to the pool on the next Update with
 * positive frame time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CoinItem : MonoBehaviour {

    private SpriteRenderer spr_Coin;
    private Text lbl_Coin;
    public Rigidbody2D m_RigidBody { get; set; }
    public CircleCollider2D m_Collider2d { get; set; }

    float stayTime;
    bool isMoveToCoin;
    float moveTimer;

    GameObject gameUICoinPos;
    int m_CoinNum;


    private bool SuctionCoinState;
    private Dictionary<CoinColor, Color> m_DicCoinColor;

    float SuctionSpeed;

    private Dictionary<int, string> dicCoinSpr;

    RectTransform rectTransform;

    /// <summary>
    /// Builds the colour table and the sprite-name table keyed by denomination. Init accepts only
    /// the keys 1, 2, 5, 10, 20, 50 and 100; any other value throws.
    /// </summary>
    public CoinItem() {
        stayTime = 3;
        SuctionSpeed = 5;
        m_DicCoinColor = new Dictionary<CoinColor, Color>();
        m_DicCoinColor.Add(CoinColor.Yellow, Color.yellow);
        m_DicCoinColor.Add(CoinColor.Green, Color.green);
        m_DicCoinColor.Add(CoinColor.Blue, Color.blue);
        m_DicCoinColor.Add(CoinColor.Purpl, new Color(216 / 255f, 105 / 255f, 1, 1));
        m_DicCoinColor.Add(CoinColor.Red, Color.red);


        dicCoinSpr = new Dictionary<int, string>();
        dicCoinSpr.Add(1, "coin_1");
        dicCoinSpr.Add(2, "coin_2");
        dicCoinSpr.Add(5, "coin_5");
        dicCoinSpr.Add(10, "coin_10");
        dicCoinSpr.Add(20, "diamond_20");
        dicCoinSpr.Add(50, "diamond_50");
        dicCoinSpr.Add(100, "diamond_100");

    }


    private void Awake()
    {
        spr_Coin = Gutil.FindChildInParent("spr_Coin", this.transform).GetComponent<SpriteRenderer>();
        m_RigidBody = GetComponent<Rigidbody2D>();
        m_Collider2d = GetComponent<CircleCollider2D>();
        // The UI coin target is read only if the GamePlay view exists when the coin wakes.
        if (Singleton.Instance.m_UIMgr.GetView(ViewName.GamePlay) != null)
        {
            gameUICoinPos = Singleton.Instance.m_UIMgr.m_CoinUI.m_Coin;
        }
        rectTransform = Singleton.Instance.m_UIMgr.GetCanvas().transform as RectTransform;
    }

    /// <summary>
    /// 设置磁铁吸附状态
    /// </summary>
    /// <param name="state"></param>
    public void SetSuctionCoin(bool state)
    {
        this.SuctionCoinState = state;
    }

    /// <summary>
    /// 初始化金币
    /// </summary>
    /// <param name="coinNum"></param>
    public void Init(int coinNum)
    {
        // Re-enables the collider turned off at pickup and resets the value and the wall timer,
        // which also undoes any earlier doubling.
        m_Collider2d.enabled = true;
        spr_Coin.sprite = Gutil.GetUISpriteByPath("Sprite/Coin/" + dicCoinSpr[coinNum]);
        this.m_CoinNum = coinNum;
        this.stayTime = 3;
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        if (collision.transform.tag == "Wall")
        {
            // Counts down only while touching a Wall. In the last second the remainder of 0.1
            // flips alpha every 0.05 s to blink, and at 0 the coin is pooled.
            stayTime -= Time.deltaTime;
            if (stayTime < 1)
            {
                if (stayTime % 0.1f > 0.05f)
                {
                    spr_Coin.color = new Color(spr_Coin.color.r, spr_Coin.color.g, spr_Coin.color.b, 0);
                }
                else
                {
                    spr_Coin.color = new Color(spr_Coin.color.r, spr_Coin.color.g, spr_Coin.color.b, 1);
                }
            }
            if (stayTime <= 0)
            {
                Singleton.Instance.m_GameMgr.m_CoinControl.RemoveCoinItem(this);
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            // Freezing the body and disabling the collider credits the coin once; the label shows
            // the value before doubling.
            m_RigidBody.isKinematic = true;
            m_Collider2d.enabled = false;
            GameObject coin = Gutil.InstanceGameObject("GameSprite/Coin/CoinAdd", this.transform.parent.gameObject);
            coin.transform.localPosition = Singleton.Instance.m_GameMgr.m_Player.transform.localPosition;
            coin.AddComponent<CoinAdd>().Init(this.m_CoinNum);
            isMoveToCoin = true;
            if (Singleton.Instance.m_GameDataMgr.IsDoubleCoin)
            {
                m_CoinNum *= 2;
            }
            // Credits both the round total and the stored total.
            Singleton.Instance.m_GameMgr.m_GameCoin += m_CoinNum;
            Singleton.Instance.m_GameDataMgr.m_Coin += m_CoinNum;
        }
    }

    private void Update()
    {
        if (isMoveToCoin)
        {
            // Removal happens on the first Update after pickup where the frame time is positive.
            moveTimer += Time.deltaTime;
            if (moveTimer <= 0)
            {
            }
            else
            {
                isMoveToCoin = false;
                moveTimer = 0;
                Singleton.Instance.m_GameMgr.m_CoinControl.RemoveCoinItem(this);
            }
        }else if (SuctionCoinState)
        {
            // The magnet eases the coin toward the player at 5 times the frame time; a picked-up
            // coin skips this.
            transform.position = Vector3.Lerp(transform.position, Singleton.Instance.m_GameMgr.m_Player.transform.position ,Time.deltaTime * 5);
        }

    }


}
