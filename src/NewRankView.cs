/*
 * Builds the ranking screen under the UI canvas. Init instantiates the RankUI prefab, looks up its
 * widgets, attaches a UILoopList to the viewport and loads the rank table. It then stores the
 * player's rank in GameDataMgr.InfiniteRank before calling InitMe and InitRankList; InitMe fills
 * the player's own header row, InitRankList fills the scrolled list, and both read that value, so
 * the assignment must come first. The change-name dialog is created as a child of RankUI, so Exit,
 * which destroys RankUI, removes it too. The back button closes the view through the UI manager.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;



public class RankView:ViewBase
{

    private GameObject RankUI;
    private Image Icon_Me;
    private Text lbl_MeName;
    private Text lbl_MeRanking;
    private Text lbl_MeScore;
    private Button btn_ChangeName;
    private Button btn_Back;

    private ScrollRect m_ScrollRect;
    private GameObject m_Viewport;
    private UILoopList m_UILoopList;
    private List<Td_Rank.Param> m_TdRanklist;

    public override void Init()
    {
        RankUI = Gutil.InstanceGameObject("UI/Rank/RankUI", Singleton.Instance.m_UIMgr.GetCanvas().gameObject);
        Icon_Me = Gutil.FindChildInParent("Icon_Me", RankUI.transform).GetComponent<Image>();
        lbl_MeName = Gutil.FindChildInParent("lbl_MeName", RankUI.transform).GetComponent<Text>();
        lbl_MeScore = Gutil.FindChildInParent("lbl_MeScore", RankUI.transform).GetComponent<Text>();
        lbl_MeRanking = Gutil.FindChildInParent("lbl_MeRanking", RankUI.transform).GetComponent<Text>();
        btn_ChangeName = Gutil.FindChildInParent("btn_ChangeName", RankUI.transform).GetComponent<Button>();
        btn_ChangeName.onClick.AddListener(OnClickChangeName);
        btn_Back = Gutil.FindChildInParent("btn_Back", RankUI.transform).GetComponent<Button>();
        btn_Back.onClick.AddListener(OnClickBack);

        m_ScrollRect = Gutil.FindChildInParent("Scroll View", RankUI.transform).GetComponent<ScrollRect>();
        m_Viewport = Gutil.FindChildInParent("Viewport", RankUI.transform);


        // The loop list is added at runtime, not taken from the prefab; because each Init
        // instantiates a new RankUI, each call adds a fresh component to a fresh viewport.
        m_UILoopList = m_Viewport.AddComponent<UILoopList>();

        m_TdRanklist = TableMgr.Instance.GetRankList();
       


        Singleton.Instance.m_GameDataMgr.InfiniteRank = Singleton.Instance.m_GameDataMgr.GetRankIndex();

        InitMe();
        InitRankList();

    }

    public void InitMe()
    {
        Td_Weapon.Param tdweapon = TableMgr.Instance.GetWeapon(Singleton.Instance.m_GameMgr.m_Player.playerSkin.WeaponId);
        Icon_Me.sprite = Gutil.GetUISpriteByPath(tdweapon.Icon);
        Icon_Me.SetNativeSize();
        lbl_MeName.text = Singleton.Instance.m_GameDataMgr.m_UserName;
        lbl_MeScore.text = GetNum(Singleton.Instance.m_GameDataMgr.m_InfiniteHighScore);
        lbl_MeRanking.text = Singleton.Instance.m_GameLanguage.GetInfo(60005,lbl_MeRanking) + Gutil.GetRankInfo( Singleton.Instance.m_GameDataMgr.InfiniteRank);
    }

    private void InitRankList()
    {
        GameObject item = Resources.Load("UI/Rank/RankItem") as GameObject;
        // The list's cell, page, direction and selection handler are all set before Data hands it
        // the entries.
        m_UILoopList.m_Cell = item.GetComponent<RectTransform>();
        m_UILoopList.m_Page = new Vector2(9, 1);
        m_UILoopList.direction = UILoopList.Direction.Vertical;
        m_UILoopList.onSelectedEvent = new UILoopList.OnSelectedEvent(OnSelectedEventHandler);


        List<RankData> data = new List<RankData>();

        // Reads the first 100 table rows by index, so the rank table must hold at least 100
        // entries or the list indexer throws; rows past 100 are not shown.
        for (int i = 0; i < 100; i++)
        {
            RankData rankData = new RankData();

            rankData.RankIndex = i + 1;
            // Flags the row whose 1-based position equals the stored rank, e.g. InfiniteRank 7
            // flags the entry built at i = 6; a rank outside 1..100 flags none.
            if ((i + 1) == Singleton.Instance.m_GameDataMgr.InfiniteRank)
            {
                rankData.isMe = true;
            }
            rankData.m_TdRank = m_TdRanklist[i];
            data.Add(rankData);
        }

        m_UILoopList.Data(data);
    }

    private void OnSelectedEventHandler(UILoopItem item)
    {
       
    }

    /// <summary>
    /// Shortens a score for the header: below 1000 it is printed as is, below a million it is
    /// divided by 1000 with two decimals and a K, otherwise by a million with an M; e.g. 999 gives
    /// "999", 1500 gives "1.50K" and 2345678 gives "2.35M".
    /// </summary>
    private string GetNum(int score)
    {
        if (score< 1000)
        {
            return score.ToString();
        }
        else if (score >= 1000 && score < 1000000)
        {
            return (score/1000f).ToString("f2")+"K";
        }
        else
        {
            return (score / 1000000f).ToString("f2") + "M";
        }
    }

    public override void Exit()
    {
        GameObject.Destroy(RankUI);
    }



    private void OnClickChangeName()
    {
        GameObject obj = Gutil.InstanceGameObject("UI/Rank/ChangeNameUI", RankUI);
        obj.AddComponent<ChangeNameUI>().Init(this);
    }

    private void OnClickBack()
    {
        Singleton.Instance.m_UIMgr.CloseView(ViewName.Rank);
    }

}

public class RankData
{
    public Td_Rank.Param m_TdRank;
    public bool isMe;
    public int RankIndex;
}
