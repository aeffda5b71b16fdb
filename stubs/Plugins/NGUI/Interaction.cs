// Stand-in for NGUI's interactive widgets (UIWidgetContainer, UIButtonColor, UIButton, UIToggle, UIProgressBar, UISlider,
// UIScrollBar, UIInput): their state, values and lists of what to call; touches reach them only through the game's calls.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour
{
}

// Tints the widget on its object by its state: its own colour when normal, one colour each when pressed or disabled.
public class UIButtonColor : UIWidgetContainer
{
    public enum State
    {
        Normal,
        Pressed,
        Disabled,
    }

    // Kept for the game: no pointer hovers here.
    public Color hover = Color.white;
    public Color pressed = new Color(0.75f, 0.75f, 0.75f, 1f);
    public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);

    private bool _initDone;
    private UIWidget _widget;
    private Color _normalColor = Color.white;
    private State _state = State.Normal;

    protected UIWidget widget
    {
        get
        {
            CacheDefaultColor();
            return _widget;
        }
    }

    public State state
    {
        get { return _state; }
        set { SetState(value, false); }
    }

    // The widget's colour in the normal state, taken from the widget when the button starts.
    public Color defaultColor
    {
        get
        {
            CacheDefaultColor();
            return _normalColor;
        }
        set
        {
            CacheDefaultColor();
            _normalColor = value;
            UpdateColor(true);
        }
    }

    public virtual bool isEnabled
    {
        get { return enabled; }
        set { enabled = value; }
    }

    public void CacheDefaultColor()
    {
        if (_initDone) return;
        _initDone = true;
        OnInit();
    }

    private void Awake()
    {
        CacheDefaultColor();
    }

    private void Start()
    {
        if (!isEnabled) SetState(State.Disabled, true);
    }

    protected virtual void OnInit()
    {
        _widget = GetComponent<UIWidget>();
        if (_widget != null) _normalColor = _widget.color;
    }

    protected virtual void OnPress(bool isPressed)
    {
        if (isEnabled) SetState(isPressed ? State.Pressed : State.Normal, false);
    }

    protected virtual void OnDragOver()
    {
        if (isEnabled) SetState(State.Pressed, false);
    }

    protected virtual void OnDragOut()
    {
        if (isEnabled) SetState(State.Normal, false);
    }

    public virtual void SetState(State state, bool instant)
    {
        CacheDefaultColor();
        if (_state == state) return;
        _state = state;
        UpdateColor(instant);
    }

    // The widget takes the state's colour at once: colour fades are drawing, which is not done here.
    public void UpdateColor(bool instant)
    {
        if (_widget == null) return;
        if (_state == State.Pressed) _widget.color = pressed;
        else if (_state == State.Disabled) _widget.color = disabledColor;
        else _widget.color = _normalColor;
    }
}

// A button: a click runs onClick while it is enabled; a sprite widget shows the sprite named for the state.
public class UIButton : UIButtonColor
{
    // The button whose onClick is running.
    public static UIButton current;

    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    private string _normalSprite;
    private bool _isEnabled = true;

    public override bool isEnabled
    {
        get { return enabled && _isEnabled; }
        set
        {
            if (isEnabled == value) return;
            _isEnabled = value;
            if (value) enabled = true;
            SetState(value ? State.Normal : State.Disabled, false);
        }
    }

    // The sprite of the normal state, at first the one the sprite widget shows.
    public string normalSprite
    {
        get
        {
            CacheDefaultColor();
            return _normalSprite;
        }
        set
        {
            CacheDefaultColor();
            _normalSprite = value;
            if (state == State.Normal) ShowSprite(value);
        }
    }

    protected override void OnInit()
    {
        base.OnInit();
        UISprite sprite = widget as UISprite;
        if (sprite != null) _normalSprite = sprite.spriteName;
    }

    protected virtual void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        EventDelegate.Execute(onClick);
        current = null;
    }

    public override void SetState(State state, bool immediate)
    {
        base.SetState(state, immediate);
        if (state == State.Pressed) ShowSprite(pressedSprite);
        else if (state == State.Disabled) ShowSprite(disabledSprite);
        else ShowSprite(_normalSprite);
    }

    private void ShowSprite(string name)
    {
        UISprite sprite = widget as UISprite;
        if (sprite != null && !string.IsNullOrEmpty(name)) sprite.spriteName = name;
    }
}

// An on/off toggle. A value set before it starts is its starting value, which it announces through onChange when it
// starts; afterwards each change runs onChange.
public class UIToggle : UIWidgetContainer
{
    // The toggle whose onChange is running.
    public static UIToggle current;

    // Kept for the game: the check mark's fade is drawing, which is not done here.
    public bool instantTween;
    public bool optionCanBeNone;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    private bool _value = true;
    private bool _started;

    public bool value
    {
        get { return _value; }
        set
        {
            if (_started && value == _value) return;
            _value = value;
            if (_started) Announce();
        }
    }

    public void Set(bool state)
    {
        value = state;
    }

    private void Start()
    {
        _started = true;
        Announce();
    }

    private void Announce()
    {
        if (current != null) return;
        current = this;
        EventDelegate.Execute(onChange);
        current = null;
    }
}

// A bar that shows a value from 0 to 1 as the fill of its foreground sprite; a change runs onChange.
public class UIProgressBar : UIWidgetContainer
{
    public delegate void OnDragFinished();

    // The bar whose onChange is running.
    public static UIProgressBar current;

    public OnDragFinished onDragFinished;
    public Transform thumb;
    public UIWidget foregroundWidget;
    public UIWidget backgroundWidget;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    private float _value = 1f;

    public float value
    {
        get { return _value; }
        set
        {
            float clamped = Mathf.Clamp01(value);
            if (clamped == _value) return;
            _value = clamped;
            ForceUpdate();
            if (current != null || !NGUITools.GetActive(this)) return;
            current = this;
            EventDelegate.Execute(onChange);
            current = null;
        }
    }

    public void ForceUpdate()
    {
        UIBasicSprite sprite = foregroundWidget as UIBasicSprite;
        if (sprite != null) sprite.fillAmount = _value;
    }
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UISlider
{
}

// A text input: its value shows on its label (the label's first text when empty); while it is selected it takes the
// text of the open on-screen keyboard, and submits when the keyboard closes unless cancelled.
public class UIInput : MonoBehaviour
{
    // The engine's on-screen keyboard kinds, by their numbers.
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

    // The open on-screen keyboard (the engine stand-in has none, so nothing opens one).
    public class Keyboard
    {
        public string text = "";
        public bool active = true;
        public bool done;
        public bool wasCanceled;
    }

    // The input whose onSubmit or onChange is running, and the selected input.
    public static UIInput current;
    public static UIInput selection;
    protected static Keyboard mKeyboard;

    public UILabel label;
    public Validation validation = Validation.None;
    public KeyboardType keyboardType = KeyboardType.Default;
    public int characterLimit;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    private string _value = "";
    private string _emptyText;

    public string value
    {
        get { return _value; }
        set
        {
            string text = Allowed(value ?? "");
            if (text == _value) return;
            _value = text;
            ShowValue();
            Run(onChange);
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

    private void Start()
    {
        ShowValue();
    }

    private void OnDisable()
    {
        isSelected = false;
    }

    protected virtual void Update()
    {
        if (mKeyboard == null || !isSelected) return;
        value = mKeyboard.text;
        if (mKeyboard.active && !mKeyboard.done) return;
        if (!mKeyboard.wasCanceled && NGUITools.GetActive(this)) Run(onSubmit);
        mKeyboard = null;
        isSelected = false;
    }

    private void Run(List<EventDelegate> list)
    {
        if (current != null) return;
        current = this;
        EventDelegate.Execute(list);
        current = null;
    }

    private void ShowValue()
    {
        if (label == null) return;
        if (_emptyText == null) _emptyText = label.text;
        label.text = _value.Length > 0 ? _value : _emptyText;
    }

    // Integer validation keeps digits and a leading minus sign; the character limit cuts the rest.
    private string Allowed(string text)
    {
        if (validation == Validation.Integer)
        {
            StringBuilder kept = new StringBuilder();
            foreach (char c in text)
                if (char.IsDigit(c) || (c == '-' && kept.Length == 0)) kept.Append(c);
            text = kept.ToString();
        }
        return characterLimit > 0 && text.Length > characterLimit ? text.Substring(0, characterLimit) : text;
    }
}
