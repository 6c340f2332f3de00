/*
 * Pools and drives the player's bullets. Each frame OnUpdate ticks every live BulletItem, and
 * while the screen is touched Fire spawns a volley on a timer. The volley's pattern comes from
 * m_BulletType: straight rows, a fan, or homing bullets, plus two straight streams from the
 * wingman positions when that item is active. Every spawn goes through GetBullet, and bullets come
 * back through RemoveBullet, which moves them from listBullet to listBulletCache.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 子弹系统控制
/// </summary>
public class BulletControl : MonoBehaviour {

    /// <summary>
    /// Volley counter cycling from 0 to bulletMaxLine - 1. The row builders compare it with the
    /// remainder of the repeat count to decide which volleys get an extra row.
    /// </summary>
    private int bulletIndex;
    public BulletType m_BulletType;//当前子弹格式

    /// <summary>
    /// Touch time collected toward the next volley; it is kept when the touch ends.
    /// </summary>
    private float bulletTimer;
    List<BulletItem> listBullet = new List<BulletItem>();//发射的子弹集合
    List<BulletItem> listBulletCache = new List<BulletItem>();//缓存子弹

    List<BulletItem> listBulletRock = new List<BulletItem>();//发射的子弹集合
    List<BulletItem> listBulletRockCache = new List<BulletItem>();//缓存子弹

    private int bulletMaxLine = 20;//子弹一行最大个数
    public float bulletAngle = 3;//子弹之间间隔多少度
    BulletItem removeBullet;
    public BulletControl() { 
    }

    public void OnUpdate()
    {
        if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            if (Time.timeScale == 1)
            {
                Time.timeScale = 0.3f;
            }else
            {
                Time.timeScale = 1;
            }
        }

        if (listBullet.Count>0)
        {
            for (int i = 0; i < listBullet.Count; i++)
            {
                BulletItem bullet = listBullet[i];
                if (bullet != null)
                {
                    bullet.OnUpdate();
                    // A bullet's OnUpdate may call RemoveBullet on itself, which shrinks
                    // listBullet. When the slot now holds another bullet, the index steps back so
                    // the bullet shifted into it is not skipped.
                    if (i < listBullet.Count && listBullet[i] != bullet)
                        i--;
                }
            }
        }

        // Fire runs only while a finger is down, so the volley timer only advances while touching.
        if (Input.touchCount > 0)
        {
            Fire();
        }
    }



    private void Fire()
    {
        bulletTimer += Singleton.Instance.m_GameMgr.m_UnScaleDeltaTime;
        // The wait between volleys is the reciprocal of the repeat count, with the count capped at
        // bulletMaxLine, so the rate stops rising at that cap.
        if (bulletTimer >= (1 / ((Singleton.Instance.m_GameMgr.m_BulletRepeatTimes >= bulletMaxLine ? bulletMaxLine : Singleton.Instance.m_GameMgr.m_BulletRepeatTimes))))
        {
            bulletTimer = 0;
            Singleton.Instance.m_EventMgr.DisEvent(EventName.UpdateBullet);
            // Wingman streams use the straight builder whatever m_BulletType is, and carry the
            // m_IsWingmanBullet flag.
            if (Singleton.Instance.m_GameMgr.m_ItemControl.m_ItemType == ItemType.Wingman)
            {
                BuildNormalBullet(Singleton.Instance.m_GameMgr.m_Player.leftSkin.BulletPos, true);
                BuildNormalBullet(Singleton.Instance.m_GameMgr.m_Player.rightSkin.BulletPos, true);
            }

            if (m_BulletType == BulletType.Normal)
            {
                EffectMgr.Instance.ShowEffectLocal("Spray fire", Singleton.Instance.m_GameMgr.m_Player.playerSkin.BulletPos, Vector3.zero, false);
                BuildNormalBullet(Singleton.Instance.m_GameMgr.m_Player.playerSkin.BulletPos);
            }
            else if(m_BulletType == BulletType.Scattering)
            {
                BuildScattering();
            }
            else if (m_BulletType == BulletType.Follow)
            {
                BuildFollow();
            }

            // Advanced once, after all builders ran, so every builder in one volley sees the same
            // index.
            bulletIndex++;
            if (bulletIndex >= bulletMaxLine)
            {
                bulletIndex = 0;
            }
        }
    }

    public void OnFixUpdate()
    { 
    }

    /// <summary>
    /// 制造一个直线子弹
    /// </summary>
    public void BuildNormalBullet(GameObject parent=null,bool isWingman=false)
    {
        if (parent==null)
        {
            return;
        }
        bulletAngle = 10;
        int bulletRowNum = 1;
        // Below bulletMaxLine there is one row. From there, rows are the quotient rounded up and
        // size is the remainder. Volleys whose bulletIndex exceeds a non-zero size drop one row:
        // with size 5, volleys 0 to 5 of each cycle carry the top row and 6 to 19 do not.
        if (Singleton.Instance.m_GameMgr.m_BulletRepeatTimes < bulletMaxLine)
        {
            bulletRowNum = 1;
        }
        else
        {
            bulletRowNum = Mathf.CeilToInt(Singleton.Instance.m_GameMgr.m_BulletRepeatTimes / bulletMaxLine);
            int size = (int)Singleton.Instance.m_GameMgr.m_BulletRepeatTimes % bulletMaxLine;
            if (bulletIndex > size && size!=0)
            {
                bulletRowNum--;
            }
        }
        //bulletRowNum排
        for (int i = 0; i < bulletRowNum; i ++)
        {
            // All rows start at the muzzle position; SetLine hands each bullet its row number, and
            // BulletItem spreads the rows sideways.
            BulletItem tempBullet = GetBullet();
            tempBullet.m_IsWingmanBullet = isWingman;
            tempBullet.transform.position = parent.transform.position;
            tempBullet.SetLine(i, bulletRowNum);
        }

    }


    /// <summary>
    /// Gives bullet i its z rotation in a fan of bulletRow bullets spaced bulletAngle apart around
    /// 0. With spacing 10, four bullets get -5, -15, 5, 15, and five get -10, -20, 0, 10, 20, so i
    /// does not run from left to right.
    /// </summary>
    private float GetBulletEulerAngle(int i, int bulletRow)
    {
        float bulletEulerAngle = 0;
        if (bulletRow % 2 == 0)
        {
            int index = bulletRow / 2;
            if (i < index)
            {
                bulletEulerAngle = -bulletAngle * (i + 1) + bulletAngle / 2;
                //左边的扇形
            }
            else
            {
                bulletEulerAngle = bulletAngle * (i - index + 1) - bulletAngle / 2;
                //右边的扇形
            }
        }
        else
        {
            int index = Mathf.FloorToInt(bulletRow / 2f);
            if (i < index)
            {
                bulletEulerAngle = -bulletAngle * (i + 1);
                //左边的扇形
            }
            else if (i == index)
            {
                //中间
                bulletEulerAngle = 0;
            }
            else
            {
                bulletEulerAngle = bulletAngle * (i - index);
                //右边的扇形
            }
        }
        return bulletEulerAngle;

    }


    /// <summary>
    /// 制造散射子弹
    /// </summary>
    public void BuildScattering()
    {
        bulletAngle = 10;
        // The fan holds five bullets plus one for each step of multiple above 1.
        int multiple = Mathf.CeilToInt(Singleton.Instance.m_GameMgr.m_BulletRepeatTimes / bulletMaxLine);
        int bulletRowNum = 5;
        for (int i = 0; i < bulletRowNum + multiple - 1; i++)
        {
            BulletItem tempBullet = GetBullet();
            tempBullet.transform.position = Singleton.Instance.m_GameMgr.m_Player.playerSkin.BulletPos.transform.position;
            tempBullet.transform.localEulerAngles = new Vector3(0, 0, GetBulletEulerAngle(i, (bulletRowNum + multiple - 1)));
        }
    }

    /// <summary>
    /// 制造跟踪子弹
    /// </summary>
    public void BuildFollow()
    {
        // Same row-count rule as BuildNormalBullet, but here rows are separated by a 3 degree
        // angle instead of by SetLine.
        bulletAngle = 3;
        int bulletRowNum = 1;
        if (Singleton.Instance.m_GameMgr.m_BulletRepeatTimes < bulletMaxLine)
        {
            bulletRowNum = 1;
        }
        else
        {
            bulletRowNum = Mathf.CeilToInt(Singleton.Instance.m_GameMgr.m_BulletRepeatTimes / bulletMaxLine);
            int size = (int)Singleton.Instance.m_GameMgr.m_BulletRepeatTimes % bulletMaxLine;
            if (bulletIndex > size && size != 0)
            {
                bulletRowNum--;
            }
        }
        for (int i = 0; i < bulletRowNum; i++)
        {
            BulletItem tempBullet = GetBullet();
            // Shows the Rock child that GetBullet just hid, and SetTime restarts the lifetime that
            // BulletItem caps at 20.
            tempBullet.Init(true);
            tempBullet.transform.position = Singleton.Instance.m_GameMgr.m_Player.playerSkin.BulletPos.transform.position;
            tempBullet.transform.localEulerAngles = new Vector3(0, 0, GetBulletEulerAngle(i, bulletRowNum));
            tempBullet.SetTime();
        }
    }
    /// <summary>
    /// 获取对象池中的子弹
    /// </summary>
    /// <returns></returns>
    public BulletItem GetBullet()
    {
        BulletItem bullet = null;
        // Takes the oldest cached bullet or instantiates the prefab under this object. It then
        // resets the sprite, Rock, collider, active state and rotation so nothing carries over
        // from an earlier use; Contains keeps listBullet free of duplicates.
        if (listBulletCache.Count > 0)
        {
            bullet = listBulletCache[0];
            listBulletCache.RemoveAt(0);
        }
        else
        {
            //生成项目Itme的预昔
            GameObject tempObj = Gutil.InstanceGameObject("GameSprite/Bullet/Bullet", this.gameObject);
            bullet = tempObj.AddComponent<BulletItem>();
        }
        bullet.InitSkin();
        bullet.Init();
        bullet.m_BoxCollider.enabled = true;
        bullet.gameObject.SetActive(true);
        bullet.transform.localEulerAngles = Vector3.zero;

        if (!listBullet.Contains(bullet))
        {
            listBullet.Add(bullet);
        }
        return bullet;
    }

    /// <summary>
    /// 移除子弹
    /// </summary>
    /// <param name="bulletItem"></param>
    public void RemoveBullet(BulletItem bulletItem)
    {
        if (removeBullet== bulletItem)
        {
            return;
        }
        // Parks the bullet inactive far off at x 10000 until GetBullet hands it out again.
        listBullet.Remove(bulletItem);
        listBulletCache.Add(bulletItem);
        bulletItem.gameObject.SetActive(false);
        bulletItem.transform.localPosition = new Vector3(10000,0,0);
        removeBullet = null;
    }

    /// <summary>
    /// 重置子弹位置
    /// </summary>
    public void Reset()
    {
        // RemoveBullet shrinks the list, so the index steps back to read the bullet now in the
        // same slot. Null entries are stepped over and stay in the list.
        for (int i = 0; i < listBullet.Count; i++)
        {
            if (listBullet[i]!=null)
            {
                RemoveBullet(listBullet[i]);
                i--;
            }
        }
    }
}
