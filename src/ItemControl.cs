/*
 * Runs the item balls and the timed items of a round. Item balls come in from the sides (by the
 * chance of the level's BallCreat row, or each quarter wave in Infinite mode); a broken ball drops
 * an item chosen by weight from the Item table, which falls and is taken when it touches the
 * player's cannon while the round is played. A timed item runs for Gutil.GetItemTime(10f) seconds
 * with a time bar in the game screen, and its effect is undone when it ends; Bomb and Meteor act at
 * once.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemControl : MonoBehaviour
{
    /// <summary>
    /// The running timed item; while it is None, OnUpdate only steps the item balls.
    /// </summary>
    public ItemType m_ItemType;
    private List<EnemyItemBall> m_ListItemBall = new List<EnemyItemBall>();
    /// <summary>
    /// Falling items, each with the velocity saved by the last Pause (zero until then); removing an
    /// entry is also what marks an item as taken.
    /// </summary>
    private Dictionary<Rigidbody2D, Vector2> m_DicItem = new Dictionary<Rigidbody2D, Vector2>();
    /// <summary>
    /// Seconds left of the running item, counted down by OnUpdate; m_MaxItemTime is its full
    /// length, for the bar.
    /// </summary>
    private float m_ItemTime;
    private float m_MaxItemTime;
    private GameTimeBar m_TimeBar;

    public void OnUpdate()
    {
        for (int i = 0; i < m_ListItemBall.Count; i++)
        {
            m_ListItemBall[i].onUpdate();
        }
        if (m_ItemType == ItemType.None)
        {
            return;
        }
        m_ItemTime -= Singleton.Instance.m_GameMgr.m_DeltaTime;
        // The bar is given zero rather than a negative time on the last frame.
        m_TimeBar.RefreshTime(Mathf.Max(m_ItemTime, 0), m_MaxItemTime);
        if (m_ItemTime <= 0)
        {
            EndItem();
        }
    }

    public void BuildEnemyItemBall()
    {
        List<Td_BallCreat.Param> list = TableMgr.Instance.GetBallCreatList();
        // The row for the current level, or the last row when no row matches, so the table needs
        // at least one row.
        Td_BallCreat.Param ballCreat = list.Find(p => p.Action == Singleton.Instance.m_GameDataMgr.m_ActionLevel);
        if (ballCreat == null)
        {
            ballCreat = list[list.Count - 1];
        }
        // Random.Range on integers leaves out the top, so the roll is 0 to 99: a Persent of 30
        // builds a ball 30 times in 100.
        if (Random.Range(0, 100) < ballCreat.Persent)
        {
            BuildInfiniteActionItem();
        }
    }

    public void BuildInfiniteActionItem()
    {
        EnemyItemBall itemBall = Gutil.InstanceGameObject("GameSprite/Item/EnemyItemBall", gameObject).AddComponent<EnemyItemBall>();
        itemBall.Init();
        m_ListItemBall.Add(itemBall);
    }

    public void BuildItem(EnemyItemBall itemBall)
    {
        List<Td_Item.Param> items = TableMgr.Instance.GetItemList();
        // Weighted pick: with weights 5, 3 and 2 the total is 10 and pick is 0 to 9; a pick of 6
        // passes the first (6 - 5 = 1) and lands on the second, as 1 < 3.
        int total = 0;
        foreach (Td_Item.Param p in items)
        {
            total += p.weight;
        }
        int pick = Random.Range(0, total);
        // The last row stands when no row is chosen, as when all weights are 0 and pick is 0; the
        // Item table needs at least one row.
        Td_Item.Param item = items[items.Count - 1];
        foreach (Td_Item.Param p in items)
        {
            if (pick < p.weight)
            {
                item = p;
                break;
            }
            pick -= p.weight;
        }
        GameObject go = Gutil.InstanceGameObject("GameSprite/Item/Item", gameObject);
        // StartItem parses this name into an ItemType, so every Item table name must be a member
        // name of ItemType, or Enum.Parse throws.
        go.name = item.name;
        go.transform.position = itemBall.transform.position;
        go.GetComponentInChildren<SpriteRenderer>().sprite = Gutil.GetUISpriteByPath(item.Icon);
        Rigidbody2D rigidbody = go.GetComponent<Rigidbody2D>();
        // Registered with zero velocity so that Pause, GoOn and Reset reach it.
        m_DicItem.Add(rigidbody, Vector2.zero);
        go.AddComponent<OnTriggerEnter2DEvent>().Init((collision) =>
        {
            // Only the player's collider during play takes it, and the Remove runs last. A touch
            // while paused leaves the item to be taken later, and a second contact, or one after
            // Reset, finds no entry and does nothing.
            if (collision.tag == GameTag.Player && Singleton.Instance.m_GameMgr.m_GameState == GameState.Gaming && m_DicItem.Remove(rigidbody))
            {
                Destroy(go);
                StartItem(item);
            }
        });
    }

    public void RemoveItemBall(EnemyItemBall itemBall)
    {
        m_ListItemBall.Remove(itemBall);
        Destroy(itemBall.gameObject);
    }

    public void Pause()
    {
        for (int i = 0; i < m_ListItemBall.Count; i++)
        {
            m_ListItemBall[i].Pause();
        }
        // The keys are copied first because the loop writes into the dictionary it walks.
        foreach (Rigidbody2D rigidbody in new List<Rigidbody2D>(m_DicItem.Keys))
        {
            m_DicItem[rigidbody] = rigidbody.velocity;
            // Kinematic so that gravity does not move it while paused.
            rigidbody.isKinematic = true;
            rigidbody.velocity = Vector2.zero;
        }
    }

    public void GoOn()
    {
        for (int i = 0; i < m_ListItemBall.Count; i++)
        {
            m_ListItemBall[i].GoOn();
        }
        foreach (KeyValuePair<Rigidbody2D, Vector2> pair in m_DicItem)
        {
            pair.Key.isKinematic = false;
            pair.Key.velocity = pair.Value;
        }
    }

    public void Reset()
    {
        foreach (EnemyItemBall itemBall in m_ListItemBall)
        {
            Destroy(itemBall.gameObject);
        }
        m_ListItemBall.Clear();
        foreach (Rigidbody2D rigidbody in m_DicItem.Keys)
        {
            Destroy(rigidbody.gameObject);
        }
        m_DicItem.Clear();
        // Ends any running timed item, undoing its effect and removing its bar.
        EndItem();
    }

    private void StartItem(Td_Item.Param item)
    {
        ItemType itemType = (ItemType)System.Enum.Parse(typeof(ItemType), item.name);
        Debug.Log("Item: " + itemType);
        switch (itemType)
        {
            // Bomb and Meteor only send their event and return before EndItem, so a timed item
            // already running goes on.
            case ItemType.Bomb:
                Singleton.Instance.m_EventMgr.DisEvent(EventName.Bomb);
                return;
            case ItemType.Meteor:
                Singleton.Instance.m_EventMgr.DisEvent(EventName.ChangeEnemyLife);
                return;
        }
        // Only one timed item runs: the running one is ended first, and the same item taken again
        // starts over at the full time.
        EndItem();
        m_ItemType = itemType;
        switch (itemType)
        {
            case ItemType.Wingman:
                Singleton.Instance.m_GameMgr.m_Player.SetWingman(true);
                break;
            case ItemType.Ice:
                Singleton.Instance.m_GameMgr.IceItem(true);
                break;
            case ItemType.Magnet:
                Singleton.Instance.m_GameMgr.m_CoinControl.SuctionCoin(true);
                break;
            case ItemType.Small:
                Singleton.Instance.m_GameMgr.m_Player.ChangeSmall(true);
                break;
            case ItemType.Scatter:
                Singleton.Instance.m_GameMgr.m_BulletControl.m_BulletType = BulletType.Scattering;
                break;
            case ItemType.Follow:
                Singleton.Instance.m_GameMgr.m_BulletControl.m_BulletType = BulletType.Follow;
                break;
        }
        m_MaxItemTime = Gutil.GetItemTime(10f);
        m_ItemTime = m_MaxItemTime;
        // The bar goes under the canvas child named ItemTimeGrid.
        GameObject grid = Gutil.FindChildInParent("ItemTimeGrid", Singleton.Instance.m_UIMgr.GetCanvas().transform);
        m_TimeBar = Gutil.InstanceGameObject("UI/GameTimeBar", grid).AddComponent<GameTimeBar>();
        m_TimeBar.Init(item.Icon);
    }

    private void EndItem()
    {
        // With None, nothing is undone and only a leftover bar is removed.
        switch (m_ItemType)
        {
            case ItemType.Ice:
                Singleton.Instance.m_GameMgr.IceItem(false);
                break;
            case ItemType.Magnet:
                Singleton.Instance.m_GameMgr.m_CoinControl.SuctionCoin(false);
                break;
            case ItemType.Small:
                Singleton.Instance.m_GameMgr.m_Player.ChangeSmall(false);
                break;
            case ItemType.Scatter:
            case ItemType.Follow:
                Singleton.Instance.m_GameMgr.m_BulletControl.m_BulletType = BulletType.Normal;
                break;
        }
        if (m_TimeBar != null)
        {
            Destroy(m_TimeBar.gameObject);
        }
        m_ItemType = ItemType.None;
    }
}
