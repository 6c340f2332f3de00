/*
 * A decorative coin or diamond in the offline-collect burst. On wake it picks a random sprite and
 * position. It then waits a random delay of 0.1 to 1 seconds, fades out and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class OffLineCoin : MonoBehaviour
{
    Image spr_Coin;
    /// <summary>
    /// Maps each value in colorIndex to its sprite name under Sprite/Coin, so every colorIndex
    /// entry must be a key here.
    /// </summary>
    System.Collections.Generic.Dictionary<int, string> dicCoinSpr = new System.Collections.Generic.Dictionary<int, string>()
    {
        {1,"coin_1"},
        {2,"coin_2"},
        {5,"coin_5"},
        {10,"coin_10"},
        {20,"diamond_20"},
        {50,"diamond_50"},
        {100,"diamond_100"}
    };
    public int[] colorIndex = new int[7] { 1, 2, 5, 10, 20, 50, 100 };

    float Timer = 0f;     //定时器
    float colorTimer = 0f;
    float ContinueTime;

    private void Awake()
    {
        spr_Coin = Gutil.FindChildInParent("spr_Coin", transform).GetComponent<Image>();
        // Integer Random.Range excludes the maximum, so the index runs from 0 to 6.
        int index = Random.Range(0, colorIndex.Length);

        spr_Coin.sprite = Gutil.GetUISpriteByPath("Sprite/Coin/" + dicCoinSpr[colorIndex[index]]);
        ContinueTime = Random.Range(0.1f, 1f);
        // The integer overload gives x from -540 to 539 and y from -960 to 959 around the parent.
        transform.localPosition = new Vector3(Random.Range(-540, 540), Random.Range(-960, 960));
    }

    private void Update()
    {
        if (Timer < ContinueTime)
        {
            Timer += Time.deltaTime;
        }
        else
        {
            if (colorTimer < 1)
            {
                colorTimer += Time.deltaTime;
                // The Lerp starts from the current alpha, so the fade compounds each frame; at 60
                // fps the first step keeps about 98% of the alpha. The coin is destroyed once
                // colorTimer reaches 1.
                spr_Coin.color = new Color(spr_Coin.color.r, spr_Coin.color.g, spr_Coin.color.b, Mathf.Lerp(spr_Coin.color.a, 0, colorTimer));
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
