/*
 * Runs the item balls and the timed items of a round.
 */
using UnityEngine;

public class ItemControl : MonoBehaviour
{
    public ItemType m_ItemType;

    public void OnUpdate()
    {
    }

    public void BuildEnemyItemBall()
    {
    }

    public void BuildInfiniteActionItem()
    {
    }

    public void BuildItem(EnemyItemBall itemBall)
    {
    }

    public void RemoveItemBall(EnemyItemBall itemBall)
    {
    }

    public void Pause()
    {
    }

    public void GoOn()
    {
    }

    public void Reset()
    {
    }
}
