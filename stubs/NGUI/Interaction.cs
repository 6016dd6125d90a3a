// Part of the NGUI replacement (stubs/NGUI): the controls. A press is the "OnClick" message (go.SendMessage("OnClick")) or a direct call of the handler.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Base of the components that hold widgets (grids, tables, buttons).</summary>
public class UIWidgetContainer : MonoBehaviour
{
}

public class UIButton : UIWidgetContainer
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    public bool isEnabled = true;

    void OnClick()
    {
        if (isEnabled && enabled) EventDelegate.Execute(onClick);
    }
}

/// <summary>Hands the messages that reach its object on to plain delegates.</summary>
public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);

    public object parameter;
    public VoidDelegate onClick;
    public BoolDelegate onHover;

    /// <summary>The listener on the object, added if it has none.</summary>
    public static UIEventListener Get(GameObject go)
    {
        return go.AddMissingComponent<UIEventListener>();
    }

    void OnClick() { if (onClick != null) onClick(gameObject); }

    void OnHover(bool isOver) { if (onHover != null) onHover(gameObject, isOver); }
}

public class UIToggle : UIWidgetContainer
{
    static List<UIToggle> list = new List<UIToggle>();

    /// <summary>The toggle whose onChange is running.</summary>
    public static UIToggle current;

    /// <summary>Toggles sharing a non-zero group act as radio buttons: one on turns the others off.</summary>
    public int group;
    public bool startsActive;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] bool mIsActive;
    [SerializeField] bool mWasSet;

    /// <summary>Until it is first set the toggle reads as startsActive.</summary>
    public bool value
    {
        get { return mWasSet ? mIsActive : startsActive; }
        set { Set(value); }
    }

    /// <summary>Sets the state; a change fires onChange with current set to this toggle.</summary>
    public void Set(bool state)
    {
        bool was = value;
        mWasSet = true;
        mIsActive = state;
        if (state && group != 0)
        {
            foreach (UIToggle other in list.ToArray())
            {
                if (other != this && other.group == group && other.value) other.Set(false);
            }
        }
        if (was == state) return;
        UIToggle previous = current;
        current = this;
        EventDelegate.Execute(onChange);
        current = previous;
    }

    void OnEnable() { list.Add(this); }

    void OnDisable() { list.Remove(this); }

    /// <summary>A click flips the toggle; a grouped toggle that is on stays on.</summary>
    void OnClick()
    {
        if (enabled && (group == 0 || !value)) value = !value;
    }
}

public class UIInput : MonoBehaviour
{
    public List<EventDelegate> onSubmit = new List<EventDelegate>();

    [SerializeField] string mValue = "";

    public string value
    {
        get { return mValue; }
        set { mValue = value ?? ""; }
    }

    /// <summary>What the Enter key does: fires onSubmit.</summary>
    public void Submit() { EventDelegate.Execute(onSubmit); }
}

public class UIPopupList : UIWidgetContainer
{
    /// <summary>The list whose onChange is running.</summary>
    public static UIPopupList current;

    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] string mValue = "";

    /// <summary>A list that nothing was chosen on shows its first item.</summary>
    void Start()
    {
        if (string.IsNullOrEmpty(mValue) && items.Count > 0) mValue = items[0];
    }

    /// <summary>The chosen item's text; a change fires onChange with current set to this list.</summary>
    public string value
    {
        get { return mValue; }
        set
        {
            if (mValue == value) return;
            mValue = value;
            UIPopupList previous = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = previous;
        }
    }
}

public class UIProgressBar : UIWidgetContainer
{
    /// <summary>The bar whose onChange is running.</summary>
    public static UIProgressBar current;

    public List<EventDelegate> onChange = new List<EventDelegate>();
    public UIWidget foregroundWidget { get; set; }
    public UIWidget backgroundWidget { get; set; }

    [SerializeField] float mValue = 1f;

    /// <summary>Between 0 and 1; a change fires onChange with current set to this bar.</summary>
    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (mValue == v) return;
            mValue = v;
            UIProgressBar previous = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = previous;
        }
    }
}

public class UISlider : UIProgressBar
{
}

/// <summary>The camera that draws the UI; currentCamera is the one that came up last.</summary>
public class UICamera : MonoBehaviour
{
    public static Camera currentCamera;

    void Awake() { currentCamera = GetComponent<Camera>(); }
}

public class UIScrollView : MonoBehaviour
{
    public delegate void OnDragNotification();

    public OnDragNotification onDragFinished;

    /// <summary>Scrolls back to the start; nothing is clipped or drawn, so there is nothing to move.</summary>
    public void ResetPosition() { }
}

/// <summary>Lets a drag on its object scroll the given view.</summary>
public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView { get; set; }
}
