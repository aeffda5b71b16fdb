/*
 * Runs the heart animation that plays when giving a present raises a card's love. The static
 * checks use the love values before and after the gift to decide which animation applies, if any.
 * LoadAndPlay registers the needed downloads with RoomResourceDownloadManager and, once they load,
 * builds a LiveResultHeartMaxAnime above the character. When the animation ends, its finish
 * callback unregisters the resources. For the Max animation it then opens the GIVE_HEART popup,
 * whose end must reach CallbackFuncGiveHeartMaxPopupEnd. Callers poll IsFinish while the state
 * moves through None, Load, RunAnime, optionally RunPopup, then Finish.
 */
using UnityEngine;
using System;

namespace Stage
{
  public class RoomGiveHeartAnimeManager : RoomSingleton<RoomGiveHeartAnimeManager>
  {
    private WorkCardData.CardData _workCardData;
    public WorkCardData.CardData workCardData { get { return _workCardData; } }

    public enum AnimeType
    {
      None,
      BeforeHalf,
      BeforeMax,
      AfterHalf,
      AfterMax,
      /// <summary>
      /// Alias with the same value as None.
      /// </summary>
      NONE = None,
    }

    private enum eState
    {
      None,
      Load,
      RunAnime,
      RunPopup,
      Finish,
    }

    private eState _state;
    private LiveResultHeartMaxAnime _heartMaxAnime;
    private Transform _transformChara;
    private bool _isLoadVoice;

    /// <summary>
    /// The crossings are checked in order. Reaching loveMax from below gives AfterMax for evolved
    /// cards and BeforeMax otherwise. Failing that, a non-evolved card crossing loveMax / 2 gets
    /// BeforeHalf, and an evolved card crossing loveMax * 2 / 3 gets AfterHalf. Integer division
    /// rounds down, so loveMax 100 gives thresholds of 50 and 66, and an evolved card going from 60
    /// to 70 gets AfterHalf.
    /// </summary>
    public static AnimeType CheckGiveHeartAnime(WorkCardData.CardData workCardData, int beforeLove, int afterLove)
    {
      int loveMax = (int)workCardData.GetLoveMax();
      if (afterLove >= loveMax
      && beforeLove < loveMax)
      {
        if (workCardData.IsEvolveCard() == true)
        {
          return AnimeType.AfterMax;
        }
        else
        {
          return AnimeType.BeforeMax;
        }
      }
      else if (workCardData.IsEvolveCard() == false
      && afterLove >= loveMax / 2
      && beforeLove < loveMax / 2)
      {
        return AnimeType.BeforeHalf;
      }
      else if (workCardData.IsEvolveCard() == true
      && afterLove >= loveMax * 2 / 3
      && beforeLove < loveMax * 2 / 3)
      {
        return AnimeType.AfterHalf;
      }
      else
      {
        return AnimeType.None;
      }
    }

    public static AnimeType CheckGiveHeartAnimeWithUseNum(WorkCardData.CardData workCardData, int itemId, int useNum)
    {
      MasterItemGivePresent.ItemGivePresent givePresent = MasterDataManager.instance.masterItemGivePresent.Get(itemId);
      // The love gained is this character's love per use times useNum. The total is clamped to
      // 0..loveMax, so with love 90, 20 per use, 3 uses and loveMax 100, the after value is 100.
      int addLove = givePresent.GetCharaAddLove((int)workCardData.GetCharaId()) * useNum;

      int nowLove = (int)workCardData.love;
      int afterLove = Mathf.Clamp(nowLove + addLove, 0, (int)workCardData.GetLoveMax());

      return CheckGiveHeartAnime(workCardData, nowLove, afterLove);
    }

    public void LoadAndPlay(WorkCardData.CardData workCardData, AnimeType animeType, Transform transformChara, bool isLoadVoice)
    {
      // Requests that arrive while loading or playing are ignored; only None and Finish allow a
      // new run.
      switch (_state)
      {
        case eState.Load:
        case eState.RunAnime:
        case eState.RunPopup:
          return;
      }

      _workCardData = workCardData;
      _transformChara = transformChara;

      RoomResourceDownloadManager manager = RoomResourceDownloadManager.instance;

      _isLoadVoice = isLoadVoice;
      if (_isLoadVoice == true)
      {
        manager.AddDownLoadResource(RoomResourceDownloadManager.eDownloadType.CARD_VOICE,
                                          (int)_workCardData.GetCardId());
      }
      manager.AddDownLoadResource(RoomResourceDownloadManager.eDownloadType.CHARA_BASE,
                                        (int)_workCardData.GetCharaId(),
                                        (int)_workCardData.GetPose());
      manager.AddDownLoadResource(RoomResourceDownloadManager.eDownloadType.FL_LIVE_RESULT_HEART_MAX_FLOWER);
      manager.AddDownLoadResource(RoomResourceDownloadManager.eDownloadType.FL_LIVE_RESULT_HEART_MAX_HEART);
      manager.AddDownLoadResource(RoomResourceDownloadManager.eDownloadType.FL_LIVE_RESULT_HEART_MAX_MAIN);
      
      LiveResultHeartMaxAnime.eType type;
      // BeforeHalf and AfterHalf use the half animation. Every other value, including BeforeMax
      // and None, falls through to Max, which also needs the title resource.
      switch (animeType)
      {
        case AnimeType.BeforeHalf:
        case AnimeType.AfterHalf:
        type = LiveResultHeartMaxAnime.eType.Half;
        break;

        case AnimeType.AfterMax:
        default:
        type = LiveResultHeartMaxAnime.eType.Max;
        break;
      }

      if (type == LiveResultHeartMaxAnime.eType.Max)
      {
        manager.AddDownLoadResource(RoomResourceDownloadManager.eDownloadType.FL_LIVE_RESULT_HEART_MAX_TITLE);
      }

      // The callback parents a new object under the room's anime root and configures the animation
      // for the room. It places the animation 0.5 units above the stored character transform's
      // world position.
      manager.LoadExec(() => {

        GameObject rootObject = RoomResourceManager.instance.animeRootObject;
        GameObject heartObject = new GameObject("HeartMaxAnime");

        heartObject.transform.parent = rootObject.transform;
        heartObject.transform.localScale = Vector3.one;

        _heartMaxAnime = heartObject.AddComponent<LiveResultHeartMaxAnime>();
        _heartMaxAnime._animeFinishCallBack = FinishCallback;
        _heartMaxAnime.Init(LiveResultHeartMaxAnime.eEffectType.Room);
        _heartMaxAnime.ResetState();
        _heartMaxAnime.SetSortOrder(12000);
        _heartMaxAnime.SetData(workCardData, type);
        Vector3 pos = _transformChara.position;
        pos.y += 0.5f;
        _heartMaxAnime.SetParentWorld(heartObject, pos, pos);
        _heartMaxAnime.PlayAnimation();

        _state = eState.RunAnime;

      });

      // Load is set after LoadExec is called, so the early return above blocks further requests
      // during the download.
      _state = eState.Load;
    }

    public bool IsFinish()
    {
      return _state == eState.Finish;
    }

    public void CallbackFuncGiveHeartMaxPopupEnd()
    {
      // This is reached only on the Max path, after the GIVE_HEART popup, and it is the step that
      // moves RunPopup to Finish.
      RoomResourceDownloadManager.instance.AddDownLoadResource(RoomResourceDownloadManager.eDownloadType.FL_LIVE_RESULT_HEART_MAX_TITLE);
      RoomResourceDownloadManager.instance.UnLoadExec();

      _state = eState.Finish;
    }

    private void FinishCallback()
    {
      _heartMaxAnime.DestroyAnime();
      UnityEngine.Object.DestroyObject(_heartMaxAnime.gameObject);

      // Removes the same keys LoadAndPlay added, except the title, using the stored card and voice
      // flag, then unloads.
      RoomResourceDownloadManager manager = RoomResourceDownloadManager.instance;
      if (_isLoadVoice == true)
      {
        manager.RemoveDownLoadResource(RoomResourceDownloadManager.eDownloadType.CARD_VOICE,
                                             (int)_workCardData.GetCardId());
      }
      manager.RemoveDownLoadResource(RoomResourceDownloadManager.eDownloadType.CHARA_BASE,
                                           (int)_workCardData.GetCharaId(),
                                           (int)_workCardData.GetPose());
      manager.RemoveDownLoadResource(RoomResourceDownloadManager.eDownloadType.FL_LIVE_RESULT_HEART_MAX_FLOWER);
      manager.RemoveDownLoadResource(RoomResourceDownloadManager.eDownloadType.FL_LIVE_RESULT_HEART_MAX_HEART);
      manager.RemoveDownLoadResource(RoomResourceDownloadManager.eDownloadType.FL_LIVE_RESULT_HEART_MAX_MAIN);
      manager.UnLoadExec();

      // Only the Max animation goes on to the popup, after setting touch layer mask 32; the half
      // animation finishes here.
      if (_heartMaxAnime.animeType == LiveResultHeartMaxAnime.eType.Max)
      {
        TouchManager.instance.SetLayerMask(32);
        RoomUIManager.instance.OpenPopup(RoomUIManager.ePopupType.GIVE_HEART);
        _state = eState.RunPopup;
      }
      else
      {
        _state = eState.Finish;
      }
    }
  }
}
