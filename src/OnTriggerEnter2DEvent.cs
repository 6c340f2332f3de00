/*
 * Hands each trigger contact of its object to the handler given in Init, so that a parent script
 * hears the contacts of its child colliders.
 */
using System;
using UnityEngine;

public class OnTriggerEnter2DEvent : MonoBehaviour
{
    private Action<Collider2D> m_OnTriggerEnter;

    public void Init(Action<Collider2D> onTriggerEnter)
    {
        m_OnTriggerEnter = onTriggerEnter;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (m_OnTriggerEnter != null)
        {
            m_OnTriggerEnter(collision);
        }
    }
}
