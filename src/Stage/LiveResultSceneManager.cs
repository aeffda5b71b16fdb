/*
 * Drives the live result screen as a singleton: it queues the asset downloads the result panels
 * need, swaps panel prefabs under _viewAddObject, and plays the title animations.
 * SetStartLoadResource queues the shared data. CreateStartView builds the first panel and sets
 * _isFirst, so the next LoadData call and the next PreparedSceneStart call are skipped. ChangeView
 * records the next panel id and asks the current panel to end. When the panel reports back through
 * EndView, the manager either builds the recorded panel or, if PrepareEndView set _sceneOutFlag,
 * frees assets and leaves the scene. CreateTitleAnime must run before any Play*Title* method.
 */
using System;
using System.Collections.Generic;
using MELVEFEN.Main;
using UnityEngine;

namespace Stage
{
	public class LiveResultSceneManager : SingletonMonoBehaviour<LiveResultSceneManager>
	{
		#region 定数

		/// <summary>
		/// Applied as sortOffset to both title players, so they draw at the same offset.
		/// </summary>
		private const int ANIME_SORT_ORDER = 800;

		#region マスターデータ

		/// <summary>
		/// Resources paths for each panel, read by CreateStartView and EndView through the indexer.
		/// An id with no entry, such as eViewId.None, throws KeyNotFoundException there.
		/// </summary>
		public static readonly Dictionary<eViewId, string> SCENE_PREFAB_DATA = new Dictionary<eViewId, string>()
		{
			{ eViewId.Live_Result_Evaluation_Tutorial        , "Prefabs/View/LiveResult/LiveResultTutorialEvaluationPanel" }, // チュートリアルパネル
			{ eViewId.Live_Result_Evaluation             	, "Prefabs/View/LiveResult/LiveResultEvaluationMainPanel" }, // 判定パネル
			{ eViewId.Live_Result_Status                 	, "Prefabs/View/LiveResult/LiveResultStatusPanel" }, // ステータスパネル
			{ eViewId.Live_Result_Heart                  	, "Prefabs/View/LiveResult/LiveResultHeartPanel" }, // 絆パネル
			{ eViewId.Live_Result_Reward                 	, "Prefabs/View/LiveResult/LiveResultRewardPanel" }, // 報酬パネル
			{ eViewId.Live_Result_Party_Score            	, "Prefabs/View/Event/Party/PartyResultScorePanel" }, // パーティスコアパネル
			{ eViewId.Live_Result_Party_Point            	, "Prefabs/View/Event/Party/PartyResultPointPanel" }, // パーティアピールポイントパネル
			{ eViewId.Live_Result_Tour_Result            	, "Prefabs/View/LiveResult/LiveResultTourPanel" }, // ツアー結果パネル
        };

		#endregion

		#region アニメ

		/// <summary>
		/// Frame labels passed to MelvefenPlayer.Play; the loop label is also the label that
		/// SetLabelCallBackAllStr watches for the second start sound.
		/// </summary>
		private const string TITLE_ANIME_START_NAME = "in";
		private const string TITLE_ANIME_LOOP_NAME = "roop";
		private const string TITLE_ANIME_OUT_NAME = "out";
		private const string ANIME_TITLE_PATH = "Anime/LiveResult/pf_fl_lir_titleLiveSuccess_00";
		private const string ANIME_TOUR_TITLE_PATH = "Anime/Event/tour/pf_fl_eve_titleLiveTour_00";

		#endregion

		#endregion

		#region public enum
		/// <summary>
		/// None has no prefab entry, so it must never reach CreateStartView or an EndView swap.
		/// </summary>
		public enum eViewId
		{
			None,
			Live_Result_Evaluation_Tutorial,		//チュートリアル
			Live_Result_Evaluation,                 //判定パネル
			Live_Result_Status,                     //ステータスアップパネル
			Live_Result_Heart,                      //絆パネル
			Live_Result_Reward,                     //報酬パネル
			Live_Result_Party_Score,             	//パーティスコアパネル
			Live_Result_Party_Point,             	//パーティアピールポイントパネル
			Live_Result_Tour_Result,             	//ツアー結果パネル
		}
		#endregion

		#region プロパティ
		/// <summary>
		/// True from CreateStartView until the first PreparedSceneStart clears it; meanwhile
		/// LoadData does nothing and PreparedSceneStart does not start the panel. ChangeView also
		/// clears it.
		/// </summary>
		private bool _isFirst;
		/// <summary>
		/// Picks the EndView branch: true leaves the scene, false replaces the panel. Only
		/// PrepareEndView sets it; CreateStartView and ChangeView reset it.
		/// </summary>
		private bool _sceneOutFlag;
		/// <summary>
		/// The live panel; every forwarding call (FinishLoad, StartViewProcess, PrepareEndView,
		/// OnPushOsBackKey) goes to it, so it must exist before any of them runs.
		/// </summary>
		private LiveResultViewBase _viewBase;
		private MelvefenPlayer _titleAnime;      //アニメ
		/// <summary>
		/// The title animation's player, made by CreateTitleAnime; the evaluation tutorial plays its
		/// mask on it.
		/// </summary>
		public MelvefenPlayer titleAnime { get { return _titleAnime; } }
		private MelvefenPlayer _tourTitleAnime;  //ツアーアニメ
		/// <summary>
		/// Id of the panel EndView builds next; ChangeView updates it before the old panel has
		/// finished ending.
		/// </summary>
		private eViewId _currentViewId;
		/// <summary>
		/// Parent for panel instances; serialized, so it is expected to be assigned on the scene
		/// object.
		/// </summary>
		[SerializeField]
		private GameObject _viewAddObject;
		/// <summary>
		/// Parent for both title animation players built by CreateTitleAnime.
		/// </summary>
		[SerializeField]
		private GameObject _titleAnimeParentObject;
		#endregion

		#region public 関数
		// 各View用のロードデータを追加(ロード開始)
		public void SetStartLoadResource(TempData.LiveResultTempData.eResultType resultType = TempData.LiveResultTempData.eResultType.Normal)
		{
			// 全てのシーンで必要なデータのロード
			SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData("atlas_scene_livecommon.unity3d");
			SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData("atlas_scene_liveresult.unity3d");
			SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData("atlas_member.unity3d");

			// liveTemp holds the pre-live selection (unit cards, party users, supporter); tempData
			// holds the result payload (rewards, love, drops, rank change).
			var liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			var tempData = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;

			//プレイアブルカードのボイスのためダウンロードを追加
			{
				// The voice is taken from the playing card: in Party results that is the viewer's
				// entry in _partyUserList, otherwise slot 0 of the unit. With D3 a chara id of 7
				// gives "v/chara_007.acb".
				switch (resultType)
				{
					case TempData.LiveResultTempData.eResultType.Party:
						// The dictionary indexer throws if the viewer's id is not in the party
						// list.
						var cardData = SingletonMonoBehaviour<TempData>.instance.liveTemp._partyUserList[Cute.Certification.ViewerId].cardData;
						if (SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments.IsVoice(cardData.GetCharaId()))
						{
							SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData(string.Format("v/chara_{0:D3}.acb", cardData.GetCharaId()));

							// 号令登録
							LocalData.TitleCallCharacterSaveData tempTitleCallSaveData = SingletonMonoBehaviour<LocalData>.instance.titleCallCharacterSaveData;
							tempTitleCallSaveData.AddTitleCallChara(liveTemp._unitCardData[0].GetCharaId());
							tempTitleCallSaveData.Save();
						}
						break;
					default:
						if (SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments.IsVoice(liveTemp._unitCardData[0].GetCharaId()))
						{
							SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData(string.Format("v/chara_{0:D3}.acb", liveTemp._unitCardData[0].GetCharaId()));

							// 号令登録
							LocalData.TitleCallCharacterSaveData tempTitleCallSaveData = SingletonMonoBehaviour<LocalData>.instance.titleCallCharacterSaveData;
							tempTitleCallSaveData.AddTitleCallChara(liveTemp._unitCardData[0].GetCharaId());
							tempTitleCallSaveData.Save();
						}
						break;
				}
			}

			// 報酬にある楽曲のダウンロードを追加
			if (tempData._prpRewardList.Count > 0)
			{
				// Each reward id is looked up in masterPrpReward. AddLoadMusicData then ignores
				// entries that are not live or live-detail rewards.
				for (int i = 0; i < tempData._prpRewardList.Count; i++)
				{
					MasterPrpReward.PrpReward prpReward = SingletonMonoBehaviour<MasterDataManager>.instance.masterPrpReward.dictionary[tempData._prpRewardList[i]];
					// Reads exactly the first two rewardData entries; a reward with fewer entries
					// throws.
					for (int j = 0; j < 2; j++)
					{
						AddLoadMusicData((int)prpReward.rewardData[j].Type, (int)prpReward.rewardData[j].Id);
					}
				}
			}

			// プロデューサーランクアップ演出
			if (tempData._userUpdateInfo.beforeProducerRank != tempData._userUpdateInfo.afterProducerRank)
			{
				// Runs only when the rank changed. If the new rank has no master row, its music is
				// skipped, but the rank-up animation bundle is still queued.
				var userRank = SingletonMonoBehaviour<MasterDataManager>.instance.masterUserRank.Get((int)tempData._userUpdateInfo.afterProducerRank);
				if (userRank != null)
				{
					for (int i = 0; i < 2; i++)
					{
						AddLoadMusicData((int)userRank.rewardData[i].Type, (int)userRank.rewardData[i].Id);
					}
				}
				SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData("anime_fl_producerrankup_main_00.unity3d");
			}

			// 解放リストの楽曲のダウンロードを追加
			for (int i = 0; i < tempData._openList.Count; i++)
			{
				// Open-list entries reuse AddLoadMusicData, with category as the type and value as
				// the id.
				AddLoadMusicData((int)tempData._openList[i].category, (int)tempData._openList[i].value);
			}

			// 絆テキストとインセ、メモリアルアピールアニメ
			switch (resultType)
			{
				case TempData.LiveResultTempData.eResultType.Party:
					{
						// In Party results only the viewer's own card is checked for a love
						// milestone.
						var myPartyUser = liveTemp._partyUserList[Cute.Certification.ViewerId];
						var isAddLoveText = true;
						var loveData = new TempData.LiveResultTempData.LoveData();
						// 該当するデータを探す
						for (int i = 0; i < SingletonMonoBehaviour<TempData>.instance.liveResultTemp._loveList.Count; i++)
						{
							if (myPartyUser.cardSerialId == SingletonMonoBehaviour<TempData>.instance.liveResultTemp._loveList[i].serialId)
							{
								isAddLoveText = false;
								loveData = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._loveList[i];
								break;
							}
						}

						// Qualifies only if the card is in _loveList and this live crossed a
						// threshold: full max, or else half max when series id equals card id,
						// otherwise two thirds. For example, with max 60 and matching ids the
						// threshold is 30, so before 25 and after 32 qualifies. Multiplying before
						// dividing makes max 100 give 200/3 = 66.
						if (!isAddLoveText
							&& (loveData.afterLove >= myPartyUser.cardData.GetLoveMax() && loveData.beforeLove < myPartyUser.cardData.GetLoveMax()
								|| (myPartyUser.cardData.GetSeriesId() == myPartyUser.cardData.GetCardId() && loveData.afterLove >= myPartyUser.cardData.GetLoveMax() / 2 && loveData.beforeLove < myPartyUser.cardData.GetLoveMax() / 2
								|| myPartyUser.cardData.GetSeriesId() != myPartyUser.cardData.GetCardId() && loveData.afterLove >= myPartyUser.cardData.GetLoveMax() * 2 / 3 && loveData.beforeLove < myPartyUser.cardData.GetLoveMax() * 2 / 3)))
						{
							// インセボイスのダウンロードを追加
							if (SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments.IsVoice(myPartyUser.cardData.GetCardId()))
							{
								AddLoadData(string.Format("v/card_{0}.acb", myPartyUser.cardData.GetCardId()));
							}
							// インセアピールアニメのダウンロードを追加
							AddLoadData("anime_fl_sinaidomax_flowerpetal_00.unity3d");
							AddLoadData("anime_fl_sinaidomax_heart_00.unity3d");
							AddLoadData("anime_fl_sinaidomax_main_00.unity3d");
							// With D3 and D2, chara 12 in pose 3 gives
							// "chara_012_03_base.unity3d".
							AddLoadData(string.Format("chara_{0:D3}_{1:D2}_base.unity3d", myPartyUser.cardData.GetCharaId(), myPartyUser.cardData.GetPose()));
							// 絆テキスト
							AddLoadData("anime_fl_lir_poptitleshinaidomax_00.unity3d");
						}
					}
					break;
				case TempData.LiveResultTempData.eResultType.TourEnd:
				case TempData.LiveResultTempData.eResultType.TourBreak:
				default:
					// Checks unit slots 0 to 4, so _unitCardData must hold at least five cards.
					// Unlike the Party branch, this branch does not queue the love-text bundle.
					for (var i = 0; i < 5; i++)
					{
						var cardData = liveTemp._unitCardData[i];
						var isAddLoveText = true;
						var loveData = new TempData.LiveResultTempData.LoveData();
						// 該当するデータを探す
						for (var j = 0; j < tempData._loveList.Count; j++)
						{
							// The first matching serial id wins; later duplicates in _loveList are
							// not looked at.
							if (cardData.serialId == tempData._loveList[j].serialId)
							{
								isAddLoveText = false;
								loveData = tempData._loveList[j];
								break;
							}
						}

						if (!isAddLoveText
							&& (loveData.afterLove >= cardData.GetLoveMax() && loveData.beforeLove < cardData.GetLoveMax()
								|| (cardData.GetSeriesId() == cardData.GetCardId() && loveData.afterLove >= cardData.GetLoveMax() / 2 && loveData.beforeLove < cardData.GetLoveMax() / 2
								|| cardData.GetSeriesId() != cardData.GetCardId() && loveData.afterLove >= cardData.GetLoveMax() * 2 / 3 && loveData.beforeLove < cardData.GetLoveMax() * 2 / 3)))
						{
							// インセボイスのダウンロードを追加
							if (SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments.IsVoice(cardData.GetCardId()))
							{
								AddLoadData(string.Format("v/card_{0}.acb", cardData.GetCardId()));
							}
							// インセアピールアニメのダウンロードを追加
							AddLoadData("anime_fl_sinaidomax_flowerpetal_00.unity3d");
							AddLoadData("anime_fl_sinaidomax_heart_00.unity3d");
							AddLoadData("anime_fl_sinaidomax_main_00.unity3d");
							AddLoadData(string.Format("chara_{0:D3}_{1:D2}_base.unity3d", cardData.GetCharaId(), cardData.GetPose()));
						}
					}
					break;
			}

			// ドロップのガチャ演出で表示されるライブ開始時に選択したカードの号令ボイスのダウンロードを追加
			for (int i = 0; i < tempData._dropList.Count; i++)
			{
				var dropData = tempData._dropList[i];
				// Only drops whose rewardType is 6 and whose id has voice data get a card voice
				// file.
				if (dropData.rewardType == 6
				    && SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments.IsVoice(dropData.id))
				{
					AddLoadData(string.Format("v/card_{0}.acb", dropData.id));
				}
			}

			// ライブサポーターの号令ボイスのダウンロードを追加
			if (liveTemp._selectSupporterInfo.cardData != null
			&& SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments.IsVoice(liveTemp._selectSupporterInfo.cardData.GetCardId()))
			{
				// The null check on the supporter's card comes first, so a live without a
				// supporter adds nothing here.
				AddLoadData(string.Format("v/card_{0}.acb", liveTemp._selectSupporterInfo.cardData.GetCardId()));
			}

			// フォーカスカードのダウンロードを追加
			SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData("card_default.unity3d");

			// 絆報酬パネルで開くアトラスをダウンロードを追加
			SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData("atlas_detail.unity3d");

			// 結果パネルで使用するアトラスをダウンロードを追加
			SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData("atlas_friend.unity3d");
		}

		// タイトルアニメ作成
		public void CreateTitleAnime(TempData.LiveResultTempData.eResultType resultType)
		{
			// Builds both title players hidden and parented under _titleAnimeParentObject. A
			// prefab without a MelvefenPlayer gets one with isOneShot off. The tour player is
			// created only for TourEnd and TourBreak, so it stays null for other result types.
			var go = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(ANIME_TITLE_PATH)) as GameObject;
			_titleAnime           = go.GetComponent<MelvefenPlayer>();
			if (_titleAnime == null)
			{
				_titleAnime = go.AddComponent<MelvefenPlayer>();
				_titleAnime.isOneShot = false;
			}
			// Init runs on both found and added players before sortOffset, parenting, scale and
			// hiding.
			_titleAnime.Init("MOT_root");
			_titleAnime.sortOffset = ANIME_SORT_ORDER;
			GameObjectUtility.SetTransformParent(_titleAnime.gameObject, _titleAnimeParentObject.transform);
			_titleAnime.SetScale(Vector3.one);
			_titleAnime.gameObject.SetActive(false);
			if (resultType == TempData.LiveResultTempData.eResultType.TourEnd || resultType == TempData.LiveResultTempData.eResultType.TourBreak)
			{
				var anime = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(ANIME_TOUR_TITLE_PATH)) as GameObject;
				_tourTitleAnime       = anime.GetComponent<MelvefenPlayer>();
				if (_tourTitleAnime == null)
				{
					_tourTitleAnime = anime.AddComponent<MelvefenPlayer>();
					_tourTitleAnime.isOneShot = false;
				}
				_tourTitleAnime.Init("MOT_root");
				_tourTitleAnime.sortOffset = ANIME_SORT_ORDER;
				GameObjectUtility.SetTransformParent(_tourTitleAnime.gameObject, _titleAnimeParentObject.transform);
				_tourTitleAnime.SetScale(Vector3.one);
				_tourTitleAnime.gameObject.SetActive(false);
			}
		}
		// 最初のViewを作成
		public void CreateStartView(eViewId viewId)
		{
			// These flags make the first panel skip one LoadData call and one PreparedSceneStart
			// call.
			_isFirst        = true;
			_sceneOutFlag   = false;
			// NGUITools.AddChild parents the instance under _viewAddObject; EndView uses
			// Instantiate and sets parent and scale by hand instead.
			var viewObject  = NGUITools.AddChild(_viewAddObject, Resources.Load(SCENE_PREFAB_DATA[viewId]) as GameObject);
			_viewBase       = viewObject.GetComponent<LiveResultViewBase>();
			_currentViewId  = viewId;
			// The new panel queues its own resources into the shared download list.
			_viewBase.AddLoadResource();
		}

		// Viewを変更
		public void ChangeView(eViewId viewId)
		{
			// Asking for the panel already shown does nothing: no flags change and the panel is
			// not ended.
			if (_currentViewId == viewId)
			{
				return;
			}
			_currentViewId  = viewId;
			_isFirst        = false;
			_sceneOutFlag   = false;
			_currentViewId  = viewId;
			// Because _sceneOutFlag is now false, the panel's later EndView call swaps in
			// _currentViewId instead of leaving the scene.
			_viewBase.PrepareEndView();
		}

		// 各ViewのデータのDLを開始
		public void LoadData()
		{
			if (_isFirst)
			{
				return;
			}
			// FinishLoadData is passed as the completion callback, so the current panel gets
			// FinishLoad once the queued list is loaded.
			SingletonMonoBehaviour<LiveResultDownloadManager>.instance.LoadData(FinishLoadData);
		}

		// 各ViewのデータのDLが完了時に呼び出し
		public void FinishLoadData()
		{
			// 各Viewに読み込み終わったことを通知
			_viewBase.FinishLoad();
		}

		// DLしたデータをゲームに反映したら呼び出し
		public void PreparedSceneStart()
		{
			// The first call after CreateStartView only clears the flag; each later call starts
			// the current panel.
			if (_isFirst)
			{
				_isFirst = false;
				return;
			}

			_viewBase.StartViewProcess();
		}

		// Viewの(切り替え等の演出を含む)終了開始時
		public void PrepareEndView()
		{
			// Setting the flag first means the panel's EndView report leaves the scene instead of
			// building the next panel.
			_sceneOutFlag = true;
			_viewBase.PrepareEndView();
		}

		// Viewの(切り替え等の演出を含む)終了完了時
		public void EndView()
		{
			if (_sceneOutFlag)
			{
				// Queued assets are released before control returns to SceneManager.
				SingletonMonoBehaviour<LiveResultDownloadManager>.instance.RemoveAsset();
				SingletonMonoBehaviour<SceneManager>.instance.EndView();
			}
			else
			{
				// 古いパネルを消す
				Destroy(_viewBase.gameObject);
				// 新しくパネルを作る
				var viewObject = Instantiate(Resources.Load(SCENE_PREFAB_DATA[_currentViewId])) as GameObject;
				// Parenting by transform.parent keeps world values, so the scale is reset to one
				// right after.
				viewObject.transform.parent = _viewAddObject.transform;
				viewObject.transform.localScale = Vector3.one;
				_viewBase = viewObject.GetComponent<LiveResultViewBase>();
				// The replacement panel queues its resources, which starts the same load and start
				// cycle as the first panel, but without the _isFirst skip.
				_viewBase.AddLoadResource();
			}
		}

		// ダウンロードリストに読み込みデータを追加
		public void AddLoadData(string dataName)
		{
			// These public wrappers forward to the LiveResultDownloadManager singleton, so panels
			// can queue work through this manager.
			SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData(dataName);
		}

		// ダウンロードリストに生成するテクスチャ情報を追加
		public void AddLoadDataWithCreateTexture(LiveResultDownloadManager.eTextureType textureType, int id)
		{
			SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadDataWithTextureCreate(textureType, id);
		}

		// ダウンロードリストに読み込みデータを追加
		public void AddLoadDataList(List<string> dataList)
		{
			SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadDataList(dataList);
		}

		// ダウンロードリストに生成するテクスチャ情報を追加
		public void AddLoadDataListWithCreateTexture(LiveResultDownloadManager.eTextureType textureType, List<int> idList)
		{
			SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadDataListWithTextureCreate(textureType, idList);
		}

		/// <summary>
		/// タイトルアニメ再生
		/// </summary>
		/// <param name='callback'>
		/// コールバック
		/// </param>
		public void PlayTitleAnimation(System.Action callback)
		{
			// Rehearsal lives skip the sound and animation and run the callback at once; null is
			// tolerated only on that path.
			var liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			// ツアーのアニメは非表示
			if (_tourTitleAnime != null)
			{
				_tourTitleAnime.gameObject.SetActive(false);
			}

			// リハーサル以外
			if (!liveTemp._isRehearsal)
			{
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Live_Result_Start_1, false);
				// The motion is reset before the label callback is registered and the object is
				// shown.
				_titleAnime.SetMotion ("MOT_root", true);
				if (!SingletonMonoBehaviour<TempData>.instance.liveResultTemp._isAnimeSkip)
				{
					//アニメイベントを取りにいく
					FlashOperate.SetLabelCallBackAllStr(_titleAnime.motion, (seName) =>
					{
						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Live_Result_Start_2, false);
					}, FlMotionActionTypes.Start, TITLE_ANIME_LOOP_NAME, 3);
				}
				_titleAnime.gameObject.SetActive(true);
				// The callback runs through Play on the "in" label, after the player is active.
				_titleAnime.Play(TITLE_ANIME_START_NAME, callback);
			}
			else
			{
				callback?.Invoke();
			}
		}

		/// <summary>
		/// ツアータイトルアニメ再生
		/// </summary>
		/// <param name='callback'>
		/// コールバック
		/// </param>
		public void PlayTourTitleAnimation(System.Action callback)
		{
			// 通常は非表示
			_titleAnime.gameObject.SetActive(false);

			// Has no rehearsal check. _tourTitleAnime is null unless CreateTitleAnime ran with
			// TourEnd or TourBreak, so this path needs one of those types.
			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Live_Result_Start_1, false);
			_tourTitleAnime.SetMotion ("MOT_root", true);
			if (!SingletonMonoBehaviour<TempData>.instance.liveResultTemp._isAnimeSkip)
			{
				//アニメイベントを取りにいく
				FlashOperate.SetLabelCallBackAllStr(_tourTitleAnime.motion, (seName) =>
				{
					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Live_Result_Start_2, false);
				}, FlMotionActionTypes.Start, TITLE_ANIME_LOOP_NAME, 3);
			}
			_tourTitleAnime.gameObject.SetActive(true);
			_tourTitleAnime.Play(TITLE_ANIME_START_NAME, callback);
		}

		/// <summary>
		/// タイトルループアニメ再生
		/// </summary>
		public void PlayTitleLoopAnimation()
		{
			// Same setup as the intro, but it jumps to the loop label with no callback and no
			// first start sound.
			_titleAnime.SetMotion ("MOT_root", true);
			if (!SingletonMonoBehaviour<TempData>.instance.liveResultTemp._isAnimeSkip)
			{
				//アニメイベントを取りにいく
				FlashOperate.SetLabelCallBackAllStr(_titleAnime.motion, (seName) =>
				{
					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Live_Result_Start_2, false);
				}, FlMotionActionTypes.Start, TITLE_ANIME_LOOP_NAME, 3);
			}
			_titleAnime.gameObject.SetActive(true);
			_titleAnime.Play(TITLE_ANIME_LOOP_NAME);
		}

		/// <summary>
		/// ツアータイトルループアニメ再生
		/// </summary>
		public void PlayTourTitleLoopAnimation()
		{
			// 通常は非表示
			_titleAnime.gameObject.SetActive(false);

			// Hides the normal title, then repeats the loop setup on the tour player; it has the
			// same tour-only precondition.
			_tourTitleAnime.SetMotion ("MOT_root", true);
			if (!SingletonMonoBehaviour<TempData>.instance.liveResultTemp._isAnimeSkip)
			{
				//アニメイベントを取りにいく
				FlashOperate.SetLabelCallBackAllStr(_tourTitleAnime.motion, (seName) =>
				{
					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Live_Result_Start_2, false);
				}, FlMotionActionTypes.Start, TITLE_ANIME_LOOP_NAME, 3);
			}
			_tourTitleAnime.gameObject.SetActive(true);
			_tourTitleAnime.Play(TITLE_ANIME_LOOP_NAME);
		}

		/// <summary>
		/// タイトル閉じるアニメ再生
		/// </summary>
		public void PlayTitleOutAnimation()
		{
			// Plays the out label without hiding the object or resetting the motion.
			_titleAnime.Play(TITLE_ANIME_OUT_NAME);
		}

		/// <summary>
		/// ツアータイトル閉じるアニメ再生
		/// </summary>
		public void PlayTourTitleOutAnimation()
		{
			// Needs the tour player, which exists only for tour result types.
			_tourTitleAnime.Play(TITLE_ANIME_OUT_NAME);
		}

		#region  UIボタンイベント

		/// <summary>
		/// The OS back key is handled entirely by the current panel.
		/// </summary>
		public void OnPushOsBackKey()
		{
			_viewBase.OnPushOsBackKey();
		}

		#endregion
		#endregion

		#region private 関数

		/// <summary>
		/// Queues a song cue sheet and a score file for a live-data id or a live-detail id; any
		/// other type adds nothing. For example, musicDataId 12 and live id 5 give
		/// "l/song_0012.acb" and "musicscores_m005.bdb".
		/// </summary>
		private void AddLoadMusicData(int type,int id)
		{
			if (type == (int) MasterLiveData.LiveData.Type.LIVE)
			{
				MasterLiveData.LiveData liveData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData.dictionary[id];
				SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData(string.Format("l/song_{0:D4}.acb", liveData.musicDataId));
				SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData(string.Format("musicscores_m{0:D3}.bdb", liveData.id));
			}
			else if (type == (int) MasterLiveDetail.Type.LIVE_DETAIL)
			{
				// A live-detail id is first resolved to its liveDataId; a missing key in either
				// dictionary throws.
				MasterLiveDetail.LiveDetail liveDetail = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveDetail.dictionary[id];
				MasterLiveData.LiveData liveData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData.dictionary[liveDetail.liveDataId];
				SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData(string.Format("l/song_{0:D4}.acb", liveData.musicDataId));
				SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData(string.Format("musicscores_m{0:D3}.bdb", liveData.id));
			}
		}

		#endregion
	}
}
