/*
 * Two seconds after Awake the restart button appears, and 0.05 seconds later its background is
 * resized to fit the label.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 复活
/// </summary>
public class ReliveUI : MonoBehaviour
{
    private Button btn_ReStart;
    private Image restartBg;
    private Text lbl_Restart;
    void Awake()
    {
        btn_ReStart = Gutil.FindChildInParent("btn_ReStart", transform).GetComponent<Button>();
        Invoke("ShowRestart",2f);
        restartBg = Gutil.FindChildInParent("restartBg", transform).GetComponent<Image>();
        lbl_Restart = Gutil.FindChildInParent("lbl_Restart", transform).GetComponent<Text>();
    }

    void RefreshUI()
    {
        // Width is the label width plus 200 with a fixed height of 150, e.g. a 300-wide label
        // gives a 500 by 150 background.
        restartBg.GetComponent<RectTransform>().sizeDelta = new Vector2(lbl_Restart.GetComponent<RectTransform>().sizeDelta.x + 200, 150);

    }

    private void ShowRestart()
    {
        btn_ReStart.gameObject.SetActive(true);
        Invoke("RefreshUI", 0.05f);
    }


  
}
