/*
 * Handles presses on a rotary skill button. A tap calls the button's click handler. Holding for
 * one second makes its icon follow the touch, and releasing hands the button to the controller for
 * relocation. A vertical swipe of more than 30 pixels sends UI button message 501 (up) or 502
 * (down). Update also runs the cooldown stored on the RotaryButton, draining its mask from 1 to 0
 * over mCDTime seconds, and presses are refused with an alert while it runs. DownMode, _time and
 * isDesIcon carry state from OnPress down, through Update frames, to OnPress up.
 */
using UnityEngine;

public class AttactButton : MonoBehaviour {
	public GameMsgReceive _GameMsgReceive;
    public RotaryContrillers _rotaryContrillers;
    public RotaryButton _rotaryButton;
    private float _time;
    private bool isDesIcon;
    private bool DownMode;
    private Vector2 mStartVector2;
    /// <summary>
    /// Cooldown length in seconds; Update divides by it, so it must stay non-zero.
    /// </summary>
    private float mCDTime = 10f;

	void OnClick ()
    {
        
		_rotaryButton.ClickHander();
	}

    void Update()
    {
        if (DownMode)
        {
            // Unscaled time keeps the hold timer and the cooldown running even when Time.timeScale
            // is slowed or zero.
            _time += Time.unscaledDeltaTime;
            if (_time >= 1f)
            {
                isDesIcon = true;
                Drag();
            }
        }

		//冷却按钮
	    if(_rotaryButton.mCDBegin)
		{
			_rotaryButton.mCurCDTime += Time.unscaledDeltaTime;
			
			// Fraction of the cooldown still left; for example 4 s into a 10 s cooldown gives 0.6.
			_rotaryButton.mCDMask.sliderValue = (mCDTime - _rotaryButton.mCurCDTime)/mCDTime;
			if(_rotaryButton.mCDMask.sliderValue <= 0f)
			{
				_rotaryButton.mCDMask.sliderValue = 0f ;
				_rotaryButton.mCDBegin = false;
			}
		}
    }

    void OnPress(bool IsDown)
    {
        if (IsDown)
        {
			//判断技能有无冷却
			if(_rotaryButton.mCDBegin)
			{
				Global.Alert("技能冷却中");
				return;
			}
            DownMode = true;
            // With no touch, as with mouse input, the hold still counts, but mStartVector2 keeps
            // the value from an earlier press.
            if (Input.touchCount == 0)
                return;
			Vector3 touchPos=  Input.GetTouch(0).position ;
            mStartVector2 = new Vector2(touchPos.x, touchPos.y);
        }
        else
        {
            if (isDesIcon)
            {
                int ButtonIDTemp = _rotaryButton.ButtonID;
                int ButtonTypeTemp = _rotaryButton.ButtonType;
                int ButtonPosTemp = _rotaryButton.ButtonPos;
                Vector3 PosTemp = _rotaryButton.Maskbg.transform.position;
                // The id, type, pos and mask position were read before SetButton is called with
                // zero values, so checkTrans gets what the button held when the drag ended.
                _rotaryButton.SetButton(0, 0, 0, 0, -1, false);
                _rotaryButton._RotaryContrillers.checkTrans(PosTemp, ButtonIDTemp, ButtonTypeTemp, ButtonPosTemp);
                _rotaryButton._RotaryContrillers.saveSet();
                // Puts the dragged mask back at the button's local origin, with z at -1 as Drag
                // uses.
                _rotaryButton.Maskbg.transform.localPosition = new Vector3(0, 0, -1);
            }
            else if (Input.touchCount>0)
            {
				Vector3 endPos= Input.GetTouch(0).position;
				
				if(RotaryContrillers.JoyDir == RotaryContrillers.Dir.Left)
				{
					if (endPos.y > mStartVector2.y + 30)   
					{
						Tab_Click (501);  //501 传送
					}
					else if (endPos.y < mStartVector2.y - 30)  
					{
						Tab_Click (502);
					}
				}
				else{
					if (endPos.y > mStartVector2.y + 30)   
					{
						Tab_Click (501);  //501 传送
					}
					else if (endPos.y < mStartVector2.y - 30)  
					{
						Tab_Click (502);
					}
					
				}
	
            }
				
            // Reset on every release so the next press starts a fresh one-second hold.
            isDesIcon = false;
            _time = 0;
            DownMode = false;
        }
    }
	private void Tab_Click (int type){
		Global.PlayTabSound();

		InterSource.Msgparam param = new InterSource.Msgparam();
		param.msgType = (int)InterSource.MsgType.UIButtonDown;
		param.param = type;
		_rotaryContrillers.mUIMsgReceive.uiToui(param);
	}
    void Drag()
    {
        // The ray origin is the world point under the last touch seen by the UI camera; z is fixed
        // at -1 as on release.
        Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.lastTouchPosition);
        Vector3 PosTemp = ray.origin;
        PosTemp.z = -1;
        _rotaryButton.Maskbg.gameObject.transform.position = PosTemp;
    }

}
