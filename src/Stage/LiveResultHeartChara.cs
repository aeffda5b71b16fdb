/*
 * Drives one character's panel on the live result screen: a heart counter that climbs from its
 * before value to its after value and fills five heart icons, then a fan plate, a fan counter and
 * a bonus label. SetData must run after Init to load this character's love, fan and
 * episode-release entries from the shared TempData and choose which heart effect applies. The
 * owner then calls TextUpdate once per frame and starts each phase with the Play methods. It
 * learns that a phase has ended through the public callbacks, each heart callback carrying _index.
 * The Pause flag and the Finish/ForceFinish methods keep the phases from overlapping.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage {
	/// <summary>
	/// ハートテキスト・ファンテキスト制御クラス
	/// </summary>
	public class LiveResultHeartChara : MonoBehaviour {

		// プロパティ
		public WorkCardData.CardData cardData{
			// Set only by SetData; null before it runs.
			get{ return _cardData; }
		}
		/// <summary>
		/// Set to false by Init; set to true by SetData for every case except a first-time MAX,
		/// where only FinishHeartMaxAnimation sets it. The owner can poll it to know when the MAX
		/// effect has ended.
		/// </summary>
		public bool heartMaxAnimeFinishFlag{
			get{ return _heartMaxAnimeFinishFlag; }
			set{ _heartMaxAnimeFinishFlag = value; }
		}
		/// <summary>
		/// True only when this result takes the heart value from below the maximum to the maximum.
		/// PlayHeartMaxAnimation clears it.
		/// </summary>
		public bool firstHeartMaxFlag{
			get{ return _firstHeartMaxFlag; }
		}
		/// <summary>
		/// Set by PlayHeartHalfAnimation and never cleared here, so the half effect plays at most
		/// once per instance.
		/// </summary>
		public bool halfAnimePlayFlag{
			get{ return _halfAnimePlayFlag; }
		}

		public TempData.LiveResultTempData.LoveData loveData {
			get{ return _loveData; }
		}

		/// <summary>
		/// Passed back through each heart callback so the owner can tell which panel finished.
		/// </summary>
		public int index{
			get {
				return _index;
			}
			set {
				_index = value;
			}
		}

		/// <summary>
		/// False only while a half-threshold crossing found by SetData still waits to be shown;
		/// FinishHeartHalfAnimation sets it back to true.
		/// </summary>
		public bool halfHeartAnimeFinishFlag{
			get{ return _halfHeartAnimeFinishFlag; }
			set{ _halfHeartAnimeFinishFlag = value; }
		}


		// コールバック
		public delegate void OnAnimeFinishNotification();
		/// <summary>
		/// Heart callbacks receive this panel's _index.
		/// </summary>
		public delegate void OnAnimeFinishNotificationWithIndex(int index);

		public OnAnimeFinishNotificationWithIndex _heartTextAnimeCallBack;
		public OnAnimeFinishNotificationWithIndex _heartMaxAnimeCallBack;
		public OnAnimeFinishNotificationWithIndex _heartHalfAnimeStartCallBack;
		/// <summary>
		/// Fired after the half effect ends. The start callback above fires when the counter stops
		/// at the threshold.
		/// </summary>
		public OnAnimeFinishNotificationWithIndex _heartHalfAnimeCallBack;

		/// <summary>
		/// Fan callbacks take no index, in contrast to the heart callbacks.
		/// </summary>
		public OnAnimeFinishNotification _fanPlateAnimeCallBack;
		public OnAnimeFinishNotification _fanTextAnimeCallBack;
		public OnAnimeFinishNotification _fanBonusAnimeCallBack;

		// フラグ
		bool _animePauseFlag = false;			// ポーズフラグ
		/// <summary>
		/// TextUpdate handles only the first of the heart, fan counter, plate and bonus flags that
		/// is set, so these phases never advance in the same frame.
		/// </summary>
		bool _heartAnimePlayFlag = false;		// ハートアニメ再生中フラグ
		bool _fanAnimePlayFlag = false;			// ファンアニメ再生中フラグ
		bool _fanPlateAnimeFlag = false;		// ファンプレートアニメ再生中フラグ
		bool _fanBonusAnimeFlag = false;		// ファン系のボーナスアニメ再生中フラグ
		/// <summary>
		/// Set to true by Init and cleared on the first FinishFanTextAnimation, so the fan text
		/// callback fires once per Init.
		/// </summary>
		bool _fanCallBackPlayFlag = false;		// ファンコールバック再生済みフラグ
		/// <summary>
		/// Lets AddHeartText append the delta only once to the current text. It is set again
		/// whenever the heart text is rewritten.
		/// </summary>
		bool _heartAddTextFlag = false;			// ハート増加テキスト加算済みフラグ
		bool _fanAddTextFlag = false;			// ファン増加テキスト加算済みフラグ
		bool _heartMaxAnimeFinishFlag = true;	// MAXアニメ終了フラグ
		bool _firstHeartMaxFlag = false;		// 初MAXアニメーション再生フラグ
		bool _halfAnimePlayFlag = false;		// 半分アニメ再生フラグ
		bool _halfHeartAnimeFinishFlag = true;	// 前半、後半アニメ終了フラグ
		/// <summary>
		/// Set by SetData when an open-story entry matches this character. It is cleared once the
		/// fan counter passes _openStoryNum.
		/// </summary>
		bool _releaseEpisodeFlag = false;		// エピソード解放が発生しているフラグ

		// 変数
		WorkCardData.CardData _cardData;		// キャラの情報
		TempData.LiveResultTempData.LoveData _loveData;	// キャラ情報
		TempData.LiveResultTempData.FanData _fanData;	// ファン数情報
		/// <summary>
		/// Per-duplicate fan gain shown by AddFanText, computed in SetData.
		/// </summary>
		int _fanAddValue = 0;					// ファン値加算量（テキスト表示用）
		int _heartTextFinishValue = 0;			// テキスト加算終了値
		int _heartTextNowValue = 0;				// テキスト加算現在値
		/// <summary>
		/// Love points per heart icon: LoveMax divided by five with integer division, e.g. 600
		/// gives 120.
		/// </summary>
		int _oneHeartMaxValue = 0;				// ハートアイコン一つ分の値
		int _nowFanValue = 0;					// ファン値
		/// <summary>
		/// Only moves forward, so icons that are already full are never redrawn as emptier.
		/// </summary>
		int _nowAnimeHeartIconIndex = 0;		// 現在アニメーション中のハートアイコンINDEX
		int _openStoryNum = 0;						// 解放済みの話数
		int _index = 0;
		/// <summary>
		/// Captured in Init. Its negated x and y are used as the start point of the MAX/half
		/// effect.
		/// </summary>
		Vector3 _heartAnimeStartPosition;		// ハートアニメ演出定位置

		Transform _plateTransform;				// ファンプレートTransform
		float _plateAnimeTimer = 0;				// ファンプレートアニメーション系タイマー
		float _bonusAnimeTimer = 0;				// ボーナスアニメーション系
		const float MOVE_POSITION = 1300.0f;	// プレートにかかる移動座標

		/// <summary>
		/// Peak scale for the MAX and episode-release text pulses. Each tween scales up to it and
		/// then plays in reverse back to one.
		/// </summary>
		Vector3 TEXT_SIZE_TWEEN_SCALE = new Vector3(1.2f, 1.2f, 1.2f);	// プレートテキストサイズ

		/// <summary>
		/// Plate y offset over ANIME_TIME: starts at -10, overshoots to 3 at 0.15 s and settles at
		/// 0 at 0.2 s, which gives a small bounce.
		/// </summary>
		AnimationCurve _fanAnimeCurve = new AnimationCurve(
			new Keyframe((float)0, -10.0f),
			new Keyframe(BOUNCE_TIME, 3.0f),
			new Keyframe(ANIME_TIME, 0));
		/// <summary>
		/// Plate alpha rises from half to fully opaque over the same 0.2 s.
		/// </summary>
		AnimationCurve _fanAlphaAnimeCurve = new AnimationCurve(
			new Keyframe((float)0, 0.5f),
			new Keyframe(ANIME_TIME, 1.0f));

		/// <summary>
		/// Bonus label y offset: starts 15 below its rest point (FAN_PLATE_MOVE_FROM_Y / 2),
		/// arrives at about 0.53 s, holds until about 1.07 s, then rises to 15 above by 1.6 s.
		/// </summary>
		AnimationCurve _bonusPositionAnimeCurve = new AnimationCurve(
			new Keyframe((float)0, FAN_PLATE_MOVE_FROM_Y / 2.0f),
			new Keyframe(BONUS_ANIME_TIME / 3.0f, 0),
			new Keyframe(BONUS_ANIME_TIME * 2.0f / 3.0f, 0),
			new Keyframe(BONUS_ANIME_TIME, -FAN_PLATE_MOVE_FROM_Y / 2.0f));
		/// <summary>
		/// Alpha follows the same thirds as the position curve: fade in, hold, fade out.
		/// </summary>
		AnimationCurve _bonusAlphaAnimeCurve = new AnimationCurve(
			new Keyframe((float)0, 0.0f),
			new Keyframe(BONUS_ANIME_TIME / 3.0f, 1.0f),
			new Keyframe(BONUS_ANIME_TIME * 2.0f / 3.0f, 1.0f),
			new Keyframe(BONUS_ANIME_TIME, 0.0f));

		// 定数
		const string FAN_TEXT_COLOR = "[2D2D2D]";	// 指定色
		/// <summary>
		/// Closes the color tag that SetFanText puts around the fan count.
		/// </summary>
		const string COLOR_TEXT_CLOSE = "[-]";		// 色指定終了

		// テキスト移動にかかる定数
		const float PLATE_MOVE_ANIME_TIME = 0.4f;	// プレート移動アニメ時間
		const float BONUS_ANIME_TIME = 1.6f;		// ボーナスアニメ時間
		/// <summary>
		/// Vertical gap between stacked bonus labels. The i-th label rests 31 units below the
		/// first.
		/// </summary>
		const float SET_BONUS_RANGE = 31.0f;		// 募集定数ボーナスオブジェクト表示間隔

		// パネル移動にかかる定数
		const float FAN_PLATE_MOVE_FROM_Y = -30.0f;		// プレート始点
		const float FAN_PLATE_MOVE_ANIME_TIME = 0.6f;	// プレート移動アニメ時間
		const float FAN_PLATE_ALPHA_ANIME_TIME = 0.6f;	// プレートαアニメ時間
		const float SCALE_ANIME_TIME = 0.2f;			// テキスト拡大アニメ時間

		// ファイル名
		const string CARD_ICON_PATH = "Card/{0}/card/card_{0}_s";		// キャラアイコンパス

		// 変数
		const float ANIME_TIME = 0.2f;			// ハートアニメ時間
		/// <summary>
		/// Used by _fanAnimeCurve, and ANIME_TIME also sets the length of the fan plate animation
		/// in TextUpdate.
		/// </summary>
		const float BOUNCE_TIME = 0.15f;		// ハートアニメ終端での跳ね返り時間

		private const int HEART_NUMBER = 5;		// 表示ハート数
		/// <summary>
		/// Starts at 1, so the five fill levels map to sprite numbers 1 through 5 in
		/// HEART_ICON_NAME.
		/// </summary>
		enum eHeartIconNumber{
			Zero = 1,
			Quarte,
			Half,
			ThreeQuarte,
			Max,
		}
		/// <summary>
		/// Two-digit sprite name, e.g. Half (3) becomes "icon_sinaido_03".
		/// </summary>
		string HEART_ICON_NAME = "icon_sinaido_{0:00}";

		// 共通テキスト
		private const StaticText.TextId STATIC_TEXT_HEART_VALUE = StaticText.TextId.LiveResult0018;
		private const StaticText.TextId STATIC_TEXT_ADD = StaticText.TextId.LiveResult0047;
		private const StaticText.TextId STATIC_TEXT_ADD_FAN = StaticText.TextId.LiveResult0048;
		private const StaticText.TextId STATIC_TEXT_BONUS = StaticText.TextId.LiveResult0012;

		// オブジェクト
		[SerializeField] private UI2DSprite _cardIcon;			// キャラアイコン
		[SerializeField] private UISprite[] _heartList;		// 変化させるハート画像リスト
		[SerializeField] private UILabel _heartText;			// 共通のハートテキスト
		[SerializeField] private UISprite _heartMaxText;		// MAXテキスト
		[SerializeField] private TweenScale _heartMaxScaleTween;	// MAXテキストサイズ
		[SerializeField] private UILabel _idleNameText;			// キャラ名
		[SerializeField] private UISprite _episodeReleaseText;	// エピソード解放テキスト
		[SerializeField] private UIWidget _fanPlateWidget;		// ファン数プレート
		[SerializeField] private TweenScale _episodeReleaseScaleTween;	// エピソードテキストサイズ
		[SerializeField] private UILabel _fanText;				// ファンテキスト
		[SerializeField] private LiveResultTextAnime _fanTextAnime;	// ファンアニメオブジェクト
		[SerializeField] private LiveResultHeartMaxAnime _heartMaxAnime;	// ハートMaxアニメオブジェクト
		[SerializeField] private UIWidget _fanRoomBonusWidget;		// 部屋ボーナスオブジェクト
		[SerializeField] private UILabel _fanRoomBonusText;			// 部屋ボーナステキスト

		/// <summary>
		/// A struct, so entries read from _fanBonusAnimeList are copies. Changes must be written
		/// back to the list, as SetData does.
		/// </summary>
		struct BonusObjectInfo{
			UIWidget _parentWidget;
			Vector3 _initPosition;
			public UIWidget parentWidget {
				set {
					_parentWidget = value;
				}
				get {
					return _parentWidget;
				}
			}
			public Vector3 initPosition{
				set {
					_initPosition = value;
				}
				get {
					return _initPosition;
				}
			}
		}
		/// <summary>
		/// Created in Init. SetData adds to it, so SetData needs Init to have run first.
		/// </summary>
		List<BonusObjectInfo> _fanBonusAnimeList;			// ファン関連ボーナス表示物格納用リスト


		/// <summary>
		/// 初期化
		/// </summary>
		public void Init(){
			// Resets all per-result state and hides the plate and episode text. It must run before
			// SetData, which relies on _plateTransform, _heartAnimeStartPosition and the bonus
			// list set here.
			_fanTextAnime.Init();
			_fanPlateWidget.gameObject.SetActive(false);
			_plateTransform = _fanPlateWidget.gameObject.transform;
			_episodeReleaseText.gameObject.SetActive(false);

			// 変数初期化
			_nowAnimeHeartIconIndex = 0;
			_heartTextFinishValue = 0;
			_heartTextNowValue = 0;
			_heartAnimePlayFlag = false;
			_fanAnimePlayFlag = false;
			_animePauseFlag = false;
			_heartMaxAnimeFinishFlag = false;
			// These three start as true so that the first fan finish, heart append and fan append
			// are each allowed once.
			_fanCallBackPlayFlag = true;
			_heartAddTextFlag = true;
			_fanAddTextFlag = true;
			_halfHeartAnimeFinishFlag = true;
			_halfAnimePlayFlag = false;
			_fanPlateAnimeFlag = false;
			_releaseEpisodeFlag = false;
			_openStoryNum = 0;

			_plateAnimeTimer = 0.0f;
			_bonusAnimeTimer = 0.0f;
			// Taken from the current local position, so Init must run after the panel has been
			// placed.
			_heartAnimeStartPosition = gameObject.transform.localPosition;
			_fanBonusAnimeList = new List<BonusObjectInfo>();

			{
				// The episode tween calls FinishEpisodeReleaseTextAnimation by method name when it
				// reaches full scale. That method plays the tween in reverse, so the text pulses
				// up and back to normal size.
				_episodeReleaseScaleTween.animationCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
				EventDelegate callBack = new EventDelegate(this, "FinishEpisodeReleaseTextAnimation");
				_episodeReleaseScaleTween.SetOnFinished(callBack);
				_episodeReleaseScaleTween.from = Vector3.one;
				_episodeReleaseScaleTween.to = TEXT_SIZE_TWEEN_SCALE;
				_episodeReleaseScaleTween.duration = SCALE_ANIME_TIME;
			}

			_fanRoomBonusWidget.gameObject.SetActive(false);
		}

		/// <summary>
		/// アップデート
		/// </summary>
		public void TextUpdate(){
			// Pause freezes every phase. StopAnimeForPlayHalfHeartAnimation pauses by itself, and
			// nothing in this class calls Resume, so the owner must resume after the half effect.
			if (_animePauseFlag) {
				return;
			}

			// Heart counting moves by one point per call and is not based on time, e.g. 120 to 180
			// takes 60 frames.
			if (_heartAnimePlayFlag) {
				_heartTextNowValue++;
				if (_heartTextNowValue >= _heartTextFinishValue) {
					// アニメーション終了
					FinishHeartTextAnimation();
				} else {
					// Stops counting at the threshold: half of LoveMax when card and series ids
					// match, otherwise two thirds. For LoveMax 600 that is 300 or 400.
					if (!halfHeartAnimeFinishFlag) { 
						if ((_cardData.GetCardId() == _cardData.GetSeriesId() && _heartTextNowValue >= (int)_cardData.GetLoveMax() / 2)
							|| (_cardData.GetCardId() != _cardData.GetSeriesId() && _heartTextNowValue >= ((int)_cardData.GetLoveMax() * 2) / 3)) {
							StopAnimeForPlayHalfHeartAnimation();
							return;
						}
					}

					_heartText.text = string.Format (MasterDataManager.instance.GetStaticText (StaticText.TextId.LiveResult0018), _heartTextNowValue, _cardData.GetLoveMax ());
					SetHeartIcon(_heartTextNowValue);
				}

			} else if (_fanAnimePlayFlag) {
				// ファン値
				if (_nowFanValue != _fanTextAnime.nowValue) {
					_nowFanValue = _fanTextAnime.nowValue;
					SetFanText(_nowFanValue);
				}
				// Plays once, on the first frame where the shown fan count is strictly above the
				// unlock count.
				if (_releaseEpisodeFlag) {
					// 解放値になっているか
					if (_openStoryNum < _nowFanValue) {
						// 特定値到達したのでアニメーション再生
						_releaseEpisodeFlag = false;
						PlayEpisodeReleaseAnimation();
					}
				}

			} else if (_fanPlateAnimeFlag) {
				// プレートアニメ再生
				_plateAnimeTimer += Time.deltaTime;
				// The plate animation ends at ANIME_TIME. FinishFanPlateAnimation snaps it to the
				// final pose so it does not stop short of the curve's end.
				if (_plateAnimeTimer >= ANIME_TIME) {
					// アニメーション終了
					_plateAnimeTimer = 0.0f;
					FinishFanPlateAnimation();
				} else {
					SetFanPlateAnimePosition(_plateAnimeTimer);
				}

			} else if (_fanBonusAnimeFlag) {
				// ボーナス移動プレートアニメ再生
				_bonusAnimeTimer += Time.deltaTime;
				// When there are no bonus labels, PlayFanBonusAnimation ends this phase at once,
				// so this branch only runs for a non-empty list.
				if (_bonusAnimeTimer >= BONUS_ANIME_TIME) {
					// アニメーション終了
					FinishFanBonusObjectAnimation();
				} else {
					SetBonusObjectAnimePosition(_bonusAnimeTimer);
				}
			}
		}

		/// <summary>
		/// データセット
		/// </summary>
		public void SetData(WorkCardData.CardData cardData, int duplicateNumber){
			// 一時保存情報取得
			TempData.LiveResultTempData tempData = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;
			// Looks up this card's love entry by serial id and its fan and episode entries by
			// chara id, then chooses the heart effect and shows the starting values. Precondition:
			// duplicateNumber must be nonzero, because the fan delta is divided by it.
			MasterDataManager mmInstance = MasterDataManager.instance;

			// キャラ情報取得
			var noHaveChara = true;
			_cardData = cardData;
			for (int i=0; i < SingletonMonoBehaviour<TempData>.instance.liveResultTemp._loveList.Count; i++) {
				if (cardData.serialId == SingletonMonoBehaviour<TempData>.instance.liveResultTemp._loveList[i].serialId) {
					noHaveChara = false;
					_loveData = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._loveList[i];
					break;
				}
			}
			// ハートで納められていないキャラの処理
			if (noHaveChara) {
				// With no love entry, before and after both equal LoveMax. The counter then does
				// not move, and the already-MAX branch below is taken.
				_loveData = new TempData.LiveResultTempData.LoveData();
				_loveData.beforeLove = cardData.GetLoveMax();
				_loveData.afterLove = cardData.GetLoveMax();
			}

			// ファン検索
			noHaveChara = true;
			for (int i=0; i < SingletonMonoBehaviour<TempData>.instance.liveResultTemp._fanList.Count; i++) {
				if (cardData.GetCharaId() == SingletonMonoBehaviour<TempData>.instance.liveResultTemp._fanList[i].charaId) {
					noHaveChara = false;
					_fanData = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._fanList[i];
					break;
				}
			}
			// ファンで納められていないキャラの処理
			if (noHaveChara) {
				// With no fan entry, the fan counter runs from 0 to 0.
				_fanData = new TempData.LiveResultTempData.FanData();
				_fanData.beforeFan = 0;
				_fanData.afterFan = 0;
			}

			// エピソード解放検索
			for (int i=0; i < SingletonMonoBehaviour<TempData>.instance.liveResultTemp._openStoryList.Count; i++) {
				// No break: if several entries match, the last one's openFanNum is used.
				if (cardData.GetCharaId() == SingletonMonoBehaviour<TempData>.instance.liveResultTemp._openStoryList[i].charaId) {
					_releaseEpisodeFlag = true;
					_openStoryNum = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._openStoryList[i].openFanNum;
				}
			}

			// キャラアイコン
			var cardIconTex = (Texture2D)SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject (string.Format (CARD_ICON_PATH, cardData.GetCardId()), true);
			// Uses the whole texture with its pivot at the bottom-left. The path holds the card id
			// twice, e.g. id 100001 gives "Card/100001/card/card_100001_s".
			_cardIcon.sprite2D = Sprite.Create (cardIconTex, new Rect (0, 0, cardIconTex.width, cardIconTex.height), Vector2.zero);

			// キャラ名
			_idleNameText.text = cardData.GetCharaName ();

			// ハート増減値
			_heartTextNowValue = (int)_loveData.beforeLove;
			_heartTextFinishValue = (int)_loveData.afterLove;

			// ファン増減値
			_fanTextAnime.startValue = _fanData.beforeFan;
			_fanTextAnime.finishValue = _fanData.afterFan;
			// Integer division, e.g. 1000 to 1600 fans with duplicateNumber 3 gives 200 per
			// duplicate.
			_fanAddValue = (_fanTextAnime.finishValue - _fanTextAnime.startValue) / duplicateNumber;
			_fanTextAnime.setTextFlag = false;
			// The fan counter reports its end back here. FinishFanTextAnimation makes sure the fan
			// callback fires only once.
			_fanTextAnime._callBackFinishAnimation = new LiveResultTextAnime.CallBackFinishAnimation (() => {
				FinishFanTextAnimation ();
			});

			// MAXチェック
			if ((int)_loveData.afterLove >= cardData.GetLoveMax() && (int)_loveData.beforeLove < cardData.GetLoveMax()) {
				_firstHeartMaxFlag = true;
				_heartMaxText.gameObject.SetActive (false);
				_heartMaxAnime.Init(LiveResultHeartMaxAnime.eEffectType.Normal);
				_heartMaxAnime.SetData(_cardData, LiveResultHeartMaxAnime.eType.Max);
				Vector3 startPos = _heartAnimeStartPosition;
				// The effect starts from the panel position mirrored through the origin and goes
				// to the card icon.
				startPos.x *= -1;
				startPos.y *= -1;
				_heartMaxAnime.SetParent(gameObject, _cardIcon.gameObject.transform.localPosition, startPos);
				_heartMaxAnime._animeFinishCallBack = new LiveResultHeartMaxAnime.OnAnimeFinishNotification (() => {
					FinishHeartMaxAnimation();
				});

				_heartMaxScaleTween.animationCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
				_heartMaxScaleTween.from = Vector3.one;
				_heartMaxScaleTween.to = TEXT_SIZE_TWEEN_SCALE;
				_heartMaxScaleTween.duration = SCALE_ANIME_TIME;
				EventDelegate callBack = new EventDelegate(this, "FinishHeartMaxTextAnimation");
				_heartMaxScaleTween.SetOnFinished(callBack);

			} else if ((int)_loveData.afterLove >= cardData.GetLoveMax()) {
				_heartMaxAnimeFinishFlag = true;
				_heartMaxText.gameObject.SetActive(true);

			} else if ((cardData.GetSeriesId() == cardData.GetCardId() && (int)_loveData.afterLove >= (int)cardData.GetLoveMax() / 2 && (int)_loveData.beforeLove < (int)cardData.GetLoveMax() / 2) 
				|| (cardData.GetSeriesId() != cardData.GetCardId() && (int)_loveData.afterLove >= ((int)cardData.GetLoveMax() * 2) / 3 && (int)_loveData.beforeLove < ((int)cardData.GetLoveMax() * 2) / 3)) {
				_heartMaxAnimeFinishFlag = true;
				_heartMaxText.gameObject.SetActive (false);
				_halfHeartAnimeFinishFlag = false;
				_heartMaxAnime.Init (LiveResultHeartMaxAnime.eEffectType.Normal);
				_heartMaxAnime.SetData (_cardData, LiveResultHeartMaxAnime.eType.Half);
				Vector3 startPos = _heartAnimeStartPosition;
				startPos.x *= -1;
				startPos.y *= -1;
				_heartMaxAnime.SetParent (gameObject, _cardIcon.gameObject.transform.localPosition, startPos);
				_heartMaxAnime._animeFinishCallBack = new LiveResultHeartMaxAnime.OnAnimeFinishNotification (() => {
					FinishHeartHalfAnimation();
				});

			} else {
				_heartMaxAnimeFinishFlag = true;
				_heartMaxText.gameObject.SetActive(false);
			}

			// テキスト表示(初期値)
			_heartText.text = string.Format (MasterDataManager.instance.GetStaticText (StaticText.TextId.LiveResult0018), _heartTextNowValue, cardData.GetLoveMax ());
			SetFanText(_fanTextAnime.startValue);

			_fanTextAnime.gameObject.SetActive (false);

			// ハートの割合をSET
			_oneHeartMaxValue = (int)cardData.GetLoveMax() / HEART_NUMBER;
			SetHeartIcon(_heartTextNowValue);

			// 部屋ボーナス
			if (tempData._fanBonus.room > 0) {
				_fanRoomBonusText.text = string.Format(mmInstance.GetStaticText(STATIC_TEXT_BONUS), tempData._fanBonus.room);
				BonusObjectInfo info = new BonusObjectInfo();
				info.parentWidget = _fanRoomBonusWidget;
				_fanBonusAnimeList.Add(info);
			}

			// ボーナスの表示オブジェクトの表示位置決め
			float initY = _fanRoomBonusWidget.transform.localPosition.y;
			for (int i=0; i<_fanBonusAnimeList.Count; i++) {
				BonusObjectInfo info = _fanBonusAnimeList[i];
				Vector3 initPosition = info.parentWidget.transform.localPosition;
				initPosition.y = initY - (i * SET_BONUS_RANGE);
				info.initPosition = initPosition;
				_fanBonusAnimeList[i] = info;
			}
		}

		/// <summary>
		/// ポーズ
		/// </summary>
		public void Pause(){
			_animePauseFlag = true;
		}

		/// <summary>
		/// レジューム
		/// </summary>
		public void Resume(){
			_animePauseFlag = false;
		}

		/// <summary>
		/// ハートアニメーション開始
		/// </summary>
		public void PlayHeartTextAnimation(){
			_heartAnimePlayFlag = true;
		}

		/// <summary>
		/// ハート半分アニメーション開始
		/// </summary>
		public void PlayHeartHalfAnimation(){
			// Guards against a second start of the half effect.
			if(_halfAnimePlayFlag){
				return;
			}
			_halfAnimePlayFlag = true;
			_heartMaxAnime.PlayAnimation();
		}

		/// <summary>
		/// MAXアニメーション開始
		/// </summary>
		public void PlayHeartMaxAnimation(){
			// Clearing this tells ForceFinishHeartAnimation that the MAX text no longer has to be
			// snapped into place.
			_firstHeartMaxFlag = false;
			_heartMaxText.gameObject.SetActive (true);
			_heartMaxScaleTween.PlayForward();
			_heartMaxAnime.PlayAnimation();
		}

		/// <summary>
		/// ハート増減値テキスト加算
		/// </summary>
		public void AddHeartText(){
			if (_heartAddTextFlag) {
				_heartAddTextFlag = false;
				// Appends the change, after minus before, to the current text. The flag blocks a
				// second append until the text is rewritten.
				_heartText.text = _heartText.text + string.Format (MasterDataManager.instance.GetStaticText (STATIC_TEXT_ADD), (int)_loveData.afterLove - (int)_loveData.beforeLove);
			}
		}

		/// <summary>
		/// ハート増減値テキスト強制終了
		/// </summary>
		public void ForceFinishHeartAnimation(){
			// Passing false skips the half-threshold pause and the heart text callback. The text
			// and icons jump straight to the final value.
			FinishHeartTextAnimation(false);

			// Only when the MAX pulse has not been started yet: the tween is stopped and the MAX
			// text shown at normal scale.
			if (_firstHeartMaxFlag) {
				// MAXテキスト表示有
				_heartMaxScaleTween.enabled = false;
				_heartMaxText.gameObject.SetActive(true);
				_heartMaxText.gameObject.transform.localScale = Vector3.one;
			}
		}

		/// <summary>
		/// ファンプレートアニメーション開始
		/// </summary>
		public void PlayFanPlateAnimation(){
			_fanPlateWidget.gameObject.SetActive (true);
			_fanPlateAnimeFlag = true;
		}

		/// <summary>
		/// ファン値アニメーション開始
		/// </summary>
		public void PlayFanTextAnimation(){
			_fanTextAnime.gameObject.SetActive (true);
			// Starts the shown value at the start value, so TextUpdate rebuilds the label on the
			// first change.
			_nowFanValue = _fanTextAnime.startValue;
			_fanAnimePlayFlag = true;
			_fanTextAnime.StartAnime ();
		}

		/// <summary>
		/// ファン値テキスト加算
		/// </summary>
		public void AddFanText(){
			if (_fanAddTextFlag) {
				_fanAddTextFlag = false;
				// Like AddHeartText: one append per text rewrite. SetFanText turns the flag back
				// on.
				_fanText.text = _fanText.text + string.Format (MasterDataManager.instance.GetStaticText (STATIC_TEXT_ADD_FAN), _fanAddValue);
			}
		}

		/// <summary>
		/// ボーナスプレートアニメーション開始
		/// </summary>
		public void PlayFanBonusAnimation(){
			_fanBonusAnimeFlag = true;

			// 表示物が何もなかったら即終了
			if (_fanBonusAnimeList.Count == 0) {
				FinishFanBonusObjectAnimation();
			}
		}

		/// <summary>
		/// エピソード解放テキストアニメ再生
		/// </summary>
		public void PlayEpisodeReleaseAnimation(){
			_episodeReleaseText.gameObject.SetActive(true);
			_episodeReleaseScaleTween.PlayForward();
		}


		/// <summary>
		/// ファン値アニメーション強制終了
		/// </summary>
		public void ForceFinishFanAnimation(){
			// Clears the plate flag and snaps the plate to its final pose at ANIME_TIME: y 0,
			// fully opaque.
			_fanPlateAnimeFlag = false;
			_fanPlateWidget.gameObject.SetActive(true);
			SetFanPlateAnimePosition(ANIME_TIME);
			_fanTextAnime.gameObject.SetActive (true);
			_fanTextAnime.FinishAnime ();

			// Only while the episode unlock is still waiting: the tween is stopped at normal
			// scale, and the off/on toggle re-runs the object's enable handling before the text is
			// left visible.
			if (_releaseEpisodeFlag) {
				// エピソード解放テキスト表示中
				_episodeReleaseScaleTween.enabled = false;
				_episodeReleaseText.gameObject.transform.localScale = Vector3.one;
				_episodeReleaseText.gameObject.SetActive(false);
				_episodeReleaseText.gameObject.SetActive(true);

			}

			// Ends a running bonus animation. This hides the labels and fires the bonus callback.
			if (_fanBonusAnimeList.Count > 0 && _fanBonusAnimeFlag) {
				// ボーナスアニメーション中
				FinishFanBonusObjectAnimation ();
			}
		}


		/// <summary>
		/// ファン値設定
		/// </summary>
		void SetFanText(int nowValue){
			// Wraps the fan count in the color tag. Because the text is rewritten, a later
			// AddFanText may append again.
			_fanText.text = FAN_TEXT_COLOR + SingletonMonoBehaviour<WorkDataManager>.instance.charaData.CreateFanCountString (nowValue, true) + COLOR_TEXT_CLOSE;
			_fanAddTextFlag = true;
		}

		/// <summary>
		/// ハートアイコンを設定
		/// </summary>
		void SetHeartIcon(int nowHeartValue){
			// いらないところは弾く
			if (_nowAnimeHeartIconIndex >= HEART_NUMBER) {
				return;
			}

			// Fill fraction of the current icon, e.g. LoveMax 100 (20 per heart) and value 50:
			// icon 0 gives 2.5, so it is full. The call recurses to icon 1, which gives 1.5 and is
			// full. Icon 2 gives 0.5 and shows Half.
			float now = (nowHeartValue - _oneHeartMaxValue * _nowAnimeHeartIconIndex) / (float)_oneHeartMaxValue;
			string spriteName;
			bool nextFlag = false;
			if (now < 0.25f) {
				spriteName = string.Format (HEART_ICON_NAME, (int)eHeartIconNumber.Zero);
			} else if (now < 0.50f) {
				spriteName = string.Format (HEART_ICON_NAME, (int)eHeartIconNumber.Quarte);
			} else if (now < 0.75f) {
				spriteName = string.Format (HEART_ICON_NAME, (int)eHeartIconNumber.Half);
			} else if (now < 1.0f) {
				spriteName = string.Format (HEART_ICON_NAME, (int)eHeartIconNumber.ThreeQuarte);
			} else {
				nextFlag = true;
				spriteName = string.Format (HEART_ICON_NAME, (int)eHeartIconNumber.Max);
			}
			
			// The sprite is swapped only when the name differs, so repeated calls with the same
			// value do nothing.
			if (_heartList [_nowAnimeHeartIconIndex].spriteName != spriteName) {
				NGUISurpport.ChangeSprite (_heartList[_nowAnimeHeartIconIndex], spriteName, true);
			}

			// 次アップデートへ
			if (nextFlag) {
				_nowAnimeHeartIconIndex++;
				SetHeartIcon (nowHeartValue);
			}
		}

		/// <summary>
		/// 半分アニメ再生するための強制終了処理
		/// </summary>
		void StopAnimeForPlayHalfHeartAnimation(){
			// 表示をMax
			_heartTextNowValue = (_cardData.GetSeriesId() == _cardData.GetCardId()) 
				? (int)_cardData.GetLoveMax() / 2 : ((int)_cardData.GetLoveMax() * 2) / 3;
			_heartText.text = string.Format (MasterDataManager.instance.GetStaticText (StaticText.TextId.LiveResult0018), _heartTextNowValue, _cardData.GetLoveMax ());
			SetHeartIcon(_heartTextNowValue);

			Pause ();
			if (_heartHalfAnimeStartCallBack != null) {
				_heartHalfAnimeStartCallBack.Invoke (_index);
			}
		}


		/// <summary>
		/// ハート演出終了
		/// </summary>
		void FinishHeartTextAnimation(bool forceFinishFlag = true){
			// 強制終了する場合は半分アニメ終了していなかったら半分アニメへ
			if (!_halfHeartAnimeFinishFlag && forceFinishFlag) {
				StopAnimeForPlayHalfHeartAnimation ();
			}

			_heartAnimePlayFlag = false;
			// Always shows the final value, because a stop at the threshold may have left the text
			// lower.
			_heartText.text = string.Format (MasterDataManager.instance.GetStaticText (StaticText.TextId.LiveResult0018), _heartTextFinishValue, _cardData.GetLoveMax ());
			_heartAddTextFlag = true;
			SetHeartIcon(_heartTextFinishValue);
			if (_heartTextAnimeCallBack != null && forceFinishFlag) {
				_heartTextAnimeCallBack.Invoke (_index);
			}
		}

		/// <summary>
		/// ハート演出(Half)終了
		/// </summary>
		void FinishHeartHalfAnimation(){
			_halfHeartAnimeFinishFlag = true;
			if (_heartHalfAnimeCallBack != null) {
				_heartHalfAnimeCallBack.Invoke (_index);
			}
		}

		/// <summary>
		/// ハートMAX演出となった際のテキストフィニッシュ
		/// </summary>
		void FinishHeartMaxTextAnimation(){
			// Runs by name when the MAX text reaches full scale and plays the tween back to normal
			// size.
			_heartMaxScaleTween.PlayReverse ();
		}


		/// <summary>
		/// ハートMAX演出終了
		/// </summary>
		void FinishHeartMaxAnimation(){
			_heartMaxAnimeFinishFlag = true;
			if (_heartMaxAnimeCallBack != null) {
				_heartMaxAnimeCallBack.Invoke(_index);
			}
		}

		/// <summary>
		/// ファンプレートアニメ―ション終了
		/// </summary>
		void FinishFanPlateAnimation(){
			_fanPlateAnimeFlag = false;
			// Snaps to the curve's final values, since the timer is stopped at or past ANIME_TIME.
			SetFanPlateAnimePosition(ANIME_TIME);

			if (_fanPlateAnimeCallBack != null) {
				_fanPlateAnimeCallBack.Invoke();
			}
		}

		/// <summary>
		/// エピソード解放テキストアニメ終了
		/// </summary>
		void FinishEpisodeReleaseTextAnimation(){
			_episodeReleaseScaleTween.PlayReverse();
		}

		/// <summary>
		/// ファンアニメーション終了
		/// </summary>
		void FinishFanTextAnimation(){
			// Guards the callback: without it, both the counter's own finish and
			// ForceFinishFanAnimation could report the end.
			if (_fanCallBackPlayFlag) {
				_fanCallBackPlayFlag = false;
				_fanAnimePlayFlag = false;
				SetFanText(_fanTextAnime.finishValue);
				if (_fanTextAnimeCallBack != null) {
					_fanTextAnimeCallBack.Invoke ();
				}
			}
		}

		/// <summary>
		/// ファン関連ボーナスアニメーション終了
		/// </summary>
		void FinishFanBonusObjectAnimation(){
			// Resets the timer so a later PlayFanBonusAnimation starts the curves from zero.
			_bonusAnimeTimer = 0.0f;
			_fanBonusAnimeFlag = false;

			for (int i=0; i<_fanBonusAnimeList.Count; i++) {
				// Every bonus label is hidden when the phase ends, whether it ended on time or was
				// forced.
				_fanBonusAnimeList[i].parentWidget.gameObject.SetActive(false);
			}

			if (_fanBonusAnimeCallBack != null) {
				_fanBonusAnimeCallBack.Invoke ();
			}
		}


		/// <summary>
		/// ファンプレートアニメパネル設定
		/// </summary>
		/// <param name="time">Time.【単位秒】</param>
		void SetFanPlateAnimePosition(float time){
			Vector3 localPosition = _plateTransform.localPosition;
			// Only y and alpha change. x and z keep their current values.
			localPosition.y = _fanAnimeCurve.Evaluate (time);
			_plateTransform.localPosition = localPosition;
			Color setColor = _fanPlateWidget.color;
			setColor.a = _fanAlphaAnimeCurve.Evaluate (time);
			_fanPlateWidget.color = setColor;
		}

		/// <summary>
		/// ファン関連のボーナステキスト表示位置設定
		/// </summary>
		/// <param name="time">Time.【単位秒】</param>
		void SetBonusObjectAnimePosition(float time){
			for (int i=0; i<_fanBonusAnimeList.Count; i++) {
				// Each label moves from its stored rest position and not from where it was last
				// frame, so errors do not build up.
				Vector3 position = _fanBonusAnimeList[i].initPosition;
				position.y += _bonusPositionAnimeCurve.Evaluate(time);
				_fanBonusAnimeList[i].parentWidget.transform.localPosition = position;
				
				// スケールもアルファ値も同じ
				Color setColor = _fanBonusAnimeList[i].parentWidget.color;
				setColor.a = _bonusAlphaAnimeCurve.Evaluate (time);
				_fanBonusAnimeList[i].parentWidget.color = setColor;

				// アニメ更新申請
				_fanBonusAnimeList[i].parentWidget.gameObject.SetActive(false);
				_fanBonusAnimeList[i].parentWidget.gameObject.SetActive(true);
			}
		}
	}
}
