/*
 * Holds the wall scene: picks the active skin, rebuilds the background prefab, adjusts the floor
 * sprite and snow effect, and shows the ice overlay. UpdateBg runs once from Awake with id 0 and
 * again on each UpdateBg event. The chosen skin stays in m_skin, whose SkinId other code, such as
 * EnemyItemBall, reads.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameWall : MonoBehaviour
{
    private GameObject bgPos;
    private SpriteRenderer spr_Down;
    private SpriteRenderer m_Floor;
    public SpriteRenderer spr_Ice;
    private GameObject m_SnowEffect;

    public Td_Skin.Param m_skin { get; set; }

    void Awake()
    {
        bgPos = Gutil.FindChildInParent("BgPos", transform);
        spr_Down = Gutil.FindChildInParent("spr_Down", transform).GetComponent<SpriteRenderer>();
        m_Floor = Gutil.FindChildInParent("Floor", transform).GetComponent<SpriteRenderer>();
        spr_Ice = Gutil.FindChildInParent("spr_Ice", transform).GetComponent<SpriteRenderer>();

        Singleton.Instance.m_EventMgr.AddEvent(EventName.UpdateBg, UpdateBg);
        Singleton.Instance.m_EventMgr.AddEvent(EventName.UpdateIce, UpdateIceCallback);
        // The initial call passes id 0, which in random-skin mode selects skin 1001 rather than a
        // random one.
        UpdateBg(0,null);
    }
    void OnDestroy()
    {
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.UpdateIce, UpdateIceCallback);
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.UpdateBg, UpdateBg);
    }

    private void UpdateIceCallback(int id, object param)
    {
        bool state = (bool)param;
        spr_Ice.gameObject.SetActive(state);
    }

    public void UpdateBg(int id, object param)
    { 
            if (Singleton.Instance.m_GameDataMgr.IsRandomSkin)
            {
                if (id == 0)
                {
                    m_skin = TableMgr.Instance.GetSkin(1001);
                }
                else
                {
                    // The random pool is every unlocked skin except 1000, each equally likely.
                    List<Td_Skin.Param> SkinList = TableMgr.Instance.GetSkinList();
                    List<Td_Skin.Param> NewSkinList = new List<Td_Skin.Param>();
                    for (int i = 0; i < SkinList.Count; i++)
                    {
                        if (Singleton.Instance.m_GameDataMgr.IsUnLockSkin(SkinList[i].SkinId))
                        {
                            if (SkinList[i].SkinId == 1000)
                                continue;
                            NewSkinList.Add(SkinList[i]);
                        }
                    }
                    int SkinIndex = Random.Range(0, NewSkinList.Count);
                    if (SkinIndex == NewSkinList.Count)
                        SkinIndex = NewSkinList.Count - 1;
                    m_skin = NewSkinList[SkinIndex];
                }
            }
            else
            {
                 m_skin = TableMgr.Instance.GetSkin(Singleton.Instance.m_GameDataMgr.m_SkinId);
            }
            // Skins 1007 and 1005 get their own floor sprite at full alpha. All other skins hide
            // the floor with alpha 0, and 1014 also starts a snow effect.
            if (m_skin.SkinId == 1007)
            {
                m_Floor.sprite = Gutil.GetUISpriteByPath("Sprite/Scene/base_img_13_role_stand_location");
                m_Floor.color = new Color(1f, 1f, 1f, 1f);
                m_Floor.transform.localPosition = new Vector3(0f, -2.55f, 0f);
            }
            else if (m_skin.SkinId == 1005)
            {
                m_Floor.sprite = Gutil.GetUISpriteByPath("Sprite/Scene/base_img_12_role_stand_location");
                m_Floor.color = new Color(1f, 1f, 1f, 1f);
                m_Floor.transform.localPosition = new Vector3(0f, -2.55f, 0f);
            }
            else if (m_skin.SkinId == 1014)
            {
                m_Floor.color = new Color(1f, 1f, 1f, 0f);
                // Any earlier snow effect is destroyed first, so only one exists.
                if (m_SnowEffect != null)
                    Destroy(m_SnowEffect);
                m_SnowEffect = EffectMgr.Instance.ShowEffectLocal("Weather_Snow", this.gameObject, Vector3.zero, true);
            }                                                                    
            else
            {
                m_Floor.color = new Color(1f, 1f, 1f, 0f);
                m_Floor.transform.localPosition = new Vector3(0f, -2.55f, 0f);
            }
            // Switching to any skin other than 1014 removes the snow effect.
            if (m_skin.SkinId != 1014 && m_SnowEffect!=null) {
                Destroy(m_SnowEffect);
            }
            
            // Old background children are cleared before the skin's prefab is created under BgPos,
            // and the camera background takes the skin's hex colour.
            Gutil.ClearList(bgPos.transform);
            Gutil.InstanceGameObject(m_skin.Path, bgPos);
            Singleton.Instance.m_GameMgr.m_Camera.backgroundColor = Gutil.StringToColor(m_skin.HexColor);
      
    }
}
