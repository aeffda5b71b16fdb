/*
 * Builds the medley difficulty selection content with three tabs, switched by a generated switch
 * button: a groove difficulty choice with a stamina preview, a rehearsal view with a ticket
 * preview, and MV playback. Init finds the open medley event's master data, which the stamina and
 * rehearsal previews depend on, and shows the difficulty tab. Each tab handler swaps the visible
 * objects and moves the attention icon and text. If a popup was assigned through the popup
 * property, the handler also sets that popup's button layout and whether its second button is
 * enabled. Callers read state and isEnablePlay, and SetDifficulty writes the chosen difficulty
 * into TempData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
    /// <summary>
    /// メドレーイベント難易度選択ポップアップ
    /// </summary>
    public class MedleyDifficultySelectPopup : MonoBehaviour
    {
        #region CONST
        /// <summary>
        /// Indexes into the EventMedley category of the master strings.
        /// </summary>
        private const int INDEX_STR_POPUP_TITLE = 68;       // ポップアップタイトル文言
        private const int INDEX_STR_RADIO_BUTTON_TITLE = 10;// ラジオボタンタイトル文言
        private const int INDEX_STR_AFTER_STAMINA = 12;     // 消費後のスタミナ文言
        private const int INDEX_STR_ATTENTION = 11;         // 注意文言
        private const int INDEX_STR_SELECT_DIFFICULTY = 9;  // 「難易度を選択」
        private const int INDEX_STR_GROOVE = 69;            // 「グルーヴ」

        private const int INDEX_STR_PLAY_MV = 70;           // 「MV再生」
        private const int INDEX_STR_ATTENTION_MV = 71;      // 「MVに使用できるPtは、楽曲にまつわるメモリアルカードの組み合わせで決まる」

        private const int INDEX_STR_TAB_REHEARSAL = 74;     // 「リハーサル」
        private const int INDEX_STR_AFTER_TICKET = 75;      // 消費後のチケット文言
        private const int INDEX_STR_ATTENTION_REHEARSAL_1 = 76;// リハーサル注意文言1
        private const int INDEX_STR_ATTENTION_REHEARSAL_2 = 77;// リハーサル注意文言2

        /// <summary>
        /// Local position given to the generated switch button inside this object.
        /// </summary>
        private const float SWITCH_BUTTON_POS_X = 195.0f;   // SwitchButtonの配置X
        private const float SWITCH_BUTTON_POS_Y = 207.0f;   // SwitchButtonの配置Y

        /// <summary>
        /// The attention icon and text move between these two layouts when switching between the
        /// difficulty and MV tabs. The rehearsal tab hides the whole content instead, so it leaves
        /// them where they are.
        /// </summary>
        private const float DIFFICULTY_ATTENTION_ICON_POS_X = -128.0f;
        private const float DIFFICULTY_ATTENTION_ICON_POS_Y = 0.0f;
        private const float DIFFICULTY_ATTENTION_TEXT_POS_X = 220.0f;
        private const float DIFFICULTY_ATTENTION_TEXT_POS_Y = 8.0f;

        private const float MV_ATTENTION_ICON_POS_X = -200.0f;
        private const float MV_ATTENTION_ICON_POS_Y = 28.0f;
        private const float MV_ATTENTION_TEXT_POS_X = 270.0f;
        private const float MV_ATTENTION_TEXT_POS_Y = 8.0f;

        /// <summary>
        /// D4 pads the id to four digits, so id 12 gives Jacket/0012/jacket_0012_m.
        /// </summary>
        private const string JACKET_M_ASSET_PATH = "Jacket/{0:D4}/jacket_{0:D4}_m";
        private const string ICON_SPRITE_NAME = "icon_type_{0:D2}";
        #endregion

        #region VARIABLE
        [SerializeField]
        private UILabel _popupTitleText = null;             // ポップアップタイトル

        [SerializeField]
        private GameObject _switchButtonPrefab = null;      
        private SwitchButton _switchButton = null;          // スイッチボタン
        
        [SerializeField]
        private UILabel _radioButtonTitleText = null;       // ラジオボタンタイトル

        [SerializeField]
        private UILabel _beforeStaminaText = null;          // 消費前のスタミナ

        [SerializeField]
        private UILabel _afterStaminaText = null;           // 消費後のスタミナ

        [SerializeField]
        private RadioButton _radioButton = null;            // ラジオボタン

        [SerializeField]
        private UILabel _attentionText = null;              // 注意（備考）

        [SerializeField]
        private GameObject _attentionIcon = null;           // 注意（備考）アイコン

        [SerializeField]
        private UITexture _mvJacket = null;                 // ジャケット

        [SerializeField]
        private UISprite _mvAttributeIcon = null;           // 属性アイコン

        [SerializeField]
        private UILabel _mvTitle = null;                    // 楽曲名

        [SerializeField]
        private GameObject _staminaRoot = null;             // スタミナSwitch
        [SerializeField]
        private GameObject _mvRoot = null;                  // MV再生Switch
        
        [SerializeField]
        private GameObject _contentObject = null;           // 難易度選択OBJ
        
        /// <summary>
        /// Radio button index starting at 0. It is offset by one when mapped through
        /// LiveDefine.INT_TO_LIVE_DEFFICULTY.
        /// </summary>
        private int _selectIndex = 0;                       // 選択中の難易度

        /// <summary>
        /// Master data of the open medley event, found in Init. While it is null, the stamina and
        /// rehearsal previews are skipped.
        /// </summary>
        private MasterMedleyData.MedleyData _medlayData = null;

        /// <summary>
        /// Set by OnPushRadioButton, and true only when current stamina covers the selected
        /// difficulty's cost. The difficulty tab does not disable the popup button based on it, so
        /// callers must check isEnablePlay.
        /// </summary>
        private bool _isEnablePlay = false;                 // プレイ可能

        // リハーサル用
        [SerializeField]
        private GameObject _rehearsalObject = null;         // リハーサルOBJ
        [SerializeField]
        private UISprite _rehearsalAttributeIcon = null;    // リハーサル属性アイコン
        [SerializeField]
        private UILabel _rehearsalMusicNameText = null;     // リハーサル楽曲名テキスト
        [SerializeField]
        private UITexture _rehearsalJacket = null;          // リハーサルジャケット

        [SerializeField]
        private UILabel _beforeTicketText = null;           // 消費前のチケット数
        [SerializeField]
        private UILabel _afterTicketText = null;            // 消費後のチケット数
        [SerializeField]
        private UILabel _rehearsalAttention1Text = null;
        [SerializeField]
        private UILabel _rehearsalAttention2Text = null;
        #endregion

        #region PROPERTY

        /// <summary>
        /// 難易度変更プレイ可能判定
        /// </summary>
        public bool isEnablePlay { get { return _isEnablePlay; } }

        /// <summary>
        /// Which tab is shown; each tab handler sets it as its last step.
        /// </summary>
        public enum State
        {
            STATE_DIFFICULTY = 0,
            STATE_MV = 1,
            STATE_REHEARSAL = 2,
        }

        private State _state = State.STATE_DIFFICULTY;
        /// <summary>
        /// The public setter changes only the value, not the visible tab.
        /// </summary>
        public State state { get { return _state; } set { _state = value; } }

        private Popup _popup = null;
        /// <summary>
        /// Write-only. While it is null, tab switches change the content but leave the popup's
        /// buttons alone, so it must be assigned before the tab handlers run for their button setup
        /// to apply.
        /// </summary>
        public Popup popup { set { _popup = value; } }
        #endregion

        #region PUBLIC_METHOD

        /// <summary>
        /// 難易度変更画面の初期化
        /// </summary>
        public void Init()
        {
            MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
            _popupTitleText.text = masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_POPUP_TITLE);
            _radioButtonTitleText.text = masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_SELECT_DIFFICULTY);
            _attentionText.text = masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_ATTENTION);

            // スイッチボタンの作成
            CreateSwitchButton();

            _contentObject.SetActive(true);
            _rehearsalObject.SetActive(false);

            // Scans the open events for medley ones that have master data. The loop does not stop
            // at a match, so when several match, the last one in the list is kept. When none
            // match, _medlayData keeps whatever value it already had.
            System.Collections.Generic.List<WorkEventData.OpenEventInfo> eventList = SingletonMonoBehaviour<WorkDataManager>.instance.eventData.GetOpenEventList();
            if (eventList != null)
            {
                MasterMedleyData masterMedleyData = SingletonMonoBehaviour<MasterDataManager>.instance.masterMedleyData;
                for (int i = 0; i < eventList.Count; ++i)
                {
                    if (eventList[i].eventType != (int)MasterDefine.eEventType.MEDLEY)
                    {
                        continue;
                    }
                    if (masterMedleyData.Get((int)eventList[i].eventId) == null)
                    {
                        continue;
                    }
                    _medlayData = masterMedleyData.Get((int)eventList[i].eventId);
                }
            }
            
            // The selection resets to the first difficulty. OnPushRadioButton is called directly
            // so the stamina labels are filled without waiting for a click, and it must follow the
            // medley lookup above. OnClickDifficultyButton then applies the difficulty tab layout.
            _isEnablePlay = false;
            _selectIndex = 0;
            _radioButton.Init(_selectIndex);
            _radioButton.SetCallback(OnPushRadioButton);
            OnPushRadioButton(_selectIndex);
            OnClickDifficultyButton();
        }

        /// <summary>
        /// リハーサル部分初期化
        /// </summary>
        public void InitRehearsal()
        {
            // Depends on Init having found the medley data; without it the rehearsal labels are
            // left unset.
            if (_medlayData == null)
            {
                return;
            }
            
            MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
            MasterString masterString = masterDataManager.masterString;

            _rehearsalAttention1Text.text = masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_ATTENTION_REHEARSAL_1);
            _rehearsalAttention2Text.text = masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_ATTENTION_REHEARSAL_2);

            // Shows the count after using one ticket, floored at zero: 3 tickets show 2
            // afterwards, and 0 tickets show 0.
            int ticket = (int)WorkDataUtil.GetRehearsalTicketCount();
            int afterTicket = ticket > 0 ? ticket - 1 : 0;
            _beforeTicketText.text = ticket.ToString();
            _afterTicketText.text = string.Format(masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_AFTER_TICKET), afterTicket);
        }

        /// <summary>
        /// スイッチボタンの作成
        /// </summary>
        private void CreateSwitchButton()
        {
            GameObject gameObject = GameObject.Instantiate(_switchButtonPrefab);
            gameObject.transform.SetParent(base.gameObject.transform);
            gameObject.transform.localScale = Vector3.one;

            // Only x and y are overwritten, so the prefab's z is kept.
            Vector3 localPosition = gameObject.transform.localPosition;
            localPosition.x = SWITCH_BUTTON_POS_X;
            localPosition.y = SWITCH_BUTTON_POS_Y;
            gameObject.transform.localPosition = localPosition;

            MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;

            _switchButton = gameObject.GetComponent<SwitchButton>();
            // Tab 0 is groove difficulty, 1 is rehearsal and 2 is MV; the callbacks below use the
            // same indices.
            _switchButton.SetText(0, masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_GROOVE));
            _switchButton.SetText(1, masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_TAB_REHEARSAL));
            _switchButton.SetText(2, masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_PLAY_MV));

            _switchButton.SetCallbackFunc(0, new EventDelegate(OnClickDifficultyButton));
            _switchButton.SetCallbackFunc(1, new EventDelegate(OnClickRehearsalButton));
            _switchButton.SetCallbackFunc(2, new EventDelegate(OnClickMvButton));
        }

        /// <summary>
        /// 難易度ボタンが押された時
        /// </summary>
        private void OnClickDifficultyButton()
        {
            _contentObject.SetActive(true);
            _rehearsalObject.SetActive(false);

            MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
            // The texts are rewritten because the MV tab replaces them with its own.
            _radioButtonTitleText.text = masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_SELECT_DIFFICULTY);
            _attentionText.text = masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_ATTENTION);

            _radioButton.gameObject.SetActive(true);

            _staminaRoot.gameObject.SetActive(true);
            _mvRoot.gameObject.SetActive(false);
            
            // Restores the difficulty layout for the attention icon and text, which the MV tab
            // moves.
            Vector3 pos = _attentionIcon.transform.localPosition;
            pos.x = DIFFICULTY_ATTENTION_ICON_POS_X;
            pos.y = DIFFICULTY_ATTENTION_ICON_POS_Y;
            _attentionIcon.transform.localPosition = pos;

            pos = _attentionText.transform.localPosition;
            pos.x = DIFFICULTY_ATTENTION_TEXT_POS_X;
            pos.y = DIFFICULTY_ATTENTION_TEXT_POS_Y;
            _attentionText.transform.localPosition = pos;

            // The second button is re-enabled because the rehearsal and MV tabs may have disabled
            // it; stamina sufficiency is not checked here.
            if (_popup != null)
            {
                _popup.SetEnabledButton(Popup.eButtonIndex.SECOND, true);
                _popup.buttonType = Popup.eButtonType.CONFIRM_CANCEL;
                _popup.SetButton();
            }

            _state = State.STATE_DIFFICULTY;
        }

        /// <summary>
        /// リハーサルボタンが押された時
        /// </summary>
        private void OnClickRehearsalButton()
        {
            // Hides the whole difficulty content, so the attention layout is left untouched.
            _contentObject.SetActive(false);
            _rehearsalObject.SetActive(true);

            if (_popup != null)
            {
                _popup.buttonType = Popup.eButtonType.DIFFICULTYSELECT_CANCEL;
                _popup.SetButton();
                // The second button is enabled only when at least one rehearsal ticket is held.
                _popup.SetEnabledButton(Popup.eButtonIndex.SECOND, WorkDataUtil.GetRehearsalTicketCount() > 0);
            }

            _state = State.STATE_REHEARSAL;
        }

        /// <summary>
        /// MVボタンが押された時
        /// </summary>
        private void OnClickMvButton()
        {
            _contentObject.SetActive(true);
            _rehearsalObject.SetActive(false);

            MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
            _radioButtonTitleText.text = masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_PLAY_MV);
            _attentionText.text = masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_ATTENTION_MV);

            // The radio buttons and stamina preview are hidden, and the MV root takes their place.
            _radioButton.gameObject.SetActive(false);

            _staminaRoot.gameObject.SetActive(false);
            _mvRoot.gameObject.SetActive(true);

            Vector3 pos = _attentionIcon.transform.localPosition;
            pos.x = MV_ATTENTION_ICON_POS_X;
            pos.y = MV_ATTENTION_ICON_POS_Y;
            _attentionIcon.transform.localPosition = pos;

            pos = _attentionText.transform.localPosition;
            pos.x = MV_ATTENTION_TEXT_POS_X;
            pos.y = MV_ATTENTION_TEXT_POS_Y;
            _attentionText.transform.localPosition = pos;

            if (_popup != null)
            {
                // The second button follows the user's mvEnable flag, read from work data each
                // time this tab opens.
                WorkMedleyUserData.MedleyUserData medley = SingletonMonoBehaviour<WorkDataManager>.instance.medleyUserData.medleyUserData;
                _popup.buttonType = Popup.eButtonType.DECIDE_CANCEL;
                _popup.SetButton();
                _popup.SetEnabledButton(Popup.eButtonIndex.SECOND, (bool)medley.mvEnable);
            }

            _state = State.STATE_MV;
        }

        /// <summary>
        /// 選択時の処理
        /// </summary>
        /// <param name="index"></param>
        private void OnPushRadioButton(int index)
        {
            // The index is stored even when the medley data is missing, so SetDifficulty still
            // uses the latest choice.
            _selectIndex = index;

            // メドレー情報が取得できていなかったら処理を行わない
            if (_medlayData == null)
            {
                return;
            }

            MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
            WorkUserData.UserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
            int before = userData.GetStamina();
            // Worked case: with 20 stamina and a cost of 25, after is -5, which is shown as 0 and
            // marks play as not possible. With 30 stamina the labels read 30 and an after value of
            // 5.
            int need = (int)_medlayData.GetStamina(LiveDefine.INT_TO_LIVE_DEFFICULTY[_selectIndex + 1]);
            int after = before - need;

            _isEnablePlay = true;
            if (after < 0)
            {
                _isEnablePlay = false;
                after = 0;
            }

            _beforeStaminaText.text = before.ToString();
            // The format text receives the remaining stamina as argument 0 and the cost as
            // argument 1.
            _afterStaminaText.text = string.Format(masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_AFTER_STAMINA), after, need);
        }

        /// <summary>
        /// 難易度選択の表示を初期状態に戻す
        /// </summary>
        public void ResetDifficulty()
        {
            // Recomputes the stamina preview for the kept selection, reading the current stamina
            // again. It then returns to the difficulty tab and sets the switch button's active
            // index to match.
            OnPushRadioButton(_selectIndex);
            OnClickDifficultyButton();
            _switchButton.activeIndex = 0;
        }

        /// <summary>
        /// 選択中の難易度を設定する
        /// </summary>
        public void SetDifficulty()
        {
            // Uses the same +1 offset as the stamina lookup, so radio index 0 stores table entry
            // 1.
            SingletonMonoBehaviour<TempData>.instance.liveTemp._selectDifficulty = LiveDefine.INT_TO_LIVE_DEFFICULTY[_selectIndex + 1];
        }

        /// <summary>
        /// ジャケットをセット
        /// </summary>
        /// <param name="jacketId"></param>
        public void SetJacket(int jacketId)
        {
            string assetPath = string.Format(JACKET_M_ASSET_PATH, jacketId);
            // One texture loaded through ResourcesManager is shared by the MV and rehearsal
            // jackets.
            Texture2D sprite = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(assetPath, true);
            _mvJacket.mainTexture = sprite;
            _rehearsalJacket.mainTexture = sprite;
        }

        /// <summary>
        /// 楽曲名をセット
        /// </summary>
        /// <param name="musicName"></param>
        public void SetTitle(string musicName)
        {
            // 改行が入ってるかどうか
            bool isNewLine = musicName.IndexOf("\\n") >= 0 ? true : false;
            // The check above looks for the two-character text backslash-n in the raw name, not a
            // real line break. Names containing it get the smaller Size_18 font on both labels;
            // all others get Size_24.
            string replaceText = StageUtil.ReplaceNewLine(musicName);

            _mvTitle.text = replaceText;
            _rehearsalMusicNameText.text = replaceText;

            // 改行されている場合は、1文字縦の幅を大きくしておく
            if (isNewLine)
            {
                _mvTitle.fontSize = TextDefine.GetFontData(TextDefine.eFontSize.Size_18);
                _rehearsalMusicNameText.fontSize = TextDefine.GetFontData(TextDefine.eFontSize.Size_18);
            }
            else
            {
                _mvTitle.fontSize = TextDefine.GetFontData(TextDefine.eFontSize.Size_24);
                _rehearsalMusicNameText.fontSize = TextDefine.GetFontData(TextDefine.eFontSize.Size_24);
            }
        }

        /// <summary>
        /// 属性アイコンをセットする
        /// </summary>
        /// <param name="musicType"></param>
        public void SetAttributeIcon(CodeStage.AntiCheat.ObscuredTypes.ObscuredInt musicType)
        {
            // The same sprite name is applied to both the MV and the rehearsal attribute icons.
            NGUISurpport.ChangeSprite(_mvAttributeIcon, string.Format(ICON_SPRITE_NAME, musicType), true);
            NGUISurpport.ChangeSprite(_rehearsalAttributeIcon, string.Format(ICON_SPRITE_NAME, musicType), true);
        }
        #endregion
    }
}
