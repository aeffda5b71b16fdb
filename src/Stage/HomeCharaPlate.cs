/*
 * Drives the home-screen character plate. It places up to five favorited cards into display slots
 * and shows the current card's name, place and comment, with either a stand picture or a full card
 * background. It also plays card or character voices. Initialize maps the favorite list into slots
 * and shows the first favorite; after that, Prev and Next (buttons or a horizontal drag) cycle
 * through filled slots, and a tap plays a touch voice. Update runs two frame counters: one replays
 * an idle line after a quiet spell, and the other marks the player as idle so the next SetChara
 * plays a special voice. A _frameCounter of -1, set by SetFullDisp, freezes counting, character
 * changes, drags, taps and change animations.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	/// <summary>
	/// MonoBehaviour whose private OnClick, OnDrag, OnDragStart and OnDragEnd methods match NGUI
	/// event message names, so NGUI can deliver touch events to them by name.
	/// </summary>
	public class HomeCharaPlate : MonoBehaviour
	{
		/// <summary>
		/// カード背景テクスチャ用の基本パス.
		/// </summary>
		private const string STR_CARD_BG_PATH = "Card/{0:D6}/bg/bg_{1:D6}";
		/// <summary>
		/// カード背景テクスチャ用の基本パス（縦長）.
		/// </summary>
		private const string STR_CARD_BG_VERTICAL_PATH = "Card/{0:D6}/bg/bg_{1:D6}_{2:D2}";
		
		/// <summary>
		/// Sort offset given to each of the three slide animations built in Initialize.
		/// </summary>
		private const int ANIME_SORT_ORDER = 20000;								//!< UIパネルとの順番
		private const string ANIME_START_NAME = "in";							//!< アニメーション名

		//! アニメーションファイルのパス
		private const string ANIME_PATH = "Anime/MyStudio/pf_fl_mys_slideEff_{0:00}";

		/// <summary>
		/// Per-line character limit handed to StageUtil.LineHeadWrap in GetCharaComment.
		/// </summary>
		private const int CHARA_COMMENT_LINE_MAX_CHAR = 13;//!<　文字の表示最大

		/// <summary>
		/// Set once a drag has switched characters, so one drag gesture changes at most one
		/// character; OnDragStart clears it.
		/// </summary>
		private bool _isMoved = false;							//!< 移動したかどうか

		[SerializeField]
		private UITexture _charaStand;								//!< 立ち絵
		[SerializeField]
		private UISprite _voiceIconOff;								//!< ボイスを出していないアイコン
		[SerializeField]
		private UISprite _voiceIconOn;								//!< ボイスを出しているアイコン
		[SerializeField]
		private UILabel _labelName;									//!< カード名ラベル
		[SerializeField]
		private UILabel _labelComment;								//!< カードセリフラベル
		[SerializeField]
		private UILabel _labelPlace;							    //!< カード場所ラベル
		[SerializeField]
		private GameObject _flashAnimeObject;						//!< フラッシュアニメの親オブジェクト

		private const float VISIABLE = 1.0f;						//!< 表示
		private const float UNVISIABLE = 0.0f;						//!< 非表示

		private const int VOICE_MAX_RATE = 100;						//!< ボイス出現率最大
		/// <summary>
		/// SetChara rolls 0-99: rolls above 20 (79 of 100) play a card voice, and rolls 0-20 (21 of
		/// 100) try a character voice.
		/// </summary>
		private const int CHARA_VOICE = 20;							//!< カードボイス出現率

		/// <summary>
		/// Marker entry in _voiceList meaning a time-of-day voice; PlayCharaVoice replaces it with
		/// the actual time zone value when it is chosen.
		/// </summary>
		private const int CHARA_TIME_VOICE = 1;						//!< キャラ時間ボイス
		private bool _isTouchFlag = false;							//!< タッチして再生しているか

		/// <summary>
		/// Frames of silence before Update calls WaitVoice to play another idle line; the counter
		/// only advances while no voice is playing.
		/// </summary>
		private const int CHARA_WAIT_COUNT = 210;					//!< 最初に触らないとき
		/// <summary>
		/// Frames before the player counts as idle; reaching it sets _isNeglectVoice, so the next
		/// SetChara plays character voice type 8.
		/// </summary>
		private const int CHARA_NEGLECT_WAIT_COUNT = 2000;			//!< ボイスを放置するカウント

		private const int CHARA_TOUCH_MAX_RATE = 100;				//!< ボイス出現率最大(タッチ)
		/// <summary>
		/// Touch rolls 0-99 below 50 pick the emotional range of card voices; 50 and above pick the
		/// normal range.
		/// </summary>
		private const int CHARA_TOUCH_VOICE = 50;					//!< カードボイス出現率(タッチ)


		/*!
		  ボイスコメント
		 */
		System.Action _resetFadeOutFunc = null;						//!< リセットフェードアウト関数

		private const string PLACE_ANIM_FILE = "Anime/MyStudio/pf_fl_mys_place_00";		//!< 場所からやってくるアニメファイル
		private const string VOICE_ANIM_FILE = "Anime/MyStudio/pf_fl_mys_voice_00";		//!< キャラからの吹き出しアニメファイル

		private const int PLACE_ANIME_SORT_ORDER = 1000;			//!< 場所からの吹き出しのソートオーダー
		private const int VOICE_ANIME_SORT_ORDER = 1100;			//!< ボイスの吹き出しのソートオーダー

		/// <summary>
		/// Indexed by favorite position, not display slot, and says whether that card shows its
		/// series id; display slots read it through GetChangeFlag.
		/// </summary>
		CodeStage.AntiCheat.ObscuredTypes.ObscuredBool[] _changeFlagList = null;		//!< フィルター適用フラグリスト

		/// <summary>
		/// Number of entries ever stored in _voiceList; PlayCharaVoice overwrites these in place
		/// before appending new ones.
		/// </summary>
		private int _voiceCount = 0;							//<! ボイスの個数

		/// <summary>
		/// Current display slot 0-4; it stays -1 after Initialize if no favorite is set.
		/// </summary>
		private int _index = 0;									//!< インデクス
		/// <summary>
		/// Indexed by display slot; 0 marks an empty slot, which Prev, Next and SetChara skip.
		/// </summary>
		private int[] _cardId = new int[5];						//!< カードID
		private int[] _serialId = new int[5];					//!< シリアルID
		
		/// <summary>
		/// Three slide animations built in Initialize; PlayChangeAnim plays one of them at random
		/// on each character change.
		/// </summary>
		private MelvefenPlayer[] _flashAnimeList = new MelvefenPlayer[3];			//!< フラッシュアニメ
		private Vector3 ANIME_SCALE = Vector3.one;								//!< アニメーションの拡大率

		List<int> _voiceList = new List<int>();									//!< ボイスリスト

		/// <summary>
		/// Last card voice type (1-based); PlayCardVoice steps past it so the same line is not
		/// picked twice in a row.
		/// </summary>
		private int _beforeType = 0;											//!< 前回選択したコメント
		private int _beforeCharaVoiceType = 0;									//!< 前回選択したキャラクターボイス

		/// <summary>
		/// Idle-voice timer. The value -1 is the full-screen freeze state, which Update, SetChara,
		/// PlayChangeAnim and OnDrag all check.
		/// </summary>
		private int _frameCounter = 0;											//!< フレームカウンタ
		/// <summary>
		/// Idle timer; it is held while _isNeglectVoice is pending, and TouchVoice resets it.
		/// </summary>
		private int _franeNeglectCounter = 0;									//!< 放置する用のフレームカウンタ

		/// <summary>
		/// True from starting a voice until Update sees AudioManager report that nothing is
		/// playing.
		/// </summary>
		bool _isPlayingVoice = false;											//!< ボイスが再生中かどうか

		/// <summary>
		/// Whether the last line chosen was a character voice; it lets PlayCharaVoice fall back to
		/// a card voice instead of repeating its only candidate.
		/// </summary>
		private bool _isCharaVoice = false;										//!< キャラクターボイスが再生されたかどうか

		private bool _enableUpdate = true;										//!< アップデートを有効にするフラグ

		private bool _isNeglectVoice = false;									//!< 放置したかどうか

		private Vector3 _baseCharaPosition = Vector3.zero;						//!< キャラ立ち絵の基本座標

		/// <summary>
		/// Whether the current card has voice data; SetFullDisp uses it to decide whether to show
		/// the voice icon again.
		/// </summary>
		private bool _voiceFlag = false;										//!< カードボイスがあるかどうかのフラグ

		private bool _isOnDrag = false;											//!< ドラッグ中かどうか

		public bool isOnDrag{
			get {
				return this._isOnDrag;
			}
		}

		/// <summary>
		/// Only the x component accumulates, and it is reset at each drag start.
		/// </summary>
		private Vector2 _dragDist = Vector2.zero;								//!< ドラッグの傾き

		/*
		 * Unity Methods
		 */

		/// <summary>
		/// 起動
		/// </summary>
		void Awake ()
		{
		}

		/// <summary>
		/// 初期化
		/// </summary>
		void Start ()
		{
		}

		/// <summary>
		/// Must run before the plate is used: it fills the slot arrays, loads voices, builds the
		/// animations and shows the first favorite. isVoice is passed on to that first SetChara.
		/// </summary>
		public void Initialize( bool isVoice = true){
			WorkDataManager workDataManager = WorkDataManager.instance;
			WorkCardData workCardData = workDataManager.cardData;
			MasterCardComments masterCardComments = MasterDataManager.instance.masterCardComments;

			ObscuredInt[] _favoriteList = WorkDataUtil.GetFavoriteUnitData();

			_changeFlagList = workDataManager.favoriteData.GetFavoriteChangeFlagList();

			_index = -1;

			// Favorite i goes to display slot 0, 4, 1, 3, 2 in turn; GetChangeFlag holds the
			// inverse of this mapping.
			for( int i = 0; i < 5; i++){

				int index = -1;

				if (i == 0) {
					index = 0;
				} else if (i == 1) {
					index = 4;
				} else if (i == 2) {
					index = 1;
				} else if (i == 3) {
					index = 3;
				} else if (i == 4) {
					index = 2;
				}

				//お気に入りしているか
				if ((int)_favoriteList[i] > 0) {
					// The first filled favorite in favorite order, not slot order, becomes the
					// starting slot.
					if ( _index == -1){
						_index = index;
					}

					WorkCardData.CardData favoriteCard = workCardData.GetCardDataWithSerial( (int)_favoriteList[i]);

					//表示カードID選択
					int cardId = 0;
					// With the change flag set, the series id replaces the card id, and that id
					// drives every later master lookup for the slot.
					if (_changeFlagList[i]) {
						cardId = (int)favoriteCard.GetSeriesId();
					} else {
						cardId = (int)favoriteCard.GetCardId();
					}
					_cardId[index] = cardId;
					_serialId[index] = (int)favoriteCard.serialId;

					//カードボイスが再生されているか確認
					ulong commentKey = masterCardComments.GetKey( cardId, 1, 1);
					MasterCardComments.CardComments commentData = masterCardComments.Get( commentKey);

					//カードボイスと一旦このカードのキャラクターボイスをロード
					if( commentData.isVoice){
						SingletonMonoBehaviour<AudioManager>.instance.LoadCardVoice( cardId);
						SingletonMonoBehaviour<AudioManager>.instance.LoadCharaVoice( (int)favoriteCard.GetCharaId());
						_voiceFlag = true;
					} else {
						_voiceFlag = false;
					}
				}
			}

			for (int i = 0; i < _flashAnimeList.Length; i++) {
				// ANIME_PATH is formatted with 0, 1 and 2; each instance is parented under
				// _flashAnimeObject and kept inactive until played.
				_flashAnimeList[i] = (GameObject.Instantiate( SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject( string.Format( ANIME_PATH, i), true)) as GameObject).GetComponent< MelvefenPlayer>();
				_flashAnimeList[i].sortOffset = ANIME_SORT_ORDER;
				GameObjectUtility.SetTransformParent( _flashAnimeList[i].gameObject, _flashAnimeObject.transform);
				_flashAnimeList[i].SetScale( ANIME_SCALE);
				_flashAnimeList[i].gameObject.SetActive( false);
			}

			_voiceIconOn.gameObject.SetActive( false);
			_enableUpdate = true;

			// Cached before SetChara because StageUtil.SetImagePosition places the stand relative
			// to this base position on every change.
			_baseCharaPosition = _charaStand.gameObject.transform.localPosition;

			//キャラクターのセット
			SetChara( _index, isVoice);
		}

		/// <summary>
		/// 更新
		/// </summary>
		void Update ()
		{
			if (!_enableUpdate) {
				return;
			}

			// Counts only while not frozen and silent; after more than 210 frames WaitVoice runs,
			// and SetChara resets the counter to 0.
			if( _frameCounter >= 0 && !_isPlayingVoice){
				_frameCounter++;

				if( _frameCounter > CHARA_WAIT_COUNT){
					WaitVoice();
				}
			}

			// After 2000 frames the idle flag is raised and the counter restarts, but it stays
			// paused until SetChara consumes the flag.
			if( _franeNeglectCounter >= 0 && !_isNeglectVoice){
				_franeNeglectCounter++;

				if( _franeNeglectCounter > CHARA_NEGLECT_WAIT_COUNT){
					_isNeglectVoice = true;
					_franeNeglectCounter = 0;
				}
			}

			// When playback ends, the quiet-time counter restarts from 0 so the next idle line
			// waits a full 210 frames; in the freeze state it stays -1.
			if( _isPlayingVoice && !SingletonMonoBehaviour<AudioManager>.instance.isPlayingVoice()){
				_isPlayingVoice = false;

				if( _frameCounter >= 0){
					_frameCounter = 0;
				}
			}
		}

		/// <summary>
		/// 戻るボタンタップ.
		/// </summary>
		public void OnClickButtonL(){
			Prev();
		}

		/// <summary>
		/// 進むボタンタップ
		/// </summary>
		public void OnClickButtonR(){
			Next();
		}

		/// <summary>
		/// 前へ
		/// </summary>
		public void Prev(){
			// Steps backwards with wrap-around (0 to 4) until a filled slot is found; if all slots
			// are empty, it stops after 5 steps where it began.
			int counter = 0;

			//キャラクター名が存在するまでループ
			while (true) {
				_index--;

				if (_index < 0) {
					_index = 4;
				}

				if (_cardId [_index] > 0) {
					break;
				}

				counter++;

				if (counter >= 5) {
					break;
				}
			}

			// Clears the touch flag so the card voice comes from the idle range; the forced
			// SetChara interrupts any voice that is playing.
			_isTouchFlag = false;

			//キャラクターのセット
			SetChara( _index, true, true);

			//アニメーション
			PlayChangeAnim();

			if(_resetFadeOutFunc != null ){
				_resetFadeOutFunc();
			}
		}

		/// <summary>
		/// 次へ
		/// </summary>
		public void Next(){
			// Same as Prev but moving forward, wrapping from 4 to 0.
			int counter = 0;

			//キャラクター名が存在するまでループ
			while (true) {
				_index++;

				if( _index >= 5){
					_index = 0;
				}

				if( _cardId[ _index] > 0){
					break;
				}

				counter++;

				if( counter >= 5){
					break;
				}
			}

			_isTouchFlag = false;

			//キャラクターのセット
			SetChara( _index, true, true);

			//アニメーション
			PlayChangeAnim();

			if(_resetFadeOutFunc != null ){
				_resetFadeOutFunc();
			}
		}

		/// <summary>
		/// ボイス待機
		/// </summary>
		public void WaitVoice(){
			// Idle voice: the touch flag is off and playback is not forced, so a voice that is
			// still playing is not cut off.
			_isTouchFlag = false;

			SetChara( _index);
		}

		/// <summary>
		/// タッチボイス
		/// </summary>
		public void TouchVoice(){
			// A touch also counts as activity, so the idle counter restarts.
			_isTouchFlag = true;

			_franeNeglectCounter = 0;

			SetChara( _index, true, true);
		}

		/// <summary>
		/// 立ち絵の取得
		/// </summary>
		/// <returns>UITextureの立ち絵</returns>
		public UITexture GetCharaStand(){
			return _charaStand;
		}

		/// <summary>
		/// スタンド時のカードIDを取得
		/// </summary>
		/// <returns>スタンド時のカードID</returns>
		public int GetStandCardId(){
			// Returns 0 for an empty slot.
			return _cardId[_index];
		}

		/// <summary>
		/// コンポーネントのアップデートを設定
		/// </summary>
		/// <param name="enable">アップデートの可否</param>
		public void SetEnableUpdate( bool enable){
			// Re-enabling also restarts the idle-voice wait; this sets the counter to 0 even if
			// SetFullDisp had left it at -1.
			_enableUpdate = enable;

			_frameCounter = 0;
		}

		/// <summary>
		/// キャラクターのセット
		/// </summary>
		/// <param name="index">キャラクターのインデックス</param>
		void SetChara( int index, bool isVoice = true, bool isForcePlay = false){
			// Frozen full-screen mode and empty slots leave the current display unchanged.
			if (_frameCounter < 0) {
				return;
			}

			//キャラクター名が登録されていなかったら
			if(_cardId[index] == 0){
				return;
			}

			//マスターデータの取得
			MasterCardData masterCardData = MasterDataManager.instance.masterCardData;
			MasterCharaData masterCharaDAta = MasterDataManager.instance.masterCharaData;

			MasterCardData.CardData cardData = masterCardData.GetData( _cardId[ index]);
			MasterCharaData.CharaData charaData = masterCharaDAta.dictionary[ (int)cardData.charaId];

			MasterCardComments masterCardComment = MasterDataManager.instance.masterCardComments;

			// Looked up through _index rather than the index parameter; every caller passes
			// _index.
			WorkCardData.CardData workCardData = WorkDataManager.instance.cardData.GetCardDataWithSerial( _serialId[ _index]);

			// Rolled before the branch, but only the isVoice path uses it.
			int r = UnityEngine.Random.Range(0, VOICE_MAX_RATE);

			// A pending idle flag overrides everything: character voice type 8 plays (comment key
			// suffix 9), and the flag is cleared.
			if (_isNeglectVoice) {
				//放置しているのでサボり状態に
				PlaySetCharaVoice (charaData, masterCardComment, 8, isForcePlay);
				_isNeglectVoice = false;
			} else if (isVoice) {
				//ボイス
				if (r > CHARA_VOICE) {
					//カードボイス
					PlayCardVoice (cardData, workCardData, masterCardComment, isForcePlay);
				} else {
					//キャラクターボイス
					PlayCharaVoice (cardData, charaData, workCardData, masterCardComment, isForcePlay);
				}

				// Re-checks the card's first comment so _voiceFlag becomes true when the card has
				// voice data; this check only ever sets it.
				ulong key = MasterDataManager.instance.masterCardComments.GetKey((int)cardData.id, 1, 1);
				MasterCardComments.CardComments comments = masterCardComment.Get (key);
				if ( comments != null && comments.isVoice) {
					_voiceFlag = true;
				}
			} else {
				//停止
				_voiceIconOff.gameObject.SetActive (false);
				_labelComment.UpdateFont();
				_labelComment.text = string.Empty;
			}

			//カード名の取得
			_labelName.UpdateFont();
			_labelName.text = charaData.name;

			// SR and above show the card background instead of the stand; for example, id 123
			// gives the path Card/000123/bg/bg_000123.
			if ((int)cardData.rarity >= (int)eCardRarityType.SR) {
				//スーパーレア
				string path = string.Format( STR_CARD_BG_PATH, cardData.id, cardData.id);
				SingletonMonoBehaviour<SceneManager>.instance.SetBg( path);
				_charaStand.gameObject.SetActive(false);
			} else {
				//立ち絵差し替え
				string path = string.Format( "Chara/{0:D3}/normal/chara_{1:D3}_{2:D2}_base", cardData.charaId, cardData.charaId, cardData.pose);
				Texture2D img = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D> ( path);
				_charaStand.mainTexture = img;
				// The widget size comes from calcTextureSize applied to the texture's pixel size.
				_charaStand.width = ResourcesManager.calcTextureSize( img.width);
				_charaStand.height = ResourcesManager.calcTextureSize( img.height);
				_charaStand.gameObject.SetActive(true);

				//表示座標の設定
				StageUtil.SetImagePosition( _charaStand, cardData, _baseCharaPosition);

				//背景の差し替え
				if ((int)cardData.id != (int)cardData.seriesId) {
					//絆
					SingletonMonoBehaviour<SceneManager>.instance.SetBgId( StageSceneDefine.eBgId.LiveRoom);
				} else {
					//アイドル
					SingletonMonoBehaviour<SceneManager>.instance.SetBgId( StageSceneDefine.eBgId.Office);
				}
			}

			//場所名の設定
			_labelPlace.UpdateFont();
			_labelPlace.text = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardLocation.GetText( (int)cardData.place);

			// Every change that gets this far restarts the idle-voice wait.
			_frameCounter = 0;
		}

		/// <summary>
		/// カードボイスを再生
		/// </summary>
		/// <param name="cardData">カードのマスターデータ</param>
		/// <param name="workCardData">カードのワークデータ</param>
		/// <param name="commentMaster">カードコメントのマスターデータ</param>
		void PlayCardVoice( MasterCardData.CardData cardData, WorkCardData.CardData workCardData, MasterCardComments commentMaster, bool isForcePlay = false){
			//ボイスのタイプを決める
			int index = 0;

			int minType = 0;
			int maxType = 0;

			int voiceType = 0;

			// The idle range is types 0-3, widened to 0-5 when affection is at maximum or the
			// slot's change flag is set.
			if(_isTouchFlag == false ){
				//放置ボイスの時
				minType = 0;

				if( (int)workCardData.love == (int)workCardData.GetLoveMax()){
					//愛情度MAX
					maxType = 5;
				} else {
					if( GetChangeFlag( _index)){
						maxType = 5;
					} else {
						maxType = 3;
					}
				}
			} else {
				//タッチボイス
				int r = UnityEngine.Random.Range(0, CHARA_TOUCH_MAX_RATE);

				if( r >= CHARA_TOUCH_VOICE){
					//通常ボイス
					minType = 0;

					if( (int)workCardData.love == (int)workCardData.GetLoveMax()){
						//愛情度MAX
						maxType = 5;
					} else {
						if( GetChangeFlag( _index)){
							maxType = 5;
						} else {
							maxType = 3;
						}
					}
				} else {
					//感情爆発ボイス
					minType = 6;

					if( (int)workCardData.love == (int)workCardData.GetLoveMax()){
						//愛情度MAX
						maxType = 11;
					} else {
						if( GetChangeFlag( _index)){
							maxType = 11;
						} else {
							maxType = 9;
						}
					}
				}
			}

			// The ranges become 1-based here. Random.Range excludes its upper bound, hence maxType
			// + 1; for example, the idle range becomes 1 to 4 inclusive.
			minType++;
			maxType++;

			voiceType = UnityEngine.Random.Range( minType, maxType + 1);
			// Avoids repeating the previous type by stepping to the next one with wrap-around:
			// with range 1 to 4, previous 4 and roll 4, it becomes 5 and wraps to 1.
			if( voiceType == _beforeType){
				voiceType++;

				if( voiceType > maxType){
					voiceType = minType;
				}
			}

			// The comment key is (card id, 1, type); the cue id below is type - 1, back to
			// 0-based.
			ulong key = commentMaster.GetKey((int)cardData.id, 1, (byte)voiceType);

			//ボイスコメントの取得
			MasterCardComments.CardComments commentInfo = commentMaster.Get( key);
			// The comment text is updated even when a voice is already playing and this one is not
			// started.
			_beforeType = voiceType;

			//表示するコメントを設定
			_labelComment.text = GetCharaComment( key);

			//ボイスが存在するか
			if ( commentInfo.isVoice) {
				// Without isForcePlay, a voice that is already playing is not interrupted.
				if( SingletonMonoBehaviour<AudioManager>.instance.isPlayingVoice() == false || isForcePlay){
					//カードボイスの再生
					SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceCard( (int)cardData.id, (SoundDefine.eCardVoiceCueId)(index + voiceType - 1));
					_voiceIconOff.gameObject.SetActive( true);

					//ボイスの再生中
					_isPlayingVoice = true;
					_voiceFlag = true;
				}
			} else {
				//ボイスが存在しない
				SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
				_voiceIconOff.gameObject.SetActive( false);

				//ボイスの再生切れ
				_isPlayingVoice = false;
				_voiceFlag = false;
			}

			// Marks the last line as a card voice for the fallback rule in PlayCharaVoice.
			_isCharaVoice = false;
		}

		/// <summary>
		/// キャラクターボイスを再生.
		/// </summary>
		/// <param name="cardData">カードのマスターデータ</param>
		/// <param name="charaData">キャラクターのマスターデータ</param>
		/// <param name="workCardData">カードのワークデータ</param>
		/// <param name="commentMaster">カードコメントのマスターデータ</param>
		void PlayCharaVoice( MasterCardData.CardData cardData, MasterCharaData.CharaData charaData, WorkCardData.CardData workCardData, MasterCardComments commentMaster, bool isForcePlay = false){
			int voiceMin = 0;
			int voiceMax = 0;

			bool isCardFlag = false;

			//時間帯チェック
			int timeZone = (int)TimeUtil.GetCharaVoiceTimeZone();
			// A negative time zone means no time-of-day voice applies.
			if (timeZone > -1) {
				if (_voiceCount > 0) {
					_voiceList [voiceMax] = CHARA_TIME_VOICE;
				} else {
					_voiceList.Add (CHARA_TIME_VOICE);
					_voiceCount++;
				}
				voiceMax++;
			}

			WorkUserData.UserData userData = WorkDataManager.instance.userData.userData;

			//体力最大値
			if (userData.GetStamina() >= (int)userData.staminaMax) {
				if (_voiceCount > voiceMax) {
					_voiceList [voiceMax] = 3;
				} else {
					_voiceList.Add (3);
					_voiceCount++;
				}
				voiceMax++;
			}

			//交友申請中
			if ((int)SingletonMonoBehaviour<TempData>.instance.friendTopTemp.approvalPendingCount > 0) {
				if (_voiceCount > voiceMax) {
					_voiceList [voiceMax] = 5;
				} else {
					_voiceList.Add (5);
					_voiceCount++;
				}
				voiceMax++;
			}

			//周年イベントチェック
			bool isCheckFlag = false;
			// Stops at the first open event whose period is First or Second.
			List<WorkEventData.OpenEventInfo> eventList = WorkDataManager.instance.eventData.GetOpenEventList();
			if (eventList != null) {
				for (int i = 0; i < eventList.Count; i++) {
					switch( eventList [i].period) {
					case WorkEventData.EventPeriod.First:
					case WorkEventData.EventPeriod.Second:
						isCheckFlag = true;
						break;
					}
					if (isCheckFlag) {
						break;
					}
				}
			}

			if (isCheckFlag) {
				if (_voiceCount > voiceMax) {
					_voiceList [voiceMax] = 6;
				} else {
					_voiceList.Add (6);
					_voiceCount++;
				}
				voiceMax++;
			}

			if ( (int)WorkDataManager.instance.presentData.presentNumber > 0) {
				//プレゼントチェック
				if (_voiceCount > voiceMax) {
					_voiceList [voiceMax] = 7;
				} else {
					_voiceList.Add (7);
					_voiceCount++;
				}
				voiceMax++;
			}

			//ボイスを選択
			int voiceType = 0;
			// Picks among the valid entries and steps past a repeat with wrap-around; stale
			// entries past voiceMax are never read.
			if (voiceMax > 0) {
				voiceType = UnityEngine.Random.Range (voiceMin, voiceMax);
				if (_voiceList [voiceType] == _beforeCharaVoiceType) {
					// With a single candidate that repeats right after a character voice, a card
					// voice plays instead of the same line.
					if (voiceMax == CHARA_TIME_VOICE && _isCharaVoice) {
						isCardFlag = true;
					}

					voiceType++;
					if (voiceType > voiceMax - 1) {
						voiceType = voiceMin;
					}
				}
			} else {
				// No candidates, so a card voice plays instead.
				isCardFlag = true;
			}

			if (isCardFlag) {
				//型が無いとき
				PlayCardVoice (cardData, workCardData, commentMaster, isForcePlay);
			} else {
				//キャラクターボイス再生
				int type = 0;
				// The time-of-day marker is replaced by the actual time zone, which becomes the
				// voice type.
				if (_voiceList [voiceType] == CHARA_TIME_VOICE) {
					//時間帯ボイスタイプセット
					type = timeZone;
				} else {
					type = _voiceList [voiceType];
				}

				PlaySetCharaVoice (charaData, commentMaster, type, isForcePlay);
				// Stores the resolved type, so a time voice is remembered as its time zone value
				// rather than as marker 1.
				_beforeCharaVoiceType = type;

				_isCharaVoice = true;
			}
		}

		/// <summary>
		/// キャラクターボイスの再生
		/// </summary>
		/// <param name="charaData">キャラクターのマスターデータ</param>
		/// <param name="commentMaster">コメントのマスターデータ</param>
		/// <param name="type">再生するタイプ</param>
		private void PlaySetCharaVoice( MasterCharaData.CharaData charaData, MasterCardComments commentMaster, int type , bool isForcePlay = false){
			// The key uses the chara id and 1 + type, while the cue id is type itself; for
			// example, type 8 reads comment 9 and plays cue 8.
			ulong key = commentMaster.GetKey((int)charaData.charaId, 1, (byte)(1 + type));

			//キャラクターコメントの取得
			MasterCardComments.CardComments commentInfo = commentMaster.Get( key);

			//表示するコメントを設定
			_labelComment.text = GetCharaComment(key);

			//ボイスが存在するか
			if ( commentInfo.isVoice) {

				// Same play and stop rules as PlayCardVoice, except that _voiceFlag is left
				// unchanged.
				if( SingletonMonoBehaviour<AudioManager>.instance.isPlayingVoice() == false || isForcePlay){
					//キャラクターボイスの再生
					SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceChara( (int)charaData.charaId, (SoundDefine.eCharaVoiceCueId)type);
					_voiceIconOff.gameObject.SetActive( true);

					//ボイスの再生中
					_isPlayingVoice = true;
				}
			} else {
				//ボイスが存在しない
				SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
				_voiceIconOff.gameObject.SetActive( false);

				//ボイスの再生切れ
				_isPlayingVoice = false;
			}
		}

		/// <summary>
		/// アニメーションの再生
		/// </summary>
		private void PlayChangeAnim(){
			if (_frameCounter < 0) {
				return;
			}

			// Picks one of the three slide animations at random; FinishAnimation is its empty
			// completion callback.
			int index = UnityEngine.Random.Range( 0, 3);

			_flashAnimeList[ index].Play( ANIME_START_NAME, FinishAnimation);
		}

		/// <summary>
		/// アニメーション終了
		/// </summary>
		void FinishAnimation(){
		}

		/// <summary>
		/// 表示スロットに対応するお気に入りの変更フラグを取得
		/// </summary>
		/// <param name="slot">表示スロット</param>
		private bool GetChangeFlag( int slot){
			// Inverse of the slot mapping in Initialize: slot 1 holds favorite 2, slot 2 holds
			// favorite 4, and slot 4 holds favorite 1.
			int[] favoriteOrder = { 0, 2, 4, 3, 1 };
			return _changeFlagList[ favoriteOrder[ slot]];
		}

		/// <summary>
		/// フルスクリーン表示用のセット
		/// </summary>
		/// <param name="isDisp">表示するかどうか</param>
		public void SetFullDisp( bool isDisp){
			// Entering full display hides the place label and the icon and freezes the plate with
			// -1. Leaving it restores the label, restarts the idle wait, and shows the icon only
			// if the card has voice data.
			if( isDisp){
				_labelPlace.gameObject.SetActive( false);
				_frameCounter = -1;

				_voiceIconOff.gameObject.SetActive( false);
			} else {
				_labelPlace.gameObject.SetActive( true);
				_frameCounter = 0;

				if (_voiceFlag) {
					_voiceIconOff.gameObject.SetActive (true);
				}
			}
		}

		/// <summary>
		/// 待機状態にする.
		/// </summary>
		public void SetActiveModeNoWait(){
			// Set to 209: the next Update brings it to 210 and the one after to 211, which passes
			// the > 210 check and calls WaitVoice, provided no voice is playing.
			_frameCounter = CHARA_WAIT_COUNT - 1;
		}

		/// <summary>
		/// キャラクターのコメントの取得
		/// </summary>
		/// <returns>キャラクターのコメント</returns>
		private string GetCharaComment( ulong key){
			// Comment text with inserts applied, passed to StageUtil.LineHeadWrap with the
			// 13-character limit.
			return StageUtil.LineHeadWrap ( StageUtil.GetCardCommentWithInsert ( key), CHARA_COMMENT_LINE_MAX_CHAR);
		}

		/// <summary>
		/// 背景を後で回転させるために、カード専用の縦長画像にする
		/// </summary>
		public void SetVerticalBackGround(){
			// Called by HomeCharaRotate for its fake rotation; it loads the card's vertical
			// background variant and hides the stand.
			MasterCardData masterCardData = MasterDataManager.instance.masterCardData;
			MasterCardData.CardData cardData = masterCardData.GetData(_cardId[_index]);
			// For example, id 123 gives Card/000123/bg/bg_000123_01.
			string path = string.Format(STR_CARD_BG_VERTICAL_PATH, cardData.id, cardData.id, 1);
			SingletonMonoBehaviour<SceneManager>.instance.SetBg(path);
			_charaStand.gameObject.SetActive(false);
		}

		/// <summary>
		/// 背景を元に戻す
		/// </summary>
		public void SetNormalBackGround(){
			// Restores the standard card background; the stand stays hidden.
			MasterCardData masterCardData = MasterDataManager.instance.masterCardData;
			MasterCardData.CardData cardData = masterCardData.GetData(_cardId[_index]);
			string path = string.Format(STR_CARD_BG_PATH, cardData.id, cardData.id);
			SingletonMonoBehaviour<SceneManager>.instance.SetBg(path);
			_charaStand.gameObject.SetActive(false);
		}

		/// <summary>
		/// 場所名をフェードアウト
		/// </summary>
		public void SetPlaceTextFadeOut(){
			// Fades over 0.65 seconds; the fade-in uses a duration of 0, so the label shows at
			// once.
			TweenAlpha.Begin(_labelPlace.gameObject, 0.65f, UNVISIABLE);
		}

		/// <summary>
		/// 場所名をフェードイン
		/// </summary>
		public void SetPlaceTextFadeIn(){
			TweenAlpha.Begin(_labelPlace.gameObject, 0.0f, VISIABLE);
		}

		/// <summary>
		/// リセットフェードアウト関数のセット
		/// </summary>
		/// <param name="resetFadeOutFunc">リセットフェードアウト関数</param>
		public void SetResetFadeOutFunc( System.Action resetFadeOutFunc){
			// Invoked after each Prev and Next when it is set.
			_resetFadeOutFunc = resetFadeOutFunc;
		}

		/// <summary>
		/// ドラッグ開始.
		/// </summary>
		private void OnDragStart(){
			// The drag state is tracked even while updates are disabled; only the gesture reset is
			// skipped.
			_isOnDrag = true;

			if (!_enableUpdate) {
				return;
			}

			_dragDist = Vector2.zero;
			_isMoved = false;
		}

		/// <summary>
		/// ドラッグ.
		/// </summary>
		/// <param name="delta">変位量</param>
		private void OnDrag( Vector2 delta){
			if (!_enableUpdate) {
				return;
			}

			if (_frameCounter < 0) {
				return;
			}

			// Only x accumulates. At -50 or less (swipe left) Next runs, and at 50 or more Prev
			// runs; after either, the gesture is locked until the next drag start.
			if( !_isMoved){
				_dragDist.x += delta.x;

				if( _dragDist.x <= -50){
					Next();
					_isMoved = true;

					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( SoundDefine.eSeId.Chara_Change);
				} else if( _dragDist.x >= 50){
					Prev();
					_isMoved = true;

					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( SoundDefine.eSeId.Chara_Change);
				}
			}
		}

		/// <summary>
		/// ドラッグ終了.
		/// </summary>
		private void OnDragEnd(){
			// isOnDrag lets other code tell whether a drag is in progress.
			_isOnDrag = false;
		}

		/// <summary>
		/// タップ開始.
		/// </summary>
		private void OnClick(){
			// A tap plays a touch voice unless updates are disabled.
			if (!_enableUpdate) {
				return;
			}

			TouchVoice();
		}
	}
}
