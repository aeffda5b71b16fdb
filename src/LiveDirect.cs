/*
 * Boots a standalone 3D live viewer and lets the user pick a song, season, members and MV options
 * before jumping to the live scene. Awake fixes whether assets come from asset bundles. The Start
 * coroutine then waits for the boot system, prepares manifests and master data in bundle mode, and
 * loads the live list, masters and season list. It idles in the SelectLive routine while OnGUI
 * draws the menu. Picking a song fills Director's character set and moves the routine to Boot, so
 * Start downloads song data and changes to the "_3DLive" scene. Static selections are only created
 * when null, so they persist when this scene is reloaded.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cute;
using Stage;

/// <summary>
/// 単独ライブビルド用クラス. 通常はここからスタートする.
/// </summary>
public class LiveDirect : MonoBehaviour
{
	/// <summary>
	/// Activated in Start only in server asset-bundle mode (bundles used, local bundles off),
	/// followed by a one-frame yield.
	/// </summary>
	[SerializeField]
	private GameObject _networkSeed = null;

	/// <summary>
	/// When true, Start switches CustomPreference to the local folder for the game manifest, back
	/// to server defaults for the song download, then to local again with a rebuild before the
	/// scene change.
	/// </summary>
	[SerializeField]
	private bool _useLocalAssetBundle = false;

	/// <summary>
	/// Public static mirror of _useLocalAssetBundle, copied in Start after the network seed step.
	/// </summary>
	public static bool _useLocalAssetBundleOld = false;

	/// <summary>
	/// Copied into BootGame.IsEnableNetwork in Awake.
	/// </summary>
	[SerializeField]
	private bool _isEnableNetwork = false;

	/// <summary>
	/// Forces asset-bundle mode even in the editor and also sets Director.forceUseAssetBundle.
	/// </summary>
	[SerializeField]
	private bool _forceUseAssetBundle = false;

	/// <summary>
	/// Set once in Awake and read by every load path to choose asset bundles over project assets.
	/// </summary>
	private bool _useAssetBundle = false;
	private bool useAssetBundle
	{
		get { return _useAssetBundle; }
		set { this._useAssetBundle = value; }
	}

	/// <summary>
	/// Set in Awake; SetServerAccessLocal uses it as both the application and resource server URL.
	/// </summary>
	private static string _debugAssetBundlePath;
	/// <summary>
	/// Default button height in unscaled GUI units; OnGUI_SelectLive scales the whole menu.
	/// </summary>
	const int _defaultHeight = 30;

	/// <summary>
	/// One label per _setting._infos entry in the same order, so a grid index maps straight back to
	/// _setting._infos.
	/// </summary>
	private string[] _timelineArray = null;
	/// <summary>
	/// Index 0 is always "000 Default" and season entries follow, so a grid index is stored
	/// directly as Director.sSeasonID and the season button reads _seasonArray[Director.sSeasonID].
	/// </summary>
	private string[] _seasonArray = null;

	private DebugCharaFormationCSV _charaFormationCSV = new DebugCharaFormationCSV();


	private Load3DLiveSettingsCSV _setting = null;

	private MasterCharaData   _masterChara = null;
	private MasterCardData    _masterCard = null;
	private MasterLiveSeasonData _masterSeason = null;
	private Texture2D _backTexture = null;

	//チャラ選択の順番が変わっているので、fix対応.
	static readonly int[] _locatorIndex = { 3, 1, 0, 2, 4 };
	/// <summary>
	/// Five card IDs, one per slot. Load3DLiveData first fills it with chara IDs, then converts
	/// them to card IDs.
	/// </summary>
	static int[] _selectedChara = null;

	//ボタンに表示してあるチャラ
	static string[] _selectedButtonChara = null;

	//キャラクタ選択対象
	private enum SelectType
	{
		Song = 0,		// 曲選択
		Season,
		OneChara,		// 1人のチャラ選択
		AllChara,		// 5人同時のチャラ選
		MVSetting,
	};

	private SelectType _selectType = SelectType.Song;
	/// <summary>
	/// Slot already mapped through _locatorIndex; SelectChara writes here in OneChara mode.
	/// </summary>
	private int _selectCharaSlotIndex = 0;

	private Vector2 _scrollPos = Vector2.zero;
	private Vector2 _liveScrollPos = Vector2.zero;
	/// <summary>
	/// -1 means no cell chosen. It is reset after each choice so the grid does not fire again on
	/// the next frame.
	/// </summary>
	private int _selectCharaIndex = -1;
	/// <summary>
	/// Shared by the song grid and the season grid. The season grid resets it to -1, so returning
	/// to songs starts unselected.
	/// </summary>
	private int _select = -1;

	/// <summary>
	/// Turned into Director.QualityLevel High or Mid when a song is picked.
	/// </summary>
	private bool _isHighQuality = true;

	//ライブデータ再取得
	private bool _isReload3DLiveData = false;

	/// <summary>
	/// Runs before Start, so useAssetBundle is settled before Start first reads it.
	/// </summary>
	void Awake()
	{
		_debugAssetBundlePath = Application.dataPath + "!/assets/dl/00000000/High/AssetBundles/";

		if (_forceUseAssetBundle)
		{
			// デバッグプレイヤーに直接フォルダを指定してアクセスするために
			useAssetBundle = true;
			Director.forceUseAssetBundle = true;
		}
		else
		{
			// Without forcing, the editor loads from the project and a built player uses asset
			// bundles.
			useAssetBundle = !Application.isEditor;
		}

		AudioManager.IsNeedCommonSe = false;
		BootGame.IsEnableNetwork = this._isEnableNetwork;

		Application.targetFrameRate = 60;
	}

	/// <summary>
	/// Each master comes from its own Resources CSV under DebugMaster/card. Either out value stays
	/// null when its TextAsset is not found.
	/// </summary>
	public static void LoadMasterCharaAndCard(out MasterCharaData masterChara, out MasterCardData masterCard, bool useAssetBundle)
	{
		masterChara = null;
		masterCard = null;
		TextAsset charaMasterData = Resources.Load<TextAsset>("DebugMaster/card/chara_data");
		if (charaMasterData != null)
		{
			ArrayList dataArray = Utility.ConvertCSV(charaMasterData.ToString());
			masterChara = new MasterCharaData(dataArray);
		}

		TextAsset cardMasterData = Resources.Load<TextAsset>("DebugMaster/card/card_data");
		if (cardMasterData != null)
		{
			ArrayList dataArray = Utility.ConvertCSV(cardMasterData.ToString());
			masterCard = new MasterCardData(dataArray);
		}

	}

	/// <summary>
	/// Server settings: HTTP scheme, "AssetBundles/" and "dl/" folders. Start calls this without a
	/// rebuild just before downloading songs.
	/// </summary>
	void SetServerAccessDefault(bool withRebuildHandle){
		CustomPreference.SetScemeMode(CustomPreference.eSchemeType.Http);
		CustomPreference.SetApplicationServerURL("game.liveviewer.example/");
		CustomPreference.SetResourceServerURL("storage.liveviewer.example/");
		CustomPreference.SetAssetBundleFolderName("AssetBundles/");
		CustomPreference.SetRootFolderName("dl/");
		if (withRebuildHandle)
		{
			Toolbox.AssetManager.RebuildAssetBundleLiveViewer();
		}
	}

	/// <summary>
	/// Local counterpart: StreamingAssets scheme with both URLs set to _debugAssetBundlePath and
	/// empty folder names. The rebuild flag controls whether AssetManager is rebuilt after
	/// switching.
	/// </summary>
	void SetServerAccessLocal(bool withRebuildHandle){
		CustomPreference.SetScemeMode(CustomPreference.eSchemeType.StreamingAssets);
		CustomPreference.SetApplicationServerURL( _debugAssetBundlePath );
		CustomPreference.SetResourceServerURL( _debugAssetBundlePath );
		CustomPreference.SetAssetBundleFolderName("");
		CustomPreference.SetRootFolderName("");
		if (withRebuildHandle)
		{
			Toolbox.AssetManager.RebuildAssetBundleLiveViewer();
		}
	}

	/// <summary>
	/// Coroutine. In bundle mode it loads the season's 3d_live bundle before reading the settings
	/// CSV, then builds _timelineArray and loads the masters. Only on the first call does it set up
	/// the five selections.
	/// </summary>
	IEnumerator Load3DLiveData()
	{
		ResourcesManager resourcesManager = SingletonMonoBehaviour<ResourcesManager>.instance;

		string strTemp;
		if (useAssetBundle)
		{
			// Season 0 uses the base bundle; any other season formats its ID into Director's
			// season bundle name. The CSV path below follows the same rule.
			if(Director.sSeasonID == 0){
				strTemp = "3d_live.unity3d";
			}else{
				strTemp = string.Format(Director.LIVE3D_ASSET_3D_LIVE_SEASON_FORAMT, Director.sSeasonID);
			}
			yield return StartCoroutine(resourcesManager.DownloadAsset(strTemp));
			yield return StartCoroutine(resourcesManager.LoadAssetAsync(strTemp));
		}

		string csvPath;
		if(Director.sSeasonID == 0){
			csvPath = Director.LIVE3D_SETTINGS_CSV_PATH;
		}else{
			csvPath = string.Format(Director.LIVE3D_SEASON_SETTINGS_CSV_PATH, Director.sSeasonID);
		}
		_setting = new Load3DLiveSettingsCSV();
		_setting.Load(csvPath, useAssetBundle);

		List<string> _timelineList = new List<string>();

		for (var i = 0; i < _setting._infos.Count; i++)
		{
			strTemp = (string)_setting._infos[i].cutt;
			// For example, cutt "Cutt_abc" with id 7 becomes the label "ID:007 abc".
			strTemp = strTemp.Replace("Cutt_", string.Empty);

			string dispStr = string.Format("ID:{0:D3} {1}", (int)_setting._infos[i].id, strTemp);
			_timelineList.Add(dispStr);
		}
		_timelineArray = _timelineList.ToArray();

		LoadMasterCharaAndCard(out _masterChara, out _masterCard, useAssetBundle);

		// Only the first load initialises selections, so a season reload keeps the current picks.
		if (_selectedChara == null)
		{
			_selectedChara = new int[5];
			_selectedButtonChara = new string[5];
			// Bundle mode uses fixed default chara IDs. Otherwise the key visual formation CSV is
			// used; if it returns null, the slots stay 0.
			if (useAssetBundle)
			{
				_selectedChara[0] = 101;
				_selectedChara[1] = 167;
				_selectedChara[2] = 234;
				_selectedChara[3] = 271;
				_selectedChara[4] = 134;
			}
			else
			{
				// DebugCharaFormationCSV
				_charaFormationCSV.Load();
				DebugCharaFormationCSV.Formation data = _charaFormationCSV.GetKeyVisualData();
				if (data != null)
				{
					// Maps formation positions to slots: left2→3, left1→1, center→0, right1→2,
					// right2→4.
					_selectedChara[_locatorIndex[0]] = data.left2.charaID;
					_selectedChara[_locatorIndex[1]] = data.left1.charaID;
					_selectedChara[_locatorIndex[2]] = data.center.charaID;
					_selectedChara[_locatorIndex[3]] = data.right1.charaID;
					_selectedChara[_locatorIndex[4]] = data.right2.charaID;
				}
			}

			Dictionary<int, MasterCharaData.CharaData> masterCharaDict = _masterChara.dictionary;
			// Button labels are "id:name". An ID missing from the master only logs a warning, and
			// its label is left unset.
			for (var i = 0; i < 5; i++)
			{
				int chrid = _selectedChara[i];
				if (masterCharaDict.ContainsKey(chrid))
				{
					_selectedButtonChara[i] = string.Format("{0}:{1}", chrid, (string)masterCharaDict[chrid].name);
				}
				else
				{
					Debug.LogWarning("not contain. " + chrid);
				}

			}

			Dictionary<int, MasterCardData.CardData> masterCardDict = _masterCard.dictionary;
			// Replaces each chara ID with the id of the first card, in dictionary order, whose
			// charaId matches; with no match the value is kept. MakeDebugCharacterSet and
			// SelectChara then treat these values as card IDs.
			for (var i = 0; i < _selectedChara.Length; i++)
			{
				foreach (int chId in masterCardDict.Keys)
				{
					if ((int)masterCardDict[chId].charaId == _selectedChara[i])
					{
						_selectedChara[i] = (int)masterCardDict[chId].id;
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// はじまり
	/// </summary>
	private enum Routine
	{
		Initialize = 0,
		SelectLive = 1,
		Boot,
	};
	/// <summary>
	/// OnGUI draws the menu only while this is SelectLive; Start polls it to know when a song was
	/// picked.
	/// </summary>
	private Routine _routine = Routine.Initialize;

	IEnumerator Start ()
	{
		// A 1x1 translucent black texture that OnGUI_SelectLive stretches as the menu backdrop.
		_backTexture = new Texture2D(1, 1);
		_backTexture.SetPixel(0, 0, new Color(0f, 0f, 0f, 0.8f));
		_backTexture.Apply();

		if(useAssetBundle){
			if(!_useLocalAssetBundle){
				_networkSeed.SetActive(true);
				yield return 0;
			}
		}

		_useLocalAssetBundleOld = _useLocalAssetBundle;

		if (useAssetBundle)
		{
			// Bundle mode waits for BootGame, otherwise for BootSystem; both cases then use
			// Toolbox.BootSystem.
			while (Toolbox.BootGame == null)
			{
				yield return 0;
			}
		}
		else
		{
			while (Toolbox.BootSystem == null)
			{
				yield return 0;
			}
		}

		// Bootアセットの処理が邪魔なので、非アクティブ化
		Toolbox.BootSystem.VisibleBootCamera(false);

		ResourcesManager resourcesManager = SingletonMonoBehaviour<ResourcesManager>.instance;

		//フェードイン終わったら動かす
		SingletonMonoBehaviour<Stage.SceneManager>.instance.SetSplashActive(false);


		if (useAssetBundle)
		{
			// Cache folders are created before any manifest or download work below.
			Directory.CreateDirectory(Application.temporaryCachePath + Toolbox.AssetManager.directoryAssetBundleFile);
			Directory.CreateDirectory(Application.temporaryCachePath + "/tmp");

			//マニフェスト オープン
			Toolbox.AssetManager.InitializeManifestForLiveViewer();

			// モーション・FEEL TIMINGファイルを含む楽曲データ群
			yield return StartCoroutine(Toolbox.AssetManager.InitializeSoundManifestForLiveViewer(null));

			// Local paths are applied after the sound manifest but before the game manifest check,
			// so only the latter reads the local folder.
			if(this._useLocalAssetBundle){
				SetServerAccessLocal(false);
			}

			// マニフェスト確認
			yield return StartCoroutine(Toolbox.AssetManager.InitializeGameManifestForLiveViewer(null, this._useLocalAssetBundle));

			// bundleで固めた動作に必要なデータを落とす
			yield return StartCoroutine(resourcesManager.DownloadAsset( "master_card.unity3d" ));
			yield return StartCoroutine(resourcesManager.LoadAssetAsync( "master_card.unity3d" ));
		}

		// In bundle mode this runs after master_card is loaded.
		yield return StartCoroutine(Load3DLiveData());


		string strTemp = Director.LIVE_SEASON_DATA_CSV_PATH;
		ArrayList dataArray = new ArrayList();

		// The list is created empty and filled by Load. "Default" is added first so that index 0
		// means no season.
		_masterSeason = new MasterLiveSeasonData(dataArray);
		_masterSeason.Load(strTemp, useAssetBundle);
		if(_masterSeason != null){
			List<string> seasonList = new List<string> ();
			seasonList.Add ("000 Default");
			if (_masterSeason._infos != null)
			{
				for (var i = 0; i < _masterSeason._infos.Length; i++)
				{
					strTemp = string.Format("{0:D03} ", (int)_masterSeason._infos[i].id) + (string)_masterSeason._infos[i].seasonName;
					seasonList.Add (strTemp);
				}
			}
			_seasonArray = seasonList.ToArray ();
		}

		// Hands control to OnGUI; SelectStage sets Boot when a song is picked, which ends this
		// loop.
		_routine = Routine.SelectLive;
		while (_routine == Routine.SelectLive)
		{
			yield return 0;
		}

		// Server settings are restored here so the song download below goes to the server.
		if(this._useLocalAssetBundle){
			SetServerAccessDefault(false);
		}

		// ダウンロードした3DLiveデータより、選択したライブの楽曲IDを探す
		int musicID = 0;
		// If several entries share the chosen ID, the last one wins; musicID stays 0 when none
		// match.
		foreach (Master3dLive.Live3dData info in _setting._infos){
			if(info.id == (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)Director.sBootDirectLiveID){
				musicID = info.debug_music_data_id;
			}
		}

		//debug_music_data_idが設定されていない場合はダウンロードされている楽曲を全部見る
		List<string> reslist = new List<string>();
		// With musicID 0, every sound entry starting with "l/song_" is fetched; otherwise only
		// one, for example 12 → "l/song_0012.acb".
		if(musicID == 0){
			Debug.LogWarning("DebugMusicDataID is not set in 3DLiveSettingsCSV. Download All MusicData");
			List<string> soundList = Toolbox.AssetManager.GetSoundFileList();
			foreach (string s in soundList){
				if(s.StartsWith("l/song_")){
					reslist.Add(s);
				}
			}
		}else{
			reslist.Add(string.Format("l/song_{0:D4}.acb", musicID));
		}
		yield return StartCoroutine(resourcesManager.DownloadAssetGroup(reslist));

		//楽曲落とし終わったので、アセットバンドルのアクセスを元に戻す
		if(this._useLocalAssetBundle){
			// Back to local paths, this time with an AssetManager rebuild.
			SetServerAccessLocal(true);
		}

		// 3d_liveへ
		Toolbox.SceneManager.ChangeScene("_3DLive");
	}

	/// <summary>
	/// 名前で検索
	/// 同じ名前があった場合は最初の一名がHITする
	/// </summary>
	private MasterCharaData.CharaData FindCharacter(string name)
	{
		return FindCharacter(name, _masterChara);
	}

	private MasterCardData.CardData FindCard(int chrID)
	{
		return FindCard(chrID, _masterCard);
	}

	/// <summary>
	/// Uses culture-sensitive CompareTo over dictionary values and returns null when nothing
	/// matches.
	/// </summary>
	public static MasterCharaData.CharaData FindCharacter(string name, MasterCharaData master)
	{
		foreach (MasterCharaData.CharaData data in master.dictionary.Values)
		{
			if (((string)data.name).CompareTo(name) == 0)
			{
				return data;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the first card in dictionary order with that charaId, or null.
	/// </summary>
	public static MasterCardData.CardData FindCard(int chrID, MasterCardData master)
	{
		foreach (MasterCardData.CardData card in master.dictionary.Values)
		{
			if ((int)card.charaId == chrID)
			{
				return card;
			}
		}
		return null;
	}

	/// <summary>
	/// For each slot, finds the card whose id equals the slot's card ID, then the chara with that
	/// card's charaId, and stores the combined CharacterData in Director._debugCharacterSet in slot
	/// order. _selectedChara must hold card IDs here.
	/// </summary>
	void MakeDebugCharacterSet()
	{
		Director._debugCharacterSet = null;
		Director._debugCharacterSet = new Character3DBase.CharacterData[5];
		Dictionary<int, MasterCardData.CardData> masterCardData = _masterCard.dictionary;
		Dictionary<int, MasterCharaData.CharaData> masterCharaData = _masterChara.dictionary;
		for (int i = 0; i < 5; i++)
		{
			MasterCardData.CardData cData = null;
			foreach (int id in masterCardData.Keys)
			{
				if (masterCardData[id].id == _selectedChara[i])
				{
					cData = masterCardData[id];
					break;
				}
			}
			MasterCharaData.CharaData md = null;
			foreach (int id in masterCharaData.Keys)
			{
				if (masterCharaData[id].charaId == cData.charaId)
				{
					md = masterCharaData[id];
					break;
				}
			}
			Director._debugCharacterSet[i] = CreateCharacterData(md, cData);
		}
	}

	/// <summary>
	/// Dress and accessory IDs are derived from the card by StageUtil; the card attribute is
	/// shifted down by one, for example 1 → 0.
	/// </summary>
	static public Character3DBase.CharacterData CreateCharacterData(MasterCharaData.CharaData o, MasterCardData.CardData c)
	{
		return new Character3DBase.CharacterData
		(
			(int)c.id,
			(int)o.charaId,
			StageUtil.GetModelDressId(c),
			StageUtil.GetModelAccId(c),
			(int)o.modelHeightId,
			(int)o.modelWeightId,
			(int)o.modelBustId,
			(int)o.modelSkinId,
			(int)c.attribute-1,
			(int)o.height
		);
	}

	void OnGUI()
	{
		switch (_routine)
		{
			case Routine.Initialize:
				break;

			case Routine.SelectLive:
				OnGUI_SelectLive();
				break;

			case Routine.Boot:
				break;
		}
	}

	/// <summary>
	/// SelectSeason sets the flag from OnGUI. Clearing it right after starting the coroutine gives
	/// one reload per season change.
	/// </summary>
	void Update()
	{
		if(_isReload3DLiveData){
			StartCoroutine(Load3DLiveData());
			_isReload3DLiveData = false;
		}
	}

	private string getCheckString(bool b){
		if(b){
			return "O";
		}else{
			return "X";
		}
	}

	/// <summary>
	/// A width or height of 0 or less leaves that option out, so GUILayout sizes that axis itself.
	/// </summary>
	private bool LayoutButton( string text, int width=0, int height=_defaultHeight ){
		List<GUILayoutOption> options = new List<GUILayoutOption>();
		if( width > 0 )
			options.Add( GUILayout.Width(width) );
		if( height > 0 )
			options.Add( GUILayout.Height(height) );

		if( options.Count > 0 )
		{
			GUILayoutOption[] optionsArray = options.ToArray();
			return GUILayout.Button( text, optionsArray );
		}else
		{
			return GUILayout.Button( text );
		}
	}

	/// <summary>
	/// Sizing is skipped only when both are 0; otherwise both Width and Height are applied.
	/// </summary>
	private int LayoutSelectionGrid( int select, string[] stringArray, int row, int width=0, int height=0 ){
		if( width == 0 && height == 0 )
		{
			return GUILayout.SelectionGrid( select, stringArray, row );
		}else
		{
			return GUILayout.SelectionGrid( select, stringArray, row, GUILayout.Width(width), GUILayout.Height(height) );
		}
	}

	/// <summary>
	/// index is the on-screen position, mapped to a slot through _locatorIndex; for example,
	/// position 0 edits slot 3.
	/// </summary>
	private void LayoutSelectCharaButton( int index ){
		int locatorIndex = _locatorIndex[index];
		if( LayoutButton(_selectedButtonChara[locatorIndex], 0, _defaultHeight) )
		{
			_selectType = SelectType.OneChara;
			_selectCharaSlotIndex = locatorIndex;
			_selectCharaIndex = -1;
		}
	}

	private void SelectStage(int scroll_w, int scroll_h)
	{
		GUILayoutOption width = GUILayout.Width(scroll_w);
		GUILayoutOption height = GUILayout.Height(scroll_h);

		// The top row shows positions 0, 2, 4 (slots 3, 0, 4). The bottom row shows positions 1
		// and 3 (slots 1, 2) between blank spacer buttons.
		GUILayout.BeginHorizontal();
		// ボタンを押されたときにスロットをセットして、キャラを選択したときに反映して、タブを元に戻す
		LayoutSelectCharaButton(0);
		LayoutSelectCharaButton(2);
		LayoutSelectCharaButton(4);
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		if( LayoutButton(string.Empty, 0, _defaultHeight) ){}
		LayoutSelectCharaButton(1);
		LayoutSelectCharaButton(3);
		if( LayoutButton(string.Empty, 0, _defaultHeight) ){}
		GUILayout.EndHorizontal();

		{
			_liveScrollPos = GUILayout.BeginScrollView(_liveScrollPos, width, height);
			_select = LayoutSelectionGrid( _select, _timelineArray, 3, 520, 600);
			GUILayout.EndScrollView();
			// Picking a song records its live ID, builds the character set, sets quality and
			// switches to Boot, which releases the wait loop in Start.
			if (_select >= 0)
			{
				Director.sBootDirectLiveID = (int)_setting._infos[_select].id;
				if (useAssetBundle) // AssetBundleから起動するとき
				{
					_3DLive._uiDisplayStatus = _3DLive.MockUIMode.DisableAll;
				}

				MakeDebugCharacterSet();

				Director._debugQualityType = _isHighQuality ? Director.QualityLevel.High : Director.QualityLevel.Mid;
				_routine = Routine.Boot;
			}
		}
	}

	private void SelectSeason(int scroll_w, int scroll_h)
	{
		GUILayoutOption width = GUILayout.Width(scroll_w);
		GUILayoutOption height = GUILayout.Height(scroll_h);

		_liveScrollPos = GUILayout.BeginScrollView(_liveScrollPos, width, height);
		_select = LayoutSelectionGrid( _select, _seasonArray, 3, 520, 400);
		GUILayout.EndScrollView();
		if (_select >= 0)
		{

			// Only a different season triggers a reload.
			if(Director.sSeasonID != _select){
				_isReload3DLiveData = true;
			}
			Director.sSeasonID = _select;
			//シーズン設定おわったら、もう一度楽曲選択.
			_selectType = SelectType.Song;
			_select = -1;
		}
	}

	private void SelectMVSetting(int scroll_w, int scroll_h)
	{

		TempData.LiveTempData liveTemp 		= SingletonMonoBehaviour<TempData>.instance.liveTemp;
		LocalData localData 				= SingletonMonoBehaviour<LocalData>.instance;
		GUILayoutOption width = GUILayout.Width(scroll_w);
		GUILayoutOption height = GUILayout.Height(scroll_h);

		_liveScrollPos = GUILayout.BeginScrollView(_liveScrollPos, width, height);

		GUILayout.BeginHorizontal();
		if( LayoutButton("MV[" + getCheckString(liveTemp._playMode == Stage.TempData.LiveTempData.eLivePlayMode.musicvideo) + "]", 0, _defaultHeight) )
		{
			if(liveTemp._playMode == Stage.TempData.LiveTempData.eLivePlayMode.musicvideo)
			{
				liveTemp._playMode = Stage.TempData.LiveTempData.eLivePlayMode.normal;
			}
			else
			{
				liveTemp._playMode = Stage.TempData.LiveTempData.eLivePlayMode.musicvideo;
			}
		}
		if( LayoutButton(localData.option.mv_fps.ToString(), 0, _defaultHeight )){
			// Steps through the enum by index modulo its name count; for example, with three
			// names, index 2 wraps to 0.
			localData.option.mv_fps = (LocalData.OptionData.eFpsType)(((int)localData.option.mv_fps + 1) % (System.Enum.GetNames(typeof(LocalData.OptionData.eFpsType)).Length ));
		}
		if( LayoutButton("紙吹雪[" + getCheckString(localData.option.mv_confetti) + "]", 0, _defaultHeight )){
			localData.option.mv_confetti = !localData.option.mv_confetti;
		}
		if( LayoutButton("歌詞[" + getCheckString(localData.option.mv_lyrics) + "]", 0, _defaultHeight )){
			localData.option.mv_lyrics = !localData.option.mv_lyrics;
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		if( LayoutButton("フィルタ:" + localData.option.mv_image_filter.ToString(), 0, _defaultHeight) )
		{
			// Same modulo cycling as the fps button.
			localData.option.mv_image_filter = (PostEffectLive3D.FilterType)((((int)localData.option.mv_image_filter +1) % System.Enum.GetNames(typeof(PostEffectLive3D.FilterType)).Length));
		}
		GUILayout.EndHorizontal();
		GUILayout.EndScrollView();
	}

	/// <summary>
	/// Rebuilt every frame from two passes over the cards. The first pass gives one card per chara
	/// with charaId 100 or more; the second gives one card per chara with a nonzero openDressId.
	/// The used list is cleared between passes, so a chara can appear in both. selectableCards and
	/// selectableCharaNames stay parallel, so a grid index maps to a card ID.
	/// </summary>
	private void SelectChara(int scroll_w, int scroll_h)
	{
		GUILayoutOption width = GUILayout.Width(scroll_w);
		GUILayoutOption height = GUILayout.Height(scroll_h);

		_scrollPos = GUILayout.BeginScrollView(_scrollPos, width, height);
		List<int> usedCharaIds = new List<int>();
		List<int> selectableCards = new List<int>();
		List<string> selectableCharaNames = new List<string>();

		//最初にレギュラー絵のキャラを入れる
		foreach (int id in _masterCard.dictionary.Keys)
		{
			MasterCardData.CardData data = _masterCard.dictionary[id];
			if(data.charaId < 100)
			{
				continue;
			}
			if (usedCharaIds.Contains(data.charaId))
			{
				continue;
			}

			selectableCards.Add((int)data.id);
			usedCharaIds.Add(data.charaId);
			selectableCharaNames.Add(string.Format("{0}:{1}", data.charaId, data.name));
		}

		usedCharaIds.Clear();

		//私服のキャラを入れる
		foreach (int id in _masterCard.dictionary.Keys)
		{
			MasterCardData.CardData data = _masterCard.dictionary[id];

			if( (int)data.openDressId == 0 )
			{
				continue;
			}
			if (usedCharaIds.Contains(data.charaId))
			{
				continue;
			}

			int charaID = (int)data.charaId;

			//cardIDを入れておく.
			selectableCards.Add((int)data.id);
			//キャラIDを使用したキャラのリストに格納して、重複選択を防ぐ
			usedCharaIds.Add(charaID);
			// Normalises full-width brackets and breaks the line after "]".
			string nameStr = data.name;
			nameStr = nameStr.Replace("]", "]\n");
			nameStr = nameStr.Replace("］", "]\n");
			nameStr = nameStr.Replace("［", "[");

			// A name without brackets stays unchanged and gets a plain label. Example:
			// "［Dress］Name" becomes "[Dress]\nName", with si 0 and ei 6. dressName is "Dress",
			// nameStr ends as "Name", and the label is "Dress\n{charaId}:Name".
			if ((CodeStage.AntiCheat.ObscuredTypes.ObscuredString)nameStr != data.name)
			{
				int si = nameStr.IndexOf('[');
				int ei = nameStr.IndexOf(']');

				if( si >= 0 && ei >= 0 )
				{
					string dressName = nameStr;
					//名前から衣装名部を取り出し。/Script/Stage/Util/StageUtil.csの GetModelDressId と GetModelAccId を参考に実装している.
					dressName = dressName.Remove(ei, nameStr.Length - ei);
					dressName = dressName.Remove(0, si+1);

					nameStr = nameStr.Replace("[", string.Empty);
					nameStr = nameStr.Replace(dressName, string.Empty);
					nameStr = nameStr.Replace("]\n", string.Empty);
					selectableCharaNames.Add(string.Format("{2}\n{0}:{1}", data.charaId, nameStr, dressName));
				}else
				{
					selectableCharaNames.Add(string.Format("{0}:{1}", data.charaId, nameStr));
				}
			}else{
				selectableCharaNames.Add(string.Format("{0}:{1}", data.charaId, nameStr));
			}
		}

		int[] selectableChars = selectableCards.ToArray();
		string[] selectableNames = selectableCharaNames.ToArray();

		_selectCharaIndex = LayoutSelectionGrid( _selectCharaIndex, selectableNames, 3 );
		// OneChara writes the chosen card into one slot; AllChara writes it into all five. Both
		// then return to the song view.
		if (_selectCharaIndex >= 0)
		{
			if( _selectType == SelectType.OneChara )
			{
				_selectedChara[_selectCharaSlotIndex] = selectableChars[_selectCharaIndex];
				_selectedButtonChara[_selectCharaSlotIndex] = selectableNames[_selectCharaIndex];
			}else
			{
				for( int i=0; i<5; ++i )
				{
					_selectedChara[i] = selectableChars[_selectCharaIndex];
					_selectedButtonChara[i] = selectableNames[_selectCharaIndex];
				}
			}
			_selectType = SelectType.Song;
			_selectCharaIndex = -1;
		}

		GUILayout.EndScrollView();
	}

	/// <summary>
	/// Scales the GUI to a 480-unit-tall layout times 1.15; for example, a 1080-pixel screen gives
	/// 2.25 × 1.15 = 2.5875. The matrix is restored before the log overlay, so log lines are drawn
	/// unscaled.
	/// </summary>
	private void OnGUI_SelectLive()
	{
		TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;

		//ズーム
		var oldMat = GUI.matrix;
		var rate = Screen.height / 480f;
		rate *= 1.15f;
		Matrix4x4 m = Matrix4x4.Scale(new Vector3(rate, rate, 1));
		GUI.matrix = m * GUI.matrix;

		GUI.DrawTexture(new Rect(0, 0, 800, 480), _backTexture);

		if (_useLocalAssetBundle)
		{
			GUILayout.Label("[[ローカルAssetBundle使用]] Liveシーンへジャンプします。");
		}else if (_useAssetBundle)
		{
			GUILayout.Label("[[サーバAssetBundle使用]] Liveシーンへジャンプします。");
		}
		else
		{
			GUILayout.Label("[[_StageWork]] Liveシーンへジャンプします。");
		}

		GUILayout.BeginHorizontal();
		{
			if( LayoutButton( "Delete AssetBundle", 0, _defaultHeight ) )
			{
				//AssetBundle 全クリア
				Toolbox.AssetManager.ClearAssetBundleAll(true);
				// Reloads the current scene after clearing bundles; the static selections are
				// kept.
				Application.LoadLevel(Application.loadedLevelName);
			}
			if( LayoutButton("タイプ [" + Director.soundType.ToString() + "]", 0, _defaultHeight) )
			{
				// Cycles the sound type by index modulo its enum name count.
				Director.soundType = (Stage.LiveDefine.eSoundType)(((int)Director.soundType + 1) % (System.Enum.GetNames(typeof(Stage.LiveDefine.eSoundType)).Length ));
			}
			if ( LayoutButton( "High Q[" + getCheckString(_isHighQuality) + "]", 0, _defaultHeight ) )
			{
				_isHighQuality = !_isHighQuality;
			}
			if ( LayoutButton( "Allキャラ", 0, _defaultHeight ) )
			{
				if( _selectType != SelectType.AllChara )
				{
					_selectType = SelectType.AllChara;
				}else
				{
					_selectType = SelectType.Song;
				}
			}
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		{
			// The && check skips the season button entirely until the season list exists.
			if( _seasonArray != null && LayoutButton( "Season:" + _seasonArray[Director.sSeasonID ], 0, _defaultHeight ) )
			{
				if( _selectType != SelectType.Season )
				{
					_selectType = SelectType.Season;
				}else
				{
					_selectType = SelectType.Song;
				}
			}
			if ( LayoutButton( "MV 設定[" + getCheckString(liveTemp._playMode == Stage.TempData.LiveTempData.eLivePlayMode.musicvideo) + "]", 0, _defaultHeight ) )
			{
				if( _selectType != SelectType.MVSetting )
				{
					_selectType = SelectType.MVSetting;
				}else
				{
					_selectType = SelectType.Song;
				}
			}
			if ( LayoutButton( " ", 0, _defaultHeight ) )
			{
			}
			if ( LayoutButton(" ", 0, _defaultHeight ) )
			{
			}
		}
		GUILayout.EndHorizontal();

		// Song, the default, shows the slot buttons and the live grid.
		switch (_selectType)
		{
			case SelectType.OneChara:
			case SelectType.AllChara:
				SelectChara (550, 300);
				break;
			case SelectType.Season:
				SelectSeason (550, 250);
				break;
			case SelectType.MVSetting:
				SelectMVSetting (550, 250);
				break;
			default:
				SelectStage (550, 250);
				break;
		}

		GUI.matrix = oldMat;

		//一覧ファイルがない場合はログを見えるように
		if((DebugLog.logs != null) && (_timelineArray.Length == 0 )){
			for(int i=0;i<DebugLog.logs.Count;i++){
				GUI.Label(new Rect(30, 150 + i * 16, 1280, 32), DebugLog.logs[i]);
			}
		}
	}
}
