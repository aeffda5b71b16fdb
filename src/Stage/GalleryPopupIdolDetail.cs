/*
 * Shows one card's detail popup in the gallery. A status panel holds the card art, stats and
 * skills, and a profile panel holds the character data; tab buttons switch between them.
 * CreateDetailFrame must run first, since it instantiates the card icon and caches the sprite and
 * comment-frame components that SetCardData uses. SetSelectHeart must supply the animation dialog
 * before ButtonSinai is pressed. SetCardData loads textures by path and looks up skill, character
 * and comment records in the master data, writing placeholders such as "---" when a record is
 * absent. Button handlers open the animation dialog, change to the story select view, or change to
 * the profile view after recording a return target in the gallery temp data.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class GalleryPopupIdolDetail : MonoBehaviour
	{
		public enum eDetailStatus
		{
			Status,
			Profile,
		}
		/// <summary>
		/// SetBackKeyFlag raises this with the flag the animation dialog passes it, forwarding it
		/// unchanged to the subscriber; it may be null.
		/// </summary>
		public delegate void CallbackBackFunc( bool flag );
		public CallbackBackFunc CallbackBackKeyFlag;
		/// <summary>
		/// Invoked when ButtonSinai is pressed, after any playing voice is stopped and before the
		/// animation dialog opens; it may be left null.
		/// </summary>
		public delegate void CallbackOnDearFunc();
		public CallbackOnDearFunc CallbackOnDearness;

		[SerializeField]
		private GameObject	_cardIcon;
		[SerializeField]
		private UITexture	_characterTexture;
		[SerializeField]
		private GameObject	_petitStageObject;
		[SerializeField]
		private UISprite	_attributeIcon;
		[SerializeField]
		private UISprite	_rarityIcon;

		[SerializeField]
		private UILabel	_charaNameLabel;
		[SerializeField]
		private UILabel	_hpLabel;
		[SerializeField]
		private UILabel	_vocalLabel;
		[SerializeField]
		private UILabel	_danceLabel;
		[SerializeField]
		private UILabel	_visualLabel;
		[SerializeField]
		private UILabel	_centerSkillLabel;
		[SerializeField]
		private UILabel	_centerSkillEffectLabel;
		[SerializeField]
		private UILabel	_skillLabel;
		[SerializeField]
		private UILabel	_skillEffectLabel;

		[SerializeField]
		private UILabel	_kanaLabel;
		[SerializeField]
		private UILabel	_heightLabel;
		[SerializeField]
		private UILabel	_ageLabel;
		[SerializeField]
		private UILabel	_weightLabel;
		[SerializeField]
		private UILabel	_birthLabel;
		[SerializeField]
		private UILabel	_bloodLabel;
		[SerializeField]
		private UILabel	_dominantLabel;
		[SerializeField]
		private UILabel	_sizeLabel;
		[SerializeField]
		private UILabel	_starLabel;
		[SerializeField]
		private UILabel	_fromLabel;
		[SerializeField]
		private UILabel	_hobbyLabel;
		[SerializeField]
		private UILabel	_cvLabel;
		[SerializeField]
		private UILabel	_commentLabel;

		[SerializeField]
		private UISprite	_kanaFrame;
		[SerializeField]
		private UISprite	_heightFrame;
		[SerializeField]
		private UISprite	_agetFrame;
		[SerializeField]
		private UISprite	_weightFrame;
		[SerializeField]
		private UISprite	_birthFrame;
		[SerializeField]
		private UISprite	_bloodFrame;
		[SerializeField]
		private UISprite	_dominatFrame;
		[SerializeField]
		private UISprite	_sizeFrame;
		[SerializeField]
		private UISprite	_starFrame;
		[SerializeField]
		private UISprite	_fromFrame;
		[SerializeField]
		private UISprite	_hobbyFrame;
		[SerializeField]
		private UISprite	_cvFrame;

		[SerializeField]
		private UISprite	_kanaText;
		[SerializeField]
		private UISprite	_heightText;
		[SerializeField]
		private UISprite	_ageText;
		[SerializeField]
		private UISprite	_weightText;
		[SerializeField]
		private UISprite	_birthText;
		[SerializeField]
		private UISprite	_bloodText;
		[SerializeField]
		private UISprite	_dominatText;
		[SerializeField]
		private UISprite	_sizeText;
		[SerializeField]
		private UISprite	_starText;
		[SerializeField]
		private UISprite	_fromText;
		[SerializeField]
		private UISprite	_hobbyText;
		[SerializeField]
		private UISprite	_cvText;

		[SerializeField]
		private GameObject	_statusPanel;
		[SerializeField]
		private GameObject	_profilePanel;
		[SerializeField]
		private GameObject[] _switchButtons;

		[SerializeField]
		private GameObject				_cardObject;

		[SerializeField]
		private StageButton2D			_sinaiButton;
		[SerializeField]
		private GameObject				_voiceIconObject;
		[SerializeField]
		private GameObject				_commentFrame;

		private CardIcon				_cardIconScript;
		/// <summary>
		/// Holds an eDetailStatus as int. It starts at 0 (Status), matching the panels
		/// CreateDetailFrame shows.
		/// </summary>
		private int						_status;
		/// <summary>
		/// Index into _switchButtons of the tab currently drawn as on. It starts at 0, so the first
		/// element counts as the active tab until a switch happens.
		/// </summary>
		private int						_switchNum;
		private UISprite				_petitStageSprite;
		private bool					_voiceFlag;
		private int						_cardId;
		private MemberDetailCommentFrame _commonFrameScript;
		private Popup					_selectAnimePopupDialog;
		private SelectPlayHeartAnimePopupDialog _selectAnimeScript;
		/// <summary>
		/// Profile caption sprite names; {0:00} takes the attribute type, so attribute 2 gives
		/// "text_profile_02_001". The numeric suffixes do not follow the field order: size is 005
		/// and birth is 006.
		/// </summary>
		private	const string			KANA_TEXT = "text_profile_{0:00}_001";
		private const string			HEIGHT_TEXT = "text_profile_{0:00}_002";
		private const string			AGE_TEXT = "text_profile_{0:00}_003";
		private const string			WEIGHT_TEXT = "text_profile_{0:00}_004";
		private const string			BIRTH_TEXT = "text_profile_{0:00}_006";
		private const string			BLOOD_TEXT = "text_profile_{0:00}_008";
		private const string			DOMINANT_TEXT = "text_profile_{0:00}_009";
		private const string			SIZE_TEXT = "text_profile_{0:00}_005";
		private const string			STAR_TEXT = "text_profile_{0:00}_007";
		private const string			FROM_TEXT = "text_profile_{0:00}_010";
		private const string			HOBBY_TEXT = "text_profile_{0:00}_011";
		private const string			CV_TEXT = "text_profile_{0:00}_012";
		/// <summary>
		/// Frame sprites that SetFrameType chooses for attribute values 1, 2 and 3 respectively.
		/// </summary>
		private const string			CUTE_FRAME	= "plate_06_s";
		private const string			COOL_FRAME	= "plate_07_s";
		private const string			PASSION_FRAME = "plate_08_s";
		private const string			RARITY_ICON	= "icon_rarity_{0:00}";
		private const string			ATTRIBUTE_ICON = "icon_type_{0:00}";
		private const string			CARD_XL_ASSET = "card_{0:00000}_l.unity3d";
		/// <summary>
		/// Both paths use {0:000000} twice for the same id, so id 100001 gives
		/// "Card/100001/card/card_100001_l".
		/// </summary>
		private const string			CARD_L_PATH = "Card/{0:000000}/card/card_{0:000000}_l";
		private const string			CARD_PETIT_PATH = "Card/{0:000000}/petit/petit_{0:000000}";
		/// <summary>
		/// Characters per line passed to StageUtil.LineHeadWrap when the card comment is wrapped.
		/// </summary>
		private const int				CHARA_COMMENT_LINE_MAX_CHAR = 18;
		/// <summary>
		/// Base y of the character illustration. SetCardData divides it by
		/// ResourcesManager.TextureScaleRatio before applying it.
		/// </summary>
		private const float				PETIT_POSITION_Y = -47.0f;
		/// <summary>
		/// Tab labels with at least this many characters get their local x reset to 0 whenever the
		/// tab image is switched.
		/// </summary>
		private const int				LIMIT_TEXT_FIX_LENGTH = 6;			// テキスト文字数制限.

		private MasterCardData.CardData		_cardData;

		[SerializeField]
		private GalleryDetail				_galleryDetail;

		//--------------------------------
		// アイドル詳細画面表示処理
		//--------------------------------
		public void CreateDetailFrame()
		{
			// カード情報
			GameObject cardFrameObject = Instantiate( _cardIcon );
			// Assigning transform.parent keeps the world transform, so scale and position are
			// reset afterwards to fit the card slot exactly.
			cardFrameObject.transform.parent = _cardObject.transform;
			cardFrameObject.transform.localScale = Vector3.one;
			cardFrameObject.transform.localPosition = Vector3.zero;
			_cardIconScript = cardFrameObject.GetComponent<CardIcon>();
			_cardIconScript.SetActiveAll( false );
			_cardIconScript.SetCardFrame( 3 );

			_petitStageSprite = _petitStageObject.GetComponent<UISprite>();

			_commonFrameScript = _commentFrame.GetComponent<MemberDetailCommentFrame>();

			// The status panel starts visible, which agrees with the initial _status value of 0.
			_statusPanel.SetActive( true );
			_profilePanel.SetActive( false );
			_sinaiButton.isEnabled = true;
			_petitStageSprite.MakePixelPerfect();
		}

		//--------------------------------
		// 起動時
		//--------------------------------
		void Start()
		{
		}

		/// <summary>
		/// Supplies the dialog and script that OnButtonPressed uses for ButtonSinai. That branch
		/// dereferences both without a check, so this must be called first.
		/// </summary>
		public void SetSelectHeart( SelectPlayHeartAnimePopupDialog script, Popup popup )
		{
			_selectAnimeScript = script;
			_selectAnimePopupDialog = popup;
		}

		//--------------------------------
		// カードデータセット
		//--------------------------------
		public void SetCardData( MasterCardData.CardData cardData, System.Action callback = null )
		{
			// Both are kept for later handlers: _cardData for the dialog and the story view,
			// _cardId for voice playback and the profile jump.
			_cardData = cardData;
			_cardId = (int)_cardData.id;

			// カード
			string path = string.Format( CARD_L_PATH, cardData.id );
			Texture2D tex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>( path, true, false );
			_cardIconScript.SetTexture( tex );
			// Tapping the card icon now routes to CallbackOnClick, which changes to the profile
			// view.
			_cardIconScript.CallbackOnClick = CallbackOnClick;

			// イラスト
			string petiPath = string.Format( CARD_PETIT_PATH, cardData.id );
			// Same resource call as the card art, so card id 100001 loads
			// "Card/100001/petit/petit_100001".
			Texture2D petitTex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>( petiPath, true, false );
			_characterTexture.mainTexture = petitTex;
			// MakePixelPerfect sizes the widget to the texture before it is positioned.
			_characterTexture.MakePixelPerfect();

			Vector3 pos = _characterTexture.gameObject.transform.localPosition;
			MasterCardImagePosition.CardImagePosition cardImagePosition = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardImagePosition.Get( (int)cardData.id );
			// A master position entry only supplies x, divided by the scale ratio; without one, x
			// keeps its current value. Both branches set y to PETIT_POSITION_Y over the ratio, so
			// a ratio of 2 gives -23.5.
			if( cardImagePosition != null ){
				// 座標はマスタの方で決めれる仕様
				pos.x = (int)cardImagePosition.petitPositionX / ResourcesManager.TextureScaleRatio;
				pos.y = PETIT_POSITION_Y / ResourcesManager.TextureScaleRatio;
				_characterTexture.gameObject.transform.localPosition = pos;
			}
			else {
				pos.y = PETIT_POSITION_Y / ResourcesManager.TextureScaleRatio;
				_characterTexture.gameObject.transform.localPosition = pos;
			}

			// プチステージ
			int type = 0;
			// Rarity pairs map to stage tiers: 1–2 to 1, 3–4 to 2, 5–6 to 3, 7–8 to 4. Any other
			// rarity leaves type at 0.
			switch ( (int)_cardData.rarity )
			{
				case 1:
				case 2:
					type = 1; // N
					break;
				case 3:
				case 4:
					type = 2; // R
					break;
				case 5:
				case 6:
					type = 3; // SR
					break;
				case 7:
				case 8:
					type = 4; // SSR
					break;
			}
			// The sprite name joins attribute and tier, so attribute 3 with rarity 5 gives
			// "petit_stage_03_3".
			string petitStagePath = string.Format( "petit_stage_{0:00}_{1}", _cardData.attribute, type );
			_petitStageSprite.spriteName = petitStagePath;
			// Pixel-perfect sizing comes first; the scale ratio is then applied to x and y only,
			// and z stays 1.
			_petitStageSprite.MakePixelPerfect();
			float ratio = ResourcesManager.TextureScaleRatio;
			Vector3 scale = Vector3.one;
			scale.x = ratio;
			scale.y = ratio;
			_petitStageSprite.transform.localScale = scale;

			// アイドル名
			_charaNameLabel.text = _cardData.name;

			// パラメータ
			_hpLabel.text = _cardData.hpMin.ToString();
			_vocalLabel.text = _cardData.vocalMin.ToString();
			_danceLabel.text = _cardData.danceMin.ToString();
			_visualLabel.text = _cardData.visualMin.ToString();

			// センタースキル、スキル
			MasterLeaderSkillData.LeaderSkillData leaderSkill = null;
			// TryGetValue leaves the out variable null when the id is absent, and both skill
			// labels then show "---". The same pattern applies to the normal skill and the
			// character record below.
			SingletonMonoBehaviour<MasterDataManager>.instance.masterLeaderSkillData.dictionary.TryGetValue( (int)_cardData.leaderSkillId, out leaderSkill );
			_centerSkillLabel.text = leaderSkill != null ? (string)leaderSkill.name : "---";
			_centerSkillEffectLabel.text = leaderSkill != null ? (string)leaderSkill.explain : "---";

			MasterSkillData.SkillData skill = null;
			SingletonMonoBehaviour<MasterDataManager>.instance.masterSkillData.dictionary.TryGetValue( (int)cardData.liveSkillId, out skill );
			_skillLabel.text = skill != null ? (string)skill.skillName : "---";
			_skillEffectLabel.text = skill != null ? (string)skill.explain : "---";

			// アイドル詳細
			MasterCharaData.CharaData charaData = null;
			SingletonMonoBehaviour<MasterDataManager>.instance.masterCharaData.dictionary.TryGetValue( (int)_cardData.charaId, out charaData );
			_kanaLabel.text = charaData != null ? (string)charaData.nameKana : "---";
			_heightLabel.text = charaData != null ? charaData.height_text.ToString() : "---";
			_ageLabel.text = charaData != null ? charaData.age_text.ToString() : "---";
			_weightLabel.text = charaData != null ? charaData.weight_text.ToString() : "---";
			// Birth and size are built from parts, and each missing part gets its own placeholder.
			// With no record, birth shows "-月-日" and size shows "--/--/--".
			_birthLabel.text = ( charaData != null ? charaData.birth_month_text : "-月" ) + ( charaData != null ? charaData.birth_day_text : "-日" );
			_bloodLabel.text = charaData != null ? charaData.blood_type_text : "-型";
			_dominantLabel.text = charaData != null ? charaData.hand_text : "---";
			_sizeLabel.text = ( charaData != null ? charaData.body_size_1_text : "--" ) + "/" + ( charaData != null ? charaData.body_size_2_text : "--" ) + "/" + ( charaData != null ? charaData.body_size_3_text : "--" );
			_starLabel.text = charaData != null ? charaData.constellation_text : "---";
			_fromLabel.text = charaData != null ? charaData.home_town_text : "---";
			_hobbyLabel.text = charaData != null ? (string)charaData.favorite : "---";
			// The CV frame and label are hidden when there is no character record or its voice
			// text is empty; otherwise both are shown with the voice text.
			if(charaData == null || charaData.voice == (ObscuredString)string.Empty){
				_cvFrame.gameObject.SetActive(false);
				_cvLabel.gameObject.SetActive(false);
			}else{
				_cvFrame.gameObject.SetActive(true);
				_cvLabel.gameObject.SetActive(true);
				_cvLabel.text = charaData != null ? (string)charaData.voice : "---";
			}

			// フレームの切り替え
			SetFrameType( (int)_cardData.attribute );

			// レア度アイコン
			_rarityIcon.spriteName = string.Format( RARITY_ICON, _cardData.rarity );

			// コメント設定
			ulong key = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments.GetKey( (int)cardData.id,5,1 );
			// Get returns null when no comment exists for the key; the comment is then cleared and
			// voice is turned off.
			MasterCardComments.CardComments comments = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments.Get( key );
			if( comments != null ){
				// The text is fetched by the same key, then wrapped at CHARA_COMMENT_LINE_MAX_CHAR
				// characters per line.
				_commentLabel.text = StageUtil.LineHeadWrap( StageUtil.GetCardCommentWithInsert( key ), CHARA_COMMENT_LINE_MAX_CHAR );

				if( comments.isVoice == true ){
					_voiceIconObject.SetActive( true );
					// 声情報ロード.
					SingletonMonoBehaviour<AudioManager>.instance.LoadCardVoice( (int)cardData.id );

					// _voiceFlag gates PlayVoiceData. CallbackClick is only assigned here and is
					// not cleared in the other branches, but PlayVoiceData does nothing there
					// because it checks the flag.
					_voiceFlag = true;
					_commonFrameScript.CallbackClick = OnClickVoice;
				}
				else {
					_voiceIconObject.SetActive( false );
					_voiceFlag = false;
				}
			}
			else {
				_commentLabel.text = string.Empty;
				_voiceIconObject.SetActive( false );
				_voiceFlag = false;
			}

			// This sound effect plays on every call, before the optional callback.
			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( SoundDefine.eSeId.Tap_Long, false );

			// The callback runs last, after all textures, labels and voice state are set.
			if( callback != null ) {
				callback.Invoke();
			}
		}

		// タイプによる配色の変更
		private void SetFrameType( int attributeType )
		{
			// Values other than 1–3 leave the frame sprites unchanged. The attribute icon and
			// caption sprites below are still renamed from the same value, for example
			// "icon_type_02" and "text_profile_02_002" for attribute 2.
			switch ( attributeType )
			{
				case 1:
					_kanaFrame.spriteName = CUTE_FRAME;
					_heightFrame.spriteName = CUTE_FRAME;
					_agetFrame.spriteName = CUTE_FRAME;
					_weightFrame.spriteName = CUTE_FRAME;
					_birthFrame.spriteName = CUTE_FRAME;
					_bloodFrame.spriteName = CUTE_FRAME;
					_dominatFrame.spriteName = CUTE_FRAME;
					_sizeFrame.spriteName = CUTE_FRAME;
					_starFrame.spriteName = CUTE_FRAME;
					_fromFrame.spriteName = CUTE_FRAME;
					_hobbyFrame.spriteName = CUTE_FRAME;
					_cvFrame.spriteName = CUTE_FRAME;
					break;
				case 2:
					_kanaFrame.spriteName = COOL_FRAME;
					_heightFrame.spriteName = COOL_FRAME;
					_agetFrame.spriteName = COOL_FRAME;
					_weightFrame.spriteName = COOL_FRAME;
					_birthFrame.spriteName = COOL_FRAME;
					_bloodFrame.spriteName = COOL_FRAME;
					_dominatFrame.spriteName = COOL_FRAME;
					_sizeFrame.spriteName = COOL_FRAME;
					_starFrame.spriteName = COOL_FRAME;
					_fromFrame.spriteName = COOL_FRAME;
					_hobbyFrame.spriteName = COOL_FRAME;
					_cvFrame.spriteName = COOL_FRAME;
					break;
				case 3:
					_kanaFrame.spriteName = PASSION_FRAME;
					_heightFrame.spriteName = PASSION_FRAME;
					_agetFrame.spriteName = PASSION_FRAME;
					_weightFrame.spriteName = PASSION_FRAME;
					_birthFrame.spriteName = PASSION_FRAME;
					_bloodFrame.spriteName = PASSION_FRAME;
					_dominatFrame.spriteName = PASSION_FRAME;
					_sizeFrame.spriteName = PASSION_FRAME;
					_starFrame.spriteName = PASSION_FRAME;
					_fromFrame.spriteName = PASSION_FRAME;
					_hobbyFrame.spriteName = PASSION_FRAME;
					_cvFrame.spriteName = PASSION_FRAME;
					break;
			}

			// アトリビュートアイコン
			_attributeIcon.spriteName = string.Format( ATTRIBUTE_ICON, attributeType );

			// テキスト.
			_kanaText.spriteName = string.Format( KANA_TEXT, attributeType );
			_heightText.spriteName = string.Format( HEIGHT_TEXT, attributeType );
			_ageText.spriteName = string.Format( AGE_TEXT, attributeType );
			_weightText.spriteName = string.Format( WEIGHT_TEXT, attributeType );
			_birthText.spriteName = string.Format( BIRTH_TEXT, attributeType );
			_bloodText.spriteName = string.Format( BLOOD_TEXT, attributeType );
			_dominatText.spriteName = string.Format( DOMINANT_TEXT, attributeType );
			_sizeText.spriteName = string.Format( SIZE_TEXT, attributeType );
			_starText.spriteName = string.Format( STAR_TEXT, attributeType );
			_fromText.spriteName = string.Format( FROM_TEXT, attributeType );
			_hobbyText.spriteName = string.Format( HOBBY_TEXT, attributeType );
			_cvText.spriteName = string.Format( CV_TEXT, attributeType );
		}

		//--------------------------------
		// ステータスフィールドのボタンボタン初期化
		//--------------------------------
		public void OnClickTypeButton( GameObject button )
		{
			// Buttons are matched by GameObject name, not by reference, and only "StatusButton"
			// and "ProfileButton" have any effect.
			if( _switchButtons.Length == 0 ){
				return;
			}

			for( int loop = 0; loop < _switchButtons.Length; loop++ ){
				if( button.name == _switchButtons[ loop ].name ){
					switch( _switchButtons[ loop ].name ){
						case( "StatusButton" ):
							// The switch only runs when the other panel is shown, so tapping the
							// active tab does nothing. The previous tab is turned off through
							// _switchNum before _switchNum takes the new index; swapping those
							// steps would turn off the new tab instead.
							if( _status == (int)eDetailStatus.Profile ){
								_statusPanel.SetActive( true );
								_profilePanel.SetActive( false );
								_status = (int)eDetailStatus.Status;
								SetSwitchTypeImageOn( loop );
								SetSwitchTypeImageOff( _switchNum );
								_switchNum = loop;
							}
							break;
						case( "ProfileButton" ):
							if( _status == (int)eDetailStatus.Status ){
								_statusPanel.SetActive( false );
								_profilePanel.SetActive( true );
								_status = (int)eDetailStatus.Profile;
								SetSwitchTypeImageOn( loop );
								SetSwitchTypeImageOff( _switchNum );
								_switchNum = loop;
							}
							break;
					}
				}
			}
		}

		//--------------------------------
		// スイッチボタンの表示切り替え
		//--------------------------------
		void SetSwitchTypeImageOn( int switchNum )
		{
			StageButton2D button = _switchButtons[ switchNum ].GetComponent<StageButton2D>();
			// Index 0 uses the "tab_02_01" sprite and every other index uses "tab_02_03".
			if( switchNum == 0 ){
				button.normalSprite = "tab_02_01_on";
			}
			else{
				button.normalSprite = "tab_02_03_on";
			}

			// Passing true includes labels on inactive children, so every label under the button
			// is restyled as the active tab.
			UILabel[] drawers = button.GetComponentsInChildren<UILabel>( true );
			for( int loop = drawers.Length, i = 0; i < loop; ++ i ) {
				NGUISurpport.SetTextFormat( drawers[i], TextDefine.eFontSize.Size_18, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Tab );
				// Labels of LIMIT_TEXT_FIX_LENGTH (6) or more characters get their local x set to
				// 0; shorter labels keep their offset.
				if( drawers[i].text.Length >= LIMIT_TEXT_FIX_LENGTH )
				{
					Vector3 scale = drawers[i].transform.localPosition;
					scale.x = 0;
					drawers[i].transform.localPosition = scale;
				}
			}
		}

		void SetSwitchTypeImageOff( int switchNum )
		{
			StageButton2D button = _switchButtons[ switchNum ].GetComponent<StageButton2D>();
			if( switchNum == 0 ){
				button.normalSprite = "tab_02_01_off";
			}
			else{
				button.normalSprite = "tab_02_03_off";
			}

			UILabel[] drawers = button.GetComponentsInChildren<UILabel>( true );
			for( int loop = drawers.Length, i = 0; i < loop; ++ i ) {
				// Mirrors SetSwitchTypeImageOn with the off sprite, black text and the other tab
				// style.
				NGUISurpport.SetTextFormat( drawers[i], TextDefine.eFontSize.Size_18, TextDefine.eFontColor.Black, TextDefine.eTextType.White_Tab );
				if( drawers[i].text.Length >= LIMIT_TEXT_FIX_LENGTH )
				{
					Vector3 scale = drawers[i].transform.localPosition;
					scale.x = 0;
					drawers[i].transform.localPosition = scale;
				}
			}
		}

		//--------------------------------
		// アイドル詳細ボタンシャイ
		//--------------------------------
		public void OnButtonPressed( GameObject button )
		{
			// Dispatches by GameObject name; any other name does nothing.
			switch ( button.name )
			{
				case "ButtonSinai":
					// A playing voice is stopped before the animation dialog opens.
					if( SingletonMonoBehaviour<AudioManager>.instance.isPlayingVoice() ) {
						SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
					}
					if( CallbackOnDearness != null ) {
						CallbackOnDearness();
					}

					// 表示開始.
					_selectAnimeScript.Init( _cardData );
					_selectAnimePopupDialog.Open();
					_selectAnimeScript.SetIcon( _cardData );
					_selectAnimeScript.CallbackBackKeyFlag = SetBackKeyFlag;
					break;
				case "ButtonCommu":
					// Turns off the gallery detail's out animation and records IdolGalleryDetail
					// as the return view before the story select view opens for this card's
					// character.
					_galleryDetail._enableOutAnimation = false;
					TempData.GalleryTempData tempData = SingletonMonoBehaviour<TempData>.instance.galleryTempData;
					tempData.returnViewId = StageSceneDefine.eViewId.IdolGalleryDetail;
					Story.Manager.Instance.ChangeIdolStorySelectView( (int)_cardData.charaId );
					break;
			}
		}

		//--------------------------------
		// カード画像をクリックした時にプロフィールへ
		//--------------------------------
		public void CallbackOnClick( int cardIndex, int serialId )
		{
			// cardIndex and serialId are ignored; the card comes from _cardId set by SetCardData.
			// The return view and profile card id are written to temp data before the view change
			// so the profile view can read them.
			TempData.GalleryTempData tempData = SingletonMonoBehaviour<TempData>.instance.galleryTempData;
			tempData.returnViewId = StageSceneDefine.eViewId.IdolGalleryProfile;
			tempData.profileCardId = _cardId;
			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( SoundDefine.eSeId.Common_Enter, false );
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.IdolGalleryProfile, false );
		}

		//--------------------------------
		// 自己紹介台詞タップ時の処理
		//--------------------------------
		public void OnClickVoice()
		{
			PlayVoiceData();
		}

		//--------------------------------
		// ボイスデータ再生
		//--------------------------------
		public void PlayVoiceData()
		{
			// 声再生中なら停止する
			if( SingletonMonoBehaviour<AudioManager>.instance.isPlayingVoice() ) {
				// Any voice already playing is stopped before a new one starts.
				SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
			}
			// 自己紹介チェックに声が設定されていたら再生
			if( _voiceFlag == true ) {
				// Plays the Profile cue for _cardId, whose voice data SetCardData requested
				// through LoadCardVoice.
				SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceCard( _cardId, SoundDefine.eCardVoiceCueId.Profile, false );
			}
		}

		// BackKeyフラグ一時切り替え.
		public void SetBackKeyFlag( bool flag )
		{
			// Forwards the flag only when a subscriber is attached; otherwise the call has no
			// effect.
			if( CallbackBackKeyFlag != null ) {
				CallbackBackKeyFlag( flag );
			}
		}
	}
}
