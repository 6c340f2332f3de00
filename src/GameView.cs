/*
 * Builds the in-game HUD from the UI/GameUI prefab under the UI manager's canvas and keeps it in
 * step with the game manager. Init finds the widgets, wires the pause button and fills the level
 * labels. OnRegister subscribes the score and progress handlers to the event manager, and
 * OnUnRegister must remove the same delegates. The handlers ignore their event arguments and read
 * current values straight from Singleton.Instance, so they only redraw. Exit destroys the whole
 * instantiated prefab.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;

public class GameView : ViewBase
{
    GameObject m_GameUI;

    Text lbl_Score;
    GridLayoutGroup m_ItemTimeGrid;
    GameTimeBar m_SuctionCoinBar;
    Button btn_Pause;
    GameObject m_Progress;
    Text lbl_CurLevel;
    Text lbl_NextLevel;
    Slider Slider_Progress;
    public override void Init()
    {
        // Every later lookup searches under this instance by child name, so renaming a prefab
        // child breaks the matching FindChildInParent call.
        m_GameUI = Gutil.InstanceGameObject("UI/GameUI", Singleton.Instance.m_UIMgr.GetCanvas().gameObject);

        m_ItemTimeGrid = Gutil.FindChildInParent("ItemTimeGrid", m_GameUI.transform).GetComponent<GridLayoutGroup>();
        lbl_Score = Gutil.FindChildInParent("lbl_Score", m_GameUI.transform).GetComponent<Text>();
        btn_Pause = Gutil.FindChildInParent("btn_Pause", m_GameUI.transform).GetComponent<Button>();
        btn_Pause.onClick.AddListener(OnClickPause);
        m_Progress = Gutil.FindChildInParent("Progress", m_GameUI.transform);
        lbl_CurLevel = Gutil.FindChildInParent("lbl_CurLevel", m_GameUI.transform).GetComponent<Text>();
        lbl_NextLevel = Gutil.FindChildInParent("lbl_NextLevel", m_GameUI.transform).GetComponent<Text>();

        Slider_Progress = Gutil.FindChildInParent("Slider_Progress", m_GameUI.transform).GetComponent<Slider>();






        Singleton.Instance.m_GSdk.AdAvailable("Revive", 0);
        Singleton.Instance.m_GSdk.AdAvailable("DoubleReward", 0);
        // Runs after the level labels are found, since it writes to them.
        InitData();
        if (Gutil.SkinChangeColor() == true)
        {
            lbl_Score.color = Color.white;
        }
        else
        {
            lbl_Score.color = Color.black;
        }
        // In Infinite mode the whole Progress group, with both level labels and the slider, is
        // hidden; other modes keep it visible.
        if (Singleton.Instance.m_GameMgr.m_GameModel == GameModel.Infinite)
        {
            m_Progress.SetActive(false);
        }
    }

    public override void OnRegister()
    {
        Singleton.Instance.m_EventMgr.AddEvent(EventName.UpdateGameScore, UpdateGameScoreCallBack);
        Singleton.Instance.m_EventMgr.AddEvent(EventName.UpdateActionProgress, UpdateActionProgressCallback);

    }

    public override void OnUnRegister()
    {
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.UpdateGameScore, UpdateGameScoreCallBack);
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.UpdateActionProgress, UpdateActionProgressCallback);
    }

    public override void Exit()
    {
        Object.Destroy(m_GameUI);
    }

    void InitData()
    {
        // With m_ActionLevel 4 the labels read 4 and 5.
        lbl_CurLevel.text = Singleton.Instance.m_GameDataMgr.m_ActionLevel.ToString();
        lbl_NextLevel.text = (Singleton.Instance.m_GameDataMgr.m_ActionLevel + 1).ToString();
    }
    void SuctionCoinCallback(int id, object param)
    {
    }
    private void OnClickPause()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        // Only switches the game state; no pause view is opened here.
        Singleton.Instance.m_GameMgr.m_GameState = GameState.Pause;
    }
    private void UpdateGameScoreCallBack(int id, object param)
    {
        lbl_Score.text = Gutil.ConvertNum(Singleton.Instance.m_GameMgr.m_GameScore);
        // The score label needs a TweenScale component, and its tween replays on each score
        // update.
        lbl_Score.GetComponent<TweenScale>().Play();
    }
    private void UpdateActionProgressCallback(int id, object param)
    {
        // The float cast avoids integer division: 3 destroyed of 12 gives 0.25, not 0.
        Slider_Progress.value = Singleton.Instance.m_GameMgr.m_EnemyControl.DestroyEnemyCount / (float)Singleton.Instance.m_GameMgr.m_EnemyControl.m_ActionEnemyCount;
    }
}
