/*
 * Shows one card's love (heart) value and fan count on the live result screen and counts both up
 * from their before values to their after values. Init must run before SetData, which reads that
 * card's entries from the result temp data and prepares the half or max effect and the label pops.
 * The owner then calls PlayHeartTextAnimation, and Update raises the heart value by one per frame.
 * The count-up pauses at the half threshold for the half effect and ends with the max effect if
 * the value crossed max. The fan side runs through PlayFanBonusAnimation and then
 * PlayFanTextAnimation. Finish callbacks report back to the owner, and the ForceFinish methods
 * skip to the final state.
 */
using UnityEngine;

namespace Stage
{

	//ライブ結果画面　愛度周り
	public class LiveResultStatusHeart : MonoBehaviour
	{
		/// <summary>
		/// Both placeholders take the card id, so card 100 loads "Card/100/card/card_100_s".
		/// </summary>
		const string CARD_ICON_PATH = "Card/{0}/card/card_{0}_s";

		//ハートの最大数
		const int HEART_NUMBER = 5;

		const int SORT_ORDER = 1500;

		const float FAN_PLATE_MOVE_FROM_Y = -30.0f;
		const float FAN_PLATE_MOVE_ANIME_TIME = 0.6f;
		const float FAN_PLATE_ALPHA_ANIME_TIME = 0.6f;
		const float SCALE_ANIME_TIME = 0.2f;
		const float ANIME_TIME = 0.2f;

		const float BOUNCE_TIME = 0.15f;

		/// <summary>
		/// Matches the last keyframe of both bonus curves, 48/30 = 1.6 seconds.
		/// </summary>
		const float BONUS_ANIME_TIME = 1.6f;

		const float SE_FADE_TIME = 0.3f;

		const StaticText.TextId STATIC_TEXT_HEART_VALUE = StaticText.TextId.LiveResult0018;

		const StaticText.TextId STATIC_TEXT_ADD = StaticText.TextId.LiveResult0047;

		const StaticText.TextId STATIC_TEXT_BONUS = StaticText.TextId.LiveResult0012;

		//--------------------------------------------------------------
		enum eHeartIconNumber
		{
			Zero = 1,       //0～999
			Quarte,         //1000～1999
			Half,           //2000～2999
			ThreeQuarte,    //3000～3999
			Max,            //4000～
		}
		/// <summary>
		/// The two-digit format pads the icon number, so Max (5) gives "icon_sinaido_05".
		/// </summary>
		private string HEART_ICON_NAME = "icon_sinaido_{0:00}";
		//--------------------------------------------------------------
		private bool _animePauseFlag = false;
		private bool _heartAnimePlayFlag = false;
		private bool _fanAnimePlayFlag = false;
		private bool _fanCallBackPlayFlag = false;
		/// <summary>
		/// This flag and _fanAddTextFlag let each "+gain" suffix be appended once per rewrite of
		/// its label. FinishHeartTextAnimation and SetFanText set them again.
		/// </summary>
		private bool _heartAddTextFlag = false;
		private bool _fanAddTextFlag = false;
		/// <summary>
		/// Set by SetData when this character has an episode unlock entry, and cleared once Update
		/// has shown the unlock text.
		/// </summary>
		private bool _releaseEpisodeFlag = false;
		private bool _fanBonusAnimeFlag = false;
		private bool _isFanBonusExist = false;
		private Vector3 _fanBonusInitPosition;
		private float _bonusAnimeTimer;
		private int _openStoryNum = 0;
		private int _fanAddValue = 0;
		private int _heartTextFinishValue = 0;
		private int _heartTextNowValue = 0;
		private int _oneHeartMaxValue = 0;

		/// <summary>
		/// Last fan value written to the label, so the label is only rewritten when the counter
		/// changes.
		/// </summary>
		private int _nowFanValue = 0;
		/// <summary>
		/// Heart sprite currently filling. Every sprite before it is already full, and the index
		/// only moves forward.
		/// </summary>
		private int _nowAnimeHeartIconIndex = 0;
		/// <summary>
		/// Id of the looping count-up sound, -1 until one is played. It is stopped by id on pause
		/// points and at finish.
		/// </summary>
		private int _rewardSeId = -1;
		private TempData.LiveResultTempData.FanData _fanData;
		private WorkCardData.CardData _cardData;
		public WorkCardData.CardData cardData
		{
			get { return _cardData; }
		}

		private Vector3 _heartAnimeStartPosition;
		private Vector3 TEXT_SIZE_TWEEN_SCALE = new Vector3(1.2f, 1.2f, 1.2f);
		/// <summary>
		/// Times are in 30 fps frames. The label rises from -15 to 0 over 16 frames, holds until
		/// frame 32, then rises to +15 by frame 48. The alpha curve fades in, holds and fades out
		/// on the same timing.
		/// </summary>
		private AnimationCurve _bonusPositionAnimeCurve = new AnimationCurve(
			new Keyframe(0f, -15f),
			new Keyframe(16f / 30f, 0f),
			new Keyframe(32f / 30f, 0f),
			new Keyframe(48f / 30f, 15f)
			);
		private AnimationCurve _bonusAlphaAnimeCurve = new AnimationCurve(
			new Keyframe(0f, 0f),
			new Keyframe(16f / 30f, 1f),
			new Keyframe(32f / 30f, 1f),
			new Keyframe(48f / 30f, 0f)
			);

		//ハートがMAXになった時の処理
		private bool _isPlayingHeartMaxAnime;
		/// <summary>
		/// True while the half or max effect plays. ForceFinishHeartAnimation refuses to skip
		/// during it.
		/// </summary>
		public bool isPlayingHeartMaxAnime
		{
			get { return _isPlayingHeartMaxAnime; }
		}

		private bool _heartMaxAnimeFinishFlag;
		public bool heartMaxAnimeFinishFlag
		{
			get { return _heartMaxAnimeFinishFlag; }
		}

		/// <summary>
		/// Keeps the half effect from starting twice.
		/// </summary>
		private bool _halfAnimePlayFlag = false;
		private bool _halfHeartAnimeFinishFlag = false;
		public bool halfHeartAnimeFinishFlag
		{
			get { return _halfHeartAnimeFinishFlag; }
		}

		private TempData.LiveResultTempData.LoveData _loveData;
		public TempData.LiveResultTempData.LoveData loveData
		{
			get { return _loveData; }
		}

		[SerializeField]
		private UITexture _cardIcon = null;
		[SerializeField]
		private UILabel _cardNameLabel = null;
		[SerializeField]
		private GameObject _heartMaxTextObject = null;
		[SerializeField]
		private UISprite[] _heartList = new UISprite[HEART_NUMBER];
		[SerializeField]
		private UILabel _heartText = null;
		[SerializeField]
		private UILabel _fanText = null;
		[SerializeField]
		private GameObject _episodeReleaseTextObject = null;
		[SerializeField]
		private LiveResultTextAnime _fanTextAnime = null;
		[SerializeField]
		private LiveResultHeartMaxAnime _heartMaxAnime = null;
		[SerializeField]
		private TweenScale _heartMaxScaleTween = null;
		[SerializeField]
		private TweenScale _episodeReleaseScaleTween = null;
		[SerializeField]
		private UIWidget _fanRoomBonusWidget = null;
		[SerializeField]
		private UILabel _fanRoomBonusText = null;

		public delegate void OnAnimeFinishNotification();
		public OnAnimeFinishNotification _heartTextAnimeCallBack; 
		public OnAnimeFinishNotification _heartMaxAnimeCallBack;
		public OnAnimeFinishNotification _fanTextAnimeCallBack;

		private System.Action<int, bool> _onClickCallback;

		/// <summary>
		/// Resets every flag before SetData, which relies on _heartMaxAnimeFinishFlag starting
		/// false and on the position captured here.
		/// </summary>
		public void Init()
		{
			_fanTextAnime.Init();

			_nowAnimeHeartIconIndex = 0;
			_heartTextFinishValue = 0;
			_heartTextNowValue = 0;
			_heartAnimePlayFlag = false;
			_fanAnimePlayFlag = false;
			_animePauseFlag = false;
			_heartMaxAnimeFinishFlag = false;
			// Arms the fan finish callback so it fires exactly once.
			_fanCallBackPlayFlag = true;
			_heartAddTextFlag =	true;
			_fanAddTextFlag = true;
			// True means no half effect is pending; SetData clears it only when the love gain
			// crosses the threshold.
			_halfHeartAnimeFinishFlag = true;
			_halfAnimePlayFlag = false;
			_isPlayingHeartMaxAnime = false;
			_fanBonusAnimeFlag = false;
			_releaseEpisodeFlag = false;
			_isFanBonusExist = false;
			_episodeReleaseTextObject.SetActive(false);
			_heartAnimeStartPosition = gameObject.transform.localPosition;

			_fanRoomBonusWidget.gameObject.SetActive(false);
		}

		/// <summary>
		/// Runs at most one of the heart, fan and bonus branches per frame. Pause blocks all of
		/// them.
		/// </summary>
		private void Update()
		{
			if (_animePauseFlag == true) {
				return;
			}


			if (_heartAnimePlayFlag == true) {
				// The value grows by one per frame, not by elapsed time, so a gain of 300 takes
				// 300 frames.
				_heartTextNowValue++;

				if (_heartTextNowValue >= _heartTextFinishValue) {
					FinishHeartTextAnimation();
				} else {
					if (!_halfHeartAnimeFinishFlag) //通過してなかったら
					{
						// The threshold is half the maximum for a base card (card id equals series
						// id) and two thirds otherwise. With a maximum of 600 that is 300 or 400,
						// using integer division.
						if ((_cardData.GetCardId() == _cardData.GetSeriesId() && _heartTextNowValue >= (_cardData.GetLoveMax() / 2))
						|| (_cardData.GetCardId() != _cardData.GetSeriesId() && _heartTextNowValue >= (_cardData.GetLoveMax() * 2 / 3))) //通過したら
						{
							StopAnimeForPlayHalfHeartAnimation();
							// Returns early because the stop method writes the text and icons at
							// the threshold itself.
							return;
						}
					}

					_heartText.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_HEART_VALUE), _heartTextNowValue, _cardData.GetLoveMax());
					SetHeartIcon(_heartTextNowValue);
	
				}
	
			} else if (_fanAnimePlayFlag == true) {
				if (_nowFanValue != _fanTextAnime.nowValue) {
					_nowFanValue = _fanTextAnime.nowValue;
					SetFanText(_nowFanValue);
				}
				// The unlock text pops once, when the shown fan count first exceeds the unlock
				// count; equality does not trigger it.
				if (_releaseEpisodeFlag && _openStoryNum < _nowFanValue) {
					_releaseEpisodeFlag = false;
					PlayEpisodeReleaseAnimation();
				}
			} else if (_fanBonusAnimeFlag) {
				// The bonus label uses real elapsed time, unlike the heart counter.
				_bonusAnimeTimer += Time.deltaTime;
				if (_bonusAnimeTimer >= BONUS_ANIME_TIME) {
					FinishFanBonusObjectAnimation();
				} else {
					SetBonusObjectAnimePosition(_bonusAnimeTimer);
				}
			}
		}

		/// <summary>
		/// 好感度・ファン数に渡す値をセット
		/// </summary>
		public void SetData(int serialId, WorkCardData.CardData cardData)
		{
			// Love data is looked up by serial id. Without an entry, before and after both equal
			// the maximum, so the card shows as full with no gain.
			bool createNewData = true;
			_cardData = cardData;
			//ハートのデータ
			//サーバから受け取ったリストに含まれるか
			for (int i = 0; i < SingletonMonoBehaviour<TempData>.instance.liveResultTemp._loveList.Count; i++) {
				if (serialId == SingletonMonoBehaviour<TempData>.instance.liveResultTemp._loveList[i].serialId) {
					createNewData = false;
					_loveData = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._loveList[i];
					break;
				}
			}
			if (createNewData) {
				_loveData = new TempData.LiveResultTempData.LoveData();
				_loveData.beforeLove = cardData.GetLoveMax();
				_loveData.afterLove = cardData.GetLoveMax();
			}

			//ファンのデータ
			createNewData = true;
			for (int i = 0; i < SingletonMonoBehaviour<TempData>.instance.liveResultTemp._fanList.Count; i++) {
				if (cardData.GetCharaId() == SingletonMonoBehaviour<TempData>.instance.liveResultTemp._fanList[i].charaId) {
					createNewData = false;
					_fanData = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._fanList[i];
					break;
				}
			}
			if (createNewData) {
				_fanData = new TempData.LiveResultTempData.FanData();
				_fanData.beforeFan = 0;
				_fanData.afterFan = 0;
			}

			//エピソード解放のデータがあるかチェック
			for (int i=0; i<SingletonMonoBehaviour<TempData>.instance.liveResultTemp._openStoryList.Count; i++) {
				if (cardData.GetCharaId() == SingletonMonoBehaviour<TempData>.instance.liveResultTemp._openStoryList [i].charaId) {
					_releaseEpisodeFlag = true;
					_openStoryNum = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._openStoryList [i].openFanNum;
					// Prepares the unlock text pop: scale 1 to 1.2 over 0.2 seconds, then
					// FinishEpisodeReleaseTextAnimation plays it back down.
					_episodeReleaseScaleTween.animationCurve = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);
					EventDelegate onFinish = new EventDelegate(this, "FinishEpisodeReleaseTextAnimation");
					_episodeReleaseScaleTween.SetOnFinished(onFinish);
					_episodeReleaseScaleTween.from = Vector3.one;
					_episodeReleaseScaleTween.to = TEXT_SIZE_TWEEN_SCALE;
					_episodeReleaseScaleTween.duration = SCALE_ANIME_TIME;
					break;
				}
			}

			_cardNameLabel.text = cardData.GetName();
			_cardIcon.mainTexture = (Texture2D)(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(string.Format(CARD_ICON_PATH, cardData.GetCardId())));

			LiveResultStatusTouch touch = _cardIcon.gameObject.GetComponent<LiveResultStatusTouch>();
			// A click on the icon reaches OnClickCardIcon, which forwards to the owner's callback.
			touch.SetClickCallback(OnClickCardIcon);

			//ハートのデータセット
			_heartTextNowValue = (int)_loveData.beforeLove;
			_heartTextFinishValue = (int)_loveData.afterLove;

			//ファンのデータセット
			_fanTextAnime.startValue = (int)_fanData.beforeFan;
			_fanTextAnime.finishValue = (int)_fanData.afterFan;

			// For example, 1200 fans rising to 1500 gives 300, which AddFanText appends.
			_fanAddValue = _fanTextAnime.finishValue - _fanTextAnime.startValue;
			_fanTextAnime.setTextFlag = false;
			_fanTextAnime._callBackFinishAnimation = () => FinishFanTextAnimation();

			// The max crossing is checked first. A jump from below half straight to max sets up
			// only the max effect, and the half flag stays true. The max flag keeps its false
			// value from Init, so FinishHeartTextAnimation will play the max effect.
			if (_loveData.afterLove >= cardData.GetLoveMax() && _loveData.beforeLove < cardData.GetLoveMax()) {		//MAXによるアニメが発動
				_heartMaxTextObject.SetActive(false);

				_heartMaxAnime.Init(LiveResultHeartMaxAnime.eEffectType.Normal);
				_heartMaxAnime.SetData(_cardData, LiveResultHeartMaxAnime.eType.Max);
				// The effect's base is the negated start position of this row, passed along with
				// the icon's local position.
				Vector3 effectBasePosition = _heartAnimeStartPosition;
				effectBasePosition.x *= -1.0f;
				effectBasePosition.y *= -1.0f;
				_heartMaxAnime.SetParent(this.gameObject, _cardIcon.gameObject.transform.localPosition, effectBasePosition);
				_heartMaxAnime._animeFinishCallBack = () => FinishHeartMaxAnimation();
				_heartMaxAnime.SetSortOrder(SORT_ORDER);

				// The max text pops from 1 to 1.2 and FinishHeartMaxTextAnimation plays it back.
				_heartMaxScaleTween.animationCurve = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);
				_heartMaxScaleTween.from = Vector3.one;
				_heartMaxScaleTween.to = TEXT_SIZE_TWEEN_SCALE;
				_heartMaxScaleTween.duration = SCALE_ANIME_TIME;

				EventDelegate onFinish = new EventDelegate(this, "FinishHeartMaxTextAnimation");
				_heartMaxScaleTween.SetOnFinished(onFinish);
			}
			else if (_loveData.afterLove >= cardData.GetLoveMax()) {		//MAXアニメは再生しない
				_heartMaxTextObject.SetActive(true);
				_heartMaxAnimeFinishFlag = true;
			}
			else if (
			(cardData.GetSeriesId() == cardData.GetCardId() && _loveData.afterLove >= cardData.GetLoveMax() / 2 && _loveData.beforeLove < cardData.GetLoveMax() / 2)
		 || (cardData.GetSeriesId() != cardData.GetCardId() && _loveData.afterLove >= cardData.GetLoveMax() * 2 / 3 && _loveData.beforeLove < cardData.GetLoveMax() * 2 / 3))
			{
				_heartMaxTextObject.SetActive(false);
				_heartMaxAnimeFinishFlag = true;
				// Queues the half effect. Update or FinishHeartTextAnimation starts it, and
				// FinishHeartHalfAnimation ends it.
				_halfHeartAnimeFinishFlag = false;

				_heartMaxAnime.Init(LiveResultHeartMaxAnime.eEffectType.Normal);
				_heartMaxAnime.SetData(_cardData, LiveResultHeartMaxAnime.eType.Half);

				Vector3 effectBasePosition = _heartAnimeStartPosition;
				effectBasePosition.x *= -1.0f;
				effectBasePosition.y *= -1.0f;
				_heartMaxAnime.SetParent(this.gameObject, _cardIcon.gameObject.transform.localPosition, effectBasePosition);
				_heartMaxAnime._animeFinishCallBack = () => FinishHeartHalfAnimation();
				_heartMaxAnime.SetSortOrder(SORT_ORDER);
			}
			else {		//MAXアニメはない
				_heartMaxTextObject.SetActive(false);
				_heartMaxAnimeFinishFlag = true;
			}

			_heartText.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_HEART_VALUE), _heartTextNowValue, cardData.GetLoveMax());

			SetFanText(_fanTextAnime.startValue);
			_fanTextAnime.gameObject.SetActive(false);

			// For example, a maximum of 600 gives 120 per heart.
			_oneHeartMaxValue = (int)cardData.GetLoveMax() / HEART_NUMBER;
			SetHeartIcon(_heartTextNowValue);

			MasterDataManager masterData = SingletonMonoBehaviour<MasterDataManager>.instance;
			TempData.LiveResultTempData tempData = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;

			// The bonus label appears only with a positive room bonus. Its resting position is
			// saved as the base for the curve offsets.
			if (tempData._fanBonus.room > 0f) {
				_fanRoomBonusText.text = string.Format(
				masterData.GetStaticText(STATIC_TEXT_BONUS),
				tempData._fanBonus.room
				);
				_isFanBonusExist = true;
				_fanBonusInitPosition = _fanRoomBonusWidget.transform.localPosition;
			}
		}

		/// <summary>
		/// BGMストップ時に各アニメーション停止
		/// </summary>
		public void Pause()
		{
			_animePauseFlag = true;
		}

		/// <summary>
		/// With seFlag the previous count-up sound is stopped and a new loop started, as after the
		/// half effect.
		/// </summary>
		public void Resume(bool seFlag = false)
		{
			_animePauseFlag = false;
			if (seFlag) {
				SingletonMonoBehaviour<AudioManager>.instance.StopSe(_rewardSeId);
				_rewardSeId = SingletonMonoBehaviour<AudioManager>.instance.PlayLoopSeFromIdWithFadeOut(SoundDefine.eSeId.Live_Result_Countup, SE_FADE_TIME);
			}
		}

		/// <summary>
		///	ハートのアニメーション開始
		/// </summary>
		public void PlayHeartTextAnimation()
		{			
			_heartAnimePlayFlag = true;
			_rewardSeId = SingletonMonoBehaviour<AudioManager>.instance.PlayLoopSeFromIdWithFadeOut(SoundDefine.eSeId.Live_Result_Countup, SE_FADE_TIME);
		}

		public void PlayHeartHalfAnimation()
		{
			// Both the half threshold check and FinishHeartTextAnimation can reach here, so the
			// flag keeps the effect single.
			if (_halfAnimePlayFlag) { return; }
			_isPlayingHeartMaxAnime = true;
			_halfAnimePlayFlag = true;
			_heartMaxAnime.PlayAnimation();
		}

		/// <summary>
		/// Plays the love-up sound, shows and pops the max text, and starts the effect, whose
		/// finish calls FinishHeartMaxAnimation.
		/// </summary>
		public void PlayHeartMaxAnimation()
		{
			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Loveup, false);
			_isPlayingHeartMaxAnime = true;
			_heartMaxTextObject.gameObject.SetActive(true);
			_heartMaxScaleTween.PlayForward();
			_heartMaxAnime.PlayAnimation();
		}

		/// <summary>
		/// Appends the love gain once; for example, before 250 and after 400 appends the formatted
		/// 150.
		/// </summary>
		public void AddHeartText()
		{
			if (_heartAddTextFlag) {
				_heartAddTextFlag = false;
				_heartText.text = _heartText.text + string.Format(
			SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_ADD),
			(_loveData.afterLove - _loveData.beforeLove)
			);
			}
		}

		void FinishHeartMaxTextAnimation()
		{
			_heartMaxScaleTween.PlayReverse();
		}


		/// <summary>
		/// スキップした際に呼び出す
		/// </summary>
		/// <returns><c>true</c> 全部終わったか<c>false</c>.</returns>
		public bool ForceFinishHeartAnimation()
		{
			if (_isPlayingHeartMaxAnime) {
				return false;
			}
			FinishHeartTextAnimation();
			if (_heartMaxAnimeFinishFlag && _halfHeartAnimeFinishFlag) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Without a room bonus the fan count-up starts at once. Otherwise Update animates the
		/// bonus label for 1.6 seconds before starting it.
		/// </summary>
		public void PlayFanBonusAnimation()
		{
			_fanBonusAnimeFlag = true;
			if (! _isFanBonusExist) {
				FinishFanBonusObjectAnimation();
			}
		}

		/// <summary>
		/// ファン数のアニメーション開始
		/// </summary>
		public void PlayFanTextAnimation()
		{
			_fanTextAnime.gameObject.SetActive(true);

			// Seeds the last shown value so Update only rewrites the label after the counter
			// moves.
			_nowFanValue = _fanTextAnime.startValue;
			_fanAnimePlayFlag = true;

			_rewardSeId = SingletonMonoBehaviour<AudioManager>.instance.PlayLoopSeFromIdWithFadeOut(SoundDefine.eSeId.Live_Result_Countup, SE_FADE_TIME);
			_fanTextAnime.StartAnime();
		}

		public void PlayEpisodeReleaseAnimation()
		{
			_episodeReleaseTextObject.SetActive(true);
			_episodeReleaseScaleTween.PlayForward();
		}

		public void AddFanText()
		{
			if (_fanAddTextFlag) {
				_fanAddTextFlag = false;
				_fanText.text = _fanText.text + string.Format(
				SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_ADD),
				_fanAddValue
				);
			}
		}

		void FinishEpisodeReleaseTextAnimation()
		{
			_episodeReleaseScaleTween.PlayReverse();
		}

		/// <summary>
		/// ForceFinishFanAnimation passes true so the count-up is not started; it finishes the
		/// counter directly instead.
		/// </summary>
		void FinishFanBonusObjectAnimation(bool forceSkipFlag = false)
		{
			_bonusAnimeTimer = 0;
			_fanBonusAnimeFlag = false;
			if (_isFanBonusExist) {
				_fanRoomBonusWidget.gameObject.SetActive(false);
			}
			if (! forceSkipFlag) {
				PlayFanTextAnimation();
			}
		}

		/// <summary>
		/// Ends the bonus label if it is still running, then finishes the counter. FinishAnime's
		/// finish callback leads to FinishFanTextAnimation.
		/// </summary>
		public void ForceFinishFanAnimation()
		{
			if (_isFanBonusExist && _fanBonusAnimeFlag) {
				FinishFanBonusObjectAnimation(true);
			}
			_fanTextAnime.gameObject.SetActive(true);
			_fanTextAnime.FinishAnime();

			// A still-set flag means the count-up never passed the unlock count, so the unlock
			// text is shown at scale 1 without its pop.
			if (_releaseEpisodeFlag) {
				_episodeReleaseScaleTween.enabled = false;
				_episodeReleaseTextObject.transform.localScale = Vector3.one;
				_episodeReleaseTextObject.SetActive(false);
				_episodeReleaseTextObject.SetActive(true);
			}
		}

		/// <summary>
		/// ファン数をセットする
		/// </summary>
		/// <param name="nowValue">Now value.</param>
		private void SetFanText(int nowValue)
		{
			// NGUI colour tags; "[-]" closes the colour opened by "[2D2D2D]".
			const string FAN_TEXT_COLOR = "[2D2D2D]";
			const string COLOR_TEXT_CLOSE = "[-]";
			_fanText.text = FAN_TEXT_COLOR + SingletonMonoBehaviour<WorkDataManager>.instance.charaData.CreateFanCountString(nowValue, true) + COLOR_TEXT_CLOSE;
			// A fresh label has no suffix, so AddFanText may append it again.
			_fanAddTextFlag = true;
		}

		/// <summary>
		/// ハート数によりハートのアイコンを再設定
		/// </summary>
		/// <param name="nowHeartValue">Now heart value.</param>
		private void SetHeartIcon(int nowHeartValue)
		{
			// Ends the recursion once all five hearts are full.
			if (_nowAnimeHeartIconIndex >= HEART_NUMBER) {
				return;
			}
			// Fraction of the current heart that is filled. With 120 per heart and value 300,
			// heart 0 gives 2.5 (full), heart 1 gives 1.5 (full), and heart 2 gives 0.5, which
			// shows the half icon.
			float nowHeartRate = (float)(nowHeartValue - (_oneHeartMaxValue * _nowAnimeHeartIconIndex)) / _oneHeartMaxValue;
			string iconName;
			int iconIndex;
			bool iconFlag = false;

			if (nowHeartRate < 0.25f) {
				iconIndex = (int)eHeartIconNumber.Zero;
				iconName = string.Format(HEART_ICON_NAME, iconIndex);

			} else if (nowHeartRate < 0.5f) {
				iconIndex = (int)eHeartIconNumber.Quarte;
				iconName = string.Format(HEART_ICON_NAME, iconIndex);

			} else if (nowHeartRate < 0.75f) {
				iconIndex = (int)eHeartIconNumber.Half;
				iconName = string.Format(HEART_ICON_NAME, iconIndex);

			} else if (nowHeartRate < 1.0f) {
				iconIndex = (int)eHeartIconNumber.ThreeQuarte;
				iconName = string.Format(HEART_ICON_NAME, iconIndex);

			} else {
				iconIndex = (int)eHeartIconNumber.Max;
				iconName = string.Format(HEART_ICON_NAME, iconIndex);
				iconFlag = true;
			}
			// Skips the sprite change when the icon is already right, which happens on most
			// frames.
			if (_heartList[_nowAnimeHeartIconIndex].spriteName != iconName) {
				NGUISurpport.ChangeSprite(_heartList[_nowAnimeHeartIconIndex], iconName);
			}
			// A full heart moves on to the next one and re-evaluates the same value, so several
			// hearts can fill in one call.
			if (iconFlag == true) {
				_nowAnimeHeartIconIndex++;
				SetHeartIcon(nowHeartValue);
			}
		}

		/// <summary>
		/// Clamps the shown value to the threshold, stops the count-up sound, pauses Update and
		/// starts the half effect. FinishHeartHalfAnimation resumes counting afterwards.
		/// </summary>
		private void StopAnimeForPlayHalfHeartAnimation()
		{
			//どのくらいで半分になるかで判定を変えなければダメ
			if (_cardData.GetSeriesId() == _cardData.GetCardId())	//元カードだと
			{
				_heartTextNowValue = (int)_cardData.GetLoveMax() / 2;
			}
			else {	//進化カードだと
				_heartTextNowValue = (int)_cardData.GetLoveMax() * 2 / 3;
			}
			_heartText.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_HEART_VALUE), _heartTextNowValue, _cardData.GetLoveMax());
			SingletonMonoBehaviour<AudioManager>.instance.StopSe(_rewardSeId);

			SetHeartIcon(_heartTextNowValue);
			Pause();
			PlayHeartHalfAnimation();
		}
		/// <summary>
		/// ハートのアニメ終了
		/// </summary>
		void FinishHeartTextAnimation()
		{
			SingletonMonoBehaviour<AudioManager>.instance.StopSe(_rewardSeId);
			if (!_halfHeartAnimeFinishFlag) {
				StopAnimeForPlayHalfHeartAnimation();
			} else if (!_heartMaxAnimeFinishFlag) {
				PlayHeartMaxAnimation();
			}

			_heartAnimePlayFlag = false;
			_heartText.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_HEART_VALUE), _heartTextFinishValue, _cardData.GetLoveMax());
			_heartAddTextFlag = true;

			// Icons are set from the final value even while an effect is pending, so they show the
			// end state.
			SetHeartIcon(_heartTextFinishValue);

			// The owner is told only when no effect is pending. Otherwise the effect's finish
			// handler reports instead.
			if (_heartTextAnimeCallBack != null && _heartMaxAnimeFinishFlag && _halfHeartAnimeFinishFlag) {
				_heartTextAnimeCallBack();
			}
		}

		void FinishHeartHalfAnimation()
		{
			_isPlayingHeartMaxAnime = false;
			_halfHeartAnimeFinishFlag = true;
			// After a skip the counter is already stopped, so the owner is told. During a normal
			// count-up the count resumes with its sound.
			if (_heartTextAnimeCallBack != null && _heartAnimePlayFlag == false) {
				_heartTextAnimeCallBack();
			} else {
				Resume(seFlag:true);
			}
		}

		void FinishHeartMaxAnimation()
		{
			_isPlayingHeartMaxAnime = false;
			_heartMaxAnimeFinishFlag = true;
			if (_heartMaxAnimeCallBack != null) {
				_heartMaxAnimeCallBack();
			}
		}

		void FinishFanTextAnimation()
		{
			SingletonMonoBehaviour<AudioManager>.instance.StopSe(_rewardSeId);
			// FinishAnime and the natural end can both reach here; the flag lets the label update
			// and the callback run once.
			if (_fanCallBackPlayFlag) {
				_fanCallBackPlayFlag = false;
				_fanAnimePlayFlag = false;
				SetFanText(_fanTextAnime.finishValue);

				if (_fanTextAnimeCallBack != null) {
					_fanTextAnimeCallBack();
				}
			}
		}

		public void SetOnClickCallback(System.Action<int, bool> onClickCallback)
		{
			_onClickCallback = onClickCallback;
		}

		private void OnClickCardIcon()
		{
			if( _onClickCallback != null )
			{
				// The owner always receives 0 and true from this row.
				_onClickCallback(0,true);
			}
		}

		private void SetBonusObjectAnimePosition(float time)
		{
			// Offsets are added to the saved resting position. At 0.8 seconds (24 frames) both
			// curves are in their hold, giving offset 0 and full alpha.
			Vector3 pos = _fanBonusInitPosition;
			pos.y += _bonusPositionAnimeCurve.Evaluate(time);
			_fanRoomBonusWidget.transform.localPosition = pos;

			Color col = _fanRoomBonusWidget.color;
			col.a = _bonusAlphaAnimeCurve.Evaluate(time);
			_fanRoomBonusWidget.color = col;

			//Unityのバグでアルファの代入がすぐに反映されないのと
			//WidgetのDepth変更２回で確定するバグでいつもフェードインしてくるように見える
			//ので、Depth変更2回分の時間アルファを0にしている。
			//余裕を持って切ってもいいかもしれないが、フレームレートの関係で
			//25FPSとか一部の機種では0(=100%表示状態)の時間がミリ秒単位で生じてしまう
			//ことを確認しているので、この処理は消してはならない
			_fanRoomBonusWidget.gameObject.SetActive(false);
			_fanRoomBonusWidget.gameObject.SetActive(true);
		}
	}
}
