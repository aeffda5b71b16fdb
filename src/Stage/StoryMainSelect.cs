/*
 * Drives the main-story selection list in two modes: a tens view with one plate per group of ten
 * released stories, and a ones view listing the stories of the chosen group. Init restores the
 * mode and group from shared TempData. SetupAssetBundleList fills _tempWorkStoryData and queues
 * thumbnails. InitScrollView and PlateSetData turn that list into plates in reverse order, so the
 * highest indexes come first. Choosing a tens plate or pressing back flips _mainStoryViewState,
 * retitles the bar and plays the scroll-out, whose handler loads thumbnails for the new mode
 * before fading; in the ones view a placeholder entry may be appended to the list and is removed
 * again on back.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

namespace Stage
{
	public class StoryMainSelect : StorySelectScrollViewBase
	{
		/// <summary>
		/// Maps each plate GameObject to its component; filled in InitPlate and read by
		/// PlateSetData through the object it is given.
		/// </summary>
		private Dictionary<GameObject, StoryMainListPlate> _plate;
		/// <summary>
		/// Selected group; group n covers list entries n*10 through n*10+9, e.g. 2 covers entries
		/// 20 to 29.
		/// </summary>
		private int _selectTensIndex;
		private MainStoryConsts.ViewState _mainStoryViewState;
		/// <summary>
		/// Plate count of the current view; in the ones view it includes the placeholder plate
		/// added by CheckInsertAnnouncePlate.
		/// </summary>
		private int _contentsCount;

		/// <summary>
		/// The single placeholder entry (id 0, status NONE) appended to _tempWorkStoryData, or
		/// null; any previous one is removed before a new one is added, and again on back.
		/// </summary>
		private WorkStoryData.StoryDetailData _dummyDetailData;

		private void Start()
		{
			Init();
		}


		protected override void Init()
		{
			_plate = new Dictionary<GameObject, StoryMainListPlate>();

			// 他のページからやってきた時、戻り先を初期化してやる必要がある
			TempData.StoryTempData storyTemp = SingletonMonoBehaviour<TempData>.instance.storyTemp;
			// Reads the return state saved by CallbackPlateSelect before leaving, then resets it
			// so a later entry from another page starts at the tens view, group 0.
			this._mainStoryViewState = storyTemp.mainStoryViewState;
			this._selectTensIndex = (int)storyTemp.selectTensIndex;
			// 戻り値を初期化
			storyTemp.mainStoryViewState = MainStoryConsts.ViewState.Tens;
			storyTemp.selectTensIndex = 0;

			base.Init();
		}


		protected override void SetupAssetBundleList()
		{
			_loadThumbnailIconPathDictionary = new System.Collections.Generic.Dictionary<int, string>();
			_loadedThumbnailIconDictionary = new System.Collections.Generic.Dictionary<int, Texture2D>();

			// デフォルトのアイコンを読み込みリストに追加
			_assetsList.Add(this.GetThumbnailAssetName(0));
			// ファイル名とIDをDictionaryに格納
			string defaultIconPath = this.GetThumbnailPath(0);
			// Id 0 is the default icon; entries with status VISIBLE use it instead of their own
			// dialog thumbnail.
			_loadThumbnailIconPathDictionary.Add(0, defaultIconPath);

			// 配布済みストーリーのDictionaryの数だけループ
			_tempWorkStoryData = _storyWork.GetReleasedMainStoryDataList();
			int loopCount = _tempWorkStoryData.Count;
			for (int i = 0; i < loopCount; i++)
			{
				WorkStoryData.StoryDetailData data = _tempWorkStoryData[i];

				// ダイアログIDを取得
				int dialogId = (int)data.data.dialogId;

				// 画像アセットの名称を取得
				string assetName = this.GetThumbnailAssetName(dialogId);

				// もしリストに文字列が格納されていなければ
				if (_downloadOnlyAssetList.Contains(assetName) == false)
				{
					// もし、_downloadOnlyAssetListに含まれていなければ
					_downloadOnlyAssetList.Add(assetName);
				}
			}

			// Called only after the list is filled, because CreateTitleText indexes
			// _tempWorkStoryData when restoring the ones view.
			SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarTitle(CreateTitleText());


			// アセットバンドル読み込み系各種準備
			base.SetupAssetBundleList();
		}




		/// <summary>
		/// LoadIconTexture is handed to the last reservation, or runs at once when no thumbnail is
		/// needed.
		/// </summary>
		public override void FinishLoad()
		{
			// 必要なサムネイルを予約処理に登録
			this.ReservedLoadThumbnailQue(CreateNecessaryThumbnailList(),
			() =>
			{
				// 仮アイコンを読み込み
				this.LoadIconTexture();
			});
		}

		// View処理開始
		public override void StartViewProcess()
		{
			base.StartViewProcess();
		}


		// スクロールビュー初期化
		protected override void InitScrollView()
		{
			// Ones view: the plate count comes from CheckInsertAnnouncePlate, which may append the
			// placeholder. Tens view: one plate per started group, e.g. 23 stories give
			// Ceiling(2.3) = 3 plates.
			if (_mainStoryViewState == MainStoryConsts.ViewState.Ones)
			{
				_contentsCount = CheckInsertAnnouncePlate();
				this.CreateScrollView(_contentsCount);
			}
			else
			{
				// 公開されているストーリー数から、プレート数をあらかじめ算出しておく
				int plateCount = (int)(Math.Ceiling((_tempWorkStoryData.Count / 10.0)));
				_contentsCount = plateCount;
				this.CreateScrollView(plateCount);
			}
		}


		/// <summary>
		/// 表示枠を越えた先にエリアが開放されていなければ挿入　管理コードの冗長は問答無用で捨ててる
		/// </summary>
		private int CheckInsertAnnouncePlate()
		{
			// Counts the selected group's entries, up to ten, and stops at the first entry whose
			// successor is not yet playable, adding one for the placeholder appended then.
			// Example: group 1 with 15 stories visits indexes 10 to 14; if entry 14 has
			// nextDetailId 0 the result is 5 + 1 = 6.
			int count = _tempWorkStoryData.Count;
			int start = _selectTensIndex * 10;
			int ret = 0;
			for (int i = start; i < count; ++i)
			{
				if (i >= start + 10)
				{
					break;
				}
				++ret;
				WorkStoryData.StoryDetailData data = _tempWorkStoryData[i];
				int nextDetailId = (int)data.data.nextDetailId;
				bool isInsert = false;

				// A successor counts as not playable when there is none (id 0), when it is in work
				// data but unreleased or its start date has not come, or when it is absent from
				// work data and its master entry is missing or unreleased.
				if (nextDetailId == 0)
				{
					isInsert = true;
				}
				else if (SingletonMonoBehaviour<WorkDataManager>.instance.storyData.dictionaryDetail.ContainsKey(nextDetailId) == true)
				{
					WorkStoryData.StoryDetailData nextData = SingletonMonoBehaviour<WorkDataManager>.instance.storyData.dictionaryDetail[nextDetailId];
					if (!nextData.data.isRelease)
					{
						isInsert = true;
					}
					//開始日付が未来の場合も挿入
					if (!nextData.CheckStartDate())
					{
						isInsert = true;
					}
				}
				else
				{
					MasterStoryDetail.StoryDetail masterDetail = SingletonMonoBehaviour<MasterDataManager>.instance.masterStoryDetail.Get(nextDetailId);
					if (masterDetail != null)
					{
						if (!masterDetail.isRelease)
						{
							isInsert = true;
						}
					}
					else
					{
						isInsert = true;
					}
				}

				if (isInsert)
				{
					// Only one placeholder may exist; the old one is removed before the new one
					// goes to the end of the list.
					if (_dummyDetailData != null)
					{
						_tempWorkStoryData.Remove(_dummyDetailData);
						_dummyDetailData = null;
					}
					//表示枠を越えた先にエリアが開放されていないので挿入
					_dummyDetailData = new WorkStoryData.StoryDetailData(0, StoryDefine.STATUS.NONE);
					_tempWorkStoryData.Add(_dummyDetailData);
					++ret;
					break;
				}
			}
			return ret;
		}

		protected override void InitPlate(GameObject clone)
		{
			// スクリプトの取得
			var plateScript = clone.GetComponent<StoryMainListPlate>();

			// スクリプトの参照を渡す
			plateScript.parentView = this;

			// 参照して使えるように格納しておく
			_plate.Add(clone, plateScript);
		}

		protected override void PlateSetData(GameObject plateObj, int dataIndex)
		{
			Texture2D icon = null;

			if (_mainStoryViewState == MainStoryConsts.ViewState.Ones)
			{
				// 計算
				int start = _selectTensIndex * 10;
				// Plates run in reverse: with start 10 and 6 contents, dataIndex 0 reads index 15
				// and dataIndex 5 reads index 10.
				int index = start + _contentsCount - dataIndex - 1;

				// 一の位ずつの情報
				WorkStoryData.StoryDetailData data = _tempWorkStoryData[index];

				// 仮対応 0で始まっていればダミーデータと判断する
				if (data.id != 0)
				{
					// Placeholder entries get no thumbnail. VISIBLE entries use default icon 0 and
					// the others use their dialog thumbnail; if it is not loaded yet the load is
					// reserved and the plate is set with a null icon this time.
					int thumnailDialogId = (data.status == StoryDefine.STATUS.VISIBLE ? 0 : (int)data.data.dialogId);

					//サムネイル画像を読み込む
					if (_loadedThumbnailIconDictionary.ContainsKey(thumnailDialogId))
					{
						icon = _loadedThumbnailIconDictionary[thumnailDialogId];
					}
					else
					{
						// ダイアログIDからプレートに設定するデフォルトアイコンの名称とロードパスを作成
						string thumbnailPath = this.GetThumbnailPath(thumnailDialogId);

						// 画像アセットの名称を取得
						string assetName = this.GetThumbnailAssetName(thumnailDialogId);

						this.ReservedLoadThumbnailQue(thumnailDialogId, assetName, thumbnailPath);
					}
				}

				// プレートに情報設定
				_plate[plateObj].SetOneStoryData(_tempWorkStoryData[index], this.CallbackPlateSelect, icon);
			}
			else
			{
				// 10の位ごとにプレートの情報登録！ 
				int plateCount = (int)(Math.Ceiling((_tempWorkStoryData.Count / 10.0)));
				// dataIndex 0 is the last group. With 23 stories plateCount is 3: dataIndex 0
				// gives liEnd 30 and start 20, and dataIndex 2 gives liEnd 10 and start 0.
				int liEnd = (plateCount - dataIndex) * 10;
				int start = liEnd - 10;
				// 先に発生させる
				WorkStoryData.StoryDetailData data = null;
				// count starts at the group's real end and loses one for each VISIBLE entry; data
				// ends as the last non-VISIBLE entry of the group.
				int count = Math.Min(_tempWorkStoryData.Count, liEnd);
				// 範囲で読めてるワークのコンディションを満たす最後が10の位の最終か、何もないか
				// 全然読めない場合は何もしちゃいけない
				for (int i = start; i < _tempWorkStoryData.Count; ++i)
				{
					if (i >= liEnd)
					{
						break;
					}
					if (_tempWorkStoryData[i].status != StoryDefine.STATUS.VISIBLE)
					{
						data = _tempWorkStoryData[i];
						continue;
					}
					else
					{
						--count; //実質除外
					}
				}
				// プレートのタイトル文字列取得
				string aTitle = (string)_tempWorkStoryData[start].data.title;
				string bTitle = string.Empty;
				// The second title appears only when count still reaches liEnd, that is when the
				// group has all ten entries and none of them is VISIBLE; otherwise bTitle stays
				// empty.
				if (count >= liEnd)
				{
					bTitle += (string)data.data.title;
				}
				string plateTitle = string.Format(
					SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Story0058),
					aTitle, bTitle);
				// When every entry in the group is VISIBLE, count falls to start and the first
				// entry supplies the thumbnail and the plate data.
				if (data == null && count == start)
				{
					data = _tempWorkStoryData[start];
				}

				// サムネイル画像を読み込む
				int dialogId = (int)data.data.dialogId;

				if (_loadedThumbnailIconDictionary.ContainsKey(dialogId) == true)
				{
					icon = _loadedThumbnailIconDictionary[dialogId];
				}
				else
				{
					// ダイアログIDからプレートに設定するデフォルトアイコンの名称とロードパスを作成
					string thumbnailPath = this.GetThumbnailPath(dialogId);

					// 画像アセットの名称を取得
					string assetName = this.GetThumbnailAssetName(dialogId);

					this.ReservedLoadThumbnailQue(dialogId, assetName, thumbnailPath);
				}

				// プレートに情報設定
				// ※ タップでページを切り替えるようにしました
                // positionは、NGUIの内部的な数値としてあげておくのが良かったかもしれないが、数値が変わりそうなら
                // indexを維持しなきゃいけないと思われるので、今ある機能でうまくできる方法に修正しておいた。
				int listIndex = plateCount - dataIndex - 1;
				// listIndex equals start / 10, the group number that OnPushTensMainStoryButton
				// later stores as _selectTensIndex; e.g. dataIndex 0 of 3 plates gives 2.
				_plate[plateObj].SetTensStoryData(listIndex, data, plateTitle, this.OnPushTensMainStoryButton, null);
			}
		}

		private string CreateTitleText()
		{
			// もし、ダイレクトに十の位一覧に入ってきていたら
			string searchTitle = StoryStaticText.GetStaticString(StaticText.TextId.Story0018);
			if (_mainStoryViewState == MainStoryConsts.ViewState.Ones)
			{
				// 一の位のストーリー詳細 表示処理
				int start = _selectTensIndex * 10;
				// end is the group's last existing index: group 1 with 15 stories gives end 14.
				// The second title is used only when end + 1 is a multiple of ten and that entry
				// is not VISIBLE, so a partial group shows only its first title.
				int end = Math.Min(_tempWorkStoryData.Count - 1, start + 10 - 1);

				string aTitle = (string)_tempWorkStoryData[start].data.title;
				string bTitle = string.Empty;
				if ((end+1) % 10 == 0 && _tempWorkStoryData[end].status != StoryDefine.STATUS.VISIBLE)
				{
					bTitle = (string)_tempWorkStoryData[end].data.title;
				}
				searchTitle += string.Format(
					SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Story0058),
					aTitle, bTitle);
			}
			return searchTitle;
		}

		// プレートが選択された時
		protected override void CallbackPlateSelect(StoryListPlateBase plate)
		{
			// 自分のIDを保持しておく（アセットバンドル処理ではPlateから取得できなくなる）
			int id = plate.storyDetailId;
			this._storyDetailId = id;

			// データを取得
			WorkStoryData.StoryDetailData data = this._storyWork.dictionaryDetail[id];


			//解放条件を表示
			if (data.status == StoryDefine.STATUS.VISIBLE)
			{
				// VISIBLE entries open the release-requirement popup instead of starting the
				// story.
				this.OpenReleaseRequirPopup(id);
			}
			else
			{
				// 戻り値のために情報を保持しておく
				TempData.StoryTempData storyTemp = SingletonMonoBehaviour<TempData>.instance.storyTemp;
				// Saving Ones and the group here lets Init restore this list when the scene is
				// entered again.
				storyTemp.mainStoryViewState = MainStoryConsts.ViewState.Ones;
				storyTemp.selectTensIndex = this._selectTensIndex;

				// 再生時にボイスファイルが必要な場合、ダウンロードのチェックを入れる
				this.CheckOpenVoiceDownloadPopup(() =>
				{
					// assetBundleが読み込みまで終了したらシーン移動
					plate.ChangeView();
				});
			}
		}

		/// <summary>
		/// 十の位の一選択時の処理
		/// </summary>
		public void OnPushTensMainStoryButton(int index, string title)
		{
			// The new state and index must be set before the scroll-out, since
			// CreateNecessaryThumbnailList and PlateSetData read them for the next list.
			_mainStoryViewState = MainStoryConsts.ViewState.Ones;
			_selectTensIndex = index;

			// 書き換えておきます
			SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarTitle(CreateTitleText());

			// 遷移
			this.PlayScrollViewSceneOut();
		}


		//スクロールビューのフェードアウト
		protected override void OnScrollViewSceneOut()
		{
			// ページレスステージマップ遷移の必要なイメージリストを読み込む
			ReservedLoadThumbnailQue(CreateNecessaryThumbnailList(), () =>
				{
					// スクロールビューのフェードアウトを実行
					base.OnScrollViewSceneOut();
				});
		}

		private List<int> CreateNecessaryThumbnailList()
		{
			List<int> result = new List<int>();
			if (_mainStoryViewState == MainStoryConsts.ViewState.Ones)
			{
				// Recomputed here because switching groups changes the count and may move the
				// placeholder.
				_contentsCount = CheckInsertAnnouncePlate();

				// 計算
				int start = _selectTensIndex * 10;
				// Only as many thumbnails as the scroll manager has plate objects are requested;
				// e.g. 6 contents with 5 plates requests the top 5, in the same reverse order as
				// PlateSetData.
				int createNum = _scrollManager._plateNumber;

				// 一の位ずつの情報
				int count = _contentsCount > createNum ? createNum : _contentsCount;
				for (int ii = 0; ii < count; ii++)
				{
					int index = start + _contentsCount - ii - 1;
					WorkStoryData.StoryDetailData data = _tempWorkStoryData[index];

					// 仮対応 0で始まっていればダミーデータと判断する
					if (data.id != 0)
					{
						int thumnailDialogId = (data.status == StoryDefine.STATUS.VISIBLE ? 0 : (int)data.data.dialogId);
						result.Add(thumnailDialogId);
					}
				}
			}
			else
			{
				// 10の位ずつの情報 とりあえず全部表示する
				for (int ii = 0; ii < _tempWorkStoryData.Count; ii++)
				{
					// The same placeholder and VISIBLE rules as the ones view decide which id is
					// added.
					int index = ii;
					if (index + 1 == 0 || index == _tempWorkStoryData.Count -1)
					{
						WorkStoryData.StoryDetailData data = _tempWorkStoryData[index];

						// 仮対応 0で始まっていればダミーデータと判断する
						if (data.id != 0)
						{
							int thumnailDialogId = (data.status == StoryDefine.STATUS.VISIBLE ? 0 : (int)data.data.dialogId);
							result.Add(thumnailDialogId);
						}
					}
				}
			}
			return result;

		}

		//戻るボタンを押したら
		public override void OnClickBackButton()
		{
			//spec 2のサムネイル区別対応
			if (_dummyDetailData != null)
			{
				// The placeholder is dropped before either branch, so the tens view and the
				// previous screen see the list without it.
				_tempWorkStoryData.Remove(_dummyDetailData);
				_dummyDetailData = null;
			}
			
			// 十の位一覧の場合は前の画面へ戻る。
			if (_mainStoryViewState == MainStoryConsts.ViewState.Tens)
			{
				base.OnClickBackButton();
			}
			// 一の位一覧の場合は十の位一覧へ戻る。
			else
			{
				// From the ones view, back returns to the tens view instead of leaving; the group
				// index is kept.
				this._mainStoryViewState = MainStoryConsts.ViewState.Tens;
				SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarTitle(CreateTitleText());
				this.PlayScrollViewSceneOut();
			}
		}


		// 画面終了時にスクロールバーとスクロールビューを消す
		public override void PrepareEndView()
		{
			base.PrepareEndView();
		}


		//予約づめ処理
		private void ReservedLoadThumbnailQue(List<int> idList, Action lastItemCallback)
		{
			// An empty list runs the callback at once, and the loop then does nothing.
			if (idList.Count == 0)
			{
				lastItemCallback();
			}
			for (int i = 0; i < idList.Count; i++)
			{
				string thumbnailPath = this.GetThumbnailPath(idList[i]);
				string assetName = this.GetThumbnailAssetName(idList[i]);

				// Only the last id carries the callback, so it is tied to the final reservation.
				if (i == idList.Count - 1)
				{
					this.ReservedLoadThumbnailQue(idList[i], assetName, thumbnailPath, lastItemCallback);
				}
				else
				{
					this.ReservedLoadThumbnailQue(idList[i], assetName, thumbnailPath);
				}
			}
		}

	}
}
