/*
 * Time bar whose fill shows cur out of max: RefreshTime sets the fill to cur divided by max, so 15
 * of 60 gives 0.25. max must not be zero.
 */
using UnityEngine;
using UnityEngine.UI;


public class GameTimeBar : MonoBehaviour
{
	private Image spr_Item;
	private Image spr_Time;

	private void Awake ()
	{
		spr_Time = Gutil.FindChildInParent ("spr_Time", transform).GetComponent<Image> ();
		spr_Item = Gutil.FindChildInParent ("spr_Item", transform).GetComponent<Image> ();
	}

	public void Init (string sprName)
	{
		spr_Item.sprite = Gutil.GetUISpriteByPath (sprName);
	}
	public void RefreshTime (float cur, float max)
	{
		spr_Time.fillAmount = cur / max;
	}
}
