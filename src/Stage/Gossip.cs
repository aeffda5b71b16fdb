/*
 * Shows the list of gossip and comic entries, grouped by character, with a completion count and an
 * attribute filter. Start runs once per view: it queries the server, then builds one entry per
 * character from the master tips table. It counts all and already-checked tips and preloads every
 * thumbnail and icon texture before the scroll list is built. ResetFilterData and
 * ChangeGossipViewType resize the wrap scroll list, and SetPlateData fills each plate from the
 * filtered list of the current view, so the list count and the indexed list must always match.
 * Reading an entry marks it in local save data, which is saved when the view ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	/// <summary>
	/// 噂話.
	/// </summary>
	public class Gossip : ViewBaseWithPopupManage
	{
		/// <summary>
		/// The first argument is the comic's charaId and the second is a 1-based page index. For
		/// example, charaId 12 and page 1 give "Comic/012/comic_012_01_s".
		/// </summary>
		const string COMIC_S_ASSET_PATH = "Comic/{0:D3}/comic_{0:D3}_{1:D2}_s";
		const string COMIC_M_ASSET_PATH = "Comic/{0:D3}/comic_{0:D3}_{1:D2}_m";
		const string COMIC_S_ASSET_NAME = "comic_{0:D3}_{1:D2}_s.unity3d";
		const string COMIC_M_ASSET_NAME = "comic_{0:D3}_{1:D2}_m.unity3d";
		/// <summary>
		/// For example, charaId 7 gives "Chara/007/icon/chara_icon_007", and the file name below
		/// gives "chara_icon_007.unity3d".
		/// </summary>
		const string CHARA_ICON_PATH = "Chara/{0:000}/icon/chara_icon_{0:000}"; /** 読み込みパス */
		const string CHARA_ICON_FILENAME = "chara_icon_{0:000}.unity3d"; /** アトラス名 */
		/// <summary>
		/// Height passed to the filter popup each time it is opened.
		/// </summary>
		const float HEIGHT_FILTER_POPUP = 398f;

		private MasterTips _masterTips;

		/// <summary>
		/// ラップさせるスクロールマネージャー
		/// </summary>
		[SerializeField]
		private WrapScrollManager _wrapScrollManager;

		/// <summary>
		/// コンプリートのパーセンテージ
		/// </summary>
		[SerializeField]
		private UILabel _labelCompletePercent;

		/// <summary>
		/// カンプリートしてるかどうか
		/// </summary>
		[SerializeField]
		private UILabel _labelComplete;

		[SerializeField]
		private Popup _instanceReadGossipPopupDialog;

		[SerializeField]
		private Popup _instanceReadComicPopupDialog; 

		/// <summary>
		/// 準備が出来ているかどうか
		/// </summary>
		private bool started = false;

		/// <summary>
		/// 0が漫画で1が噂
		/// </summary>
		private GossipViewType _gossipViewType = GossipViewType.Comic;

		//全ての噂の数
		private int _allGossipNum;
		//全ての漫画の数
		private int _allComicNum;
		//チェックしてある噂の数
		private int _checkGossipNum;
		//チェックしてある漫画の数
		private int _checkComicNum;

		/// <summary>
		/// Full, sorted lists built once in Start. The filtered copies below are rebuilt from these
		/// on every filter change, so filtering never loses entries.
		/// </summary>
		private List<GossipData> _gossipList = new List<GossipData>();
		private List<GossipData> _comicList = new List<GossipData>();
		
		/// <summary>
		/// The lists the scroll view actually indexes. Each count is passed to RecreateScrollView.
		/// </summary>
		private List<GossipData> _filteredGossipList = new List<GossipData>();
		private List<GossipData> _filteredComicList = new List<GossipData>();

		[SerializeField]
		public TexturePool _texturePool;

		[SerializeField]
		public GossipFilterPopupDialog _instanceGossipFilterPopupDialog;

		/// <summary>
		/// Starts as All, the enum's default value, so no entries are removed until a filter is
		/// chosen in the popup.
		/// </summary>
		private AttributeType _attributeFilterType;

		[SerializeField]
		private GameObject _tutorialTextureManagerOrigin;
		private TutorialTextureManager _tutorialManager;
		/// <summary>
		/// Set while a comic's large texture is loading. It blocks a second comic tap and the
		/// filter popup until the popup opens.
		/// </summary>
		private bool _openingDetailPopup = false;
		/// <summary>
		/// True from the moment the tutorial opens until FinishTutorial runs. While true, the OS
		/// back key is ignored.
		/// </summary>
		private bool _isTutorial = false;

		/// <summary>
		/// One entry per character. gossipId is the first tip key seen for that character, and
		/// gossips holds every tip key for that character in the order they were enumerated.
		/// </summary>
		public class GossipData
		{
			public int charaId;
			public int gossipId;
			public List<int> gossips;
		}

		public enum GossipViewType
		{
		    Comic, //漫画
			Uwasa, //噂
		}

		public enum AttributeType
		{
			All, //全て
			Cute, //Cute
			Cool, //Cool
			Passion, //Passion
			None, //無し
			Other, //その他
		}

		/// <summary>
		/// Runs before Start and caches the master tips table that Start reads.
		/// </summary>
		void Awake()
		{
			SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarTitle(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Gossip0001));
			SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarExplain(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Gossip0002));
			this._masterTips = SingletonMonoBehaviour<MasterDataManager>.instance.masterTips;
		}

		/// <summary>
		/// The yields make the server call finish before the master data is read, and make every
		/// texture load before the scroll list is created. started is set last, so toggle events
		/// before then do nothing.
		/// </summary>
		private IEnumerator Start()
		{
			Init();

			if (IsTutorialView())
			{
				this._tutorialManager = NGUITools.AddChild(base.gameObject, this._tutorialTextureManagerOrigin).GetComponent<TutorialTextureManager>();
				this._tutorialManager.Create();
				this._tutorialManager.Init(TutorialTextureView.TutorialId.OtherGossipCollectionTop);
				this._tutorialManager.StartLoad();
			}
			LocalData.GossipSaveData gossipSaveData = SingletonMonoBehaviour<LocalData>.instance.gossipSaveData;
			// 念の為ロードしておく
			gossipSaveData.Load();

			//サーバー問い合わせ（サーバーからDBを見てくる）
			yield return StartCoroutine(this.AddUserTips());

			//このシーンに使うアトラスを指定
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("atlas_commonnew.unity3d");
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("atlas_gossip.unity3d");

			// Keyed by the tip's value (the character id), so all tips of one character merge into
			// a single GossipData.
			Dictionary<int, GossipData> _gossipDictionary = new Dictionary<int, GossipData>();
			Dictionary<int, GossipData> _comicDictionary = new Dictionary<int, GossipData>();

			//噂と漫画の数を数える
			foreach (KeyValuePair<int, MasterTips.Tips> data in this._masterTips.dictionary)
			{
				if (data.Value.type == MasterTips.eTipsType.Chara)
				{
					if (_gossipDictionary.ContainsKey((int)data.Value.value))
					{
						_gossipDictionary[(int)data.Value.value].gossips.Add(data.Key);
					}
					else
					{
						GossipData gossip = new GossipData();
						gossip.charaId = (int)data.Value.value;
						// Only the first tip seen for a character becomes gossipId. Later tips are
						// only appended to gossips.
						gossip.gossipId = data.Key;
						gossip.gossips = new List<int>();
						gossip.gossips.Add(data.Key);
						_gossipDictionary[(int)data.Value.value] = gossip;
					}
				}
				else if (data.Value.type == MasterTips.eTipsType.Commic)
				{
					if (_comicDictionary.ContainsKey((int)data.Value.value))
					{
						_comicDictionary[(int)data.Value.value].gossips.Add(data.Key);
					}
					else
					{
						GossipData gossip = new GossipData();
						gossip.charaId = (int)data.Value.value;
						gossip.gossipId = data.Key;
						gossip.gossips = new List<int>();
						gossip.gossips.Add(data.Key);
						_comicDictionary[(int)data.Value.value] = gossip;
					}
				}
			}

			// Sorting happens once here. ResetFilterData copies these lists and removes from them,
			// so the filtered lists keep this order.
			this._gossipList = new List<GossipData>(_gossipDictionary.Values);
			this._gossipList.Sort(CompareGossipData);
			this._comicList = new List<GossipData>(_comicDictionary.Values);
			this._comicList.Sort(CompareGossipData);

			// Totals count tips, not characters. A character with three tips adds 3.
			foreach(KeyValuePair<int, MasterTips.Tips> data in this._masterTips.dictionary)
			{
				//噂の数を数える
				if (data.Value.type  == MasterTips.eTipsType.Chara)
				{
					this._allGossipNum++;
				}
				//漫画の数を数える
				else if (data.Value.type  == MasterTips.eTipsType.Commic)
				{
					this._allComicNum++;
				}
			}
			
			// Keys in the save data are strings, so each is parsed back to a tip id. Saved ids no
			// longer present in the master table are skipped, so a checked count never exceeds its
			// total.
			foreach(KeyValuePair<string, bool> data in SingletonMonoBehaviour<LocalData>.instance.gossipSaveData._checkedGossipDictionary)
			{
				MasterTips.Tips tips;
				if(this._masterTips.dictionary.TryGetValue(int.Parse(data.Key), out tips))
				{
					//チェック（読んだ）してる噂の数　
					if (tips.type == MasterTips.eTipsType.Chara)
					{
						this._checkGossipNum++;
					}
					//チェックしてる漫画の数
					else if (tips.type == MasterTips.eTipsType.Commic)
					{
						this._checkComicNum++;
					}
				}
			}

			// Runs after both counters are complete and uses the default Comic view.
			SetCompleteText();

			//テクスチャを読み込む
			List<string> pathList = new List<string>();
            List<string> nameList = new List<string>();

			// Collects one small comic texture per tip of each character. pathList and nameList
			// stay parallel because both are appended only together.
			for (int i = 0; i < _comicList.Count; i++)
			{
				for (int j = 0; j < _comicList[i].gossips.Count; j++)
				{
					// The page number is the tip's position in gossips plus one, matching
					// button_index + 1 in OnComicPressed.
					string texturePath = string.Format(COMIC_S_ASSET_PATH, _comicList[i].charaId, j + 1);
					string textureName = string.Format(COMIC_S_ASSET_NAME, _comicList[i].charaId, j + 1);

					// The Contains check skips repeats, so a character in both lists has its icon
					// loaded only once.
					if (!pathList.Contains(texturePath))
					{
						pathList.Add(texturePath);
						nameList.Add(textureName);
					}
				}
			}

			for (int i = 0; i < _comicList.Count; i++)
			{
				string textureName = string.Format("{0}", string.Format(CHARA_ICON_FILENAME, _comicList[i].charaId));
				string texturePath = string.Format("{0}", string.Format(CHARA_ICON_PATH, _comicList[i].charaId));

				if (!pathList.Contains(texturePath))
				{
					pathList.Add(texturePath);
					nameList.Add(textureName);
				}
			}

			for (int i = 0; i < _gossipList.Count; i++)
			{
				string textureName = string.Format("{0}", string.Format(CHARA_ICON_FILENAME, _gossipList[i].charaId));
				string texturePath = string.Format("{0}", string.Format(CHARA_ICON_PATH, _gossipList[i].charaId));

				if (!pathList.Contains(texturePath))
				{
					pathList.Add(texturePath);
					nameList.Add(textureName);
				}
			}

			// Every texture is loaded into the pool here, before any plate can ask for one.
			yield return StartCoroutine(_texturePool.CoroutineLoadTextureListToPool(nameList, pathList));

			// Created empty. ResetFilterData below gives it the real count for the current view.
			this._wrapScrollManager.CreateList(0, new WrapScrollManager.InitPlate(InitPlate), new WrapScrollManager.PlateSetData(SetPlateData));			

			ResetFilterData();

			SingletonMonoBehaviour<SceneManager>.instance.StartLoad();

			// From here on, toggle events switch the view.
			started = true;
		}

		/// <summary>
		/// 噂話のデータをソート.
		/// </summary>
		int CompareGossipData(GossipData a, GossipData b)
		{
			// Orders characters by attribute and then by kana name. Characters missing from master
			// data go to the end.
			Dictionary<int, MasterCharaData.CharaData> dic = SingletonMonoBehaviour<MasterDataManager>.instance.masterCharaData.dictionary;

			MasterCharaData.CharaData aChara = null;
			MasterCharaData.CharaData bChara = null;
			if (dic.ContainsKey(a.charaId))
			{
				aChara = dic[a.charaId];
			}
			else
			{
				// If a's character is missing, this returns 1 without looking at b.
				return 1;
			}

			if (dic.ContainsKey(b.charaId))
			{
				bChara = dic[b.charaId];
			}
			else
			{
				return -1;
			}

			// An attribute of 0 is treated as 5, so it sorts after values 1 through 4.
			int attr1 = (int)aChara.attribute;
			if (attr1 == 0)
			{
				attr1 = 5;
			}
			int attr2 = (int)bChara.attribute;
			if (attr2 == 0)
			{
				attr2 = 5;
			}

			if (attr1 != attr2)
			{
				// For example, attributes 1 and 3 give -2, so the entry with attribute 1 comes
				// first.
				return attr1 - attr2;
			}
			else
			{
				return string.Compare((string)aChara.nameKana, (string)bChara.nameKana);
			}
		}

        /// <summary>
        /// フィルターデータをリセット
        /// </summary>
		private void ResetFilterData()
		{
			// Always restarts from the full lists, so switching from one filter to another never
			// compounds.
			_filteredGossipList = new List<GossipData>(_gossipList);
			_filteredComicList = new List<GossipData>(_comicList);

			// All and None leave both lists whole. Cute, Cool and Passion keep only the matching
			// attribute.
			if (_attributeFilterType == AttributeType.Cute || _attributeFilterType == AttributeType.Cool || _attributeFilterType == AttributeType.Passion)
			{
				FilterAttribute(_attributeFilterType);
			}
			else if (_attributeFilterType == AttributeType.Other)
			{
				Dictionary<int, MasterCharaData.CharaData> dic = SingletonMonoBehaviour<MasterDataManager>.instance.masterCharaData.dictionary;
				// Other keeps characters whose attribute is not 1, 2 or 3, including those missing
				// from master data, which count as 0. Reverse iteration keeps RemoveAt from
				// shifting entries not yet visited.
				for (int i = _filteredGossipList.Count - 1; i >= 0; i--)
				{
					int attr = dic.ContainsKey(_filteredGossipList[i].charaId) ? (int)dic[_filteredGossipList[i].charaId].attribute : 0;
					if (attr == 1 || attr == 2 || attr == 3)
					{
						_filteredGossipList.RemoveAt(i);
					}
				}
				for (int i = _filteredComicList.Count - 1; i >= 0; i--)
				{
					int attr = dic.ContainsKey(_filteredComicList[i].charaId) ? (int)dic[_filteredComicList[i].charaId].attribute : 0;
					if (attr == 1 || attr == 2 || attr == 3)
					{
						_filteredComicList.RemoveAt(i);
					}
				}
			}
			
			// Rebuilds the scroll view for the current view only. The other list is already
			// filtered for when the view switches.
			if(_gossipViewType == GossipViewType.Comic)
			{
				this._wrapScrollManager.RecreateScrollView(_filteredComicList.Count, true);
			}
			else
			{
				this._wrapScrollManager.RecreateScrollView(_filteredGossipList.Count, true);
			}
		}

		/// <summary>
		/// Compares the character's numeric attribute with the enum's number: Cute is 1, Cool is 2
		/// and Passion is 3. Characters missing from master data are removed.
		/// </summary>
		private void FilterAttribute(AttributeType filterType)
		{
			Dictionary<int, MasterCharaData.CharaData> dic = SingletonMonoBehaviour<MasterDataManager>.instance.masterCharaData.dictionary;
			for (int i = _filteredGossipList.Count - 1; i >= 0; i--)
			{
				if (!dic.ContainsKey(_filteredGossipList[i].charaId) || (int)dic[_filteredGossipList[i].charaId].attribute != (int)filterType)
				{
					_filteredGossipList.RemoveAt(i);
				}
			}
			for (int i = _filteredComicList.Count - 1; i >= 0; i--)
			{
				if (!dic.ContainsKey(_filteredComicList[i].charaId) || (int)dic[_filteredComicList[i].charaId].attribute != (int)filterType)
				{
					_filteredComicList.RemoveAt(i);
				}
			}
		}

        /// <summary>
        /// 漫画か噂かのタイプを変更
        /// changeTypeに変更
        /// </summary>
        /// <param name="changeType">Gossip.GossipViewType.Comic か Gossip.GossipViewType.Uwasaのどちらか</param>
		private void ChangeGossipViewType(GossipViewType changeType)
		{
			// Returns early when the type is unchanged, so a repeated toggle event does not
			// rebuild the list.
			if (_gossipViewType == changeType)
			{
				return;
			}

			_gossipViewType = changeType;

			SetCompleteText();

			if (_gossipViewType == GossipViewType.Comic)
			{
				this._wrapScrollManager.RecreateScrollView(_filteredComicList.Count, true);
			}
			else
			{
				this._wrapScrollManager.RecreateScrollView(_filteredGossipList.Count, true);
			}
		}

        /// <summary>
        /// 完成パーセンテージテキストを設定する
        /// </summary>
		public void SetCompleteText()
		{
			// Both branches show checked over total and a rounded percentage, each with its own
			// static text format.
			if (_gossipViewType == GossipViewType.Comic)
			{
				this._labelComplete.text = _checkComicNum.ToString("##0") + "/" + _allComicNum.ToString("##0");

				int percent = 0;

				// A checked count above zero implies at least one tip of that type in master data,
				// so the total divided by here is never zero.
				if (_checkComicNum > 0)
				{
					// For example, 3 of 7 read gives 42.857, which rounds to 43.
					percent = Mathf.RoundToInt(((float)_checkComicNum/(float)_allComicNum) * 100);
				}

				this._labelCompletePercent.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Gossip0008), percent);
			}
			else
			{
				this._labelComplete.text = _checkGossipNum.ToString("##0") + "/" + _allGossipNum.ToString("##0");

				int percent = 0;

				if (_checkGossipNum > 0)
				{
					percent = Mathf.RoundToInt(((float)_checkGossipNum/(float)_allGossipNum) * 100);
				}

				this._labelCompletePercent.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Gossip0004), percent);
			}
		}

		public override void FinishLoad()
		{
			// The rest runs in the atlas-load callback, after the gossip atlas is available.
			SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlas("Atlas/Gossip/Gossip", delegate()
			{
				// Deactivating and reactivating the object makes its components run OnDisable and
				// OnEnable again, now with the atlas loaded.
				this.gameObject.SetActive(false);
				this.gameObject.SetActive(true);
				base.FinishLoad();

				// チュートリアル中かどうかを判定
				if (IsTutorialView())
				{
					this._tutorialManager.FinishLoad();
					this._tutorialManager.Open(FinishTutorial);
					// The tutorial is marked finished and saved as soon as it opens, so it shows
					// only once even if closed early.
					SingletonMonoBehaviour<LocalData>.instance.tutorialData.SetTutorialFinish(TutorialDefine.eTutorialHelp.Uwasa, true);
					SingletonMonoBehaviour<LocalData>.instance.tutorialData.Save();
					_isTutorial = true;
				}
				else
				{
					CheckMissionReward();
				}
			}, null, true);
		}

		/// <summary>
		/// Called when the tutorial closes. The mission reward check waits until then so the two do
		/// not overlap.
		/// </summary>
		void FinishTutorial()
		{
			// チュートリアル終了
			this._isTutorial = false;
			CheckMissionReward();
		}

		/// <summary>
		/// Unloads the atlas that FinishLoad loaded.
		/// </summary>
		public override void FinishLoadFadeIn()
		{
			SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlas("Atlas/Gossip/Gossip");

			base.FinishLoadFadeIn();
		}

		public override void OnClickBackButton()
		{
			base.OnClickBackButton();
			this.ChangeView(StageSceneDefine.eViewId.Menu_Top);
		}

		public override void PrepareEndView()
		{
			// Every entry is marked read and saved once, when leaving the view.
			SingletonMonoBehaviour<LocalData>.instance.gossipSaveData.AllRead();
			SingletonMonoBehaviour<LocalData>.instance.gossipSaveData.Save();

			base.PrepareEndView();
		}

		protected override void EndView ()
		{
            // Frees every texture that Start and OnComicPressed loaded into the pool.
            _texturePool.RemoveAllAsset();

            // 既存処理続行
            base.EndView();
		}

		/// <summary>
		/// Sends the tip request and waits for Connect to finish.
		/// </summary>
		private IEnumerator AddUserTips()
		{
			AddUserTipsTask task = new  AddUserTipsTask();
			task.SetParameter();

			yield return this.StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task));
		}

		/// <summary>
		/// Dispatches on the pressed object's name.
		/// </summary>
		public void OnButtonPressed(Object button)
		{
			switch (button.name)
			{
			case "OpenFilterButton":
				// The filter popup cannot open while a comic texture is loading.
				if (_openingDetailPopup)
				{
					return;
				}
				Popup popupFilter = _instanceGossipFilterPopupDialog.GetComponent<Popup>();
				popupFilter.height = HEIGHT_FILTER_POPUP;
				popupFilter.buttonType = Popup.eButtonType.SEARCH_CANCEL;
				// These callbacks are found by method name, so renaming CloseSearchPopup or
				// DecideSearchPopup breaks the buttons.
				EventDelegate closePopupCallback = new EventDelegate(this, "CloseSearchPopup");
				popupFilter.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, closePopupCallback);
				EventDelegate decidePopupCallback = new EventDelegate(this, "DecideSearchPopup");
				popupFilter.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, decidePopupCallback);
				_instanceGossipFilterPopupDialog.Init();
				// Init makes the toggles snap into place while the popup opens. Once it has
				// opened, they return to animated tweens.
				_instanceGossipFilterPopupDialog.GetComponent<Popup>().SetCallbackFuncAfterOpningPopup(
					() => _instanceGossipFilterPopupDialog.SetTogglesInstantTween(false));
				popupFilter.Open();
				break;
			}
		}

        /// <summary>
        /// 検索ポップアップを閉じるコールバック
        /// </summary>
		public void CloseSearchPopup()
		{
			_instanceGossipFilterPopupDialog.CancelFilterType();
			this._instanceGossipFilterPopupDialog.GetComponent<Popup>().Close();
		}

        /// <summary>
        /// 検索ポップアップを決定するコールバック
        /// </summary>
		public void DecideSearchPopup()
		{
			// Copies the popup's choice before closing, then refilters both lists from scratch.
			_attributeFilterType = _instanceGossipFilterPopupDialog._attributeFilterType;
			this._instanceGossipFilterPopupDialog.GetComponent<Popup>().Close();
			ResetFilterData();
		}

		public void OnToggleChanged(UIToggle toggle)
		{
			switch(toggle.gameObject.name)
			{
			// The one toggle drives both views: on means Comic, and off means Uwasa.
			case "ToggleComic":
				if(toggle.value == true)
				{
					if(started)
					{
						//切り替えSE
                        SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Decide_1);
						ChangeGossipViewType(GossipViewType.Comic);
					}
				}
				else
				{
					if(started == true)
					{
						//切り替えSE
						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Decide_1);
						ChangeGossipViewType(GossipViewType.Uwasa);
					}
				}
				break;
			}
		}

		void InitPlate(GameObject plate)
		{
			plate.GetComponent<GossipPlate>().Init(this);
		}

		/// <summary>
		/// index is valid only because the scroll view was created with the count of the same
		/// filtered list the current view uses.
		/// </summary>
		void SetPlateData(GameObject obj, int index)
		{
			if(_gossipViewType == GossipViewType.Comic)
			{
				obj.GetComponent<GossipPlate>().SetGossipData(_filteredComicList[index], _gossipViewType, this);
			}
			else
			{
				obj.GetComponent<GossipPlate>().SetGossipData(_filteredGossipList[index], _gossipViewType, this);
			}
		}

		/// <summary>
		/// Opens the read popup for one tip, then marks it read and clears its new badge. The
		/// completion counters are not updated here; Start alone computes them.
		/// </summary>
		public void OnGossipPressed(GossipPlate gossipPlate, int button_index)
		{
			this._instanceReadGossipPopupDialog.GetComponent<ReadGossipPopupDialog>().SetData(gossipPlate._gossipData, button_index, this);
			this._instanceReadGossipPopupDialog.height = 293f;
			
			this._instanceReadGossipPopupDialog.buttonType = Popup.eButtonType.CLOSE;
			EventDelegate callback = new  EventDelegate(this._instanceReadGossipPopupDialog, "Close");
			this._instanceReadGossipPopupDialog.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, callback);
			// The tip is marked read as the popup opens.
			this._instanceReadGossipPopupDialog.Open();
			//Localデータにデータセット.
			SingletonMonoBehaviour<LocalData>.instance.gossipSaveData.Read(gossipPlate._gossipData.gossips[button_index]);
			//new表示を消す.
			gossipPlate.RemoveNew(button_index);
		}

		/// <summary>
		/// Marks the tip read at once, but waits to open the popup until the large texture is in
		/// the pool.
		/// </summary>
		public void OnComicPressed(GossipPlate gossipPlate, int button_index)
		{
			if (_openingDetailPopup)
			{
				return;
			}

			_openingDetailPopup = true;

			this._instanceReadComicPopupDialog.GetComponent<ReadComicPopupDialog>().SetData(gossipPlate._gossipData, button_index, this);
			this._instanceReadComicPopupDialog.height = 473f;

			this._instanceReadComicPopupDialog.buttonType = Popup.eButtonType.CLOSE;
			EventDelegate callback = new  EventDelegate(this._instanceReadComicPopupDialog, "Close");
			this._instanceReadComicPopupDialog.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, callback);

			//ポップアップを開くときに、テクスチャを読み込む
			string textureName = string.Format(COMIC_M_ASSET_NAME, gossipPlate._gossipData.charaId, (button_index + 1));
			// The page is button_index + 1. For example, index 0 of charaId 12 gives
			// "Comic/012/comic_012_01_m".
			string texturePath = string.Format(COMIC_M_ASSET_PATH, gossipPlate._gossipData.charaId, (button_index + 1));

			// The callback clears the busy flag whether or not the popup opens.
			_texturePool.LoadTextureToPool(textureName, texturePath, delegate()
			{
				_openingDetailPopup = false;
				//テクスチャをプールから貼る前に、ポップアップを開くと
				//テクスチャが張っていないnullの状態でポップアップが開いて見た目が悪くなる
				//なので、テクスチャを呼んでから見栄えよくポップアップを開く
				if (_gossipViewType == GossipViewType.Comic)
				{
					// Opens only if the view is still Comic when loading finishes.
					this._instanceReadComicPopupDialog.Open();
				}
			});

			//Localデータにデータセット.
			SingletonMonoBehaviour<LocalData>.instance.gossipSaveData.Read(gossipPlate._gossipData.gossips[button_index]);
			//new表示を消す.
			gossipPlate.RemoveNew(button_index);
		}

		/// <summary>
		/// チュートリアルを表示するかどうか
		/// </summary>
		/// <returns><c>true</c>, チュートリアルを表示する, <c>false</c> チュートリアルを表示しない.</returns>
		private  bool IsTutorialView()
		{
			// True until the Uwasa tutorial has been marked finished.
			return !(bool)SingletonMonoBehaviour<LocalData>.instance.tutorialData.IsTutorialFinish(TutorialDefine.eTutorialHelp.Uwasa);
		}

		public override void OnPushOsBackKey()
		{
			// チュートリアル中は処理しない
			if (_isTutorial)
			{
				return;
			}

			// If the filter popup is open, its selection reverts to what it was when opened, then
			// the base class handles the key.
			if (_instanceGossipFilterPopupDialog.gameObject.activeSelf)
			{
				//全てチェック後フィルター窓を閉じる
				_instanceGossipFilterPopupDialog.CancelFilterType();
			}

			base.OnPushOsBackKey();
		}

        /// <summary>
        /// ミッション達成したか調べ、したならRewardPopupを開く
        /// </summary>
		private void CheckMissionReward()
		{
			// The flag is cleared after the reward popup data is set, so a single mission clear
			// opens one reward popup.
			if ((bool)SingletonMonoBehaviour<TempData>.instance.missionTempData.isMissionClear)
			{
				MissionReward _missionReward = SingletonMonoBehaviour<MissionReward>.instance;
				_missionReward.SetRewardPopupData();
				SingletonMonoBehaviour<TempData>.instance.missionTempData.isMissionClear = false;
			}
		}
	}
}
