/*
 * Shows a popup with the ranking list for the current live, loaded page by page and shown through
 * four reused plates in a UIWrapContent. Init builds the plates and hooks the wrap callback, and
 * SetMusicData sets the title and difficulty ribbon. LoadData asks for the next page; FinishLoad
 * appends rows, downloads card icons and emblems, then AllFinishLoadCardIconData widens the wrap
 * range. On the first load only, it also fills the plates and calls _finishFirstLoad. Wrap row 0
 * is an explanation plate and row n shows data entry n-1. When a plate reaches the end of the
 * loaded rows, the next page is fetched, until a short or empty page comes back or row 100 is
 * reached. ResetData and ResetScrollView return to the start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Stage
{
	// LIVEトレンドポップアップの処理
	public class LiveTourTrendPopup : MonoBehaviour
	{
		// 作成するプレートの数
		const int CREATE_ITEM_NUMBER = 4;

		// 一度にスクロールする数
		const int SCROLL_ITEM_NUMBER = 3;

		// 一度に取得するデータ数
		const int ONE_PAGE_DATA_NUM = 10;

		// プレート同士の間隔
		const int PLATE_SPASE = 3;

		// プレートのサイズ
		const int PLATE_SIZE_HIGHT = 117;

		// 最大ランキング数
		const int MAX_RANKING_NUMBER = 100;

		// 上に表示する帯
		const string DIFFICULTY_RIBBON_PATH = "icon_live_difficulty_{0:00}";
		/// <summary>
		/// Difficulty type 5 uses this fixed ribbon. Other types go through DIFFICULTY_RIBBON_PATH
		/// with two digits, e.g. type 3 gives icon_live_difficulty_03.
		/// </summary>
		const string MASTER_PLUS_RIBBON_PATH = "icon_live_difficulty_06";
		const StaticText.TextId STATIC_TEXT_POPUP_TITLE = StaticText.TextId.LiveSelect0005;
		const StaticText.TextId STATIC_TEXT_NON_DATA_TEXT = StaticText.TextId.LiveSelect0014;

		// 一度読み込んだか
		bool _isInit = false;

		// 次のデータを読み込むかどうか
		bool _nextPageFlag = true;

		// 読み込んだページ数
		int _nowPage = 0;

		// マスターランキングプレートの構造体
		struct RankingPlateInfo
		{
			// フィールド
			private GameObject _rankingObj;
			private LiveSelectRankingPlate _rankingClass;

			// プロパティ
			public GameObject rankingObj
			{
				set{_rankingObj = value;}
				get{return _rankingObj;}
			}
			public LiveSelectRankingPlate rankingClass
			{
				set{_rankingClass = value;}
				get{return _rankingClass;}
			}
		}

		// マスタートレンドデータの構造体
		struct RankingDataInfo
		{
			// フィールド
			private Texture2D _cardTexture;
			/// <summary>
			/// Both info types are structs kept in Lists, so changing a field means copying the
			/// element out, setting it and writing it back, as FinishLoadCardIconData does.
			/// </summary>
			private TempData.LiveTempData.RankingInfo _rankingInfo;

			// プロパティ
			public Texture2D cardTexture
			{
				set{_cardTexture = value;}
				get{return _cardTexture;}
			}
			public TempData.LiveTempData.RankingInfo rankingInfo
			{
				set{_rankingInfo = value;}
				get{return _rankingInfo;}
			}
		}

		// 表示するマスタートレンドプレートのリスト
		List<RankingPlateInfo> _rankingPlateList = null;

		// マスタートレンドプレートのリスト
		List<RankingDataInfo> _rankingDataList = null;

		// コールバック用イベント
		public delegate void OnEventCallback();
		/// <summary>
		/// _finishFirstLoad fires once per first load after ResetData. _pushRankingPlate gets the
		/// user id of the tapped row.
		/// </summary>
		public OnEventCallback _finishFirstLoad = null;
		public delegate void OnEventCallbackWithUserId( int userId );
		public OnEventCallbackWithUserId _pushRankingPlate = null;

		// トレンドプレートのプレハブ
		[SerializeField]
		private GameObject _trendPlate = null;

		// 難易度リボン
		[SerializeField]
		private UISprite _difficultyRibbon = null;

		// 楽曲名テキスト
		[SerializeField]
		private UILabel _musicName = null;

		// なし表示のテキスト
		[SerializeField]
		private UILabel _nonDataText = null;

		// スクロールビュー
		[SerializeField]
		private UIScrollView _scrollView = null;

		// スクロールビューのバー
		[SerializeField]
		private UIScrollBar _scrollBar = null;

		// スクロールビューのパネル
		[SerializeField]
		private UIPanel _scrollViewPanel = null;

		// スクロールするプレートを格納するクラス
		[SerializeField]
		private UIWrapContent _wrapContent = null;

		// ラップスクロールのスクロールバー
		[SerializeField]
		private WrapScrollBar _wrapScrollBar = null;

		// スクロールビュー初期位置用
		Vector3 _scrollViewInitPos;
		/// <summary>
		/// Taken in Init so ResetScrollView can restore the view's position and clip offset.
		/// </summary>
		Vector2 _scrollViewOffset;

		// スプリングの格納用
		SpringPanel _springPanel = null;

		// 初回読み込みか
		bool _isFirstLoad = false;


		/// <summary>
		/// Runs once; later calls return at once because of _isInit.
		/// </summary>
		public void Init()
		{
			// 何回も読み込めないように
			if( _isInit )
				return;
			_isInit = true;
			_nextPageFlag = true;

			_nonDataText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( STATIC_TEXT_NON_DATA_TEXT );

			// プレートを作る
			_rankingPlateList = new List<RankingPlateInfo>();
			_rankingDataList = new List<RankingDataInfo>();
			for( int i = 0 ; i < CREATE_ITEM_NUMBER ; ++i )
			{
				GameObject obj = Instantiate( _trendPlate );
				GameObjectUtility.SetTransformParent( obj, _wrapContent.transform );
				RankingPlateInfo trendPlateInfo = new RankingPlateInfo();
				trendPlateInfo.rankingObj = obj;
				trendPlateInfo.rankingClass = obj.GetComponent<LiveSelectRankingPlate>();
				EventDelegate eventDelegate = new EventDelegate( this, "PushRankingPlate" );
				// The first parameter is bound to this plate's own component, so PushRankingPlate
				// knows which plate was tapped.
				eventDelegate.parameters[0].value = trendPlateInfo.rankingClass;
				trendPlateInfo.rankingClass.SetCallBackFunc( eventDelegate );
				_rankingPlateList.Add( trendPlateInfo );
			}

			// プレートを移動させる処理
			_wrapContent.itemSize = PLATE_SIZE_HIGHT + PLATE_SPASE;
			_wrapContent.onInitializeItem = (GameObject obj, int inIndex, int realIndex) =>
			{
				// 読み込み終わっていないならやらない
				if( !_isFirstLoad )
					return;
				// Rows below the top get negative indexes, between minIndex and 0, so the sign is
				// flipped. With 25 entries, minIndex is -25 and realIndex -25 becomes row 25,
				// which shows entry 24. The callback is ignored until the first load has filled
				// the plates.
				SetData( inIndex, realIndex * -1 );
			};
			// With maxIndex 0, the list can't wrap above the explanation row.
			_wrapContent.maxIndex = 0;
			
			_nowPage = 0;
			_wrapContent.SortBasedOnScrollMovement();
			_scrollView.ResetPosition();

			// 順番にぱねるを格納しなおす。
			SortList();

			// スクロールビューの初期位置
			_scrollViewInitPos = _scrollView.transform.localPosition;
			_scrollViewOffset = _scrollViewPanel.clipOffset;
			_springPanel = _scrollView.gameObject.GetComponent<SpringPanel>();
			// A SpringPanel is added if missing, so ResetScrollView can always set its target.
			if( _springPanel == null )
				_springPanel = _scrollView.gameObject.AddComponent<SpringPanel>();
		}

		/*
		 * データの初期化
		 */
		public void ResetData()
		{
			_nowPage = 0;
			// With _isFirstLoad false, the next completed load refills the plates and fires
			// _finishFirstLoad again.
			_isFirstLoad = false;
			_rankingDataList.Clear();
			_nextPageFlag = true;
		}

		/*
		 * スクロールビュー位置の初期化
		 */
		public void ResetScrollView()
		{
			// スクロールを初期位置に移動
			_wrapContent.SortBasedOnScrollMovement();
			_scrollView.ResetPosition();
			// The spring target is reset too, so an active spring does not pull the view back to
			// its old place.
			_springPanel.target = _scrollViewInitPos;
			_scrollView.transform.localPosition = _scrollViewInitPos;
			_scrollViewPanel.clipOffset = _scrollViewOffset;

			// 順番にぱねるを格納
			SortList();
		}

		/**
		 * 楽曲情報をセットする
		*/
		public void SetMusicData()
		{
			// Both lookups use the ids in liveTemp, and a missing key throws.
			WorkLiveData.LiveData workLiveData = SingletonMonoBehaviour<WorkDataManager>.instance.liveData.dicitionary[(int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveId];
			WorkLiveDetailData.LiveDetailData workLiveDetailData = SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary[(int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveDetailId];

			_musicName.text = string.Format( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( STATIC_TEXT_POPUP_TITLE ), workLiveData.GetMusicName() );

			switch( ( int )workLiveDetailData.GetDifficultyType() )
			{
			case 5:
				NGUISurpport.ChangeSprite( _difficultyRibbon, MASTER_PLUS_RIBBON_PATH, true );
				break;
			default:
				NGUISurpport.ChangeSprite( _difficultyRibbon, string.Format( DIFFICULTY_RIBBON_PATH, ( int )( workLiveDetailData.GetDifficultyType() ) ), true );
				break;
			}
		}

		/*
		 * データの読み込み
		 */ 
		public void LoadData()
		{
			// The counter is raised before connecting, so StartConnect sends the new page number.
			_nowPage++;

			// データが来るまでスクロールビューはやらないように
			_scrollView.enabled = false;
			StartCoroutine( "StartConnect" );
		}

		/**
		 * ネットワークに接続*/
		IEnumerator StartConnect()
		{
			LiveRankingTask task = new LiveRankingTask();

			task.SetParameter( _nowPage );

			yield return StartCoroutine( Cute.Toolbox.NetworkManager.Connect( task, FinishLoad, ConnectError, null ) );
		}

		/**
		 *情報取得終了
		 */
		private void FinishLoad( Cute.NetworkTask.ResultCode error )
		{
			// The page is read from TempData's ranking list, not from the callback argument.
			var rankingList = SingletonMonoBehaviour<TempData>.instance.liveTemp._rankingList;

			// 取得できなかったらおわりに
			if( rankingList.Count == 0 )
			{
				_scrollView.enabled = true;
				_nextPageFlag = false;

				// カードテクスチャの読み込み
				AllFinishLoadCardIconData();
			}
			else
			{
				// 1ページ分のデータ数未満ならこれで終了
				if( rankingList.Count < ONE_PAGE_DATA_NUM )
					_nextPageFlag = false;

				// これまで読み込んでいたデータ数
				int dataCount = _rankingDataList.Count;

				// リストにデータを格納
				for( int i = 0; i < rankingList.Count ; ++i )
				{
					RankingDataInfo rankingData = new RankingDataInfo();
					rankingData.rankingInfo = rankingList[ i ];
					_rankingDataList.Add( rankingData );
				}

				EmblemDownloadManager emblemDownloadManager = SingletonMonoBehaviour<EmblemDownloadManager>.instance;
				emblemDownloadManager.prepareLoad(EmblemDefine.IconSize.Size_S);

				// 画像の読込準備
				for( int i = 0 ; i < rankingList.Count ; ++i )
				{
					SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.AddLoadDataWithTextureCreate( LiveSelectDownloadManager.eTextureType.Card_Icon_S, ( int )( rankingList[ i ].cardData.GetCardId() ) );
					emblemDownloadManager.AddLoadEmblem((int)rankingList[ i ].emblemId, EmblemDefine.IconSize.Size_S);
				}

				// 画像の読み込み
				SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.LoadData( delegate()
				{
					for( int i = 0 ; i < rankingList.Count ; ++i )
					{
						FinishLoadCardIconData( SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.GetTextureById( LiveSelectDownloadManager.eTextureType.Card_Icon_S, ( int )( rankingList[ i ].cardData.GetCardId() ) ), dataCount + i );
					}

					emblemDownloadManager.StartLoad(()=>
					{
						// データが来たのでスクロールビューを動かせるように
						_scrollView.enabled = true;

						// カードテクスチャの読み込み
						AllFinishLoadCardIconData();
					});
				}, false );
			}
		}

		/**
		 * カードアイコンを格納
		 */
		private void FinishLoadCardIconData( Texture2D texture, int dataIndex )
		{
			// The struct is copied out, changed and written back, since changing the copy alone
			// would not touch the list.
			RankingDataInfo rankingData = _rankingDataList[ dataIndex ];
			rankingData.cardTexture = texture;
			_rankingDataList[ dataIndex ] = rankingData;
		}

		/**
		 * プレートをタップした時の処理
		 */
		private void PushRankingPlate( LiveSelectRankingPlate rankingPlate )
		{
			if( _pushRankingPlate != null )
			  _pushRankingPlate( (int)_rankingDataList[ rankingPlate.index ].rankingInfo.userId );
		}

		/**
		 * カードアイコンを格納完了
		 */
		private void AllFinishLoadCardIconData()
		{
			// プレートの最大値を変更
			if( _rankingDataList.Count == 0 )
				_wrapContent.minIndex = -1;
			else
				_wrapContent.minIndex = _rankingDataList.Count * -1;

			// スクロールバーの表示を再設定
			_wrapScrollBar.Init();

			// 初回読み込みだった場合のみやる
			if( !_isFirstLoad )
			{
				// 初回読み込みがおわらないとスクロールをやらないように
				_isFirstLoad = true;

				// 最初に作ったオブジェクトたちに初期データをぶち込む

				// データなしかデータが少ないとき(表示するデータが2件もない時)にはバーを隠す
				if( _rankingDataList.Count == 0)
				{
					_scrollBar.gameObject.SetActive( false );
					_nonDataText.gameObject.SetActive( true );
					_wrapContent.enabled = false;
					_springPanel.enabled = false;
				}
				else if( ( _rankingDataList.Count + 1 ) <= SCROLL_ITEM_NUMBER )
				{
					_nonDataText.gameObject.SetActive( false );
					_scrollBar.gameObject.SetActive( false );
					_springPanel.enabled = false;
					_wrapContent.enabled = false;
				}
				else
				{
					_nonDataText.gameObject.SetActive( false );
					_scrollBar.gameObject.SetActive( true );
					_springPanel.enabled = true;
					_wrapContent.enabled = true;
				}

				for( int i = 0 ; i < CREATE_ITEM_NUMBER ; ++i )
				{
					// Plate i shows row i. With 2 entries, plates 0 to 2 show the explanation and
					// entries 0 and 1, and plate 3 is hidden. With no data, every plate is hidden.
					if( _rankingDataList.Count == 0 || i - 1 >= _rankingDataList.Count )
					  _rankingPlateList[ i ].rankingObj.SetActive( false );
					else
					{
					  _rankingPlateList[ i ].rankingObj.SetActive( true );
					  SetData( i, i );
					}
				}

				// 最初の読み込みが終わったのでコールバック
				if(_finishFirstLoad != null)
					_finishFirstLoad();
			}
		}

		/**
		 * プレートにデータを入れる
		 */
		private void SetData( int inIndex, int realIndex )
		{
			// 最大順位に達したらこれ以上読み込まない
			if( realIndex >= MAX_RANKING_NUMBER )
				_nextPageFlag = false;
			// 順位が取得しているデータよりも大きい場合かつデータの終端ではなかったとき
			else if( realIndex >= ONE_PAGE_DATA_NUM * _nowPage && realIndex - 1 < MAX_RANKING_NUMBER && _nextPageFlag )
				LoadData();

			// Row 0 is the explanation plate and takes no data.
			if( realIndex == 0 )
			{
				// 説明文を格納
				_rankingPlateList[ inIndex ].rankingClass.index = realIndex;
				_rankingPlateList[ inIndex ].rankingClass.SetExplain();
			}
			else
			{
				// 表示する順位を格納
				_rankingPlateList[ inIndex ].rankingClass.index = realIndex - 1;

				// カードテクスチャを格納
				_rankingPlateList[ inIndex ].rankingClass.SetCardData( _rankingDataList[ realIndex -1 ].cardTexture );

				// その他のデータを格納
				_rankingPlateList[ inIndex ].rankingClass.SetData( _rankingDataList[ realIndex -1 ].rankingInfo );
			}
		}

		/**
		 * _rankingPlateListのオーブジェクトの並び順を元に戻す
		 */
		private void SortList()
		{
			// Puts the plates in top-to-bottom order by local y, so plate i matches row i in the
			// first fill.
			_rankingPlateList.Sort( delegate( RankingPlateInfo x, RankingPlateInfo y )
				{
					if ( x.rankingObj.transform.localPosition.y > y.rankingObj.transform.localPosition.y )
						return -1;
					return 1; 
				} );
		}

		/**
		 * 接続失敗
		 */
		private void ConnectError( Cute.NetworkTask.ResultCode error )
		{
		}
	}
}
