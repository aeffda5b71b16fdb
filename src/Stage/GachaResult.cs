using System;
using System.Collections.Generic;
using UnityEngine;
using Cute;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	using static Cute.Toolbox;
	public class GachaResult : ViewBaseWithInOut
	{
		public enum ePopupBaseType
		{
			None = -1,

			TitleS = 0,

			Max
		};

		public enum ePopupType
		{
			Confirm = 0,

			Max
		};

		[SerializeField]	private UIButton				_buttonOK				= null;

		[SerializeField]	private GachaResultCardIconManager _cardManager		= null;
		[SerializeField]	private GameObject				_popupIdolDetailOrigin	= null;
		[SerializeField] private GameObject _popupTitleLOrigin = null;
		[SerializeField]	private GameObject				_popupItemOrigin		= null;
		[SerializeField] private GameObject _popupNoTitleSOrigin = null;
		[SerializeField]	private GameObject				_buttonSelect2		= null;
		[SerializeField]	private GameObject				_buttonSelect1		= null;

		[SerializeField]	private UIAtlas					_gachaCommonAtlas		= null;
		[SerializeField]	private UIAtlas					_commonAtlas			= null;
		[SerializeField]	private MemberCardDownloadManager	_memberCardDownLoadManager = null;
		[SerializeField]	private UIAtlas					_detailAtlas			= null;
		[SerializeField]	private GameObject				_invalidPanel			= null;
		[SerializeField] private GameObject _rootObject = null;

		[SerializeField]	private GameObject		_cautionMessageObject	= null;
		[SerializeField]	private UISprite		_cautionMessageIcon		= null;
		[SerializeField]	private UILabel			_cautionMessageText		= null;
		[SerializeField]	private UIButton[]		_panelButtons			= null;

		private MemberPopupIdolDetail			_popupIdolDetail = null;
		private GachaPopupItem					_popupItemDetail = null;
		private Popup					_popup		= null;
		private Popup					_popupItem	= null;

		private struct PopupData
		{
			public PopupData( ePopupBaseType baseType, Popup.eButtonType buttonType, int height )
			{
				_baseType = baseType;
				_buttonType = buttonType;
				_height = height;
			}

			public ePopupBaseType	_baseType;
			public Popup.eButtonType	_buttonType;
			public int				_height;
		};

		private readonly PopupData[] _popupData =
		{
			new PopupData( ePopupBaseType.TitleS,		Popup.eButtonType.GACHA_CANCEL, 420 ),
		};

		[SerializeField]
		private GameObject[]			_prefabPopup = new GameObject[1];
		private Popup[]					_popupList	= new Popup[(int)ePopupType.Max];
		[SerializeField]	private GameObject				_prefabConfirmPopup = null;
		private GachaSelectConfirmPopup _popupConfirm = null;

		private int _targetGachaId = 0;
		private int _targetDrawNum = 0;

		private bool _isEnd = false;
		private bool _isStart = false;
		private bool _isActive = false;

		public MemberPopupIdolDetail popupIdolDetail
		{
			get{ return _popupIdolDetail; }
		}

		public GachaPopupItem popuplItemDetail
		{
			get{ return _popupItemDetail; }
		}

		public Popup popup
		{
			get{ return _popup; }
		}

		public Popup popupItem
		{
			get{ return _popupItem; }
		}

		public GameObject invalidPanel
		{
			get { return _invalidPanel; }
		}

		public bool isEnd
		{
			get { return _isEnd; }
		}

		private List<string> _atlasList  = new List<string>()
		{
			"Atlas/Detail/Detail",
			"Atlas/Gacha/GachaCommon",
			"Atlas/CardIconCommon/CardIconCommon",
			"Atlas/Member/Member",
		};

		private const int POPUP_BASE_TYPE_NUM = 1;
		private const int POPUP_NUM = 1;
		private const int POPUP_SORT_ORDER = 11100;
		private const int POPUP_DEPTH = 1120;
		private const int POPUP_L_HEIGHT = 603;
		private const int POPUP_S_HEIGHT = 366;
		private const int WARNING_ICON_POS_X_FOR_PRESENT = -248;
		private const int WARNING_ICON_POS_X_FOR_OVER = -276;
		private const int WARNING_ICON_POS_Y = -258;

		// Use this for initialization
		void Awake()
		{
			// Panel buttons stay disabled until InMoveEnd runs after the in-animation, so no taps
			// are taken during loading.
			for (int cnt = 0; cnt < _panelButtons.Length; cnt++)
			{
				_panelButtons[cnt].isEnabled = false;
			}

			//タイトルテキストの設定.
			if( SingletonMonoBehaviour<SceneManager>.IsInstanceEmpty() == false )
			{
				SceneManager sceneManager = SingletonMonoBehaviour<SceneManager>.instance;

				//「ガシャ」.
				sceneManager.SetTitleBarTitle(
					SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Gacha0021 )
				);

				//恒常ガシャを導入直後に引いた場合.
				if( gachaTemp.gachaGetDataCardList.Count == 0 )
				{
					sceneManager.SetTitleBarExplain(
						SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Gacha0056 )
					);
				}
				//通常の場合.
				else
				{
					sceneManager.SetTitleBarExplain(
						SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Gacha0022 )
					);
				}
			}

			//アイドル詳細ポップアップ/アイテム詳細ポップアップ対応
			_popupIdolDetail = GameObject.Instantiate( _popupIdolDetailOrigin ).GetComponent<MemberPopupIdolDetail>();
			GameObject popup = NGUITools.AddChild( gameObject, _popupTitleLOrigin );
			_popup = popup.GetComponent<Popup>();
			_popup.height = POPUP_L_HEIGHT;

			_popupItemDetail = GameObject.Instantiate( _popupItemOrigin ).GetComponent<GachaPopupItem>();
			GameObject popupItem = NGUITools.AddChild( gameObject, _popupNoTitleSOrigin );
			_popupItem = popupItem.GetComponent<Popup>();
			_popupItem.height = POPUP_S_HEIGHT;

			//ポップアップType.
			for( int cnt = 0; cnt < POPUP_NUM; cnt++)
			{
				GameObject go = null;
				// The base type is the index into _prefabPopup, so every _popupData entry needs a
				// matching prefab slot. TitleS = 0 selects slot 0.
				go = GameObject.Instantiate( _prefabPopup[(int)_popupData[cnt]._baseType] );

				_popupList[cnt] = go.GetComponent<Popup>();
				_popupList[cnt].transform.SetParent( gameObject.transform );
				_popupList[cnt].transform.localScale = Vector3.one;
				_popupList[cnt].height =  _popupData[cnt]._height;
				_popupList[cnt].buttonType = _popupData[cnt]._buttonType;
				_popupList[cnt].SetSortOrder( POPUP_SORT_ORDER );
				_popupList[cnt].SetDepth( POPUP_DEPTH );
				// Naming each popup after its ePopupType keeps the hierarchy entry in step with
				// its _popupList index.
				_popupList[cnt].name = ((ePopupType)cnt).ToString();
			}

			GameObject popupConfirm = GameObject.Instantiate( _prefabConfirmPopup );
			// The confirm content goes under _popupList[0], so ePopupType.Confirm must stay at
			// index 0.
			_popupList[0].AddChild( popupConfirm );
			_popupConfirm = popupConfirm.GetComponent<GachaSelectConfirmPopup>();
			_buttonSelect2.SetActive(false);
			_buttonSelect1.SetActive(true);
			TempData.GachaSelectTempData selectTempData = SingletonMonoBehaviour<TempData>.instance.gachaSelectTemp;
			int gachaId = selectTempData.targetGachaId;
			MasterGachaData masterData = SingletonMonoBehaviour<MasterDataManager>.instance.masterGachaData;
			MasterGachaData.GachaData checkGacha = null;

			if( IsTutorialRun() )
			{
				_buttonSelect2.SetActive(false);
				_buttonSelect1.SetActive(true);
			}
			//プレゼントからのガチャではない場合.
			else if( masterData.Get(gachaId) != null )
			{
				checkGacha = SingletonMonoBehaviour<MasterDataManager>.instance.masterGachaData.Get(gachaId);
				if(checkGacha.type == MasterGachaData.GachaType.platinum)
				{
					// Only the None and Normal premium kinds offer a repeat draw. The First,
					// SpFree and Sp kinds, and any unknown value, show only the single button.
					GachaSelectDefine.eGachaPlatinumType platType = (GachaSelectDefine.eGachaPlatinumType)(byte)checkGacha.typeDetail;
					switch( platType )
					{
					case GachaSelectDefine.eGachaPlatinumType.None:
					case GachaSelectDefine.eGachaPlatinumType.Normal:
						_buttonSelect2.SetActive(true);
						_buttonSelect1.SetActive(false);
						_popupConfirm.SetGachaData( gachaId, selectTempData.targetDrawNum, false, 0 );
						_targetGachaId = gachaId;
						_targetDrawNum = selectTempData.targetDrawNum;

						break;
					case GachaSelectDefine.eGachaPlatinumType.First:
					case GachaSelectDefine.eGachaPlatinumType.SpFree:
					case GachaSelectDefine.eGachaPlatinumType.Sp:
						_buttonSelect2.SetActive(false);
						_buttonSelect1.SetActive(true);

						break;
					default:
						_buttonSelect2.SetActive(false);
						_buttonSelect1.SetActive(true);

						break;
					}
				}

				//アイテム
				else if(checkGacha.type == MasterGachaData.GachaType.item)
				{
					WorkItemData workData = SingletonMonoBehaviour<WorkDataManager>.instance.itemData;
					int useNum = 0;
					if(workData.dictionary.ContainsKey(gachaId))
					{
						WorkItemData.ItemData iData = workData.dictionary[gachaId];
						// A multi-draw repeats with as many items as are held, capped at 10. A
						// single draw repeats only if at least one item remains. An item not held
						// at all leaves useNum at 0.
						if(selectTempData.targetDrawNum > 1)
						{
							useNum = iData.num;
							if(useNum >= 10)
							{
								useNum = 10;
							}
						}
						else
						{
							if(iData.num > 0)
							{
								useNum = 1;
							}
						}
					}
					if(useNum > 0)
					{
						_buttonSelect2.SetActive(true);
						_buttonSelect1.SetActive(false);
					}
					else
					{
						_buttonSelect2.SetActive(false);
						_buttonSelect1.SetActive(true);
					}

					_popupConfirm.SetGachaData( gachaId, useNum, false, 0 );
					_targetGachaId = gachaId;
					_targetDrawNum = useNum;
					//10連以外は、決定押すとガシャ実行確認ポップアップを表示する.
					if( checkGacha.multiDrawNum == 10 )
					{
						_buttonSelect2.SetActive(false);
						_buttonSelect1.SetActive(true);
					}

				}

				//スカウトチケット
				else if(checkGacha.type == MasterGachaData.GachaType.scout)
				{
					WorkUserData.UserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
					WorkCardData workCard = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;
					// Free member slots left: card capacity minus cards already held. If the
					// roster is over capacity this is negative, so the clamps below leave
					// targetUseNum at or below zero and the draw-again button stays hidden.
					int maxNum = userData.cardMaxNum - workCard.GetMemberCount();
					// Number of single draws the player's friend points can pay for, using integer
					// division. For example, 250 points at a single cost of 100 gives 2. A
					// singleCost of zero would throw here.
					int useNum = userData.friendPoint/checkGacha.singleCost;
					int targetUseNum = 0;
					// A free local draw never offers a paid repeat, so targetUseNum stays 0 and
					// only the single button is shown.
					if( selectTempData.isFreeLocalGacha == false )
					{
						// The repeat count is the smallest of the last draw count, the free slots
						// and the affordable draws, capped at 10. For example, last 10, slots 4,
						// affordable 7 gives 4.
						targetUseNum = selectTempData.targetDrawNum;
						if(maxNum < targetUseNum)
						{
							targetUseNum = maxNum;
						}
						if(useNum < targetUseNum)
						{
							targetUseNum = useNum;
						}
						if(targetUseNum > 10)
						{
							targetUseNum = 10;
						}
					}

					if(targetUseNum > 0)
					{
						_buttonSelect2.SetActive(true);
						_buttonSelect1.SetActive(false);
					}
					else
					{
						_buttonSelect2.SetActive(false);
						_buttonSelect1.SetActive(true);
					}

					_popupConfirm.SetGachaData( gachaId, targetUseNum, false, 0 );
					_targetGachaId = gachaId;
					_targetDrawNum = targetUseNum;
				}
			}

			//注意喚起メッセージ表示
			//------------------
			//< 共通 >
			//0：表示なし
			//------------------
			//< 新ガシャからプレゼントへ >
			//1：所属上限をこえたためプレゼントへおくられた警告
			//2：アイテム所持数上限をこえたため受け取れなかった
			//------------------
			if(selectTempData.messageId == 0)
			{
				_cautionMessageObject.SetActive(false);
			}
			else if(selectTempData.messageId == 1)
			{
				_cautionMessageObject.SetActive(true);
				_cautionMessageText.text = "所属上限を超えたアイドルはプレゼントに送られました";
				Vector3 pos = _cautionMessageIcon.transform.localPosition;
				pos.x = WARNING_ICON_POS_X_FOR_PRESENT;
				pos.y = WARNING_ICON_POS_Y;
				_cautionMessageIcon.transform.localPosition = pos;
			}
			else if(selectTempData.messageId == 2)
			{
				_cautionMessageObject.SetActive(true);
				_cautionMessageText.text = "アイテム所持数が上限に達しているため受け取れませんでした";
				Vector3 pos = _cautionMessageIcon.transform.localPosition;
				pos.x = WARNING_ICON_POS_X_FOR_OVER;
				pos.y = WARNING_ICON_POS_Y;
				_cautionMessageIcon.transform.localPosition = pos;
			}

			_invalidPanel.SetActive(false);
		}

		// Use this for initialization
		void Start()
		{
			Init();

			//アイドルカードロード.
			List<int> targetIds = new List<int>();
			{
				// The dictionary skips duplicate card numbers, so each asset bundle is queued once
				// even when the same card is won several times. For example, card 123 maps to
				// card_000123_m.unity3d.
				Dictionary<int,bool> loadFlagDic = new Dictionary<int, bool>( gachaTemp.gachaGetDataCardList.Count );
				for (int cnt = 0; cnt < gachaTemp.gachaGetDataCardList.Count; cnt++)
				{
					GachaGetCardData getCardData = gachaTemp.gachaGetDataCardList[cnt];

					//既に読み込み済みであれば処理省略.
					int cardNo = getCardData.cardNo;
					if( loadFlagDic.ContainsKey( cardNo ) )
					{
						continue;
					}

					//フラグを立てて二重処理を省略.
					loadFlagDic.Add( cardNo, true );


					//本番用.

					//unityファイル名.
					string fileName = string.Format( "card_{0:000000}_m.unity3d", cardNo );

					//読み込み登録.
					targetIds.Add( cardNo );
					SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource( fileName );
				}
			}


			//アイテムカードロード.
			{
				// Item bundles are deduplicated the same way. Their file names use a five-digit
				// number, so item 42 maps to item_00042_s.unity3d.
				Dictionary<int,bool> loadFlagDic = new Dictionary<int, bool>( gachaTemp.gachaGetDataItemList.Count );
				for (int cnt = 0; cnt < gachaTemp.gachaGetDataItemList.Count; cnt++)
				{
					GachaGetItemData getItemData = gachaTemp.gachaGetDataItemList[cnt];

					//既に読み込み済みであれば処理省略.
					int itemNo = getItemData.itemNo;
					if( loadFlagDic.ContainsKey( itemNo ) )
					{
						continue;
					}

					//フラグを立てて二重処理を省略.
					loadFlagDic.Add( itemNo, true );

					//本番用.

					//unityファイル名.
					string fileName = string.Format( "item_{0:00000}_s.unity3d", itemNo );

					//読み込み登録.
					SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource( fileName );
				}
			}


			//Prefab.
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource( "anime_fl_gch_gacharesultitem_00.unity3d" );

			//アイコンEffect.
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource( "anime_fl_gch_gacharesulticon_00.unity3d" );

			//Atlas.
			if (_commonAtlas.spriteMaterial == null){
				SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource( "atlas_commonnew.unity3d" );
			}
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource( "atlas_gacha_common.unity3d" );
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource( "atlas_detail.unity3d" );

			//BGM&SE&Jingle.
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadSound( "s/se_gacha.acb" );

			// The detail popups are parented here, in Start, and switched to a single close button
			// before loading starts.
			_popup.AddChild( _popupIdolDetail.gameObject );
			_popup.buttonType = Popup.eButtonType.CLOSE;

			_popupItem.AddChild( _popupItemDetail.gameObject );
			_popupItem.buttonType = Popup.eButtonType.CLOSE;

			//ロード開始.
			SingletonMonoBehaviour<SceneManager>.instance.StartLoad();
		}

		public override void FinishLoad()
		{
			if(SingletonMonoBehaviour<AudioManager>.instance != null)
			{
				SingletonMonoBehaviour<AudioManager>.instance.AddSeGachaCueSheet();
			}
			//UIAtlasの読み込みを実行.
			SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlasList( _atlasList, delegate(){
				//強制更新.
				gameObject.SetActive( false );
				gameObject.SetActive( true );

				//表示.
				_cardManager.Setup();

				//強制更新.
				_rootObject.SetActive( false );
				// The root and the UI root are toggled after _cardManager.Setup so the new card
				// icons are redrawn too.
				_rootObject.SetActive( true );
				SingletonMonoBehaviour<SceneManager>.instance.SetActiveUiRoot( false );
				SingletonMonoBehaviour<SceneManager>.instance.SetActiveUiRoot( true );


				SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut();
			});
		}

		public override void StartViewProcess()
		{
			base.StartViewProcess();

			//タイトルを画面外からスライドIN.
			SingletonMonoBehaviour<SceneManager>.instance.PlayHeaderTitleInAnimation();

			_isStart = true;

		}

		public override void OnEndInAnimation()
		{
			base.OnEndInAnimation();

			//シールの配置.
			_cardManager.SetGridIcon();

			InMoveEnd();
		}

		public override void PrepareEndView()
		{
			SceneManager sceneManager = SingletonMonoBehaviour<SceneManager>.instance;
			StageSceneDefine.eViewId nextViewId = sceneManager.GetNextViewId();
			//ガシャに積んでいるガチャ排出アイテムデータ削除

			if(nextViewId != StageSceneDefine.eViewId.Gacha_Anim &&
			   nextViewId != StageSceneDefine.eViewId.Gacha_Select &&
			   nextViewId != StageSceneDefine.eViewId.Gacha_Select_Error)
			{
				//● TempData情報削除
				TempData.GachaSelectTempData tempData = SingletonMonoBehaviour<TempData>.instance.gachaSelectTemp;
				tempData.ClearSelectData();
			}

			//タイトルを画面外へスライドOUT.
			sceneManager.PlayHeaderTitleOutAnimation();

			//ガチャリザルトで積まれているレアリティアップエフェクト生成を削除
			_cardManager.Release();

			//ガチャSEを削除.
			if(SingletonMonoBehaviour<AudioManager>.instance != null)
			{
				SingletonMonoBehaviour<AudioManager>.instance.RemoveSeGachaCueSheet();
			}

			// The base end step runs last, after all cleanup here.
			base.PrepareEndView();
		}

		/// <summary>
		/// ガチャ.チュートリアル実行か否かを返す.
		/// </summary>
		/// <returns>The run.</returns>
		private bool IsTutorialRun()
		{
			if( SingletonMonoBehaviour<LocalData>.instance.tutorialData.step == TutorialDefine.eTutorialStep.Finish ) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// ガチャ.次のチュートリアルを実行.
		/// </summary>
		private void SetNextTutorial()
		{
			if( IsTutorialRun() ) {
				//次のチュートリアルを実行.
				SingletonMonoBehaviour<LocalData>.instance.tutorialData.step = TutorialDefine.eTutorialStep.StoryTrainingLive;
				SingletonMonoBehaviour<LocalData>.instance.tutorialData.Save();

				TutorialTask task = new TutorialTask();
				task.SetParameter( TutorialDefine.eTutorialServerStep.Gacha );

				// The invalid panel blocks input while the tutorial request is in flight. The
				// error callbacks do not hide it.
				_invalidPanel.SetActive( true );

				base.StartCoroutine(
					NetworkManager.Connect(
						task,
						CallbackTutorialRunSuccess,
						CallbackTutorialRunError,
						CallbackTutorialRunResultError
					)
				);
			}
			else {
				//ガチャへ移動.
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Gacha_Select, false );
				_isEnd = true;
			}
		}

		private void CallbackTutorialRunSuccess( Cute.NetworkTask.ResultCode resultCode ){
			//トップに移動.
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Tutorial, false );
			// Setting _isEnd makes later OK and one-more taps return early.
			_isEnd = true;
		}

		private void CallbackTutorialRunError( Cute.NetworkTask.ResultCode resultCode )
		{

		}

		private void CallbackTutorialRunResultError( int errorCode )
		{

		}

		/// <summary>
		/// ボタンタイプ別のコールバックを登録する.
		/// </summary>
		/// <param name="buttonType">設定したいボタンタイプ.</param>
		private void SetConfirmPopupButtonHeight( Popup.eButtonType buttonType, int height )
		{
			switch( buttonType )
			{
			case Popup.eButtonType.GACHA_CANCEL:
				{
					//キャンセルボタンのコールバックを登録する.
					EventDelegate cancelDelegate = new EventDelegate( this, "OnPopupConfirmCancel" );
					_popupList[(int)ePopupType.Confirm].SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, cancelDelegate );
					//実行ボタンのコールバックを登録する.
					EventDelegate okDelegate = new EventDelegate( this, "OnPopupConfirmExe" );
					_popupList[(int)ePopupType.Confirm].SetCallbackFuncForButton( Popup.eButtonIndex.SECOND, okDelegate );
				}
			break;
			case Popup.eButtonType.PURCHASE_CANCEL:
				{
					//キャンセルボタンのコールバックを登録する.
					EventDelegate cancelDelegate = new EventDelegate( this, "OnPopupConfirmCancel" );
					_popupList[(int)ePopupType.Confirm].SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, cancelDelegate );
					//プレミアムボタンのコールバックを登録する.
					EventDelegate okDelegate = new EventDelegate( this, "OnPopupConfirmPurchase" );
					_popupList[(int)ePopupType.Confirm].SetCallbackFuncForButton( Popup.eButtonIndex.SECOND, okDelegate );
				}
			break;
			case Popup.eButtonType.LESSON_EXTEND_CANCEL:
				{
					//拡張レッスンボタンのコールバックを登録する.
					EventDelegate cancelDelegate = new EventDelegate( this, "OnPopupConfirmCancel" );
					_popupList[(int)ePopupType.Confirm].SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, cancelDelegate );
					EventDelegate expandDelegate = new EventDelegate( this, "OnPopupConfirmExpand" );
					_popupList[(int)ePopupType.Confirm].SetCallbackFuncForButton( Popup.eButtonIndex.SECOND, expandDelegate );
					EventDelegate trainingDelegate = new EventDelegate( this, "OnPopupConfirmTraining" );
					_popupList[(int)ePopupType.Confirm].SetCallbackFuncForButton( Popup.eButtonIndex.THIRD, trainingDelegate );
				}
				break;
			}

			_popupList[(int)ePopupType.Confirm].buttonType = buttonType;
			_popupList[(int)ePopupType.Confirm].height = height;
		}

		/// <summary>
		/// ミッションリワードの取得をおこなう.
		/// </summary>
		private void CheckMissionReward()
		{
			// The clear flag is reset after the reward popup is queued, so one clear shows only
			// one reward.
			if( SingletonMonoBehaviour<TempData>.instance.missionTempData.isMissionClear )
			{
				SingletonMonoBehaviour<MissionReward>.instance.SetRewardPopupData();
				SingletonMonoBehaviour<TempData>.instance.missionTempData.isMissionClear = false;
			}
		}

		private void OnPopupConfirmExe()
		{
			StartConnectExe();
		}

		private void OnPopupConfirmPurchase()
		{
			_popupList[(int)ePopupType.Confirm].Close();
			//購入ポップアップ.
			SingletonMonoBehaviour<SceneManager>.instance.StartBuyJewel();
		}

		private void OnPopupConfirmExpand()
		{
			_popupList[(int)ePopupType.Confirm].Close();
			//ショップ.
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Shop_Top, false );
		}

		private void OnPopupConfirmTraining()
		{
			_popupList[(int)ePopupType.Confirm].Close();
			//メンバー.
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Member_Top, false );
		}

		private void OnPopupConfirmCancel()
		{
			_popupList[(int)ePopupType.Confirm].Close();
		}

		/// <summary>
		/// ボタン：「もう一度」.
		/// </summary>
		public void OnClickOneMoreButton()
		{
			// Every navigation handler checks or sets _isEnd so that a second tap cannot start a
			// second transition.
			if (_isEnd)
			{
				return;
			}

			//ポップアップボタンの数を指定する.
			_popupConfirm.SetGachaData( _targetGachaId, _targetDrawNum, false, 0 );
			SetConfirmPopupButtonHeight( _popupConfirm.GetButtonType(), _popupConfirm.GetHeight() );
			//消耗確認ポップアップを表示する.
			_popupList[ (int)ePopupType.Confirm ].Open();
		}

		/// <summary>
		/// ボタン：「OK」.
		/// </summary>
		public void OnClickOkButton()
		{
			if (_isEnd)
			{
				return;
			}

			if( IsTutorialRun() ) {
				//チュートリアル.次のチュートリアルを実行.
				SetNextTutorial();
			}
			else {
				//ガチャトップへ移動.
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Gacha_Select, false );
				_isEnd = true;
			}
		}

		/// <summary>
		/// ボタン：「戻る」.
		/// </summary>
		public override void OnClickBackButton()
		{
			// In the tutorial the back button does nothing beyond the base handler.
			base.OnClickBackButton();

			//戻る.
			if( IsTutorialRun() == false ) {
				//閉じるポップアップがあれば最初にそちらを閉じる.
				if( IsActivePopupWithClose() )
				{
					return;
				}

				//ガシャTOP.
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Gacha_Select, false );
				_isEnd = true;
			}
		}

		public override void OnPushOsBackKey()
        {
            // The OS back key is ignored until the in-animation has finished (_isActive) and the
            // view has started (_isStart).
            if (!_isActive)
            {
                return;
            }

			if( _isStart == false )
			{
				return;
			}

            SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Cancel, false);

			//閉じるポップアップがあれば最初にそちらを閉じる.
			if( IsActivePopupWithClose() )
			{
				return;
			}

			//戻る.
			if( IsTutorialRun() == false )
			{
				// _isEnd is set before the pending-transition check, so a back press during a
				// transition still blocks the other buttons.
				_isEnd = true;

				//画面遷移中の場合には、後続の処理は実行しない.
				if( SingletonMonoBehaviour<SceneManager>.instance.GetNextViewId() == StageSceneDefine.eViewId.Gacha_Select ){
					return;
				}

				//ガシャページへ.
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Gacha_Select, false );

                _isActive = false;
            }
        }

		/// <summary>
		/// 入り終わりに実行する処理.
		/// </summary>
		private void InMoveEnd()
		{
			// The card reveal coroutine runs on the card manager, so it stops with that object and
			// not with this view.
			_cardManager.StartCoroutine( _cardManager.RunStart() );

			for (int cnt = 0; cnt < _panelButtons.Length; cnt++)
			{
				_panelButtons[cnt].isEnabled = true;
			}
			_isEnd = false;

			_isActive = true;

			// Any mission reward is checked only after the view is fully shown and interactive.
			CheckMissionReward();
		}

        private TempData.GachaTempData gachaTemp
        {
        	get{ return SingletonMonoBehaviour<TempData>.instance.gachaTemp; }
        }

		// 圧縮ファイルをメモリに展開した「後」に呼ばれます
		// データの読み込みが終わったらこちらを利用してください.
		public override void FinishLoadFadeIn()
		{
			//UIAtlasの読み込みを破棄.
			SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlasList( _atlasList );
		}

		/// <summary>
		/// ガチャOKボタン押下.
		/// </summary>
		public void StartConnectExe()
		{
			GachaExeTask task = new GachaExeTask();
			// useType defaults to 2. It becomes 1 only for a friend-point lottery reached as a
			// free local draw.
			int useType = 2;
			int useItemNum = 0;
			int sourceId = 0;

			TempData.GachaSelectTempData selectData = SingletonMonoBehaviour<TempData>.instance.gachaSelectTemp;
			selectData.targetGachaId = _targetGachaId;

			MasterGachaData masterData = SingletonMonoBehaviour<MasterDataManager>.instance.masterGachaData;

			if( masterData.Get(_targetGachaId) != null )
			{
				MasterGachaData.GachaData checkSourceId = masterData.Get(_targetGachaId);
				if(checkSourceId.type == MasterGachaData.GachaType.scout && selectData.isFreeLocalGacha == true)
				{
					useType = 1;
				}

				// useItemNum carries the balance the player currently holds for the lottery's
				// currency: friend points, the item count, or jewels.
				if(checkSourceId.type == MasterGachaData.GachaType.scout)
				{
					useItemNum = (int)SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.friendPoint;
				}
				else if(checkSourceId.type == MasterGachaData.GachaType.item)
				{
					if(SingletonMonoBehaviour<WorkDataManager>.instance.itemData.dictionary.ContainsKey((int)checkSourceId.id))
					{
						useItemNum = (int)SingletonMonoBehaviour<WorkDataManager>.instance.itemData.dictionary[(int)checkSourceId.id].num;
					}
				}
				else if(checkSourceId.type == MasterGachaData.GachaType.platinum)
				{
					useItemNum = (int)SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.GetJewelCount();
				}

				//ガチャ情報に紐づくsourceIdを特定
				if(string.IsNullOrEmpty(checkSourceId.source))
				{
					sourceId = SingletonMonoBehaviour<TempData>.instance.gachaSelectTemp.targetSourceId;
				}
			}

			task.SetParameter( _targetGachaId, _targetDrawNum, useType, useItemNum, sourceId);

			StartCoroutine(
				NetworkManager.Connect(
					task,
					CallbackExeSuccess,
					CallbackExeFailure,
					CallbackExeError
				)
			);
		}

		public void CallbackExeSuccess( Cute.NetworkTask.ResultCode result )
		{
			_popupList[(int)ePopupType.Confirm].Close();
			// The draw that just succeeded is looked up again to decide the next view. A null
			// entry here would throw.
			MasterGachaData.GachaData gachaData = SingletonMonoBehaviour<MasterDataManager>.instance.masterGachaData.Get(_targetGachaId);
			switch(gachaData.type)
			{
			case MasterGachaData.GachaType.item:
				// Both item and premium draws set platinumRun. Only friend-point draws clear it.
				SingletonMonoBehaviour<TempData>.instance.gachaTemp.platinumRun = true;
				break;

			case MasterGachaData.GachaType.platinum:
				SingletonMonoBehaviour<TempData>.instance.gachaTemp.platinumRun = true;
				break;

			case MasterGachaData.GachaType.scout:
				SingletonMonoBehaviour<TempData>.instance.gachaTemp.platinumRun = false;
				break;

			default:
				break;
			}

			//オプションチェック.ガシャ演出.
			LocalData.OptionData option = SingletonMonoBehaviour<LocalData>.instance.option;
			// A friend-point draw with the skip option set bypasses the animation and goes to the
			// select-error view, marked as a result.
			if( gachaData.type == MasterGachaData.GachaType.scout && option.isSkipGacha )
			{
				//スカウトガシャ.
				SingletonMonoBehaviour<TempData>.instance.gachaSelectTemp.isGachaResult = true;
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Gacha_Select_Error, false );
			}
			else
			{
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Gacha_Anim, false );
			}
			_isEnd = true;
		}

		public void CallbackExeFailure( Cute.NetworkTask.ResultCode result )
		{
			_popupList[(int)ePopupType.Confirm].Close();
		}

		public void CallbackExeError( int errorCode )
		{
			_popupList[(int)ePopupType.Confirm].Close();
		}

		/// <summary>
		/// 任意のポップアップが有効かどうかの確認.
		/// </summary>
		/// <returns>ポップアップが開いていたらtrue.開いていなければfalse.</returns>
		public bool IsActivePopup()
		{
			//共通.
			if( _popup.IsActive() ) {
				return true;
			}
			else if( _popupItem.IsActive() ) {
				return true;
			}

			//専用.
			for( int cnt = 0; cnt < (int)ePopupType.Max; cnt++ )
			{
				if( _popupList[cnt].IsActive() ) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// 任意のポップアップが有効かどうかの確認（開いていたら閉じる）.
		/// </summary>
		/// <returns>ポップアップが開いていたらtrue.開いていなければfalse.</returns>
		private bool IsActivePopupWithClose()
		{
			//共通.
			if( _popup.IsActive() ) {
				_popup.Close();
				return true;
			}
			else if( _popupItem.IsActive() ) {
				_popupItem.Close();
				return true;
			}

			//専用.
			for( int cnt = 0; cnt < (int)ePopupType.Max; cnt++ )
			{
				if( _popupList[cnt].IsActive() ) {
					_popupList[cnt].Close();
					return true;
				}
			}

			return false;
		}
	}
}
