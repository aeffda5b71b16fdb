/*
 * Drives the live-result panel that counts up a user's experience, money and fan totals, pops in
 * bonus badges, and can hand off to a producer rank-up animation partway through the fan count.
 * Init must run before SetData, because SetData adds to the bonus lists Init creates. SetData
 * reads the result temp data once, sets start and finish values on three LiveResultTextAnime
 * counters, places the bonus objects and resets the labels to their starting values. Callers then
 * start each count with a Play method or skip it with a ForceFinish method, and Update copies
 * whichever counter is active into its label; the else-if chain lets at most one branch run per
 * frame. Each counter's finish callback stops its looping sound, shows the added amount, may run a
 * short bounce on the bonus objects, and then fires the matching public notification delegate.
 */
using UnityEngine;

using System.Collections.Generic;

namespace Stage
{
	/// <summary>
	/// ライブリザルトのステータスユーザー情報コンポーネント
	/// </summary>
	public class LiveResultStatusUserInfo : MonoBehaviour
	{
		/// <summary>
		/// Fade time passed to every looping count-up sound started here.
		/// </summary>
		private const float SE_FADE_TIME = 0.3f;										//SEのフェードタイム
		private const float ANIME_TIME		= 0.2f;										//アニメーションの時間
		private const float BOUNCE_TIME		= 0.1f;										//バウンスの時間
		private const string	ADD_TEXT		= "[2D2D2D]([-][3DA1FF]+{0}[-][2D2D2D])[-]";//加算程度のカラーリングされた文字列
		private const string	FAN_TEXT_COLOR	= "[2D2D2D]";							//ファンテキストのカラー文字列
		private const string	COLOR_TEXT_CLOSE= "[-]";								//カラーテキストを閉じる文字列
		/// <summary>
		/// Gap between the right end of the money or fan label and its first bonus object.
		/// </summary>
		private const float	SET_BONUS_MARGIN	= 30.0f;								//ボーナスセットの間隔
		/// <summary>
		/// Horizontal step between successive bonus objects in the same row, so slot i sits
		/// SET_BONUS_RANGE * i further right.
		/// </summary>
		private const float	SET_BONUS_RANGE		= 110.0f;								//ボーナスセットの間隔
		/// <summary>
		/// The {0:00} format pads the rank to two digits, so rank 3 gives "icon_user_rank_03_02".
		/// </summary>
		private const string	RANK_ICON_NAME = "icon_user_rank_{0:00}_02";			//プロデューサーランクのアイコン名
		private const StaticText.TextId STATIC_TEXT_EXP   		= StaticText.TextId.LiveResult0016;	//経験値の静的テキストID
		private const StaticText.TextId STATIC_TEXT_MONEY 		= StaticText.TextId.LiveResult0022;	//お金の静的テキストID
		private const StaticText.TextId STATIC_TEXT_ADD   		= StaticText.TextId.LiveResult0047;	//追加文字列の静的テキストID
		private const StaticText.TextId STATIC_TEXT_BONUS  		= StaticText.TextId.LiveResult0012;	//ボーナス文字列の静的テキストID
		/// <summary>経験値のキャンペーンアイコンのX軸位置を調整する数値</summary>
		private const float EXP_CAMPAIGN_ICON_X_RANGE = 105.0f;
		/// <summary>経験値のキャンペーンアイコンのY軸位置を調整する数値</summary>
		private const float EXP_CAMPAIGN_ICON_Y_RANGE = 5.0f;
		#region Variable
		/// <summary>
		/// Cumulative EXP threshold of _nowLevel from CalcLevelExp; the shown EXP values are
		/// measured from this point.
		/// </summary>
		private int _nowLevelNeedExp = 0;			//現在のレベルに必要なEXP
		/// <summary>
		/// Cumulative EXP threshold of the level after _nowLevel.
		/// </summary>
		private int _nextLevelNeedExp = 0;			//次のレベルに必要なEXP
		private int _nowExpValue = 0;				//現在のEXPの値
		private int _nowMoneyValue = 0;				//現在のお金の値
		private int _nowFanValue = 0;				//現在のファンの値
		private int _producerRankUpValue = 0;		//プロデューサーランクアップ
		/// <summary>
		/// EXP still to spread over the coming level steps; SetExpData subtracts the part used to
		/// fill the current level.
		/// </summary>
		private int _upExp = 0;						//上がったEXP
		/// <summary>
		/// EXP span of the current level (next threshold minus current threshold); used as the
		/// bar's denominator and as the right-hand number in the EXP text.
		/// </summary>
		private int _maxExp = 0;					//レベルを上がるまでに必要なEXPの最大値

		private System.String _expStr = null;							//経験値の表示文字列
		private System.String _moneyStr = null;						//お金の表示文字列

		private bool _expBarAnimeFlag = false;				//EXPバーアニメのフラグ
		private bool _moneyAnimeFlag = false;				//お金アニメのフラグ
		private bool _fanAnimeFlag = false;					//ファンアニメのフラグ
		private bool _moneyBonusAnimeFlag = false;			//お金ボーナスアニメのフラグ
		/// <summary>
		/// Once set, FinishMoneyTextAnimation skips the bounce, so a forced finish is not followed
		/// by a replay.
		/// </summary>
		private bool _moneyBonusAnimeFinishFlag = false;	//お金ボーナスアニメ終了のフラグ
		private bool _fanBonusAnimeFlag = false;			//ファンボーナスアニメのフラグ
		private bool _fanBonusAnimeFinishFlag = false;		//ファンボーナスアニメ終了のフラグ
		/// <summary>
		/// Add flags allow each AddXText call to append the added amount only once, until the label
		/// is rebuilt and the flag is set again.
		/// </summary>
		private bool _expTextAddFlag = false;				//EXP追加成分のフラグ
		private bool _moneyTextAddFlag = false;				//お金追加成分のフラグ
		private bool _fanTextAddFlag = false;				//ファン追加成分のフラグ

		/// <summary>
		/// Measured while the label shows the final value plus the added amount, so badges placed
		/// from it clear the longest text.
		/// </summary>
		private int _maxMoneyTextWidth = 0;						//お金おテキストの横幅の最大値
		private int _maxFanTextWidth = 0;						//ファンテキストの横幅の最大値
		/// <summary>
		/// The order objects are added here sets their horizontal slot and the order they bounce
		/// in.
		/// </summary>
		private List<GameObject> _moneyBonusAnimeList = null;	//お金ボーナスアニメのリスト
		private List<GameObject> _fanBonusAnimeList = null;		//ファンボーナスアニメのリスト

		/// <summary>
		/// Ids returned by AudioManager for the looping sounds, kept so the matching loop can be
		/// stopped later.
		/// </summary>
		private int _expSeId = -1;														//EXPアニメのSEID
		private int _moneySeId = -1;													//お金アニメのSEID
		private int _fanSeId = -1;														//ファンのSEID

		/// <summary>
		/// Scale restored to bonus objects when their bounce is skipped.
		/// </summary>
		private Vector2 FINISH_SCALE = new Vector2(1.0f, 1.0f);							//終了時のバンプサイズ

		/// <summary>
		/// Bounce curve sampled by Update: scale 0.9 at start, 1.2 at 0.1 s, 1.0 at 0.2 s, after
		/// which the bounce ends.
		/// </summary>
		private AnimationCurve _bonusAnimeCurve = new AnimationCurve(
			new Keyframe(0.0f, 0.9f),
			new Keyframe(BOUNCE_TIME, 1.2f),
			new Keyframe(ANIME_TIME, 1.0f)
		);																				//バンプの再生曲線

		/// <summary>
		/// Parameterless notification type shared by all the public callbacks below.
		/// </summary>
		public delegate void OnAnimeFinishNotification();								//アニメ終了時の通知インターフェース
		public OnAnimeFinishNotification _expTextAnimeCallBack = null;					//経験値のテキストアニメーション完了時の通知
		public OnAnimeFinishNotification _moneyTextAnimeCallBack = null;				//お金テキストのアニメーション完了時の通知
		public OnAnimeFinishNotification _fanTextAnimeCallBack = null;					//ファンのテキストアニメーション完了時の通知
		public OnAnimeFinishNotification _rankUpAnimeStartCallBack = null;				//ランクアップアニメ開始時の通知
		public OnAnimeFinishNotification _rankUpAnimePopupCallBack = null;				//ランクアップアニメポップアップ時の通知
		public OnAnimeFinishNotification _rankUpAnimeCallBack = null;					//ランクアップアニメ終了時の通知
		/// <summary>
		/// Elapsed bounce time, shared by the money and fan bounces and set back to 0 each time one
		/// starts.
		/// </summary>
		private float _animeTimer = 0.0f;												//アニメの再生時間
		private bool _isMoneyCampaign = false;											//お金キャンペーンのフラグ
		private bool _isExpCampaign = false;											//経験値キャンペーンのフラグ


		/// <summary>現在のレベル</summary>
		public int nowLevel{ get{return _nowLevel;}}
		/// <summary>
		/// Level whose span the EXP bar currently shows; starts at the before level and rises
		/// during the count.
		/// </summary>
		private int _nowLevel = 0;
		/// <summary>残りのレベルアップ回数</summary>
		public int restLevelUpNumber{ get{return _restLevelUpNumber;}}
		/// <summary>
		/// Starts as after level minus before level and drops by one at each EXP count finish; at
		/// -1 the EXP count is fully done.
		/// </summary>
		private int _restLevelUpNumber = 0;
		/// <summary>ランクアップアニメーション再生中かどうか</summary>
		public bool playRankUpAnimationFlag{ get{return _playRankUpAnimationFlag;}}
		/// <summary>
		/// Set by SetData when the producer rank changes and cleared only by
		/// FinishProducerRankUpAnimation; while set, the fan count halts at the rank threshold.
		/// </summary>
		private bool _playRankUpAnimationFlag = false;
		#endregion

		#region SerializeField
		[SerializeField] private UILabel _levelText = null;					//レベルのラベル
		[SerializeField] private UISprite _expBar = null;					//経験値のバー
		[SerializeField] private UILabel _expText = null;					//経験値のラベル
		[SerializeField] private GameObject _expCampaignBonusObject = null;			//経験値のキャンペーンアイコンオブジェクト
		[SerializeField] private UILabel _moneyText = null;					//お金のラベル
		[SerializeField] private UISprite _userRankIcon = null;				//プロディーサーのランクアイコン
		[SerializeField] private UILabel _userRankText = null;				//プロディーサーのランクテキスト
		[SerializeField] private GameObject _moneyStarRankBonusObject = null;		//お金のスターランクボーナスオブジェクト
		[SerializeField] private UILabel _moneyStarRankBonusText = null;	//お金のスターテキストボーナスオブジェクト
		[SerializeField] private GameObject _moneyRoomBonusObject = null;			//お金のルームボーナスオブジェクト
		[SerializeField] private UILabel _moneyRoomBonusText = null;		//お金のルームテキストボーナスオブジェクト
		[SerializeField] private GameObject _moneyDailyBonusObject = null;			//お金のデイリーボーナスオブジェクト
		[SerializeField] private UILabel _moneyDailyBonusText = null;		//お金のデイリーテキストボーナスオブジェクト
		[SerializeField] private GameObject _moneyCampaignBonusObject = null;		//お金のキャンペーンボーナスオブジェクト
		[SerializeField] private UILabel _fanText = null;					//ファンのラベル
		[SerializeField] private GameObject _fanRoomBonusObject = null;				//ファンのルームボーナスオブジェクト
		[SerializeField] private UILabel _fanRoomBonusText = null;			//ファンのルームテキストボーナスオブジェクト
		[SerializeField] private GameObject _fanCampaignBonusObject = null;			//ファンのキャンペーンボーナスオブジェクト

		[SerializeField] private LiveResultProducerRankup _producerRankUpAnime = null;	//プロデューサーランクアップアニメ

		[SerializeField] private LiveResultTextAnime _expTextAnime = null;		//EXPテキストアニメ
		[SerializeField] private LiveResultTextAnime _moneyTextAnime = null;	//お金テキストアニメ
		[SerializeField] private LiveResultTextAnime _fanTextAnime = null;		//ファンテキストアニメ
		#endregion

		/// <summary> 初期化 </summary>
		public void Init()
		{
			// Add flags start true so the first AddXText call appends the added amount.
			_expTextAddFlag = true;
			_expBarAnimeFlag = false;
			_moneyAnimeFlag = false;
			_fanAnimeFlag = false;
			_moneyBonusAnimeFlag = false;
			_moneyBonusAnimeFinishFlag = false;
			_fanBonusAnimeFlag = false;
			_fanBonusAnimeFinishFlag = false;
			_moneyTextAddFlag = true;
			_fanTextAddFlag = true;
			_playRankUpAnimationFlag = false;

			// New lists each time, so calling Init again drops bonus objects gathered by an
			// earlier SetData.
			_moneyBonusAnimeList = new List<GameObject>();
			_fanBonusAnimeList = new List<GameObject>();

			_producerRankUpValue = 0;
			_maxMoneyTextWidth = 0;
			_maxFanTextWidth = 0;
			_animeTimer = 0.0f;

			//ボーナスをすべて非表示にする
			_expCampaignBonusObject.SetActive(false);
			// Every bonus object starts hidden; the finish handlers or ForceFinish methods show
			// them later.
			_moneyStarRankBonusObject.SetActive(false);
			_moneyRoomBonusObject.SetActive(false);
			_moneyDailyBonusObject.SetActive(false);
			_moneyCampaignBonusObject.SetActive(false);
			_fanRoomBonusObject.SetActive(false);
			_fanCampaignBonusObject.SetActive(false);
		}

		/// <summary> 更新 </summary>
		void Update()
		{
			//EXPアニメーション中は経験値のバーに反映
			if(_expBarAnimeFlag == true){
				//現在の値が違っていたら更新
				if(_nowExpValue != _expTextAnime.nowValue){
					// The label is only rebuilt when the counter value has changed, not every
					// frame.
					_nowExpValue = _expTextAnime.nowValue;
					// The EXP format receives the current value inside the level and the level
					// span.
					_expText.text = string.Format( _expStr, _nowExpValue, _maxExp );
					SetExpBar( _nowExpValue );
				}
			}
			else if(_moneyAnimeFlag == true){
				//現在の値が違っていたら更新
				if(_nowMoneyValue != _moneyTextAnime.nowValue){
					// Money label shows only the formatted amount while counting; the added amount
					// is appended when the count finishes.
					_nowMoneyValue = _moneyTextAnime.nowValue;
					_moneyText.text = string.Format( _moneyStr, _nowMoneyValue);
				}
			}
			else if(_fanAnimeFlag == true){
				//現在の値が違っていたら更新
				if(_nowFanValue != _fanTextAnime.nowValue){
					// SetFanText also sets _fanTextAddFlag again, so the added amount can be
					// appended after the count.
					_nowFanValue = _fanTextAnime.nowValue;
					SetFanText( _nowFanValue );

					//ランクアップアニメーションを再生する場合は再生
					if(_playRankUpAnimationFlag == true && _nowFanValue >= _producerRankUpValue){
						// When the count reaches the rank-up threshold, the fan count is halted
						// here and the rank-up start callback fires.
						StopAnimeForPlayRankUpAnimation();
					}
				}
			}
			else if(_moneyBonusAnimeFlag == true){
				//ボーナスアニメのタイマーを進める
				_animeTimer += Time.deltaTime;
				//時間に達したら終了
				if(_animeTimer > ANIME_TIME){
					// After ANIME_TIME (0.2 s) the bounce stops and the money notification fires.
					FinishMoneyBonusAnime();
				//それ以外は拡大率を反映する
				}else{
					// The first object's scale is read only to get a Vector3; all three axes are
					// then overwritten with the curve value, and the list is not empty because the
					// bounce only starts when Count > 0.
					Vector3 bonusScale = _moneyBonusAnimeList[0].transform.localScale;
					bonusScale.x = _bonusAnimeCurve.Evaluate(_animeTimer);
					bonusScale.y = bonusScale.x;
					bonusScale.z = bonusScale.x;
					for(int i = 0; i < _moneyBonusAnimeList.Count; i++){
						_moneyBonusAnimeList[i].transform.localScale = bonusScale;
					}
				}
			}
			else if(_fanBonusAnimeFlag == true){
				//ボーナスアニメのタイマーを進める
				_animeTimer += Time.deltaTime;
				//時間に達したら終了
				if(_animeTimer > ANIME_TIME){
					// After ANIME_TIME the fan bounce ends and the fan notification fires.
					FinishFanBonusAnime();
				//それ以外は拡大率を反映する
				}else{
					// Same scaling as the money bounce, applied to every fan bonus object at once.
					Vector3 bonusScale = _fanBonusAnimeList[0].transform.localScale;
					bonusScale.x = _bonusAnimeCurve.Evaluate(_animeTimer);
					bonusScale.y = bonusScale.x;
					bonusScale.z = bonusScale.x;
					for(int i = 0; i < _fanBonusAnimeList.Count; i++){
						_fanBonusAnimeList[i].transform.localScale = bonusScale;
					}
				}
				
			}
		}

		/// <summary>
		/// テンプデータのセット
		/// </summary>
		public void SetData(){
			//テンプの取得
			TempData.LiveResultTempData tempData = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;

			//レベルアップ回数を計算する
			_restLevelUpNumber = (int)tempData._userUpdateInfo.afterLevel - (int)tempData._userUpdateInfo.beforeLevel;

			//テキストの取得
			_nowLevel = (int)tempData._userUpdateInfo.beforeLevel;
			// The level label starts at the before level and is raised by SetExpData as the count
			// passes each level.
			_levelText.text = _nowLevel.ToString();
			_expStr = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( STATIC_TEXT_EXP );

			//EXPのアニメ管理初期化
			_expTextAnime.Init();
			_expTextAnime.setTextFlag = false;
			// The counter only calls back; this class formats the text itself because setTextFlag
			// is false.
			_expTextAnime._callBackFinishAnimation = () => {FinishExpTextAnimation();};

			//EXPを算出する
			_upExp = (int)tempData._userUpdateInfo.addExp;

			//2階以上レベルが上がる場合は調整する
			if((int)tempData._userUpdateInfo.afterLevel - (int)tempData._userUpdateInfo.beforeLevel > 1){
				// For jumps of two or more levels, _upExp becomes total EXP minus the before
				// level's threshold; SetExpData(true) then starts at exp - _upExp - threshold = 0.
				// Example: exp 5000, threshold 3000 gives _upExp 2000 and a start of 0.
				_upExp = (int)tempData._userUpdateInfo.exp - (int)SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.CalcLevelExp(_nowLevel);
			}

			//EXPのセット情報
			SetExpData(true);

			//お金のアニメ管理初期化
			_moneyStr = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( STATIC_TEXT_MONEY );
			_moneyTextAnime.Init();
			_moneyTextAnime.setTextFlag = false;
			// The count starts at the gold total before this result, e.g. gold 1500 and addGold
			// 200 start it at 1300.
			_moneyTextAnime.startValue = (int)tempData._userUpdateInfo.gold - (int)tempData._userUpdateInfo.addGold;
			_moneyTextAnime.finishValue = (int)tempData._userUpdateInfo.gold;
			_moneyTextAnime._callBackFinishAnimation = () => {FinishMoneyTextAnimation();};

			//ファンのアニメ情報初期化
			_fanTextAnime.Init();
			// Fans count in the same way, from fan - addFan up to fan.
			_fanTextAnime.startValue = (int)tempData._userUpdateInfo.fan - (int)tempData._userUpdateInfo.addFan;
			_fanTextAnime.finishValue = (int)tempData._userUpdateInfo.fan;
			_fanTextAnime.setTextFlag = false;
			_fanTextAnime._callBackFinishAnimation = () => {FinishFanTextAnimation();};

			//マスターデータ
			MasterDataManager masterData = SingletonMonoBehaviour<MasterDataManager>.instance;

			//ユーザーのランキングの取得
			NGUISurpport.ChangeSprite(_userRankIcon, string.Format(RANK_ICON_NAME, tempData._userUpdateInfo.beforeProducerRank), true);
			// Rank icon and name show the before rank until FinishProducerRankUpAnimation swaps in
			// the after rank.
			_userRankText.text = masterData.masterUserRank.GetUserRankName( (int)SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.beforeProducerRank );

			//プロデューサーランクが現在のランクと異なる場合はランクアップアニメを設定する
			if((int)tempData._userUpdateInfo.beforeProducerRank != (int)tempData._userUpdateInfo.afterProducerRank){
				//ノルマを取得
				MasterUserRank.UserRank afterData = SingletonMonoBehaviour<MasterDataManager>.instance.masterUserRank.Get( (int)SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.afterProducerRank );
				if(afterData != null){
					// The new rank's condition becomes the fan threshold at which the count halts;
					// with no record it stays 0, so the first changed fan value already meets it.
					_producerRankUpValue = (int)afterData.condition;
				}

				//プロデューサーランクアップアニメ情報
				_playRankUpAnimationFlag = true;
				_producerRankUpAnime.Init();
				// The rank-up animation is given this object as its parent before its data is set.
				_producerRankUpAnime.SetParent(gameObject);
				_producerRankUpAnime.SetData( (int)tempData._userUpdateInfo.afterProducerRank );
				// The popup callback is forwarded outward through OpenRankUpPopup, and the finish
				// callback swaps the rank display.
				_producerRankUpAnime._animePopupCallBack = () => OpenRankUpPopup();
				_producerRankUpAnime._animeFinishCallBack = () => FinishProducerRankUpAnimation();
			}

			
			//お金のセット情報
			_moneyText.text = string.Format(_moneyStr, _moneyTextAnime.finishValue) + string.Format( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( STATIC_TEXT_ADD ), SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.addGold );

			//ファンのセット情報
			_fanText.text = SingletonMonoBehaviour<WorkDataManager>.instance.charaData.CreateFanCountString(_fanTextAnime.finishValue, false) + string.Format( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( STATIC_TEXT_ADD ), SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.addFan );

			//テキストの横幅を取得しておく
			_maxMoneyTextWidth = _moneyText.width;
			_maxFanTextWidth = _fanText.width;

			//ボーナス額が０以上のものをアニメーションリストに追加
			if(tempData._moneyBonus.starRank > 0.0f){
				_moneyStarRankBonusText.text = string.Format(masterData.GetStaticText( STATIC_TEXT_BONUS ), tempData._moneyBonus.starRank);
				_moneyBonusAnimeList.Add( _moneyStarRankBonusObject );
			}
			if(tempData._moneyBonus.room > 0.0f){
				_moneyRoomBonusText.text = string.Format(masterData.GetStaticText( STATIC_TEXT_BONUS ), tempData._moneyBonus.room);
				_moneyBonusAnimeList.Add( _moneyRoomBonusObject );
			}
			if(tempData._fanBonus.room > 0.0f){
				_fanRoomBonusText.text = string.Format(masterData.GetStaticText( STATIC_TEXT_BONUS ), tempData._fanBonus.room);
				_fanBonusAnimeList.Add( _fanRoomBonusObject );
			}


			//キャンペーンフラグを取得
			for(int i = 0; i < tempData._campaignList.Count; i++){
				// Each campaign id in the temp data is looked up; the EXP and win-gold campaigns
				// only set flags, while the daily-gold and fan campaigns add badges in loop order.
				switch (SingletonMonoBehaviour<MasterDataManager>.instance.masterCampaign.Get( tempData._campaignList[i] ).type) {
				case MasterCampaign.Type.DAILY_GET_EXP:
					_isExpCampaign = true;
					break;
				case MasterCampaign.Type.DAILY_GET_GOLD:
					if( tempData._moneyBonus.daily > 0.0f ){
						_moneyDailyBonusText.text = string.Format(masterData.GetStaticText( STATIC_TEXT_BONUS ), tempData._moneyBonus.daily);
						_moneyBonusAnimeList.Add( _moneyDailyBonusObject );
					}
					break;
				case MasterCampaign.Type.DAILY_WIN_GOLD:
					_isMoneyCampaign = true;
					break;
				case MasterCampaign.Type.FAN_CAMPAIGN:
					_fanBonusAnimeList.Add( _fanCampaignBonusObject );
					break;
				default:
					break;
				}
			}

			//キャンペーンフラグがたってたら最後にキャンペーン用のボーナスを追加する
			if(_isMoneyCampaign){
				// The money campaign badge is added after the loop, so it always takes the last
				// slot.
				_moneyBonusAnimeList.Add( _moneyCampaignBonusObject );
			}

			//お金ボーナスのオブジェクトを配置する
			float moneyTextX = _moneyText.transform.localPosition.x;
			for(int i = 0; i < _moneyBonusAnimeList.Count; i++){
				Vector3 localPos = _moneyBonusAnimeList[i].transform.localPosition;
				// Example: width 200 and label x 100 put slot 0 at 330 and slot 1 at 440.
				localPos.x = (_maxMoneyTextWidth + moneyTextX + SET_BONUS_MARGIN + (SET_BONUS_RANGE * i));
				_moneyBonusAnimeList[i].transform.localPosition = localPos;
			}

			//ファンボーナスのオブジェクトを配置する
			float fanTextX = _fanText.transform.localPosition.x;
			for(int i = 0; i < _fanBonusAnimeList.Count; i++){
				Vector3 localPos = _fanBonusAnimeList[i].transform.localPosition;
				localPos.x = (_maxFanTextWidth + fanTextX + SET_BONUS_MARGIN + (SET_BONUS_RANGE * i));
				_fanBonusAnimeList[i].transform.localPosition = localPos;
			}

			//テキスト初期化
			_moneyText.text = string.Format(_moneyStr, _moneyTextAnime.startValue);
			SetFanText( _fanTextAnime.startValue );
		}

		/// <summary>
		/// EXPアニメーション再生
		/// </summary>
		public void PlayExpAnimation(){
			//EXP系のSE再生
			_expSeId = SingletonMonoBehaviour<AudioManager>.instance.PlayLoopSeFromIdWithFadeOut( SoundDefine.eSeId.Live_Result_Countup, SE_FADE_TIME );

			//あがったEXPが前回経験値の差分より大きかったら
			if(_expTextAnime.finishValue - _expTextAnime.startValue > (int)SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.addExp){
				// Linear pacing is used when this step's span is larger than the EXP actually
				// added; otherwise normal pacing is used.
				_expTextAnime.animeType = LiveResultTextAnime.eAnimeType.linear;
			}else{
				_expTextAnime.animeType = LiveResultTextAnime.eAnimeType.normal;
			}

			//EXPバーのアニメーションのフラグ
			_expBarAnimeFlag = true;

			// Seeded with the start value so Update only rewrites the text once the counter moves.
			_nowExpValue = _expTextAnime.startValue;
			//アニメーション再生
			_expTextAnime.StartAnime();
		}

		/// <summary>
		/// EXPアニメーションの強制終了
		/// </summary>
		public void ForceFinishExpAnimation(){
			//EXPアニメーションの終了
			_expBarAnimeFlag = false;
			// テンプデータの取得
			TempData.LiveResultTempData tempData = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;
			//1つでもレベルアップしていたらレベルと必要EXPを再計算(最終終端以外)
			if(_restLevelUpNumber > 1){
				// With two or more level steps left, it jumps to the level before the final one
				// and leaves one step, so the last level's span is set up by SetExpData.
				_nowLevel = (int)tempData._userUpdateInfo.afterLevel-1;
				_restLevelUpNumber = 1;
				SetExpData();
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( SoundDefine.eSeId.Live_Result_Lvup, false );
			}

			//キャンペーン対象プレイヤーだった場合
			if(_isExpCampaign){
				// Icon goes right of the EXP label by its width plus 105, and 5 higher.
				Vector3 iconPos = _expText.transform.localPosition;
				iconPos.x += _expText.width + EXP_CAMPAIGN_ICON_X_RANGE;
				iconPos.y += EXP_CAMPAIGN_ICON_Y_RANGE;
				_expCampaignBonusObject.transform.localPosition = iconPos;
				_expCampaignBonusObject.SetActive(true);
			}

			//EXPテキストアニメーション終了
			_expTextAnime.FinishAnime();
		}

		/// <summary>
		/// お金アニメーション再生
		/// </summary>
		public void PlayMoneyAnimation(){
			//お金系のSE再生
			_moneySeId = SingletonMonoBehaviour<AudioManager>.instance.PlayLoopSeFromIdWithFadeOut( SoundDefine.eSeId.Live_Result_Countup, SE_FADE_TIME );

			//アニメーション再生
			_moneyAnimeFlag = true;
			// Seeded so Update only rewrites the money text after the counter changes.
			_nowMoneyValue = _moneyTextAnime.startValue;
			_moneyTextAnime.StartAnime();
		}

		/// <summary>
		/// お金アニメーションの強制終了
		/// </summary>
		public void ForceFinishMoneyAnimation(){
			//ボーナスのアニメーションをスキップ
			_moneyBonusAnimeFlag = false;
			// Setting the finish flag before FinishAnime keeps FinishMoneyTextAnimation from
			// starting the bounce.
			_moneyBonusAnimeFinishFlag = true;
			//お金テキストアニメーション終了
			_moneyAnimeFlag = false;
			_moneyTextAnime.FinishAnime();

			//すべて表示処理にして拡大率を元に戻す
			for(int i = 0; i < _moneyBonusAnimeList.Count; i++){
				_moneyBonusAnimeList[i].SetActive( true );
				// Each badge is shown at once at its resting scale.
				_moneyBonusAnimeList[i].transform.localScale = FINISH_SCALE;
			}
			//キャンペーンが対象だったら終了アニメの追加
			if(_isMoneyCampaign){
				// When the flag is set the campaign object is already in the list above.
				_moneyCampaignBonusObject.SetActive(true);
			}
		}

		/// <summary>
		/// ファンアニメーションの再生
		/// </summary>
		public void PlayFanAnimation(){
			//ファン系のSE再生
			_fanSeId = SingletonMonoBehaviour<AudioManager>.instance.PlayLoopSeFromIdWithFadeOut( SoundDefine.eSeId.Live_Result_Countup, SE_FADE_TIME );

			//アニメーション再生
			_fanAnimeFlag = true;
			// Update mirrors the fan counter from now on and checks it against the rank-up
			// threshold.
			_fanTextAnime.StartAnime();
		}

		/**
		* プロデューサーランクアップアニメ再生
		*/
		public void PlayProducerRankUpAnimation()
		{
			// The rank-up animation reports back through the popup and finish callbacks set in
			// SetData.
			_producerRankUpAnime.PlayAnimation();
		}

		/**
		* ランクアップポップアップを開く
		*/
		public void OpenRankUpPopup()
		{
			// 通知
			if( _rankUpAnimePopupCallBack != null ) {
				// Raised by the rank-up animation through its popup callback.
				_rankUpAnimePopupCallBack();
			}
		}

		/**
		* ランクアップポップアップ終了通知
		*/
		public void SetRankUpPopupFinish()
		{
			// The caller sets this once its popup has closed, through popupFinishFlag on the
			// rank-up animation.
			_producerRankUpAnime.popupFinishFlag = true;
		}

		/// <summary>
		/// ファンアニメーションの強制終了
		/// </summary>
		public void ForceFinishFanAnimation(){
			//ボーナスのアニメーションをスキップ
			_fanBonusAnimeFlag = false;
			// Setting the finish flag first keeps the fan finish path from starting the bounce.
			_fanBonusAnimeFinishFlag = true;

			//終了してたら終了関数呼ぶ
			_fanAnimeFlag = false;
			_fanTextAnime.FinishAnime();

			//追加情報を表示させる
			AddFanText();

			//すべて表示処理にして拡大率を元に戻す
			for(int i = 0; i < _fanBonusAnimeList.Count; i++){
				// Fan badges are shown at once at their resting scale, after the added amount has
				// been appended.
				_fanBonusAnimeList[i].SetActive( true );
				_fanBonusAnimeList[i].transform.localScale = FINISH_SCALE;
			}
		}

		/// <summary>
		/// ファンアニメーションの一時中断
		/// </summary>
		public void PauseFanAnimation(){
			//ファン系のSE終了
			SingletonMonoBehaviour<AudioManager>.instance.StopSe(_fanSeId);

			//アニメーション停止
			_fanAnimeFlag = false;
			// Clearing _fanAnimeFlag stops Update from copying the counter, and the counter itself
			// is paused.
			_fanTextAnime.animePauseFlag = true;
		}

		/// <summary>
		/// ファンアニメーションを再開する
		/// </summary>
		public void ResumeFanAnimation(){
			//もしファンのアニメが最大値に達していたら
			if(_nowFanValue >= (int)SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.fan){
				//ファンアニメーション終了
				_fanTextAnime.animePauseFlag = false;
				// The count already reached the final fan total, so it goes straight to the finish
				// path; if the rank-up has ended, the flag is false and the normal finish runs.
				FinishFanTextAnimation();
			}else{
				// The counter is told to start again, its sound restarted, and Update copying
				// switched back on.
				_fanTextAnime.animeStartFlag = true;
				//ファン系のSE再生
				_fanSeId = SingletonMonoBehaviour<AudioManager>.instance.PlayLoopSeFromIdWithFadeOut( SoundDefine.eSeId.Live_Result_Countup, SE_FADE_TIME );

				//アニメーション再生
				_fanAnimeFlag = true;
				_fanTextAnime.animePauseFlag = false;
			}
		}

		#region Additional

		/// <summary>
		/// EXP追加情報の表示
		/// </summary>
		public void AddExpText()
		{
			// Appended only once until FinishExpTextAnimation rebuilds the text and sets the flag
			// again.
			if(_expTextAddFlag == true){
				_expTextAddFlag = false;
				_expText.text = _expText.text + string.Format( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( STATIC_TEXT_ADD ), SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.addExp );
			}
		}

		/// <summary>
		/// お金追加情報の表示
		/// </summary>
		public void AddMoneyText()
		{
			// Appended only once until FinishMoneyTextAnimation sets the flag again.
			if(_moneyTextAddFlag == true){
				_moneyTextAddFlag = false;
				_moneyText.text = _moneyText.text + string.Format( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( STATIC_TEXT_ADD ), SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.addGold );
			}
		}

		/// <summary>
		/// ファン追加情報の表示
		/// </summary>
		public void AddFanText()
		{
			// Appended only once until SetFanText rebuilds the label and sets the flag again.
			if(_fanTextAddFlag == true){
				_fanTextAddFlag = false;
				_fanText.text = _fanText.text + string.Format( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( STATIC_TEXT_ADD ), SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.addFan );
			}
		}
		#endregion

		/// <summary>強制的にその場でアニメーションを強制終了（ランクアップアニメーション用）</summary>
		public void StopAnimeForPlayRankUpAnimation()
		{
			//再開だとアニメーションが戻るため
			PauseFanAnimation();
			
			//ランクアップの値に到達したら強制終了
			_fanTextAnime.nowValue = _producerRankUpValue;
			
			// The shown value is snapped to the threshold, e.g. a jump from 9980 to 10040 with
			// threshold 10000 shows 10000.
			SetFanText( _fanTextAnime.nowValue );
			
			// Matching _nowFanValue keeps Update from treating the snapped value as a change.
			_nowFanValue = _producerRankUpValue;
			
			//ランクアップアニメスタート時の通知
			if(_rankUpAnimeStartCallBack != null){
				// The owner starts the rank-up animation from this notification.
				_rankUpAnimeStartCallBack();
			}
		}

		#region PriavetMethod
		/// <summary>
		/// EXPのセット情報
		/// </summary>
		/// <param name="firstFlag">最初のフラグ</param>
		private void SetExpData( bool firstFlag = false ){
			//EXP情報を取得
			MasterUserLevel masterLevel = SingletonMonoBehaviour<MasterDataManager>.instance.masterUserLevel;
			// Highest level in the level master; at that level a full bar is shown.
			int maxLevel = masterLevel.GetMaxLevel();

			//レベルが最高値に達していたら表示情報を更新しておく
			if(_nowLevel == maxLevel){
				//値の計算
				_nowLevelNeedExp = (int)SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.CalcLevelExp( maxLevel-1 );
				_nextLevelNeedExp = (int)SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.CalcLevelExp( maxLevel );
				_maxExp = _nextLevelNeedExp - _nowLevelNeedExp;

				//状態ごとに値を変えていく
				_expTextAnime.startValue = _maxExp;
				_expTextAnime.finishValue = _maxExp;
				_upExp = 0;

				//テキストのセット情報
				_expText.text = string.Format( _expStr, _expTextAnime.startValue, _maxExp );
				_levelText.text = _nowLevel.ToString();
				//バーの情報をセット
				SetExpBar( _expTextAnime.startValue );
				// The normal path below is skipped at max level, because there is no next level to
				// reach.
				return;
			}

			//現在のレベルと次のレベルの必要EXPを取得
			_nowLevelNeedExp = (int)SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.CalcLevelExp( _nowLevel );
			_nextLevelNeedExp = (int)SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.CalcLevelExp( _nowLevel+1 );
			_maxExp = _nextLevelNeedExp - _nowLevelNeedExp;

			//容量を初めに与えておく
			int startValue = 0;

			//最初のアニメだったら値を計算しておく
			if(firstFlag == true){
				// First step: start = exp - _upExp - threshold. Example with no level-up: exp
				// 1200, addExp 100, threshold 1000 gives a start of 100.
				startValue = (int)SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.exp - _upExp - _nowLevelNeedExp;
				_expTextAnime.startValue = startValue;
			//最初のアニメでなかったらレベルアップ後になるのでここでリセットかける
			}else{
				// After a level-up, each new level's count begins from zero.
				startValue = 0;
				_expTextAnime.startValue = startValue;	
			}

			//アニメーションの回数が残り0だったら最終の値を入れておく
			if(_restLevelUpNumber == 0){
				// Final step ends at the total EXP inside this level, e.g. 1200 - 1000 = 200;
				// earlier steps fill the bar to _maxExp, and _upExp loses what was used to fill
				// it.
				_expTextAnime.finishValue = (int)SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.exp - _nowLevelNeedExp;
			}else{
				//最大値にしておく
				_expTextAnime.finishValue = _maxExp;
				//残りの経験値を計算しておく
				_upExp = _upExp - (_maxExp - _expTextAnime.startValue);
			}

			//テキストの情報をセット
			_expText.text = string.Format( _expStr, _expTextAnime.startValue, _maxExp );
			_levelText.text = _nowLevel.ToString();

			//バーの情報を更新しておく
			SetExpBar( _expTextAnime.startValue );
		}

		/// <summary>
		/// ファン文字列の設定
		/// </summary>
		private void SetFanText( int nowValue ){
			// The fan count is wrapped in its color tags, and the add flag is set again because
			// the label was rebuilt.
			_fanText.text = FAN_TEXT_COLOR + SingletonMonoBehaviour<WorkDataManager>.instance.charaData.CreateFanCountString(nowValue, false) + COLOR_TEXT_CLOSE;
			_fanTextAddFlag = true;
		}

		/// <summary>
		/// 経験値のバー設定
		/// </summary>
		/// <param name="value">設定値</param>
		private void SetExpBar( int value ){
			// Values above the span are ignored; otherwise fill = value / span, e.g. 150 / 600 =
			// 0.25.
			if(value <= _maxExp){
				_expBar.fillAmount = (float)value / (float)_maxExp;
			}
		}

		/// <summary>
		/// EXPテキストのアニメーションが終了
		/// </summary>
		private void FinishExpTextAnimation(){
			//レベルアップの回数をへらして、EXPアニメーション終了
			_restLevelUpNumber--;
			// The step counter is lowered before this check; example from level 5 to 7: 2 becomes
			// 1 (go to 6), then 0 (go to 7, final value), then -1 (no further step).
			_expBarAnimeFlag = false;

			//EXP系のSEストップ
			SingletonMonoBehaviour<AudioManager>.instance.StopSe(_expSeId);

			//情報を反映
			_expText.text = string.Format( _expStr, _expTextAnime.finishValue, _maxExp );
			// The EXP text was rebuilt, so AddExpText can append the added amount again.
			_expTextAddFlag = true;

			//レベルアップ回数が残っていたらレベルを上げたときの調整処理
			if(_restLevelUpNumber >= 0){
				// Another step remains, so the level rises and the next span is set up; the caller
				// restarts the count through PlayExpAnimation.
				_nowLevel++;
				SetExpData();
				//レベルアップSEの再生
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( SoundDefine.eSeId.Live_Result_Lvup, false );
			}else{
				//バーの情報を更新しておく
				SetExpBar( _expTextAnime.finishValue );
			}

			// The owner is notified after each step, including level-up steps.
			if(_expTextAnimeCallBack != null){
				_expTextAnimeCallBack();
			}

			//キャンペーン対象プレイヤーだった場合
			if(_isExpCampaign){
				// Icon position uses the label width after the text was rebuilt, so it follows the
				// new text length.
				Vector3 iconPos = _expText.transform.localPosition;
				iconPos.x += _expText.width + EXP_CAMPAIGN_ICON_X_RANGE;
				iconPos.y += EXP_CAMPAIGN_ICON_Y_RANGE;
				_expCampaignBonusObject.transform.localPosition = iconPos;
				_expCampaignBonusObject.SetActive(true);
			}
		}

		/// <summary>
		/// お金テキストのアニメーションが終了
		/// </summary>
		private void FinishMoneyTextAnimation(){
			//お金系のSEストップ
			SingletonMonoBehaviour<AudioManager>.instance.StopSe(_moneySeId);

			//お金アニメーション終了
			_moneyAnimeFlag = false;

			//情報を反映させておく
			_moneyTextAddFlag = true;
			// Final text is rebuilt and the added amount is appended once, since the flag was set
			// just before.
			_moneyText.text = string.Format(_moneyStr, _moneyTextAnime.finishValue);
			AddMoneyText();

			//ボーナスのアニメが終了していなくてリストに何か入っていたらアニメ開始
			if(!_moneyBonusAnimeFinishFlag && _moneyBonusAnimeList.Count > 0){
				// The bounce starts only when it was not skipped and at least one badge exists;
				// the notification waits until the bounce ends.
				_animeTimer = 0.0f;
				_moneyBonusAnimeFlag = true;

				for(int i = 0; i < _moneyBonusAnimeList.Count; i++){
					_moneyBonusAnimeList[i].SetActive( true );
				}
			}else{
				//お金のアニメ終了通知
				if(_moneyTextAnimeCallBack != null){
					// Without a bounce, the owner is notified at once.
					_moneyTextAnimeCallBack();
				}
			}
		}

		/// <summary>
		/// お金ボーナスアニメの終了
		/// </summary>
		private void FinishMoneyBonusAnime(){
			//ボーナスアニメ終了
			_moneyBonusAnimeFlag = false;
			// Marks the bounce as done so a later money finish does not replay it.
			_moneyBonusAnimeFinishFlag = true;

			//お金のアニメ終了通知
			if(_moneyTextAnimeCallBack != null){
				// Owner notification comes after the bounce, matching the no-bounce path in
				// FinishMoneyTextAnimation.
				_moneyTextAnimeCallBack();
			}

			// The campaign badge is made visible after the notification.
			if(_isMoneyCampaign){
				//キャンペーン対象プレイヤーだった場合は終了アニメの追加
				_moneyCampaignBonusObject.SetActive(true);
			}
		}

		/// <summary>
		/// ファンテキストのアニメーションが終了
		/// </summary>
		private void FinishFanTextAnimation(){
			//ファン系のSEストップ
			SingletonMonoBehaviour<AudioManager>.instance.StopSe(_fanSeId);

			//ランクアップアニメが再生中だったらここで強制終了
			if(_playRankUpAnimationFlag == true){
				// With a rank-up pending, the count halts at the threshold and no fan notification
				// fires until the count is resumed.
				StopAnimeForPlayRankUpAnimation();
			}else{
				//ファンアニメーション終了
				_fanAnimeFlag = false;

				//情報を反映させておく
				SetFanText( _fanTextAnime.finishValue );
				// Final fan total is shown with the added amount appended once.
				AddFanText();

				//ボーナスのアニメが終了していなくてリストに何か入っていたらアニメ開始
				if(!_fanBonusAnimeFinishFlag && _fanBonusAnimeList.Count > 0){
					// The fan bounce starts only when not skipped and at least one fan badge
					// exists.
					_animeTimer = 0.0f;
					_fanBonusAnimeFlag = true;

					for(int i = 0; i < _fanBonusAnimeList.Count; i++){
						_fanBonusAnimeList[i].SetActive( true );
					}
				}else{
					//ファンのアニメ終了通知
					if(_fanTextAnimeCallBack != null){
						// Without a bounce, the owner is notified at once.
						_fanTextAnimeCallBack();
					}
				}
			}
		}

		/// <summary>
		/// ファンボーナスアニメの終了
		/// </summary>
		private void FinishFanBonusAnime(){
			//ボーナスアニメ終了
			_fanBonusAnimeFlag = false;
			// Marks the fan bounce done so it cannot run again.
			_fanBonusAnimeFinishFlag = true;

			//ファンのアニメ終了通知
			if(_fanTextAnimeCallBack != null){
				_fanTextAnimeCallBack();
			}
		}

		/*
		* プロデューサーランクアップアニメーション終了
		*/
		private void FinishProducerRankUpAnimation() {
			//ランクアップアニメーション再生中フラグを下ろす
			_playRankUpAnimationFlag = false;

			//ユーザーのランキングの取得
			NGUISurpport.ChangeSprite(_userRankIcon, string.Format(RANK_ICON_NAME, SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.afterProducerRank), true);
			// Icon and name switch to the after rank once the rank-up animation ends.
			_userRankText.text = SingletonMonoBehaviour<MasterDataManager>.instance.masterUserRank.GetUserRankName( (int)SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.afterProducerRank );

			//ランクアップアニメ終了であることを通知
			if(_rankUpAnimeCallBack != null){
				// The owner continues from here, e.g. by resuming the fan count through
				// ResumeFanAnimation.
				_rankUpAnimeCallBack();
			}
		}
		#endregion

	}
}
