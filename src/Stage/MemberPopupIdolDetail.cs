//----------------------------------------------------------------------
// @アイドル詳細画面(王冠除く)
// MemberPopupIdolDetail.cs
//----------------------------------------------------------------------
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage {
	/// <summary>
	/// Fills one card-detail popup from either an owned or friend card (SetCardData) or a
	/// master-data card (SetMasterCardData), and switches between a status panel and a profile
	/// panel. CreateDetailFrame must run first, because it instantiates the card icon and heart
	/// icon and caches the components every later call writes to. The tab methods assume
	/// _switchButtons has the status button at index 0 and the profile button at index 1, since
	/// both setters highlight index 0 and dim index 1.
	/// </summary>
	public class MemberPopupIdolDetail : MonoBehaviour {
        /// <summary>
        /// Values match SWITCH_STATUS (0) and SWITCH_PROFILE (1), so a cast value can be passed to
        /// SetTab.
        /// </summary>
        public enum eDetailStatus {
            Status = 0,
            Profile = 1
        }


        private const string LOVE_STRING = "icon_sinaido_{0:00}";	//好感度絵文字
        /// <summary>
        /// Value 0 serves two roles: it is the status value of _status and the status button's
        /// index in _switchButtons. SetSwitchTypeImageOn/Off compare an index against it to pick
        /// the tab sprite.
        /// </summary>
        private const int SWITCH_STATUS = 0;	//現在 select で指定している type-1 ステータス
        private const int SWITCH_PROFILE = 1;	//現在 select で指定している type-2 プロフィール
        private const float PETIT_POSITION_Y = -47f;	//プチ画像の表示Y座標
        private const float MODIFIED_POSITION_X = -2.69f;	//文字数が多くて下の画像から文字がはみ出た場合のplaceholderのposition.ｘ値
        private const float MODIFIED_SCALE_X = 0.9f;	//文字数が多くて下の画像から文字がはみ出た場合のplaceholderのscale.ｘ値

	    public delegate void CallbackProtectFunc(int serialId, bool flag);
	    /// <summary>
	    /// Invoked from CallbackSuccess after a protect request, with the card's serial id and its
	    /// protect state re-read from work data. When it is null, the button sprites still update
	    /// but no caller is notified.
	    /// </summary>
	    public CallbackProtectFunc CallbackProtect;

        private const int TUTORIAL_STEP_COUNT = 1;

        //メンバスキル
        [SerializeField]private UILabel[] _potentialText = new UILabel[(int)GameDefine.eMasterCardPotentialUpType.Num];

        private const float TUTORIAL_MONEY_DROP = 1f;	//チュートリアル時、各画面に表示するドロップ上昇量
        private const string LEVEL1_STRING = "1";
        private const float MAX_GAUGE_RATE = 1f;
        private const string STAR_RANK_ICON_PATH = "icon_star_rank_{0:00}";
        private const string ON_BUTTON_NORMAL = "button_white_15";
        private const string ON_BUTTON_PRESSED = "button_white_15_black";
        private const string OFF_BUTTON_NORMAL = "button_white_16";
        private const string OFF_BUTTON_PRESSED = "button_white_16_black";
        private const string KANA_TEXT = "text_profile_{0:00}_001";
        private const string HEIGHT_TEXT = "text_profile_{0:00}_002";
        private const string AGE_TEXT = "text_profile_{0:00}_003";
        private const string WEIGHT_TEXT = "text_profile_{0:00}_004";
        private const string BIRTH_TEXT = "text_profile_{0:00}_006";
        private const string BLOOD_TEXT = "text_profile_{0:00}_008";
        private const string DOMINANT_TEXT = "text_profile_{0:00}_009";
        private const string SIZE_TEXT = "text_profile_{0:00}_005";
        private const string STAR_TEXT = "text_profile_{0:00}_007";
        private const string FROM_TEXT = "text_profile_{0:00}_010";
        private const string HOBBY_TEXT = "text_profile_{0:00}_011";
        private const string CV_TEXT = "text_profile_{0:00}_012";
        private const string SOLO_TEXT = "text_profile_{0:00}_013";
        private const string CUTE_FRAME = "plate_06_s";
        private const string COOL_FRAME = "plate_07_s";
        private const string PASSION_FRAME = "plate_08_s";
        private const string RARITY_ICON = "icon_rarity_{0:00}";
        private const string ATTRIBUTE_ICON = "icon_type_{0:00}";
        private const int CHARA_COMMENT_LINE_MAX_CHAR = 18;	//つぶやきの1行の最大文字数
        private const float LOW_SMALL_POS_X = -1f;
        private const float LOW_SMALL_POS_Y = -0.5f;

        [SerializeField]private GameObject _cardIcon;

        [SerializeField]private UITexture _characterTexture;					//キャラ画像
        [SerializeField]private GameObject _petitStageObject;				//プチステージときの背景
        [SerializeField]private UISprite _attributeIcon;						//属性アイコン
        [SerializeField]private UISprite _rarityIcon;						//【RARE】
        [SerializeField]private UISprite _starIcon;							//【★】
        [SerializeField]private UILabel _starRankLabel;						//偏差値ランク
        [SerializeField]private UISprite _soloIcon;							//【Solo Live Music】
        [SerializeField]private UILabel _charaNameLabel;						//キャラ名
        [SerializeField]private UILabel _commentLabel;						//キャラのつぶやき
        [SerializeField]private UISprite _gauge;								//経験値ゲージ
        [SerializeField]private UILabel _levelLabel;							//レベル数（100/100）

        [SerializeField]private UILabel _hpLabel;							//最大HP
        [SerializeField]private UILabel _vocalLabel;							//ボーカル
        [SerializeField]private UILabel _danceLabel;							//ダンス
        [SerializeField]private UILabel _visualLabel;						//ビジュアル
        [SerializeField]private UILabel _dearnessLabel;						//絆
        [SerializeField]private UILabel _starRankStatusLabel;				//偏差値ランク
        [SerializeField]private UILabel _moneyDropLabel;						//坪
        [SerializeField]private UILabel _rareDropLabel;						//レアドロップ上昇
        [SerializeField]private UILabel _centerSkillLabel;					//センタースキル
        [SerializeField]private UILabel _centerSkillEffectLabel;				//センタースキル効果
		[SerializeField]private UILabel _skillLabel;							//スキル
		[SerializeField]private UILabel _skillLevelLabel;					//スキルレベル
		[SerializeField]private UILabel _skillEffectLabel;					//スキル効果



		//ここからプロフィールの枠に表示されるデータ
        [SerializeField]private UILabel _kanaLabel;							//なまえのかな
        [SerializeField]private UILabel _heightLabel;						//身長
        [SerializeField]private UILabel _ageLabel;							//年齢
        [SerializeField]private UILabel _weightLabel;						//体重
        [SerializeField]private UILabel _birthLabel;							//誕生日
        [SerializeField]private UILabel _bloodLabel;							//血液型
        [SerializeField]private UILabel _dominantLabel;						//利き
        [SerializeField]private UILabel _sizeLabel;							//3サイズ
        [SerializeField]private UILabel _starLabel;							//星座
        [SerializeField]private UILabel _fromLabel;							//出身地
        [SerializeField]private UILabel _hobbyLabel;							//趣味


        [SerializeField]private UILabel _cvLabel;							//CV
        [SerializeField]private UILabel _soloLabel;							//Solo Live Music

        [SerializeField]private UISprite _kanaFrame;
        [SerializeField]private UISprite _heightFrame;
        [SerializeField]private UISprite _agetFrame;
        [SerializeField]private UISprite _weightFrame;
        [SerializeField]private UISprite _birthFrame;
        [SerializeField]private UISprite _bloodFrame;
        [SerializeField]private UISprite _dominatFrame;
        [SerializeField]private UISprite _sizeFrame;
        [SerializeField]private UISprite _starFrame;
        [SerializeField]private UISprite _fromFrame;
        [SerializeField]private UISprite _hobbyFrame;
        [SerializeField]private UISprite _cvFrame;
        [SerializeField]private UISprite _soloFrame;

        [SerializeField]private UISprite _kanaText;
        [SerializeField]private UISprite _heightText;
        [SerializeField]private UISprite _ageText;
        [SerializeField]private UISprite _weightText;
        [SerializeField]private UISprite _birthText;
        [SerializeField]private UISprite _bloodText;
        [SerializeField]private UISprite _dominatText;
        [SerializeField]private UISprite _sizeText;
        [SerializeField]private UISprite _starText;
        [SerializeField]private UISprite _fromText;
        [SerializeField]private UISprite _hobbyText;
        [SerializeField]private UISprite _cvText;
        [SerializeField]private UISprite _soloText;




        [SerializeField]private GameObject _statusPanel;						//ステータスパネル
        [SerializeField]private UIScrollView _statusScrollView;				//ステータスパネルのスクロール

        [SerializeField]private GameObject _profilePanel;					//プロフィールパネル
        [SerializeField]private GameObject _rightPanelParentObj;				//右パネル
        [SerializeField]private GameObject[] _switchButtons;					//種類のボタン
	    [SerializeField]private GameObject _cardObject;
	    [SerializeField]private GameObject _starObject;
	    [SerializeField]private GameObject _protectObject;
        [SerializeField]private GameObject _loveIconPrefab;		// ハートアイコンの親
        [SerializeField]private GameObject _loveSpriteObject;	// ハートアイコンをぶら下げるボタン
        [SerializeField]private GameObject _cvObject;			// CV名の背景 プロフィールを持っているキャラのみです。
        [SerializeField]private GameObject _voiceIconObject;		// ボタンの子供
        [SerializeField]private GameObject _commentFrame;		// 台詞フレーム

        private CardIcon _cardIconScript;
        /// <summary>
        /// Tracks which panel is showing, SWITCH_STATUS or SWITCH_PROFILE. OnClickTypeButton uses
        /// it to ignore a click on the tab that is already open, and SetTab uses it to decide which
        /// button to highlight.
        /// </summary>
        private int _status = SWITCH_STATUS;
        /// <summary>
        /// Index into _switchButtons of the highlighted tab, not a panel value. It starts at 0,
        /// which treats the status button as index 0 until SetTab or ResetButton finds the buttons
        /// by name.
        /// </summary>
        private int _switchNum = SWITCH_STATUS;
	    /// <summary>
	    /// Assigned only when CreateDetailFrame receives a non-null manager. Both card setters call
	    /// it whenever the icon texture, or the spine texture with spineFlag set, is not passed in,
	    /// so those textures must be supplied if the frame was created without a manager.
	    /// </summary>
	    private MemberCardDownloadManager _downloadManager;
	    private UISprite _petitStageSprite;
	    private StageButton2D _protectButton;
	    private MemberProtectCardTask _protectTask;
	    /// <summary>
	    /// Serial id of the last card shown by SetCardData, used by both the protect request and
	    /// its success callback. SetMasterCardData leaves it unchanged but hides the protect
	    /// button.
	    /// </summary>
	    private int _serialId;
        private LoveIcon _loveIconScript;
        /// <summary>
        /// True only when the current card's comment is voiced. PlayVoiceData checks it, so a click
        /// handler left on the comment frame by an earlier voiced card plays nothing for a card
        /// without voice.
        /// </summary>
        private bool _voiceFlag = false;
        private int _cardId;
        private MemberDetailCommentFrame _commonFrameScript;
        private bool _playSeFlag = true;
        /// <summary>
        /// When false, both card setters skip the long-tap sound effect they otherwise play near
        /// the end.
        /// </summary>
        public bool playSeFlag { get { return _playSeFlag; } set { _playSeFlag = value; } }
        private bool _playVoiceFlag = false;
        /// <summary>
        /// Set by PlayVoiceData when a card voice starts. Only SetCardData resets it to false;
        /// SetMasterCardData does not.
        /// </summary>
        public bool playVoiceFlag { get { return _playVoiceFlag; } }

        private GameDefine.eLeaderSkillDisplay _leaderSkillDisplay = GameDefine.eLeaderSkillDisplay.Normal;
        /// <summary>
        /// Write-only. CreateDetailFrame overwrites it with its own argument, so a value set
        /// through this property before that call is lost.
        /// </summary>
        public GameDefine.eLeaderSkillDisplay leaderSkillDisplay { set { _leaderSkillDisplay = value; } }
        /// <summary>
        /// UIPanel of the status scroll view, cached by CreateDetailFrame. SetStatusScrollView and
        /// SetSortingOrder both dereference it, so they need CreateDetailFrame to have run.
        /// </summary>
        private UIPanel _scrollPanel = null;

	    /// <summary>
	    /// Instantiates the card-icon prefab under _cardObject at unit scale and zero offset, hides
	    /// all its parts and sets frame 3. It then caches the petit-stage sprite, protect button
	    /// and comment frame scripts, shows the status panel, and adds a heart icon under
	    /// _loveSpriteObject. Each call adds another icon and heart child and points the cached
	    /// scripts at the new ones.
	    /// </summary>
	    public void CreateDetailFrame(MemberCardDownloadManager downloadManager = null, GameDefine.eLeaderSkillDisplay leaderSkillDisplay = GameDefine.eLeaderSkillDisplay.Normal)
		{
        // カードアイコン作成
		if (downloadManager != null) {
			// A null argument keeps the previously stored manager instead of clearing it.
			_downloadManager = downloadManager;
		}
		this._leaderSkillDisplay = leaderSkillDisplay;

		    var prefab = UnityEngine.GameObject.Instantiate(_cardIcon) as GameObject;
		    prefab.transform.parent = _cardObject.transform;
		    prefab.transform.localScale = Vector3.one;
		    prefab.transform.localPosition = Vector3.zero;
		    _cardIconScript = prefab.GetComponent<CardIcon>();
		    _cardIconScript.SetActiveAll(false);
		    _cardIconScript.SetCardFrame(3);

		    _petitStageSprite = _petitStageObject.GetComponent<UISprite>();
		    _protectButton = _protectObject.GetComponent<StageButton2D>();

		    _commonFrameScript = _commentFrame.GetComponent<MemberDetailCommentFrame>();
			// The status panel is shown to match the initial _status and _switchNum values of 0.
			_statusPanel.SetActive(true);
			_profilePanel.SetActive(false);
		

            //ハートアイコン作成
            GameObject loveObject = NGUITools.AddChild(_loveSpriteObject, _loveIconPrefab);
            _loveIconScript = loveObject.GetComponent<LoveIcon>();

            _scrollPanel = _statusScrollView.GetComponent<UIPanel>() ;
		}

        //solo liveバージョンならsolo-liveのLabel部分を書き換える
        void SetSoloVersionUI(int cardId)
        {
            // Shows the solo row (icon, label and frame) only when the card's soloValue is above
            // zero, using that value as the music id. If the card id is not in the card master,
            // nothing is touched, so the three objects keep the state the previous card left.
            var masterCardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData;
            if(masterCardData.dictionary.ContainsKey(cardId))
            {
                // soloValue is used directly as a key into the music master, so any positive value
                // must name an existing music entry.
                int id = (int)(masterCardData.dictionary[cardId].soloValue);

                if(id >0 )
                {
                    _soloIcon.gameObject.SetActive(true);
                    _soloLabel.gameObject.SetActive(true);
                    _soloFrame.gameObject.SetActive(true);

                    //楽曲名前を代入
                    _soloLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.masterMusicData.dictionary[id].GetMusicName();
                }
                else
                {
                    _soloIcon.gameObject.SetActive(false);
                    _soloLabel.gameObject.SetActive(false);
                    _soloFrame.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// 右パネルの表示切り替え
        /// </summary>
        /// <param name="isVisible"></param>
        public void VisibleRightPanel(bool isVisible) {
            _rightPanelParentObj.SetActive(isVisible);
        }

		/// <summary>
		/// Fills every status and profile field from a work card, requests any textures not passed
		/// in, and finally forces the status tab with the scroll view at the top. Calls run in this
		/// order: reset the voice flag, solo row, icon, stored ids, gauge, labels, potentials,
		/// skills, profile, colours, hearts, stars, comment, spine image, protect button, sound,
		/// tabs, callback.
		/// </summary>
		public void SetCardData(WorkCardData.CardData workCardData, Action callback = null, Texture2D charaTexture = null, bool spineFlag = false, bool protectFlag = false, Texture2D spineTexture = null)
		{
			// 音声フラグを落とす
			this._playVoiceFlag = false;

            //solo liveバージョンならsolo-liveのLabel部分を書き換える
            SetSoloVersionUI((int)workCardData.GetCardId());

            // アイコンテクスチャセット
			if (charaTexture == null){
				// The download callback applies the texture only when the id it reports equals
				// this card's id, so results for other card ids are ignored.
				_downloadManager.RequestGetTexture((int)workCardData.GetCardId(),(Texture2D texture, int id) => {
					if ((int) workCardData.GetCardId() == id) {
						this._cardIconScript.SetTexture(texture);
					}
				}, (int)ResourcesManager.DownloadType.CardIcon);
			}else{
				_cardIconScript.SetTexture(charaTexture);
			}
			
			// カードシリアルID保持
			this._serialId = (int)workCardData.serialId;
            this._cardId = (int)workCardData.GetCardId();

		    int maxLevel = (int)workCardData.GetBaseMaxLevel();
            // Gauge fill is the share of exp gained between the thresholds returned for this level
            // and the next. Example: thresholds 1000 and 1500 with card exp 1200 give
            // (1200-1000)/(1500-1000) = 0.4.
            int currentExp = MemberSingleton<MemberTrainingManager>.instance.CalcNextLevelExp((int)workCardData.GetRarity(), (int)workCardData.level);
            int nextExp = MemberSingleton<MemberTrainingManager>.instance.CalcNextLevelExp((int)workCardData.GetRarity(), (int)workCardData.level + 1);
            int nextNeedExp = nextExp - currentExp;
            int exp = (int)workCardData.exp - currentExp;
            float currentPercent = (float)exp / (float)nextNeedExp;

			// At the base max level the gauge is drawn full, whatever the computed fraction is.
			if (maxLevel == workCardData.level) {
				_gauge.fillAmount = 1.0f;
			}else{
				_gauge.fillAmount = currentPercent;
			}


			// StaticText masterDataManager 取得
			MasterDataManager mdManager = SingletonMonoBehaviour<MasterDataManager>.instance;

			// GameObject コンポーネントセット
			this._charaNameLabel.text = workCardData.GetName();
	        // The Common0080 text is formatted with a current and a maximum value. The same format
	        // is reused below for bond (love/max) and star rank (step/max).
	        this._levelLabel.text = string.Format(mdManager.GetStaticText(StaticText.TextId.Common0080),workCardData.level,workCardData.GetBaseMaxLevel());
			// Parameter indexes 0 to 3 feed the HP, vocal, dance and visual labels in that order.
			this._hpLabel.text = workCardData.GetParam(0).ToString();
			this._vocalLabel.text = workCardData.GetParam(1).ToString();
			this._danceLabel.text = workCardData.GetParam(2).ToString();
			this._visualLabel.text = workCardData.GetParam(3).ToString();

            // All potential labels are hidden first so values from the previously shown card do
            // not persist. Only levels above zero are shown again.
            for(int i = 0; i < (int)(GameDefine.eMasterCardPotentialUpType.Num); i++) {
				_potentialText[i].gameObject.SetActive( false );
			}

            // マスタデータ取得
		    System.Collections.Generic.Dictionary<int, WorkCharaData.CharaData>  pdictionary = SingletonMonoBehaviour<WorkDataManager>.instance.charaData.dictionary;
		    // Potentials are shown only when work chara data has at least one entry. When it is
		    // empty, every label stays hidden, friend cards included.
		    if ( pdictionary.Count > 0 ) {
                // Own cards read potential levels per character from work chara data. Friend cards
                // carry their own potential array, indexed by eMasterCardPotentialUpType.
                if(!workCardData.isFriendData()){

                    // キャラIDで取得
                    int charaId = (int)workCardData.GetCharaId();
                    // A character id missing from work data leaves all four potential labels
                    // hidden.
                    if( pdictionary.ContainsKey( charaId ) ) {
                        WorkCharaData.CharaData pData = pdictionary[ charaId ];
                        if( pData.potentialVocalLevel > 0 ) {
				            _potentialText[ (int)GameDefine.eMasterCardPotentialUpType.Vocal ].gameObject.SetActive( true );
				            _potentialText[ (int)GameDefine.eMasterCardPotentialUpType.Vocal ].text = pData.potentialVocalLevel.ToString();
                        }
                        if( pData.potentialDanceLevel > 0 ) {
				            _potentialText[ (int)GameDefine.eMasterCardPotentialUpType.Dance ].gameObject.SetActive( true );
				            _potentialText[ (int)GameDefine.eMasterCardPotentialUpType.Dance ].text = pData.potentialDanceLevel.ToString();
                        }
                        if( pData.potentialVisualLevel > 0 ) {
				            _potentialText[ (int)GameDefine.eMasterCardPotentialUpType.Visual ].gameObject.SetActive( true );
				            _potentialText[ (int)GameDefine.eMasterCardPotentialUpType.Visual ].text = pData.potentialVisualLevel.ToString();
                        }
                        if( pData.potentialLifeLevel > 0 ) {
				            _potentialText[ (int)GameDefine.eMasterCardPotentialUpType.Life ].gameObject.SetActive( true );
				            _potentialText[ (int)GameDefine.eMasterCardPotentialUpType.Life ].text = pData.potentialLifeLevel.ToString();
                        }
                    }
                }else{
                    // フレンドのカードはカード固有で取得
                    for(int i = 0; i < (int)(GameDefine.eMasterCardPotentialUpType.Num); i++) {
                        if( workCardData.potential[i] > 0 ) {
		                    _potentialText[i].gameObject.SetActive( true );
		                    _potentialText[i].text = workCardData.potential[i].ToString();
                        }
                    }
                }
            }

			// 絆
			this._dearnessLabel.text = string.Format(mdManager.GetStaticText(StaticText.TextId.Common0080),workCardData.love,workCardData.GetLoveMax());
			// The raw step goes into the rank label, and SetStarRankLabelPos may move it on low
			// asset quality. SetStarIcon below may also write to this label when step is above
			// zero.
			this._starRankLabel.text = workCardData.step.ToString();
            SetStarRankLabelPos();
			this._starRankStatusLabel.text = string.Format(mdManager.GetStaticText(StaticText.TextId.Common0080),workCardData.step,workCardData.GetMaxStarRank());

            // 坪上昇量
            float moneyUpEffect = StageUtil.GetPercent(workCardData.GetMoneyUp(0));
			this._moneyDropLabel.text = string.Format(mdManager.GetStaticText(StaticText.TextId.Idle0121), moneyUpEffect );

            // レアドロップ
            float dropUpEffect = StageUtil.GetPercent(workCardData.GetDropUp(0));
			this._rareDropLabel.text = string.Format(mdManager.GetStaticText(StaticText.TextId.Idle0121), dropUpEffect );

			// リーダースキル
			if(workCardData.leaderSkillData != null){
                // 特訓中はチュートリアルでも通常のリーダースキルを表示したいよね
                if(workCardData.leaderSkillData.GetSpecialId() == 0 || this._leaderSkillDisplay ==  GameDefine.eLeaderSkillDisplay.Normal){
                    // 通常スキル
                    this._centerSkillLabel.text = workCardData.leaderSkillData.GetName();
			        this._centerSkillEffectLabel.text = workCardData.leaderSkillData.GetExplain();
                }else{
                    // 特訓後スキル
                    this._centerSkillLabel.text = workCardData.specialLeaderSkillData.GetName();
			        this._centerSkillEffectLabel.text = workCardData.specialLeaderSkillData.GetExplain();
                }
				
			}else{
				// Idle0064 static text is the placeholder for both name and effect when the card
				// has no leader skill. The live skill block below uses it for all three of its
				// labels.
				this._centerSkillLabel.text = mdManager.GetStaticText(StaticText.TextId.Idle0064);
				this._centerSkillEffectLabel.text = mdManager.GetStaticText(StaticText.TextId.Idle0064);
			}

            // ライブスキル
			if(workCardData.liveSkillData != null){
                this._skillLabel.text = workCardData.liveSkillData.GetSkillName();
                this._skillLevelLabel.text = string.Format("{0}",workCardData.liveSkillData.level);
                this._skillEffectLabel.text = workCardData.liveSkillData.GetExplain();
			}else{
				this._skillLabel.text = mdManager.GetStaticText(StaticText.TextId.Idle0064);
				this._skillLevelLabel.text = mdManager.GetStaticText(StaticText.TextId.Idle0064);
				this._skillEffectLabel.text = mdManager.GetStaticText(StaticText.TextId.Idle0064);
			}

			// プロフィール表記
			this._kanaLabel.text = workCardData.GetCharaNameKana();
			this._heightLabel.text = workCardData.GetHeightText();
			this._ageLabel.text = workCardData.GetAgeText();
			this._weightLabel.text = workCardData.GetWeightText();
			// Birthday joins the month and day texts with no separator. Size joins the three
			// body-size texts with "/".
			this._birthLabel.text = workCardData.GetBirthMonthText() + workCardData.GetBirthDayText();
			this._bloodLabel.text = workCardData.GetBloodTypeText();
			this._dominantLabel.text = workCardData.GetHandText();
			this._sizeLabel.text = workCardData.GetBodySize1Text() + "/" + workCardData.GetBodySize2Text() + "/" + workCardData.GetBodySize3Text();
			this._starLabel.text = workCardData.GetConstellationText();
			this._fromLabel.text = workCardData.GetHomeTownText();
			this._hobbyLabel.text = workCardData.GetFavorite();
            // The CV background and label are hidden together when the voice text is empty, and
            // shown with the text otherwise.
            if(workCardData.GetVoice() == string.Empty) {
                this._cvObject.SetActive( false );
                this._cvLabel.gameObject.SetActive(false);
            }else{
                this._cvObject.SetActive( true );
                this._cvLabel.gameObject.SetActive(true);
			    this._cvLabel.text = workCardData.GetVoice();
            }

            // 色
            SetFrameType(workCardData.GetAttribute());

			// {0:00} pads to two digits, so rarity 5 gives "icon_rarity_05".
			this._rarityIcon.spriteName = string.Format("icon_rarity_{0:00}",workCardData.GetRarity());

            // ハートアイコン表示
            _loveIconScript.SetLoveSpriteIcon((int)workCardData.love,(int)workCardData.GetLoveMax());

			// スターランクが0より大きい場合には、スターを表示させるように
			if((int)workCardData.step > 0){
				this._starObject.SetActive(true);
				StageUtil.SetStarIcon((int)workCardData.GetRarity(),(int)workCardData.step,(int)workCardData.GetMaxStarRank(),this._starIcon,this._starRankLabel);
			}else{
				this._starObject.SetActive(false);
			}

            // つぶやき
            ulong key = mdManager.masterCardComments.GetKey((int)workCardData.GetCardId(),5,1);
            MasterCardComments.CardComments commentData = mdManager.masterCardComments.Get( key );
			this._commentLabel.text = StageUtil.LineHeadWrap( StageUtil.GetCardCommentWithInsert( key ), CHARA_COMMENT_LINE_MAX_CHAR ) ;
            // For a voiced comment, this shows the voice icon, preloads the card's voices and
            // routes comment-frame clicks to OnClickVoice. The else branch leaves the old click
            // handler in place, but _voiceFlag false stops PlayVoiceData from playing.
            if( commentData.isVoice ) {
                this._voiceIconObject.SetActive( true );
                SingletonMonoBehaviour<AudioManager>.instance.LoadCardVoice((int)workCardData.GetCardId());
                this._voiceFlag = true;
                _commonFrameScript.CallbackClick = OnClickVoice;
            }else{
                this._voiceIconObject.SetActive( false );
                this._voiceFlag = false;
            }

			// The character image, its position and the petit stage background are updated only
			// when spineFlag is set. Otherwise those objects keep whatever the previous card set.
			if (spineFlag) {
				// キャラ画像テクスチャセット
				if (spineTexture == null){
					_downloadManager.RequestGetTexture((int)workCardData.GetCardId(),(Texture2D texture, int id) => {
						if ((int) workCardData.GetCardId() == id) {
							this._characterTexture.mainTexture = texture;
							this._characterTexture.MakePixelPerfect();	//　キャラのピクセルに
						}
					}, (int)ResourcesManager.DownloadType.Spine);
				}else{
					this._characterTexture.mainTexture = spineTexture;
					this._characterTexture.MakePixelPerfect();	//　キャラのピクセルに
				}

				Vector3 spineCharacterLocalPosition = _characterTexture.gameObject.transform.localPosition;
			        // With a position entry, x is petitPositionX truncated to int and divided by
			        // TextureScaleRatio. y is always -47 divided by the ratio, so a ratio of 2
			        // gives y = -23.5. Without an entry, x stays at its current value.
			        Stage.MasterCardImagePosition.CardImagePosition masterCardImagePosition = mdManager.masterCardImagePosition.Get((int)workCardData.GetCardId()) ;
			        if( masterCardImagePosition != null ) {
			            spineCharacterLocalPosition.x = ((int)masterCardImagePosition.petitPositionX) / ResourcesManager.TextureScaleRatio;
			            spineCharacterLocalPosition.y = PETIT_POSITION_Y / ResourcesManager.TextureScaleRatio;
				    	_characterTexture.gameObject.transform.localPosition = spineCharacterLocalPosition;
			        }else{
			            spineCharacterLocalPosition.y = PETIT_POSITION_Y / ResourcesManager.TextureScaleRatio;
				    	_characterTexture.gameObject.transform.localPosition = spineCharacterLocalPosition;
			        }

				// Rarities pair up into small-star counts: 1–2 → 1, 3–4 → 2, 5–6 → 3 and 7–8 → 4.
				// Any other rarity leaves 0.
				int smallStarCount = 0;
				switch ((int)workCardData.GetRarity()) {
				case 1:
				case 2:
					smallStarCount = 1;
					break;
				case 3:
				case 4:
					smallStarCount = 2;
					break;
				case 5:
				case 6:
					smallStarCount = 3;
					break;
				case 7:
				case 8:
					smallStarCount = 4;
					break;
				}
				// Example: attribute 3 and rarity 6 give "petit_stage_03_3".
				string petitStageString = string.Format("petit_stage_{0:00}_{1}",(int)workCardData.GetAttribute(),smallStarCount);
				this._petitStageSprite.spriteName = petitStageString;
				// After MakePixelPerfect, x and y scale are overwritten with TextureScaleRatio and
				// z stays 1.
				this._petitStageSprite.MakePixelPerfect();
				float scaleRatio = ResourcesManager.TextureScaleRatio;
				Vector3 spriteScale = Vector3.one;
				spriteScale.x = (float) scaleRatio;
				spriteScale.y = scaleRatio;
				this._petitStageSprite.transform.localScale = spriteScale;
			}

			// 保護ボタン
			if(protectFlag){
				this._protectObject.SetActive(true);
				if((bool)workCardData.isProtect){
					this._protectButton.normalSprite = "button_white_15";
					this._protectButton.pressedSprite = "button_white_15_black";
				}else{
					this._protectButton.normalSprite = "button_white_16";
					this._protectButton.pressedSprite = "button_white_16_black";
				}
			}else{
				this._protectObject.SetActive(false);
			}

			if(_playSeFlag) SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Tap_Long);

			// Highlights index 0 and dims index 1, then ResetButton restores the status panel and
			// scrolls to the top. A newly set card therefore always opens on the status tab.
			SetSwitchTypeImageOn( SWITCH_STATUS );
			SetSwitchTypeImageOff( SWITCH_PROFILE );
			ResetButton();
			// The callback runs at the end of this method.
			if(callback != null)	callback();

		}


		/// <summary>
		/// Shows a card from master data with caller-supplied love, level, star step and skill
		/// level, and computes stats instead of reading stored ones. The card's charaId and rarity
		/// are indexed directly, so both must exist in their master dictionaries. Defaults describe
		/// a level-1 card with zero love and step.
		/// </summary>
		public void SetMasterCardData(MasterCardData.CardData masterCardData, Action callback = null, Texture2D charaTexture = null, bool spineFlag = false, bool protectFlag = false, Texture2D spineTexture = null, int love = 0, bool setBonus = true, int level = 1, int step = 0, int skillLevel = 1)
		{
            //solo liveバージョンならsolo-liveのLabel部分を書き換える
            SetSoloVersionUI((int)masterCardData.id);

			// アイコンテクスチャセット
			if (charaTexture == null){
				_downloadManager.RequestGetTexture((int)masterCardData.id,(Texture2D texture, int id) => {
					if ((int) masterCardData.id == id) {
						this._cardIconScript.SetTexture(texture);
					}
				}, (int)ResourcesManager.DownloadType.CardIcon);
			}else{
				_cardIconScript.SetTexture(charaTexture);
			}

			// StaticText mdManager 取得
			MasterDataManager mdManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			// マスタデータ取得
			MasterCharaData.CharaData masterCharaData = mdManager.masterCharaData.dictionary[(int)masterCardData.charaId];
			MasterCardRarity.CardRarity masterCardRarity = mdManager.masterCardRarity.dictionary[(int)masterCardData.rarity];

			// The gauge is full when level equals the rarity's base max level. Otherwise it is
			// computed from the exp thresholds for level and level + 1.
			if (level == (int)masterCardRarity.baseMaxLevel) {
				_gauge.fillAmount = 1.0f;
			}else{
		        int currentExp = MemberSingleton<MemberTrainingManager>.instance.CalcNextLevelExp((int)masterCardData.rarity, level);
		        int nextExp = MemberSingleton<MemberTrainingManager>.instance.CalcNextLevelExp((int)masterCardData.rarity, level + 1);
		        int nextNeedExp = nextExp - currentExp;
		        int exp = 0 - currentExp;
				float currentPercent = (float)exp / (float)nextNeedExp;
				_gauge.fillAmount = currentPercent;
			}

			// カードIDを先に取る
			_cardId = (int)masterCardData.id;

			// リーダースキル取得
			MasterLeaderSkillData.LeaderSkillData leaderSkillData = null;
			if(mdManager.masterLeaderSkillData.dictionary.ContainsKey((int)masterCardData.leaderSkillId)) {
				leaderSkillData = mdManager.masterLeaderSkillData.dictionary[ (int)masterCardData.leaderSkillId ];
			}

			// スターレッスンタイプ変数
			MasterStarLessonType.StarLessonType starType = null;
			// starRank defaults to 1 when the star lesson type is unknown. With a known type it is
			// step offset from minRank, so minRank 1 and step 2 give rank 3.
			int starRank = 1;
			if(mdManager.masterStarLessonType.dictionary.ContainsKey((int)masterCardData.starLessonType)) {
				starType = mdManager.masterStarLessonType.dictionary[ (int)masterCardData.starLessonType ];
				starRank = step + (int) starType.minRank;
			}

			// ライブスキル取得
			MasterSkillData.SkillData skillData = null;
			// A liveSkillId of zero or less, or one missing from the skill master, leaves
			// skillData null, and the placeholder text is shown.
			if((int)masterCardData.liveSkillId > 0) {
				if(mdManager.masterSkillData.dictionary.ContainsKey((int)masterCardData.liveSkillId)) {
					skillData = mdManager.masterSkillData.dictionary[(int)masterCardData.liveSkillId];
				}
			}

			// GameObject コンポーネントセット
			this._charaNameLabel.text = (string)masterCardData.name;
		    this._levelLabel.text = string.Format(mdManager.GetStaticText(StaticText.TextId.Common0080),level,masterCardRarity.baseMaxLevel);					// level/ベースレベルのみ
			// Each of the four stats is computed by GetCalcStatus from the card's min and max
			// values, the requested level and the rarity's base max level.
			int statusHp = MasterDataUtil.GetCalcStatus((int)masterCardData.hpMin,(int)masterCardData.hpMax,level,(int)masterCardRarity.baseMaxLevel);
			int statusVocal = MasterDataUtil.GetCalcStatus((int)masterCardData.vocalMin,(int)masterCardData.vocalMax,level,(int)masterCardRarity.baseMaxLevel);
			int statusDance = MasterDataUtil.GetCalcStatus((int)masterCardData.danceMin,(int)masterCardData.danceMax,level,(int)masterCardRarity.baseMaxLevel);
			int statusVisual = MasterDataUtil.GetCalcStatus((int)masterCardData.visualMin,(int)masterCardData.visualMax,level,(int)masterCardRarity.baseMaxLevel);

			// 特訓済みカードの場合
			if(setBonus && (int)masterCardData.evolutionId > 0 ) {
				statusHp = statusHp + (int)masterCardData.bonusHp;
				statusVocal = statusVocal + (int)masterCardData.bonusVocal;
				statusDance = statusDance + (int)masterCardData.bonusDance;
				statusVisual = statusVisual + (int)masterCardData.bonusVisual;
			}

			// ステータス
			this._hpLabel.text = (int)statusHp + "";
			this._vocalLabel.text = (int)statusVocal + "";
			this._danceLabel.text = (int)statusDance + "";
			this._visualLabel.text = (int)statusVisual + "";

            // All potential labels are hidden, because master data carries no potential levels.
            for(int i = 0; i < (int)(GameDefine.eMasterCardPotentialUpType.Num); i++) {
				_potentialText[i].gameObject.SetActive( false );
			}

			// 絆
			this._dearnessLabel.text = string.Format(mdManager.GetStaticText(StaticText.TextId.Common0080),love,masterCardRarity.maxLove);
			this._starRankLabel.text = starRank.ToString();
            SetStarRankLabelPos();
			// Without a star lesson type, the status-rank label is not written and keeps the
			// previous card's text.
			if (starType != null) {
				this._starRankStatusLabel.text = string.Format(mdManager.GetStaticText(StaticText.TextId.Common0080),starRank,starType.maxRank);
			}

            // 坪上昇量
            int money = MasterDataUtil.GetMoneyEffectValue((int)masterCardData.id, starRank);
            float moneyUpEffect = StageUtil.GetPercent(money);
			this._moneyDropLabel.text = string.Format(mdManager.GetStaticText(StaticText.TextId.Idle0121), moneyUpEffect );

            // レアドロップ
            int drop = MasterDataUtil.GetDropEffectValue((int)masterCardData.id, starRank);
            float dropUpEffect = StageUtil.GetPercent(drop);
			this._rareDropLabel.text = string.Format(mdManager.GetStaticText(StaticText.TextId.Idle0121), dropUpEffect );

			// リーダースキル
			if(leaderSkillData != null){
				this._centerSkillLabel.text = (string)leaderSkillData.name;
				this._centerSkillEffectLabel.text = (string)leaderSkillData.explain;
			}else{
				this._centerSkillLabel.text = mdManager.GetStaticText(StaticText.TextId.Idle0064);
				this._centerSkillEffectLabel.text = mdManager.GetStaticText(StaticText.TextId.Idle0064);
			}

            // ライブスキル
			if(skillData != null){
                this._skillLabel.text = (string)skillData.skillName;
                this._skillLevelLabel.text = skillLevel.ToString();
                this._skillEffectLabel.text = (string)skillData.explain;
			}else{
				this._skillLabel.text = mdManager.GetStaticText(StaticText.TextId.Idle0064);
				this._skillLevelLabel.text = mdManager.GetStaticText(StaticText.TextId.Idle0064);
				this._skillEffectLabel.text = mdManager.GetStaticText(StaticText.TextId.Idle0064);
			}

			// プロフィール表記
			this._kanaLabel.text = (string)masterCharaData.nameKana;
			this._heightLabel.text = (string)masterCharaData.height_text;
			this._ageLabel.text = (string)masterCharaData.age_text;
			this._weightLabel.text = (string)masterCharaData.weight_text;
			this._birthLabel.text = (string)masterCharaData.birth_month_text + (string)masterCharaData.birth_day_text;
			this._bloodLabel.text = (string)masterCharaData.blood_type_text;
			this._dominantLabel.text = (string)masterCharaData.hand_text;
			this._sizeLabel.text = (string)masterCharaData.body_size_1_text + "/" + (string)masterCharaData.body_size_2_text + "/" + (string)masterCharaData.body_size_3_text;
			this._starLabel.text = (string)masterCharaData.constellation_text;
			this._fromLabel.text = (string)masterCharaData.home_town_text;
			this._hobbyLabel.text = (string)masterCharaData.favorite;
            if(masterCharaData.voice == string.Empty) {
                this._cvObject.SetActive( false );
                this._cvLabel.gameObject.SetActive(false);
            }else{
                this._cvObject.SetActive( true );
                this._cvLabel.gameObject.SetActive(true);
			    this._cvLabel.text = (string)masterCharaData.voice;
            }

            // 色
            SetFrameType((int)masterCardData.attribute);

			// The rarity sprite uses the same two-digit format as in SetCardData.
			this._rarityIcon.spriteName = string.Format("icon_rarity_{0:00}",masterCardData.rarity);

            // ハートアイコン表示
            _loveIconScript.SetLoveSpriteIcon(love,(int)masterCardRarity.maxLove);

			// 【★】表示
				this._starIcon.spriteName = string.Format(STAR_RANK_ICON_PATH,1);


            // つぶやき
            ulong key = mdManager.masterCardComments.GetKey((int)masterCardData.id,5,1);
            MasterCardComments.CardComments commentData = mdManager.masterCardComments.Get( key );
			this._commentLabel.text = StageUtil.LineHeadWrap( StageUtil.GetCardCommentWithInsert( key ), CHARA_COMMENT_LINE_MAX_CHAR ) ;
            if( commentData.isVoice ) {
                this._voiceIconObject.SetActive( true );
                SingletonMonoBehaviour<AudioManager>.instance.LoadCardVoice((int)masterCardData.id);
                this._voiceFlag = true;
                _commonFrameScript.CallbackClick = OnClickVoice;
            }else{
                this._voiceIconObject.SetActive( false );
                this._voiceFlag = false;
            }

			if (spineFlag) {
				// キャラ画像テクスチャセット
				if (spineTexture == null){
					_downloadManager.RequestGetTexture((int)masterCardData.id,(Texture2D texture, int id) => {
						if ((int) masterCardData.id == id) {
							this._characterTexture.mainTexture = texture;
							this._characterTexture.MakePixelPerfect();	//　キャラのピクセルに
						}
					}, (int)ResourcesManager.DownloadType.Spine);
				}else{
					this._characterTexture.mainTexture = spineTexture;
					this._characterTexture.MakePixelPerfect();	//　キャラのピクセルに
				}

				Vector3 spineCharacterLocalPosition = _characterTexture.gameObject.transform.localPosition;
			        Stage.MasterCardImagePosition.CardImagePosition masterCardImagePosition = mdManager.masterCardImagePosition.Get((int)masterCardData.id) ;
			        // Character placement and the petit stage background follow the same rules as
			        // in SetCardData: x from the master entry when present, and y fixed at -47
			        // over the scale ratio.
			        if( masterCardImagePosition != null ) {
			            spineCharacterLocalPosition.x = ((int)masterCardImagePosition.petitPositionX) / ResourcesManager.TextureScaleRatio;
			            spineCharacterLocalPosition.y = PETIT_POSITION_Y / ResourcesManager.TextureScaleRatio;
				    	_characterTexture.gameObject.transform.localPosition = spineCharacterLocalPosition;
			        }else{
			            spineCharacterLocalPosition.y = PETIT_POSITION_Y / ResourcesManager.TextureScaleRatio;
				    	_characterTexture.gameObject.transform.localPosition = spineCharacterLocalPosition;
			        }


				int smallStarCount = 0;
				switch ((int)masterCardData.rarity) {
				case 1:
				case 2:
					smallStarCount = 1;
					break;
				case 3:
				case 4:
					smallStarCount = 2;
					break;
				case 5:
				case 6:
					smallStarCount = 3;
					break;
				case 7:
				case 8:
					smallStarCount = 4;
					break;
				}
				string petitStageString = string.Format("petit_stage_{0:00}_{1}",(int)masterCardData.attribute,smallStarCount);
				this._petitStageSprite.spriteName = petitStageString;
				this._petitStageSprite.MakePixelPerfect();
				float scaleRatio = ResourcesManager.TextureScaleRatio;
				Vector3 spriteScale = Vector3.one;
				spriteScale.x = (float) scaleRatio;
				spriteScale.y = scaleRatio;
				this._petitStageSprite.transform.localScale = spriteScale;
			}

			// マスターから見る時は、保護カードボタン殺します
			this._protectObject.SetActive(false);

			if(_playSeFlag) SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Tap_Long);

			// The same tab and scroll reset as SetCardData, so the popup opens on the status tab
			// at the top.
			SetSwitchTypeImageOn( SWITCH_STATUS );
			SetSwitchTypeImageOff( SWITCH_PROFILE );
			ResetButton();
			if(callback != null)	callback();
		}

        /// <summary>
        /// Attributes 1, 2 and 3 pick plate_06_s, plate_07_s and plate_08_s for all thirteen
        /// profile frames. Any other value leaves the frames as they were.
        /// </summary>
        private void SetFrameType(int attributeType) {
			switch(attributeType){
			case 1:
				this._kanaFrame.spriteName = "plate_06_s";			// かな
				this._heightFrame.spriteName = "plate_06_s";		// 身長
				this._agetFrame.spriteName = "plate_06_s";			// 年齢
				this._weightFrame.spriteName = "plate_06_s";		// 体重
				this._birthFrame.spriteName = "plate_06_s";			// 生年月日
				this._bloodFrame.spriteName = "plate_06_s";			// 血液型
				this._dominatFrame.spriteName = "plate_06_s";		// 利き
				this._sizeFrame.spriteName = "plate_06_s";			// B/W/H
				this._starFrame.spriteName = "plate_06_s";			// 星座
				this._fromFrame.spriteName = "plate_06_s";			// 出身地
				this._hobbyFrame.spriteName = "plate_06_s";			// 趣味
				this._cvFrame.spriteName = "plate_06_s";			// CV
				this._soloFrame.spriteName = "plate_06_s";			// Solo Live Music

				break;
			case 2:
				this._kanaFrame.spriteName = "plate_07_s";
				this._heightFrame.spriteName = "plate_07_s";
				this._agetFrame.spriteName = "plate_07_s";
				this._weightFrame.spriteName = "plate_07_s";
				this._birthFrame.spriteName = "plate_07_s";
				this._bloodFrame.spriteName = "plate_07_s";
				this._dominatFrame.spriteName = "plate_07_s";
				this._sizeFrame.spriteName = "plate_07_s";
				this._starFrame.spriteName = "plate_07_s";
				this._fromFrame.spriteName = "plate_07_s";
				this._hobbyFrame.spriteName = "plate_07_s";
				this._cvFrame.spriteName = "plate_07_s";
				this._soloFrame.spriteName = "plate_07_s";

				break;
			case 3:
				this._kanaFrame.spriteName = "plate_08_s";
				this._heightFrame.spriteName = "plate_08_s";
				this._agetFrame.spriteName = "plate_08_s";
				this._weightFrame.spriteName = "plate_08_s";
				this._birthFrame.spriteName = "plate_08_s";
				this._bloodFrame.spriteName = "plate_08_s";
				this._dominatFrame.spriteName = "plate_08_s";
				this._sizeFrame.spriteName = "plate_08_s";
				this._starFrame.spriteName = "plate_08_s";
				this._fromFrame.spriteName = "plate_08_s";
				this._hobbyFrame.spriteName = "plate_08_s";
				this._cvFrame.spriteName = "plate_08_s";
				this._soloFrame.spriteName = "plate_08_s";

				break;
			}

			// The attribute icon and heading sprites are always formatted with the number, even
			// outside 1–3. For example, attribute 2 gives "icon_type_02" and
			// "text_profile_02_001".
			this._attributeIcon.spriteName = string.Format("icon_type_{0:00}",attributeType);

			// Heading suffixes do not follow field order: size uses 005, birthday 006,
			// constellation 007 and blood 008.
			this._kanaText.spriteName = string.Format("text_profile_{0:00}_001",attributeType);
			this._heightText.spriteName = string.Format("text_profile_{0:00}_002",attributeType);
			this._ageText.spriteName = string.Format("text_profile_{0:00}_003",attributeType);
			this._weightText.spriteName = string.Format("text_profile_{0:00}_004",attributeType);
			this._birthText.spriteName = string.Format("text_profile_{0:00}_006",attributeType);
			this._bloodText.spriteName = string.Format("text_profile_{0:00}_008",attributeType);
			this._dominatText.spriteName = string.Format("text_profile_{0:00}_009",attributeType);
			this._sizeText.spriteName = string.Format("text_profile_{0:00}_005",attributeType);
			this._starText.spriteName = string.Format("text_profile_{0:00}_007",attributeType);
			this._fromText.spriteName = string.Format("text_profile_{0:00}_010",attributeType);
			this._hobbyText.spriteName = string.Format("text_profile_{0:00}_011",attributeType);
			this._cvText.spriteName = string.Format("text_profile_{0:00}_012",attributeType);
			this._soloText.spriteName = string.Format("text_profile_{0:00}_013",attributeType);

        }

		/// <summary>
		/// Matches the clicked GameObject to a tab by name. The panels switch only when the other
		/// panel is showing, so clicking the open tab does nothing. The matched loop index is
		/// highlighted and the previous _switchNum is dimmed.
		/// </summary>
		public void OnClickTypeButton(GameObject button)
		{

			// An empty button array makes the click a no-op.
			if (this._switchButtons.Length == 0) {
				return;
			}
			
			for (int i = 0; i < this._switchButtons.Length; i++) {
				if (button.name == this._switchButtons[i].name) { 
					switch (this._switchButtons[i].name) {
				case "StatusButton":
					if (_status == SWITCH_PROFILE) {
						_statusPanel.SetActive(true);
						_profilePanel.SetActive(false);
						_status = SWITCH_STATUS;
						SetSwitchTypeImageOn( i );
						SetSwitchTypeImageOff( _switchNum );
						_switchNum = i;
						// Going back to status only stops the scroll spring and keeps the scroll
						// position, unlike ResetButton.
						SetStatusScrollView(false);
					}
					break;
				case "ProfileButton":
					if (_status == SWITCH_STATUS) {
						_statusPanel.SetActive(false);
						_profilePanel.SetActive(true);
						_status = SWITCH_PROFILE;
						SetSwitchTypeImageOn( i );
						SetSwitchTypeImageOff( _switchNum );
						_switchNum = i;
					}
					break;
				}
			}
		}
		}

		/// <summary>
		/// Accepts SWITCH_STATUS or SWITCH_PROFILE; any other value leaves the panels alone but
		/// still refreshes the highlights from the current _status. Unlike a click, it applies even
		/// when that tab is already open. Choosing status stops the scroll spring but keeps the
		/// position.
		/// </summary>
		public void SetTab(int status)
        {
			if( status == SWITCH_PROFILE ) {
				_statusPanel.SetActive(false);
				_profilePanel.SetActive(true);
				_status = SWITCH_PROFILE;
		    }else if(status == SWITCH_STATUS){
				_statusPanel.SetActive(true);
				_profilePanel.SetActive(false);
				_status = SWITCH_STATUS;
                SetStatusScrollView(false);
		    }

			// Every button is highlighted or dimmed by its name, and _switchNum is set to the
			// index of whichever button is highlighted.
			for (int i = 0; i < this._switchButtons.Length; i++) {
				switch (this._switchButtons[i].name) {
				case "StatusButton":
				    if(_status == SWITCH_STATUS) {
						SetSwitchTypeImageOn( i );
						_switchNum = i;
                    }else{
						SetSwitchTypeImageOff( i );
                    }
				    break;
				case "ProfileButton":
				    if(_status == SWITCH_PROFILE) {
						SetSwitchTypeImageOn( i );
						_switchNum = i;
                    }else{
						SetSwitchTypeImageOff( i );
                    }
				    break;
				}
			}

		}

		/// <summary>
		/// Looks only for the button named StatusButton. If it is not the highlighted one, it
		/// switches to the status panel and swaps the highlight. In every case the status scroll
		/// view is moved back to the top; both card setters call this.
		/// </summary>
		public void ResetButton(){
			for (int i = 0; i < this._switchButtons.Length; i++) {
				switch (this._switchButtons[i].name) {
				case "StatusButton":
				     if(_switchNum != i) {
						this._statusPanel.SetActive(true);
						this._profilePanel.SetActive(false);
						_status = SWITCH_STATUS;
						SetSwitchTypeImageOn( i );
						SetSwitchTypeImageOff( _switchNum );
						_switchNum = i;
				    }
				    SetStatusScrollView(true);
				    break;
				}
			}
		}


        /// <summary>
        /// With isResetPos, the scroll view's position and the panel's clip offset are zeroed
        /// together so content and clip window return to the start together. DisableSpring then
        /// stops any spring motion still moving the view.
        /// </summary>
        void SetStatusScrollView(bool isResetPos) {
            if (isResetPos) {
                _statusScrollView.transform.localPosition = Vector3.zero;
                _scrollPanel.clipOffset = Vector3.zero;
            }
            _statusScrollView.DisableSpring();
        }


		
		//ボタン選択　ON
		private void SetSwitchTypeImageOn(int switchNum){
			// The sprite is chosen by array index, not by name: index 0 gets tab_02_01, any other
			// index tab_02_03, so button order in _switchButtons matters.
			StageButton2D _switchButton = _switchButtons[switchNum].GetComponent<StageButton2D>();
			if (switchNum == SWITCH_STATUS) {
				_switchButton.normalSprite = "tab_02_01_on";
			} else {
				_switchButton.normalSprite = "tab_02_03_on";
			}
			UILabel[] texts = _switchButton.GetComponentsInChildren<UILabel> (true);
			var length = texts.Length;
			for (var i = 0; i < length; i++) {
				// The highlighted style is white text on the pink tab type. SetSwitchTypeImageOff
				// applies black text on the white tab type.
				NGUISurpport.SetTextFormat(texts[i] ,TextDefine.eFontSize.Size_17 ,TextDefine.eFontColor.White ,TextDefine.eTextType.Pink_Tab );
				// Labels of six or more characters get x moved to -2.69 and x scale narrowed to
				// 0.9. Scale is reset to one first so repeated calls stay at 0.9 instead of
				// compounding to 0.81.
				if(texts[i].text.Length >= 6){
					Vector3 _position = texts[i].transform.localPosition;
					_position.x = MODIFIED_POSITION_X;
					texts[i].transform.localPosition = _position;
					texts[i].transform.localScale = Vector3.one;
					Vector3 lScale = texts[i].transform.localScale;
					lScale.x *= MODIFIED_SCALE_X;
					texts[i].transform.localScale = lScale;
				}
			}
			
		}
		
		//ボタン選択　OFF
		private void SetSwitchTypeImageOff(int switchNum){
			// Dimmed counterpart of SetSwitchTypeImageOn, with the same index-based sprite choice
			// and long-label adjustment.
			StageButton2D _switchButton = _switchButtons[switchNum].GetComponent<StageButton2D>();
			if (switchNum == SWITCH_STATUS) {
				_switchButton.normalSprite = "tab_02_01_off";
			} else {
				_switchButton.normalSprite = "tab_02_03_off";
			}
			UILabel[] texts = _switchButton.GetComponentsInChildren<UILabel> (true);
			var length = texts.Length;
			for (var i = 0; i < length; i++) {
				NGUISurpport.SetTextFormat(texts[i] ,TextDefine.eFontSize.Size_17 ,TextDefine.eFontColor.Black ,TextDefine.eTextType.White_Tab );
				if(texts[i].text.Length >= 6){
					Vector3 _position = texts[i].transform.localPosition;
					_position.x = MODIFIED_POSITION_X;
					texts[i].transform.localPosition = _position;
					texts[i].transform.localScale = Vector3.one;
					Vector3 lScale = texts[i].transform.localScale;
					lScale.x *= MODIFIED_SCALE_X;
					texts[i].transform.localScale = lScale;
				}
			}
		}

		/// <summary>
		/// Starts the protect request as a coroutine so the network call runs without blocking the
		/// click handler.
		/// </summary>
		public void OnClickProtectButton(){
			StartCoroutine(StartLoad());
		}

		private IEnumerator StartLoad(){
			// The request carries a one-element list holding the serial id of the card shown by
			// SetCardData.
			var serialIdList = new int[1];
			serialIdList[0] = this._serialId;
			_protectTask = new MemberProtectCardTask();
			_protectTask.SetParameter(serialIdList);
			// NetworkManager.Connect runs the task with CallbackSuccess on success and
			// CallbackLoad as the second callback.
			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(_protectTask, CallbackSuccess, CallbackLoad));
		}

		/// <summary>
		/// Re-reads the card by serial from work data after the request, sets the button sprites
		/// from its current protect state, then notifies CallbackProtect with that state.
		/// </summary>
		private void CallbackSuccess(Cute.NetworkTask.ResultCode resultCode){
			WorkCardData.CardData card = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial(this._serialId);
			if((bool)card.isProtect){
				this._protectButton.normalSprite = "button_white_15";
				this._protectButton.pressedSprite = "button_white_15_black";
			}else{
				this._protectButton.normalSprite = "button_white_16";
				this._protectButton.pressedSprite = "button_white_16_black";
			}

			if(this.CallbackProtect != null ) this.CallbackProtect( this._serialId, card.isProtect );
		}

		private void CallbackLoad(Cute.NetworkTask.ResultCode error){
		}


		/// <summary>
		/// Maps love/maxLove into buckets: below 0.25 → 1, below 0.5 → 2, below 0.75 → 3, below 1 →
		/// 4, otherwise 5. For example, 30/100 = 0.3 gives 2. With maxLove 0, love 0 is NaN,
		/// matches nothing and stays 1, while positive love gives infinity and 5.
		/// </summary>
		private int GetLoveSpriteInt(int love,int maxLove){
			int sprite = 1;
			float lovePercent = (float) love / maxLove;
			if (lovePercent < 0.25f) {
				sprite = 1;
			} else if (lovePercent < 0.5f) {
				sprite = 2;
			} else if (lovePercent < 0.75f) {
				sprite = 3;
			} else if (lovePercent < 1.0f) {
				sprite = 4;
			} else if (lovePercent >= 1.0f) {
				sprite = 5;
			}
			return sprite;
		}
		


        /// <summary>
        /// Assigned to the comment frame's click callback by both card setters when the comment is
        /// voiced.
        /// </summary>
        public void OnClickVoice() {
            PlayVoiceData();
        }

        /// <summary>
        /// Any playing voice is stopped first so voices never overlap. The card's Profile cue plays
        /// only when the current comment is voiced, and playVoiceFlag is raised.
        /// </summary>
        public void PlayVoiceData() {
            if( SingletonMonoBehaviour<AudioManager>.instance.isPlayingVoice() ) SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
            if(_voiceFlag) {
                _playVoiceFlag = true;
                SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceCard( _cardId, SoundDefine.eCardVoiceCueId.Profile );
            }
        }

        /// <summary>
        /// Only at asset quality Level_1 is the rank label moved to (-1, -0.5). At other levels its
        /// position is left alone, so an earlier move is not undone.
        /// </summary>
        private void SetStarRankLabelPos() {
            if(Cute.QualityManager.GetAssetQualityLevel() == Cute.QualityManager.AssetQualityLevel.Level_1) {
                Vector3 localPos = _starRankLabel.transform.localPosition;
                localPos.x = -1f;
                localPos.y = -0.5f;
                _starRankLabel.transform.localPosition = localPos;
            }
        }

        /// <summary>
        /// Applies the order to the scroll panel cached by CreateDetailFrame, so that method must
        /// have run first.
        /// </summary>
        public void SetSortingOrder(int sortingOrder) {
            _scrollPanel.sortingOrder = sortingOrder;
        }
    }
}
