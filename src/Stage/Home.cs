using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;


namespace Stage
{
	public class Home : ViewBase
	{
		readonly StaticText.TextId STATIC_TEXT_UPDATE_INFOMATION = StaticText.TextId.Common0130;	//更新情報
		readonly StaticText.TextId STATIC_TEXT_EVENT_INFOMATION = StaticText.TextId.Common0131;		//イベント情報
		readonly StaticText.TextId STATIC_TEXT_BUG_INFOMATION = StaticText.TextId.Common0132;		//不具合情報		
		readonly StaticText.TextId STATIC_TEXT_GAME_END_TITLE = StaticText.TextId.Common0140;		//ゲームを終了
		readonly StaticText.TextId STATIC_TEXT_GAME_END_EXPLAIN = StaticText.TextId.Common0141;	//続ける場合ははいを、終了する場合はいいえを押してください

		const float INFO_HEIGHT = 550f;			//お知らせ画面の高さ
		const float INFO_MARGIN_TOP = 80f;		//ウェブビュー App Bar用
		const float INFO_MARGIN_BOTTOM = 130f;	//ウェブビュー Footer用
		const float INFO_MARGIN_LEFT = 20f;		//ウェブビュー 左余白
		const float INFO_MARGIN_RIGHT = 20f;		//ウェブビュー 右余白

		const float INFO_SWITCH_BUTTON_X = 200.0f;		// ウェブビューの中につく SwitchButton の X座標
		const float INFO_SWITCH_BUTTON_Y = 238.0f;		// ウェブビューの中につく SwitchButton の Y座標


		public enum eInfoType
		{
			Update,
			Event,
			Trouble,
		}

		public enum ePopupBaseType
		{
			None = -1,

			TitleL,
			TitleS,
			NoTitleL,
			NoTitleS,

			Max,
		}

		public enum ePopupType
		{
			None = -1,
			MusicHelp,
			LimitWarning,
			Max,
		}

		public enum ePopupState
		{
			None,
			MusicHelp,
			LimitWarning,
		}

		public enum eFullSize
		{
			OFF,
			ON,
		}

		private struct PopupData
		{
			public ePopupBaseType _baseType;
			public Popup.eButtonType _buttonType;
			public int _height;
			public string _callbackFuncNameForButton1;
			public string _callbackFuncNameForButton2;
			public string _callbackFuncNameForButton3;

			public PopupData(
					ePopupBaseType baseType, 
					Popup.eButtonType buttonType, 
					int height, 
					string callbackFuncNameForButton1, 
					string callbackFuncNameForButton2, 
					string callbackFuncNameForButton3
					)
				{
					_baseType = baseType;
					_buttonType = buttonType;
					_height = height;
					_callbackFuncNameForButton1 = callbackFuncNameForButton1;
					_callbackFuncNameForButton2 = callbackFuncNameForButton2;
					_callbackFuncNameForButton3 = callbackFuncNameForButton3;
				}
		}

		public enum eBackGroundType
		{
			None,
			Vertical
		}

		public const int EVENT_BANNER_NAME_INDEX_RATE = 100;
		public const int HOME_OFFICE_BG_ID = 1002;
		public const int HOME_LIVEROOM_BG_ID = 1003;

		public const float HOME_PLACE_TEXT_FADEOUT_WAIT_TIME = 1.0f;	// 最後にマイページがタップされてからのウェイト
		public const float HOME_PLACE_TEXT_FADEOUT_DURATION = 0.65f;	// 消えるまでの時間

		[SerializeField]
		private GameObject _musicHelpPopup;
		[SerializeField]
		private GameObject _limitWarningPopupPrefab;

		private LimitWarningPopup _limitWarningPopup;

		[SerializeField]
		private GameObject _baseBottom;

		[SerializeField]
		private GameObject _rootButtonMission;
		[SerializeField]
		private GameObject _rootButtonNormal;

		[SerializeField]
		private GameObject _friendObject;	//ともだちアイコンのルートオブジェクト

		[SerializeField]
		private GameObject _presentObject;	//なかよしのもとアイコンのルートオブジェクト

		[SerializeField]
		private GameObject _newsObject;		//おしらせのルートオブジェクト

		[SerializeField]
		private GameObject _missionObject;		//ミッションボタンのルートオブジェクト

		[SerializeField]
		private StageButton2D _missionButton;	// ミッションボタン(New表記アニメーション用)

		[SerializeField]
		private GameObject _commentBase;	//コメント欄

		[SerializeField]
		private GameObject _arrowButtons;	//やじるし矢印ボタン

		[SerializeField]
		private GameObject _fullButton;		//拡大ボタン

		[SerializeField]
		private GameObject _rotateButton;		//回転ボタン

		[SerializeField]
		private HomeCharaPlate _homeCharaPlate;	//立絵表示スクリプト

		[SerializeField]
		private HomeCharaRotate _homeCharaRotate;

		[SerializeField]
		GameObject _switchButtonS3 = null;		// SwitchButton のプレハブ

		[SerializeField]
		private GameObject _prefabBanner;

		private HomeBannerNew _bannerPlate;

		[SerializeField]
		private GameObject _prefabGuidePanel;	// ガイド画像のプレハブ

		[SerializeField]
		private GameObject _guideObject;		// ガイド画像のルートオブジェクト
		private HomeGuidePanel _guidePanelScript;	// ガイド画像スクリプト

		[SerializeField]
		private GameObject _frindObjectNormal;		// ガイド画像出現時に一緒に消えるボタン
		[SerializeField]
		private GameObject _presentObjectNormal;
		[SerializeField]
		private GameObject _newsObjectNormal;
		
		[SerializeField]
		private GameObject[] _prefabPopup = new GameObject[(int)ePopupBaseType.Max];

		[SerializeField]
		// ガチャポイントボタン
		private HomePanelMissionBanner _cmpPanelMissionBanner = null;

		private readonly PopupData[] _popupData = new[]
		{
			// ミュージックヘルプ表示用
			new PopupData(ePopupBaseType.TitleL, Popup.eButtonType.OK, 490, "MusicHelpPopupClose", null, null),

			// 天井間近状態キャラクター表示用
			new PopupData(ePopupBaseType.TitleS, Popup.eButtonType.USE_CANCEL, 420, "OnClickLimitPopupCloseButton", "OnClickLimitPopupUseButton", null),
		};

		private Popup[] _popup = new Popup[(int)ePopupType.Max];

		const int POPUP_BASE_TYPE_NUM = (int)ePopupBaseType.Max;

		private readonly int[] LIMIT_WARNING_POPUP_HEIGHT = new[]
		{
			// ポップアップ高さ（画像1枚用）
			420,
			// ポップアップ高さ（画像2枚用）
			540,
		};

		// ポップアップ表示位置(下位)
		private const int POPUP_SORT_ORDER = 11100;
		private const int POPUP_DEPTH = 1120;

		const int POPUP_NUM = (int)ePopupType.Max;

		private MelvefenPlayer _friendBatchAnim;	// なかよし一括化アニメーション
		private MelvefenPlayer _presentBatchAnim;	// プレゼント一括化アニメーション

		private MelvefenPlayer _missionNewBatchAnim;	// NMN表示アニメーション

		private const string FRIEND_BATCH_ANIM_FILE = "Anime/Common/pf_fl_cmn_new_00";	// なかよし一括化アニメファイル
		private const string PRESENT_BATCH_ANIM_FILE = "Anime/Common/pf_fl_cmn_fukidashi_00";	// プレゼント一括化アニメファイル

		private const int MISSION_BATCH_ANIME_X = 26;	// プレゼント一括化アニメ表示X位置
		private const int MISSION_BATCH_ANIME_Y = 40;	// プレゼント一括化アニメ表示Y位置

		private const int MISSION_CLEAR_NUM_MAX = 99;	// ミッション報酬受け取り可能表示数上限

		private const string MISSION_NUM_TEXT_ANIME = "MOT_root/OBJ_dum_num_00/MOT_dum_num_00/TXT_txt_num00";	// ミッション受け取り可能数

		private const int FRIEND_BATCH_ANIME_SORT_ORDER = 1100;	// なかよし一括化アニメオフセットswort
		private const int PRESENT_BATCH_ANIME_SORT_ORDER = 1100;	// プレゼント一括化アニメオフセットswort

		private SwitchButton _infoSwitchButton;			// ウェブビューの中につく タブ付き SwitchButton

		private const int MUSIC_HELP_LOWER_LEVEL = 8;	// ミュージックヘルプバナーを表示する下限のレベル

		private bool _enableFadeOut;					// フェードアウトを有効化するかのフラグ
		private float _startWaitingTime;				// ウェイト タイム
		private float _nowTime;							// 経過 タイム

		private System.Collections.Generic.Dictionary<int, MasterBanner.Banner> _bannerList;

		private eFullSize _fullState = eFullSize.OFF;

		private bool _isRotateChara;

		private ePopupState _popupState;

		private bool _isViewChange;

		private System.Collections.Generic.List<int> _limitWarningList;

		// ========================================== public method ==========================================

        private void Awake()
        {

		}

		private void Start()
		{
			SceneManager sceneMng = SingletonMonoBehaviour<SceneManager>.instance; //シーンマネージャー
			sceneMng.AddLoadResource("atlas_commonnew.unity3d");
			sceneMng.AddLoadResource("atlas_home.unity3d");
			sceneMng.AddLoadResource("anime_fl_mys_place_00.unity3d");
			sceneMng.AddLoadResource("anime_fl_mys_slideeff_00.unity3d");
			sceneMng.AddLoadResource("anime_fl_mys_slideeff_01.unity3d");
			sceneMng.AddLoadResource("anime_fl_mys_slideeff_02.unity3d");
			sceneMng.AddLoadResource("anime_fl_mys_voice_00.unity3d");
			sceneMng.AddLoadResource("anime_fl_mys_voice_01.unity3d");
			sceneMng.AddLoadResource("anime_fl_cmn_footer_01.unity3d");
			sceneMng.AddLoadResource("anime_fl_cmn_fukidashi_00.unity3d");
			sceneMng.AddLoadResource("anime_fl_cmn_new_00.unity3d");
			sceneMng.AddLoadResource("anime_fl_cmn_staminamax_00.unity3d");
			sceneMng.AddLoadResource("anime_fl_cmn_staminarecovery_00.unity3d");

			_rootButtonMission.SetActive(true);
			_rootButtonNormal.SetActive(false);

            for (int popuptype = 0; popuptype < POPUP_NUM; popuptype++)
            {
                GameObject go;
                go = GameObject.Instantiate(_prefabPopup[(int)(_popupData[popuptype]._baseType)]);
                _popup[popuptype] = go.GetComponent<Popup>();
                _popup[popuptype].transform.parent = this.gameObject.transform;
				_popup[popuptype].transform.localScale = Vector3.one;
                _popup[popuptype].height = _popupData[popuptype]._height;
                _popup[popuptype].buttonType = _popupData[popuptype]._buttonType;
                _popup[popuptype].SetSortOrder(POPUP_SORT_ORDER);
                _popup[popuptype].SetDepth(POPUP_DEPTH);
                _popup[popuptype].name = ((ePopupType)popuptype).ToString();
                if (_popupData[popuptype]._callbackFuncNameForButton1 != null)
                {
                    EventDelegate eventdelegate = new EventDelegate(this, _popupData[popuptype]._callbackFuncNameForButton1);
                    _popup[popuptype].SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventdelegate);
                }

                if (_popupData[popuptype]._callbackFuncNameForButton2 != null)
                {
                    EventDelegate eventdelegate = new EventDelegate(this, _popupData[popuptype]._callbackFuncNameForButton2);
                    _popup[popuptype].SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, eventdelegate);
                }

				_popup[popuptype].SetCallbackFuncAfterClosingPopup(OnPopupClose);
			}

			GameObject obj = GameObject.Instantiate(_musicHelpPopup);
			_popup[(int)ePopupType.MusicHelp].AddChild(obj, 0.0f, 0.0f);

			GameObject limitwarningObj = GameObject.Instantiate (_limitWarningPopupPrefab);
			_limitWarningPopup = limitwarningObj.GetComponent<LimitWarningPopup> ();
			_popup[(int)ePopupType.LimitWarning].AddChild(limitwarningObj, 0.0f, 0.0f);


			//お気に入り編成のカードのボイスと背景を読み込む
			{
				bool hasOfficeBg = false;
				bool hasLiveRoomBg = false;
		
				WorkDataManager workdata = SingletonMonoBehaviour<WorkDataManager>.instance;
				MasterDataManager masterdata = SingletonMonoBehaviour<MasterDataManager>.instance;

				WorkCardData usercarddata = workdata.cardData;
				MasterCardComments vmasterdata = masterdata.masterCardComments;

				ObscuredInt[] posuniq = WorkDataUtil.GetFavoriteUnitData();	//現在のお気に入りの編成をシリアルで取得する
				ObscuredBool[] changeuniq = workdata.favoriteData.GetFavoriteChangeFlagList (-1);	// シリーズ表示設定の一覧
				bool hasTitleCallChara = false;

				for ( int i=0; i < 5; ++i ){
					if ( posuniq[i] > 0 ){

						WorkCardData.CardData carddata = usercarddata.GetCardDataWithSerial((int)posuniq[i]);
						int cardid = 0;
						bool hasVoice = false;
						if (changeuniq[i]){
							// シリーズ表示設定もしありならばシリーズに設定する
							cardid = (int)carddata.GetSeriesId();
						} else {
							// シリーズ表示設定ではないならばカードに設定する
							cardid = (int)carddata.GetCardId();
						}

						ulong commentkey = vmasterdata.GetKey (cardid, 1, 1 );
						MasterCardComments.CardComments commentdata = vmasterdata.Get ( commentkey );
						int charaId = (int)carddata.GetCharaId();
						if(commentdata.isVoice)
						{
							// カード専用の音声とキャラクターの音声を読み込む
							hasVoice = true;
							sceneMng.AddLoadSound(string.Format("v/card_{0}.acb", cardid));
							sceneMng.AddLoadSound(string.Format("v/chara_{0:D3}.acb", charaId));
						}
						else
						{
							hasVoice = vmasterdata.IsVoice(charaId);
							if(hasVoice)
							{
								sceneMng.AddLoadSound(string.Format("v/chara_{0:D3}.acb", charaId));
							}
						}

						if(hasVoice)
						{
							LocalData.TitleCallCharacterSaveData saveData = SingletonMonoBehaviour<LocalData>.instance.titleCallCharacterSaveData;
							saveData.AddTitleCallChara(charaId);
							hasTitleCallChara = true;
						}

						if ((int)carddata.GetRarity() >= (int)GameDefine.eRarity.BR) {
							//カード専用の背景を読み込む
							sceneMng.AddLoadResource(string.Format("card_bg_{0:D6}.unity3d",  cardid));

							//　縦画像の時に専用の背景を読み込む
							if ((int)masterdata.masterCardImagePosition.Get (cardid).homeVerticalId == (int)eBackGroundType.Vertical) {
								sceneMng.AddLoadResource (string.Format ("card_bg_{0:D6}_{1:D2}.unity3d", cardid, (int)eBackGroundType.Vertical));
							}
						} else {
							//２次元立ち絵はポーズに従ってバックグラウンドを設定しておく
							MasterCardData.CardData mcarddata = masterdata.masterCardData.GetData( cardid );
							sceneMng.AddLoadResource( string.Format("chara_{0:D3}_{1:D2}_base.unity3d", carddata.GetCharaId(), mcarddata.pose));

							//到達したカードに従ってオフィスとライブルームの読み込みを行う
							if ( cardid == (int)carddata.GetSeriesId() ){
								hasOfficeBg = true;
							} else {
								hasLiveRoomBg = true;
							}

						}
					}
				}

				if(hasTitleCallChara)
				{
					LocalData.TitleCallCharacterSaveData saveData = SingletonMonoBehaviour<LocalData>.instance.titleCallCharacterSaveData;
					saveData.Save();
				}

				//読み込むべきバックグラウンドが存在するのならば設定する
				if ( hasOfficeBg )	sceneMng.AddLoadResource( string.Format("bg_{0:D4}.unity3d", HOME_OFFICE_BG_ID) );
				if ( hasLiveRoomBg )	sceneMng.AddLoadResource( string.Format("bg_{0:D4}.unity3d", HOME_LIVEROOM_BG_ID) );
				
			}

			// バナー情報更新
			_bannerList = SingletonMonoBehaviour<MasterDataManager>.instance.masterBanner.GetNowBannerList();
			foreach (System.Collections.Generic.KeyValuePair<int, MasterBanner.Banner> list in _bannerList)
			{
				int resName = (int)list.Value.id;

				switch ((MasterBanner.eBannerType)(byte)list.Value.type)
				{
				case MasterBanner.eBannerType.Normal:
				case MasterBanner.eBannerType.FesEvent:
				case MasterBanner.eBannerType.SerialEvent:
				case MasterBanner.eBannerType.Campaign:
					int middleLayerResourceName = 0;
					if( (MasterBanner.eBannerType)(byte)list.Value.type == MasterBanner.eBannerType.SerialEvent)
					{
						int imageId = (int)list.Value.imageId;
						var info = SingletonMonoBehaviour<WorkDataManager>.instance.eventData.GetEventInfo( imageId );
						if( info == null )
						{
							continue;
						}

						// 必要なリソースは(イベントID * 100)をバナー名にする
						resName = imageId * EVENT_BANNER_NAME_INDEX_RATE;

						// ミドルレイヤーに使う画像は真ん中に背景の画像を使う
						var period = SingletonMonoBehaviour<WorkDataManager>.instance.eventData.GetEventInfo( imageId ).period;
						switch( period )
						{
							case WorkEventData.EventPeriod.Notice:
							switch( (EventDefine.eEventType)info.eventType )
							{
								case EventDefine.eEventType.Atapon:
								sceneMng.AddLoadResource( string.Format( "v/event_announce_{0}.acb", imageId ) );
								break;
								
								case EventDefine.eEventType.Medley:
								{
									var data = SingletonMonoBehaviour<MasterDataManager>.instance.masterMedleyData.Get( imageId );
									if( data != null && data.storyFlag )
									{
										sceneMng.AddLoadResource( string.Format( "v/event_announce_{0}.acb", imageId ) );
									}
								}
								break;

								case EventDefine.eEventType.Tour:
								{
									var data = SingletonMonoBehaviour<MasterDataManager>.instance.masterTourData.Get( imageId );
									if( data != null && data.storyFlag )
									{
										sceneMng.AddLoadResource( string.Format( "v/event_announce_{0}.acb", imageId ) );
									}
								}
								break;
							}

							middleLayerResourceName = resName;
							resName += (int)period;
							break;

							case WorkEventData.EventPeriod.First:
							case WorkEventData.EventPeriod.Second:
							switch( (EventDefine.eEventType)info.eventType )
							{
								case EventDefine.eEventType.Atapon:
								case EventDefine.eEventType.Medley:
								case EventDefine.eEventType.Tour:
								middleLayerResourceName = resName;
								// イベントアタポンで第二部の場合は画像が違う
								middleLayerResourceName += MISSION_BATCH_ANIME_Y;
								break;

								case EventDefine.eEventType.Caravan:
								middleLayerResourceName = resName;
								middleLayerResourceName += 50;
								break;
							}
							break;

							case WorkEventData.EventPeriod.Tally:
							middleLayerResourceName = resName;
							middleLayerResourceName += 50;
							resName += (int)period;
							break;

							case WorkEventData.EventPeriod.Result:
							resName += (int)period;
							break;

							case WorkEventData.EventPeriod.Finish:
							continue;
						}

						sceneMng.AddLoadResource(string.Format("banner_bnr_{0:D6}_top.unity3d", resName));
						if(middleLayerResourceName > 0)
						{
							sceneMng.AddLoadResource(string.Format("banner_bnr_{0:D6}_top.unity3d", middleLayerResourceName));
						}
					}
					sceneMng.AddLoadResource(string.Format("banner_bnr_{0:D6}.unity3d", resName));
					if(middleLayerResourceName > 0)
					{
						sceneMng.AddLoadResource(string.Format("banner_bnr_{0:D6}.unity3d", middleLayerResourceName));
					}
					break;
				case MasterBanner.eBannerType.StoryEvent:
					int storyBannerImageId = (int)list.Value.imageId;
					sceneMng.AddLoadResource (string.Format ("banner_bnr_story_{0:D6}.unity3d", storyBannerImageId));
					break;
				case MasterBanner.eBannerType.Live2DEvent:
					int live2DEventBannerImageId = (int)list.Value.imageId;
					sceneMng.AddLoadResource (string.Format ("banner_bnr_{0:D6}.unity3d", live2DEventBannerImageId));
					break;
				case MasterBanner.eBannerType.GachaPuri:
					sceneMng.AddLoadResource (string.Format ("banner_bnr_{0:D6}.unity3d", resName));
					break;
				case MasterBanner.eBannerType.PSSRGet:
					int gachaid = (int)list.Value.imageId;
					sceneMng.AddLoadResource (string.Format ("banner_bnr_sss_{0:D3}.unity3d", gachaid));
					break;
				case MasterBanner.eBannerType.BirthDay:
					int birthdayImageId = (int)list.Value.imageId;
					if ( SingletonMonoBehaviour<WorkDataManager>.instance.lotteryData != null && 
						SingletonMonoBehaviour<WorkDataManager>.instance.lotteryData.GetPeriod () == 
						WorkLotteryData.eCampaignPeriod.Reward ) {
						sceneMng.AddLoadResource (string.Format ("banner_bnr_{0:D6}.unity3d", birthdayImageId+1));
					} else {
						sceneMng.AddLoadResource (string.Format ("banner_bnr_{0:D6}.unity3d", birthdayImageId));
					}
					break;
				}
			}

			// 天井間近状態になっているキャラクター情報設定
			if (SingletonMonoBehaviour<TempData>.instance.limitWarnningTempData.IsWarning () == true) 
			{
				_limitWarningList = new System.Collections.Generic.List<int> ();

				foreach (var item in SingletonMonoBehaviour<TempData>.instance.limitWarnningTempData.warningItemList)
				{
					_limitWarningList.Add (item.Key);

					string resource = string.Format ("item_{0}_s.unity3d", item.Key);
					sceneMng.AddLoadResource (resource);
				}

				_limitWarningPopup.Init (_limitWarningList);

				int heightIndex = 0;
				int listNum = _limitWarningPopup.GetItemIdListNum ();
				if (listNum > 1) {
					// ２枚表示をする場合ポップアップの設定を切り替える
					heightIndex = 1;
					_popup [(int)ePopupType.LimitWarning].buttonType = Popup.eButtonType.OK;
				}
				_popup [(int)ePopupType.LimitWarning].height = LIMIT_WARNING_POPUP_HEIGHT [heightIndex];
			}


			// バナーの追加、使われる可能性があるのでロードしておく
			sceneMng.AddLoadResource ("banner_bnr_panel_01.unity3d");
			sceneMng.AddLoadResource ("banner_bnr_panel_02.unity3d");
			sceneMng.AddLoadResource ("banner_bnr_panel_03.unity3d");
			// ミュージックヘルプバナー
			sceneMng.AddLoadResource ("banner_bnr_help_01.unity3d");


			sceneMng.StartLoad();

			AudioManager audioManager = SingletonMonoBehaviour<AudioManager>.instance;
			audioManager.AddCommonDlSeCueSheet();

			//ホームボタンシーンが表示される最初で記録しておくことで、情景レベルアップでのメダチ表示後の再遷移で飛んできてしまうのを回避する
			TempData tmpdata = SingletonMonoBehaviour<TempData>.instance;
			tmpdata.loginBonusSpTempData.id = 0;

		}

		/// <summary>
		/// リソース読み込み完了時の処理
		/// </summary>
		public override void FinishLoad()
		{
			SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlas("Atlas/Home/Home", () =>
				{
					gameObject.SetActive(false);
					gameObject.SetActive(true);
					LoadAsync();
				}, null, true);
		}

		public void LoadAsync()
		{
			//ロード完了と同時にシーンをフェードイン
			SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut();

			//キャラ回転処理の初期化 こっちにはカードデータがないので回転に必要なものだけ教えておく 後はコールバック
			_homeCharaRotate.Init();
			_homeCharaRotate.SetChara( _homeCharaPlate.GetCharaStand() );
			_homeCharaRotate.SetNormalAnimeCallback( this.OnFinishRotateAnime );

			//立絵捲り処理の初期化 立ち絵や各種データはこちらで設定して初期化
			_homeCharaPlate.Initialize( !IsOpenInfoInInit() );
			_homeCharaPlate.SetResetFadeOutFunc( ResetWaitingTime );

			//バナーをインスタンス化
			GameObject instance = GameObject.Instantiate ( _prefabBanner );
			instance.transform.SetParent ( _baseBottom.transform );
			instance.transform.localScale = Vector3.one;

			Vector3 localpos = instance.transform.localPosition;
			localpos.x = -300;
			localpos.y = 173;
			instance.transform.localPosition = localpos;

			_bannerPlate = instance.GetComponent<HomeBannerNew>();
			_bannerPlate.homeCharaPlate = _homeCharaPlate;

			bool isMissionCampaign = false;

			WorkPanelMissionData missiondata = SingletonMonoBehaviour<WorkDataManager>.instance.panelMissionData;
			if ( missiondata.campaignKeys.Count > 0 )
			{
			
				int campaignId = 1;
				WorkPanelMissionData.Campaign campaign =   SingletonMonoBehaviour<WorkDataManager>.instance.panelMissionData.GetCampaign(campaignId);
				// 現在のラップの報酬を受け取り済みか
				if(campaign[(int)campaign.rapCount].state == WorkPanelMissionData.eState.DONE)
				{
					// すでに報酬を受け取っていたらバナー消去

					if(_cmpPanelMissionBanner != null)
					{
						_cmpPanelMissionBanner.gameObject.SetActive( false );
					}
				}
				else
				{
					// 報酬を受け取ってない

					// ガチャポイントバナーは非表示
					if(_cmpPanelMissionBanner != null)
					{
						_cmpPanelMissionBanner.gameObject.SetActive( false );
					}

					_bannerPlate.SetCampaignId(campaignId);
					isMissionCampaign = true;
				}
			}

			bool enableCallMusicHelpBanner = true;
			WorkUserData.UserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
			if((int)userData.level >= MUSIC_HELP_LOWER_LEVEL)
			{
				// ユーザーのレベルが指定レベル以上の場合呼び出しをしない
				enableCallMusicHelpBanner = false;
			}

			GameObject guideInstance = GameObject.Instantiate ( _prefabGuidePanel );
			_guidePanelScript = guideInstance.GetComponent <HomeGuidePanel>();
			_guidePanelScript.SetPanelObject( guideInstance );
			guideInstance.transform.SetParent ( _guideObject.transform, false );
			guideInstance.transform.localScale = Vector3.one;

			Vector3 guidepos = guideInstance.transform.localPosition;
			guidepos = Vector3.zero;
			guideInstance.transform.localPosition = guidepos;
			_guidePanelScript.SetGuideText();

			foreach( var list in _bannerList)
			{
				// パネルミッションのガチャポイントバナーが表示されたらその他のバナー登録は行わない。
				MasterBanner.eBannerType bannerType = (MasterBanner.eBannerType)(byte)list.Value.type;
				if(isMissionCampaign == true && bannerType == MasterBanner.eBannerType.PanelMission ||
					(enableCallMusicHelpBanner == true && bannerType == MasterBanner.eBannerType.MusicHelp)||
				  (bannerType != MasterBanner.eBannerType.PanelMission && bannerType != MasterBanner.eBannerType.MusicHelp))
				{

					string startdate = list.Value.startDate;
					string enddate = list.Value.endDate;

					string nowDate = TimeUtil.ToUserLocalTimeHomeBannerFormat(TimeUtil.GetServerTimeStamp());

					//　レベル上限がついてるバナーか確認
					int levellimit = 0;
					MasterEventBetaData.EventBetaData betaData = null;

					if ((MasterBanner.eBannerType)(byte)list.Value.type == MasterBanner.eBannerType.SerialEvent)
					{
						WorkEventData eventData = SingletonMonoBehaviour<WorkDataManager>.instance.eventData;
						int imageId = (int)list.Value.imageId;
						var info = eventData.GetEventInfo ( imageId );
						if (info != null) {
							if( info.betaData != null )
							{
								betaData = info.betaData;
								levellimit = (int)info.betaFlag;
							}

							WorkEventData.EventPeriod period = info.period;
							if( period != WorkEventData.EventPeriod.Finish )
							{
								startdate = info.GetPeriodTime( period );
								enddate = info.GetPeriodTime( info.GetNextPeriod( period ) );

								if( startdate == null || enddate == null )
								{
									startdate = TimeUtil.ToUserLocalTimeHomeBannerFormat ( 0 );
									enddate = TimeUtil.ToUserLocalTimeHomeBannerFormat ( 0 );
								}
							}
							else
							{
								enddate = TimeUtil.ToUserLocalTimeHomeBannerFormat ( 0 );
							}
						} else {
							enddate = TimeUtil.ToUserLocalTimeHomeBannerFormat ( 0 );
						}
					}

					//　バナー公開期間内かレベル条件に適合しているならバナーリストに追加
					if( string.Compare( nowDate, startdate) > 0 && string.Compare( enddate, nowDate ) > 0 )
					{
						if(levellimit > 0)
						{
							//公開するレベルの設定が0ならレベルの制限がかからない
							if((int)betaData.maxLevel == 0 && (int)betaData.minLevel == 0
								|| (int)betaData.minLevel <= (int)userData.level  && (int)betaData.maxLevel >= (int)userData.level )
							{
								_bannerPlate.AddBannerId( (int)list.Value.id );
							}
						}
						else
						{
							_bannerPlate.AddBannerId( (int)list.Value.id );
						}
					}
				}
			}
			
			_bannerPlate.FixBannerList();

			_bannerPlate.CallbackHelpFunc = CallbackOpenHelp;

			//なかよしと一括化受け取りボタンにアニメーション
			GameObject friendController = _friendObject;
			GameObject presentController = _presentObject;
			GameObject batchFriendAnim = GameObject.Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(FRIEND_BATCH_ANIM_FILE, true, false)) as GameObject;
			this._friendBatchAnim = batchFriendAnim.AddComponent<MelvefenPlayer>();
			this._friendBatchAnim.sortOffset = FRIEND_BATCH_ANIME_SORT_ORDER;
			this._friendBatchAnim.transform.SetParent(friendController.transform);
			this._friendBatchAnim.transform.localScale = Vector3.one;
			this._friendBatchAnim.transform.localPosition = Vector3.zero + new Vector3(22, 32, 0);

			GameObject batchAnim = GameObject.Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(PRESENT_BATCH_ANIM_FILE, true, false)) as GameObject;
			this._presentBatchAnim = batchAnim.AddComponent<MelvefenPlayer>();
			this._presentBatchAnim.sortOffset = PRESENT_BATCH_ANIME_SORT_ORDER;
			this._presentBatchAnim.transform.SetParent(presentController.transform);
			this._presentBatchAnim.transform.localScale = Vector3.one;
			this._presentBatchAnim.transform.localPosition = Vector3.zero + new Vector3(MISSION_BATCH_ANIME_X, MISSION_BATCH_ANIME_Y, 0);

			// フキダシの表示数を流動的に変更するために、Num状態にする
			StageUtil.SetFlashFukidashiBalloonType(GameDefine.eFlashTypeFukidashiBalloon.Num, this._presentBatchAnim.root);

			// 表示条件判定追加し、表示非表示を切り替える
			if(SingletonMonoBehaviour<TempData>.instance.friendTopTemp.newFriendCount > 0
				|| SingletonMonoBehaviour<TempData>.instance.friendTopTemp.approvalPendingCount > 0
				|| SingletonMonoBehaviour<TempData>.instance.friendTopTemp.commentCount > 0)
			{
				this._friendBatchAnim.gameObject.SetActive(true);
			}
			else
			{
				this._friendBatchAnim.gameObject.SetActive(false);
			}

			int presentNum = (int)SingletonMonoBehaviour<WorkDataManager>.instance.presentData.presentNumber;
			if(presentNum > 0)
			{
				this._presentBatchAnim.gameObject.SetActive(true);


				// 数値を状況にあわせて表示する
				MELVEFEN.Main.FlText flText = MELVEFEN.Main.Utility.FlUtility.FindUI<MELVEFEN.Main.FlText>(_presentBatchAnim.root, this._presentBatchAnim.root.gameObject, MISSION_NUM_TEXT_ANIME, false);
				if(presentNum > MISSION_CLEAR_NUM_MAX)
				{
					flText.SetText("99+");
				}
				else
				{
					flText.SetText(presentNum.ToString());
				}
			}
			else
			{
				this._presentBatchAnim.gameObject.SetActive(false);
			}

			SetMissionDataStatus();

			//ルートインナーをアクティブにして再描画　アニメーションをやり直させる
			base.gameObject.SetActive(false);
			base.gameObject.SetActive( true );

			// ヘッダ開く閉じるをやり直し
			SceneManager sceneManager = SingletonMonoBehaviour<SceneManager>.instance;
			sceneManager.SetHeaderActive ( false );
			sceneManager.SetHeaderActive ( true );
			sceneManager.SetFooterActive ( false );
			sceneManager.SetFooterActive ( true );
			
			PaymentImpl.GetInstance().initialize();
		}

		/// <summary>
		/// ミッションボタンオブジェクトの設定を行う
		/// </summary>
		private void SetMissionDataStatus()
		{
			LocalData localData = SingletonMonoBehaviour<LocalData>.instance;
			WorkDataManager workdata = SingletonMonoBehaviour<WorkDataManager>.instance;

			GameObject batchMissionNewAnim = GameObject.Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(FRIEND_BATCH_ANIM_FILE, true, false)) as GameObject;
			this._missionNewBatchAnim = batchMissionNewAnim.AddComponent<MelvefenPlayer>();
			this._missionNewBatchAnim.sortOffset = PRESENT_BATCH_ANIME_SORT_ORDER;
			this._missionNewBatchAnim.transform.SetParent(_missionButton.gameObject.transform);
			this._missionNewBatchAnim.transform.localScale = Vector3.one;
			this._missionNewBatchAnim.transform.localPosition = Vector3.zero + new Vector3(22, 32, 0);

			// NEW表示状態を見る
			bool isDailyNew = localData.missionLocalUserData.isNewDailyFlag ();
			bool isWeeklyNew = localData.missionLocalUserData.isNewWeeklyFlag ();
			bool isNormalNew = workdata.missionData.IsNewNormalMission ();
			bool isLimitedNew = workdata.missionData.IsNewLimitedMission ();


			SingletonMonoBehaviour<TempData>.instance.missionTempData.tab = MissionDefine.eMissionTabType.DAILY;

			if (isDailyNew || isWeeklyNew || isNormalNew || isLimitedNew) {
				this._missionNewBatchAnim.gameObject.SetActive(true);
			}
			else {
				this._missionNewBatchAnim.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// 表示を開始する
		/// </summary>
		public override void StartViewProcess()
		{
			SingletonMonoBehaviour<SceneManager>.instance.PlayHeaderSceneInAnimation();

			if(IsOpenInfoInInit() == true)
			{
				SingletonMonoBehaviour<TempData>.instance.homeTempData.isOpenInfo = false;
				OnClickInfoButton();
				_bannerPlate.SetEnable(false);
			}
			else if(SingletonMonoBehaviour<TempData>.instance.limitWarnningTempData.IsWarning() == true)
			{
				OpenLimitWarningPopup();
			}
			else
			{
				// オブジェクトのアニメーションを再生する
				ResetWaitingTime();
			}
		}

		/// <summary>
		/// マイページの終了準備処理
		/// </summary>
		public override void PrepareEndView()
		{
			_isViewChange = true;
			_bannerPlate.SetPressEnable(false);

			SingletonMonoBehaviour<AudioManager>.instance.StopVoice();			//切り替え時にボイスも止める
			_homeCharaPlate.SetEnableUpdate(false);
			_homeCharaPlate.enabled = false;
			Invoke("DelayStopVoice", 0.1f);

			SingletonMonoBehaviour<SceneManager>.instance.PlayHeaderSceneOutAnimation();

			base.PrepareEndView();
		}

		/// <summary>
		/// 画面遷移とともに再生されるボイスを止める
		/// </summary>
		private void DelayStopVoice()
		{
			// ディレイさせて止める
			SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
		}

		/// <summary>
		/// マイページ読み込み完了コールバック
		/// </summary>
        public override void FinishLoadFadeIn()
        {
			SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlas("Atlas/Home/Home");
            base.FinishLoadFadeIn();
        }

		/// <summary>
		/// プレゼント受け取り画面へ
		/// </summary>
		public void OnClickPresentButton()
		{
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView ( StageSceneDefine.eViewId.Present_Get, false );

		}

		/// <summary>	
		/// ミッション画面へ
		/// </summary>
		public void OnClickMissionButton()
		{
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView ( StageSceneDefine.eViewId.Mission, false );
		}
		
		/// <summary>
		/// ともだち画面へ
		/// </summary>
		public void OnClickFriendButton()
		{
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView ( StageSceneDefine.eViewId.Friend_Top, false );
		}

		/// <summary>
		/// お知らせ画面へ
		/// </summary>
		public void OnClickInfoButton()
		{
			if(this._isViewChange)
			{
				return;
			}

			// ネットワークに接続してるかどうか確認する
			bool isReachability = Cute.Toolbox.NetworkManager.IsReachability() ;
			if(isReachability)
			{
				// 接続してるとき
				// SwitchButton インスタンス化
				GameObject obj = GameObject.Instantiate ( _switchButtonS3 );
				_infoSwitchButton = obj.GetComponent<SwitchButton>();

				_infoSwitchButton.defaultActiveIndex = 0;
				_infoSwitchButton.SetText(0, SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_UPDATE_INFOMATION));
				_infoSwitchButton.SetText(1, SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_EVENT_INFOMATION));
				_infoSwitchButton.SetText(2, SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_BUG_INFOMATION));

				_infoSwitchButton.Init();

				var updateInfoCallback = new EventDelegate(this, "OnClickInfoSwitchButton");
				updateInfoCallback.parameters[0].value = eInfoType.Update;
				_infoSwitchButton.SetCallbackFunc(0, updateInfoCallback);

				var eventInfoCallback = new EventDelegate(this, "OnClickInfoSwitchButton");
				eventInfoCallback.parameters[0].value = eInfoType.Event;
				_infoSwitchButton.SetCallbackFunc(1, eventInfoCallback);

				var troubleInfoCallback = new EventDelegate(this, "OnClickInfoSwitchButton");
				troubleInfoCallback.parameters[0].value = eInfoType.Trouble;
				_infoSwitchButton.SetCallbackFunc(2, troubleInfoCallback);

				SingletonMonoBehaviour<SceneManager>.instance.OpenWebView(
					StageWebViewURl.GetWebViewURL(StageWebViewURl.eWebViewPage.NEWS), 
					SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Mail0001),
					INFO_HEIGHT,
					INFO_MARGIN_TOP,
					INFO_MARGIN_BOTTOM,
					INFO_MARGIN_LEFT,
					INFO_MARGIN_RIGHT,
					obj,
					INFO_SWITCH_BUTTON_X,
					INFO_SWITCH_BUTTON_Y
				);

				SingletonMonoBehaviour<SceneManager>.instance.SetCallBackAfterClosingWebView ( CallBackAfterClosingInfoPopup );
			}
			else
			{
				// 接続してないとき
				string title = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0098);
				string errorMessage = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0099);

				SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(title, errorMessage, Popup.eButtonType.CLOSE, null, null, true);
				return;
			}

			_homeCharaPlate.SetEnableUpdate( false );
			_bannerPlate.SetEnable( false );
			_enableFadeOut = false;
		}

		/// <summary>
		/// ポップアップウェブビューが閉じられた時のコールバック
		/// </summary>
		private void CallBackAfterClosingInfoPopup()
		{
			if(SingletonMonoBehaviour<TempData>.instance.limitWarnningTempData.IsWarning() == true)
			{
				OpenLimitWarningPopup();
			}
			else
			{
				_homeCharaPlate.SetEnableUpdate( true );
				_homeCharaPlate.SetActiveModeNoWait();
				ResetWaitingTime();
			}
		}

		/// <summary>
		/// ウェブビューの中につく タブ付き SwitchButton が押された時のコールバック
		/// </summary>
		public void OnClickInfoSwitchButton(eInfoType infoType)
		{
			switch ( infoType )
			{
				case eInfoType.Update:
					SingletonMonoBehaviour<SceneManager>.instance.ChangeWebViewUrl(StageWebViewURl.GetWebViewURL(StageWebViewURl.eWebViewPage.NEWS));
					break;

				case eInfoType.Event:
					SingletonMonoBehaviour<SceneManager>.instance.ChangeWebViewUrl(StageWebViewURl.GetWebViewURL(StageWebViewURl.eWebViewPage.EVENT));
					break;

				case eInfoType.Trouble:
					SingletonMonoBehaviour<SceneManager>.instance.ChangeWebViewUrl(StageWebViewURl.GetWebViewURL(StageWebViewURl.eWebViewPage.TROUBLE));
					break;
			}
		}

		/// <summary>
		/// フルボタンが押された時
		/// </summary>
		public void OnClickFullButton()
		{
			if(this._isViewChange)
			{
				return;
			}

			if(SingletonMonoBehaviour<SceneManager>.instance.IsStaminaRecovery())
			{
				return;
			}

			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Decide_1, false);
			if (_fullState == eFullSize.OFF)
			{
				_fullState = eFullSize.ON;

				_friendObject.SetActive(false);
				_presentObject.SetActive(false);
				_newsObject.SetActive(false);
				_missionObject.SetActive(false);
				_commentBase.SetActive(false);
				_arrowButtons.SetActive(false);
				_fullButton.SetActive(false);
				_bannerPlate.gameObject.SetActive(false);
				_homeCharaPlate.SetFullDisp(true);
				_homeCharaPlate.SetEnableUpdate(false);
				_rotateButton.gameObject.SetActive(false);
				_guideObject.SetActive (false);
				_presentObjectNormal.SetActive (false);
				_frindObjectNormal.SetActive(false);
				_newsObjectNormal.SetActive(false);

				if(_cmpPanelMissionBanner != null)
				{
					_cmpPanelMissionBanner.gameObject.SetActive( false );
				}

				SingletonMonoBehaviour<SceneManager>.instance.SetHeaderActive(false);
				SingletonMonoBehaviour<SceneManager>.instance.SetFooterActive ( false );
			}
		}

		/// <summary>
		/// 回転ボタンが押された時
		/// </summary>
		public void OnClickRotateButton()
		{
			if(this._isViewChange)
			{
				return;
			}

			if(SingletonMonoBehaviour<SceneManager>.instance.IsStaminaRecovery())
			{
				return;
			}

			_isRotateChara = true;
			_friendObject.SetActive(false);
			_presentObject.SetActive(false);
			_newsObject.SetActive(false);
			_missionObject.SetActive(false);
			_commentBase.SetActive(false);
			_arrowButtons.SetActive(false);
			_fullButton.SetActive(false);
			_bannerPlate.gameObject.SetActive(false);
			_homeCharaPlate.SetFullDisp(true);
			_homeCharaPlate.SetEnableUpdate(false);
			_rotateButton.gameObject.SetActive(false);
			_guideObject.SetActive (false);
			_presentObjectNormal.SetActive (false);
			_frindObjectNormal.SetActive(false);
			_newsObjectNormal.SetActive(false);

			if(_cmpPanelMissionBanner != null)
			{
				_cmpPanelMissionBanner.gameObject.SetActive( false );
			}

			SingletonMonoBehaviour<SceneManager>.instance.SetHeaderActive(false);
			SingletonMonoBehaviour<SceneManager>.instance.SetFooterActive ( false );

			//縦の絵だけ別挙動
			MasterCardImagePosition cardimagepos = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardImagePosition;
			if ( (int)cardimagepos.Get ( _homeCharaPlate.GetStandCardId() ).homeVerticalId == (int)eBackGroundType.None ) {
				_homeCharaRotate.PlayRotateAnimation( _homeCharaPlate.GetStandCardId() );
			} else {
				_homeCharaRotate.PlayFakeRotateAnimation( _homeCharaPlate );
			}
		}

		/// <summary>
		/// カード回転終了コールバック
		/// </summary>
		public void OnFinishRotateAnime()
		{
			_isRotateChara = false;
			_friendObject.SetActive(true);
			_presentObject.SetActive(true);
			_newsObject.SetActive(true);
			_missionObject.SetActive(true);
			_commentBase.SetActive(true);
			_arrowButtons.SetActive(true);
			_fullButton.SetActive(true);
			_bannerPlate.gameObject.SetActive(true);
			_homeCharaPlate.SetFullDisp(false);
			_homeCharaPlate.SetEnableUpdate(true);
			_rotateButton.gameObject.SetActive(true);
			_guideObject.SetActive (true);
			_presentObjectNormal.SetActive (true);
			_frindObjectNormal.SetActive(true);
			_newsObjectNormal.SetActive(true);

			if(_cmpPanelMissionBanner != null)
			{
				_cmpPanelMissionBanner.gameObject.SetActive( true );
			}

			SingletonMonoBehaviour<SceneManager>.instance.SetHeaderActive(true);
			SingletonMonoBehaviour<SceneManager>.instance.SetFooterActive ( true );

			ResetWaitingTime();
		}

		private void Update()
		{
			//フルスクリーンモード
			if (_fullState == eFullSize.ON)
			{
				//画面がタップされたら戻る
				if (IsTapDown())
		        {
					FullStateOff();
		        }
			}

			if( _enableFadeOut == true )
			{
				_nowTime += Time.deltaTime;
				if( _nowTime - _startWaitingTime >= HOME_PLACE_TEXT_FADEOUT_WAIT_TIME )
				{
					_homeCharaPlate.SetPlaceTextFadeOut();
					_enableFadeOut = false;
				}
			}
		}

		/// <summary>
		/// 画面をタッチしたか
		/// </summary>
		/// <returns></returns>
		private bool IsTapDown(){
			
			int finger_num = Input.touchCount;

			if ( finger_num != 0 ){

				bool ret = false;

				// マルチタッチが有効かどうか
				if(Input.multiTouchEnabled == true){
					// 接触があればチェック
					for ( int i=0; i<Input.touchCount; ++i ){
						var touch = Input.GetTouch (i);
						if (touch.phase == TouchPhase.Began) {
							ret = true;
						}
					}
				}
				else{
					var touch = Input.GetTouch (0);
					if (touch.phase == TouchPhase.Began) {
						ret = true;
					}
				}
				return ret;
			}
			return false;
		}

		private void FullStateOff()
		{
			_fullState = eFullSize.OFF;
			_friendObject.SetActive(true);
			_presentObject.SetActive(true);
			_newsObject.SetActive(true);
			_missionObject.SetActive(true);
			_commentBase.SetActive(true);
			_arrowButtons.SetActive(true);
			_fullButton.SetActive(true);
			_bannerPlate.gameObject.SetActive(true);
			_homeCharaPlate.SetFullDisp(false);
			_homeCharaPlate.SetEnableUpdate(true);
			_rotateButton.gameObject.SetActive(true);
			_guideObject.SetActive (true);
			_presentObjectNormal.SetActive (true);
			_frindObjectNormal.SetActive(true);
			_newsObjectNormal.SetActive(true);
			ResetWaitingTime();

			if(_cmpPanelMissionBanner != null)
			{
				_cmpPanelMissionBanner.gameObject.SetActive( true );
			}

			SingletonMonoBehaviour<SceneManager>.instance.SetHeaderActive(true);
			SingletonMonoBehaviour<SceneManager>.instance.SetFooterActive ( true );
			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1, false);

		}

		/// <summary>
		/// 端末の物理キーの決定キー押下処理
		/// </summary>
		public override void OnPushOsBackKey()
		{
			//処理フラグが有効な時のみ戻る処理を実行
			if ( _backKeyFlag )
			{
				base.OnPushOsBackKey();

				if(_fullState == eFullSize.ON)
				{
					FullStateOff();
				}
				else if(_isRotateChara)
				{
					_homeCharaRotate.SetNormal();
					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1, false);
				}
				else if(_homeCharaPlate.isOnDrag)
				{
					//スクロール中はバック防止
				}
				else if(_popupState == ePopupState.MusicHelp)
				{
					if(_popup[(int)ePopupType.MusicHelp].IsCanClose())
					{
						_popup[(int)ePopupType.MusicHelp].Close ();
						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Decide_1, false);
						_popupState = ePopupState.None;
						ResetWaitingTime();
					}
				}
				else if(_popupState == ePopupState.LimitWarning)
				{
					if(_popup[(int)ePopupType.LimitWarning].IsCanClose())
					{
						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1, false);

						OnClickLimitPopupCloseButton ();
					}
				}
				else
				{
					string title = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_GAME_END_TITLE);
					string subTitle = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_GAME_END_EXPLAIN);
					SingletonMonoBehaviour<SceneManager>.instance.OpenSimplePopup(title, subTitle, Popup.eButtonType.YES_NO, OnFinishConfirmDecideButton,OnFinishConfirmCancelButton,true, false);
				}
			}
		}

		/// <summary>
		/// ヘルプ告知処理 Bannerの画像下部の押下処理コールバック
		/// </summary>
		public void CallbackOpenHelp()
		{
			SingletonMonoBehaviour<SceneManager>.instance.OpenWebView(
				StageWebViewURl.GetWebViewURL(StageWebViewURl.eWebViewPage.MUSIC_HELP),
				SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0149),
				INFO_HEIGHT,
				INFO_MARGIN_TOP,
				INFO_MARGIN_BOTTOM,
				INFO_MARGIN_LEFT,
				INFO_MARGIN_RIGHT,
				null,
				0f,
				0f
			);
			SingletonMonoBehaviour<SceneManager>.instance.SetCallBackAfterClosingWebView ( CallBackAfterClosingInfoPopup );


			_homeCharaPlate.SetEnableUpdate( false );
			_bannerPlate.SetEnable( false );
		}

		private void MusicHelpPopupClose()
		{
			if(_popupState == ePopupState.MusicHelp)
			{
				_popup[(int)ePopupType.MusicHelp].Close ();
			}
		}

		private void OnClickLimitPopupCloseButton()
		{
			_limitWarningPopup.isOpen = false;
			_popup[(int)ePopupType.LimitWarning].Close ();
			_homeCharaPlate.SetEnableUpdate(true);
			_homeCharaPlate.SetActiveModeNoWait();

			SingletonMonoBehaviour<TempData>.instance.limitWarnningTempData.Clear();
			ResetWaitingTime();
		}

		private void OnClickLimitPopupUseButton()
		{
			_limitWarningPopup.isOpen = false;
			_popup[(int)ePopupType.LimitWarning].Close ();

			SingletonMonoBehaviour<TempData>.instance.gachaSelectTemp.gachaType = (int)WorkGachaData.eGachaType.PICKUP;
			SingletonMonoBehaviour<TempData>.instance.limitWarnningTempData.Clear();
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView (StageSceneDefine.eViewId.Gacha_Select, false);
		}

		private void OnPopupClose()
		{
			if(_popupState == ePopupState.MusicHelp)
			{
				_popupState = ePopupState.None;

			}
			else if(_popupState == ePopupState.LimitWarning)
			{
				_popupState = ePopupState.None;
			}
		}

		/// <summary>
		/// ゲーム終了確認ポップアップの「はい」押下後のコールバック処理
		/// </summary>
		public void OnFinishConfirmDecideButton()
		{
			#if UNITY_EDITOR
			UnityEditor.EditorApplication.isPlaying = false;
			#else
			Application.Quit ();
			#endif
		}

		/// <summary>
		/// ゲーム終了確認ポップアップの「いいえ」押下後のコールバック処理
		/// </summary>
		public void OnFinishConfirmCancelButton()
		{

		}

		/// <summary>
		/// 起動時にお知らせを表示するのか確認
		/// </summary>
		/// <returns></returns>
		private bool IsOpenInfoInInit()
		{
			// フラグが設定されてるとき
			if(SingletonMonoBehaviour<TempData>.instance.homeTempData.isOpenInfo == true)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// ミッションの報酬ポップアップを閉じた後のコールバック
		/// </summary>
		public void OnCloseMissionPopup()
		{
			if ( SingletonMonoBehaviour<SceneManager>.instance.CheckRankSSSInfoOpen ( OnFinishCloseRankSSSPopup ) )
			{	
				// SSSランク演出を表示している時はここでは何もしない
			}
			else
			{
				OnFinishCloseRankSSSPopup();
			}	
		}

		/// <summary>
		/// SSSランク演出ポップアップを閉じた後のコールバック
		/// </summary>
		public void OnFinishCloseRankSSSPopup()
		{
			// オブジェクトのアニメーションを再生する
			_startWaitingTime = Time.time;
			_nowTime = Time.time;
			_homeCharaPlate.SetPlaceTextFadeIn();
			_enableFadeOut = true;
		}

		/// <summary>
		/// 演出が再生終わるまで止める
		/// </summary>
		public void ResetWaitingTime()
		{
			CheckMissionReward(OnCloseMissionPopup);
		}

		/// <summary>
		/// ミッションクリア報酬リワードを設定する
		/// </summary>
		/// <param name="pushCloseButtonCallback">Push close button callback.</param>
		private void CheckMissionReward ( System.Action pushCloseButtonCallback = null )
		{

			if(SingletonMonoBehaviour<TempData>.instance.missionTempData.isMissionClear == true)
			{
				SingletonMonoBehaviour<MissionReward>.instance.SetRewardPopupData();
				SingletonMonoBehaviour<MissionReward>.instance.SetOnCloseButtonCallback(pushCloseButtonCallback);

				// マイページでポップアップを処理したから、ミッション画面で動かさないように参照消去しておく、
				SingletonMonoBehaviour<TempData>.instance.missionTempData.isMissionClear = false;
				
			}
			else
			{
				if(pushCloseButtonCallback != null)
				{
					pushCloseButtonCallback();
				}
			}

		}

		/// <summary>
		/// 天井間近状態キャラ表示用ポップアップ呼び出し
		/// </summary>
		private void OpenLimitWarningPopup()
		{
			_limitWarningPopup.SetPopupHeight();

			_popup[(int)ePopupType.LimitWarning].SetCallbackFuncForTimingAction (Popup.eCallbackTiming.AFTER_OPEN, () => 
				{
					_limitWarningPopup.InitScrollView();
				});

			_popup[(int)ePopupType.LimitWarning].Open();
			_popupState = ePopupState.LimitWarning;
			_homeCharaPlate.SetEnableUpdate( false );
			_bannerPlate.SetEnable( false );
			_enableFadeOut = false;
		}
	}
}
