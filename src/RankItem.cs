/*
 * One row of the leaderboard list. Awake caches the row's widgets. Data fills them from a
 * RankData: it adds a crown for the top three and highlights the player's own row. That row takes
 * its name, score and weapon icon from live player data, and other rows take them from their rank
 * table entry. Scores are shortened to K or M form.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankItem : UILoopItem
{
    Image spr_Icon;
    Text lbl_Ranking, lbl_Name, lbl_Score;
    Image Spr_Rank, Bg_Item;

    private void Awake()
    {
        spr_Icon = Gutil.FindChildInParent("spr_Icon", transform).GetComponent<Image>();
        lbl_Ranking = Gutil.FindChildInParent("lbl_Ranking", transform).GetComponent<Text>();
        lbl_Name = Gutil.FindChildInParent("lbl_Name", transform).GetComponent<Text>();
        lbl_Score = Gutil.FindChildInParent("lbl_Score", transform).GetComponent<Text>();

        Spr_Rank = Gutil.FindChildInParent("Spr_Rank", transform).GetComponent<Image>();
        Bg_Item = Gutil.FindChildInParent("Bg_Item", transform).GetComponent<Image>();
    }

    public override void Data(object data)
    {
        // The data is expected to be RankData; any other object leaves rd null.
        RankData rd = data as RankData;
        // Ranks 1 to 3 get a gold, silver or copper crown; the badge is hidden on every other row.
        if (rd.RankIndex <= 3)
        {
            Spr_Rank.gameObject.SetActive(true);

            if (rd.RankIndex == 1)
            {
                Spr_Rank.sprite = Gutil.GetUISpriteByPath("Sprite/Rank/ranking_icon_crown_gold");
            }
            else if (rd.RankIndex == 2)
            {
                Spr_Rank.sprite = Gutil.GetUISpriteByPath("Sprite/Rank/ranking_icon_crown__sliver");
            }
            else if (rd.RankIndex == 3)
            {
                Spr_Rank.sprite = Gutil.GetUISpriteByPath("Sprite/Rank/ranking_icon_crown__copper");
            }
        }
        else
        {
            Spr_Rank.gameObject.SetActive(false);
        }

        lbl_Ranking.text = "NO." + rd.RankIndex;

        if (rd.isMe)
        {
            // The player's own row uses a deeper yellow than the other rows.
            Bg_Item.color = new Color(255f / 255f, 222f / 255f, 92f / 255f);
        }
        else
        {
            Bg_Item.color = new Color(255f / 255f, 231f / 255f, 133f / 255f);
        }

        // The player's row shows the current name, the infinite-mode best and the equipped weapon
        // icon instead of table values.
        if (rd.isMe)
        {
            lbl_Name.text = Singleton.Instance.m_GameDataMgr.m_UserName;
            lbl_Score.text = GetNum(Singleton.Instance.m_GameDataMgr.m_InfiniteHighScore);

            Td_Weapon.Param info = TableMgr.Instance.GetWeapon(Singleton.Instance.m_GameMgr.m_Player.playerSkin.WeaponId);
            spr_Icon.sprite = Gutil.GetUISpriteByPath(info.Icon);
            spr_Icon.SetNativeSize();
        }
        else
        {
            lbl_Name.text = rd.m_TdRank.Name;
            lbl_Score.text = GetNum(rd.m_TdRank.Score);

            // The table's Icon field is a weapon id, looked up in the weapon table to get the
            // sprite path.
            Td_Weapon.Param info = TableMgr.Instance.GetWeapon(rd.m_TdRank.Icon);
            spr_Icon.sprite = Gutil.GetUISpriteByPath(info.Icon);
            spr_Icon.SetNativeSize();
        }
    }

    /// <summary>
    /// Scores under 1000 are shown as they are. Larger ones use two decimals in the current
    /// culture's format, so 1234 gives "1.23K" and 2500000 gives "2.50M".
    /// </summary>
    private string GetNum(int score)
    {
        if (score < 1000)
        {
            return score.ToString();
        }
        else if (score >= 1000 && score < 1000000)
        {
            return (score / 1000.0f).ToString("f2") + "K";
        }
        else
        {
            return (score / 1000000.0f).ToString("f2") + "M";
        }
    }
}
