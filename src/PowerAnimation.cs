/*
 * Shows the new combat power with its change, then hides itself mShowTime seconds after the latest
 * Show.
 */
using UnityEngine;

//战力变化动画
public class PowerAnimation : MonoBehaviour
{
    public UILabel mPowerLabel;//新战力
    public UILabel mAddLabel;//变化值
    public float mShowTime = 2f;

    public void Show(long oldPower, long newPower)
    {
        mPowerLabel.text = newPower.ToString();
        long add = newPower - oldPower;
        // A rise of 150 shows "+150"; a fall already carries its sign, e.g. "-30".
        mAddLabel.text = add >= 0 ? "+" + add : add.ToString();
        gameObject.SetActive(true);
        // Cancelling first restarts the timer, so rapid updates keep the panel up.
        CancelInvoke("Hide");
        Invoke("Hide", mShowTime);
    }

    void Hide()
    {
        gameObject.SetActive(false);
    }
}
