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
            Rigidbody2D enemyRigibody = collision.GetComponent<Rigidbody2D>();
            if (this.m_IsFloorPush)
            {
                enemyRigibody.velocity = new Vector2(enemyRigibody.velocity.x,0f);
                enemyRigibody.AddForce(m_Force * enemy.m_EnemySize);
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
                enemyRigibody.velocity = new Vector2(0f, enemyRigibody.velocity.y);
                enemyRigibody.AddForce(m_Force);
            }
        }

        if (collision.tag == "EnemyItemBall" || collision.tag == "Item")
        {
            Rigidbody2D itemRigibody = collision.GetComponent<Rigidbody2D>();
            if (this.m_IsFloorPush)
            {
                itemRigibody.velocity = new Vector2(itemRigibody.velocity.x, 0f);
                itemRigibody.AddForce(m_Force * 2f);            
            }
            else
            {
                itemRigibody.velocity = new Vector2(0f, itemRigibody.velocity.y);
                itemRigibody.AddForce(m_Force);
            }
        }
    }    
}
