/*
 * Adds up drag since the last press and each frame sends the scene a walk or run message with one
 * of eight directions.
 */
using UnityEngine;
using InterSource;

//摇杆: 按住拖动, 主角朝拖动的方向走 (拖得近) 或跑 (拖得远)
public class UIJoystick : MonoBehaviour
{
    public float mRunRadius = 60f;//拖动超过这个距离就跑

    private bool mPressed;
    private Vector2 mDelta;

    void OnPress(bool pressed)
    {
        mPressed = pressed;
        mDelta = Vector2.zero;
    }

    void OnDrag(Vector2 delta)
    {
        mDelta += delta;
    }

    //按住时每帧告诉场景: 方向 0 上, 顺时针到 7 左上
    void Update()
    {
        if (!mPressed || mDelta == Vector2.zero)
            return;
        // Atan2(x, y) measures clockwise from up: a drag of (10, 10) gives π/4, times 4/π is 1, so
        // direction 1; (-10, 10) gives -1, and adding 8 before the modulo makes it 7.
        int dir = ((int)System.Math.Round(System.Math.Atan2(mDelta.x, mDelta.y) * 4 / System.Math.PI) + 8) % 8;
        Msgparam msg = new Msgparam();
        msg.msgType = mDelta.magnitude > mRunRadius ? (int)UIMsgDef.UI_RUN : (int)UIMsgDef.UI_WALK;
        msg.msgDirection = dir;
        Global.mGameReceive.SendMessage("uiTogame", msg);
    }
}
