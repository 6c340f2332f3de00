/*
 * Fills a sibling Text from the language table on Awake and refills it whenever UpdateLanguage is
 * dispatched.
 */
using UnityEngine.UI;

/// <summary>
/// 语言文本框控制
/// </summary>
public class LanguageText : UnityEngine.MonoBehaviour
{
    public int key;
    private Text text;
    private void Awake()
    {
        text = GetComponent<Text>();
       // Only subscribes when a Text is present; OnDestroy calls RemoveEvent either way.
       if(text != null)
        {
            text.text = Singleton.Instance.m_GameLanguage.GetInfo(key,text);
            Singleton.Instance.m_EventMgr.AddEvent(EventName.UpdateLanguage, UpdateLanguageCallBack);
        }
        else
        {
            UnityEngine.Debug.LogWarning("Language Warning Text is Null");
        }
    }
    private void OnDestroy()
    {
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.UpdateLanguage, UpdateLanguageCallBack);
    }

    private void UpdateLanguageCallBack(int id,object param)
    {
        text.text = Singleton.Instance.m_GameLanguage.GetInfo(key, text);
    }
}
