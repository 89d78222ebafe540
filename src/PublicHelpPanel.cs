/*
 * Singleton help popup: Awake stores the instance, ShowHelp sets the text and shows the panel, and
 * a click on the panel hides it.
 */
using UnityEngine;

//通用说明面板
public class PublicHelpPanel : MonoBehaviour
{
    public static PublicHelpPanel Instance;
    public UILabel mHelpLabel;

    void Awake()
    {
        Instance = this;
    }

    public void ShowHelp(string text)
    {
        mHelpLabel.text = text;
        gameObject.SetActive(true);
    }

    void OnClick()
    {
        gameObject.SetActive(false);
    }
}
