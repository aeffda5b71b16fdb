/*
 * Manages three popups shown during rhythm play: a confirmation for leaving a song midway, a list
 * of clear targets, and a producer rank-up reward list. Init instantiates two shared Popup frames,
 * one titled and one untitled, under this object, and wires their buttons and close callbacks back
 * here. Each Create method instantiates its content once and adds it to a frame at a fixed child
 * index: 0 on the titled frame for the break confirmation, 1 and 2 on the untitled frame for the
 * clear targets and rank-up rewards. Each Open method records the popup type, hides the frame's
 * other children, shows its own child, then sets the buttons and height. The break and
 * clear-target popups open at once, while the rank-up frame opens from the load-finished callback
 * in FinishLoadReleaseRewardPopup. Init must run before any Open call, and SetTourDetailId and
 * SetRestNotes must run before the first OpenTargetClearPopup, because that content is built from
 * them only once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// 音ゲーの途中抜け/楽曲のクリア目標表示/ランクアップ
	/// ポップアップ管理クラス
	/// </summary>
	public class TourBreakPopupManager : MonoBehaviour
	{
		/// <summary>
		/// OnPushOkButton switches on this value to decide what OK does; None (-1) means nothing
		/// has been opened since Init.
		/// </summary>
		public enum ePopupType : int
		{
			None = -1,

			BreakConfirm,
			TargetClear,
			Producer_Rank_Up,
		};

		//コマンドメニュー除く高さ
		private const int RELEASE_REWARD_POPUP_BASE_HEIGHT = 200;

		//報酬アイテム表示個所移動値
		private const int REWARD_ITEM_POS_HEIGHT = 50;

		//報酬アイテム生成数と高さ
		private const int REWARD_ITEM_HEIGHT = 93;

		// 音楽途中抜けポップアップの高さ
		private const int BREAK_CONFIRM_POPUP_HEIGHT = 320;

		// ライフ回復ポップアップの高さ
		private const int LIFE_HEAL_POPUP_HEIGHT = 390;

		// ライフ回復不可能ポップアップの高さ
		private const int LIFE_MAX_POPUP_HEIGHT = 260;

		// 演出選択ポップアップの高さ
		private const int ENCORAE_DIFFICUTY_SELECT_POPUP_HEIGHT = 290;

		// ポップアップのソートオーダー
		private const int POPUP_SORT_ORDER = 11000;

		// ポップアップの深度
		private const int POPUP_DEPTH = 1100;

		//クリア目標初期位置
		private const int SINGLE_TARGET_CLEAR = 330;

		//クリア目標１つ辺りの表示座的
		private const float SINGLE_CONDITION_POSITION = -94.0f;

		//クリア目標表示位置の増加量
		private const float ADD_POSITION = 47.0f;

		//クリア目標ポップアップの高さの変化量
		private const int ADD_POPUP_HEIGHT = 94;

		/// <summary>
		/// Text id of the title that OpenProducerRankUpPopup puts on the rank-up reward popup.
		/// </summary>
		private const StaticText.TextId STATIC_TEXT_RANK_TITLE = StaticText.TextId.LiveResult0053;

		/*-------------------------------------------------------------------------------
		 * 破棄確認ポップアップのタグ群
		 *-----------------------------------------------------------------------------*/
		/// <summary>
		/// 音楽途中抜けポップアップオブジェクト
		/// </summary>
		[SerializeField]
		private GameObject _popupTitleS = null;
		/// <summary>
		/// 音楽途中抜けポップアップクラス
		/// </summary>
		private Popup _popupTitleSClass = null;

		/// <summary>
		/// 破棄確認者ポップアップを呼び出したかどうか
		/// </summary>
		private bool _isBreakConfirmPopup = false;

		/// <summary>
		/// 音楽途中抜けポップアップオブジェクト
		/// </summary>
		[SerializeField]
		private GameObject _breakConfirmPopup = null;
		/// <summary>
		/// 音楽途中抜けポップアップクラス
		/// </summary>
		private TourBreakConfirmPopup _breakConfirmClass = null;
		/*-------------------------------------------------------------------------------
		 * クリア目標ポップアップのタグ群
		 *-----------------------------------------------------------------------------*/
		/// <summary>
		/// クリア目標ポップアップオブジェクト
		/// </summary>
		[SerializeField]
		private GameObject _popupNoTitleS = null;
		/// <summary>
		/// クリア目標ポップアップクラス
		/// </summary>
		private Popup _popupNoTitleSClass = null;
		/// <summary>
		/// クリア目標ポップアップオブジェクト
		/// </summary>
		[SerializeField]
		private GameObject _targetClearPopup = null;
		/// <summary>
		/// クリア目標ポップアップクラス
		/// </summary>
		private TourTargetClearPopup _targetClearClass = null;

		/// <summary>
		/// ランクアップ報酬ポップアップオブジェクト
		/// </summary>
		[SerializeField]
		private GameObject _releaseRewardPopup = null;
		/// <summary>
		/// ランクアップ報酬ポップアップクラス
		/// </summary>
		private LiveResultReleasePopup _releaseRewardPopupClass = null;

		/// <summary>
		/// クリア目標ポップアップの初期位置
		/// </summary>
		private Vector3 _popupNoTitleSPos;
		/// <summary>
		/// クリア目標ポップアップの報酬初期位置
		/// </summary>
		private Vector3 _releaseRewardPopupPosition;

		/// <summary>
		/// クリア目標ポップアップを呼び出したかどうか
		/// </summary>
		private bool _isClearTargetPopup = false;

		/// <summary>
		/// Producer_Rank_Upポップアップを呼び出したかどうか
		/// </summary>
		private bool _isProducerRankUpPopup = false;

		/// <summary>
		/// ポップアップが開いているかどうか
		/// </summary>
		private bool _isActive = false;

		//通信中の処理制御
		private bool _isConnect = false;

		//ツアー詳細Id
		private int _tourDetailId = 0;

		//クリア目標の数
		private int _targetNum = 0;

		//残りのノーツ数
		private int _restNotes = 0;

		//全ノーツ数
		private int _allNotes = 0;

		/// <summary>
		/// 現在開いているポップアップの種類
		/// </summary>
		private ePopupType _openPopupType = ePopupType.None;

		/// <summary>
		/// OKボタン押下時のコールバック
		/// </summary>
		public Action _pushOkButtonCallback = null;
		/// <summary>
		/// ポップアップを閉じた時のコールバック
		/// </summary>
		public Action _finishClosePopup = null;

		/********************************************************************
		 * 初期化データ群
		 *******************************************************************/

		/// <summary>
		/// 初期化
		/// </summary>
		public void Init()
		{
			{
				//音楽途中抜けポップアップを生成
				GameObject tempObject = Instantiate(_popupTitleS);
				// Setting transform.parent keeps the world transform by default, so the local
				// scale is set back to one to stop the parent's scale from distorting the frame.
				tempObject.transform.parent = base.gameObject.transform;
				tempObject.transform.localScale = Vector3.one;

				_popupTitleSClass = tempObject.GetComponent<Popup>();
				// The titled frame only hosts the break confirmation, so it gets OK and cancel
				// buttons here, and OpenBreakConfirmPopup sets them again.
				_popupTitleSClass.buttonType = Popup.eButtonType.OK_CANCEL; // ボタンはOKとキャンセルの2つ
				_popupTitleSClass.SetDepth(POPUP_DEPTH); // ポップアップの深度を設定
				_popupTitleSClass.SetSortOrder(POPUP_SORT_ORDER); // ポップアップのソートオーダーを設定
				// When this frame finishes closing, OnFinishClose clears _isActive and forwards
				// the event to _finishClosePopup.
				_popupTitleSClass.SetCallbackFuncAfterClosingPopup(OnFinishClose);

				// ボタン押した時の戻り先を設定
				EventDelegate func;
				// EventDelegate binds by method name, so OnPushCloseButton and OnPushOkButton must
				// keep these exact names for the buttons to reach them.
				func = new EventDelegate(this, "OnPushCloseButton"); // 左ボタン、閉じるボタン
				_popupTitleSClass.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, func);

				func = new EventDelegate(this, "OnPushOkButton"); // 右ボタン、OKボタン
				_popupTitleSClass.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, func);
			}

			{
				//クリア目標ポップアップを生成
				GameObject tempObject = Instantiate(_popupNoTitleS);
				tempObject.transform.parent = base.gameObject.transform;
				tempObject.transform.localScale = Vector3.one;

				// The untitled frame is shared by the clear-target content (child 1) and the
				// rank-up content (child 2). Its starting local position is saved so
				// FinishLoadReleaseRewardPopup can put the frame back there before opening it.
				_popupNoTitleSClass = tempObject.GetComponent<Popup>();
				_popupNoTitleSClass.buttonType = Popup.eButtonType.OK_CANCEL; // ボタンはOKとキャンセルの2つ
				_popupNoTitleSClass.SetDepth(POPUP_DEPTH); // ポップアップの深度を設定
				_popupNoTitleSClass.SetSortOrder(POPUP_SORT_ORDER); // ポップアップのソートオーダーを設定

				//初期位置を保存
				_popupNoTitleSPos   = tempObject.transform.localPosition;

				_popupNoTitleSClass.SetCallbackFuncAfterClosingPopup(OnFinishClose);

				// ボタン押した時の戻り先を設定
				EventDelegate func;
				func = new EventDelegate(this, "OnPushCloseButton"); // 左ボタン、閉じるボタン
				_popupNoTitleSClass.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, func);

				func = new EventDelegate(this, "OnPushOkButton"); // 右ボタン、OKボタン
				_popupNoTitleSClass.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, func);
			}

			//ポップアップのステータスを初期化
			_isBreakConfirmPopup = false;
			// Clearing the created flags lets each Create method instantiate fresh content for the
			// frames that were just built.
			_isClearTargetPopup = false;
			_isProducerRankUpPopup = false;
			_isActive = false;
			_openPopupType = ePopupType.None;
		}

		/// <summary>
		/// OKボタンのコールバック
		/// </summary>
		/// <param name="callback"></param>
		public void SetOKButtonCallback(Action callback)
		{
			// Called by OnEndConnectLifeHeal after a connection finishes, before the popups close.
			_pushOkButtonCallback = callback;
		}

		public void SetOnFinishCloseCallback(Action callback)
		{
			// Called from OnFinishClose each time either frame finishes closing.
			_finishClosePopup = callback;
		}

		/// <summary>
		/// ツアー詳細Idを登録
		/// </summary>
		/// <param name="tourDetailId"></param>
		public void SetTourDetailId(int tourDetailId)
		{
			//必要な値の計算
			WorkTourLiveDetailData.TourLiveDetailData workTour = SingletonMonoBehaviour<WorkDataManager>.instance.tourLiveDetailData.GetTourLiveDetailData(tourDetailId);
			// conditionNum sets both the vertical offset of the target list in
			// CreateTargetCleartPopup and the frame height in OpenTargetClearPopup.
			_targetNum = (int)workTour.conditionNum;
			_tourDetailId = tourDetailId;
		}
		
		/// <summary>
		/// Totals the note counts of all songs and of the songs still to play. step is treated as a
		/// 1-based song position, and the current song counts as remaining. For example, with songs
		/// of 100, 200 and 300 notes and step 2, _restNotes = 200 + 300 = 500 and _allNotes = 600.
		/// A step of 1 or less counts every song as remaining.
		/// </summary>
		public void SetRestNotes(List<MusicScore> musicScoreList, int step)
		{
			_restNotes = 0;
			_allNotes = 0;

			for (int i = 0; i < musicScoreList.Count;++i )
			{
				MusicScore music = musicScoreList[i];
				if ((step - 1) <= i)
				{
					_restNotes += music.notesCount;
				}
				_allNotes += music.notesCount;
			}
		}

		/// <summary>
		/// 音楽途中抜けポップアップを作成する
		/// </summary>
		public void CreateBreakConfirmPopup()
		{
			// The content is built only once. Later opens reuse it and only switch it on.
			if (_isBreakConfirmPopup)
			{
				return;
			}

			//2回呼ばれないように
			_isBreakConfirmPopup = true;

			GameObject tempObject = Instantiate(_breakConfirmPopup);
			_breakConfirmClass = tempObject.GetComponent<TourBreakConfirmPopup>();
			// Added as child 0 of the titled frame, which is the index OpenBreakConfirmPopup
			// shows.
			_breakConfirmClass.Init();

			//ポップアップの中身を追加
			_popupTitleSClass.AddChild(0, tempObject);
		}

		/// <summary>
		/// クリア目標ポップアップを作成する
		/// </summary>
		public void CreateTargetCleartPopup()
		{
			if (_isClearTargetPopup)
			{
				return;
			}

			// With no tour detail id set, nothing is built and the created flag stays false, so a
			// later call can still build the list. OpenTargetClearPopup opens the frame anyway.
			if (_tourDetailId == 0)
			{
				return;
			}

			//2回呼ばれないように
			_isClearTargetPopup = true;

			GameObject tempObject = Instantiate(_targetClearPopup);
			_targetClearClass     = tempObject.GetComponent<TourTargetClearPopup>();
			_targetClearClass.Init();
			// The note totals are read only here, at first creation, so later SetRestNotes calls
			// do not change a list that has already been built.
			_targetClearClass.SetClearList(_tourDetailId, _restNotes, _allNotes);

			GameObject tempClearObject = _targetClearClass.GetClearTargetObject();

			// The target object is shifted by -94 + 47 × (targets − 1). One target moves it down
			// 94, two targets down 47, and three leave it in place.
			Vector3 tempPosition       = tempClearObject.transform.localPosition;

			//目標数に応じて、位置を動かす
			tempPosition.y += SINGLE_CONDITION_POSITION + (ADD_POSITION * (_targetNum - 1));

			//位置更新
			tempClearObject.transform.localPosition = tempPosition;

			//ポップアップの中身を追加
			_popupNoTitleSClass.AddChild(1, tempObject);
		}

		/// <summary>
		/// ランクアップポップアップを作成する
		/// </summary>
		public void CreateRankUpPopup()
		{
			if (_isProducerRankUpPopup)
			{
				return;
			}

			//2回呼ばれないように
			_isProducerRankUpPopup = true;

			GameObject tempObject = Instantiate(_releaseRewardPopup);
			_releaseRewardPopupClass = tempObject.GetComponent<LiveResultReleasePopup>();
			_releaseRewardPopupClass.Init();
			// loadFlag is cleared and the item base height is set to REWARD_ITEM_POS_HEIGHT (50)
			// before any load starts.
			_releaseRewardPopupClass.loadFlag = false;
			_releaseRewardPopupClass.SetBaseHeight(REWARD_ITEM_POS_HEIGHT);

			// This unshifted position is the base that FinishLoadReleaseRewardPopup offsets by the
			// number of visible items. Keeping it stops the offset from piling up over several
			// opens.
			_releaseRewardPopupPosition = tempObject.transform.localPosition;
			// When the reward list finishes loading, control comes back to
			// FinishLoadReleaseRewardPopup, which sizes, positions and opens the untitled frame.
			_releaseRewardPopupClass._finishLoad = () =>
			{
				FinishLoadReleaseRewardPopup();
			};
			//ポップアップの中身を追加
			_popupNoTitleSClass.AddChild(2, tempObject);
		}

		/// <summary>
		/// 音ゲーポップアップが開いているかどうか
		/// </summary>
		/// <returns></returns>
		public bool IsOpen()
		{
			// True from any Open call until OnFinishClose runs. For the rank-up popup it is
			// already true while the rewards are still loading.
			return _isActive;
		}

		/// <summary>
		/// 現在開いているポップアップの種類を取得
		/// </summary>
		/// <returns></returns>
		public ePopupType OpenType()
		{
			// Not cleared on close, so it still holds the last opened type.
			return _openPopupType;
		}

		/*-------------------------------------------------------------------------------
		 * ポップアップを開くメソッド群
		 *-----------------------------------------------------------------------------*/

		/// <summary>
		/// 音楽途中抜けポップアップを開く
		/// </summary>
		public void OpenBreakConfirmPopup()
		{
			_openPopupType = ePopupType.BreakConfirm;
			// Must run before the frame calls below, because it creates the child-0 content on
			// first use.
			CreateBreakConfirmPopup(); // ポップアップパーツを生成する
			_isActive = true;

			//破棄確認ポップアップ以外の表示を切る
			_popupTitleSClass.SetActiveALLChildren(false);

			//破棄確認ポップアップの表示ON
			_popupTitleSClass.SetActiveChild(0,true);

			_popupTitleSClass.buttonType = Popup.eButtonType.OK_CANCEL; // ボタンはOKとキャンセルの2つ
			//ポップアップの高さを設定
			_popupTitleSClass.height     = BREAK_CONFIRM_POPUP_HEIGHT;

			//表示
			_popupTitleSClass.Open();
		}

		/// <summary>
		/// クリア目標ポップアップを開く
		/// </summary>
		public void OpenTargetClearPopup()
		{
			_openPopupType = ePopupType.TargetClear;
			CreateTargetCleartPopup(); // ポップアップパーツを生成する
			_isActive = true;

			//クリア目標ポップアップ以外の表示を切る
			_popupNoTitleSClass.SetActiveALLChildren(false);

			//クリア目標ポップアップの表示ON
			_popupNoTitleSClass.SetActiveChild(1,true);

			// The clear-target popup shows only an OK button, and OK has no case for TargetClear
			// in OnPushOkButton.
			_popupNoTitleSClass.buttonType = Popup.eButtonType.OK;

			//ポップアップの高さを設定
			int totalHeight = SINGLE_TARGET_CLEAR + (ADD_POPUP_HEIGHT * (_targetNum - 1));

			// The height is 330 + 94 × (targets − 1): 330 for one target and 518 for three. This
			// matches the per-target offset applied to the list.
			_popupNoTitleSClass.height     = totalHeight;

			//表示
			_popupNoTitleSClass.Open();
		}

		/// <summary>
		/// ランクアップポップアップを開く
		/// </summary>
		/// <param name="producerRank"></param>
		public void OpenProducerRankUpPopup(int producerRank)
		{
			_openPopupType = ePopupType.Producer_Rank_Up;
			CreateRankUpPopup(); // ポップアップパーツを生成する
			_isActive = true;

			// Rewards are rebuilt on every open. ResetData is called first, and then entries from
			// this rank's master row are added.
			_releaseRewardPopupClass.ResetData();

			_releaseRewardPopupClass.SetTitleText(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_RANK_TITLE));

			//影響のあるアイテム数：２つ
			MasterUserRank.UserRank tempList = SingletonMonoBehaviour<MasterDataManager>.instance.masterUserRank.Get(producerRank);
			// With no master row for the rank, no rewards are added, but LoadData is still called
			// below.
			if (tempList != null)
			{
				for (int i = 0; i < 2; ++i)
				{
					// Only the first two reward slots are read, so rewardData must have at least
					// two entries. A slot whose Type is 0 is skipped.
					if ((int)tempList.rewardData[i].Type != 0)
					{
						string iconPath = StageUtil.GetRewardIconTexturePath(
							(int)tempList.rewardData[i].Type,
							(int)tempList.rewardData[i].Id,
							0, false);

						// The icon path comes from StageUtil using the reward's type and id. The
						// loaded texture is passed together with the type, value and id.
						Texture2D rewardIconTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(iconPath, true) as Texture2D;
						_releaseRewardPopupClass.AddData((int)tempList.rewardData[i].Type,
							(int)tempList.rewardData[i].Value,
							(int)tempList.rewardData[i].Id,
							rewardIconTexture);
					}
				}
			}

			//ランクアップポップアップ以外の表示を切る
			_popupNoTitleSClass.SetActiveALLChildren(false);
			//ランクアップポップアップの表示ON
			_popupNoTitleSClass.SetActiveChild(2, true);
			

			_releaseRewardPopupClass.loadFlag = false;

			// The frame is not opened here. It opens in FinishLoadReleaseRewardPopup once the
			// rewards have loaded.
			_popupNoTitleSClass.buttonType = Popup.eButtonType.CLOSE;

			//報酬データを読み込む
			_releaseRewardPopupClass.LoadData();					
		}

		/// <summary>
		/// ポップアップを閉じる
		/// </summary>
		public void Close()
		{
			//通信中だったらできない。
			if (_isConnect)
			{
				// While _isConnect is set, closing is refused. The connection callbacks clear the
				// flag before they close.
				return;
			}

			// Both frames are closed whichever one is open. The null checks cover a Close call
			// made before Init.
			if (_popupTitleSClass != null)
			{
				_popupTitleSClass.Close();
			}

			if (_popupNoTitleSClass != null)
			{
				_popupNoTitleSClass.Close();
			}
		}

		/// <summary>
		/// ポップアップを全て閉じる時の処理
		/// </summary>
		private void OnFinishClose()
		{
			// This is the only place _isActive becomes false.
			_isActive = false;
			if (_finishClosePopup != null)
			{
				_finishClosePopup();
			}
		}

    	/// <summary>
		/// 「閉じる」ボタン押下時のコールバック
		/// </summary>
		private void OnPushCloseButton()
		{
			Close();
		}

		/// <summary>
		/// 「OK」ボタン押下時のコールバック
		/// </summary>
		private void OnPushOkButton()
		{
			// Only the break confirmation acts on OK. Every other type falls through and does
			// nothing here.
			switch (_openPopupType)
			{

			case ePopupType.BreakConfirm:
				{

					//ライブのローカルデータを保存
					SingletonMonoBehaviour<LocalData>.instance.livePlay.Save();
					// Play data is saved before the software reset so it is not lost. The local
					// live data is saved only when a LocalDataManager instance exists.
					if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
					{
						LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
						localLiveData.Save();
					}
					Cute.ISoftwareReset.SoftwareReset();


				}
				break;
			default:
				break;
			}
		}

		/*-------------------------------------------------------------------------------
		 * 通信
		 *-----------------------------------------------------------------------------*/
		/// <summary>
		/// コルーチン：ライフ回復通信
		/// </summary>
		/// <returns></returns>
		private IEnumerator StartLifeHealConnect()
		{
			// Builds a life-recovery task and runs it through NetworkManager.Connect, which sends
			// the result to OnEndConnectLifeHeal, ConnectError or CallbackConnectError.
			var task = new MedleyRecoverLifeTask();
			task.SetParameter();
			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, OnEndConnectLifeHeal, ConnectError, CallbackConnectError));
		}

		/*-------------------------------------------------------------------------------
		 * 獲得報酬ポップアップ表示群 ここから
		 *-----------------------------------------------------------------------------*/
		/// <summary>
		/// 獲得報酬ポップアップのロードが終了
		/// </summary>
		private void FinishLoadReleaseRewardPopup()
		{
			// The frame height is 200 + 93 per visible reward item. For example, two items give
			// 200 + 186 = 386.
			_popupNoTitleSClass.height = RELEASE_REWARD_POPUP_BASE_HEIGHT + (_releaseRewardPopupClass.GetVisibleItemNum() * REWARD_ITEM_HEIGHT);

			//位置を変更する必要がある
			{
				// The content is moved up 50 per visible item from the position saved at creation.
				// Two items move it up 100.
				Vector3 rewardPosition = _releaseRewardPopupPosition;
				int visibleCount       = _releaseRewardPopupClass.GetVisibleItemNum();
				float tempNum          = (visibleCount * REWARD_ITEM_POS_HEIGHT); 
				rewardPosition.y += tempNum;
				_releaseRewardPopupClass.transform.localPosition = rewardPosition;
			}

			_releaseRewardPopupClass.gameObject.SetActive(false); // 強引に画像のアクティブを更新
			_releaseRewardPopupClass.gameObject.SetActive(true); // 強引に画像のアクティブを更新
			// SEを再生する

			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Live_Result_Lvup, false);

			//mask表示
			_popupNoTitleSClass.SetMaskActive(true);
			//pos リセット
			_popupNoTitleSClass.SetPosition(_popupNoTitleSPos);
			//POPUP表示
			_popupNoTitleSClass.Open();

			// The coroutine is started by name, so ResetScrollView must keep that name. It delays
			// the scroll reset until the next frame.
			StartCoroutine("ResetScrollView");
		}

		/// <summary>
		/// ScrollViewの座標をリセットする(1フレ待ち)
		/// </summary>
		/// <returns></returns>
		IEnumerator ResetScrollView()
		{
			yield return null;
			_releaseRewardPopupClass.ResetScrollPosition();
		}

		/*-------------------------------------------------------------------------------
		 * 獲得報酬ポップアップ表示群 ここまで
		 *-----------------------------------------------------------------------------*/



		/*-------------------------------------------------------------------------------
		 * 通信成功失敗群 ここから
		 *-----------------------------------------------------------------------------*/
		/// <summary>
		/// 通信とレスポンスの処理終了時コールバック
		/// </summary>
		/// <param name="error"></param>
		private void OnEndConnectLifeHeal(Cute.NetworkTask.ResultCode error)
		{
			// The flag is cleared first because Close returns early while _isConnect is still set.
			_isConnect = false;

			if (_pushOkButtonCallback != null)
			{
				_pushOkButtonCallback();
			}

			Close();
		}

		/// <summary>
		/// 通信エラーコールバック
		/// </summary>
		/// <param name="error"></param>
		private void ConnectError(Cute.NetworkTask.ResultCode error)
		{
			// Only the connection flag is cleared, so any open popup stays as it is.
			_isConnect = false;

		}
		/// <summary>
		/// エラー受信コールバック
		/// </summary>
		/// <param name="error"></param>
		private void CallbackConnectError(int error)
		{
			// Only error code 10001 is handled here. It shows an error popup whose button resets
			// the live play data and the local live data and then resets the software, where the
			// OK path saves that data instead.
			_isConnect = false;

			if (error == 10001)
			{
				// Liveの状態が不正なエラー
				SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0041), SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.ServerError11004), Popup.eButtonType.TITLE,
									null,
									() =>
									{
										//ライブのローカルデータを削除
										SingletonMonoBehaviour<LocalData>.instance.livePlay.Reset();
										if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
										{
											LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
											localLiveData.Reset();
										}
										Cute.ISoftwareReset.SoftwareReset();
									}, true);
			}
		}
		/*-------------------------------------------------------------------------------
		 * 通信成功失敗群 ここまで
		 *-----------------------------------------------------------------------------*/
	}
}
