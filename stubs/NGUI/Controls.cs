// Replaces the NGUI user interface library (controls: UIButtonColor, UIButton, UIToggle, UIInput, UIPopupList,
// UIProgressBar, UISlider, UIScrollBar, UITextList): own code written from the callers in src/.
// They react to the events UICamera delivers (OnPress, OnClick ...) and run their EventDelegate lists.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A button's visual state.</summary>
public class UIButtonColor : MonoBehaviour
{
    public enum State { Normal, Hover, Pressed, Disabled }

    public GameObject tweenTarget;
    protected State mState = State.Normal;
    public State state { get { return mState; } set { SetState(value, false); } }

    /// <summary>
    /// Only stores the state here; NGUI's UIButtonColor also tweens tweenTarget's color to match
    /// it.
    /// </summary>
    public virtual void SetState(State state, bool instant) { mState = state; }

    protected virtual void OnHover(bool isOver) { if (mState != State.Disabled) SetState(isOver ? State.Hover : State.Normal, false); }
    protected virtual void OnPress(bool isPressed) { if (mState != State.Disabled) SetState(isPressed ? State.Pressed : State.Normal, false); }
}

/// <summary>A clickable button: runs onClick when enabled; swaps its sprite with the state.</summary>
public class UIButton : UIButtonColor
{
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();
    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;
    string mNormalSprite;
    bool mIsEnabled = true;

    UISprite sprite { get { return GetComponent<UISprite>(); } }

    /// <summary>Sprite shown in the normal state; setting it shows it now when the button is normal.</summary>
    public string normalSprite
    {
        get { if (mNormalSprite == null && sprite != null) mNormalSprite = sprite.spriteName; return mNormalSprite; }
        set { mNormalSprite = value; if (mState == State.Normal && sprite != null) sprite.spriteName = value; }
    }

    /// <summary>Enabled and clickable (its collider, if any, on); setting it switches the collider.</summary>
    public bool isEnabled
    {
        // A button with no collider counts as enabled here, while NGUI's UIButton needs an enabled
        // collider.
        get { Collider col = GetComponent<Collider>(); return enabled && mIsEnabled && (col == null || col.enabled); }
        set
        {
            if (isEnabled == value) return;
            mIsEnabled = value;
            Collider col = GetComponent<Collider>();
            if (col != null) col.enabled = value;
            SetState(value ? State.Normal : State.Disabled, true);
        }
    }

    public override void SetState(State state, bool instant)
    {
        string normal = normalSprite;
        base.SetState(state, instant);
        UISprite sp = sprite;
        if (sp == null) return;
        string name = state == State.Hover ? hoverSprite : state == State.Pressed ? pressedSprite : state == State.Disabled ? disabledSprite : normal;
        sp.spriteName = string.IsNullOrEmpty(name) ? normal : name;
    }

    protected override void OnHover(bool isOver) { if (isEnabled) base.OnHover(isOver); }
    protected override void OnPress(bool isPressed) { if (isEnabled) base.OnPress(isPressed); }

    protected virtual void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = null; }
    }
}

/// <summary>A check box; toggles of one group (group != 0) are exclusive.</summary>
public class UIToggle : MonoBehaviour
{
    public static List<UIToggle> list = new List<UIToggle>();
    public static UIToggle current;

    public int group;
    public UIWidget activeSprite;
    public bool startsActive;
    public bool optionCanBeNone;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    bool mIsActive = true;
    bool mStarted;

    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted) startsActive = value;
            else if (group == 0 || value || optionCanBeNone) Set(value, true);
        }
    }

    void OnEnable() { if (!list.Contains(this)) list.Add(this); }
    void OnDisable() { list.Remove(this); }

    void Start()
    {
        if (mStarted) return;
        mIsActive = !startsActive;
        mStarted = true;
        Set(startsActive, true);
    }

    void OnClick() { if (enabled) value = !value; }

    public void Set(bool state, bool notify = true)
    {
        if (!mStarted)
        {
            mIsActive = state;
            startsActive = state;
            if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
            return;
        }
        if (mIsActive == state) return;
        if (group != 0 && state)
        {
            UIToggle[] all = list.ToArray();
            for (int i = 0; i < all.Length; i++)
                if (all[i] != this && all[i] != null && all[i].group == group) all[i].Set(false, notify);
            if (!list.Contains(this)) list.Add(this);
        }
        mIsActive = state;
        // The alpha changes at once here; NGUI's UIToggle fades it with a tween unless
        // instantTween is set.
        if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
        if (notify && current == null)
        {
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = null; }
        }
    }
}

/// <summary>A text field: value, the label showing it (or defaultText), onChange and onSubmit.</summary>
public class UIInput : MonoBehaviour
{
    public static UIInput current;
    public static UIInput selection;

    public UILabel label;
    public Color activeTextColor = Color.white;
    public Color defaultColor = new Color(0.7f, 0.7f, 0.7f);
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public List<EventDelegate> onSubmit = new List<EventDelegate>();

    string mValue = "";
    string mDefaultText;

    public string defaultText
    {
        get { if (mDefaultText == null && label != null) mDefaultText = label.text; return mDefaultText ?? ""; }
        set { mDefaultText = value; UpdateLabel(); }
    }

    public string value
    {
        get { return mValue; }
        set
        {
            // No validation or character limit is applied here, unlike NGUI's UIInput, which
            // filters the text before storing it.
            if (value == null) value = "";
            if (mValue == value) return;
            string def = defaultText; // read before the label shows the value
            mValue = value;
            UpdateLabel();
            if (current != null) return;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = null; }
        }
    }

    void UpdateLabel()
    {
        if (label == null) return;
        label.text = string.IsNullOrEmpty(mValue) ? defaultText : mValue;
        label.color = string.IsNullOrEmpty(mValue) ? defaultColor : activeTextColor;
    }

    /// <summary>Ends typing (as Enter does): runs onSubmit.</summary>
    public void Submit()
    {
        if (current != null) return;
        current = this;
        try { EventDelegate.Execute(onSubmit); }
        finally { current = null; }
    }

    void OnSelect(bool isSelected) { selection = isSelected ? this : (selection == this ? null : selection); }

    public void RemoveFocus() { if (selection == this) selection = null; if (UICamera.selectedObject == gameObject) UICamera.selectedObject = null; }
}

/// <summary>A drop-down list of items with data; value is the chosen item.</summary>
public class UIPopupList : MonoBehaviour
{
    public static UIPopupList current;

    /// <summary>
    /// There is no OnClick handler, so a click opens no list here, unlike NGUI's UIPopupList.
    /// </summary>
    public List<string> items = new List<string>();
    public List<object> itemData = new List<object>();
    public bool isAnimated = true;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    string mSelectedItem;

    public string value
    {
        get { return mSelectedItem; }
        set
        {
            if (mSelectedItem == value) return;
            mSelectedItem = value;
            if (current != null) return;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = null; }
        }
    }

    public void Clear() { items.Clear(); itemData.Clear(); }
    public void AddItem(string text) { items.Add(text); itemData.Add(null); }
    public void AddItem(string text, object data) { items.Add(text); itemData.Add(data); }
    public void RemoveItem(string text)
    {
        int i = items.IndexOf(text);
        if (i < 0) return;
        items.RemoveAt(i);
        itemData.RemoveAt(i);
    }
}

/// <summary>A bar with a value in 0..1 (in steps when numberOfSteps > 1); onChange runs on a change.</summary>
public class UIProgressBar : MonoBehaviour
{
    public enum FillDirection { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

    public static UIProgressBar current;

    public UIWidget foregroundWidget;
    public UIWidget backgroundWidget;
    public FillDirection fillDirection = FillDirection.LeftToRight;
    public int numberOfSteps;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    protected float mValue = 1f;

    public float value
    {
        get
        {
            if (numberOfSteps > 1) return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
            return mValue;
        }
        set
        {
            float v = Mathf.Clamp01(value);
            if (mValue == v) return;
            float before = this.value;
            mValue = v;
            if (before == this.value) return;
            ForceUpdate();
            if (current != null) return;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = null; }
        }
    }

    /// <summary>Shows the value on the foreground: the fill of a filled sprite, else its width.</summary>
    public virtual void ForceUpdate()
    {
        UIBasicSprite sp = foregroundWidget as UIBasicSprite;
        if (sp != null && sp.type == UIBasicSprite.Type.Filled) sp.fillAmount = value;
        else if (foregroundWidget != null && backgroundWidget != null)
        {
            bool horizontal = fillDirection == FillDirection.LeftToRight || fillDirection == FillDirection.RightToLeft;
            // Scales the foreground's width or height by the background's. NGUI's UIProgressBar
            // sets the foreground's draw region instead, and it honours the inverted directions.
            if (horizontal) foregroundWidget.width = Mathf.RoundToInt(backgroundWidget.width * value);
            else foregroundWidget.height = Mathf.RoundToInt(backgroundWidget.height * value);
        }
    }
}

/// <summary>A slider: a progress bar moved by the user.</summary>
public class UISlider : UIProgressBar
{
}

/// <summary>A scroll bar: value is the position, barSize the visible part (both 0..1).</summary>
public class UIScrollBar : UIProgressBar
{
    float mSize = 1f;
    public float barSize
    {
        get { return mSize; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (mSize == v) return;
            mSize = v;
            if (current != null) return;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = null; }
        }
    }

    /// <summary>
    /// Empty here, so the foreground follows neither value nor barSize; NGUI's UIScrollBar moves
    /// and sizes it from both.
    /// </summary>
    public override void ForceUpdate() { }
}

/// <summary>A text area made of paragraphs, the oldest dropped past paragraphHistory.</summary>
public class UITextList : MonoBehaviour
{
    public UILabel textLabel;
    public int paragraphHistory = 100;
    public List<string> paragraphs = new List<string>();

    public void Add(string text)
    {
        paragraphs.Add(text);
        while (paragraphs.Count > paragraphHistory) paragraphs.RemoveAt(0);
        // Every kept paragraph is shown; NGUI's UITextList wraps them and shows only the lines
        // that fit the label.
        if (textLabel != null) textLabel.text = string.Join("\n", paragraphs);
    }

    public void Clear()
    {
        paragraphs.Clear();
        if (textLabel != null) textLabel.text = "";
    }
}
