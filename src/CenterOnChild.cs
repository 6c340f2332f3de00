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

    public void SetCenter(GameObject child)
    {
    }
}
