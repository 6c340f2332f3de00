/*
 * Drives the main menu: two mode panels that slide horizontally when switching between Action and
 * Infinite, a double-coin button whose countdown is refreshed every frame, and the hand-off to the
 * gameplay view. The selected mode's panel sits at x 0 and the other is parked 700 units to one
 * side. Clicks flip the game manager's mode at once and set slide targets, and Update then
 * animates toward them. CloseMain schedules Close, which opens GameView and destroys this menu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MainUI : MonoBehaviour
{
    GameObject m_ActionModel;
    GameObject m_InfiniteModel;

    Button btn_Up;
    Button btn_Down;
    bool IsMove;
    Vector3 actionTarget;
    Vector3 infiniteTarget;


    Button btn_DoubleCoin;

    GameObject m_Coin;
    GameObject m_Time;

    Text lbl_Time;
    void Awake()
    {

        m_ActionModel = Gutil.FindChildInParent("ActionModel", this.transform);
        m_InfiniteModel = Gutil.FindChildInParent("InfiniteModel", this.transform);

        btn_Up = Gutil.FindChildInParent("btn_Up", this.transform).GetComponent<Button>();
        btn_Up.onClick.AddListener(OnClickUp);

        btn_Down = Gutil.FindChildInParent("btn_Down", this.transform).GetComponent<Button>();
        btn_Down.onClick.AddListener(OnClickDown);

        // Parks the unselected panel off to the right so only the current mode shows at start.
        if (Singleton.Instance.m_GameMgr.m_GameModel == GameModel.Action)
        {
            m_InfiniteModel.transform.localPosition = new Vector3(700, 0, 0);
            m_ActionModel.transform.localPosition = new Vector3(0, 0, 0);
        }
        else
        {
            m_ActionModel.transform.localPosition = new Vector3(700, 0, 0);
            m_InfiniteModel.transform.localPosition = new Vector3(0, 0, 0);
        }

        btn_DoubleCoin = Gutil.FindChildInParent("btn_DoubleCoin", this.transform).GetComponent<Button>();
        btn_DoubleCoin.onClick.AddListener(OnClickDoubleCoin);
        m_Coin = Gutil.FindChildInParent("Coin", btn_DoubleCoin.transform);
        m_Time = Gutil.FindChildInParent("Time", btn_DoubleCoin.transform);
        lbl_Time = Gutil.FindChildInParent("lbl_Time", m_Time.transform).GetComponent<Text>();
    }

    private void OnClickUp()
    {
        // Resetting timer restarts the animation even if a previous slide is still running.
        IsMove = true;
        timer = 0;



        if (Singleton.Instance.m_GameMgr.m_GameModel == GameModel.Action)
        {
            // The incoming panel first jumps to +700 and slides left to 0 while the current one
            // slides out to -700. OnClickDown mirrors this from the left side.
            m_InfiniteModel.transform.localPosition = new Vector3(700, 0, 0);
            actionTarget = new Vector3(-700, 0, 0);
            infiniteTarget = new Vector3(0, 0, 0);
            // The mode changes immediately, before the slide finishes.
            Singleton.Instance.m_GameMgr.m_GameModel = GameModel.Infinite;
        }
        else
        {
            m_ActionModel.transform.localPosition = new Vector3(700, 0, 0);
            infiniteTarget = new Vector3(-700, 0, 0);
            actionTarget = new Vector3(0, 0, 0);
            Singleton.Instance.m_GameMgr.m_GameModel = GameModel.Action;
        }



    }
    private void OnClickDown()
    {
        IsMove = true;
        timer = 0;


        if (Singleton.Instance.m_GameMgr.m_GameModel == GameModel.Action)
        {
            m_InfiniteModel.transform.localPosition = new Vector3(-700, 0, 0);
            actionTarget = new Vector3(700, 0, 0);
            infiniteTarget = new Vector3(0, 0, 0);
            Singleton.Instance.m_GameMgr.m_GameModel = GameModel.Infinite;
        }
        else
        {
            m_ActionModel.transform.localPosition = new Vector3(-700, 0, 0);
            infiniteTarget = new Vector3(700, 0, 0);
            actionTarget = new Vector3(0, 0, 0);
            Singleton.Instance.m_GameMgr.m_GameModel = GameModel.Action;
        }

    }
    float timer;


    private void Update()
    {
        if (IsMove)
        {
            // timer reaches 1 after about a third of a second: at 60 fps it grows by about 0.05
            // per frame, so about 20 frames.
            timer += Time.deltaTime * 3;
            if (timer < 1)
            {
                // Lerp starts from the current position with a growing factor, so each frame
                // covers a larger share of the remaining distance.
                m_ActionModel.transform.localPosition = Vector3.Lerp(m_ActionModel.transform.localPosition, actionTarget, timer);
                m_InfiniteModel.transform.localPosition = Vector3.Lerp(m_InfiniteModel.transform.localPosition, infiniteTarget, timer);
            }
            else
            {
                // Snaps to the exact targets so the panels end precisely at 0 or ±700 once the
                // slide ends.
                m_ActionModel.transform.localPosition = actionTarget;
                m_InfiniteModel.transform.localPosition = infiniteTarget;
                IsMove = false;
            }
        }

        // The permanent double-coin flag takes precedence: it shows a fixed localized text and
        // returns before the countdown logic.
        if (Singleton.Instance.m_GameDataMgr.m_IsInfiniteDoubleCoin)
        {
            m_Time.gameObject.SetActive(true);
            lbl_Time.text = Singleton.Instance.m_GameLanguage.GetInfo(60006, lbl_Time, Language.None);
            return;
        }
        // When the end time has passed, the countdown is hidden and the coin icon is centered.
        // Otherwise the icon moves up 20 units and the label shows end time minus now, formatted
        // by ConvertLongTime.
        if (Singleton.Instance.m_GameDataMgr.m_DoubleCoinAdEndTime < TimeUtil.GetNowTimeFrom1970())
        {
            lbl_Time.text = "00:00:00";
            m_Time.gameObject.SetActive(false);
            m_Coin.transform.localPosition = new Vector3(-8, 0, 0);
        }
        else
        {
            m_Coin.transform.localPosition = new Vector3(-8, 20, 0);
            m_Time.gameObject.SetActive(true);
            lbl_Time.text = TimeUtil.ConvertLongTime(Singleton.Instance.m_GameDataMgr.m_DoubleCoinAdEndTime - TimeUtil.GetNowTimeFrom1970());
        }

    }

    private void OnClickDoubleCoin()
    {
        Singleton.Instance.m_UIMgr.Show(ViewName.DoubleCoin, new DoubleCoinView());
    }

    /// <summary>
    /// Invoke finds Close by its name string after a delay in seconds, so renaming Close silently
    /// stops the hand-off.
    /// </summary>
    public void CloseMain(float time)
    {
        // 显示游戏内容
        Invoke("Close", time);
    }

    void Close()
    {
        // The gameplay view is shown before this menu destroys itself.
        Singleton.Instance.m_UIMgr.Show(ViewName.GamePlay, new GameView());
        Destroy(this.gameObject);
    }
}
