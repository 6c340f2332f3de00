/*
 * Demo of the looping list: fills it with the integers 0 to 999 and logs the data of whichever
 * item the player selects.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UILoopListExample : MonoBehaviour {
    public UILoopList uiList;
    void Start () {
        uiList.onSelectedEvent = OnSelectedEventHandler;

        List<int> selectedData = new List<int>();
        for (int i = 0; i < 1000; i++) {
            selectedData.Add(i);
        }
        uiList.Data(selectedData);
    }

    private void OnSelectedEventHandler(UILoopItem item) {
        Debug.LogError("选择的单元数据为:" + item.GetData().ToString());
    }
    


    void Update () {
    }
}
