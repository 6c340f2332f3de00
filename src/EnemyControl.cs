/*
 * Spawns and tracks the bouncing enemies for both game modes, and sets how much life each new
 * enemy gets. Init loads a table row for the current level and flattens its enemy groups into a
 * list of waves, where each wave is a list of levels. While waves are being built, the total is
 * counted in level-one units, so a level L entry is worth 2^(L-1). OnUpdate and RemoveItem build
 * the next wave when few units remain, and the DestroyEnemyCount setter ends the stage or raises
 * the infinite level. Life ranges come from minScore and maxScore and widen as the destroyed share
 * grows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EnemyControl : MonoBehaviour
{
    /// <summary>
    /// Index into m_ListActionEnemy of the next wave to build.
    /// </summary>
    private int EnemyGroupIndex;
    private Td_EnemyAction.Param m_TdEnemyAction;
    private int destroyEnemyCount;
    private bool isSuccess;
    public float midScore;
    private float coefficient;
    private int infiniteCreateNum;
    private float InfiniteTimer;
    private bool IsBuild;
    /// <summary>
    /// Enemies currently alive; GetEnemyItem adds to it and RemoveItem takes from it.
    /// </summary>
    public List<EnemyItem> m_ListEnemy = new List<EnemyItem>();
    private List<EnemyItem> m_ListEnemyCache = new List<EnemyItem>();
    /// <summary>
    /// Waves in build order; each inner list holds one-based enemy levels.
    /// </summary>
    private List<List<int>> m_ListActionEnemy = new List<List<int>>();
    /// <summary>
    /// Seconds since a level-zero enemy was last removed; IsActionRefresh compares it against 5 or
    /// 10.
    /// </summary>
    private float destroyTimer;
    private int m_InfiniteActionLevel = 1;
    private int enemyIndex;
    public int DestroyEnemyCount
    {
        get
        {
            return this.destroyEnemyCount;
        }
        set
        {
            this.destroyEnemyCount = value;
            // In Action mode, reaching the stage total schedules Success once; isSuccess blocks a
            // second Invoke during the 0.5 second delay.
            if (Singleton.Instance.m_GameMgr.m_GameModel == GameModel.Action)
            {
                if (this.destroyEnemyCount >= this.m_ActionEnemyCount && !this.isSuccess)
                {
                    this.isSuccess = true;
                    base.Invoke("Success", 0.5f);
                }
                Singleton.Instance.m_EventMgr.DisEvent(EventName.UpdateActionProgress, null);
            }
            else
            {
                // In Infinite mode, reaching Ballnumber resets the count and loads the next
                // level's row.
                if (this.destroyEnemyCount >= this.m_TdEnemyAction.Ballnumber)
                {
                    this.destroyEnemyCount = 0;
                    this.m_InfiniteActionLevel++;
                    this.InitInfiniteData();
                }
                // Fires whenever the count is a multiple of a quarter of Ballnumber. With
                // Ballnumber 20 that is every 5 kills, and also right after the reset to 0. With
                // Ballnumber 10 the quarter is 2.5, so only counts 0 and 5 match.
                if (this.destroyEnemyCount % (this.m_TdEnemyAction.Ballnumber / 4d) == 0d)
                {
                    Singleton.Instance.m_GameMgr.m_ItemControl.BuildInfiniteActionItem();
                }
            }
        }
    }
    private void Success()
    {
        this.isSuccess = false;
        Singleton.Instance.m_GameMgr.m_GameState = GameState.Sucess;
    }
    public int m_CreateEnemyCount
    {
        get;
        set;
    }
    public int m_ActionEnemyCount
    {
        get;
        set;
    }
    public float minScore
    {
        get;
        set;
    }
    public float maxScore
    {
        get;
        set;
    }
    public void Init()
    {
        switch (Singleton.Instance.m_GameMgr.m_GameModel)
        {
            case GameModel.Action:
                {
                    this.InitActionModel();
                    return;
                }
            case GameModel.Infinite:
                this.InitInfiniteModel();
                break;
        }
    }
    private void InitActionModel()
    {
        // InitAction sets this to 0 right away and then rebuilds it from the group tables.
        m_ActionEnemyCount = (int)(30 + Mathf.Pow(Singleton.Instance.m_GameDataMgr.m_ActionLevel - 1, 1.15f));
        this.InitAction();
        // Adds a single level-2 wave at the front, and 2 to the total, matching the 2^(2-1) units
        // that GetGroupEnemy would count for it.
        this.m_ListActionEnemy.Insert(0, new List<int>
        {
            2
        });
        this.m_ActionEnemyCount += 2;
        // The base is (power-1)+(speed-1)+action level, raised to the row's Min exponent. For
        // example, power 3, speed 2 and level 4 give a base of 7. The result is capped at 85% of
        // MaxLife.
        this.minScore = Mathf.Pow(Singleton.Instance.m_GameDataMgr.m_PowerLevel - 1 + (Singleton.Instance.m_GameDataMgr.m_SpeedLevel - 1) + Singleton.Instance.m_GameDataMgr.m_ActionLevel, this.m_TdEnemyAction.Min);
        if (this.minScore > this.m_TdEnemyAction.MaxLife * 0.85f)
        {
            this.minScore = this.m_TdEnemyAction.MaxLife * 0.85f;
        }
        this.maxScore = Mathf.Pow(Singleton.Instance.m_GameDataMgr.m_PowerLevel - 1 + (Singleton.Instance.m_GameDataMgr.m_SpeedLevel - 1) + Singleton.Instance.m_GameDataMgr.m_ActionLevel, this.m_TdEnemyAction.Max);
        if (this.maxScore > this.m_TdEnemyAction.MaxLife)
        {
            this.maxScore = this.m_TdEnemyAction.MaxLife;
        }
        this.InitCoefficient();
    }
    private void InitAction()
    {
        m_ActionEnemyCount = 0;
        // Reads groups 1, 2, 4 and 5 from the row, picks one id from each and appends that group's
        // waves in that order. Every level found adds its units to m_ActionEnemyCount.
        this.m_TdEnemyAction = TableMgr.Instance.getEnemyAction(Singleton.Instance.m_GameDataMgr.m_ActionLevel);
        List<int> list = new List<int>();
        list.Add(this.GetGroupId(this.m_TdEnemyAction.Grounp1));
        list.Add(this.GetGroupId(this.m_TdEnemyAction.Grounp2));
        list.Add(this.GetGroupId(this.m_TdEnemyAction.Grounp4));
        list.Add(this.GetGroupId(this.m_TdEnemyAction.Grounp5));
        for (int i = 0; i < list.Count; i++)
        {
            List<List<int>> groupEnemy = this.GetGroupEnemy(list[i]);
            this.m_ListActionEnemy.AddRange(groupEnemy);
        }
    }
    /// <summary>
    /// Treats the field as comma-separated ids and returns one chosen at random; the int overload
    /// of Random.Range leaves out its upper bound.
    /// </summary>
    private int GetGroupId(string group)
    {
        string[] groupIds = group.Split(new char[]
        {
            ','
        });
        int index = UnityEngine.Random.Range(0, groupIds.Length);
        if (index == group.Length)
        {
            index = group.Length - 1;
        }
        return int.Parse(groupIds[index]);
    }
    private List<List<int>> GetGroupEnemy(int groupId)
    {
        List<List<int>> list = new List<List<int>>();
        Td_EnemyGroup.Param enemyGroup = TableMgr.Instance.GetEnemyGroup(groupId);
        // Waves are separated by commas and levels within a wave by '|'. For example, "1|3,2"
        // gives waves [1,3] and [2], adding 1+4+2 = 7 units.
        string[] waves = enemyGroup.EnemyGroup.Split(new char[]
        {
            ','
        });
        for (int i = 0; i < waves.Length; i++)
        {
            string[] levels = waves[i].Split(new char[]
            {
                '|'
            });
            List<int> wave = new List<int>();
            for (int j = 0; j < levels.Length; j++)
            {
                int level = int.Parse(levels[j]);
                this.m_ActionEnemyCount += (int)Mathf.Pow(2f, level - 1);
                wave.Add(level);
            }
            list.Add(wave);
        }
        return list;
    }
    public void RefreshCoefficient()
    {
        this.InitCoefficient();
        this.midScore = this.maxScore * 1.5f * this.coefficient;
    }
    /// <summary>
    /// Does nothing until a total exists. The ratio of destroyed to total units picks a coefficient
    /// of 0.25 below 25%, 0.4 up to 40%, and 1 after that. For example, 10 of 40 destroyed gives
    /// ratio 0.25 and coefficient 0.4; with maxScore 20, midScore becomes 12.
    /// </summary>
    private void InitCoefficient()
    {
        if (this.m_ActionEnemyCount <= 0)
        {
            return;
        }
        float ratio = (float)this.DestroyEnemyCount / this.m_ActionEnemyCount;
        if (ratio < 0.25f)
        {
            this.coefficient = 0.25f;
        }
        else if (ratio >= 0.25f && ratio < 0.4f)
        {
            this.coefficient = 0.4f;
        }
        else if (ratio >= 0.4f)
        {
            this.coefficient = 1f;
        }
        this.midScore = this.maxScore * 1.5f * this.coefficient;
    }
    private void InitInfiniteModel()
    {
        // These starting values make the Infinite base term 10-3+0+level, which is 8 at level 1.
        // Each 0.1 of power above 2 adds 1 to the base.
        Singleton.Instance.m_GameMgr.InfinitePower = 2f;
        Singleton.Instance.m_GameMgr.InfiniteRepeatTimes = 10f;
        this.m_InfiniteActionLevel = 1;
        // Fills the wave list and unit total from the current action level's row; InitInfiniteData
        // then swaps the row for the infinite level's row to get scores.
        this.InitAction();
        this.InitInfiniteData();
    }
    private void InitInfiniteData()
    {
        this.m_TdEnemyAction = TableMgr.Instance.getEnemyAction(this.m_InfiniteActionLevel);
        this.minScore = Mathf.Pow(Singleton.Instance.m_GameMgr.InfiniteRepeatTimes - 3f + (Singleton.Instance.m_GameMgr.InfinitePower - 2f) / 0.1f + this.m_InfiniteActionLevel, this.m_TdEnemyAction.Min);
        if (this.minScore > this.m_TdEnemyAction.MaxLife * 0.85f)
        {
            this.minScore = this.m_TdEnemyAction.MaxLife * 0.85f;
        }
        this.maxScore = Mathf.Pow(Singleton.Instance.m_GameMgr.InfiniteRepeatTimes - 3f + (Singleton.Instance.m_GameMgr.InfinitePower - 2f) / 0.1f + this.m_InfiniteActionLevel, this.m_TdEnemyAction.Max);
        if (this.maxScore > this.m_TdEnemyAction.MaxLife)
        {
            this.maxScore = this.m_TdEnemyAction.MaxLife;
        }
        this.InitCoefficient();
    }
    /// <summary>
    /// Sums the remaining life of every live enemy. An enemy above level 0 also adds m_EnemyLevel
    /// times its m_MaxLife.
    /// </summary>
    public float GetCurEnemyNum()
    {
        float life = 0f;
        for (int i = 0; i < this.m_ListEnemy.Count; i++)
        {
            life += this.m_ListEnemy[i].m_Life;
            if (this.m_ListEnemy[i].m_EnemyLevel > 0)
            {
                life += this.m_ListEnemy[i].m_EnemyLevel * this.m_ListEnemy[i].m_MaxLife;
            }
        }
        return life;
    }
    /// <summary>
    /// Counts live enemies in level-one units, using the zero-based m_EnemyLevel, so a level-2
    /// enemy counts as 4.
    /// </summary>
    public int GetCurEnemyCount()
    {
        int count = 0;
        for (int i = 0; i < this.m_ListEnemy.Count; i++)
        {
            count += (int)Mathf.Pow(2f, this.m_ListEnemy[i].m_EnemyLevel);
        }
        return count;
    }
    public void BuildEnemy()
    {
        // The wave list's unit total equals m_ActionEnemyCount, so once the last wave is built
        // this check stops further Action builds.
        if (Singleton.Instance.m_GameMgr.m_GameModel == GameModel.Action && this.m_CreateEnemyCount >= this.m_ActionEnemyCount)
        {
            return;
        }
        if (Singleton.Instance.m_GameDataMgr.m_ActionLevel >= 5)
        {
            Singleton.Instance.m_GameMgr.m_ItemControl.BuildEnemyItemBall();
        }
        List<int> list = this.m_ListActionEnemy[this.EnemyGroupIndex];
        for (int i = 0; i < list.Count; i++)
        {
            EnemyItem enemyItem = this.GetEnemyItem();
            // Table levels are one-based; EnemyItem takes zero-based levels, and units are
            // 2^level.
            int level = list[i] - 1;
            int count = (int)Mathf.Pow(2f, level);
            // The first wave, which in Action mode is the inserted level-2 wave, gets life equal
            // to the action level; later waves draw from GetEnemyLife.
            int life = (this.EnemyGroupIndex == 0) ? Singleton.Instance.m_GameDataMgr.m_ActionLevel : this.GetEnemyLife();
            enemyItem.Init(level, life, UnityEngine.Random.Range(0f, 1f) > 0.5f, true);
            this.m_CreateEnemyCount += count;
        }
        this.EnemyGroupIndex++;
        // Clears the guard that OnUpdate sets before calling, so the next check can build again.
        this.IsBuild = false;
    }
    public void BuildInfiniteEnemy()
    {
        Singleton.Instance.m_GameMgr.m_ItemControl.BuildEnemyItemBall();
        List<int> list = this.m_ListActionEnemy[this.EnemyGroupIndex];
        for (int i = 0; i < list.Count; i++)
        {
            EnemyItem enemyItem = this.GetEnemyItem();
            int level = list[i] - 1;
            int count = (int)Mathf.Pow(2f, level);
            int life = this.GetEnemyLife();
            enemyItem.Init(level, life, UnityEngine.Random.Range(0f, 1f) > 0.5f, true);
            this.m_CreateEnemyCount += count;
        }
        this.EnemyGroupIndex++;
        // Infinite mode loops back to the first wave instead of stopping.
        if (this.EnemyGroupIndex >= this.m_ListActionEnemy.Count)
        {
            this.EnemyGroupIndex = 0;
        }
        this.IsBuild = false;
    }
    /// <summary>
    /// Replaces a destroyed enemy with two children at the given level and life.
    /// </summary>
    public void BuildSplitEnemy(int level, int life, EnemyItem enemyItem)
    {
        // While enemies are frozen, pushes the parent's x to its move-out distance: a clockwise
        // parent is moved up to it and any other parent down to it, so the children start there.
        if (Singleton.Instance.m_GameMgr.m_EnemyIceState)
        {
            if (enemyItem.m_IsClock)
            {
                if (enemyItem.transform.localPosition.x < enemyItem.GetMoveOutDis())
                {
                    enemyItem.transform.localPosition = new Vector3(enemyItem.GetMoveOutDis(), enemyItem.transform.localPosition.y, enemyItem.transform.localPosition.z);
                }
            }
            else if (enemyItem.transform.localPosition.x > enemyItem.GetMoveOutDis())
            {
                enemyItem.transform.localPosition = new Vector3(enemyItem.GetMoveOutDis(), enemyItem.transform.localPosition.y, enemyItem.transform.localPosition.z);
            }
        }
        EnemyItem enemyItem2 = this.GetEnemyItem();
        enemyItem2.transform.localPosition = enemyItem.transform.localPosition + new Vector3(0.4f, 0.4f);
        enemyItem2.Init(level, life, true, false);
        // Pushes the children up and to opposite sides. The force shrinks with level: level 0 gets
        // (100,200) and level 2 gets (50,100).
        enemyItem2.m_Rigidbody2d.AddForce(new Vector2(100f, 200f) / (level * 0.5f + 1f));
        EnemyItem enemyItem3 = this.GetEnemyItem();
        enemyItem3.transform.localPosition = enemyItem.transform.localPosition + new Vector3(-0.4f, 0.4f);
        enemyItem3.Init(level, life, true, false);
        enemyItem3.m_Rigidbody2d.AddForce(new Vector2(-100f, 200f) / (level * 0.5f + 1f));
    }
    /// <summary>
    /// Picks a random life from a range set by the destroyed share. Below 25% the range is action
    /// level to minScore, below 40% it is action level to maxScore, and after that minScore to
    /// maxScore. The value is truncated to an int and never drops below 1.
    /// </summary>
    private int GetEnemyLife()
    {
        float life = 0f;
        float ratio = (float)this.DestroyEnemyCount / this.m_ActionEnemyCount;
        if (ratio < 0.25f)
        {
            life = UnityEngine.Random.Range(Singleton.Instance.m_GameDataMgr.m_ActionLevel, this.minScore);
        }
        else if (ratio >= 0.25f && ratio < 0.4f)
        {
            life = UnityEngine.Random.Range(Singleton.Instance.m_GameDataMgr.m_ActionLevel, this.maxScore);
        }
        else if (ratio >= 0.4f)
        {
            life = UnityEngine.Random.Range(this.minScore, this.maxScore);
        }
        if (life < 1f)
        {
            life = 1f;
        }
        return (int)life;
    }
    public void OnUpdate()
    {
        if (this.m_ListEnemy.Count > 0)
        {
            for (int i = 0; i < this.m_ListEnemy.Count; i++)
            {
                this.m_ListEnemy[i].OnUpdate();
            }
        }
        // In both modes a wave is built when no enemies are left or IsActionRefresh agrees.
        // IsBuild keeps it to one build per check. Action mode also stops once every unit has been
        // created.
        switch (Singleton.Instance.m_GameMgr.m_GameModel)
        {
            case GameModel.Action:
                {
                    this.destroyTimer += Singleton.Instance.m_GameMgr.m_DeltaTime;
                    if ((this.m_ListEnemy.Count < 1 || this.IsActionRefresh()) && this.m_CreateEnemyCount < this.m_ActionEnemyCount && !this.IsBuild)
                    {
                        this.IsBuild = true;
                        this.BuildEnemy();
                    }
                    return;
                }
            case GameModel.Infinite:
                {
                    this.destroyTimer += Singleton.Instance.m_GameMgr.m_DeltaTime;
                    if ((this.m_ListEnemy.Count < 1 || this.IsActionRefresh()) && !this.IsBuild)
                    {
                        this.IsBuild = true;
                        this.BuildInfiniteEnemy();
                    }
                    return;
                }
            default:
                return;
        }
    }
    /// <summary>
    /// With 5 or more units alive it never refreshes. With 3 or 4 units it waits 10 seconds, and
    /// with 0 to 2 units it waits 5 seconds.
    /// </summary>
    private bool IsActionRefresh()
    {
        int curEnemyCount = this.GetCurEnemyCount();
        if (curEnemyCount >= 5)
        {
            return false;
        }
        if (curEnemyCount < 5 && curEnemyCount > 2)
        {
            if (this.destroyTimer >= 10f)
            {
                return true;
            }
            return false;
        }
        else
        {
            if (this.destroyTimer >= 5f)
            {
                return true;
            }
            return false;
        }
    }
    public void OnFixedUpdate()
    {
        if (this.m_ListEnemy.Count > 0)
        {
            for (int i = 0; i < this.m_ListEnemy.Count; i++)
            {
                this.m_ListEnemy[i].OnFixedUpdate();
            }
        }
    }
    /// <summary>
    /// Takes the first cached item if there is one, or else creates the prefab under this object. A
    /// new item is named by a running index and given sort layer index+1.
    /// </summary>
    public EnemyItem GetEnemyItem()
    {
        EnemyItem enemyItem = null;
        if (this.m_ListEnemyCache.Count > 0)
        {
            enemyItem = this.m_ListEnemyCache[0];
            this.m_ListEnemyCache.RemoveAt(0);
        }
        else
        {
            GameObject gameObject = Gutil.InstanceGameObject("GameSprite/Enemy/EnemyItem", base.gameObject);
            enemyItem = gameObject.AddComponent<EnemyItem>();
            gameObject.name = this.enemyIndex.ToString();
            this.enemyIndex++;
            enemyItem.ChangeSortLayer(this.enemyIndex);
        }
        enemyItem.gameObject.SetActive(true);
        // An item already in the live list is not added again; a warning is logged with its name.
        if (!this.m_ListEnemy.Contains(enemyItem))
        {
            this.m_ListEnemy.Add(enemyItem);
        }
        else
        {
            UnityEngine.Debug.LogWarning("Enemy Item - " + enemyItem.name);
        }
        return enemyItem;
    }
    public void RemoveItem(EnemyItem enemyItem)
    {
        // Removing a level-zero enemy resets the timer and may build the next wave early. The unit
        // count still includes the enemy being removed, so a wave is built while it is 5 or less.
        if (enemyItem.m_EnemyLevel < 1 && this.m_CreateEnemyCount < this.m_ActionEnemyCount && Singleton.Instance.m_GameMgr.m_GameModel == GameModel.Action)
        {
            this.destroyTimer = 0f;
            if (this.GetCurEnemyCount() <= 5)
            {
                this.BuildEnemy();
            }
        }
        else if (enemyItem.m_EnemyLevel < 1 && Singleton.Instance.m_GameMgr.m_GameModel == GameModel.Infinite && Singleton.Instance.m_GameMgr.m_GameState == GameState.Gaming)
        {
            this.destroyTimer = 0f;
            if (this.GetCurEnemyCount() <= 5)
            {
                this.BuildInfiniteEnemy();
            }
        }
        this.m_ListEnemy.Remove(enemyItem);
        enemyItem.gameObject.SetActive(false);
        // Stops the body and makes it kinematic before the GameObject is destroyed.
        enemyItem.m_Rigidbody2d.velocity = Vector2.zero;
        enemyItem.m_Rigidbody2d.isKinematic = true;
        UnityEngine.Object.Destroy(enemyItem.gameObject);
    }
    public void Reset()
    {
        // The decrement and increment cancel out, so i stays 0 and each pass removes the current
        // head of the list.
        for (int i = 0; i < this.m_ListEnemy.Count; i--, i++)
        {
            this.RemoveItem(this.m_ListEnemy[i]);
        }
        // Clears the waves and counters so Init can rebuild them from the tables.
        this.m_ListActionEnemy.Clear();
        this.EnemyGroupIndex = 0;
        this.m_CreateEnemyCount = 0;
        this.destroyEnemyCount = 0;
        this.m_ActionEnemyCount = 0;
        this.IsBuild = false;
        this.destroyTimer = 0f;
        this.enemyIndex = 0;
    }
    /// <summary>
    /// Pause and GoOn pass the call on to each live enemy in list order.
    /// </summary>
    public void Pause()
    {
        for (int i = 0; i < this.m_ListEnemy.Count; i++)
        {
            this.m_ListEnemy[i].Pause();
        }
    }
    public void GoOn()
    {
        for (int i = 0; i < this.m_ListEnemy.Count; i++)
        {
            this.m_ListEnemy[i].GoOn();
        }
    }
}
