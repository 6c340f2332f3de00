/*
 * Tracks which views are open, keyed by view name, and owns the coin bar that Init puts on the
 * scene's Canvas. Show initialises and registers a view once and stores it. CloseView unregisters
 * the view, tears it down and frees memory, and GetView looks a view up. Init needs objects named
 * Canvas and EventSystem in the scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ViewData
{
    public ViewName m_ViewName;
    public ViewBase m_ViewBase;
    public ViewName m_PreView;
}

public class UIManager {

    private Stack<ViewData> m_StackView = new Stack<ViewData>();
    private Dictionary<ViewName,ViewBase> m_DicView = new Dictionary<ViewName, ViewBase>();
    private ViewName  m_CurView;
    private ViewName m_Preview;
    private GameObject m_EventSystem;

    private Canvas m_Canvas;
    public CoinUI m_CoinUI;
    public void Init()
    {
        m_Canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
      

        m_EventSystem = GameObject.Find("EventSystem");
      

        m_CoinUI = Gutil.InstanceGameObject("UI/CoinUI", m_Canvas.gameObject).AddComponent<CoinUI>();
        m_CoinUI.GetComponent<RectTransform>().offsetMin = new Vector2(0f,0f);
        m_CoinUI.GetComponent<RectTransform>().offsetMax = new Vector2(0f, 0f);

    }
    public void Show(ViewName viewName ,ViewBase viewBase)
    {
        // A name that is already open is ignored, so a second Show neither re-runs Init nor
        // replaces the stored view.
        if (m_DicView.ContainsKey(viewName))
            return;

        // The previous view is recorded only when leaving a view other than Main.
        if (m_CurView != ViewName.Main)
        {
            m_Preview = m_CurView;
        }
        m_CurView = viewName;
       



        // Init runs before OnRegister, so a view has its widgets before its event handlers can
        // fire.
        viewBase.Init();
        viewBase.OnRegister();

        if (!m_DicView.ContainsKey(viewName))
        {
            m_DicView.Add(viewName,viewBase);

        }

	}

    public void BackView(ViewName viewName)
    {
       
	}
    public void CloseView(ViewName viewName)
    {
        if(m_DicView.ContainsKey(viewName))
        {
            m_DicView[viewName].OnUnRegister();
            m_DicView[viewName].Exit();
            m_DicView.Remove(viewName);
            GC.Collect();
            Resources.UnloadUnusedAssets();
            // This cancels every timer in TimeUtil, not only the ones that belong to the closed
            // view.
            Singleton.Instance.m_TimeUtil.CancelTimerAll();
        }

    }
    public ViewBase GetView(ViewName viewName)
    {
        if (m_DicView.ContainsKey(viewName))
        {
            return m_DicView[viewName];
        }
        return null;
    }

    public Canvas GetCanvas()
    {
		if (m_Canvas == null) {
			m_Canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
		}
        return m_Canvas;
    }

}
