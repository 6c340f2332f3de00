/*
 * Wraps PlayerPrefs and stores each value under the name of a PrefsKey member, obtained with
 * ToString. Renaming a PrefsKey member therefore changes its storage key and leaves older saved
 * values unread. Literal keys written elsewhere share the same store, and DeleteAll clears every
 * entry, including those not written through this class.
 */
using UnityEngine;


public class  PlayerPrefsMgr
{

    //获得本地缓存Key
    public void SetPrefs(PrefsKey key, int value = 0)
    {
        PlayerPrefs.SetInt(key.ToString(), value);
    }

    public void SetPrefs(PrefsKey key, float value = 0)
    {
        PlayerPrefs.SetFloat(key.ToString(), value);
    }

    public void SetPrefs(PrefsKey key, string value = "")
    {
        PlayerPrefs.SetString(key.ToString(), value);
    }

    public int  GetPrefsInt(PrefsKey key,int defaultNum = 0)
    {
        return PlayerPrefs.GetInt(key.ToString(), defaultNum);
    }

   public float GetPrefsFloat(PrefsKey key, float defaultNum = 0)
    {
        return PlayerPrefs.GetFloat(key.ToString(), defaultNum);
    }

    public string GetPrefsString(PrefsKey key, string defaultNum ="")
    {
        return PlayerPrefs.GetString(key.ToString(), defaultNum);
    }

    public void DeletePrefs(PrefsKey key)
    {
        PlayerPrefs.DeleteKey(key.ToString());
    }

    public void  DeleteAll()
    {
        PlayerPrefs.DeleteAll();
    }
}
