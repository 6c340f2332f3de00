/*
 * Centres a child of a ScrollRect's content: SetCenter moves the content so that the child stands
 * in the middle, then raises onCenter with it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CenterOnChild : MonoBehaviour
{
    public Action<GameObject> onCenter;
    private ScrollRect m_ScrollRect;

    void Awake()
    {
        m_ScrollRect = GetComponent<ScrollRect>();
    }

    /// <summary>
    /// Moves the content, along the axes the ScrollRect scrolls, by the child's distance from the
    /// middle of the view (the viewport, or the ScrollRect itself when it has none).
    /// </summary>
    public void SetCenter(GameObject child)
    {
        RectTransform view = m_ScrollRect.viewport != null ? m_ScrollRect.viewport : (RectTransform)transform;
        Vector3 offset = view.TransformPoint(view.rect.center) - child.transform.position;
        m_ScrollRect.content.position += new Vector3(m_ScrollRect.horizontal ? offset.x : 0f, m_ScrollRect.vertical ? offset.y : 0f, 0f);
        if (onCenter != null)
        {
            onCenter(child);
        }
    }
}
