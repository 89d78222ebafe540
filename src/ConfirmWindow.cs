/*
 * Init shows the text and stores a single callback. OK or Cancel hides the window and calls that
 * callback with true or false.
 */
using UnityEngine;

//二级确认框
public class ConfirmWindow : MonoBehaviour
{
    public delegate void CallBack(bool result);

    public UILabel mText;
    private CallBack mCallBack;

    public void Init(string text, CallBack callBack)
    {
        mText.text = text;
        mCallBack = callBack;
        gameObject.SetActive(true);
    }

    void OK_Click() { Close(true); }

    void Cancel_Click() { Close(false); }

    void Close(bool result)
    {
        gameObject.SetActive(false);
        // The callback is cleared before it runs, so it fires at most once, and an Init made from
        // inside the callback keeps its new callback.
        CallBack callBack = mCallBack;
        mCallBack = null;
        if (callBack != null) callBack(result);
    }
}
