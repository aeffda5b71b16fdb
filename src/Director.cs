using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cutt;
using Stage;

/// <summary>
/// Runs the 3D stage of a live. It loads in three steps, each first listing the asset bundles it
/// needs and then making its objects from them: the stage and its settings, then the
/// characters, then the live's timeline (cutt).
/// </summary>
public class Director : MonoBehaviour
{
	/// <summary>
	/// Model quality a direct boot asks for.
	/// </summary>
	public enum QualityLevel
	{
		High,
		Mid,
	}

	/// <summary>
	/// The settings row of the live being played.
	/// </summary>
	public class Live3DSettings
	{
		public int _id;
		public string _cutt;

		public Live3DSettings(int id, string cutt)
		{
			_id = id;
			_cutt = cutt;
		}
	}

	/// <summary>
	/// Stage bundle of a season; season 0 uses LIVE3D_ASSET_3D_LIVE. For example season 2 is
	/// "3d_live_002.unity3d".
	/// </summary>
	public const string LIVE3D_ASSET_3D_LIVE_SEASON_FORAMT = "3d_live_{0:D3}.unity3d";
	public const string LIVE3D_ASSET_3D_LIVE = "3d_live.unity3d";
	/// <summary>
	/// Settings CSV of the default stage, in its bundle.
	/// </summary>
	public const string LIVE3D_SETTINGS_CSV_PATH = "3d/Live/3d_live_data";
	/// <summary>
	/// Settings CSV of a season's stage, in the season's bundle.
	/// </summary>
	public const string LIVE3D_SEASON_SETTINGS_CSV_PATH = "3d/Live/3d_live_data_{0:D3}";
	/// <summary>
	/// The seasons (live_season_data master table).
	/// </summary>
	public const string LIVE_SEASON_DATA_CSV_PATH = "Master/live/live_season_data";
	/// <summary>
	/// Timeline of a cutt, in the bundle of the same name.
	/// </summary>
	private const string TIMELINE_ASSET_FORMAT = "{0}.unity3d";
	private const string TIMELINE_PATH_FORMAT = "3D/Timeline/{0}/{0}";

	private const int LOAD_STEP_NUM = 3;
	private const int SHADER_ASSET_NUM = 4;

	public static Director instance { get; private set; }

	/// <summary>
	/// Season whose stage is used; 0 is the default stage.
	/// </summary>
	public static int sSeasonID = 0;
	/// <summary>
	/// The live a direct boot (LiveDirect) plays; 0 plays the live in TempData.
	/// </summary>
	public static int sBootDirectLiveID = 0;
	public static LiveDefine.eSoundType soundType = LiveDefine.eSoundType.None;
	/// <summary>
	/// Characters a direct boot puts on the stage in place of the unit.
	/// </summary>
	public static Character3DBase.CharacterData[] _debugCharacterSet = null;
	public static QualityLevel _debugQualityType = QualityLevel.High;
	public static bool forceUseAssetBundle = false;

	[SerializeField]
	private Camera _mainCamera = null;
	public Camera mainCamera { get { return _mainCamera; } }

	private List<string>[] _assetBundleList = new List<string>[LOAD_STEP_NUM];
	/// <summary>
	/// The bundles of each load step, in step order.
	/// </summary>
	public List<string>[] assetBundleList { get { return _assetBundleList; } }

	private Live3DSettings _live3DSettings = null;
	public Live3DSettings live3DSettings { get { return _live3DSettings; } }

	public bool isUseAssetBundle
	{
		get { return forceUseAssetBundle || SingletonMonoBehaviour<ResourcesManager>.instance.IsUseAssetBundle(); }
	}

	private int _memberUnitNumber = LiveTimelineControl.liveCharaPositionMax;
	/// <summary>
	/// How many idols stand on the stage.
	/// </summary>
	public int MemberUnitNumber
	{
		get { return _memberUnitNumber; }
		set { _memberUnitNumber = value; }
	}

	private List<Character3DBase> _characters = new List<Character3DBase>();
	private int _loadingCharacterCount = 0;
	private bool _characterLoadComplete = false;
	/// <summary>
	/// True once every character's models are made.
	/// </summary>
	public bool characterLoadComplete { get { return _characterLoadComplete; } }

	private bool _isDisplayGUI = false;
	public bool isDisplayGUI
	{
		get { return _isDisplayGUI; }
		set { _isDisplayGUI = value; }
	}

	private LiveTimelineControl _timelineControl = null;

	private void Awake()
	{
		instance = this;
		for (int i = 0; i < LOAD_STEP_NUM; i++)
		{
			_assetBundleList[i] = new List<string>();
		}
	}

	private void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	#region step 1: stage
	/// <summary>
	/// Lists the stage and shader bundles.
	/// </summary>
	public void Make1stLoadAssetBundleList(ref List<string> downloadList)
	{
		List<string> list = _assetBundleList[0];
		list.Clear();
		list.Add(sSeasonID == 0 ? LIVE3D_ASSET_3D_LIVE : string.Format(LIVE3D_ASSET_3D_LIVE_SEASON_FORAMT, sSeasonID));
		for (int i = 0; i < SHADER_ASSET_NUM; i++)
		{
			list.Add(StageUtil.GetShaderAssetBundlePath(i));
		}
		downloadList.AddRange(list);
	}

	/// <summary>
	/// Reads the settings row of the live: the direct boot's live, or the one in TempData.
	/// </summary>
	public void StartLoad1stResources()
	{
		int liveId = (sBootDirectLiveID != 0) ? sBootDirectLiveID : (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveId;
		string csvPath = (sSeasonID == 0) ? LIVE3D_SETTINGS_CSV_PATH : string.Format(LIVE3D_SEASON_SETTINGS_CSV_PATH, sSeasonID);

		Load3DLiveSettingsCSV settings = new Load3DLiveSettingsCSV();
		settings.Load(csvPath, isUseAssetBundle);
		_live3DSettings = null;
		for (int i = 0; i < settings._infos.Count; i++)
		{
			if ((int)settings._infos[i].id == liveId)
			{
				_live3DSettings = new Live3DSettings(liveId, (string)settings._infos[i].cutt);
				break;
			}
		}
	}
	#endregion

	#region step 2: characters
	/// <summary>
	/// Lists the bundles of the characters, then calls back.
	/// </summary>
	public void StartMake2ndLoadAssetBundleListAsync(Action callback)
	{
		List<string> list = _assetBundleList[1];
		list.Clear();
		Character3DBase.CharacterData[] characterSet = GetCharacterSet();
		for (int i = 0; i < characterSet.Length; i++)
		{
			if (characterSet[i] != null)
			{
				characterSet[i].GetLoadCharacterAssetBundle(ref list, IsLod());
			}
		}
		if (callback != null)
		{
			callback();
		}
	}

	/// <summary>
	/// Puts the characters on the stage and makes their models.
	/// </summary>
	public void StartLoad2ndResources()
	{
		_characterLoadComplete = false;
		Character3DBase.CharacterData[] characterSet = GetCharacterSet();
		_loadingCharacterCount = 0;
		for (int i = 0; i < characterSet.Length; i++)
		{
			if (characterSet[i] != null)
			{
				_loadingCharacterCount++;
			}
		}
		if (_loadingCharacterCount == 0)
		{
			_characterLoadComplete = true;
			return;
		}
		for (int i = 0; i < characterSet.Length; i++)
		{
			if (characterSet[i] == null)
			{
				continue;
			}
			GameObject go = new GameObject(string.Format("Character{0}", i));
			go.transform.SetParent(transform, false);
			Character3DBase character = go.AddComponent<Character3DBase>();
			character.SetData(characterSet[i], IsLod());
			_characters.Add(character);
			StartCoroutine(LoadCharacter(character));
		}
	}

	private IEnumerator LoadCharacter(Character3DBase character)
	{
		yield return StartCoroutine(character.CreateCharacterResources(isUseAssetBundle));
		_loadingCharacterCount--;
		if (_loadingCharacterCount == 0)
		{
			_characterLoadComplete = true;
		}
	}

	/// <summary>
	/// The direct boot's characters, or one for each card of the unit up to MemberUnitNumber.
	/// </summary>
	private Character3DBase.CharacterData[] GetCharacterSet()
	{
		if (_debugCharacterSet != null)
		{
			return _debugCharacterSet;
		}
		TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
		MasterDataManager master = SingletonMonoBehaviour<MasterDataManager>.instance;
		int count = Mathf.Min(_memberUnitNumber, liveTemp._unitCardData.Length);
		Character3DBase.CharacterData[] characterSet = new Character3DBase.CharacterData[count];
		for (int i = 0; i < count; i++)
		{
			if (liveTemp._unitCardData[i] == null || liveTemp.GetPlayUnitCardID(i) == 0)
			{
				continue;
			}
			MasterCardData.CardData card = master.masterCardData.GetData((int)liveTemp._unitCardData[i].GetCardId());
			MasterCharaData.CharaData chara = master.masterCharaData.dictionary[(int)card.charaId];
			characterSet[i] = new Character3DBase.CharacterData(
				(int)card.id,
				(int)chara.charaId,
				StageUtil.GetModelDressId(card),
				StageUtil.GetModelAccId(card),
				(int)chara.modelHeightId,
				(int)chara.modelWeightId,
				(int)chara.modelBustId,
				(int)chara.modelSkinId,
				(int)card.attribute - 1,
				(int)chara.height);
		}
		return characterSet;
	}

	/// <summary>
	/// The light body is used unless a direct boot asks for high quality.
	/// </summary>
	private bool IsLod()
	{
		return _debugCharacterSet != null && _debugQualityType != QualityLevel.High;
	}
	#endregion

	#region step 3: timeline
	/// <summary>
	/// Lists the bundle of the live's timeline, then calls back.
	/// </summary>
	public void StartMake3rdLoadAssetBundleListAsync(Action callback)
	{
		List<string> list = _assetBundleList[2];
		list.Clear();
		if (_live3DSettings != null && !string.IsNullOrEmpty(_live3DSettings._cutt))
		{
			list.Add(string.Format(TIMELINE_ASSET_FORMAT, _live3DSettings._cutt.ToLower()));
		}
		if (callback != null)
		{
			callback();
		}
	}

	public void Make3rdLoadAssetBundleList(ref List<string> downloadList)
	{
		downloadList.AddRange(_assetBundleList[2]);
	}

	/// <summary>
	/// Makes the live's timeline and readies it to play.
	/// </summary>
	public void StartLoad3rdResources()
	{
		if (_live3DSettings == null || string.IsNullOrEmpty(_live3DSettings._cutt))
		{
			return;
		}
		UnityEngine.Object prefab = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(string.Format(TIMELINE_PATH_FORMAT, _live3DSettings._cutt), isUseAssetBundle);
		GameObject timeline = (prefab != null) ? Instantiate(prefab) as GameObject : null;
		if (timeline == null)
		{
			return;
		}
		timeline.transform.SetParent(transform, false);
		_timelineControl = timeline.GetComponent<LiveTimelineControl>();
		if (_timelineControl != null)
		{
			_timelineControl.Initialize();
		}
	}
	#endregion
}
