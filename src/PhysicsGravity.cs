/*
 * Moves its object down at a fixed 5 world units per second each frame. It also tracks an up/down
 * state and a left/right flag from values captured once in Start.
 */
using UnityEngine;

public class PhysicsGravity : MonoBehaviour {
    public enum BallState
    {
        Down, Up
    }
    public BallState m_BallState = BallState.Down;

    private Rigidbody2D m_Rigidbody2d;
    public float gravity = 9.8f;
    private float velocity;
    public float moveSpeed = 1;
    private float height;
    public float rowSpeed = 1;
    private Vector3 currentPosition;
    private float curTime;
    private bool isRightOrLeft = true;
	// Use this for initialization
	void Start () {
        currentPosition = transform.position;
        this.height = this.currentPosition.y;
        this.curTime = Time.time;
    }
	
	// Update is called once per frame
	void Update () {
        // Dropping below -8 switches the state to Up with velocity 15; once velocity falls under
        // 0.1 the state returns to Down.
        if (this.height < -8 && this.m_BallState != BallState.Up)//反方向
        {
            this.m_BallState = BallState.Up;
            this.velocity = 15;
        }
        if (this.velocity < 0.1f && this.m_BallState == BallState.Up)//最高点
        {
            this.m_BallState = BallState.Down;
        }
        if (currentPosition.x < -4.6)
        {
            isRightOrLeft = true;
        }
        if (currentPosition.x >= 4.6f)
        {
            isRightOrLeft = false;
        }
        transform.Translate(new Vector3(0, -Time.deltaTime*5, 0));
    }
    private void LateUpdate()
    {

    }
    private void FixedUpdate()
    {

    }

    private float Gravity(float time)
    {
        // Free-fall distance g·t²/2; with the default 9.8 and t = 2 this is 19.6.
        return this.gravity * Mathf.Pow(time, 2) / 2;
    }
}
