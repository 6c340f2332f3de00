/*
 * The splash a ball leaves on the wall of one theme: Init colours its sprites.
 */
using UnityEngine;

public class EnemyEffect : MonoBehaviour
{
    public void Init(Color color)
    {
        foreach (SpriteRenderer renderer in GetComponentsInChildren<SpriteRenderer>(true))
        {
            renderer.color = color;
        }
    }
}
