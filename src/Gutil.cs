/*
 * Static helpers used across the game: spawning prefabs under a parent with a reset local
 * transform, recursive child lookup by name, clearing children, loading sprites, formatting
 * numbers and ranks, hex-to-colour conversion and mapping a world point to canvas coordinates.
 * Several helpers read game state through Singleton.Instance. CreateCameraRender and ShowTargetUI
 * build on InstanceGameObject.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class Gutil : MonoBehaviour
{
    /// <summary>
    /// 创建资源
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static GameObject InstanceGameObject(string path, GameObject parent)
    {
        // Loads the prefab from a Resources path and clones it under the parent. Resetting
        // position to zero and scale to one makes the clone sit at the parent's origin whatever
        // transform the prefab was saved with.
        GameObject obj = Instantiate(Resources.Load(path) as GameObject, parent.transform);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        return obj;
    }  /// <summary>
       /// 创建资源
       /// </summary>
       /// <param name="obj"></param>
       /// <returns></returns>
    public static GameObject InstanceGameObject(GameObject obj, GameObject parent)
    {
        GameObject gobj = Instantiate(obj, parent.transform);
        gobj.transform.localPosition = Vector3.zero;
        gobj.transform.localScale = Vector3.one;
        return gobj;
    }

    /// <summary>
    /// 查找组件对象
    /// </summary>
    /// <param name="name">子对象</param>
    /// <param name="parent">父对象</param>
    /// <returns></returns>
    public static GameObject FindChildInParent(string name, Transform parent)
    {
        // Depth-first: each child's name is tested, then that child's whole subtree is searched
        // before the next sibling. So a deep match under an earlier child wins over a direct later
        // child, and null is returned when nothing matches.
        for (int i = 0; i < parent.childCount; i++)
        {
            if (name == parent.GetChild(i).name)
            {
                return parent.GetChild(i).gameObject;
            }
            GameObject returnObj = FindChildInParent(name, parent.GetChild(i));
            if (returnObj != null)
            {
                return returnObj;
            }
        }

        return null;
    }
    /// <summary>
    /// 清空列表里面的子对象
    /// </summary>
    /// <param name="tran"></param>
    public static void ClearList(Transform tran)
    {
        // Walks from the last child down because DestroyImmediate removes each child at once,
        // which would shift the indices of a forward loop.
        for (int i = tran.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(tran.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// 根据名称获取资源
    /// </summary>
    /// <param name="spriteName"></param>
    /// <returns></returns>
    public static Sprite GetUISprite(string spriteName)
    {
        // Prefixes the Sprite/UI/ folder; a missing sprite is logged and null is returned rather
        // than throwing.
        Sprite obj = Resources.Load("Sprite/UI/" + spriteName, typeof(Sprite)) as Sprite;
        if (obj == null)
        {
            Debug.Log("<color=#00FFB5>Sprite</color>" + spriteName + " Not Found!!");
        }
        return obj;
    }

    public static Sprite GetUISpriteByPath(string spriteName)
    {
        Sprite obj = Resources.Load(spriteName, typeof(Sprite)) as Sprite;
        if (obj == null)
        {
            Debug.Log("<color=#00FFB5>Sprite</color>" + spriteName + " Not Found!!");
        }
        return obj;
    }

    /// <summary>
    /// 换算单位
    /// </summary>
    public static string ConvertNum(float num)
    {
        string convertVal = string.Empty;
        // Examples: 950 gives "950", 1500 gives "1.5K" and 2345678 gives "2.3M". Values of one
        // billion or more match no branch and return an empty string.
        if (num < 1000)
        {
            convertVal = num.ToString("f0");
        }
        else if (num >= 1000 && num < 1000000)
        {
            convertVal = (num / 1000f).ToString("f1") + "K";
        }
       
        else if (num >= 1000000 && num < 1000000000)
        {
            convertVal = (num / 1000000f).ToString("f1") + "M";
        }
        return convertVal;
    }

    public static GameObject CreateCameraRender(GameObject parent, int offsetIndex = 0)
    {
        GameObject go = Gutil.InstanceGameObject("UI/CamerRenderTex", parent);
        // Each offset step shifts the render setup 2000 units along x, so index 2 lands at 14000.
        go.transform.localPosition = new Vector3(10000 + offsetIndex * 2000, 0, 0);
        return go;
    }

    /// <summary>
    /// UGUI世界坐标转换成UI本地坐标
    /// </summary>
    public static Vector2 ConvertWorldPosToUguiPos(Vector3 pos)
    {
        Canvas canvas = Singleton.Instance.m_UIMgr.GetCanvas();
        Vector2 size = canvas.GetComponent<RectTransform>().sizeDelta;
        // WorldToScreenPoint gives pixels, which are re-centred on the screen middle and scaled by
        // canvas size over screen size. Example: with a 1080-wide screen, a 720-wide canvas and
        // pixel x 810, the offset is 270, then 270 / 1080 * 720 = 180.
        Vector2 viewportPos = Camera.main.WorldToScreenPoint(pos);
        Vector2 temp;
        temp.x = viewportPos.x - Screen.width / 2;
        temp.y = viewportPos.y - Screen.height / 2;
        Vector2 finalPos;
        finalPos.x = temp.x / Screen.width * size.x;
        finalPos.y = temp.y / Screen.height * size.y;
        return finalPos;
    }

    /// <summary>
    /// 设置军衔
    /// </summary>
    public static void ShowTargetUI(GameObject parent,Td_Skin.Param skin,bool isNew = false)
    {
        GameObject go = Gutil.InstanceGameObject("UI/Skin/SkinTargetUI", parent);
        go.AddComponent<SkinTargetUI>().Init(skin, isNew);
    }

    /// <summary>
    /// 换算颜色
    /// </summary>
    /// <param name="colorStr"></param>
    /// <returns></returns>
    public static Color StringToColor(string colorStr)
    {
        if(string.IsNullOrEmpty(colorStr))
        {
            // Empty input yields new Color(), which is transparent black with all components zero.
            return new Color();
        }
        // Parses plain hex digits such as "FF8000"; invalid characters make int.Parse throw.
        int colorInt = int.Parse(colorStr, System.Globalization.NumberStyles.AllowHexSpecifier);
        return IntToColor(colorInt);
    }

    /// <summary>
    /// 换算颜色
    /// </summary>
    /// <param name="colorInt"></param>
    /// <returns></returns>
    public static Color IntToColor(int colorInt)
    {
        float f = 255f;
        // Takes the low three bytes as blue, green and red, and alpha is always 1. Example:
        // 0xFF8000 gives red 1, green 128/255 and blue 0.
        int Blue = (0x0000FF & colorInt);
        int Green = (0x00FF00 & colorInt) >> 8;
        int Red = (0xFF0000 & colorInt) >> 16;
        return new Color(Red / f, Green / f, Blue / f, 1);
    }

    /// <summary>
    /// 皮肤引起的颜色变化
    /// </summary>
    public static bool SkinChangeColor()
    {
        // True only for wall skin ids 1006 through 1009.
        if(Singleton.Instance.m_GameMgr.m_Wall.m_skin.SkinId == 1009 || Singleton.Instance.m_GameMgr.m_Wall.m_skin.SkinId == 1008 ||
            Singleton.Instance.m_GameMgr.m_Wall.m_skin.SkinId == 1007 || Singleton.Instance.m_GameMgr.m_Wall.m_skin.SkinId == 1006)
        {
            return true;
        }
        return false;
    }


    public static float GetItemTime(float time)
    {
        // At time level 1 the base time is returned unchanged.
        if(Singleton.Instance.m_GameDataMgr.m_TimeLevel == 1)
        {
            return time;
        }
        return GetItemTime(time, 1);
    }

    static float GetItemTime(float time,int Level)
    {
        // Adds 0.9314 raised to the level for each level from 1 to m_TimeLevel - 1. Example with
        // m_TimeLevel 3: time + 0.9314 + 0.8675, about time + 1.80. A time level of 0 or below
        // stops after the first step.
        float t = time + 1 *Mathf.Pow(0.9314f, Level);
        if (Level >= Singleton.Instance.m_GameDataMgr.m_TimeLevel-1)
        {
            return t;
        }
        return GetItemTime(t, Level + 1);
    }

    public static string GetRankInfo(int Rank)
    {
        // Ranks above 10000 show ">10000", 5000 to 9999 show ">5000" and 1000 to 4999 show
        // ">1000". Everything else, including exactly 10000, is shown as the number itself.
        if (Rank > 10000)
        {
            return ">10000";
        }
        else if (Rank >= 5000 && Rank < 10000)
        {
            return ">5000";
        }
        else if (Rank >= 1000 && Rank < 5000)
        {
            return ">1000";
        }
        else
        {
            return Rank.ToString();
        }
    }

    public static void SetColorGrey(Image image)
    {
        // Replaces the image's material with one loaded from Resources.
        Material mat = Resources.Load("Mat/btn_DefaultGray") as Material;
        image.material = mat;
    }
}
