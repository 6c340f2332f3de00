/*
 * Floating pickup label: Init shows "$" and the amount, and Update drifts it toward a point 5
 * units above its wake position while tinting it red.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinAdd : MonoBehaviour {
    private Text lbl_Coin;
    float timer;
    Vector3 targetPos;

    public CoinAdd() { 
    }

    private void Awake()
    {
        lbl_Coin = Gutil.FindChildInParent("lbl_Coin", this.transform).GetComponent<Text>();
        targetPos = this.transform.localPosition + new Vector3(0, 5, 0);
    }

    public void Init(int coinNum)
    {
        lbl_Coin.text = "$" + coinNum;
    }

    private void Update()
    {
        if (timer < 0.5f)
        {
            // timer gains half the frame time and doubles as the Lerp factor, so the label lives
            // about one second.
            timer += Time.deltaTime / 2;
            transform.localPosition = Vector3.Lerp(transform.localPosition, targetPos, timer);
            lbl_Coin.color = Color.Lerp(lbl_Coin.color, Color.red, timer);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }
}
