using System;
using System.Collections;
using System.Collections.Generic;
using Cute;
using Stage;
using UnityEngine;

/// <summary>
/// サウンド管理
/// Plays BGM, sound effects, voices, story voices and live songs through CRIWARE. Cue sheets are
/// named after their ACB files without the extension ("se_common_pre", "song_0001",
/// "card_100001"...) and read from the sound folders of the local cache ("/b/", "/s/", "/v/",
/// "/l/", "/c/"). Voice cues are named "{cue sheet}_{type}_{index:D2}", as the split voice files
/// are. Volumes are option levels 0 to 10.
/// </summary>
public class AudioManager : SingletonMonoBehaviour<AudioManager>
{
	/// <summary>
	/// With false the common sound effects are not added at start (the live viewer runs without
	/// them).
	/// </summary>
	public static bool IsNeedCommonSe = true;

	private const string DIR_BGM = "/b/";
	private const string DIR_SE = "/s/";
	private const string DIR_VOICE = "/v/";
	private const string DIR_SONG = "/l/";
	private const string DIR_STORY = "/c/";
	private const string DIR_ROOM = "/r/";

	private const string SE_GALLERY = "se_gallery";
	private const string SE_ROOM_PREFIX = "se_room";
	private const string CARD_VOICE_NAME = "card_{0:000000}";
	private const string CHARA_VOICE_NAME = "chara_{0:000}";
	private const string CHARA_VOICE_SINGLE_NAME = "chara_{0:000}_{1}_{2}";
	private const string CHARA_VOICE_SPLIT_NAME = "charasplit_{0:D3}_{1}_{2:D2}";
	private const string SONG_NAME = "song_{0:D4}";
	private const string SONG_ANOTHER_NAME = "song_{0:D4}_another";
	private const string SONG_SOLO_NAME = "song_{0:D4}_{1:D3}";
	private const string SONG_CUE_NAME = "song_{0}";
	private const string TITLE_CALL_NAME = "title_call";
	private const string VOICE_CUE_NAME = "{0}_{1}_{2:D2}";
	private const float VOLUME_LEVEL_MAX = 10.0f;

	private readonly List<string> _cueSheets = new List<string>();
	private readonly List<CriAtomSource> _seSources = new List<CriAtomSource>();
	private readonly Dictionary<int, float> _seFadeTimes = new Dictionary<int, float>();
	private readonly Dictionary<int, CriAtomSource> _voiceChannels = new Dictionary<int, CriAtomSource>();

	private CriAtomSource _bgmSource;
	private CriAtomSource _voiceSource;
	private CriAtomSource _storySource;
	private CriAtomSource _songSource;

	private float _bgmVolume = 1.0f;
	private float _seVolume = 1.0f;
	private float _voiceVolume = 1.0f;
	private float _songVolumeRate = 1.0f;

	private string _songCueSheetName = string.Empty;
	private string _songCueName = string.Empty;
	private float _songSubTime;
	private float _songClockGap;
	private float _songPreviewEndTime = -1.0f;
	private int _songPreviewOffset;
	private bool _songPreviewLoop;
	private Coroutine _bgmFade;

	private Action _storyEndCallback;
	private int _liveSeType;

	/// <summary>
	/// The player's timing adjustment for the live, in hundredths of a second.
	/// </summary>
	public int delayTime { get; set; }

	/// <summary>
	/// The BGM last started by id (None when it was started by name).
	/// </summary>
	public SoundDefine.eBgmId bgmId { get; private set; }

	/// <summary>
	/// The cue sheet of the BGM last started.
	/// </summary>
	public string bgmName { get; private set; }

	/// <summary>
	/// True from the live's CheckSoundMode to its ResetSoundMode; meanwhile VolumeUpdate applies
	/// the live volumes.
	/// </summary>
	public bool isLiveSoundMode { get; private set; }

	/// <summary>
	/// Called once when the voice playing now ends.
	/// </summary>
	public Action callbackVoiceEnd { get; set; }

	/// <summary>
	/// Play position of the song in seconds, without any timing adjustment, with the time the
	/// party live's song lost while the app was away (SetSongSubTime).
	/// </summary>
	public float songNotGapTime
	{
		get { return _songSource.time / 1000.0f + _songSubTime; }
	}

	/// <summary>
	/// Play position with the player's timing adjustment (delayTime).
	/// </summary>
	public float songTime
	{
		get { return songNotGapTime - delayTime / 100.0f; }
	}

	/// <summary>
	/// Play position with the sound library's own output delay only (used to measure the gap).
	/// </summary>
	public float songSoundGapTime
	{
		get { return songNotGapTime - GetDelayTimeFromCRI() / 100.0f; }
	}

	/// <summary>
	/// Play position for the 3D direction, which ignores the timing adjustment.
	/// </summary>
	public float songTimeForDirector
	{
		get { return songNotGapTime; }
	}

	private void Awake()
	{
		_bgmSource = CreateSource();
		_bgmSource.loop = true;
		_voiceSource = CreateSource();
		_storySource = CreateSource();
		_songSource = CreateSource();
	}

	private void Start()
	{
		if (IsNeedCommonSe)
		{
			AddCommonPreSeCueSheet();
		}
	}

	private void Update()
	{
		if (callbackVoiceEnd != null && _voiceSource.status != CriAtomSource.Status.Playing)
		{
			Action callback = callbackVoiceEnd;
			callbackVoiceEnd = null;
			callback();
		}
		if (_storyEndCallback != null && _storySource.status != CriAtomSource.Status.Playing)
		{
			Action callback = _storyEndCallback;
			_storyEndCallback = null;
			callback();
		}
		if (_songPreviewEndTime >= 0.0f && IsSongStatusPlaying() && !IsPauseSong() && songNotGapTime >= _songPreviewEndTime)
		{
			if (_songPreviewLoop)
			{
				PlaySong(_songPreviewOffset / 1000.0f, false);
			}
			else
			{
				_songPreviewEndTime = -1.0f;
				_songSource.Stop();
			}
		}
	}

	private CriAtomSource CreateSource()
	{
		CriAtomSource source = gameObject.AddComponent<CriAtomSource>();
		source.loop = false;
		return source;
	}

	#region Cue sheets

	private static string CueSheetNameOf(string name)
	{
		return name.EndsWith(".acb") ? name.Substring(0, name.Length - ".acb".Length) : name;
	}

	/// <summary>
	/// The local file of an ACB in one of the sound folders (where the asset manager keeps it).
	/// </summary>
	private static string AcbPath(string directory, string acbFileName)
	{
		string assetName = directory.Trim('/') + "/" + acbFileName;
		AssetHandle handle = Toolbox.AssetManager != null ? Toolbox.AssetManager.GetAssetHandle(assetName, false) : null;
		if (handle != null)
		{
			return handle.BuildLocalPath();
		}
		return AssetManager.savePath + directory + acbFileName;
	}

	private void AddCueSheetFile(string cueSheetName, string acbPath)
	{
		CriAtom.AddCueSheet(cueSheetName, acbPath, string.Empty);
		if (!_cueSheets.Contains(cueSheetName))
		{
			_cueSheets.Add(cueSheetName);
		}
	}

	private void AddCueSheetIn(string directory, string cueSheetName)
	{
		AddCueSheetFile(cueSheetName, AcbPath(directory, cueSheetName + ".acb"));
	}

	/// <summary>
	/// Adds the cue sheet of a sound asset (name and file with or without ".acb", the folder as
	/// "/b/").
	/// </summary>
	public void AddCueSheet(string cueSheetName, string acbFileName, string directory)
	{
		AddCueSheetFile(CueSheetNameOf(cueSheetName), AcbPath(directory, acbFileName));
	}

	public void RemoveCueSheet(string cueSheetName)
	{
		string name = CueSheetNameOf(cueSheetName);
		CriAtom.RemoveCueSheet(name);
		_cueSheets.Remove(name);
	}

	public bool IsAvailableCueSheet(string cueSheetName)
	{
		return CriAtom.GetAcb(CueSheetNameOf(cueSheetName)) != null;
	}

	/// <summary>
	/// The cue names in a cue sheet; null when the sheet is not added or holds no cue.
	/// </summary>
	public List<string> GetCreateAcbCueNameList(string cueSheetName)
	{
		CriAtomExAcb acb = CriAtom.GetAcb(CueSheetNameOf(cueSheetName));
		if (acb == null)
		{
			return null;
		}
		CriAtomEx.CueInfo[] cueInfos = acb.GetCueInfoList();
		if (cueInfos.Length == 0)
		{
			return null;
		}
		var names = new List<string>(cueInfos.Length);
		for (int i = 0; i < cueInfos.Length; i++)
		{
			names.Add(cueInfos[i].name);
		}
		return names;
	}

	public void AddCommonPreSeCueSheet()
	{
		AddCueSheetIn(DIR_SE, SoundDefine.SE_COMMON_PRE);
	}

	public void RemoveCommonPreSeCueSheet()
	{
		RemoveCueSheet(SoundDefine.SE_COMMON_PRE);
	}

	public void AddCommonDlSeCueSheet()
	{
		AddCueSheetIn(DIR_SE, SoundDefine.SE_COMMON_DL);
	}

	public void RemoveCommonDlSeCueSheet()
	{
		RemoveCueSheet(SoundDefine.SE_COMMON_DL);
	}

	/// <summary>
	/// The live sound effects of the type last reserved.
	/// </summary>
	public void AddSeLiveCueSheet()
	{
		AddCueSheetIn(DIR_SE, LiveSeCueSheetName(_liveSeType));
	}

	public void RemoveSeLiveCueSheet()
	{
		RemoveCueSheet(LiveSeCueSheetName(_liveSeType));
	}

	/// <summary>
	/// Chooses the live sound effect type that AddSeLiveCueSheet adds.
	/// </summary>
	public void ReserveLiveSE(int liveSeType)
	{
		_liveSeType = liveSeType;
	}

	private static string LiveSeCueSheetName(int liveSeType)
	{
		return string.Format(SoundDefine.GetSeData(SoundDefine.eSeId.Live_Tap_Perfect)._acbName, liveSeType);
	}

	public void AddSeGachaCueSheet()
	{
		AddCueSheetIn(DIR_SE, SoundDefine.SE_GACHA);
	}

	public void RemoveSeGachaCueSheet()
	{
		RemoveCueSheet(SoundDefine.SE_GACHA);
	}

	public void AddSeEvolveCueSheet()
	{
		AddCueSheetIn(DIR_SE, SoundDefine.SE_EVOLUTION);
	}

	public void AddSeLimitCueSheet()
	{
		AddCueSheetIn(DIR_SE, SoundDefine.SE_LIMIT);
	}

	public void AddSeGalleryCueSheet()
	{
		AddCueSheetIn(DIR_SE, SE_GALLERY);
	}

	public void RemoveSeGalleryCueSheet()
	{
		RemoveCueSheet(SE_GALLERY);
	}

	/// <summary>
	/// The panel mission plays its effects from the common download sheet.
	/// </summary>
	public void AddSePanelMissionCueSheet()
	{
		AddCommonDlSeCueSheet();
	}

	/// <summary>
	/// The common download sheet stays, as other screens play from it too.
	/// </summary>
	public void RemoveSePanelMissionCueSheet()
	{
	}

	/// <summary>
	/// Removes every room sound effect sheet (room items and room backgrounds).
	/// </summary>
	public void RemoveSeRoomCueSheet()
	{
		List<string> names = _cueSheets.FindAll(name => name.StartsWith(SE_ROOM_PREFIX));
		for (int i = 0; i < names.Count; i++)
		{
			RemoveCueSheet(names[i]);
		}
	}

	public void AddCueSheetTitleCall(string cueSheetName, string acbFileName)
	{
		AddCueSheetFile(cueSheetName, AcbPath(DIR_VOICE, acbFileName));
	}

	public string GetPreTitleCallCueName()
	{
		return TITLE_CALL_NAME;
	}

	public string GetCharaTitleCllCueName(int charaId)
	{
		return string.Format(CHARA_VOICE_NAME, charaId);
	}

	public void LoadCardVoice(int cardId)
	{
		AddCueSheetIn(DIR_VOICE, string.Format(CARD_VOICE_NAME, cardId));
	}

	public void ReleaseCardVoice(int cardId)
	{
		RemoveCueSheet(string.Format(CARD_VOICE_NAME, cardId));
	}

	public void LoadCharaVoice(int charaId)
	{
		AddCueSheetIn(DIR_VOICE, string.Format(CHARA_VOICE_NAME, charaId));
	}

	public void ReleaseCharaVoice(int charaId)
	{
		RemoveCueSheet(string.Format(CHARA_VOICE_NAME, charaId));
	}

	public void LoadCharaVoiceSingle(int charaId, int type, int index)
	{
		AddCueSheetIn(DIR_VOICE, string.Format(CHARA_VOICE_SINGLE_NAME, charaId, type, index));
	}

	public void LoadCharaVoiceSplit(int charaId, int type, int index)
	{
		AddCueSheetIn(DIR_VOICE, string.Format(CHARA_VOICE_SPLIT_NAME, charaId, type, index));
	}

	#endregion

	#region Volume

	private static float VolumeOf(float level, bool mute)
	{
		return mute ? 0.0f : Mathf.Clamp01(level / VOLUME_LEVEL_MAX);
	}

	/// <summary>
	/// Applies the volumes of the options (the live volumes in the live's sound mode).
	/// </summary>
	public void VolumeUpdate()
	{
		if (isLiveSoundMode)
		{
			VolumeUpdate_Live();
			return;
		}
		LocalData.OptionData option = SingletonMonoBehaviour<LocalData>.instance.option;
		VolumeUpdate_Bgm((int)option.bgmVolume, (bool)option.muteBgm);
		VolumeUpdate_Se((int)option.seVolume, (bool)option.muteSe);
		VolumeUpdate_Voice((int)option.voiceVolume, (bool)option.muteVoice);
	}

	/// <summary>
	/// Applies the live volumes of the options.
	/// </summary>
	public void VolumeUpdate_Live()
	{
		LocalData.OptionData option = SingletonMonoBehaviour<LocalData>.instance.option;
		VolumeUpdate_Bgm((int)option.bgmVolume_Live, (bool)option.muteBgm_Live);
		VolumeUpdate_Se((int)option.seVolume_Live, (bool)option.muteSe_Live);
		VolumeUpdate_Voice((int)option.voiceVolume_Live, (bool)option.muteVoice_Live);
	}

	/// <summary>
	/// BGM and the live song.
	/// </summary>
	public void VolumeUpdate_Bgm(float level, bool mute)
	{
		_bgmVolume = VolumeOf(level, mute);
		_bgmSource.volume = _bgmVolume;
		_songSource.volume = _bgmVolume * _songVolumeRate;
	}

	public void VolumeUpdate_Se(int level, bool mute)
	{
		_seVolume = VolumeOf(level, mute);
		for (int i = 0; i < _seSources.Count; i++)
		{
			_seSources[i].volume = _seVolume;
		}
	}

	/// <summary>
	/// Voices (every channel) and story voices.
	/// </summary>
	public void VolumeUpdate_Voice(int level, bool mute)
	{
		_voiceVolume = VolumeOf(level, mute);
		_voiceSource.volume = _voiceVolume;
		foreach (CriAtomSource source in _voiceChannels.Values)
		{
			source.volume = _voiceVolume;
		}
		_storySource.volume = _voiceVolume;
	}

	/// <summary>
	/// The song's share of the BGM volume; applied to the song now with applyNow, else at its
	/// next volume update.
	/// </summary>
	public void SetSongVolume(float volumeRate, bool applyNow)
	{
		_songVolumeRate = volumeRate;
		if (applyNow)
		{
			_songSource.volume = _bgmVolume * _songVolumeRate;
		}
	}

	private IEnumerator FadeOutAndStop(CriAtomSource source, float fadeTime, float restoreVolume)
	{
		float start = source.volume;
		float elapsed = 0.0f;
		while (elapsed < fadeTime && source.status == CriAtomSource.Status.Playing)
		{
			yield return null;
			elapsed += Time.deltaTime;
			source.volume = start * Mathf.Clamp01(1.0f - elapsed / fadeTime);
		}
		source.Stop();
		source.volume = restoreVolume;
	}

	#endregion

	#region BGM

	/// <summary>
	/// Returns -1 when the id names no BGM. Unless forced, a BGM already playing goes on.
	/// </summary>
	public int PlayBgmFromId(SoundDefine.eBgmId id, bool isForce = false)
	{
		SoundDefine.SoundData data = SoundDefine.GetBgmData(id);
		if (string.IsNullOrEmpty(data._acbName))
		{
			return -1;
		}
		int result = PlayBgmFromName(data._acbName, isForce);
		bgmId = id;
		return result;
	}

	/// <summary>
	/// Adds the BGM's cue sheet and plays it.
	/// </summary>
	public int PlayBgmFromName(string bgmCueSheetName, bool isForce = false)
	{
		AddCueSheetIn(DIR_BGM, bgmCueSheetName);
		return PlayBgmFromNameWithoutAddCueSheet(bgmCueSheetName, isForce);
	}

	/// <summary>
	/// Plays a BGM whose cue sheet was added already; -1 when it was not.
	/// </summary>
	public int PlayBgmFromNameWithoutAddCueSheet(string bgmCueSheetName, bool isForce)
	{
		if (!IsAvailableCueSheet(bgmCueSheetName))
		{
			return -1;
		}
		if (!isForce && bgmName == bgmCueSheetName && IsPlayBgm())
		{
			return 0;
		}
		StopBgmFade();
		bgmName = bgmCueSheetName;
		bgmId = SoundDefine.eBgmId.None;
		_bgmSource.volume = _bgmVolume;
		_bgmSource.cueSheet = bgmCueSheetName;
		_bgmSource.Play(bgmCueSheetName);
		return 0;
	}

	/// <summary>
	/// Plays the last BGM again.
	/// </summary>
	public void PlayBgm()
	{
		if (!string.IsNullOrEmpty(bgmName))
		{
			PlayBgmFromNameWithoutAddCueSheet(bgmName, true);
		}
	}

	public void StopBgm()
	{
		StopBgmFade();
		_bgmSource.Stop();
		_bgmSource.volume = _bgmVolume;
	}

	public void StopFadeBgm(float fadeTime)
	{
		StopBgmFade();
		_bgmFade = StartCoroutine(FadeOutAndStop(_bgmSource, fadeTime, _bgmVolume));
	}

	private void StopBgmFade()
	{
		if (_bgmFade != null)
		{
			StopCoroutine(_bgmFade);
			_bgmFade = null;
		}
	}

	public bool IsPlayBgm()
	{
		return _bgmSource.status == CriAtomSource.Status.Playing;
	}

	#endregion

	#region SE

	/// <summary>
	/// Plays a sound effect and returns its index for StopSe and IsPlaySe. Each cue keeps one
	/// source: with restartSame a cue already playing starts over, else it plays on.
	/// </summary>
	public int PlaySeFromName(string cueSheetName, string cueName, bool restartSame = true)
	{
		int index = -1;
		for (int i = 0; i < _seSources.Count; i++)
		{
			if (_seSources[i].cueSheet == cueSheetName && _seSources[i].cueName == cueName)
			{
				index = i;
				break;
			}
		}
		if (index < 0)
		{
			CriAtomSource source = CreateSource();
			source.cueSheet = cueSheetName;
			source.cueName = cueName;
			_seSources.Add(source);
			index = _seSources.Count - 1;
		}
		CriAtomSource se = _seSources[index];
		if (!restartSame && se.status == CriAtomSource.Status.Playing)
		{
			return index;
		}
		_seFadeTimes.Remove(index);
		se.loop = false;
		se.volume = _seVolume;
		se.Play(cueName);
		return index;
	}

	public int PlaySeFromId(SoundDefine.eSeId seId, bool restartSame = true)
	{
		SoundDefine.SoundData data = SoundDefine.GetSeData(seId);
		if (string.IsNullOrEmpty(data._acbName))
		{
			return -1;
		}
		return PlaySeFromName(data._acbName, data._cueName, restartSame);
	}

	/// <summary>
	/// Plays the cue with the given number in the sheet (cues named by number).
	/// </summary>
	public int PlaySe(string cueSheetName, int cueId, bool restartSame)
	{
		return PlaySeFromName(cueSheetName, cueId.ToString(), restartSame);
	}

	/// <summary>
	/// Plays a live sound effect of the given live sound type.
	/// </summary>
	public int PlayLiveSeFromId(SoundDefine.eSeId seId, int liveSeType, bool restartSame = true)
	{
		SoundDefine.SoundData data = SoundDefine.GetSeData(seId);
		if (string.IsNullOrEmpty(data._acbName))
		{
			return -1;
		}
		return PlaySeFromName(string.Format(data._acbName, liveSeType), data._cueName, restartSame);
	}

	/// <summary>
	/// Loops a sound effect; StopSe fades it out over fadeTime seconds.
	/// </summary>
	public int PlayLoopSeFromIdWithFadeOut(SoundDefine.eSeId seId, float fadeTime)
	{
		int index = PlaySeFromId(seId, true);
		if (index >= 0)
		{
			_seSources[index].loop = true;
			_seFadeTimes[index] = fadeTime;
		}
		return index;
	}

	/// <summary>
	/// Plays a sound effect for playTime seconds, then fades it out over fadeTime seconds.
	/// </summary>
	public void PlaySeFromIdWithFadeOut(SoundDefine.eSeId seId, float playTime, float fadeTime)
	{
		FadeOutAfter(PlaySeFromId(seId, true), playTime, fadeTime);
	}

	public void PlayLiveSeFromIdWithFadeOut(SoundDefine.eSeId seId, int liveSeType, float playTime, float fadeTime)
	{
		FadeOutAfter(PlayLiveSeFromId(seId, liveSeType, true), playTime, fadeTime);
	}

	private void FadeOutAfter(int index, float playTime, float fadeTime)
	{
		if (index >= 0)
		{
			StartCoroutine(FadeOutAfterRoutine(_seSources[index], playTime, fadeTime));
		}
	}

	private IEnumerator FadeOutAfterRoutine(CriAtomSource source, float playTime, float fadeTime)
	{
		yield return new WaitForSeconds(playTime);
		yield return StartCoroutine(FadeOutAndStop(source, fadeTime, _seVolume));
	}

	public void StopSe(int index)
	{
		if (index < 0 || index >= _seSources.Count)
		{
			return;
		}
		float fadeTime;
		if (_seFadeTimes.TryGetValue(index, out fadeTime))
		{
			_seFadeTimes.Remove(index);
			StartCoroutine(FadeOutAndStop(_seSources[index], fadeTime, _seVolume));
			return;
		}
		_seSources[index].Stop();
	}

	public bool IsPlaySe(int index)
	{
		return index >= 0 && index < _seSources.Count && _seSources[index].status == CriAtomSource.Status.Playing;
	}

	/// <summary>
	/// Stops every sound effect.
	/// </summary>
	public void ResetSe()
	{
		_seFadeTimes.Clear();
		for (int i = 0; i < _seSources.Count; i++)
		{
			_seSources[i].Stop();
			_seSources[i].volume = _seVolume;
		}
	}

	#endregion

	#region Voice

	/// <summary>
	/// Voice channel 0 is the main voice; another channel has a source of its own, so its voice
	/// plays beside the main one.
	/// </summary>
	private CriAtomSource VoiceSource(int channel)
	{
		if (channel == 0)
		{
			return _voiceSource;
		}
		CriAtomSource source;
		if (!_voiceChannels.TryGetValue(channel, out source))
		{
			source = CreateSource();
			_voiceChannels.Add(channel, source);
		}
		return source;
	}

	private bool PlayVoiceCue(string cueSheetName, string cueName, int channel = 0)
	{
		if (!IsAvailableCueSheet(cueSheetName))
		{
			return false;
		}
		CriAtomSource source = VoiceSource(channel);
		source.volume = _voiceVolume;
		source.cueSheet = cueSheetName;
		source.Play(cueName);
		return true;
	}

	private bool PlayVoiceData(string cueSheetName, int type, int index)
	{
		return PlayVoiceCue(cueSheetName, string.Format(VOICE_CUE_NAME, cueSheetName, type, index));
	}

	/// <summary>
	/// Plays a card voice; false when the card has no such voice or its sheet is missing. With
	/// isLoaded the sheet is taken as added, else it is added first.
	/// </summary>
	public bool PlayVoiceCard(int cardId, SoundDefine.eCardVoiceCueId cueId, bool isLoaded = false)
	{
		if (cueId == SoundDefine.eCardVoiceCueId.None)
		{
			return false;
		}
		if (!isLoaded)
		{
			LoadCardVoice(cardId);
		}
		SoundDefine.VoiceData voice = SoundDefine.GetCardVoiceData(cueId);
		return PlayVoiceData(string.Format(CARD_VOICE_NAME, cardId), voice._type, voice._index);
	}

	public bool PlayVoiceChara(int charaId, SoundDefine.eCharaVoiceCueId cueId, bool isLoaded = false)
	{
		if (cueId == SoundDefine.eCharaVoiceCueId.None)
		{
			return false;
		}
		SoundDefine.VoiceData voice = SoundDefine.GetCharaVoiceData(cueId);
		return PlayVoiceChara(charaId, voice._type, voice._index, isLoaded);
	}

	public bool PlayVoiceChara(int charaId, int type, int index, bool isLoaded)
	{
		if (!isLoaded)
		{
			LoadCharaVoice(charaId);
		}
		return PlayVoiceData(string.Format(CHARA_VOICE_NAME, charaId), type, index);
	}

	/// <summary>
	/// Plays a voice of a single-voice file, whose only cue is named as the file.
	/// </summary>
	public bool PlayVoiceCharaSingle(int charaId, int type, int index, bool isLoaded)
	{
		string cueSheetName = string.Format(CHARA_VOICE_SINGLE_NAME, charaId, type, index);
		if (!isLoaded)
		{
			AddCueSheetIn(DIR_VOICE, cueSheetName);
		}
		return PlayVoiceCue(cueSheetName, cueSheetName);
	}

	/// <summary>
	/// Plays a voice cue by name from the added sheet whose name begins it (the split voice
	/// files), or from the sheet of the same name.
	/// </summary>
	public bool PlayVoiceCharaCueName(string cueName, bool isLoaded)
	{
		string cueSheetName = cueName;
		for (int i = 0; i < _cueSheets.Count; i++)
		{
			if (cueName.StartsWith(_cueSheets[i]) && _cueSheets[i].Length < cueSheetName.Length)
			{
				cueSheetName = _cueSheets[i];
			}
		}
		if (!isLoaded && !IsAvailableCueSheet(cueSheetName))
		{
			AddCueSheetIn(DIR_VOICE, cueSheetName);
		}
		return PlayVoiceCue(cueSheetName, cueName);
	}

	/// <summary>
	/// Plays a voice of a navigator (character 0 unless another is given).
	/// </summary>
	public bool PlayVoiceNavi(int type, int index, bool isLoaded = false, int naviCharaId = 0)
	{
		return PlayVoiceChara(naviCharaId, type, index, isLoaded);
	}

	/// <summary>
	/// Plays a navigator cue by name on the voice channel voiceType.
	/// </summary>
	public bool PlayVoiceNaviCueName(int voiceType, string cueName, bool isLoaded)
	{
		string cueSheetName = string.Format(CHARA_VOICE_NAME, 0);
		if (!isLoaded)
		{
			LoadCharaVoice(0);
		}
		return PlayVoiceCue(cueSheetName, cueName, voiceType);
	}

	/// <summary>
	/// Adds the voice file under the sheet name and plays the cue.
	/// </summary>
	public bool PlayVoice(string acbFileName, string cueSheetName, string cueName)
	{
		AddCueSheetFile(cueSheetName, AcbPath(DIR_VOICE, acbFileName));
		return PlayVoiceCue(cueSheetName, cueName);
	}

	/// <summary>
	/// Plays a title call cue from the added sheet that holds it. The title screen adds a custom
	/// call's sheet under its file name, which is not kept here, so no sheet is named and the
	/// sound library takes the cue from the sheet that holds it.
	/// </summary>
	public bool PlayVoiceTitleCall(string cueName)
	{
		_voiceSource.volume = _voiceVolume;
		_voiceSource.cueSheet = string.Empty;
		_voiceSource.Play(cueName);
		return true;
	}

	/// <summary>
	/// Plays the title call of a character, or the preset call for 0.
	/// </summary>
	public bool PlayVoiceTitleCall(int charaId)
	{
		return PlayVoiceTitleCall(charaId == 0 ? GetPreTitleCallCueName() : GetCharaTitleCllCueName(charaId));
	}

	/// <summary>
	/// Stops the voices of every channel.
	/// </summary>
	public void StopVoice()
	{
		_voiceSource.Stop();
		foreach (CriAtomSource source in _voiceChannels.Values)
		{
			source.Stop();
		}
	}

	/// <summary>
	/// True while a voice of any channel plays.
	/// </summary>
	public bool isPlayingVoice()
	{
		if (_voiceSource.status == CriAtomSource.Status.Playing)
		{
			return true;
		}
		foreach (CriAtomSource source in _voiceChannels.Values)
		{
			if (source.status == CriAtomSource.Status.Playing)
			{
				return true;
			}
		}
		return false;
	}

	#endregion

	#region Story

	/// <summary>
	/// Plays a story voice (cues named by number); onEnd is called once when it ends.
	/// </summary>
	public void PlayStory(string cueSheetName, int cueId, Action onEnd)
	{
		string name = CueSheetNameOf(cueSheetName);
		if (!IsAvailableCueSheet(name))
		{
			AddCueSheetIn(DIR_STORY, name);
		}
		_storyEndCallback = onEnd;
		_storySource.volume = _voiceVolume;
		_storySource.cueSheet = name;
		_storySource.Play(cueId.ToString());
	}

	/// <summary>
	/// Stops the story voice without calling its end callback.
	/// </summary>
	public void StopStory()
	{
		_storyEndCallback = null;
		_storySource.Stop();
	}

	public bool IsPlayingStory()
	{
		return _storySource.status == CriAtomSource.Status.Playing;
	}

	#endregion

	#region Song

	/// <summary>
	/// Adds the live song of the music (its another version with isAnother) for PlaySong.
	/// </summary>
	public void AddSongCueSheet(int musicId, bool isAnother = false)
	{
		SetSongCueSheet(string.Format(isAnother ? SONG_ANOTHER_NAME : SONG_NAME, musicId), string.Format(SONG_CUE_NAME, musicId), DIR_SONG);
	}

	/// <summary>
	/// Adds a sound of another folder as the song (its cue is named as the sheet).
	/// </summary>
	public void AddSongCueSheet(string cueSheetName, string directory)
	{
		SetSongCueSheet(cueSheetName, cueSheetName, directory);
	}

	/// <summary>
	/// Adds the solo version of the music sung by the character.
	/// </summary>
	public void AddSoloSongCueSheet(int musicId, int charaId)
	{
		SetSongCueSheet(string.Format(SONG_SOLO_NAME, musicId, charaId), string.Format(SONG_CUE_NAME, musicId), DIR_SONG);
	}

	private void SetSongCueSheet(string cueSheetName, string cueName, string directory)
	{
		AddCueSheetIn(directory, cueSheetName);
		_songCueSheetName = cueSheetName;
		_songCueName = cueName;
	}

	public void RemoveSongCueSheet()
	{
		if (!string.IsNullOrEmpty(_songCueSheetName))
		{
			RemoveCueSheet(_songCueSheetName);
		}
		_songCueSheetName = string.Empty;
		_songCueName = string.Empty;
	}

	/// <summary>
	/// Length in milliseconds of a cue of the song's sheet; 0 when the sheet does not hold it.
	/// </summary>
	public long GetMusicLength(string cueName)
	{
		CriAtomExAcb acb = CriAtom.GetAcb(_songCueSheetName);
		CriAtomEx.CueInfo cueInfo;
		if (acb == null || !acb.GetCueInfo(cueName, out cueInfo))
		{
			return 0;
		}
		return cueInfo.length;
	}

	/// <summary>
	/// Plays the added song from startTime seconds.
	/// </summary>
	public void PlaySong(float startTime, bool isLoop = false)
	{
		_songSubTime = 0.0f;
		_songClockGap = Time.realtimeSinceStartup - Time.time;
		_songSource.startTime = (long)(startTime * 1000.0f);
		_songSource.loop = isLoop;
		_songSource.volume = _bgmVolume * _songVolumeRate;
		_songSource.cueSheet = _songCueSheetName;
		_songSource.Play(_songCueName);
	}

	/// <summary>
	/// Plays a part of the added song (offset and length in milliseconds), fading in over
	/// fadeTime milliseconds; it stops at the end of the part, or starts it over with isLoop.
	/// </summary>
	public void PlaySongPreview(int offset, int length, int fadeTime, bool isLoop = false)
	{
		_songPreviewOffset = offset;
		_songPreviewLoop = isLoop;
		_songPreviewEndTime = (offset + length) / 1000.0f;
		PlaySong(offset / 1000.0f, false);
		StartCoroutine(FadeInSong(fadeTime / 1000.0f));
	}

	private IEnumerator FadeInSong(float fadeTime)
	{
		float elapsed = 0.0f;
		while (elapsed < fadeTime && IsSongStatusPlaying())
		{
			_songSource.volume = _bgmVolume * _songVolumeRate * Mathf.Clamp01(elapsed / fadeTime);
			yield return null;
			elapsed += Time.deltaTime;
		}
		_songSource.volume = _bgmVolume * _songVolumeRate;
	}

	public void PauseSong()
	{
		_songSource.Pause(true);
	}

	public void ResumeSong()
	{
		_songSource.Pause(false);
	}

	public void StopSong()
	{
		_songPreviewEndTime = -1.0f;
		_songSource.Stop();
	}

	/// <summary>
	/// For the party live, which goes on with the other players while the app is away: the song
	/// and the frame clock stand still meanwhile, the real clock does not. Called on the way back,
	/// it adds the time the frame clock fell behind the real clock since the song started (or
	/// since the last call) to the song's play position.
	/// </summary>
	public void SetSongSubTime()
	{
		float clockGap = Time.realtimeSinceStartup - Time.time;
		_songSubTime += Mathf.Max(0.0f, clockGap - _songClockGap);
		_songClockGap = clockGap;
	}

	/// <summary>
	/// The play position for a live time: the time plus the timing adjustment.
	/// </summary>
	public float GetPlusSoundGapTime(float musicTime)
	{
		return musicTime + delayTime / 100.0f;
	}

	public bool IsPlayingSong()
	{
		return IsSongStatusPlaying() || IsSongStatusPrep();
	}

	public bool IsSongStatusPlaying()
	{
		return _songSource.status == CriAtomSource.Status.Playing;
	}

	public bool IsSongStatusPrep()
	{
		return _songSource.status == CriAtomSource.Status.Prep;
	}

	public bool IsPauseSong()
	{
		return _songSource.IsPaused();
	}

	/// <summary>
	/// True while the song of the music plays.
	/// </summary>
	public bool IsMatchPlayingSongName(int musicId)
	{
		return IsPlayingSong() && _songCueName == string.Format(SONG_CUE_NAME, musicId);
	}

	public bool IsMatchPlayingSongName(string cueSheetName)
	{
		return IsPlayingSong() && _songSource.cueSheet == cueSheetName;
	}

	/// <summary>
	/// Enters the live's sound mode when the live starts.
	/// </summary>
	public void CheckSoundMode()
	{
		isLiveSoundMode = true;
	}

	/// <summary>
	/// Leaves the live's sound mode when the live ends.
	/// </summary>
	public void ResetSoundMode()
	{
		isLiveSoundMode = false;
	}

	/// <summary>
	/// The sound library's own output delay in hundredths of a second, the default of the
	/// timing adjustment. The sound library here has no output, so no delay.
	/// </summary>
	public int GetDelayTimeFromCRI()
	{
		return 0;
	}

	#endregion
}
