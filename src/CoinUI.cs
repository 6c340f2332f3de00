/*
 * Keeps the on-screen coin total current and slides the coin bar in and out. Each UpdateCoin event
 * refreshes the label, pops the icon with a short scale tween, widens the background to fit and
 * slides the bar in. During play the bar slides out again three seconds after the last update,
 * while outside play it stays shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinUI : MonoBehaviour
{

    public GameObject m_Coin { get; set; }
    private Image coinUI;
    /// <summary>
    /// isMove marks a slide in progress, and Timer is its progress, from 0 at the start to past 1
    /// at the end.
    /// </summary>
    private bool isMove = false;

    private float Timer = 0;
    private float curTime;
    private bool showState = true;
    private float waitTime =  3.0f;
    private Vector3 beginPos = new Vector3(0, -50, 0);
    private Vector3 endPos = new Vector3(1000, -50, 0);
    private Text lbl_Coin;
    private Image spr_Coin;
    private Image spr_CoinBg;
    TweenScale m_TweenScale;

    void Awake ()
    {
        m_Coin = Gutil.FindChildInParent("Coin", transform);
        lbl_Coin = Gutil.FindChildInParent("lbl_Coin", transform).GetComponent<Text>();
        spr_Coin = Gutil.FindChildInParent("spr_Coin", transform).GetComponent<Image>();
        spr_CoinBg = Gutil.FindChildInParent("spr_CoinBg", transform).GetComponent<Image>();
        Singleton.Instance.m_EventMgr.AddEvent(EventName.UpdateCoin, UpdateCoinCallBack);
        m_TweenScale = m_Coin.AddComponent<TweenScale>();
        m_TweenScale.begin = Vector3.one;
        m_TweenScale.end = new Vector3(1.2f, 1.2f, 1.2f);
        m_TweenScale.IsLoop = false;
        m_TweenScale.costTime = 0.2f;
        lbl_Coin.text = Gutil.ConvertNum(Singleton.Instance.m_GameDataMgr.m_Coin);
        Singleton.Instance.m_TimeUtil.AddTimer(new TimerData(0.1f, () =>
         {
             // Background width is the label width plus 180, applied a tenth of a second later.
             spr_CoinBg.GetComponent<RectTransform>().sizeDelta = new Vector2(lbl_Coin.GetComponent<RectTransform>().sizeDelta.x+180 , spr_CoinBg.GetComponent<RectTransform>().sizeDelta.y);
         }));
    }
    void OnDestroy()
    {
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.UpdateCoin, UpdateCoinCallBack);
    }

    public void Show ()
    {
        // Does nothing if the bar is already shown, so calling it every frame does not restart the
        // slide.
        if (!showState)
        {
            showState = true;
            Timer = 0;
            isMove = true;
        }
        
    }
    public void Hide ()
    {
        if (showState)
        {
            showState = false;
            Timer = 0;
            isMove = true;
        }
    }

    void Update () {
        if (isMove)
        {
            if(Timer <= 1)
            {
                // Timer grows at three times frame time, so a slide takes about a third of a
                // second: at 60 fps it passes 1 after 20 frames.
                Timer += Time.deltaTime * 3;
            } else
            {
                isMove = false;
            }
            if (showState)
            {
                // Lerp clamps its factor, so an overshoot past 1 still ends at beginPos (x 0) when
                // showing or at endPos (x 1000) when hiding.
                m_Coin.transform.localPosition = Vector3.Lerp(endPos,beginPos,Timer);
                
            }else
            {
                m_Coin.transform.localPosition = Vector3.Lerp(beginPos, endPos, Timer);
            }
        }

        if(Singleton.Instance.m_GameMgr.m_GameState == GameState.Gaming)
        {
            // curTime is the time of the last coin update and starts at 0, so during play the bar
            // also hides three seconds after startup if no update has come.
            if(Time.time - curTime > waitTime && !isMove)
            {
                Hide();
            }
        }else
        {
            Show();
        }
      
    }

    void UpdateCoinCallBack(int id,object param)
    {
        lbl_Coin.text = Gutil.ConvertNum(Singleton.Instance.m_GameDataMgr.m_Coin);
        curTime = Time.time;
        Show();
        m_TweenScale.Play();
        spr_CoinBg.GetComponent<RectTransform>().sizeDelta = new Vector2(lbl_Coin.GetComponent<RectTransform>().sizeDelta.x + 180, spr_CoinBg.GetComponent<RectTransform>().sizeDelta.y);
        // Width is set now and again 0.05 s later, so a label size that changes after this frame
        // is also picked up.
        Singleton.Instance.m_TimeUtil.AddTimer(new TimerData(0.05f, () =>
        {
            spr_CoinBg.GetComponent<RectTransform>().sizeDelta = new Vector2(lbl_Coin.GetComponent<RectTransform>().sizeDelta.x + 180, spr_CoinBg.GetComponent<RectTransform>().sizeDelta.y);
        }));
    }

}
