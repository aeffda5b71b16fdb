/*
 * Fills one friend-list plate from a friend record. SetData stores the record, builds or reuses a
 * single card icon and a single emblem icon, and sets the rank sprite, name and level. It shortens
 * the comment and fills the sort-type title and value for the chosen sort. When the plate lives in
 * a scroll list, the two-argument Init must run first: it hands over the scroll view and the list
 * base that card-icon presses are forwarded to. Button and tap handlers are registered through
 * separate setters. Tapping the plate runs only the latest stored tap delegate.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Stage
{
	/// <summary>
	/// フレンドリストパーツ
	/// </summary>
	public class FriendPlate : MonoBehaviour
	{
		// 定数
		protected const float		SECONDS_ONE_MINUTE	= 60.0f;	// 1分間の秒数
		/// <summary>
		/// These factors are floats, so each division in ViewElapsedTimeOnLabel is floating-point
		/// before it is floored. A year counts as 365 days, with no leap-day handling.
		/// </summary>
		protected const float		MINUTES_ONE_HOUR	= 60.0f;	// 1時間の分数
		protected const float		HOURS_ONE_DAY		= 24.0f;	// 1日の時間数
		protected const float		DAYS_ONE_YEAR		= 365.0f;	// 1年の日数
		/// <summary>
		/// Lower bound for the minute count, so a login under a minute ago, or a timestamp slightly
		/// ahead of now, still reads as one minute.
		/// </summary>
		protected const long		MIN_MINUTE			= 1L;		// 最低の分数

		// ユーザーランク
		protected const string		USER_RANK_ICON		= "icon_user_rank_{0:00}_02";	// アイコンスプライト名

		// カード
		protected const string		CARD_ATLAS_NAME		= "Atlas/Card/{0}/{0}";			// アトラス名
		protected const string		CARD_ICON_NAME		= "card_{0}_s";					// アイコン名

		// テキストID
		protected const StaticText.TextId	STATIC_TEXT_USER_LOGIN_LABEL_M	= StaticText.TextId.Friend0070;
		/// <summary>
		/// The minute, hour, day and year texts are fetched from master data and used as
		/// string.Format patterns, with the elapsed count as argument {0}.
		/// </summary>
		protected const StaticText.TextId	STATIC_TEXT_USER_LOGIN_LABEL_H	= StaticText.TextId.Friend0071;
		protected const StaticText.TextId	STATIC_TEXT_USER_LOGIN_LABEL_D	= StaticText.TextId.Friend0072;
		protected const StaticText.TextId	STATIC_TEXT_USER_LOGIN_LABEL_Y	= StaticText.TextId.Friend0073;
		/// <summary>
		/// This is the same id that SetData passes to DateTime.ToString as the format pattern for
		/// the friend and apply dates.
		/// </summary>
		protected const StaticText.TextId	STATIC_TEXT_USER_CREATE_DATE	= StaticText.TextId.Friend0074;

		// 変数
		protected int				_index;
		protected int				_commentViewLimit = 16;	// 表示する文字数

		// ドラッグスクロールビュー
		[SerializeField]
		protected UIDragScrollView	_dragScrollView;

		// プレートフレーム
		[SerializeField]
		protected UISprite			_userPlateFrame;

		// ユーザーランクアイコン
		[SerializeField]
		protected UISprite			_userRankIcon;

		// ユーザー名ラベル
		[SerializeField]
		protected UILabel			_userNameLabel;

		// ユーザーレベルラベル
		[SerializeField]
		protected UILabel			_userLevelLabel;

		// ユーザーコメントラベル
		[SerializeField]
		protected UILabel			_userCommentLabel;

		// カードアイコンの親
		[SerializeField]
		protected GameObject		_parentCardIcon;

		// カードアイコンプレハブ
		[SerializeField]
		protected GameObject		_prefabCardIcon;

		// ソートタイプ名画像
		[SerializeField]
		protected UISprite			_sortTypeTitle;

		// ソートタイプ名テキスト
		[SerializeField]
		protected UILabel			_sortTypeText;

		// 左ボタン
		[SerializeField]
		protected StageButton2D		_leftButton;

		// 右ボタン
		[SerializeField]
		protected StageButton2D		_rightButton;

		// エンブレムアイコンの親
		[SerializeField]
		GameObject					_parentEmblemIcon;

		// エンブレムアイコンプレハブ
		[SerializeField]
		GameObject					_prefabEmblemIcon;

		// デリゲートリスト
		protected List<EventDelegate>	_delegateTapPlate;

		// カードアイコンクラス
		protected CardIcon			_cardIcon;

		// フレンド仮データクラス
		protected TempData.FriendTempData	_tempFriendData = null;
		/// <summary>
		/// Holds the record last passed to SetData; it is null until SetData has run once.
		/// </summary>
		public TempData.FriendTempData	tempFriendData	{	get { return _tempFriendData; }	}

		// フレンドリストベースクラス
		FriendListBase				_friendListBase;

		// エンブレムアイコンクラス
		protected EmblemIcon		_emblemIcon;

		/// <summary>
		/// 初期化
		/// </summary>
		public void Init()
		{
			// インデックスの初期化
			_index	= 0;
		}

		/// <summary>
		/// 初期化（スクロールビュー付き）
		/// </summary>
		/// <param name="scrollView">スクロールビュー</param>
		/// <param name="listBase">フレンドリストベースクラス</param>
		public void Init( UIScrollView scrollView, FriendListBase listBase )
		{
			// インデックスの初期化
			_index	= 0;

			// スケールをリセットする
			transform.localScale	= Vector3.one;

			// ドラッグスクロールビューの設定
			_dragScrollView.scrollView	= scrollView;

			// フレンドリストベースクラスの設定
			_friendListBase	= listBase;
		}

		/// <summary>
		/// インデックスの取得
		/// </summary>
		/// <returns></returns>
		public int GetIndex()
		{
			// Returns the index stored by SetData, or 0 after either Init.
			return _index;
		}

		/// <summary>
		/// データの設定
		/// </summary>
		/// <param name="friendData">フレンドデータ</param>
		/// <param name="sortType">ソートタイプ</param>
		/// <param name="index">ID</param>
		public virtual void SetData( TempData.FriendTempData friendData, FriendListBase.eSortType sortType = FriendListBase.eSortType.NONE, int index = 0 )
		{
			// データの保存
			_tempFriendData	= friendData;

			// Fetched once here for the date-format texts used in the sort switch below.
			MasterDataManager masterDataManager	= MasterDataManager.instance;

			// インデックスの保存
			_index	= index;

			// カードの生成
			CreateCard( (int)friendData.cardData.GetCardId(), (int)friendData.cardData.level, (int)friendData.cardData.step );

			// ランクアイコンを設定
			int rank	= (int)friendData.producerRank;
			// The rank is zero-padded to two digits, so rank 5 gives "icon_user_rank_05_02". The
			// sprite is resized after the swap.
			NGUISurpport.ChangeSprite( _userRankIcon, string.Format( USER_RANK_ICON, rank ), true );
			ResourcesManager.ResizeUISprite( _userRankIcon );

			// ユーザー名
			_userNameLabel.text		= friendData.name;

			// ユーザーレベル
			_userLevelLabel.text	= friendData.userLevel.ToString();

			// コメント
			if( friendData.userComment.Length > 16 )
			{
				// A comment longer than 16 characters keeps its first 15 characters plus "...".
				// For example, a 20-character comment shows as 18 characters, while a 16-character
				// comment is shown whole.
				Regex regex				= new Regex( "(.{15}).*" );
				_userCommentLabel.text	= regex.Replace( friendData.userComment, "$1..." );
			}
			else
			{
				_userCommentLabel.text	= friendData.userComment;
			}

			// NONE leaves the sort title sprite and sort text as they were. Every other case swaps
			// the title sprite, resizes it, and writes that sort's value into the text.
			switch( sortType )
			{
				case	FriendListBase.eSortType.NONE:				{																					break;	}
				case	FriendListBase.eSortType.USER_LEVEL:		{	NGUISurpport.ChangeSprite( _sortTypeTitle, "text_plate_112", true );
																		ResourcesManager.ResizeUISprite( _sortTypeTitle );
																		_sortTypeText.text	= friendData.userLevel.ToString();													break;	}
				case	FriendListBase.eSortType.LAST_LOGIN:		{	NGUISurpport.ChangeSprite( _sortTypeTitle, "text_plate_063", true );
																		ResourcesManager.ResizeUISprite( _sortTypeTitle );
																		// For last-login sorting the value is a relative
																		// time such as "N hours", not a date.
																		ViewElapsedTimeOnLabel( friendData.lastLoginTime, _sortTypeText );													break;	}
				case	FriendListBase.eSortType.CREATE_DATE:		{	NGUISurpport.ChangeSprite( _sortTypeTitle, "text_plate_066", true );
																		ResourcesManager.ResizeUISprite( _sortTypeTitle );
																		// The master text Friend0074 serves as a DateTime
																		// format pattern for the date the friendship was
																		// made.
																		_sortTypeText.text	= friendData.friendTime.ToString( masterDataManager.GetStaticText( StaticText.TextId.Friend0074 ) );	break;	}
				case	FriendListBase.eSortType.APPRY_DATE:		{	NGUISurpport.ChangeSprite( _sortTypeTitle, "text_plate_093", true );
																		ResourcesManager.ResizeUISprite( _sortTypeTitle );
																		// The apply date uses the same format pattern as the
																		// friendship date above.
																		_sortTypeText.text	= friendData.applyTime.ToString( masterDataManager.GetStaticText( StaticText.TextId.Friend0074 ) );	break;	}
				case	FriendListBase.eSortType.PRP:				{	NGUISurpport.ChangeSprite( _sortTypeTitle, "text_plate_013", true );
																		ResourcesManager.ResizeUISprite( _sortTypeTitle );
																		_sortTypeText.text	= friendData.prp.ToString();														break;	}
			}

			// エンブレムの生成
			CreateEmblem( (int)friendData.emblemId, (int)friendData.emblemRank );
		}

		/// <summary>
		/// 経過時間をラベルにセット
		/// </summary>
		/// <param name="lastTime">最終の日時</param>
		/// <param name="viewLabel">挿入するラベル</param>
		protected void ViewElapsedTimeOnLabel( System.DateTime lastTime, UILabel viewLabel )
		{
			// Both times go through TimeUtil to Unix seconds, and each larger unit is floored from
			// the one below it. For example, 90000 s gives 1500 min, then 25 h, then 1 day (25/24
			// floored), then 0 years, so the day label shows 1.
			System.DateTime dtNowDate = TimeUtil.GetDateTime();

			long unixNow		= TimeUtil.ToUnixTime( dtNowDate );		// 現在の時刻を取得
			long unixLastTime	= TimeUtil.ToUnixTime( lastTime );		// 過去の時刻を取得

			long diffSecond		= unixNow - unixLastTime;									// 差分の秒数を取得する
			// Floor rounds negative differences down. A time 30 s ahead gives -1 at every unit, so
			// no branch before the clamp fires.
			long diffMinute		= (long)Mathf.Floor( diffSecond / SECONDS_ONE_MINUTE );		// 差分の分数を取得する
			long diffHour		= (long)Mathf.Floor( diffMinute / MINUTES_ONE_HOUR );		// 差分の時間数を取得する
			long diffDay		= (long)Mathf.Floor( diffHour / HOURS_ONE_DAY );			// 差分の日数を取得する
			long diffYear		= (long)Mathf.Floor( diffDay / DAYS_ONE_YEAR );				// 差分の年数を取得する

			MasterDataManager masterDataManager	= MasterDataManager.instance;

			//差分から何年前か計算
			if( diffYear > 0L )
			{
				// The largest nonzero unit wins, and each branch returns at once, so only one
				// label text is ever written.
				viewLabel.text	= string.Format( masterDataManager.GetStaticText( STATIC_TEXT_USER_LOGIN_LABEL_Y ), diffYear );
				return;
			}

			//差分から何日前か計算
			if( diffDay > 0L )
			{
				viewLabel.text	= string.Format( masterDataManager.GetStaticText( STATIC_TEXT_USER_LOGIN_LABEL_D ), diffDay );
				return;
			}

			//差分から何時間前か計算
			if( diffHour > 0L )
			{
				viewLabel.text	= string.Format( masterDataManager.GetStaticText( STATIC_TEXT_USER_LOGIN_LABEL_H ), diffHour );
				return;
			}

			// 最低でも1分表記
			if( diffMinute < MIN_MINUTE ) diffMinute = MIN_MINUTE;

			//差分から何分前か計算
			if( diffMinute > 0L )
			{
				// After the clamp diffMinute is at least 1, so this branch runs whenever the hour,
				// day and year checks all failed.
				viewLabel.text	= string.Format( masterDataManager.GetStaticText( STATIC_TEXT_USER_LOGIN_LABEL_M ), diffMinute );
				return;
			}
		}

		/// <summary>
		/// カードの生成
		/// </summary>
		/// <param name="cardId">カードID</param>
		/// <param name="cardLevel">カードのレベル</param>
		/// <param name="cardStep">カードの限界突破数</param>
		protected void CreateCard( int cardId, int cardLevel, int cardStep )
		{
			// カードアイコン生成
			if(_cardIcon == null)
			{
				// The icon is instantiated once under its parent and reused on later SetData
				// calls. The setters below run again on every call, so the reused icon is
				// refreshed for the new card.
				GameObject instance	= NGUITools.AddChild( _parentCardIcon.gameObject, _prefabCardIcon );
				_cardIcon	= instance.GetComponent<CardIcon>();
			}

			MasterCardData masterCardData	= SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData;
			MasterCardData.CardData cardData	= masterCardData.GetData( cardId );

			// カードのID
			_cardIcon.cardId = cardId;

			// 一時的にアクティブを切る
			_cardIcon.SetActiveAll(false);

			// お気に入りのフラグをfalse
			_cardIcon.SetProtectFlag(false);

			// カードのマスターデータを設定
			_cardIcon.SetMasterCardData(cardData, "Card/{0:000000}/card/card_{0:000000}_s");

			// リボンを設定
			_cardIcon.SetRibbonType(0);

			// カードの外枠を設定
			_cardIcon.SetCardFrame(1);

			// カードのステータスを設定
			_cardIcon.SetCardStatus(1);

			// サークルをリセット
			_cardIcon.SetCircleClear();

			// ステータスラベル
			_cardIcon.SetStatusLabel(cardLevel);

			// 限界突破数を設定
			int starNum = cardStep - 1;
			// The star count is the step minus one: step 1 gives 0 stars and step 3 gives 2. The
			// stars are drawn at the extra-small frame size.
			_cardIcon.SetStarRank(starNum, CardIcon.eCardFrameSize.SIZE_XS);

			// コールバック関数設定
			_cardIcon.CallbackOnPress = CallBackOnPressIcon;

			// IDを設定
			_cardIcon.cardIndex = _index;
			// SetData stores _index before it calls CreateCard, so cardIndex carries the new
			// index. serialId is set to the card id.
			_cardIcon.serialId = cardId;
		}

		/// <summary>
		/// エンブレムの生成
		/// </summary>
		/// <param name="emblemId"></param>
		protected void CreateEmblem( int emblemId, int emblemRank)
		{
			// エンブレムアイコン生成
			if(_emblemIcon == null)
			{	
				// Like the card icon, the emblem is created once and then only re-pointed by
				// ChangeEmblem on later calls.
				_emblemIcon = EmblemIcon.AddChild(_parentEmblemIcon, _prefabEmblemIcon);
			}
			_emblemIcon.ChangeEmblem(emblemId, true,true,emblemRank);
		}

		/// <summary>
		/// 左ボタンのコールバック関数設定
		/// </summary>
		/// <param name="callBackDelegate">コールバックデリゲート</param>
		public void SetCallBackFuncForLeftButton(EventDelegate callBackDelegate)
		{
			// The delegate is added to the button's onClick handlers rather than replacing them.
			_leftButton.onClick.Add(callBackDelegate);
		}

		/// <summary>
		/// 右ボタンのコールバック関数設定
		/// </summary>
		/// <param name="callBackDelegate">コールバックデリゲート</param>
		public void SetCallBackFuncForRightButton(EventDelegate callBackDelegate)
		{
			_rightButton.onClick.Add(callBackDelegate);
		}

		/// <summary>
		/// タップのコールバック関数設定
		/// </summary>
		/// <param name="callBackDelegate">コールバックデリゲート</param>
		public void SetCallbackFuncForTapPlate(EventDelegate callBackDelegate)
		{
			// Unlike the button setters, the tap handler keeps a single slot. The first call
			// creates a one-element list, and later calls overwrite element 0, so only the latest
			// delegate runs.
			if(_delegateTapPlate == null)
			{
				_delegateTapPlate	= new List<EventDelegate>();
				_delegateTapPlate.Add( callBackDelegate );
			}
			else
			{
				_delegateTapPlate[0]	= callBackDelegate;
			}
		}

		// ------------------------------- コールバック関数 ---------------------------

		/// <summary>
		/// プレートタップ時のコールバック
		/// </summary>
		public void OnTapPlate()
		{
			if(_delegateTapPlate != null)
			{
				// When no tap delegate was ever set, a tap does nothing.
				EventDelegate.Execute(_delegateTapPlate);
			}
		}

		/// <summary>
		/// 押下時のコールバック
		/// </summary>
		/// <param name="cardIndex">インデックス</param>
		/// <param name="serialId">シリアルID</param>
		void CallBackOnPressIcon( int cardIndex, int serialId )
		{
			// Plates set up with the argument-less Init have no list base, so icon presses on them
			// are ignored.
			if( _friendListBase == null )
				return;

			// Only the index is passed on; serialId is not used here.
			_friendListBase.OnPressIdleIcon( cardIndex );
		}
	}
}
