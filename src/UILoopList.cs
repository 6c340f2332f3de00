/*
 * A list that shows many rows with one page of cells made from m_Cell, rebinding the rows as it
 * scrolls; selecting a cell raises onSelectedEvent with it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UILoopList : MonoBehaviour
{
    public enum Direction
    {
        Horizontal,
        Vertical,
    }

    public delegate void OnSelectedEvent(UILoopItem item);

    public RectTransform m_Cell;
    /// <summary>
    /// The page: x lines along the scroll direction, y cells a line; 9 x 1 shows nine rows of a
    /// Vertical list.
    /// </summary>
    public Vector2 m_Page;
    public Direction direction = Direction.Horizontal;
    public OnSelectedEvent onSelectedEvent;

    private IList m_Data;
    private List<UILoopItem> m_Items = new List<UILoopItem>();
    /// <summary>
    /// The cells' parent: the content of the ScrollRect above this object, or this object.
    /// </summary>
    private RectTransform m_Content;
    private int m_FirstLine = -1;

    private int PerLine { get { return Mathf.Max(1, (int)m_Page.y); } }

    public void Data(IList data)
    {
        m_Data = data;
        if (m_Items.Count == 0)
        {
            CreateItems();
        }
        m_FirstLine = -1;
        UpdateItems();
    }

    /// <summary>
    /// One page of cells and one spare line. A cell's UILoopItem (a plain one if it has none) is
    /// what onSelectedEvent gets when the cell's Button is clicked.
    /// </summary>
    private void CreateItems()
    {
        ScrollRect scroll = null;
        for (Transform t = transform; t != null && scroll == null; t = t.parent)
        {
            scroll = t.GetComponent<ScrollRect>();
        }
        m_Content = scroll != null && scroll.content != null ? scroll.content : (RectTransform)transform;

        for (int i = 0; i < ((int)m_Page.x + 1) * PerLine; i++)
        {
            RectTransform cell = Instantiate(m_Cell, m_Content);
            UILoopItem item = cell.GetComponent<UILoopItem>();
            if (item == null)
            {
                item = cell.gameObject.AddComponent<UILoopItem>();
            }
            Button button = cell.GetComponent<Button>();
            if (button == null)
            {
                button = cell.gameObject.AddComponent<Button>();
            }
            button.onClick.AddListener(() => { if (onSelectedEvent != null) onSelectedEvent(item); });
            m_Items.Add(item);
        }
    }

    void Update()
    {
        if (m_Data != null)
        {
            UpdateItems();
        }
    }

    /// <summary>
    /// The first line in view is how many cells the content has moved (up for Vertical, left for
    /// Horizontal). When it changes, each cell is placed on its line and given its row.
    /// </summary>
    private void UpdateItems()
    {
        Vector2 size = m_Cell.sizeDelta;
        Vector2 moved = m_Content == transform ? Vector2.zero : m_Content.anchoredPosition;
        float along = direction == Direction.Vertical ? moved.y / size.y : -moved.x / size.x;
        int lines = (m_Data.Count + PerLine - 1) / PerLine;
        int firstLine = Mathf.Clamp(Mathf.FloorToInt(along), 0, Mathf.Max(0, lines - (int)m_Page.x));
        if (firstLine == m_FirstLine)
        {
            return;
        }
        m_FirstLine = firstLine;

        for (int i = 0; i < m_Items.Count; i++)
        {
            int index = firstLine * PerLine + i;
            UILoopItem item = m_Items[i];
            item.gameObject.SetActive(index < m_Data.Count);
            if (index >= m_Data.Count)
            {
                continue;
            }
            int line = index / PerLine;
            int across = index % PerLine;
            item.transform.localPosition = direction == Direction.Vertical
                ? new Vector3(across * size.x, -line * size.y, 0f)
                : new Vector3(line * size.x, -across * size.y, 0f);
            item.UpdateItem(index, item.gameObject);
            item.Data(m_Data[index]);
        }
    }
}
