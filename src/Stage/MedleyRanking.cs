/*
 * Drives the medley event ranking screen on top of AtaponRanking: it picks the point or score tab,
 * fetches ranking pages through MedleyRankingTask, and feeds the shared
 * TempData.medleyRankingTemp._rankingDictionary into an NGUI wrap scroll list. InitRanking loads
 * the page holding the user's own rank. SetPlateData then starts loads of the page above or below
 * as plates reach nowDicKeyMin or nowDicKeyMax, guarded by _isLoading. Each load runs
 * LoadMedleyRankingData, whose success callback goes through AddPreLoadResources, rebuilds the
 * scroll view and then fires the one-shot _AfterDataLoadCallback set just before the load.
 * RefleshPlayerData builds the rank-range jump buttons from master data, and OnButtonPressed
 * reloads the list for a chosen range or for the user's own rank.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Cute;

namespace Stage
{
	public class MedleyRanking : AtaponRanking
	{
		public MedleyRanking () : base ()
		{
		}

		#region OverrideFunctions
		/// <summary>
		/// Restores the tab saved by MedleyRankingPlate.OnTapPlate only when coming back from the
		/// profile view, then clears the saved value so any later visit starts from the default
		/// tab.
		/// </summary>
		protected override void InitRanking () {
			

			// 前画面がアタポンプロフィール画面だった場合
			if ( SingletonMonoBehaviour<SceneManager>.instance.GetPrevViewId() == StageSceneDefine.eViewId.Profile_Top 
				&& SingletonMonoBehaviour<TempData>.instance.medleyRankingTemp.saveRankingType != AtaponRanking.eAtaponRankingType.None )
			{
				// 戻るボタンを押したタブのランキングを表示する
				_ataponRankingType = SingletonMonoBehaviour<TempData>.instance.medleyRankingTemp.saveRankingType;
			}
			// 戻るボタンを押したタブのランキングを表示した後は初期化する
			SingletonMonoBehaviour<TempData>.instance.medleyRankingTemp.saveRankingType = AtaponRanking.eAtaponRankingType.None;

			// スクロールバー初期化
			this._wrapScrollManager.CreateList(0, this.InitPlate, this.SetPlateData);

			// ランキングデータなしの表示
			this._noRankLabelObject.SetActive(true);

			this.UpdateTitleBar();

			// A rank of 0 means the user has no rank on this tab, so the list then starts at page
			// 1.
			int myRank = 0;

			// 順位によってタブを切り替える
			if (_ataponRankingType == AtaponRanking.eAtaponRankingType.EventPointRanking)
			{
				myRank = (int) SingletonMonoBehaviour<WorkDataManager>.instance.medleyUserData.medleyUserData.pointRank;
				_toggleLeftTab.value = true;
			}
			else
			{
				myRank = (int) SingletonMonoBehaviour<WorkDataManager>.instance.medleyUserData.medleyUserData.scoreRank;
				_toggleRightTab.value = true;
			}

			// 自分の順位からページ数を求める
			int myPage = 1;
			if (myRank > 0)
			{
				myPage = this.GetPageByRank(myRank);
			}

			// A fresh visit covers the full rank range, and the dictionary key bounds are set to
			// an inverted pair (min to MAX_RANKING_NUM, max to MIN_RANKING_NUM), the same reset
			// OnButtonPressed uses before a reloading fetch.
			this.nowMin = MIN_RANKING_NUM;
			this.nowMax = MAX_RANKING_NUM;

			this.nowDicKeyMin = MAX_RANKING_NUM;
			this.nowDicKeyMax = MIN_RANKING_NUM;

			// 初回ロード時には遷移ループさせる
			this.SetCallbackAfterDataLoad(new System.Action(SceneManager.instance.StartLoad));

			// resetDictionary is true here, so the response goes to
			// CallbackSuccessPresentLoadResetPos, which runs the StartLoad callback registered
			// just above once the list is rebuilt.
			this.StartCoroutine(LoadMedleyRankingData(myPage, true));
        }

		/// <summary>
		/// Queues a small emblem for every entry currently in the shared ranking dictionary;
		/// prepareLoad is called before any AddLoadEmblem call.
		/// </summary>
		protected override void CreateEmblemResourceList()
		{
			TempData.MedleyRankingTempData tempData = SingletonMonoBehaviour<TempData>.instance.medleyRankingTemp;
			EmblemDownloadManager eManager = EmblemDownloadManager.instance;

			eManager.prepareLoad(EmblemDefine.IconSize.Size_S);
			foreach (TempData.MedleyRankingTempData.RankingInfo info in tempData._rankingDictionary.Values)
			{
				eManager.AddLoadEmblem( (int)info.emblemId, EmblemDefine.IconSize.Size_S);
			}
		}

		/// <summary>
		/// Ignored while _isViewChange is set, so repeated taps during a transition do not start a
		/// second ChangeView.
		/// </summary>
		public override void OnClickBackButton() {
			// 戻るボタンを押したタブで戻る
			if ( _isViewChange )
			{
				return;
			}
			this.ChangeView(StageSceneDefine.eViewId.Medley_Top);
			SceneManager.instance.PlayTitleBarSceneOutAnimation();
		}

		protected override void LoadRankingDataUp (int page, bool resetDictionary=false)
		{
			// The callback clears itself first so later loads do not repeat the shift. The offset
			// is ten item heights; with itemSize 120 the view moves up by 1200 units, and
			// DisableSpring stops it springing back after the jump.
			this.SetCallbackAfterDataLoad(() =>
			{
				this._AfterDataLoadCallback = null;

				// 二度目以降はデータ受信されてるのでDictionaryクリアしない
				// DictionaryからGameObectを表示するため、ここでは追加した数だけ
				// 下にスクロールする必要がある
				Vector3 pos = this._wrapScrollManager.transform.localPosition;
				pos.y += (this._wrapContent.itemSize * 10);
				base.MoveScrollViewPos(pos);

				this._wrapScrollManager.GetScrollView().DisableSpring();
			});

			StartCoroutine(LoadMedleyRankingData(page, resetDictionary));
		}

		/// <summary>
		/// Clears the per-load card id list, then connects with the current tab and page. With
		/// resetDictionary the head and end flags are cleared so SetPlateData can page again in
		/// both directions, and success rebuilds the list with its position reset; otherwise the
		/// current position is kept. After the connection coroutine ends, the empty label reflects
		/// whether the shared dictionary has entries.
		/// </summary>
		private IEnumerator LoadMedleyRankingData(int page, bool resetDictionary = false)
		{
			this._isLoading = true;
			this._addCardIdList.Clear();
			MedleyRankingTask networkTask = new MedleyRankingTask(this);
			networkTask.SetParameter((int)this._ataponRankingType, page, resetDictionary);

			if(resetDictionary)
			{
				this._isHeadPage = false;
				this._isEndPage = false;

				yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(networkTask, CallbackSuccessPresentLoadResetPos, ConnectError, CallbackConnectError));
			}
			else
			{
				yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(networkTask, CallbackSuccessPresentLoad, ConnectError, CallbackConnectError));
			}

			if (SingletonMonoBehaviour<TempData>.instance.medleyRankingTemp._rankingDictionary.Count == 0)
			{
				// 通信してもロードするデータがない場合はメッセージを表示
				this._noRankLabelObject.SetActive(true);
			}
			else
			{
				this._noRankLabelObject.SetActive(false);
			}
		}

		/// <summary>
		/// Only error 13001 is handled here; its popup uses the TITLE button type, whose action
		/// restarts the app. Any other code does nothing in this override.
		/// </summary>
		protected override void CallbackConnectError(int error) {
			switch(error){
			// 無効なイベント
			case 13001:

				SceneManager.instance.OpenErrorPopup(
					MasterDataManager.instance.GetStaticText(StaticText.TextId.System0041),
					MasterDataManager.instance.GetStaticText(StaticText.TextId.ServerError11004),
					Popup.eButtonType.TITLE,null,()=>{
						ISoftwareReset.SoftwareReset();		// アプリ再起動
				},true);
				break;
			}
		}

		/// <summary>
		/// Success path for reloading fetches. If a my-rank reload was requested and the screen has
		/// started, loading ends and the my-rank button handler runs again instead of a rebuild.
		/// Otherwise the list is rebuilt with its position reset, _isLoading is cleared before the
		/// pending after-load callback runs, and WrapContent repositions the plates.
		/// </summary>
		private void CallbackSuccessPresentLoadResetPos(NetworkTask.ResultCode result) {
			AddPreLoadResources(() => {
				if(this._isReloadMyRank && this._started){
					this._isLoading = false;
					this._isReloadMyRank = false;
					OnButtonPressed(MY_RANK_BUTTON_INDEX, 0, 0);
				}else{
					ResetScrollView(true, () =>
					{
						this._isLoading = false;
						if (_AfterDataLoadCallback != null)
						{
							_AfterDataLoadCallback();
						}
						this._wrapContent.WrapContent();
					});
				}
			});
		}

		/// <summary>
		/// Same flow as CallbackSuccessPresentLoadResetPos except the scroll view keeps its current
		/// position, which the paging loads from SetPlateData rely on.
		/// </summary>
		private void CallbackSuccessPresentLoad(NetworkTask.ResultCode result) {
			AddPreLoadResources(() => {
				if(this._isReloadMyRank && this._started){
					this._isLoading = false;
					this._isReloadMyRank = false;
					OnButtonPressed(MY_RANK_BUTTON_INDEX, 0, 0);
				}else{
					ResetScrollView(false, () =>
					{
						this._isLoading = false;
						if (_AfterDataLoadCallback != null)
						{
							_AfterDataLoadCallback();
						}
						this._wrapContent.WrapContent();
					});
				}
			});
		}

		/// <summary>
		/// Loads the page and then scrolls to the user's row; MoveMyRank may itself start one more
		/// load for a neighbouring page.
		/// </summary>
		protected override void LoadRankingDataAndMoveMyRank(int page, bool resetDictionary = false)
		{
			this.SetCallbackAfterDataLoad(() =>
			{
				this._AfterDataLoadCallback = null;

				// ロードが終わったらmyRank順位になる順位をリストの中に表示する
				this.MoveMyRank();
			});
			// 必要なデータをダウンロードする
			StartCoroutine(LoadMedleyRankingData(page, resetDictionary));
		}
		

		protected override void MoveMyRank()
		{
			// Picks the user's rank for the active tab, then decides whether a neighbouring page
			// must be loaded before scrolling to it.
			int myRank = 0;
			// 順位によってタブを切り替える
			if (_ataponRankingType == AtaponRanking.eAtaponRankingType.EventPointRanking)
			{
				myRank = (int) SingletonMonoBehaviour<WorkDataManager>.instance.medleyUserData.medleyUserData.pointRank;
			}
			else
			{
				myRank = (int) SingletonMonoBehaviour<WorkDataManager>.instance.medleyUserData.medleyUserData.scoreRank;
			}
			// An unranked user gets the button for the first page selected and no scroll.
			if (myRank == 0)
			{
				// 順位がない場合
				this.ChangeButton(GetPageByRank(MIN_RANKING_NUM));
				return;
			}
			// 上位なら移動しない
			if (myRank <= NO_MOVE_MYRANK)
			{
				this.ChangeButton(MY_RANK_BUTTON_INDEX);
				return;
			}

			// The last digit places the rank within its block of ten: 1 to 3 sit near the top, so
			// the previous page is loaded first; 7 to 9 and 0 sit near the bottom, so the next
			// page is loaded; 4 to 6 need no load. For example rank 23 loads the page before
			// GetPageByRank(23), rank 27 or 30 loads the page after, and rank 25 scrolls at once.
			int remainder = myRank % 10;

			if (remainder > 0 && remainder <= 3)
			{
				int beforePage = this.GetPageByRank(myRank);
				if (beforePage <= 1)
				{
					// 1ページ目、ロードしないで移動
					this.MoveScrollViewPosMyRank(myRank);
				}
				else
				{
					// 前ページを読み込んでから移動する
					int readPage = beforePage - 1;
					// The scroll runs from the one-shot after-load callback, so it happens only
					// once the previous page has finished loading.
					this.SetCallbackAfterDataLoad(() =>
					{
						this._AfterDataLoadCallback = null;

						this.MoveScrollViewPosMyRank(myRank);
					});
					
					StartCoroutine(LoadMedleyRankingData(readPage));
				}
			}
			else if (remainder >= 7 || remainder == 0)
			{
				int startPage = this.GetPageByRank(myRank);
				// _isEndPage, set by SetPlateData when the bottom bound is reached, stops a load
				// past the last page.
				if (!this._isEndPage)
				{
					// 次ページを読み込んでから移動する
					int readPage = startPage + 1;
					this.SetCallbackAfterDataLoad(() =>
					{
						this._AfterDataLoadCallback = null;

						this._wrapScrollManager.GetScrollView().DisableSpring();
						this.MoveScrollViewPosMyRank(myRank);
					});

					StartCoroutine(LoadMedleyRankingData(readPage));
				}
				else
				{
					// 末端ページ、ロードしないで移動
					this.MoveScrollViewPosMyRank(myRank);
				}
			}
			else
			{
				// ページの中ほどなのでロードしないで移動
				this.MoveScrollViewPosMyRank(myRank);
			}
		}

		/// <summary>
		/// Rebuilds the wrap list with one item per dictionary entry; isResetPos decides whether
		/// the position is reset, and callback is handed on to RecreateScrollView.
		/// </summary>
		public override void ResetScrollView(bool isResetPos=true, System.Action callback=null)
		{
			Dictionary<int, TempData.MedleyRankingTempData.RankingInfo> dic = 
				SingletonMonoBehaviour<TempData>.instance.medleyRankingTemp._rankingDictionary;
			this._wrapScrollManager.RecreateScrollView(dic.Count, isResetPos, callback, false);
			if (dic.Count == 0)
			{
				// 表示できるデータなしの場合
				this._noRankLabelObject.SetActive(true);
			}
			else
			{
				this._noRankLabelObject.SetActive(false);
			}
		}

		//Plate生成時に呼ばれるメソッド
		//Plateが引数にわたっていいるので初期化を行う
		protected override void InitPlate (GameObject plate)
		{
			// Each plate is initialised with the shared scroll view and this ranking instance.
			MedleyRankingPlate medleyRankingPlate = plate.GetComponent<MedleyRankingPlate>();
			medleyRankingPlate.Init(this._wrapScrollManager.GetScrollView(), this);
		}

		/// <summary>
		/// Sets _isScrollViewInit one frame after the first SetPlateData call, so paging loads
		/// never start during the list's first layout pass.
		/// </summary>
		private IEnumerator WaitOneFrame()
		{
			yield return null;	// 一旦1フレーム待つ
			
			this._isScrollViewInit = true;
		}

		//NGUISetDataMethod
		//スクロールバーが動いているときにリストの要素名Plateが引数にわたっている
		//スクロールバーの動きにのってこの処理は動きつづける
		protected override void SetPlateData (GameObject obj, int index) {
			// スクロールビューの初期化が終わってから動作させる
			if (!this._isScrollViewInit && !this._isStartCoroutine)
			{
				this._isStartCoroutine = true;
				this.StartCoroutine("WaitOneFrame");
			}

			// The plate index is relative to the smallest key held; nowDicKeyMin 31 and index 4
			// give key 35, the dictionary key for this plate.
			int key = this.nowDicKeyMin + index;

			// リストの一番上を表示しきっているかどうかを入れる
			if (key <= this.nowMin || key <= MIN_RANKING_NUM)
			{
				// 先頭だった場合
				this._isHeadPage = true;
			}
			
			// Loads upward only when setup has finished, nothing is loading, the top has not been
			// reached and this plate has reached the lowest key held.
			if (!this._isHeadPage
				 && _started
				 && this._isScrollViewInit
				 && key <= this.nowDicKeyMin
				 && !this._isLoading)
			{
				// 先頭でなかった場合は先頭の値よりも小さい、もしくは同じ
				// かつScrollViewPosが初期化されてから動作
				// かつ最初のload終わってから動作
				int nextIndex = (this.nowDicKeyMin - 1) / 10;
				// The page above is (nowDicKeyMin - 1) / 10 by integer division; nowDicKeyMin 31
				// gives 30 / 10 = page 3.
				LoadRankingDataUp(nextIndex);	// 上にロード
			}

			// リストの一番下を表示しきっているかどうかを入れる
			if (key >= this.nowMax || key >= MAX_RANKING_NUM)
			{
				// 一番下だった場合
				this._isEndPage = true;
			}

			if (!this._isEndPage
				 && _started
				 && this._isScrollViewInit
				 && key >= this.nowDicKeyMax
				 && !this._isLoading)
			{
				// 一番下でなかった場合は一番下の値よりも大きい、もしくは同じ
				// かつScrollViewPosが初期化されてから動作
				// かつ最初のload終わってから動作

				// ページ送り中はスプリングをなくす
				this._AfterDataLoadCallback = null;
				// Any pending after-load action was dropped just above, so the only follow-up to
				// this downward load is DisableSpring.
				this.SetCallbackAfterDataLoad(this._wrapScrollManager.GetScrollView().DisableSpring);

				// The page below is (nowDicKeyMax + 1) / 10 + 1; nowDicKeyMax 40 gives 41 / 10 + 1
				// = page 5.
				int nextIndex = (this.nowDicKeyMax + 1) / 10 + 1;
				StartCoroutine(LoadMedleyRankingData(nextIndex));
			}

			Dictionary<int, TempData.MedleyRankingTempData.RankingInfo> dic = SingletonMonoBehaviour<TempData>.instance.medleyRankingTemp._rankingDictionary;
			// Keys not loaded yet leave the plate's previous contents in place.
			if(dic.ContainsKey(key))
			{
				obj.GetComponent<MedleyRankingPlate>().SetData(key, this._ataponRankingType, dic[key]);
			}
		}

		protected override WorkCardData.CardData GetTempWorkCardDataByIndex(int index)
		{
			// The dictionary indexer throws KeyNotFoundException if index is not a loaded key.
			return SingletonMonoBehaviour<TempData>.instance.medleyRankingTemp._rankingDictionary[index].cardData;
		}
				
		#endregion

		/// <summary>
		/// Shows the user's point or score for the active tab, then rebuilds the rank-range jump
		/// buttons from the master table for that tab and reselects the previously selected index.
		/// </summary>
		public override void RefleshPlayerData()
		{
			WorkMedleyUserData.MedleyUserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.medleyUserData.medleyUserData;
			int myPoint = (int)userData.userEventPoint;
			int myScore = (int)userData.userEventScore;
			
			// ハイスコアとポイントのオブジェクトSetActive切り替え
			if (_ataponRankingType == AtaponRanking.eAtaponRankingType.EventPointRanking)
			{
				this._myEventPointLabelObject.SetActive(true);
				this._myHighScoreLabelObject.SetActive(false);

				this._myScoreLabel.text = myPoint.ToString();
			}
			else
			{
				this._myEventPointLabelObject.SetActive(false);
				this._myHighScoreLabelObject.SetActive(true);

				this._myScoreLabel.text = myScore.ToString();
			}

			// ボタンの削除
			GameObject[] gridChildren = this._buttonScrollGrid.GetChildren(true);
			for (int i = 0; i < gridChildren.Length; i++) {
				GameObject.DestroyImmediate(gridChildren[i]);
			}
			this._IndexButtonDictionary.Clear();

			// マスタから数値を取る
			MasterRankDisp.RankMinMax[] minMaxArray = null;
			int myRank;
			if(_ataponRankingType == AtaponRanking.eAtaponRankingType.EventPointRanking){
				myRank = (int)userData.pointRank;
				minMaxArray = SingletonMonoBehaviour<MasterDataManager>.instance.masterMedleyPointRankDisp.GetMinMaxArray();
			}else{
				myRank = (int)userData.scoreRank;
				minMaxArray = SingletonMonoBehaviour<MasterDataManager>.instance.masterMedleyScoreRankDisp.GetMinMaxArray();
			}

			Dictionary<int, int> minMaxDic = new Dictionary<int, int>();
			bool rankFlag = false;
			int lastRank = 0;
			int buttonCount = 0;

			// A missing rank (0 or below) counts as already placed, so no my-rank button is added.
			if (myRank <= 0)
			{
				rankFlag = true;	// 未取得の場合
			}
				
			// マスタから数値をとって使用するのでマスタ変更時に形崩れなし
			for (int i = 0, maxCount = minMaxArray.Length; i < maxCount; i++)
			{
				int minRank = minMaxArray[i].rankMin;
				int maxRank = minMaxArray[i].rankMax;

				// The my-rank button goes before the first range whose minimum exceeds the user's
				// rank; with ranges 1–10 and 11–100 and rank 5, it lands between the two range
				// buttons.
				if (myRank < minRank && rankFlag == false)
				{
					// マイランクをボタンの間に入れる
					SetMyRankButton(myRank);
					rankFlag = true;
				}

				// Ranges sharing a minimum produce one button; buttonCount numbers buttons from 1
				// in the order added and keys _IndexButtonDictionary.
				if (!minMaxDic.ContainsKey(minRank))
				{
					buttonCount++;
					// 同一のボタンを生成しない
					minMaxDic.Add(minRank, maxRank);

					// ボタンを追加で生成
					GameObject obj = NGUITools.AddChild(this._buttonScrollGrid.gameObject, this._prefabRankButton);
					UIDragScrollView scrollView = obj.AddComponent<UIDragScrollView>();
					scrollView.scrollView = this._buttonScrollView;
					// The three parameters become OnButtonPressed's index, min and max when the
					// button is clicked.
					EventDelegate eventDelegate = new EventDelegate(this, "OnButtonPressed");
					eventDelegate.parameters[0] = new EventDelegate.Parameter(buttonCount);
					eventDelegate.parameters[1] = new EventDelegate.Parameter(minRank);
					eventDelegate.parameters[2] = new EventDelegate.Parameter(maxRank);

					StageButton2D stageButton = obj.GetComponent<StageButton2D>();
					stageButton.onClick.Add(eventDelegate);
					this._IndexButtonDictionary.Add(buttonCount, stageButton);

					string buttonText = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventAtapon, 8), minRank, maxRank);
					obj.GetComponentInChildren<UILabel>().text = buttonText;

					lastRank = maxRank;
				}
			}

			// A rank inside the last range, such as 50 with a last range of 11–100, goes after the
			// range buttons but before the open-ended one.
			if (rankFlag == false && myRank <= lastRank)
			{
				SetMyRankButton(myRank);
				rankFlag = true;
			}

			// ランキングの最後のボタンを追加で生成
			buttonCount++;
			// ボタンを追加で生成
			GameObject lastObj = NGUITools.AddChild(this._buttonScrollGrid.gameObject, this._prefabRankButton);
			UIDragScrollView lastScrollView = lastObj.AddComponent<UIDragScrollView>();
			lastScrollView.scrollView = this._buttonScrollView;
			EventDelegate lastEventDelegate = new EventDelegate(this, "OnButtonPressed");
			lastEventDelegate.parameters[0] = new EventDelegate.Parameter(buttonCount);
			lastEventDelegate.parameters[1] = new EventDelegate.Parameter(lastRank + 1);
			lastEventDelegate.parameters[2] = new EventDelegate.Parameter(MAX_RANKING_NUM);

			StageButton2D lastStageButton = lastObj.GetComponent<StageButton2D>();
			lastStageButton.onClick.Add(lastEventDelegate);
			this._IndexButtonDictionary.Add(buttonCount, lastStageButton);

			string lastButtonText = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventAtapon, 40), lastRank + 1);
			lastObj.GetComponentInChildren<UILabel>().text = lastButtonText;

			// A rank beyond every range goes last, after the open-ended button.
			if (rankFlag == false)
			{
				SetMyRankButton(myRank);
				rankFlag = true;
			}

			// Momentum is zeroed before Reposition so the rebuilt button grid does not keep
			// drifting.
			this._buttonScrollView.currentMomentum = Vector3.zero;
			this._buttonScrollGrid.Reposition();

			ChangeButton(this._selectButtonIndex);
		}

		/// <summary>
		/// Index 0 is treated as the my-rank request: the range widens to the full span and
		/// LoadRankingDataAndMoveMyRank fetches the user's page and scrolls to it. Any other index
		/// narrows nowMin and nowMax to the button's range and reloads from the page of its
		/// minimum.
		/// </summary>
		public override void OnButtonPressed(int index, int min, int max)
		{
			// 表示切り替え期間外の時にリストタップしても何もしない
			if (!CheckButtonEnable())
			{
				return;
			}

			int sharpPage;
			if (index != 0)
			{
				// 0以外ならば自分の順位のページ以外
				nowMin = min;
				nowMax = max;

				sharpPage = this.GetPageByRank(nowMin);
				StartCoroutine(this.LoadMedleyRankingData(sharpPage, true));

				ChangeButton(index);
			}
			else
			{
				int myRank;
				// 順位によってタブを切り替える
				if (this._ataponRankingType == AtaponRanking.eAtaponRankingType.EventPointRanking)
				{
					myRank = (int) SingletonMonoBehaviour<WorkDataManager>.instance.medleyUserData.medleyUserData.pointRank;
				}
				else
				{
					myRank = (int) SingletonMonoBehaviour<WorkDataManager>.instance.medleyUserData.medleyUserData.scoreRank;
				}

				// 最大最小値を全範囲にする
				this.nowMin = MIN_RANKING_NUM;
				this.nowMax = MAX_RANKING_NUM;

				// 自分の順位のページに移動する
				sharpPage = this.GetPageByRank(myRank);
				LoadRankingDataAndMoveMyRank(sharpPage, true);
			}

			// The key bounds are reset to the inverted pair that InitRanking also uses.
			this.nowDicKeyMin = MAX_RANKING_NUM;
			this.nowDicKeyMax = MIN_RANKING_NUM;
		}
	}
}
