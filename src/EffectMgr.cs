/*
 * Shows the game's effects from Resources/Effect. ShowEffectLocal puts the effect under the parent
 * at a local position; ShowEffect and ShowEffectOut put it beside the parent (under the parent's
 * own parent) at the parent's place plus the offset, so that it outlives the object it came from,
 * and ShowEffectOut tints it. An effect that does not loop is removed after EffectTime.
 */
using UnityEngine;

public class EffectMgr
{
    public const float EffectTime = 2f;
    private static EffectMgr instance;

    public static EffectMgr Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new EffectMgr();
            }
            return instance;
        }
    }

    public GameObject ShowEffectLocal(string name, GameObject parent, Vector3 pos, bool isLoop = false)
    {
        GameObject effect = Gutil.InstanceGameObject("Effect/" + name, parent);
        effect.transform.localPosition = pos;
        return Finish(effect, isLoop);
    }

    public GameObject ShowEffect(string name, GameObject parent, Vector3 pos, bool isLoop = false)
    {
        Transform beside = parent.transform.parent;
        GameObject effect = Object.Instantiate(Resources.Load("Effect/" + name) as GameObject, beside);
        effect.transform.position = parent.transform.position + pos;
        return Finish(effect, isLoop);
    }

    public GameObject ShowEffectOut(string name, GameObject parent, Vector3 pos, Color color, bool isLoop = false)
    {
        GameObject effect = ShowEffect(name, parent, pos, isLoop);
        foreach (SpriteRenderer renderer in effect.GetComponentsInChildren<SpriteRenderer>(true))
        {
            renderer.color = color;
        }
        return effect;
    }

    private GameObject Finish(GameObject effect, bool isLoop)
    {
        if (!isLoop)
        {
            Object.Destroy(effect, EffectTime);
        }
        return effect;
    }
}
