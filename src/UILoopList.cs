/*
 * A list that shows many rows with one page of cells made from m_Cell, rebinding the rows as it
 * scrolls; selecting a cell raises onSelectedEvent with it.
 */
using System.Collections;
using UnityEngine;

public class UILoopList : MonoBehaviour
{
    public enum Direction
    {
        Horizontal,
        Vertical,
    }

    public delegate void OnSelectedEvent(UILoopItem item);

    public RectTransform m_Cell;
    public Vector2 m_Page;
    public Direction direction = Direction.Horizontal;
    public OnSelectedEvent onSelectedEvent;

    public void Data(IList data)
    {
    }
}
