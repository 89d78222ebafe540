/*
 * Fades a sprite out over _Time seconds of unscaled time, then destroys its object.
 */
using UnityEngine;

//交易提示动画
public class TransactionWaitAnim : MonoBehaviour
{

    public UISprite Bg;
    public float _Time = 5;//持续时间
    private float O_Time;
    private float u_Time = 0.1f;//单次循环时间
    private float cutAlpha;//透明减少比

    void Start()
    {
        // With _Time 5 and u_Time 0.1, this gives 0.02, so alpha falls 0.2 per second and reaches
        // zero at 5 seconds.
        cutAlpha = (100 / (_Time / u_Time)) / 100;
    }

    void Update()
    {
        O_Time += Time.unscaledDeltaTime;
        Bg.alpha = 1 - ((O_Time / u_Time) * cutAlpha);
        if (Bg.alpha <= 0)
        {
            Destroy(gameObject);
        }
    }
}
