// Stand-in for NGUI's interactive widgets (UIWidgetContainer, UIButtonColor, UIButton, UIToggle, UIProgressBar, UISlider, UIScrollBar, UIInput): their state, values and event lists.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour
{
}

public class UIButtonColor : UIWidgetContainer
{
    public enum State
    {
        Normal,
        Hover,
        Pressed,
        Disabled,
    }

    public GameObject tweenTarget;
    public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
    public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
    public Color disabledColor = Color.grey;

    protected Color mDefaultColor;
    protected bool mInitDone = false;
    protected UIWidget mWidget;
    protected State mState = State.Normal;

    public State state
    {
        get { return mState; }
        set { SetState(value, false); }
    }

    public Color defaultColor
    {
        get
        {
            if (!mInitDone) OnInit();
            return mDefaultColor;
        }
        set
        {
            if (!mInitDone) OnInit();
            mDefaultColor = value;
            State st = mState;
            mState = State.Disabled;
            SetState(st, false);
        }
    }

    public virtual bool isEnabled
    {
        get { return enabled; }
        set { enabled = value; }
    }

    public void CacheDefaultColor()
    {
        if (!mInitDone) OnInit();
    }

    private void Awake()
    {
        if (!mInitDone) OnInit();
    }

    private void Start()
    {
        if (!isEnabled) SetState(State.Disabled, true);
    }

    protected virtual void OnInit()
    {
        mInitDone = true;
        if (tweenTarget == null) tweenTarget = gameObject;
        mWidget = tweenTarget != null ? tweenTarget.GetComponent<UIWidget>() : null;
        if (mWidget != null) mDefaultColor = mWidget.color;
    }

    protected virtual void OnPress(bool isPressed)
    {
        if (!isEnabled) return;
        if (!mInitDone) OnInit();
        if (tweenTarget != null) SetState(isPressed ? State.Pressed : State.Normal, false);
    }

    protected virtual void OnDragOver()
    {
        if (!isEnabled) return;
        if (!mInitDone) OnInit();
        if (tweenTarget != null) SetState(State.Pressed, false);
    }

    protected virtual void OnDragOut()
    {
        if (!isEnabled) return;
        if (!mInitDone) OnInit();
        if (tweenTarget != null) SetState(State.Normal, false);
    }

    public virtual void SetState(State state, bool instant)
    {
        if (!mInitDone)
        {
            mInitDone = true;
            OnInit();
        }
        if (mState != state)
        {
            mState = state;
            UpdateColor(instant);
        }
    }

    // The colour of the state is given to the widget at once (the colour tween is not drawn).
    public void UpdateColor(bool instant)
    {
        if (mWidget == null) return;
        switch (mState)
        {
            case State.Hover: mWidget.color = hover; break;
            case State.Pressed: mWidget.color = pressed; break;
            case State.Disabled: mWidget.color = disabledColor; break;
            default: mWidget.color = mDefaultColor; break;
        }
    }
}

public class UIButton : UIButtonColor
{
    public static UIButton current;

    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    private UISprite mSprite;
    private string mNormalSprite;
    private bool mIsEnabled = true;

    public override bool isEnabled
    {
        get { return enabled && mIsEnabled; }
        set
        {
            if (isEnabled == value) return;
            mIsEnabled = value;
            if (value) enabled = true;
            SetState(value ? State.Normal : State.Disabled, false);
        }
    }

    public string normalSprite
    {
        get
        {
            if (!mInitDone) OnInit();
            return mNormalSprite;
        }
        set
        {
            if (!mInitDone) OnInit();
            mNormalSprite = value;
            if (mState == State.Normal) SetSprite(value);
        }
    }

    protected override void OnInit()
    {
        base.OnInit();
        mSprite = mWidget as UISprite;
        if (mSprite != null) mNormalSprite = mSprite.spriteName;
    }

    protected override void OnDragOver()
    {
        if (isEnabled) base.OnDragOver();
    }

    protected override void OnDragOut()
    {
        if (isEnabled) base.OnDragOut();
    }

    protected virtual void OnClick()
    {
        if (current == null && isEnabled)
        {
            current = this;
            EventDelegate.Execute(onClick);
            current = null;
        }
    }

    public override void SetState(State state, bool immediate)
    {
        base.SetState(state, immediate);
        switch (state)
        {
            case State.Normal: SetSprite(mNormalSprite); break;
            case State.Hover: SetSprite(string.IsNullOrEmpty(hoverSprite) ? mNormalSprite : hoverSprite); break;
            case State.Pressed: SetSprite(pressedSprite); break;
            case State.Disabled: SetSprite(disabledSprite); break;
        }
    }

    protected void SetSprite(string sp)
    {
        if (mSprite != null && !string.IsNullOrEmpty(sp) && mSprite.spriteName != sp) mSprite.spriteName = sp;
    }
}

public class UIToggle : UIWidgetContainer
{
    public static UIToggle current;

    public bool startsActive = false;
    public bool instantTween = false;
    public bool optionCanBeNone = false;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    private bool mIsActive = true;
    private bool mStarted = false;

    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted) startsActive = value;
            else Set(value);
        }
    }

    private void Start()
    {
        if (mStarted) return;
        mIsActive = !startsActive;
        mStarted = true;
        bool instant = instantTween;
        instantTween = true;
        Set(startsActive);
        instantTween = instant;
    }

    // Sets the state and runs onChange when it changes; before Start it only sets the starting state.
    public void Set(bool state)
    {
        if (!mStarted)
        {
            mIsActive = state;
            startsActive = state;
            return;
        }
        if (mIsActive == state) return;
        mIsActive = state;
        if (current == null)
        {
            UIToggle tog = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = tog;
        }
    }
}

public class UIProgressBar : UIWidgetContainer
{
    public delegate void OnDragFinished();

    public static UIProgressBar current;

    public OnDragFinished onDragFinished;
    public Transform thumb;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] protected UIWidget mBG;
    [SerializeField] protected UIWidget mFG;
    [SerializeField] protected float mValue = 1f;

    public UIWidget foregroundWidget
    {
        get { return mFG; }
        set { mFG = value; }
    }

    public UIWidget backgroundWidget
    {
        get { return mBG; }
        set { mBG = value; }
    }

    public float value
    {
        get { return mValue; }
        set
        {
            float val = Mathf.Clamp01(value);
            if (mValue == val) return;
            mValue = val;
            ForceUpdate();
            if (current == null && NGUITools.GetActive(this) && EventDelegate.IsValid(onChange))
            {
                current = this;
                EventDelegate.Execute(onChange);
                current = null;
            }
        }
    }

    // The foreground sprite shows the value as its fill amount.
    public virtual void ForceUpdate()
    {
        UIBasicSprite sprite = mFG as UIBasicSprite;
        if (sprite != null) sprite.fillAmount = value;
    }
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UISlider
{
}

public class UIInput : MonoBehaviour
{
    public enum KeyboardType
    {
        Default = 0,
        NumberPad = 4,
    }

    public enum Validation
    {
        None,
        Integer,
    }

    // The open on-screen keyboard's state (the engine's TouchScreenKeyboard, which the engine stand-in does not have).
    public class Keyboard
    {
        public string text = "";
        public bool active = true;
        public bool done = false;
        public bool wasCanceled = false;
    }

    public static UIInput current;
    public static UIInput selection;
    protected static Keyboard mKeyboard;

    public UILabel label;
    public Validation validation = Validation.None;
    public KeyboardType keyboardType = KeyboardType.Default;
    public int characterLimit = 0;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] protected string mValue = "";
    protected string mDefaultText = "";
    protected bool mDoInit = true;

    public string value
    {
        get
        {
            if (mDoInit) Init();
            return mValue;
        }
        set
        {
            if (mDoInit) Init();
            value = Validate(value ?? "");
            if (mValue == value) return;
            mValue = value;
            UpdateLabel();
            ExecuteOnChange();
        }
    }

    public bool isSelected
    {
        get { return selection == this; }
        set
        {
            if (value) selection = this;
            else if (selection == this) selection = null;
        }
    }

    protected void Init()
    {
        if (mDoInit && label != null)
        {
            mDoInit = false;
            mDefaultText = label.text;
        }
    }

    private void Start()
    {
        if (mDoInit) Init();
        UpdateLabel();
    }

    private void OnDisable()
    {
        if (isSelected) isSelected = false;
    }

    // Takes the text typed on the on-screen keyboard while selected, and submits when it closes.
    protected virtual void Update()
    {
        if (mKeyboard == null || !isSelected) return;
        string text = mKeyboard.text;
        if (mValue != text) value = text;
        if (mKeyboard.done || !mKeyboard.active)
        {
            if (!mKeyboard.wasCanceled) Submit();
            mKeyboard = null;
            isSelected = false;
        }
    }

    public void Submit()
    {
        if (!NGUITools.GetActive(this)) return;
        if (current == null)
        {
            current = this;
            EventDelegate.Execute(onSubmit);
            current = null;
        }
    }

    protected void ExecuteOnChange()
    {
        if (current == null && EventDelegate.IsValid(onChange))
        {
            current = this;
            EventDelegate.Execute(onChange);
            current = null;
        }
    }

    protected void UpdateLabel()
    {
        if (label == null) return;
        if (mDoInit) Init();
        label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
    }

    // Keeps the characters the validation allows, up to the character limit.
    protected string Validate(string val)
    {
        if (validation == Validation.Integer)
        {
            var sb = new System.Text.StringBuilder(val.Length);
            foreach (char ch in val)
            {
                if (ch >= '0' && ch <= '9') sb.Append(ch);
                else if (ch == '-' && sb.Length == 0) sb.Append(ch);
            }
            val = sb.ToString();
        }
        if (characterLimit > 0 && val.Length > characterLimit) val = val.Substring(0, characterLimit);
        return val;
    }
}
