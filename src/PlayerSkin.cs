/*
 * Animates a humanoid character skin: Awake finds its named body parts, and Init loads each part's
 * sprite and the bullet origin from the weapon table. Update mirrors the figure toward its
 * movement direction, reorders arm and gun drawing and swings the legs from the world x position.
 * SetColor toggles translucency together with a smaller body scale. The gun animation plays on the
 * UpdateBullet event, registered in Awake and removed in OnDestroy.
 */
using UnityEngine;

public class PlayerSkin : MonoBehaviour
{
    private GameObject Up;//上半身
    private GameObject Down;//下半身
    private GameObject GunPos;//枪
    public GameObject BulletPos;//子弹位置
    private GameObject Leg_LeftRot;
    private GameObject Leg_RightRot;
    private GameObject Arm_RightRot;

    private Vector3 pos;
    private SpriteRenderer[] images;
    private SpriteRenderer Arm_Left;
    private SpriteRenderer Arm_Right;
    private SpriteRenderer Leg_Right;
    private SpriteRenderer Leg_Left;
    private SpriteRenderer Body;
    private SpriteRenderer Gun;
    public int WeaponId;
    public float speed = 1;
    public float maxAngle = 70;
    public float manScale = 0.8f;//人的比例
    private void Awake()
    {
        this.Up = Gutil.FindChildInParent("Up", transform);
        this.Down = Gutil.FindChildInParent("Down", transform);
        this.GunPos = Gutil.FindChildInParent("GunPos", transform);

        this.Arm_Left = Gutil.FindChildInParent("Arm_Left", transform).GetComponent<SpriteRenderer>();
        this.Arm_Right = Gutil.FindChildInParent("Arm_Right", transform).GetComponent<SpriteRenderer>();
        this.Leg_Right = Gutil.FindChildInParent("Leg_Right", transform).GetComponent<SpriteRenderer>();
        this.Leg_Left = Gutil.FindChildInParent("Leg_Left", transform).GetComponent<SpriteRenderer>();
        this.Arm_RightRot = Gutil.FindChildInParent("Arm_RightRot", transform);
        this.Body = Gutil.FindChildInParent("Body", transform).GetComponent<SpriteRenderer>();
        this.Gun = Gutil.FindChildInParent("Gun", transform).GetComponent<SpriteRenderer>();
        this.Leg_LeftRot = Gutil.FindChildInParent("Leg_LeftRot", transform);
        this.Leg_RightRot = Gutil.FindChildInParent("Leg_RightRot", transform);
        this.images = this.GetComponentsInChildren<SpriteRenderer>();
        this.BulletPos = Gutil.FindChildInParent("BulletPos", transform);
        Singleton.Instance.m_EventMgr.AddEvent(EventName.UpdateBullet, UpdateBulletCallBack);
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init(int id)
    {
        this.WeaponId = id;
        // Relies on Awake having found the part renderers. Each sprite path is param.Path plus
        // "/role_", the id and a part suffix.
        Td_Weapon.Param param = TableMgr.Instance.GetWeapon(id);

        this.Arm_Left.sprite = Gutil.GetUISpriteByPath(param.Path + "/role_" + param.Id + "_arm_left");
        this.Arm_Right.sprite = Gutil.GetUISpriteByPath(param.Path + "/role_" + param.Id + "_arm_right");
        this.Leg_Right.sprite = Gutil.GetUISpriteByPath(param.Path + "/role_" + param.Id + "_leg_right");
        this.Leg_Left.sprite = Gutil.GetUISpriteByPath(param.Path + "/role_" + param.Id + "_leg_left");
        this.Body.sprite = Gutil.GetUISpriteByPath(param.Path + "/role_" + param.Id + "_head_plus_coat");
        this.Gun.sprite = Gutil.GetUISpriteByPath(param.Path + "/role_" + param.Id + "_gun");
        this.BulletPos.transform.localPosition = new Vector3(param.GunPosX,param.GunPosY);

    }

    private void OnDestroy()
    {
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.UpdateBullet, UpdateBulletCallBack);
    }
    private void UpdateBulletCallBack(int id, object param)
    {
        this.GunPos.GetComponent<Animation>().Play("Gun");
    }

    private void Update()
    {
        // Compares against the position stored last frame; with no horizontal movement neither
        // branch runs and the previous facing is kept. Moving left mirrors the figure with a
        // negative x scale, puts GunPos under Up and draws the left arm above the right.
        if (this.pos.x > transform.position.x)//向左移动
        {
            transform.localScale = new Vector3(-manScale, manScale, manScale);
            this.GunPos.transform.SetParent(Up.transform);
            this.Arm_Right.sortingOrder = 6;
            // The gun always sits one sorting step below the right arm: 5 when facing left, 8 when
            // facing right.
            this.Gun.sortingOrder = Arm_Right.sortingOrder - 1;
            this.Arm_Left.sortingOrder = 8;
        }
        else if (this.pos.x < transform.position.x)//向右移动
        {
            transform.localScale = new Vector3(manScale, manScale, manScale);
            this.Arm_Right.sortingOrder = 9;
            this.Gun.sortingOrder = Arm_Right.sortingOrder - 1;
            this.Arm_Left.sortingOrder = 6;
        }
        // The leg factor is |sin(x / speed)|, and the legs swing in opposite directions between
        // -maxAngle and maxAngle. Example with maxAngle 70: a factor of 0.5 puts both legs at 0
        // degrees, and a factor of 1 puts the left at 70 and the right at -70.
        this.Leg_LeftRot.transform.localEulerAngles = Vector3.Lerp(new Vector3(0, 0, -maxAngle), new Vector3(0, 0, maxAngle), Mathf.Abs(Mathf.Sin(transform.position.x / speed)));
        this.Leg_RightRot.transform.localEulerAngles = Vector3.Lerp(new Vector3(0, 0, maxAngle), new Vector3(0, 0, -maxAngle), Mathf.Abs(Mathf.Sin(transform.position.x / speed)));
        this.pos = transform.position;
    }
    public void SetColor(bool state)
    {
        if (state)
        {
            for (int i = 0; i < images.Length; i++)
            {
                images[i].color = new Color(1, 1, 1, 0.3f);
            }
            // The new scale takes effect only on the next frame the figure moves sideways, since
            // Update applies manScale only then.
            manScale = 0.7f;
        }
        else
        {
            for (int i = 0; i < images.Length; i++)
            {
                images[i].color = new Color(1, 1, 1, 1);
            }
            manScale = 0.8f;
        }
    }
}
