/*
 * Drives a row of tab buttons and keeps exactly one of them highlighted when the active index is
 * within range. Each button's background sprite name is built from a serialized layout type, the
 * button's position in the row and an on/off suffix. Each tab shows either a text label or an icon
 * sprite. Init must run first: it picks the child mode, collects the labels and paints every
 * button. Clicks registered through SetCallbackFunc reach OnClickButton. It moves the highlight
 * only while the shared RoomTouchEventManager is not loading and its isCallbackExcuted flag is
 * set. Each accepted click clears that flag again.
 */
using UnityEngine;

namespace Stage
{
    /// <summary>
    /// ステージ用タブボタン
    /// </summary>
    public class RoomSwitchButton : SwitchButton
    {
        /// <summary>
        /// ボタン名
        /// </summary>
        private const string IMAGE_BASE_NAME = "tab_{0:00}_{1:00}_{2}"; // tab_xx_yy_zzz

        // アイコン画像名
        private const string IMAGE_ICON_BASE_NAME = "icon_tab_{0:00}_{1}"; //icon_tab_xx_zzz

        /// <summary>
        /// ボタン配置情報 [ボタン名:先頭]
        /// </summary>
        private const int INDEX_LEFT = 1;
        /// <summary>
        /// ボタン配置情報 [ボタン名:中央]
        /// </summary>
        private const int INDEX_CENTER = 2;
        /// <summary>
        /// ボタン配置情報 [ボタン名:末尾]
        /// </summary>
        private const int INDEX_RIGHT = 3;

        /// <summary>
        /// ボタン配置情報 [ボタン名:メインタブ]3つ
        /// </summary>
        private const int INDEX_MAIN_3 = 4;
        /// <summary>
        /// ボタン配置情報 [ボタン名:メインタブ]4つ
        /// </summary>
        private const int INDEX_MAIN_4 = 4;
        /// <summary>
        /// Type numbers for the larger main layouts; SetButtonImage writes the chosen one into the
        /// first two-digit field of the tab sprite name.
        /// </summary>
        private const int INDEX_MAIN_5 = 6;
        private const int INDEX_MAIN_6 = 7;
        private const int INDEX_MAIN_7 = 8;
        private const int INDEX_MAIN_8 = 9;
        private const int INDEX_MAIN_9 = 10;

        /// <summary>
        /// ボタン配置情報 [ボタン名:サブタブ]3つ
        /// </summary>
        private const int INDEX_SUB_3 = 12;
        /// <summary>
        /// ボタン配置情報 [ボタン名:サブタブ]4つ
        /// </summary>
        private const int INDEX_SUB_4 = 13;
        /// <summary>
        /// Type numbers for the larger sub layouts, used the same way as the main ones when
        /// SetButtonImage builds the sprite name.
        /// </summary>
        private const int INDEX_SUB_5 = 14;
        private const int INDEX_SUB_6 = 15;
        private const int INDEX_SUB_7 = 16;
        private const int INDEX_SUB_8 = 10;
        
        /// <summary>
        /// Type number for the SOUND_BOOTH_2 layout; unlike the SUB types, its first button still
        /// takes the left-edge position.
        /// </summary>
        private const int INDEX_SOUND_BOOTH_2 = 5;

        /// <summary>
        /// バナータイプ定義
        /// </summary>
        private enum eSwitchButtonType
        {
            /// <summary>
            /// Each value except NONE selects one of the INDEX_MAIN_/INDEX_SUB_/INDEX_SOUND_BOOTH_2
            /// constants in SetButtonImage; NONE falls through to the INDEX_MAIN_4 value.
            /// </summary>
            NONE = 0,
            MAIN_3,
            MAIN_4,
            MAIN_5,
            MAIN_6,
            MAIN_7,
            MAIN_8,
            MAIN_9,
            SUB_3,
            SUB_4,
            SUB_5,
            SUB_6,
            SUB_7,
            SUB_8,
            SOUND_BOOTH_2,
        }
        /// <summary>
        /// Set in the inspector; it decides which type number and which first-button position every
        /// sprite name on this strip uses.
        /// </summary>
        [SerializeField]
        private eSwitchButtonType _buttonType;
        /// <summary>
        /// TEXT restyles each button's label on activation, ICON swaps each button's icon sprite
        /// between its on and off names.
        /// </summary>
        public enum eButtonChildType
        {
            TEXT = 0,
            ICON = 1,
        }
        /// <summary>
        /// Only Init reads this value, so changing it afterwards does not move the highlight until
        /// Init runs again.
        /// </summary>
        public override int defaultActiveIndex
        {
            get { return _defaultActiveIndex; }
            set { _defaultActiveIndex = value; }
        }
        /// <summary>
        /// Assigning repaints only two buttons, the new one on and the previous one off; assigning
        /// the current value does nothing. The value is not range-checked, so it must be a valid
        /// index into _buttons.
        /// </summary>
        public int activeIndex
        {
            get { return _activeIndex; }
            set
            {
                if (_activeIndex == value)
                {
                    return;
                }
                // The new button is switched on before _activeIndex is overwritten, because the
                // old value is still needed to switch the previous button off.
                this.SetButtonImage(true, value);
                this.SetButtonImage(false, _activeIndex);
                _activeIndex = value;
            }
        }

        //NEWタグ
        [SerializeField]
        private GameObject[] _newIcons;

        /// <summary>
        /// Matched to _buttons by index; SetIcon and the ICON branch of SetButtonImage address
        /// entry i for button i.
        /// </summary>
        [SerializeField]
        private UISprite[] _spriteIcons;

        /// <summary>
        /// Optional; when left unassigned, SetCallbackFuncBackButton returns without doing
        /// anything.
        /// </summary>
        [SerializeField]
        private GameObject _backButton;

        /// <summary>
        /// ボタン
        /// </summary>
        private UILabel[] _labelButtonText;

        /// <summary>
        /// Filled by SetIcon. In ICON mode SetButtonImage reads _iconIds[buttonIndex], so it needs
        /// one id per button before Init(ICON) or the activeIndex setter runs.
        /// </summary>
        private int[] _iconIds;

        /// <summary>
        /// Written by Init and by SetIcon; SetButtonImage checks it on every repaint to decide
        /// whether to style a label or swap an icon.
        /// </summary>
        private eButtonChildType _buttonChildType;

        void Start()
        {
        }
        /// <summary>
        /// Prepares the child widgets for the chosen mode, then paints every button. The button at
        /// _defaultActiveIndex is painted on and becomes _activeIndex; the rest are painted off.
        /// Calling it again re-applies the default highlight.
        /// </summary>
        public void Init(eButtonChildType buttonChildType = eButtonChildType.TEXT)
        {
            _buttonChildType = buttonChildType;
            if (_buttonChildType == eButtonChildType.TEXT)
            {
                _labelButtonText = new UILabel[_buttons.Length];
                for (int i = 0; i < _buttons.Length; i++)
                {
                    // Takes the first UILabel found under the button, inactive ones included, so a
                    // button whose label starts hidden is still found. A button with no label
                    // makes this index fail.
                    _labelButtonText[i] = _buttons[i].transform.GetComponentsInChildren<UILabel>(true)[0];
                }
                for(int i = 0; i < _spriteIcons.Length; i++)
                {
                    _spriteIcons[i].gameObject.SetActive(false);
                }
                for(int i = 0; i < _labelButtonText.Length; i++)
                {
                    _labelButtonText[i].gameObject.SetActive(true);
                }
            }
            else
            {
                for(int i = 0; i < _spriteIcons.Length; i++)
                {
                    // Keeps the icon's x, forces y to -1 and, through the two-argument Vector3
                    // constructor, sets z to 0.
                    _spriteIcons[i].transform.localPosition = new Vector3(_spriteIcons[i].transform.localPosition.x, -1f);
                    _spriteIcons[i].gameObject.SetActive(true);
                }
                // Labels exist only if Init already ran once in TEXT mode; otherwise there is
                // nothing to hide.
                if (_labelButtonText != null)
                {
                    for (int i = 0; i < _labelButtonText.Length; i++)
                    {
                        _labelButtonText[i].gameObject.SetActive(false);
                    }
                }
            }
            // If _defaultActiveIndex is outside the button range, every button is painted off and
            // _activeIndex keeps its previous value.
            for (int i = 0; i < _buttons.Length; i++)
            {
                if (i == _defaultActiveIndex)
                {
                    this.SetButtonImage(true, i);
                    _activeIndex = i;
                }
                else
                {
                    this.SetButtonImage(false, i);
                }
            }
            // Clears the shared gate so that OnClickButton ignores clicks until something else
            // sets isCallbackExcuted back to true.
            RoomSingleton<RoomTouchEventManager>.instance.isCallbackExcuted = false;
        }

        /// <summary>
        /// Moves the highlight to the clicked button. It returns early while an item is loading,
        /// when there are no buttons, or while the shared isCallbackExcuted flag is false.
        /// </summary>
        public override void OnClickButton(GameObject button)
        {
            if (RoomSingleton<RoomTouchEventManager>.instance.isLoadingItem)
            {
                return;
            }
            if (_buttons.Length == 0)
            {
                return;
            }
            if (!RoomSingleton<RoomTouchEventManager>.instance.isCallbackExcuted)
            {
                return;
            }
            // The flag is consumed before the button is matched, so a click on the already active
            // tab, or on a name that matches nothing, still clears it.
            RoomSingleton<RoomTouchEventManager>.instance.isCallbackExcuted = false;
            for (int i = 0; i < _buttons.Length; i++)
            {
                // Buttons are matched by GameObject name, so if two buttons share a name, the
                // earlier one in _buttons is always the one selected.
                if (button.name == _buttons[i].name)
                {
                    if (i == _activeIndex)
                    {
                        return;
                    }
                    this.SetButtonImage(true, i);
                    this.SetButtonImage(false, _activeIndex);
                    _activeIndex = i;
                    break;
                }
            }
        }

        /// <summary>
        /// Replaces the button's click list with two entries: the caller's delegate first, then
        /// this component's OnClickButton. Listing the caller's delegate first matters because
        /// OnClickButton acts only when isCallbackExcuted is already set.
        /// </summary>
        public override void SetCallbackFunc(int index, EventDelegate callbackDelegate)
        {
            StageButton2D button = _buttons[index].GetComponent<StageButton2D>();
            button.onClick.Clear();
            // Binds OnClickButton by name and fills its single GameObject parameter with this
            // button, so the handler receives the button it is attached to.
            EventDelegate eventDelegate = new EventDelegate(this, "OnClickButton");
            eventDelegate.parameters[0].obj = _buttons[index];
            button.onClick.Add(callbackDelegate);
            button.onClick.Add(eventDelegate);
        }

        /// <summary>
        /// 戻るボタンをセットする
        /// </summary>
        /// <param name="callbackDelegate">コールバック関数</param>
        public void SetCallbackFuncBackButton(EventDelegate callbackDelegate)
        {
            // A strip without a back button accepts the call and registers nothing.
            if (_backButton == null)
            {
                return;
            }
            StageButton2D button = _backButton.GetComponent<StageButton2D>();
            // Clearing first leaves the caller's delegate as the back button's only click entry.
            button.onClick.Clear();
            button.onClick.Add(callbackDelegate);
        }

        /// <summary>
        /// New記述の表示切替を行う
        /// </summary>
        /// <param name="buttonIndex">ボタン番号</param>
        /// <param name="visibleFlag">表示するかしないか</param>
        public void SetVisibleNewIcon(int buttonIndex, bool visibleFlag)
        {
            // Indexes _newIcons by button number, so that array must have an entry for every
            // button that is toggled.
            _newIcons[buttonIndex].SetActive(visibleFlag);
        }

        /// <summary>
        /// 動的生成用のSetActive
        /// </summary>
        /// <param name="flag"></param>
        public void SetActive(bool flag)
        {
            this.gameObject.SetActive(flag);
        }

        /// <summary>
        /// Switches the strip to ICON mode and paints each icon with its on or off name, using
        /// _activeIndex. Unlike SetButtonImage, it neither resizes the sprites nor hides the
        /// labels. It walks iconIds, so _spriteIcons must be at least as long as that array.
        /// </summary>
        public void SetIcon(int[] iconIds)
        {
            _buttonChildType = eButtonChildType.ICON;
            _iconIds = iconIds;
            for(int i = 0; i < _iconIds.Length; i++)
            {
                _spriteIcons[i].gameObject.SetActive(true);
                // At this point _activeIndex still holds the value set by the last Init or click;
                // before any Init it is 0.
                if (i == _activeIndex)
                {
                    _spriteIcons[i].spriteName = string.Format(IMAGE_ICON_BASE_NAME, _iconIds[i], ON);
                }
                else
                {
                    _spriteIcons[i].spriteName = string.Format(IMAGE_ICON_BASE_NAME, _iconIds[i], OFF);
                }
            }
        }

        /// <summary>
        /// ボタンの画像タイプを設定
        /// </summary>
        /// <param name="onFlag"></param>
        /// <param name="buttonIndex"></param>
        private void SetButtonImage(bool onFlag, int buttonIndex)
        {
            // ボタン名
            string buttonBaseName = IMAGE_BASE_NAME;

            // Builds the background sprite name from a type number and a position number. For
            // example, MAIN_5 with five buttons turning button 4 off gives
            // string.Format("tab_{0:00}_{1:00}_{2}", 6, 3, OFF), which is "tab_06_03_" followed by
            // OFF. The {0:00} format pads to two digits, so 4 becomes "04" and 10 stays "10".
            int typeIndex;
            int posIndex;

            // 配置情報
            if (buttonIndex == 0)
            {
                posIndex = INDEX_LEFT;
                // Every SUB layout uses the center piece for its first button too, so only MAIN
                // and SOUND_BOOTH_2 strips get a distinct left edge.
                if(_buttonType == eSwitchButtonType.SUB_3
                    || _buttonType == eSwitchButtonType.SUB_4
                    || _buttonType == eSwitchButtonType.SUB_5
                    || _buttonType == eSwitchButtonType.SUB_6
                    || _buttonType == eSwitchButtonType.SUB_7
                    || _buttonType == eSwitchButtonType.SUB_8)
                {
                    posIndex = INDEX_CENTER;
                }
            }
            else if (buttonIndex == _buttons.Length - 1)
            {
                // The index-0 test comes first, so a strip with a single button takes the left
                // (or, for SUB types, center) piece rather than the right one.
                posIndex = INDEX_RIGHT;
            }
            else
            {
                posIndex = INDEX_CENTER;
            }

            // タイプ情報
            if (_buttonType == eSwitchButtonType.MAIN_3)
            {
                typeIndex = INDEX_MAIN_3;
            }
            else if (_buttonType == eSwitchButtonType.MAIN_4)
            {
                typeIndex = INDEX_MAIN_4;
            }
            else if (_buttonType == eSwitchButtonType.MAIN_5)
            {
                typeIndex = INDEX_MAIN_5;
            }
            else if (_buttonType == eSwitchButtonType.MAIN_6)
            {
                typeIndex = INDEX_MAIN_6;
            }
            else if (_buttonType == eSwitchButtonType.MAIN_7)
            {
                typeIndex = INDEX_MAIN_7;
            }
            else if (_buttonType == eSwitchButtonType.MAIN_8)
            {
                typeIndex = INDEX_MAIN_8;
            }
            else if (_buttonType == eSwitchButtonType.MAIN_9)
            {
                typeIndex = INDEX_MAIN_9;
            }
            else if (_buttonType == eSwitchButtonType.SUB_3)
            {
                typeIndex = INDEX_SUB_3;
            }
            else if (_buttonType == eSwitchButtonType.SUB_4)
            {
                typeIndex = INDEX_SUB_4;
            }
            else if (_buttonType == eSwitchButtonType.SUB_5)
            {
                typeIndex = INDEX_SUB_5;
            }
            else if (_buttonType == eSwitchButtonType.SUB_6)
            {
                typeIndex = INDEX_SUB_6;
            }
            else if (_buttonType == eSwitchButtonType.SUB_7)
            {
                typeIndex = INDEX_SUB_7;
            }
            else if (_buttonType == eSwitchButtonType.SUB_8)
            {
                typeIndex = INDEX_SUB_8;
            }
            else if(_buttonType == eSwitchButtonType.SOUND_BOOTH_2)
            {
                typeIndex = INDEX_SOUND_BOOTH_2;
            }
            else // 一応
            {
                // Reached for NONE or any value not listed above, which gives such strips the same
                // sprite names as MAIN_4.
                typeIndex = INDEX_MAIN_4;
            }


            // Every entry in _buttons needs a StageButton2D, because its normalSprite is what
            // changes between on and off.
            StageButton2D button = _buttons[buttonIndex].GetComponent<StageButton2D>();

            if (onFlag)
            {
                button.normalSprite = string.Format(buttonBaseName, typeIndex, posIndex, ON);
                if (_buttonChildType == eButtonChildType.TEXT)
                {
                    // On state: white size-20 text in the Pink_Tab style. The off branch below
                    // uses black text in the White_Tab style.
                    NGUISurpport.SetTextFormat(_labelButtonText[buttonIndex], TextDefine.eFontSize.Size_20, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Tab);
                }
                else
                {
                    _spriteIcons[buttonIndex].gameObject.SetActive(true);
                    _spriteIcons[buttonIndex].spriteName = string.Format(IMAGE_ICON_BASE_NAME, _iconIds[buttonIndex], ON);
                    // Resized after the sprite name changes, because the on and off icons are
                    // different sprites.
                    ResourcesManager.ResizeUISprite(_spriteIcons[buttonIndex]);
                }
            }
            else
            {
                button.normalSprite = string.Format(buttonBaseName, typeIndex, posIndex, OFF);
                if (_buttonChildType == eButtonChildType.TEXT)
                {
                    NGUISurpport.SetTextFormat(_labelButtonText[buttonIndex], TextDefine.eFontSize.Size_20, TextDefine.eFontColor.Black, TextDefine.eTextType.White_Tab);
                }
                else
                {
                    _spriteIcons[buttonIndex].gameObject.SetActive(true);
                    _spriteIcons[buttonIndex].spriteName = string.Format(IMAGE_ICON_BASE_NAME, _iconIds[buttonIndex], OFF);
                    ResourcesManager.ResizeUISprite(_spriteIcons[buttonIndex]);
                }
            }
        }


        /// <summary>
        /// ショップのメインボタン (RoomSwitchButtonData.eShopMainType)
        /// </summary>
        public static class eConfigMain
        {
            /// <summary>
            /// Integer copies of RoomSwitchButtonData.eShopMainType, for places that need a
            /// compile-time int such as a button index or a switch label.
            /// </summary>
            public const int SIDBAR_MAIN_NEW = (int)RoomSwitchButtonData.eShopMainType.NEW;
            public const int SIDBAR_MAIN_FURNITURE = (int)RoomSwitchButtonData.eShopMainType.FURNITURE;
            public const int SIDBAR_MAIN_SUNDRIES = (int)RoomSwitchButtonData.eShopMainType.SUNDRIES;
            public const int SIDBAR_MAIN_DECORATION = (int)RoomSwitchButtonData.eShopMainType.DECORATION;
            public const int SIDBAR_MAIN_THEME = (int)RoomSwitchButtonData.eShopMainType.THEME;
        }

        /// <summary>
        /// 家具のボタン (RoomSwitchButtonData.eSubFurnitureType)
        /// </summary>
        public static class eConfigFurniture
        {
            /// <summary>
            /// Integer copies of RoomSwitchButtonData.eSubFurnitureType values for the furniture
            /// sub tabs.
            /// </summary>
            public const int FURNITURE_DESK = (int)RoomSwitchButtonData.eSubFurnitureType.DESK;
            public const int FURNITURE_CHAIR = (int)RoomSwitchButtonData.eSubFurnitureType.CHAIR;
            public const int FURNITURE_SHELF = (int)RoomSwitchButtonData.eSubFurnitureType.SHELF;
            public const int FURNITURE_SPACE = (int)RoomSwitchButtonData.eSubFurnitureType.SPACE;
        }

        /// <summary>
        /// 小物のボタン (RoomSwitchButtonData.eSubSundiesType)
        /// </summary>
        public static class eConfigSundries
        {
            /// <summary>
            /// Integer copies of RoomSwitchButtonData.eSubSundiesType values for the sundries sub
            /// tabs.
            /// </summary>
            public const int SUNDRIED_ELECTRIC = (int)RoomSwitchButtonData.eSubSundiesType.ELECTRONICS;
            public const int SUNDRIED_SUNDRIES = (int)RoomSwitchButtonData.eSubSundiesType.SUNDIES;
            public const int SUNDRIED_HOBBY = (int)RoomSwitchButtonData.eSubSundiesType.HOBBY;
        }

        /// <summary>
        /// 部屋の飾りのボタン (RoomSwitchButtonData.eSubDecorationType)
        /// </summary>
        public static class eConfigDecoration
        {
            /// <summary>
            /// Integer copies of RoomSwitchButtonData.eSubDecorationType values; DECORATION_RUG
            /// maps to the enum member named RAG.
            /// </summary>
            public const int DECORATION_WALL = (int)RoomSwitchButtonData.eSubDecorationType.WALL;
            public const int DECORATION_RUG = (int)RoomSwitchButtonData.eSubDecorationType.RAG;
            public const int DECORATION_PARTITION = (int)RoomSwitchButtonData.eSubDecorationType.PARTITION;
        }

        /// <summary>
        /// 壁紙のボタン (RoomSwitchButtonData.eSubThemeType)
        /// </summary>
        public static class eConfigTheme
        {
            /// <summary>
            /// Integer copies of RoomSwitchButtonData.eSubThemeType values for the theme sub tabs.
            /// </summary>
            public const int THEME_FLOOR = (int)RoomSwitchButtonData.eSubThemeType.FLOOR;
            public const int THEME_WALL = (int)RoomSwitchButtonData.eSubThemeType.WALL;
            public const int THEME_BACKGROUND = (int)RoomSwitchButtonData.eSubThemeType.BACK_GROUND;
        }
    }
}
