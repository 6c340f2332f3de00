using UnityEngine;

/// <summary>
/// 跟随相机的数据
/// </summary>
public class CameraData
{


    //初始化 camera 与 player 的距离
    public float distance = 4.98f;  // nearest distance  
    public float mX = 180;    //水平方向角度 左右
    public float mY = 15;   //垂直方向角度 上下

    public float mHeight = 2;   // height above target  
    public float damping = 5;
    public CameraData(float distance, float mX, float mY, float mHeight, float damping)
    {
        this.distance = distance;
        this.mX = mX;
        this.mY = mY;
        this.mHeight = mHeight;
        this.damping = damping;
    }
}
