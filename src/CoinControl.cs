/*
 * Spawns, pools and clears dropped coins. BuildCoin asks GetCoinNum for denominations that sum to
 * the reward, takes one CoinItem per entry and flings it upward. Coins return through
 * RemoveCoinItem into listCoinItemCache, and SuctionCoin sets the magnet state on live coins and
 * on those spawned later.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 金币控制
/// </summary>
public class CoinControl : MonoBehaviour {
    List<CoinItem> listCoinItem = new List<CoinItem>();//金币集合
    List<CoinItem> listCoinItemCache = new List<CoinItem>();//缓存金币集合
    /// <summary>
    /// Denominations, smallest first; GetCoinNum walks them largest first.
    /// </summary>
    int[] coinNums = new int[5] { 1, 2, 5, 10, 20 };
    bool SuctionCoinState;//吸铁状态

    public CoinControl() { 
    }

    public void OnUpdate()
    {
        if (SuctionCoinState)
        {
        }
    }

    /// <summary>
    /// 敌人死亡后制造金币
    /// </summary>
    /// <param name="enemyItem"></param>
    public void BuildCoin(EnemyItem enemyItem)
    {
        List<int> coinNumList = GetCoinNum();
        for (int i = 0; i < coinNumList.Count; i++)
        {
            CoinItem coinItem = GetCoinItem();
            coinItem.transform.localPosition = enemyItem.transform.localPosition;
            // Sideways push of 60 to 200 in size, leftward when the enemy's m_IsClock is true,
            // plus 100 to 200 upward.
            coinItem.m_RigidBody.AddForce(new Vector2(UnityEngine.Random.Range( enemyItem.m_IsClock==true?-60:60 , enemyItem.m_IsClock == true ? -200 : 200),UnityEngine.Random.Range(100,200)));
            coinItem.Init(coinNumList[i]);
        }
    }

    /// <summary>
    ///  战斗跳转随机给金币
    /// </summary>
    /// <param name="pos"></param>
    public void BuildCoin(GameObject pos)
    {
        List<int> coinNumList = GetCoinNum();
        for (int i = 0; i < coinNumList.Count; i++)
        {
            CoinItem coinItem = GetCoinItem();
            coinItem.transform.localPosition = pos.transform.localPosition;
            coinItem.m_RigidBody.AddForce(new Vector2(Random.value > 0.5f ? UnityEngine.Random.Range(-60, -200) : UnityEngine.Random.Range(60, 200), UnityEngine.Random.Range(100, 200)));
            coinItem.Init(coinNumList[i]);
        }
    }

    List<int> GetCoinNum()
    {
        List<int> coinNumList = new List<int>();

        // The reward is (50 + 3 per action level) divided by the enemy count, times a random 0.7
        // to 1.5, times 10% extra per coin level above 1. It is truncated and kept at 1 or more.
        // Level 0, 10 enemies and coin level 1 give 5 times the random factor, so 3 to 7.
        float tempActionEnemyNum = (50 + Singleton.Instance.m_GameDataMgr.m_ActionLevel * 3);
        float tempCoinNum = tempActionEnemyNum / Singleton.Instance.m_GameMgr.m_EnemyControl.m_ActionEnemyCount;
        int tempNum = (int)(Random.Range(0.7f, 1.5f) * tempCoinNum * ((Singleton.Instance.m_GameDataMgr.m_CoinLevel - 1) * 0.1f + 1));
        if (tempNum < 1)
        {
            tempNum = 1;
        }
        // Greedy split: for example 37 becomes 20, 10, 5, 2, with one coin object per entry.
        for (int i = coinNums.Length - 1; i >= 0; i--)
        {
            if (tempNum >= coinNums[i])
            {
                while (true)
                {
                    tempNum = tempNum - coinNums[i];
                    coinNumList.Add(coinNums[i]);
                    if (tempNum < coinNums[i])
                    {
                        break;
                    }
                }
            }
        }
        return coinNumList;
    }




    /// <summary>
    /// 获取对象池中的金币
    /// </summary>
    /// <returns></returns>
    CoinItem GetCoinItem()
    {
        CoinItem coinItem = null;
        if (listCoinItemCache.Count > 0)
        {
            coinItem = listCoinItemCache[0];
            listCoinItemCache.RemoveAt(0);
        }
        else
        {
            //生成项目Itme的预昔
            GameObject tempObj = Gutil.InstanceGameObject("GameSprite/Coin/Coin", this.gameObject);
            coinItem = tempObj.AddComponent<CoinItem>();
        }
        // Restores physics, shows the coin and copies the current magnet state, so a reused coin
        // starts clean.
        coinItem.m_RigidBody.isKinematic = false;
        coinItem.gameObject.SetActive(true);
        coinItem.SetSuctionCoin(SuctionCoinState);
        listCoinItem.Add(coinItem);
        return coinItem;
    }


    /// <summary>
    /// 移除金币
    /// </summary>
    /// <param name="coinItem"></param>
    public void RemoveCoinItem(CoinItem coinItem)
    {
        if (listCoinItem.Contains(coinItem))
        {
            listCoinItem.Remove(coinItem);
        }
        coinItem.SetSuctionCoin(false);
        coinItem.m_RigidBody.isKinematic = true;
        // Parked far off-screen, frozen and hidden until reused.
        coinItem.transform.localPosition = new Vector3(10000,0,0);
        coinItem.gameObject.SetActive(false);
        listCoinItemCache.Add(coinItem);
    }

    /// <summary>
    /// 重置金币位置
    /// </summary>
    public void Reset()
    {
        // RemoveCoinItem always takes the coin out of the list, so the index steps back each pass
        // until the list is empty.
        for (int i = 0; i < listCoinItem.Count; i++)
        {
            RemoveCoinItem(listCoinItem[i]);
            i--;
        }
    }



    /// <summary>
    /// 吸铁效果
    /// </summary>
    public void SuctionCoin(bool state)
    {

        // Stored so GetCoinItem applies it to coins spawned later.
        this.SuctionCoinState = state;
        for (int i = 0; i < listCoinItem.Count; i++)
        {
            listCoinItem[i].SetSuctionCoin(state);
        }

    }



}
