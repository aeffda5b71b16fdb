/*
 * Base behaviour for one page of a settings popup, with two serializable helpers that drive its
 * controls. InitParam stores the owning popup, and the virtual hooks let subclasses react to OK,
 * cancel, tab presses and scaling; the default OK saves the option data. SwitchSetting toggles
 * between two tab buttons and tints its widgets, and RadioSetting keeps one selected button in a
 * group by swapping its sprite names. Both helpers fill their labels from static text IDs,
 * stopping at whichever is shorter, the ID list or the label array.
 */
using UnityEngine;

namespace Stage
{
    public class SettingBase : MonoBehaviour
    {
        /// <summary>
        /// Set only through InitParam, so it stays null for subclasses until the popup calls
        /// InitParam.
        /// </summary>
        protected SettingPopup _popup = null;
        /// <summary>
        /// Values start at 1, so On is 1 and Off is 2.
        /// </summary>
        protected enum eSwitchButtonIndex
        {
            On = 1,
            Off,
        }
        /// <summary>
        /// Two-state control: the false state shows the first tab button and the true state shows
        /// the second.
        /// </summary>
        [System.Serializable]
        protected class SwitchSetting
        {
            public enum TextType
            {
                // 歌詞
                LyricsText = 0,
                // 紙吹雪
                ConfettiText,
            }

            [SerializeField]
            private GameObject _rootObject = null;
            [SerializeField]
            private UIWidget[] _ctrlWidgetes = null;
            [SerializeField]
            private GameObject[] _userCtrlGameObjects = null;
            [SerializeField]
            private StageButton2D _tab1Button = null;
            [SerializeField]
            private StageButton2D _tab2Button = null;
            [SerializeField]
            private UILabel[] _ctrlLabel = null;

            public GameObject rootObject
            {
                get { return _rootObject; }
            }

            public GameObject[] userCtrlGameObjects
            {
                get { return _userCtrlGameObjects; }
            }

            /// <summary>
            /// Stored and returned as given; nothing in this class reads it.
            /// </summary>
            private Vector3 _position;
            public Vector3 position
            {
                set { _position = value; }

                get { return _position; }
            }

            /// <summary>
            /// Also written by selectTab, so it reflects the last selected tab unless set directly
            /// afterwards.
            /// </summary>
            private bool _flag = false;
            public bool flag
            {
                set { _flag = value; }

                get { return _flag; }
            }

            /// <summary>
            /// Starts true, so calling setEnable(true) before any disable returns early and changes
            /// nothing.
            /// </summary>
            private bool _enable = true;
            public void setEnable(bool enable)
            {
                // Skipping repeat calls means widgets are recoloured only when the state actually
                // changes.
                if (_enable == enable) return;

                Color setColor = (enable == true) ? (Color.white) : (Color.gray);

                _tab1Button.isEnabled = enable;
                _tab2Button.isEnabled = enable;

                if (null != _ctrlWidgetes)
                {
                    for (int i = 0; i < _ctrlWidgetes.Length; i++)
                    {
                        if (null == _ctrlWidgetes[i])
                        {
                            continue;
                        }

                        _ctrlWidgetes[i].color = setColor;
                    }
                }

                _enable = enable;
            }

            /// <summary>
            /// Only one of the two tab buttons is active at a time, so the visible button shows the
            /// current state.
            /// </summary>
            public void selectTab(bool tab)
            {
                _flag = tab;
                if (false == tab)
                {
                    _tab2Button.gameObject.SetActive(false);
                    _tab1Button.gameObject.SetActive(true);
                }
                else
                {
                    _tab1Button.gameObject.SetActive(false);
                    _tab2Button.gameObject.SetActive(true);
                }
            }

            public void setDefaultText(TextType type)
            {
                System.Collections.Generic.List<StaticText.TextId> textList =
                    new System.Collections.Generic.List<StaticText.TextId>();

                switch(type)
                {
                case TextType.LyricsText:
                    textList.Add(StaticText.TextId.Setting0093);
                    textList.Add(StaticText.TextId.Setting0094);
                    break;
                case TextType.ConfettiText:
                    textList.Add(StaticText.TextId.Setting0095);
                    textList.Add(StaticText.TextId.Setting0096);
                    textList.Add(StaticText.TextId.Setting0097);
                    textList.Add(StaticText.TextId.Setting0098);
                    break;
                default:
                    return;
                }

                // Writes no more labels than there are; for example, ConfettiText has four IDs, so
                // with three labels only the first three are set.
                int setMax = textList.Count;
                if (_ctrlLabel.Length < setMax)
                {
                    setMax = _ctrlLabel.Length;
                }

                if (0 < setMax)
                {
                    // Null label slots are skipped but still consume their text ID, so later
                    // labels keep their positions.
                    for (int i = 0; i < setMax; i++)
                    {
                        if (null != _ctrlLabel[i])
                        {
                            _ctrlLabel[i].text =
                                MasterDataManager.instance.GetStaticText(textList[i]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Radio group: _id holds the selected button's index, with -1 meaning none selected yet.
        /// </summary>
        [System.Serializable]
        public class RadioSetting {
            public enum TextType
            {
                // フィルタ
                FilterText = 0,
                // FPS表示
                FpsText,
            }

            /// <summary>
            /// Sprite names swapped onto the buttons by checkButton to show the unselected and
            /// selected looks.
            /// </summary>
            const string OFF_BUTTON         = "button_radio_off";
            const string OFF_BUTTON_PRESSED = "button_radio_off_black";
            const string ON_BUTTON          = "button_radio_on";
            const string ON_BUTTON_PRESSED  = "button_radio_on_black";

            [SerializeField]
            private UIWidget[]        _ctrlWidgetes = null;
            [SerializeField]
            private GameObject[]      _userCtrlGameObjects = null;
            [SerializeField]
            private buttonData[]      _buttonDatas = null;
            [SerializeField]
            private UILabel[]         _ctrlLabel = null;

            public GameObject[] userCtrlGameObjects
            {
                get { return _userCtrlGameObjects; }
            }

            /// <summary>
            /// A struct, so a local copy still refers to the same button and label components, and
            /// changes made through the copy reach the scene.
            /// </summary>
            [System.Serializable]
            private struct buttonData
            {
                public StageButton2D    button;
                public UILabel          title;
                public UILabel          explain;
            }

            /// <summary>
            /// Starts at -1, so the first checkButton call has no previous button to reset.
            /// </summary>
            private int _id = -1;
            public int id
            {
                get { return _id; }
            }

            /// <summary>
            /// Rejects a null array or an index at or past the end, but lets negative values
            /// through; setEnable relies on this to treat -1 as every button.
            /// </summary>
            private bool checkID(int id)
            {
                if (_buttonDatas == null)
                {
                    return false;
                }

                if (_buttonDatas.Length <= id)
                {
                    return false;
                }

                return true;
            }

            public void setText(int id, string title, string explain)
            {
                if(checkID(id) != true)
                {
                    return;
                }

                buttonData buttonData = _buttonDatas[id];

                // Title and explanation are optional per button and are only written when
                // assigned.
                if (null != buttonData.title)
                {
                    buttonData.title.text = title;
                }

                if(null != buttonData.explain)
                {
                    buttonData.explain.text = explain;
                }
            }

            /// <summary>
            /// The default -1 applies the state to every button; a valid index affects just that
            /// one button.
            /// </summary>
            public void setEnable(bool enable, int id = -1)
            {
                if (checkID(id) != true)
                {
                    return;
                }

                Color setColor = (enable == true) ? (Color.white) : (Color.gray);

                int listLoopMin;
                int listLoopMax;

                // For example, with three buttons, id -1 gives the range 0 to 3 and id 1 gives the
                // range 1 to 2.
                if(id < 0)
                {
                    listLoopMin = 0;
                    listLoopMax = _buttonDatas.Length;
                }
                else
                {
                    listLoopMin = id;
                    listLoopMax = id + 1;
                }

                // Shared widgets are tinted whatever the id, even when only one button changes.
                if ( null != _ctrlWidgetes )
                {
                    for ( int i = 0; i < _ctrlWidgetes.Length; i++ )
                    {
                        if ( null == _ctrlWidgetes[i] )
                        {
                            continue;
                        }

                        _ctrlWidgetes[i].color = setColor;
                    }
                }

                for ( int i = listLoopMin; i < listLoopMax; i++ )
                {
                    // Unlike the widget loop, these button entries and their labels are not
                    // null-checked, so each one in range needs a button, a UISprite on it, a title
                    // and an explanation.
                    UISprite bg = _buttonDatas[i].button.GetComponent<UISprite>();
                    bg.color = setColor;

                    _buttonDatas[i].button.isEnabled = enable;

                    _buttonDatas[i].title.color = setColor;
                    _buttonDatas[i].explain.color = setColor;
                }
            }

            public void checkButton(int set_id)
            {
                if(checkID(set_id) != true)
                {
                    return;
                }

                // Selecting the current button again changes nothing.
                if(_id == set_id)
                {
                    return;
                }

                buttonData prevButtonData;
                // The earlier selection is switched back to the off sprites before the new one is
                // turned on.
                if (0 <= _id)
                {
                    prevButtonData = _buttonDatas[_id];
                    prevButtonData.button.normalSprite = OFF_BUTTON;
                    prevButtonData.button.pressedSprite = OFF_BUTTON_PRESSED;

                    // Cycling the object through deactivate and activate runs its OnDisable and
                    // OnEnable after the sprite names change.
                    prevButtonData.button.gameObject.SetActive(false);
                    prevButtonData.button.gameObject.SetActive(true);
                }

                buttonData buttonData = _buttonDatas[set_id];
                buttonData.button.normalSprite = ON_BUTTON;
                buttonData.button.pressedSprite = ON_BUTTON_PRESSED;

                buttonData.button.gameObject.SetActive(false);
                buttonData.button.gameObject.SetActive(true);

                // Updated last, so the previous button read above is the old selection.
                _id = set_id;
            }

            public void setDefaultText(TextType type)
            {
                System.Collections.Generic.List<StaticText.TextId> textList =
                    new System.Collections.Generic.List<StaticText.TextId>();

                switch (type)
                {
                    case TextType.FilterText:
                        textList.Add(StaticText.TextId.Setting0099);
                        textList.Add(StaticText.TextId.Setting0100);
                        textList.Add(StaticText.TextId.Setting0101);
                        textList.Add(StaticText.TextId.Setting0102);
                        textList.Add(StaticText.TextId.Setting0103);
                        textList.Add(StaticText.TextId.Setting0104);
                        break;
                    case TextType.FpsText:
                        textList.Add(StaticText.TextId.Setting0105);
                        textList.Add(StaticText.TextId.Setting0106);
                        textList.Add(StaticText.TextId.Setting0107);
                        textList.Add(StaticText.TextId.Setting0108);
                        break;
                    default:
                        return;
                }

                // Clamped to the label count in the same way as SwitchSetting; FilterText has six
                // IDs, so five labels get only the first five.
                int setMax = textList.Count;
                if (_ctrlLabel.Length < setMax)
                {
                    setMax = _ctrlLabel.Length;
                }

                if (0 < setMax)
                {
                    for (int i = 0; i < setMax; i++)
                    {
                        if (null != _ctrlLabel[i])
                        {
                            _ctrlLabel[i].text =
                                MasterDataManager.instance.GetStaticText(textList[i]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subclasses that override this should call the base method, or _popup stays null.
        /// </summary>
        public virtual void InitParam(SettingPopup popup)
        {
            _popup = popup;
        }

        /// <summary>
        /// Overrides must call the base method to keep saving the option data when OK is pressed.
        /// </summary>
        public virtual void OnPressOk()
        {
            LocalData.instance.option.Save();
        }

        /// <summary>
        /// Default does nothing; subclasses add their own cancel handling.
        /// </summary>
        public virtual void OnPressCancel()
        {

        }

        /// <summary>
        /// Default does nothing; subclasses react to tab presses here.
        /// </summary>
        public virtual void OnPressTab()
        {

        }

        /// <summary>
        /// Default does nothing; subclasses adjust their layout here.
        /// </summary>
        public virtual void OnScaling()
        {

        }
    }
}
