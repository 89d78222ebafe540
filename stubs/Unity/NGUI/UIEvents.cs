// Stand-in for NGUI's UICamera, UIButtonMessage and UIEventListener: the last touch, and a click passed on as NGUI does.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 pos;
    }

    public static Vector2 lastTouchPosition;
    public static Vector3 lastWorldPosition;
    static Camera mCurrent;

    /// <summary>The camera of the first UICamera in the scene, else the main camera.</summary>
    public static Camera mainCamera
    {
        get
        {
            var ui = Object.FindObjectOfType<UICamera>();
            var cam = ui != null ? ui.GetComponent<Camera>() : null;
            return cam != null ? cam : Camera.main;
        }
    }

    /// <summary>The camera that sent the current event (the main UI camera when none is set).</summary>
    public static Camera currentCamera
    {
        get { return mCurrent != null ? mCurrent : mainCamera; }
        set { mCurrent = value; }
    }

    public static MouseOrTouch GetTouch(int id)
    {
        return new MouseOrTouch { pos = lastTouchPosition };
    }
}

/// <summary>On a click, sends functionName to target (or this object) with this object as the argument.</summary>
public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    void OnClick()
    {
        if (!enabled || string.IsNullOrEmpty(functionName)) return;
        var go = target != null ? target : gameObject;
        go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;

    void OnClick()
    {
        if (onClick != null) onClick(gameObject);
    }

    /// <summary>The object's listener, added when it has none.</summary>
    public static UIEventListener Get(GameObject go)
    {
        var listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }
}
