/*
 * Base component for a scrolling-list entry that holds its index, its GameObject and an untyped
 * data object, with virtual hooks that subclasses override for data and selection.
 */
using UnityEngine;

/// <summary>
/// Item基类
/// </summary>
public class UILoopItem : MonoBehaviour
{
    /// <summary>
    /// NonSerialized keeps these runtime values out of Unity's saved data.
    /// </summary>
    [System.NonSerialized]
    public int itemIndex = 0;
    [System.NonSerialized]
    public GameObject itemObject;
    private object data;

    /// <summary>
    /// Sets the index and object together.
    /// </summary>
    public void UpdateItem(int index, GameObject item)
    {
        itemIndex = index;
        itemObject = item;
    }

    public virtual void Data(object data)
    {
        this.data = data;
    }

    public virtual object GetData()
    {
        return data;
    }

    public virtual void SetSelected(bool selected)
    {
    }
}
