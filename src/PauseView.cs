/*
 * Pause overlay. Opening it stops game time with a timeScale of 0. Tapping restores time, sets the
 * state back to Gaming, resumes enemies and items and closes the view.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseView : ViewBase
{
    GameObject m_PauseUI;
    Button btn_Tap;
    public override void Init()
    {
        m_PauseUI = Gutil.InstanceGameObject("UI/PauseUI", Singleton.Instance.m_UIMgr.GetCanvas().gameObject);
        btn_Tap = Gutil.FindChildInParent("btn_Tap", m_PauseUI.transform).GetComponent<Button>();
        btn_Tap.onClick.AddListener(OnClickTap);
        Time.timeScale = 0f;
    }

    public override void Exit()
    {
        GameObject.Destroy(m_PauseUI);
    }

    void OnClickTap()
    {
        // The time scale is restored only here; Exit just destroys the overlay.
        Time.timeScale = 1f;
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        Singleton.Instance.m_GameMgr.m_GameState = GameState.Gaming;
        Singleton.Instance.m_GameMgr.m_EnemyControl.GoOn();
        Singleton.Instance.m_GameMgr.m_ItemControl.GoOn();
        Singleton.Instance.m_UIMgr.CloseView(ViewName.Pause);
    }
}
