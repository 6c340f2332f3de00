/*
 * A popup for entering the player's name. Awake finds its child widgets by name and wires both
 * buttons. Init must then be called with the RankView to refresh, and it shows the equipped
 * weapon's icon. Confirming a non-empty name stores it in the shared game data and asks that
 * RankView to redraw the player's own row. Every button path destroys the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class ChangeNameUI : MonoBehaviour
{
    Image spr_Icon;
    Button btn_Close;
    Button btn_Ok;
    InputField Input_UserName;

    RankView rankview;

    private void Awake()
    {
        spr_Icon = Gutil.FindChildInParent("spr_Icon", transform).GetComponent<Image>();
        btn_Close = Gutil.FindChildInParent("btn_Close", transform).GetComponent<Button>();
        btn_Close.onClick.AddListener(OnClickClose);
        btn_Ok = Gutil.FindChildInParent("btn_Ok", transform).GetComponent<Button>();
        btn_Ok.onClick.AddListener(OnClickOk);
        Input_UserName = Gutil.FindChildInParent("Input_UserName", transform).GetComponent<InputField>();
    }

    /// <summary>
    /// Must run before OK is pressed, because OnClickOk calls back into the stored view.
    /// </summary>
    public void Init(RankView rankview)
    {
        this.rankview = rankview;

        Td_Weapon.Param info = TableMgr.Instance.GetWeapon(Singleton.Instance.m_GameMgr.m_Player.playerSkin.WeaponId);
        spr_Icon.sprite = Gutil.GetUISpriteByPath(info.Icon);
        spr_Icon.SetNativeSize();
    }

    void OnClickOk() {

        // Empty input closes the popup and keeps the stored name unchanged.
        if (string.IsNullOrEmpty(Input_UserName.text))
        {
            Destroy(gameObject);
            return;
        }
        Singleton.Instance.m_GameDataMgr.m_UserName = Input_UserName.text;
        rankview.InitMe();


        Destroy(gameObject);
    }

    void OnClickClose() {
        Destroy(gameObject);
    }
}
