/*
 * Fills and controls one card plate in the gacha selection popup. Init creates a card icon from a
 * prefab as a child and stores the owning list. SetData writes the card's attribute and rarity
 * sprites, stats, leader skill text, album status and texture. The plate shows either its leader
 * skill panel or its parameter panel, never both after a switch, and ChangeDisplayType toggles
 * between them. Several methods deactivate and reactivate a GameObject to refresh it, and
 * ReActivePlate repeats that after the app has lost focus.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
    public class GachaSelectPopupScPlate : MonoBehaviour
    {
        /// <summary>
        /// Exactly two display modes; ChangeDisplayType and SetDisplayType handle each one
        /// explicitly.
        /// </summary>
        public enum eDisplayType
        {
            leaderSkill = 0,    // リーダースキル
            parameter = 1,	// パラメータ,
        };

        private const string USER_ICON = "icon_user_rank_{0:00}_02";
        /// <summary>
        /// The card id fills both placeholders, e.g. id 100001 gives
        /// "Card/100001/card/card_100001_s".
        /// </summary>
        private const string CARD_NAME = "Card/{0}/card/card_{0}_s";
        private const StaticText.TextId STATIC_TEXT_CARD_LEVEL = StaticText.TextId.LiveSelect0023;	// Lv
        private const StaticText.TextId STATIC_TEXT_PARAMETER = StaticText.TextId.LiveSelect0057;	// 合計値
        private const string RARITY_ICON = "icon_rarity_{0:00}";
        private const string ATTRIBUTE_ICON = "icon_type_{0:00}";

        /// <summary>
        /// Reset to 0 by Init and exposed through the index property; OnClickPlate reports the card
        /// icon's cardIndex instead.
        /// </summary>
        int _index;
        eDisplayType _displayType;
        CardIcon _cardIcon;
        /// <summary>
        /// Set when the application loses focus and cleared only by ReActivePlate once it has
        /// refreshed an active plate.
        /// </summary>
        private bool _isSuspended = false;

        /// <summary>
        /// The owning list that receives plate presses; it stays null until Init runs.
        /// </summary>
        GachaSelectPopupScList _scList;

        // ↓各パーツ
        [SerializeField]
        UISprite _typeIcon;
        [SerializeField]
        UISprite _rarityIcon;

        [SerializeField]
        UILabel _hpText;
        [SerializeField]
        UILabel _vocalText;
        [SerializeField]
        UILabel _danceText;
        [SerializeField]
        UILabel _visualText;
        [SerializeField]
        UILabel _userNameText;
        [SerializeField]
        UILabel _totalParameterText;
        [SerializeField]
        UILabel _leaderSkillExplainText;
        [SerializeField]
        UILabel _registeredText;

        [SerializeField]
        UIWidget _leaderSkillInfo;
        [SerializeField]
        UIWidget _parameterInfo;

        [SerializeField]
        StageButton2D _mainPlate;
        [SerializeField]
        GameObject _cardIconObject;

        /// <summary>
        /// Local position given to the spawned card icon; Init applies it after the prefab is
        /// instantiated.
        /// </summary>
        Vector3 CARD_ICON_POSITION = new Vector3(-356.0f, 2.0f, 0.0f);
        /// <summary>
        /// Width limit for the leader skill text; wider text at size 20 is re-laid out at size 18
        /// with tighter spacing.
        /// </summary>
        float CENTER_SKILL_WIDTH_MAX = 565.0f;

        /// <summary>
        /// インデックスセット
        /// </summary>
        public int index
        {
            set
            {
                _index = value;
            }
            get
            {
                return _index;
            }
        }

        /// <summary>
        /// 表示モード
        /// </summary>
        public eDisplayType displayType
        {
            set
            {
                _displayType = value;
            }
            get
            {
                return _displayType;
            }
        }

        #region Initialize

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init(GachaSelectPopupScList list)
        {
            // 要素のインデックス
            _index = 0;

            // カードアイコン生成
            GameObject obj = NGUITools.AddChild(this.gameObject, _cardIconObject);
            // The prefab must carry a CardIcon component; every later call on _cardIcon depends on
            // it.
            _cardIcon = obj.GetComponent<CardIcon>();
            obj.transform.localPosition = CARD_ICON_POSITION; // こちらで設定する
            // The icon starts with all its parts hidden, a fixed serialId of 1, touch sound on, no
            // auto blink and no star rank icon.
            _cardIcon.SetActiveAll(false);
            _cardIcon.serialId = 1;
            _cardIcon.touchSeFlag = true;
            _cardIcon.isAutoBlink = false;
            _cardIcon.HideStarRankIcon();

            // 常に1.0に(一時配置座標対応として親と同じに)
            this.gameObject.transform.localScale = Vector3.one;
            // OnClickPlate forwards presses to this list, so Init must run before the plate can be
            // clicked.
            _scList = list;

            // NGUI color markup: the hex tag tints the text and [-] ends the tint. SetData later
            // only shows or hides this label.
            _registeredText.text = "[D33D98]アルバム登録済[-]";
        }

        /// <summary>
        /// コールバックデリゲートを登録
        /// </summary>
        public void SetCallBackFunc(EventDelegate callBackDelegate)
        {
            // Appends to the button's onClick list, so each call adds another delegate rather than
            // replacing one.
            _mainPlate.onClick.Add(callBackDelegate);
        }

        #endregion

        #region Button

        /// <summary>
        /// 押した
        /// </summary>
        public void OnClickPlate()
        {
            // Reports the cardIndex that SetData gave the card icon, not this plate's _index.
            _scList.PushPlate(_cardIcon.cardIndex);
        }

        /// <summary>
        /// ビューモードを切り替える
        /// </summary>
        public void ChangeDisplayType()
        {
            // Flips between the two modes and updates the panels to match; any other value leaves
            // everything unchanged.
            if (_displayType == eDisplayType.leaderSkill)
            {
                _displayType = eDisplayType.parameter;

                // パラメータ表示にする
                ChangeDisplayParameter();
            }
            else if (_displayType == eDisplayType.parameter)
            {
                _displayType = eDisplayType.leaderSkill;

                // リーダースキルにする
                ChangeDisplayLeaderSkill();
            }
        }

        /// <summary>
        /// リーダースキル表示のアルファ割合指定
        /// </summary>
        public void FadeLeaderSkillDisplay(float alpha)
        {
            // アルファ透過
            Color col = _leaderSkillInfo.color;
            // Only alpha changes; the RGB of the panel's color is kept.
            col.a = alpha;
            _leaderSkillInfo.color = col;

            // レイヤ補正
            _leaderSkillInfo.gameObject.SetActive(false);
            // Cycling the GameObject runs its disable and enable handlers so the widget is
            // refreshed. It also leaves the panel active even if it was hidden, so fading the
            // hidden panel makes it visible.
            _leaderSkillInfo.gameObject.SetActive(true);
        }

        /// <summary>
        /// パラメータ表示のアルファ割合指定
        /// </summary>
        public void FadeParameterDisplay(float alpha)
        {
            // アルファ透過
            Color col = _parameterInfo.color;
            col.a = alpha;
            _parameterInfo.color = col;

            // レイヤ補正
            _parameterInfo.gameObject.SetActive(false);
            // Same refresh as the leader skill fade, and it likewise leaves the parameter panel
            // active.
            _parameterInfo.gameObject.SetActive(true);
        }
        #endregion

        #region Set

        /// <summary>
        /// 有効化、無効化
        /// </summary>
        public void SetPushEnable(bool enabled)
        {
            // Disables the button component, its BoxCollider so touches stop hitting the plate,
            // and the card icon's own pushes. GetComponent expects a BoxCollider on the plate.
            _mainPlate.enabled = enabled;
            _mainPlate.GetComponent<BoxCollider>().enabled = enabled;
            _cardIcon.SetPushEnable(enabled);
        }

        /// <summary>
        /// 現在の表示タイプ
        /// </summary>
        public void SetDisplayType(eDisplayType displayType)
        {
            // Unlike ChangeDisplayType, this applies the requested mode even if it is already
            // current, which resets that panel's alpha to 1.
            _displayType = displayType;
            if (displayType == eDisplayType.leaderSkill)
            {
                ChangeDisplayLeaderSkill();
            }
            else if (displayType == eDisplayType.parameter)
            {
                ChangeDisplayParameter();
            }
        }

        #region CardIcon

        /// <summary>
        /// カードアイコンボタンが押されたとき
        /// </summary>
        public void SetCardIconCallbackOnClick(System.Action<int> callback)
        {
            // Adapts the icon's two-argument callback and drops serialId. Assigning replaces any
            // earlier callback rather than adding to it.
            _cardIcon.CallbackOnClick = (int index, int serialId) => {
                callback(index);
            };
        }

        /// <summary>
        /// カードアイコンが長押しされたとき
        /// </summary>
        public void SetCardIconCallbackOnPress(System.Action<int> callback)
        {
            // Same adapter as the click callback, but for a long press.
            _cardIcon.CallbackOnPress = (int index, int serialId) => {
                callback(index);
            };
        }
        #endregion

        /// <summary>
        /// データをセットする
        /// </summary>
        public void SetData(int index, MasterCardData.CardData cardData)
        {
            // The {0:00} format pads a number to two digits, e.g. 3 becomes "icon_type_03".
            _typeIcon.spriteName = string.Format(ATTRIBUTE_ICON, cardData.attribute);
            _rarityIcon.spriteName = string.Format(RARITY_ICON, cardData.rarity);
            // Each stat shown is max plus bonus, cast to int first, e.g. hpMax 30 and bonusHp 2
            // show "32".
            _hpText.text = ((int)cardData.hpMax + (int)cardData.bonusHp).ToString();
            _vocalText.text = ((int)cardData.vocalMax + (int)cardData.bonusVocal).ToString();
            _danceText.text = ((int)cardData.danceMax + (int)cardData.bonusDance).ToString();
            _visualText.text = ((int)cardData.visualMax + (int)cardData.bonusVisual).ToString();
            // The total covers vocal, visual and dance with their bonuses but leaves out HP, e.g.
            // (5000+200)+(4000+100)+(3000+0) = 12300.
            _totalParameterText.text = ((int)cardData.vocalMax + (int)cardData.visualMax + (int)cardData.danceMax + (int)cardData.bonusVocal + (int)cardData.bonusVisual + (int)cardData.bonusDance).ToString();
            _userNameText.text = cardData.name;

            // リーダースキル説明文章
            MasterLeaderSkillData leaderSkill = SingletonMonoBehaviour<MasterDataManager>.instance.masterLeaderSkillData;
            // When the leader skill id is missing, the text, font and spacing stay as an earlier
            // SetData call left them.
            if (leaderSkill.dictionary.ContainsKey(cardData.leaderSkillId))
            {
                MasterLeaderSkillData.LeaderSkillData leaderSkillData = leaderSkill.dictionary[cardData.leaderSkillId];
                // A null entry in the dictionary gives an empty string.
                _leaderSkillExplainText.text = leaderSkillData != null ? (string)leaderSkillData.explain : string.Empty;
                // The text is always formatted at size 20 with normal spacing first, so each call
                // starts over before the overflow check.
                NGUISurpport.SetTextFormat(_leaderSkillExplainText, TextDefine.eFontSize.Size_20, TextDefine.eFontColor.Black, TextDefine.eTextType.Normal);
                _leaderSkillExplainText.spacingX = 0;

                // オーバーフロー
                if (_leaderSkillExplainText.localSize.x > CENTER_SKILL_WIDTH_MAX)
                {
                    // This is the only fallback: size 18 with spacing -1, applied once and not
                    // measured again.
                    NGUISurpport.SetTextFormat(_leaderSkillExplainText, TextDefine.eFontSize.Size_18, TextDefine.eFontColor.Black, TextDefine.eTextType.Normal);
                    _leaderSkillExplainText.spacingX = -1;
                }
            }

            // アルバム登録
            WorkAlbumData album = SingletonMonoBehaviour<WorkDataManager>.instance.albumData;
            // The "registered" label shows only when this card id is a key in the player's album
            // data.
            if (album.dictionary.ContainsKey(cardData.id))
            {
                _registeredText.gameObject.SetActive(true);
            }
            else
            {
                _registeredText.gameObject.SetActive(false);
            }

            // 画像
            Texture2D cardTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(string.Format(CARD_NAME, cardData.id), true, false);
            // The texture loads synchronously from the CARD_NAME path built from the card id.
            _cardIcon.SetTexture(cardTexture);

            // カードインデックスセット
            _cardIcon.cardIndex = index;

            // レイヤ補正
            gameObject.SetActive(false);
            // The whole plate is cycled off and on so the new sprites, text and texture are
            // refreshed together.
            gameObject.SetActive(true);
        }
        #endregion

        /// <summary>
        /// パラメータ一覧の表示にする
        /// </summary>
        void ChangeDisplayParameter()
        {
            // アルファ透過
            Color col = _parameterInfo.color;
            col.a = 1.0f;
            _parameterInfo.color = col;

            // Alpha goes back to 1 first, so a panel left half faded shows in full. Only the
            // parameter panel stays active.
            _leaderSkillInfo.gameObject.SetActive(false);
            _parameterInfo.gameObject.SetActive(true);
        }

        /// <summary>
        /// リーダスキル表示にする
        /// </summary>
        void ChangeDisplayLeaderSkill()
        {
            // アルファ透過
            Color col = _leaderSkillInfo.color;
            col.a = 1.0f;
            _leaderSkillInfo.color = col;

            // Mirror of ChangeDisplayParameter: the leader skill panel is fully opaque and the
            // only one active.
            _leaderSkillInfo.gameObject.SetActive(true);
            _parameterInfo.gameObject.SetActive(false);
        }

        //--------------------------------------------------------------
        #region アプリケーションフォーカス対応

        /// <summary>
        /// ポーズ状態が変化した
        /// </summary>
        void OnApplicationFocus(bool focusStatus)
        {
            // Only losing focus is recorded; regaining focus does nothing here, and the refresh
            // waits for ReActivePlate.
            if (!focusStatus)
            {
                _isSuspended = true;

                return;
            }
        }

        /// <summary>
        /// プレートを再度点灯させる
        /// </summary>
        public void ReActivePlate()
        {
            // サスペンド解除
            if (_isSuspended)
            {
                // 有効、無効を試みる
                if (gameObject.activeSelf)
                {
                    // A plate that is inactive when this runs keeps the flag set until a later
                    // call finds it active.
                    gameObject.SetActive(false);
                    gameObject.SetActive(true);

                    _isSuspended = false;
                }
            }
        }

        #endregion
        //--------------------------------------------------------------

    }


}
