/*
 * Drives a cannon skin: Awake finds its named parts, and Update turns the wheels or steps tread
 * frames from the object's world x so they roll as it moves. The UpdateBullet event plays the gun
 * animation, and SetColor switches translucency.
 */
using UnityEngine;

public class PlayerCannon : MonoBehaviour {
    private Animation m_GunMove;//移动动画
    private SpriteRenderer spr_Gun;//炮枪
    private SpriteRenderer WheelLeft;//左边轮子
    private SpriteRenderer WheelRight;//右边轮子
    private GameObject WheelTank;//履带
    private SpriteRenderer spr_Wheel_Tank;//履带帧动画
    private SpriteRenderer[] images; //坦克整体
    public int WeaponId;
    public GameObject BulletPos;
    private Vector3 pos;
    public float speed = 1;

    private int tankIndex = 0;
    private void Awake()
    {
        this.m_GunMove = Gutil.FindChildInParent("GunMove", transform).GetComponent<Animation>();
        this.spr_Gun = Gutil.FindChildInParent("spr_Gun", transform).GetComponent<SpriteRenderer>();
        this.WheelLeft = Gutil.FindChildInParent("Wheel_Left", transform).GetComponent<SpriteRenderer>();
        this.WheelRight = Gutil.FindChildInParent("Wheel_Right", transform).GetComponent<SpriteRenderer>();
        GameObject wt = Gutil.FindChildInParent("spr_Wheel_Tank", transform);
        // Only some cannons have a tread renderer, so its lookup is guarded.
        if (wt != null)
        {
            this.spr_Wheel_Tank = wt.GetComponent<SpriteRenderer>();
        }
        this.WheelTank = Gutil.FindChildInParent("Wheel_Tank", transform);
        this.BulletPos = Gutil.FindChildInParent("BulletPos", transform);
        this.images = this.GetComponentsInChildren<SpriteRenderer>();
        Singleton.Instance.m_EventMgr.AddEvent(EventName.UpdateBullet, UpdateBulletCallBack);
    }

    private void OnDestroy()
    {
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.UpdateBullet, UpdateBulletCallBack);
    }
    private void UpdateBulletCallBack(int id, object param)
    {
        this.m_GunMove.Play("CannonGunAni");
    }

    // Update is called once per frame
    void Update ()
    {
        if(WeaponId == 5)
        {
            // Weapon 5 picks a tread frame from 23 down to 0 using the fractional part of (x + 20)
            // / speed, padded to five digits. Example: x 0.5 with speed 1 gives 20.5 % 1 = 0.5,
            // which is frame 11, "00011".
            spr_Wheel_Tank.sprite = Gutil.GetUISpriteByPath("Sprite/Cannon/Cannon_5_Tank/tanke_" + ((int)Mathf.Lerp(23, 0, (transform.position.x+20) / speed % 1)).ToString().PadLeft(5, '0'));
        }
        else
        {
            // Other cannons rotate both wheels by that fraction of a full turn, so x 0.25 with
            // speed 1 gives -90 degrees. Abs keeps negative remainders in range.
            this.WheelLeft.transform.localEulerAngles = Vector3.Lerp(Vector3.zero, new Vector3(0, 0, -360), Mathf.Abs((transform.position.x+20) / speed % 1));
            this.WheelRight.transform.localEulerAngles = Vector3.Lerp(Vector3.zero, new Vector3(0, 0, -360), Mathf.Abs((transform.position.x + 20) / speed % 1));
        }
        this.pos = transform.position;
    }

    public void SetColor(bool state)
    {
        if (state)
        {
            // Only renderers cached in Awake are affected; Player uses alpha 0.3 for its wingman
            // cannons.
            for (int i = 0; i < images.Length; i++)
            {
                images[i].color = new Color(1,1,1,0.3f);
            }
        }
        else
        {
            for (int i = 0; i < images.Length; i++)
            {
                images[i].color = new Color(1, 1, 1, 1);
            }
        }
    }
}
