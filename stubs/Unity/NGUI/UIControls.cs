// Stand-in for NGUI's controls (progress bar, slider, scroll bar and view, grid, input, anchor, spring panel, ...): they hold their values.
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour { }

public class UIProgressBar : UIWidgetContainer
{
    [SerializeField] float mValue = 1f;
    public UIWidget foregroundWidget;

    public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }

    void Awake()
    {
        // The scene gives a bar its foreground sprite.
        if (foregroundWidget == null)
        {
            var go = new GameObject("Foreground");
            go.transform.SetParent(transform, false);
            foregroundWidget = go.AddComponent<UISprite>();
        }
    }
}

/// <summary>A finger on the slider (a press, then a drag) puts its value where the touch falls along the foreground:
/// 0 at its left edge, 1 at its right, a screen pixel being a pixel of the UI.</summary>
public class UISlider : UIProgressBar
{
    public float sliderValue { get { return value; } set { this.value = value; } }

    void OnPress(bool pressed) { if (pressed) ScreenToValue(); }

    void OnDrag(Vector2 delta) { ScreenToValue(); }

    void ScreenToValue()
    {
        var at = UICamera.currentCamera.WorldToScreenPoint(foregroundWidget.transform.position);
        value = (UICamera.lastTouchPosition.x - at.x) / foregroundWidget.width + foregroundWidget.PivotOffset().x;
    }
}

public class UIScrollBar : UISlider
{
    public float barSize = 1f;
    public bool Karl_IsChange;
    public bool Velvovan_IsChange;

    public float scrollValue { get { return value; } set { this.value = value; } }
}

public class UIScrollView : MonoBehaviour
{
    public UIProgressBar verticalScrollBar;
    public bool restrictWithinPanel = true;
    bool mPressed;

    void Awake()
    {
        // The scene gives a scroll view its vertical scroll bar.
        if (verticalScrollBar == null)
        {
            var go = new GameObject("Scroll Bar");
            go.transform.SetParent(transform, false);
            verticalScrollBar = go.AddComponent<UIScrollBar>();
        }
    }

    /// <summary>A press on the view (true) or its release (false).</summary>
    public void Press(bool pressed) { mPressed = pressed; }
}

public class UIDragScrollView : MonoBehaviour { }

public class UIGrid : UIWidgetContainer
{
    public enum Arrangement { Horizontal, Vertical }
    public enum Sorting { None, Alphabetic }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;

    void Start() { Reposition(); }

    /// <summary>Lays the active children out in cells, row by row (or column by column), maxPerLine to a line.</summary>
    public void Reposition()
    {
        var list = new List<Transform>();
        foreach (Transform t in transform) if (t.gameObject.activeSelf) list.Add(t);
        if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        int x = 0, y = 0;
        foreach (var t in list)
        {
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
        }
    }
}

/// <summary>Holds what was typed and shows it on its label (the label on its object when the scene sets none);
/// a change is sent to eventReceiver's functionName with the input, as its onChange would call it.</summary>
public class UIInput : MonoBehaviour
{
    [SerializeField] string mValue = "";
    public UILabel label;
    public GameObject eventReceiver;
    public string functionName;

    public string value
    {
        get { return mValue; }
        set
        {
            if (mValue == (value ?? "")) return;
            mValue = value ?? "";
            if (label == null) label = GetComponent<UILabel>();
            if (label != null) label.text = mValue;
            if (eventReceiver != null) eventReceiver.SendMessage(functionName, this, SendMessageOptions.DontRequireReceiver);
        }
    }
}

public class UIToggle : UIWidgetContainer { }

public class UIAnchor : MonoBehaviour
{
    public Vector2 relativeOffset;
}

public class TypewriterEffect : MonoBehaviour { }

/// <summary>Moves a scroll panel toward target, shifting its clip offset with it, then switches itself off.</summary>
public class SpringPanel : MonoBehaviour
{
    public Vector3 target = Vector3.zero;
    public float strength = 10f;

    void Update()
    {
        var before = transform.localPosition;
        var after = Vector3.Lerp(before, target, strength * Time.deltaTime);
        if ((after - target).magnitude < 0.01f) { after = target; enabled = false; }
        transform.localPosition = after;
        var panel = GetComponent<UIPanel>();
        if (panel != null) panel.clipOffset = new Vector2(panel.clipOffset.x - (after.x - before.x), panel.clipOffset.y - (after.y - before.y));
    }
}
