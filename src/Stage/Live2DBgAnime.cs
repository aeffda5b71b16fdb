/*
 * Builds the 2D live background animation and, for audience lives, a cyalume layer, then drives
 * their motions from the animation score. Load instantiates the background prefab, finds one
 * FlMotion per name in live2dAnimeScore.includeMotionName in the same order, and sets the BPM
 * speed, so LoadScore must have run first. PlayMotion maps a key's target index back to that
 * array, and SetBpm scales the speaker and cyalume motions relative to 175 BPM. Pause and Resume
 * stop and restart both root motions.
 */
using UnityEngine;
using MELVEFEN.Main.Utility;
using MELVEFEN.Main;
using Stage.Cyalume;

namespace Stage
{
  public class Live2DBgAnime : MonoBehaviour
  {
    [SerializeField] private GameObject _bgAnime;
    [SerializeField] private GameObject _bgCyalume;

    private FlMotion[] _motions;
    private int _motionCount;
    private FlMotion _rootMotion;
    private FlMotion _rootMotionCyalume;
    private FlRoot _root;
    private FlRoot _rootCyalume;
    private FlMotion _speaker;
    private FlMotion _cyalumeAll;

    private const float _defaultBpm = 175.0f;

    private const string STR_CYALUME_ANIME_NAME = "cyalume_{0:D2}";
    private const string STR_BG_FILE_PATH = "Anime/Live/2D/pf_fl_liv_2dBg_{0:D4}";
    private const string STR_SPEAKER_MOTION_NAME = "MOT_mc_speaker_00";
    private const string STR_CYALUME_FILE_NAME = "Anime/Live/2D/pf_fl_liv_cyalume_01";
    private const string STR_MOTION_ALL = "MOT_all";

    /** ロードしないと参照できないためロードを呼ぶ */
    public void Load()
    {
      // Everything in this block runs only when no background object is assigned yet.
      if (_bgAnime == null)
      {
        int bgId = (int)SingletonMonoBehaviour<LiveController>.instance.liveData.GetLiveBg();

        MasterLiveSeasonData.LiveSeasonData season = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveSeasonData.GetNowLiveSeasonData();
        // When an active season exists, the play mode is neither tutorial type, and isCommu is
        // false, the background id may be swapped through the replace table. The table is keyed by
        // season id, live id and the original background id.
        if (null != season && TempData.LiveTempData.eLivePlayMode.tutorial_type_1 != SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode &&
          TempData.LiveTempData.eLivePlayMode.tutorial_type_2 != SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode &&
          ! (bool)SingletonMonoBehaviour<TempData>.instance.liveTemp.isCommu)
        {
          bgId = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveBgReplace.GetLiveBg(
            (int)season.id,
            (int)SingletonMonoBehaviour<LiveController>.instance.liveData.GetId(),
            (int)SingletonMonoBehaviour<LiveController>.instance.liveData.GetLiveBg());
        }

        _bgAnime = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(string.Format(STR_BG_FILE_PATH, bgId), true, false)) as GameObject;
        _root = _bgAnime.transform.FindChild(FlCommon.RootName).GetComponent<FlRoot>();
        _rootMotion = FlUtility.FindUI<FlMotion>(_root, _root.gameObject, FlCommon.RootName, false);

        // The array follows includeMotionName order, so a key's target index minus BG_INDEX
        // addresses the right motion.
        _motionCount = SingletonMonoBehaviour<LiveController>.instance.live2dAnimeScore.includeMotionName.Count;
        _motions = new FlMotion[_motionCount];
        for (int motionIndex = 0; motionIndex < _motionCount; motionIndex++)
        {
          _motions[motionIndex] = FlUtility.FindUI<FlMotion>(_root, _root.gameObject, SingletonMonoBehaviour<LiveController>.instance.live2dAnimeScore.includeMotionName[motionIndex], false);

          // The motion named MOT_mc_speaker_00 is the one kept for BPM-scaled playback.
          if (SingletonMonoBehaviour<LiveController>.instance.live2dAnimeScore.includeMotionName[motionIndex].CompareTo(STR_SPEAKER_MOTION_NAME) == 0)
          {
            _speaker = _motions[motionIndex];
          }
        }

        GameObjectUtility.SetTransformParent(_bgAnime, this.transform);
      }

      // Only built when the audience flag is set; otherwise the cyalume fields stay null and the
      // null checks below skip them.
      if (_bgCyalume == null && (bool)SingletonMonoBehaviour<TempData>.instance.liveTemp._isAudience)
      {
        _bgCyalume = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(STR_CYALUME_FILE_NAME, true, false)) as GameObject;
        _rootCyalume = _bgCyalume.transform.FindChild(FlCommon.RootName).GetComponent<FlRoot>();
        _rootMotionCyalume = FlUtility.FindUI<FlMotion>(_rootCyalume, _rootCyalume.gameObject, FlCommon.RootName, false);
        CyalumeController2D co = _bgCyalume.GetComponent<CyalumeController2D>();
        if (co != null)
        {
          co.enabled = false;
        }
        GameObjectUtility.SetTransformParent(_bgCyalume, this.transform);

        FlMotion allMotion = FlUtility.FindUI<FlMotion>(_rootCyalume, _rootCyalume.gameObject, STR_MOTION_ALL, false);
        if (allMotion != null)
        {
          int cyalumeId = (int)SingletonMonoBehaviour<LiveController>.instance.liveData.GetCyalume();
          // A cyalume id of 3 plays the motion named cyalume_03.
          allMotion.SetMotionPlay(string.Format(STR_CYALUME_ANIME_NAME, cyalumeId));
          _cyalumeAll = allMotion;
        }
      }
      
      // Runs on every Load call, even when both objects already exist.
      SetBpm((int)SingletonMonoBehaviour<LiveController>.instance.liveData.GetMusicBpm());
    }

    /** BPMの設定 */
    public void SetBpm(int bpm)
    {
      // Speed is relative to 175 BPM, so 140 gives 0.8 and 175 gives 1.0; the music BPM is cast to
      // int before this.
      float motionSpeed = (float)((float)bpm / _defaultBpm);
      _lastMotionSpeed = motionSpeed;
      SetMotionSpeed();
    }

    /// <summary>
    /// Kept so Resume can re-apply the BPM speed after pausing.
    /// </summary>
    private float _lastMotionSpeed = 0f;

    private void SetMotionSpeed()
    {
      if (_speaker != null)
      {
        _speaker.SetMotionSpeed(_lastMotionSpeed, true);
      }

      if (_cyalumeAll != null)
      {
        _cyalumeAll.SetMotionSpeed(_lastMotionSpeed, true);
      }
    }

    /** アニメーション開始 */
    public void PlayMotion(Live2DAnimeScoreKey key)
    {
      // Object targets start at 100, so 102 maps to index 2. Numbered targets 1 to 5 go negative
      // and are ignored here, as is any index past the array, and only _motion1 is played.
      int targetIndex = key._targetIndex - Live2DAnimeScore.BG_INDEX;

      if (targetIndex < 0 || _motions.Length <= targetIndex)
      {
        return;
      }

      if (_motions[targetIndex] != null)
      {
        _motions[targetIndex].SetMotionPlay(key._motion1);
      }
    }

    /** 一時停止 */
    public void Pause()
    {
      if (_rootMotion != null)
      {
        // 背景部分
        _rootMotion.SetMotionSpeed(0f, true);
      }

      if (_rootMotionCyalume != null)
      {
        _rootMotionCyalume.SetMotionSpeed(0f, true);
      }
    }

    /** 再開 */
    public void Resume()
    {
      if (_rootMotion != null)
      {
        _rootMotion.SetMotionSpeed(1f, true);
      }
      if (_rootMotionCyalume != null)
      {
        _rootMotionCyalume.SetMotionSpeed(1f, true);
      }
      // Runs after the roots are restarted, so the BPM speed is applied last.
      SetMotionSpeed();
    }
  }
}
