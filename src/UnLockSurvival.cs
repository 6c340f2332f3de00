/*
 * Awake wires the child btn_Ok to destroy this popup's GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnLockSurvival : MonoBehaviour 
{
	private Button btn_Ok;

	private void Awake()
	{
		btn_Ok = Gutil.FindChildInParent ("btn_Ok", transform).GetComponent<Button> ();
		btn_Ok.onClick.AddListener (OnClickOk);
	}

	private void OnClickOk()
	{
		Destroy (gameObject);
	}
}
