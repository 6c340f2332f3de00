/*
 * Trigger zone that shoves enemies and item balls entering it. A floor push clears their vertical
 * speed and kicks them along m_Force; a side push clears horizontal speed instead. Floor pushes on
 * enemies also shake the camera by enemy level and show a cloud.
 */
using UnityEngine;

public class EnemyPush : MonoBehaviour
{
    public bool m_IsFloorPush = false;
    public Vector2 m_Force = Vector2.zero;
    private float shakeLevel = 0f;
    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Enemy")
        {
            EnemyItem enemy = collision.GetComponent<EnemyItem>();
            Rigidbody2D enemyRigidbody = collision.GetComponent<Rigidbody2D>();
            if (this.m_IsFloorPush)
            {
                enemyRigidbody.velocity = new Vector2(enemyRigidbody.velocity.x,0f);
                // The floor force scales with enemy size, so larger enemies get a proportionally
                // larger kick.
                enemyRigidbody.AddForce(m_Force * enemy.m_EnemySize);
                // Levels 0–3 map to shakes of 0.3 to 2; any other level keeps the value left by
                // the previous floor push, starting at 0.
                switch (enemy.m_EnemyLevel)
                {
                    case 0:
                        shakeLevel = 0.3f;
                        break;
                    case 1:
                        shakeLevel = 0.6f;
                        break;
                    case 2:
                        shakeLevel = 1.2f;
                        break;
                    case 3:
                        shakeLevel = 2f;
                        break;
                }
                Singleton.Instance.m_GameMgr.m_CameraShake.ShakeOnce(shakeLevel, 10f, 1.5f);
                EffectMgr.Instance.ShowEffect("Cloud", collision.gameObject, new Vector3(0, -1f, 0), false);
            }
            else
            {
                enemyRigidbody.velocity = new Vector2(0f, enemyRigidbody.velocity.y);
                enemyRigidbody.AddForce(m_Force);
            }
        }

        if (collision.tag == "EnemyItemBall" || collision.tag == "Item")
        {
            Rigidbody2D itemRigidbody = collision.GetComponent<Rigidbody2D>();
            if (this.m_IsFloorPush)
            {
                itemRigidbody.velocity = new Vector2(itemRigidbody.velocity.x, 0f);
                // Item balls and items get a fixed double force on the floor, whatever their size.
                itemRigidbody.AddForce(m_Force * 2f);            
            }
            else
            {
                itemRigidbody.velocity = new Vector2(0f, itemRigidbody.velocity.y);
                itemRigidbody.AddForce(m_Force);
            }
        }
    }    
}
