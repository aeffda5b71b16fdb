/*
 * Shows the result of a card evolution: the evolved card's icon, name, rarity, attribute, bond,
 * level cap and stats with their gains over values saved before evolution, plus potentials, a
 * comment and a protect marker. CreateEvolutionResult must be called first, since it stores the
 * download manager and creates the card icon and bond icon that both setters use.
 * SetEvolutionResult reads the evolved card from work data by serial ID.
 * SetEvolutionTutorialResult builds the same screen from master data and also switches the first
 * card of unit 1 to its evolution ID. Taps on the card icon go to CallbackOnClick or
 * CallbackTutorialOnClick.
 */
using UnityEngine;
using System;

namespace Stage
{
	/// <summary>
	/// 画面遷移クラス メンバーを衣装強化画面
	/// </summary>
	public class MemberEvolutionResult : ViewBase
	{
		/// <summary>
		/// _nowDefaultString formats the current bond with a trailing slash and _defaultString the
		/// maximum, so 35 and 50 show as "35/" and "50" in two labels.
		/// </summary>
		private const string _nowDefaultString = "{0}/";
		private const string _defaultString = "{0}";
		private const string NONE_TEXT = "---";

		/// <summary>
		/// Used in SetVoiceIcon as the per-line limit passed to StageUtil.LineHeadWrap.
		/// </summary>
		private const int CHARA_COMMENT_LINE_MAX_CHAR = 32;  //キャラのコメント一行の最大文字数

		#region declaration delegate
		/// <summary>アイドルボタン タップ時のコールバック定義</summary>
		public delegate void CallbackOnClickFunc( int cardIndex, int serialId );

		public delegate void CallbackTutorialOnClickFunc( int cardId, int love );
		#endregion

		private GameObject _cardIconObject;  //カードのgameObject参照
		private CardIcon _cardIconScript;  //カードの関数

		public CallbackOnClickFunc CallbackOnClick;  //押されたらイベント。

		public CallbackTutorialOnClickFunc CallbackTutorialOnClick;  //押されたらイベント。

		private MemberCardDownloadManager _manager = null;  //ダウンローダーの参照
		[SerializeField] private GameObject _cardIcon = null;
		[SerializeField] private GameObject _cardObject = null;  //カード表示場所。
		[SerializeField] private UISprite _attributeIcon;  //カードの属性
		[SerializeField] private UISprite _rarityIcon;  //カードのレア度
		[SerializeField] private UILabel _characterLabel;  //名前
		[SerializeField] private UILabel _nowDearnessLabel;  // 絆値
		[SerializeField] private UILabel _maxDearnessLabel;  // 絆Max値
		[SerializeField] private UILabel _levelLabel;  // レベル
		[SerializeField] private UILabel _hpLabel;  // HP
		[SerializeField] private UILabel _vocalLabel;  // VOCAL
		[SerializeField] private UILabel _danceLabel;  // DANCE
		[SerializeField] private UILabel _visualLabel;  // VISUAL

		/// <summary>
		/// Slot order is 0 vocal, 1 dance, 2 visual, 3 life; both setters touch all four, so each
		/// must be assigned.
		/// </summary>
		[SerializeField] private UILabel[] _potentialText = new UILabel[4];  // ポテンシャルの上昇値
		[SerializeField] private UILabel _commentLabel;  // 感想文
		[SerializeField] private ViewInOutAnime _viewRightIn = null;   //右側の詳細と入れ替え
		[SerializeField] private GameObject _loveIconPrefab = null;
		[SerializeField] private GameObject _loveSpriteObject = null;  //挿入場所
		[SerializeField] private GameObject _voiceIcon = null;  //ボイスアイコン
		[SerializeField] private GameObject _protectIcon = null;  //保護アイコン
		private LoveIcon _loveIconScript;  //絆アイコンの挿入する関数

		/// <summary>
		/// リザルト表示を作成する
		/// </summary>
		/// <param name="manager">マネージャークラス</param>
		public void CreateEvolutionResult( MemberCardDownloadManager manager )
		{
			this._manager = manager;

			// Both setters rely on _cardIconScript, _loveIconScript and _manager set here, so this
			// must run before them.
			this._cardIconObject = UnityEngine.Object.Instantiate( _cardIcon );
			_cardIconObject.transform.parent = _cardObject.transform;  //カードを表示させる場所に移動。
			_cardIconObject.transform.localPosition = Vector3.zero;
			_cardIconObject.transform.localScale = Vector3.one;
			_cardIconScript = _cardIconObject.GetComponent<CardIcon> ();

			// 最初はカード画像をOffしておく
			_cardIconScript.SetActiveAll( false );
			_cardIconScript.SetCardFrame( 3 );

			GameObject loveInstance = NGUITools.AddChild( _loveSpriteObject, _loveIconPrefab );  //作る
			_loveIconScript = loveInstance.GetComponent<LoveIcon>();  //絆アイコンのセット

		}

		/// <summary>
		/// 画像を入れ込んでいく。最後のリザルト画面で使用します。
		/// </summary>
		public void SetEvolutionResult( int serialId, int cardId )
		{
			// get before status
			TempData.EvolutionTempData temp = SingletonMonoBehaviour<TempData>.instance.evolutionTemp;
			MasterDataManager master = SingletonMonoBehaviour<MasterDataManager>.instance;
			// These static texts are used as format strings: _status receives (value, gain) and
			// _lv receives (level, level cap, cap gain).
			string _status = master.GetStaticText( StaticText.TextId.Idle0116 );
			string _lv = master.GetStaticText( StaticText.TextId.Idle0117 );

			// 変化度が強いためキャラ情報は変更後の値を参照
			WorkCardData.CardData cardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial( serialId );

			// 変わった後のものを参照しておく
			this._manager.RequestGetTexture ( (int)cardData.GetCardId(), (Texture2D texture, int id) => 
			{
				// 処理の最中にダウンロード失敗などしてダイアログが復活して、その後OKでダウンロードが成功したらここが呼ばれてしまうので。
				if( (int)cardData.GetCardId() == id )
				{
					this._cardIconScript.SetTexture( texture );
				}
			}, 2 );

			// カードをタップしたときのコールバック
			this._cardIconScript.CallbackOnClick = new CardIcon.DelegataFunc ( CallbackFromCard );
			_cardIconScript.serialId = serialId;

			_characterLabel.text = (string)cardData.GetName();  //キャラ名前のセット

			_nowDearnessLabel.text = string.Format( _nowDefaultString, cardData.love );  //絆値のセット
			_maxDearnessLabel.text = string.Format( _defaultString, cardData.GetLoveMax() );  //絆Max値のセット

			_attributeIcon.spriteName = string.Format( "icon_type_{0:00}", cardData.GetAttribute() );
			_rarityIcon.spriteName = string.Format( "icon_rarity_{0:00}", cardData.GetRarity() );

			// The level cap gain compares the evolved card's base max level with that of the
			// rarity saved before evolution; e.g. 70 now and 50 before shows a gain of 20.
			MasterCardRarity.CardRarity before = master.masterCardRarity.dictionary[(int)temp.beforeRarity];
			int levelDiff = (int)cardData.GetBaseMaxLevel() - (int)before.baseMaxLevel;
			_levelLabel.text = string.Format( _lv, cardData.level, cardData.GetBaseMaxLevel(), levelDiff );  //キャラレベルのセット

			// Each gain is the evolved value minus the value stored in TempData before evolution,
			// e.g. HP 5000 now and 4200 before gives 800; GetParam 0–3 feed the HP, vocal, dance
			// and visual labels.
			int diffHp = (int)cardData.GetParam( 0 ) - (int)temp.beforeHp;
			_hpLabel.text = string.Format( _status, cardData.GetParam( 0 ), diffHp );  //ヘルスのセット

			int diffVocal = (int)cardData.GetParam( 1 ) - (int)temp.beforeVocal;
			_vocalLabel.text = string.Format( _status, cardData.GetParam( 1 ), diffVocal );  //ボーカルのセット

			int diffDance = (int)cardData.GetParam( 2 ) - (int)temp.beforeDance;
			_danceLabel.text = string.Format( _status, cardData.GetParam( 2 ), diffDance );  //ダンスのセット

			int diffVisual = (int)cardData.GetParam( 3 ) - (int)temp.beforeVisual;
			_visualLabel.text = string.Format( _status, cardData.GetParam( 3 ), diffVisual );  //ビジュアルのセット

			// The comment is looked up from temp.cardId, not from the cardId parameter or the
			// evolved card.
			SetVoiceIcon( (int)temp.cardId );  // 感想文のセット、ボイスアイコン表示設定

			_loveIconScript.SetLoveSpriteIcon( (int)cardData.love, (int)cardData.GetLoveMax() );

			// All potential labels are hidden first so values from an earlier call do not remain;
			// each is shown again only when its level is above zero.
			for( int i = 0; i < 4; i++ )
			{
				_potentialText[i].gameObject.SetActive( false );
			}
			// Skipped when no chara data is loaded; otherwise the card's chara must be in the
			// dictionary, or the indexer throws KeyNotFoundException.
			if( SingletonMonoBehaviour<WorkDataManager>.instance.charaData.dictionary.Count > 0 )
			{
				int _charaId = (int)cardData.GetCharaId();
				WorkCharaData.CharaData charaData = SingletonMonoBehaviour<WorkDataManager>.instance.charaData.dictionary[_charaId];
				if( (int)charaData.potentialVocalLevel > 0 )
				{
					_potentialText[0].gameObject.SetActive( true );
					_potentialText[0].text = charaData.potentialVocalLevel.ToString();  //Vポテンシャルのセット
				}
				if( (int)charaData.potentialDanceLevel > 0 )
				{
					_potentialText[1].gameObject.SetActive( true );
					_potentialText[1].text = charaData.potentialDanceLevel.ToString();  //Dポテンシャルのセット
				}
				if( (int)charaData.potentialVisualLevel > 0 )
				{
					_potentialText[2].gameObject.SetActive( true );
					_potentialText[2].text = charaData.potentialVisualLevel.ToString();  //Vポテンシャルのセット
				}
				if( (int)charaData.potentialLifeLevel > 0 )
				{
					_potentialText[3].gameObject.SetActive( true );
					_potentialText[3].text = charaData.potentialLifeLevel.ToString();  //Lポテンシャルのセット
				}
			}

			// 保護状態かどうかチェック
			this.SetProtectIcon( cardData.isProtect );
		}

		public void SetEvolutionTutorialResult( int cardId )
		{
			// get before status
			TempData.EvolutionTempData temp = SingletonMonoBehaviour<TempData>.instance.evolutionTemp;
			MasterDataManager master = SingletonMonoBehaviour<MasterDataManager>.instance;
			string _status = master.GetStaticText( StaticText.TextId.Idle0116 );
			string _lv = master.GetStaticText( StaticText.TextId.Idle0117 );

			// TempDataのカードはチュートリアル用にcardId(1つ前)なので、master参照
			MasterCardData.CardData cardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData( cardId );
			// cardAfter is the rarity of the evolved card and cardBase the rarity of
			// temp.baseCardId, so bond shows base max love over evolved max love, and level shows
			// 1 over the evolved level cap.
			MasterCardRarity.CardRarity cardAfter = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardRarity.dictionary[(int)cardData.rarity];

			// 変わった後のものを参照しておく
			this._manager.RequestGetTexture ( (int)cardData.id, (Texture2D texture, int id) => 
			                                 {
				// 処理の最中にダウンロード失敗などしてダイアログが復活して、その後OKでダウンロードが成功したらここが呼ばれてしまうので。
				if( (int)cardData.id == id )
				{
					this._cardIconScript.SetTexture( texture );
				}
			}, 2 );

			// カードをタップしたときのコールバック
			this._cardIconScript.CallbackOnCardPress = new CardIcon.DelegateFuncCardPress( CallbackTutorialFromCard );
			// In the tutorial, icon presses arrive through CallbackOnCardPress with the card ID
			// instead of the serial-based CallbackOnClick.
			_cardIconScript.cardId = cardId;

			MasterCardData.CardData baseData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.dictionary[(int)temp.baseCardId];
			MasterCardRarity.CardRarity cardBase = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardRarity.dictionary[(int)baseData.rarity];
			_characterLabel.text = (string)cardData.name;  //キャラ名前のセット

			_nowDearnessLabel.text = string.Format( _nowDefaultString, cardBase.maxLove );  //絆値のセット
			_maxDearnessLabel.text = string.Format( _defaultString, cardAfter.maxLove );  //絆Max値のセット

			_attributeIcon.spriteName = string.Format( "icon_type_{0:00}", cardData.attribute );
			_rarityIcon.spriteName = string.Format( "icon_rarity_{0:00}", cardData.rarity );

			int _levelDiff = (int)cardAfter.baseMaxLevel - (int)cardBase.baseMaxLevel;
			_levelLabel.text = string.Format( _lv, 1, cardAfter.baseMaxLevel, _levelDiff );  //キャラレベルのセット

			// Tutorial stats are the evolved card's minimum values from master data minus the
			// before values in TempData.
			int _diffHp = (int)cardData.hpMin - (int)temp.beforeHp;
			_hpLabel.text = string.Format( _status, cardData.hpMin, _diffHp );  //ヘルスのセット

			int _diffVocal = (int)cardData.vocalMin - (int)temp.beforeVocal;
			_vocalLabel.text = string.Format( _status, cardData.vocalMin, _diffVocal );  //ボーカルのセット

			int _diffDance = (int)cardData.danceMin - (int)temp.beforeDance;
			_danceLabel.text = string.Format( _status, cardData.danceMin, _diffDance );  //ダンスのセット

			int _diffVisual = (int)cardData.visualMin - (int)temp.beforeVisual;
			_visualLabel.text = string.Format( _status, cardData.visualMin, _diffVisual );  //ビジュアルのセット

			SetVoiceIcon( (int)temp.cardId );  // 感想文のセット、ボイスアイコン表示設定

			_loveIconScript.SetLoveSpriteIcon( (int)cardBase.maxLove, (int)cardAfter.maxLove );

			// Updates work data for the first card of unit 1: when its evolution ID is above zero,
			// its card ID is replaced by that ID. Exp and love are read before SetCardId and
			// written back afterwards, and step receives the value read from starLessonStep.
			WorkUnitData.UnitData unitData = SingletonMonoBehaviour<WorkDataManager>.instance.unitData.dictionary[1];
			WorkCardData.CardData workCardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial( (int)unitData.GetUnitSerial( 0 ) );

			if( (int)workCardData.GetEvolutionId() > 0 )
			{
				int _exp = (int)workCardData.exp;
				int _step = (int)workCardData.starLessonStep;
				int _love = (int)workCardData.love;
				workCardData.SetCardId( (int)workCardData.GetEvolutionId() );
				workCardData.exp = _exp;
				workCardData.step = _step;
				workCardData.love = _love;
			}

			for( int i = 0; i < 4; i++ )
			{
				_potentialText[i].gameObject.SetActive( false );
			}

			// チュートリアル時は必要なし
			_protectIcon.SetActive( false );
		}

		/// <summary>
		/// 特訓保護挿入
		/// </summary>
		/// <param name="isProtect">If set to <c>true</c> is protect.</param>
		public void SetProtectIcon( bool isProtect )
		{
			// In the end the icon is active exactly when isProtect is true.
			this._protectIcon.SetActive( false );
			
			if( isProtect == true )
			{
				this._protectIcon.SetActive( true );
			}
		}

		/// <summary>
		/// RightサークルIn/Out制御クラスを返す.
		/// </summary>
		public ViewInOutAnime GetViewRightAnime()
		{
			return this._viewRightIn;
		}

		/// <summary>
		/// CALLBACK：カード情報タップ
		/// </summary>
		/// <param name="cardIndex">カードリスト内index.</param>
		/// <param name="serialId">カードシリアルID.</param>
		public void CallbackFromCard( int cardIndex, int serialId )
		{
			// MVCのCへ
			if( this.CallbackOnClick != null )
			{
				int card_index = cardIndex;
				int serial_id = serialId;
				this.CallbackOnClick ( card_index, serial_id );
			}
		}

		public void CallbackTutorialFromCard( int cardId )
		{
			// MVCのCへ
			if( this.CallbackTutorialOnClick != null )
			{
				TempData.EvolutionTutorialTempData temp = SingletonMonoBehaviour<TempData>.instance.evolutionTutorialTemp;
				// Passes the max love of the tutorial card's rarity, the same lookup
				// MemberEvolutionList makes for its tutorial plate.
				MasterCardRarity.CardRarity list = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardRarity.dictionary[
					(int)temp.cardData.rarity
				];
				this.CallbackTutorialOnClick( cardId, (int)list.maxLove );
			}
		}

		/// <summary>
		/// 感想文の挿入と、voiceアイコンの表示切替
		/// </summary>
		private void SetVoiceIcon( int cardId )
		{
			// The key is built from the card ID and two fixed arguments. The comment text is
			// wrapped at CHARA_COMMENT_LINE_MAX_CHAR per line, and the voice icon is shown only
			// when that comment has isVoice set.
			ulong commentKey = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments.GetKey( cardId, 5, 1 );
			this._commentLabel.text = StageUtil.LineHeadWrap( StageUtil.GetCardCommentWithInsert( commentKey ), CHARA_COMMENT_LINE_MAX_CHAR );
			MasterCardComments.CardComments comments = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments.Get( commentKey );
			if( comments.isVoice )
			{
				this._voiceIcon.SetActive( true );
			}
			else
			{
				this._voiceIcon.SetActive( false );
			}
		}
	}
}
