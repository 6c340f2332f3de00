/*
 * One cell of the skin picker. Awake finds its child widgets and hooks the click, Init binds a
 * Td_Skin row and the owning SkinView, and every frame the cell scales with its distance from
 * m_SkinUI. Init must run before the first Update, which reads m_SkinView.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinItem : MonoBehaviour
{
    public Td_Skin.Param m_TdSkin { get;set; }
    private Image spr_Select;
    private Image spr_Skin;
    private Button btn;
    private GameObject m_Lock;
    private GameObject m_Skin;
    private GameObject m_Random;
    private GameObject m_New;

    private SkinView m_SkinView;

    void Awake()
    {
        spr_Skin = Gutil.FindChildInParent("spr_Skin", transform).GetComponent<Image>();
        spr_Select = Gutil.FindChildInParent("spr_Select", transform).GetComponent<Image>();
        m_Lock = Gutil.FindChildInParent("Lock",transform);
        m_Skin= Gutil.FindChildInParent("Skin", transform);
        m_Random= Gutil.FindChildInParent("Random", transform);
        m_New = Gutil.FindChildInParent("New", transform);
        btn = GetComponent<Button>();
        btn.onClick.AddListener(OnClickItem);
    }

    public void Init(Td_Skin.Param tdSkin, SkinView skinview)
    {
        m_TdSkin = tdSkin;
        m_SkinView = skinview;
        spr_Skin.sprite = Gutil.GetUISpriteByPath(tdSkin.Icon);
        // Skin 1000 is the random entry: it only turns on the Random marker and leaves the lock
        // and skin objects as the prefab has them.
        if (m_TdSkin.SkinId!=1000)
        {
            if (Singleton.Instance.m_GameDataMgr.IsUnLockSkin(m_TdSkin.SkinId))
            {
                m_Lock.gameObject.SetActive(false);
                m_Skin.gameObject.SetActive(true);
                InitNew();
            }
            else
            {
                m_Lock.gameObject.SetActive(true);
                m_Skin.gameObject.SetActive(false);
            }
        }
        else
        {
            m_Random.SetActive(true);
        }
     
             
       
      
        

    }

    public void ShowSelect(bool state)
    {
        spr_Select.gameObject.SetActive(state);
        // Selecting an unlocked skin calls SetSkinNew and then recomputes the New badge from
        // IsSkinNew; deselecting only hides the highlight.
        if (state&& Singleton.Instance.m_GameDataMgr.IsUnLockSkin(m_TdSkin.SkinId))
        {
            Singleton.Instance.m_GameDataMgr.SetSkinNew(m_TdSkin.SkinId);
            InitNew();
        }

    }


    private void InitNew()
    {
        m_New.SetActive(Singleton.Instance.m_GameDataMgr.IsSkinNew(m_TdSkin.SkinId));
    }


    private void OnClickItem()
    {
        m_SkinView.SelectItem(gameObject);
        // m_SelectItem is assigned after SelectItem returns, so during that call it still holds
        // the previously selected item.
        m_SkinView.m_SelectItem = this;


    }

    void Update()
    {

        // Lerp clamps its factor to 0..1, so the scale falls from 1.5 at zero horizontal distance
        // to 1 at 200 units and stays 1 beyond; e.g. 100 units gives 1.25.
        transform.localScale = Vector3.Lerp(new Vector3(1.5f, 1.5f, 1.5f), Vector3.one, Mathf.Abs(transform.position.x - m_SkinView.m_SkinUI.transform.position.x) / 200f);


    }
}
