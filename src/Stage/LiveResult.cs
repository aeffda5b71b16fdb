/*
 * Sets up the live result screen. Start queues downloads and emblems by result type, picks the
 * first result view from the play mode, and starts the download with SceneManager.StartLoad as its
 * completion callback. FinishLoad then creates the title animation and loads the emblem textures
 * and atlas list. FinishLoadAtlas starts the fade-out half a second later. After the fade-in, the
 * atlases are unloaded and the live temp data is reset, except when the next view is Tour_Break.
 */
using System.Collections.Generic;

namespace Stage
{
    public class LiveResult : ViewBase
    {
        [UnityEngine.SerializeField]
        private UIAnchor _upAnchor;

        /// <summary>
        /// Base atlases for every result. Start appends one more for Atapon, Medley and Party
        /// results. The same list is loaded in FinishLoad and unloaded in FinishLoadFadeIn.
        /// </summary>
        private List<string> _atlasList = new List<string>
        {
            "Atlas/Detail/Detail",
            "Atlas/Scene/LiveCommon/LiveCommon",
            "Atlas/Scene/LiveResult/LiveResult",
            "Atlas/Member/Member",
            "Atlas/Friend/Friend",
        };

        void Awake()
        {
            // Anchors the top UI to the scene's main camera before Start runs.
            _upAnchor.uiCamera = SingletonMonoBehaviour<SceneManager>.instance.mainCamera;
        }

        void Start()
        {

            SingletonMonoBehaviour<LiveResultDownloadManager>.instance.Init();

            TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;

            var emblemManager = SingletonMonoBehaviour<EmblemDownloadManager>.instance;
            emblemManager.prepareLoad(EmblemDefine.IconSize.Size_S);
            // Read as an int so the switch can group result types. The title animation bundle on
            // the next line is queued for every type.
            int resultType = (int)SingletonMonoBehaviour<TempData>.instance.liveResultTemp._resultType;
            SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData("anime_fl_lir_titlelivesuccess_00.unity3d");
            switch (resultType)
            {
                // Atapon and Medley load the Atapon common atlas and the supporter's emblem, but
                // start their resources as Normal.
                case (int)TempData.LiveResultTempData.eResultType.Atapon:
                case (int)TempData.LiveResultTempData.eResultType.Medley:
                    _atlasList.Add("Atlas/Atapon/AtaponCommon");
                    emblemManager.AddLoadEmblem(liveTemp._selectSupporterInfo.emblemId, EmblemDefine.IconSize.Size_S);
                    SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData("atlas_ataponcommon.unity3d");
                    SingletonMonoBehaviour<LiveResultSceneManager>.instance.SetStartLoadResource(TempData.LiveResultTempData.eResultType.Normal);
                    break;
                // Party loads one emblem per party member instead of the supporter's, and sets no
                // start resource here.
                case (int)TempData.LiveResultTempData.eResultType.Party:
                    _atlasList.Add("Atlas/Party/PartyCommon");
                    SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData("atlas_partycommon.unity3d");
                    foreach(TempData.LiveTempData.PartyUserInfo info in liveTemp._partyUserList.Values)
                    {
                        emblemManager.AddLoadEmblem(info.emblemId, EmblemDefine.IconSize.Size_S);
                    }
                    break;
                // Tour results pass their own result type on and request no emblems.
                case (int)TempData.LiveResultTempData.eResultType.TourBreak:
                case (int)TempData.LiveResultTempData.eResultType.TourEnd:
                    SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData("anime_fl_eve_titlelivetour_00.unity3d");
                    SingletonMonoBehaviour<LiveResultSceneManager>.instance.SetStartLoadResource((TempData.LiveResultTempData.eResultType)resultType);
                    break;
                default:
                    emblemManager.AddLoadEmblem(liveTemp._selectSupporterInfo.emblemId, EmblemDefine.IconSize.Size_S);
                    SingletonMonoBehaviour<LiveResultSceneManager>.instance.SetStartLoadResource(TempData.LiveResultTempData.eResultType.Normal);
                    break;
            }

            // The first result view depends on the play mode, not the result type.
            switch (liveTemp._playMode)
            {
                case TempData.LiveTempData.eLivePlayMode.tutorial_type_1:
                case TempData.LiveTempData.eLivePlayMode.tutorial_type_2: //チュートリアルの時
                    SingletonMonoBehaviour<LiveResultSceneManager>.instance.CreateStartView(LiveResultSceneManager.eViewId.Live_Result_Evaluation_Tutorial);
                    break;
                case TempData.LiveTempData.eLivePlayMode.multi_party:
                    SingletonMonoBehaviour<LiveResultSceneManager>.instance.CreateStartView(LiveResultSceneManager.eViewId.Live_Result_Party_Score);
                    break;
                case TempData.LiveTempData.eLivePlayMode.tour: //イベントツアーの時
                    // A tour goes straight to evaluation when the tour has ended, in rehearsal, or
                    // when the current view is already Live_Result_Evaluation. Otherwise it shows
                    // the tour result first.
                    if(resultType == (int)TempData.LiveResultTempData.eResultType.TourEnd || liveTemp._isRehearsal || SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId() == StageSceneDefine.eViewId.Live_Result_Evaluation)
                    {
                        SingletonMonoBehaviour<LiveResultSceneManager>.instance.CreateStartView(LiveResultSceneManager.eViewId.Live_Result_Evaluation);
                    }
                    else
                    {
                        SingletonMonoBehaviour<LiveResultSceneManager>.instance.CreateStartView(LiveResultSceneManager.eViewId.Live_Result_Tour_Result);
                    }
                    break;
                default: //それ以外の時
                    SingletonMonoBehaviour<LiveResultSceneManager>.instance.CreateStartView(LiveResultSceneManager.eViewId.Live_Result_Evaluation);
                    break;
            }

            // Added after every emblem request above. The download's completion calls
            // SceneManager.StartLoad.
            SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadDataList(emblemManager.loadAssetNameList);
            SingletonMonoBehaviour<LiveResultDownloadManager>.instance.LoadData(SingletonMonoBehaviour<SceneManager>.instance.StartLoad);
        }

        public override void FinishLoad()
        {
            int resultType = (int)SingletonMonoBehaviour<TempData>.instance.liveResultTemp._resultType;
            SingletonMonoBehaviour<LiveResultSceneManager>.instance.CreateTitleAnime((TempData.LiveResultTempData.eResultType)resultType);

            SingletonMonoBehaviour<EmblemDownloadManager>.instance.LoadTextureObjects();
            // FinishLoadAtlas runs once the whole atlas list has loaded.
            SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlasList(_atlasList, FinishLoadAtlas);
        }

        public override void StartViewProcess()
        {
            SingletonMonoBehaviour<LiveResultSceneManager>.instance.PreparedSceneStart();
        }

        public override void PrepareEndView()
        {
            // SE解放
            SingletonMonoBehaviour<AudioManager>.instance.RemoveSeLiveCueSheet();

            SingletonMonoBehaviour<LiveResultSceneManager>.instance.PrepareEndView();
            // Clears the supporter selection that Start used for emblems.
            SingletonMonoBehaviour<TempData>.instance.liveTemp.SelectSupporterInfoClear();
        }

        public override void OnPushOsBackKey()
        {
            SingletonMonoBehaviour<LiveResultSceneManager>.instance.OnPushOsBackKey();
        }

        private void FinishLoadAtlas()
        {
            SingletonMonoBehaviour<LiveResultSceneManager>.instance.FinishLoadData();

            // Atlas用に0.5秒白い画面を表示しておく
            NGUISurpport.Timer(this, 0.5f, () =>
            {
                SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut();
            });
        }

        public override void FinishLoadFadeIn()
        {
            SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlasList(_atlasList);

            // When the next view is Tour_Break, this returns before the reset below, so score,
            // play mode and liveResultTemp are left as they are.
            if(SingletonMonoBehaviour<SceneManager>.instance.GetNextViewId() == StageSceneDefine.eViewId.Tour_Break)
            {
                return;
            }

            // For any next view other than Medley_Encore, the score is reset. Medley, party and
            // tour modes also restore the mode and ids saved as pre-select values and clear those
            // saved copies.
            if(SingletonMonoBehaviour<SceneManager>.instance.GetNextViewId() != StageSceneDefine.eViewId.Medley_Encore
               || SingletonMonoBehaviour<SceneManager>.instance.GetNextViewId() == StageSceneDefine.eViewId.Tour_Top)
            {
                SingletonMonoBehaviour<TempData>.instance.liveTemp.InitScore();
                TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
                if (liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.medley
                    || liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.multi_party
                    || liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tour)
                {
                    liveTemp._playMode = liveTemp._preSelectPlayMode;
                    liveTemp._liveId = liveTemp._preSelectLiveId;
                    liveTemp._liveDetailId = liveTemp._preSelectLiveDetailId;
                    liveTemp._preSelectPlayMode = TempData.LiveTempData.eLivePlayMode.normal;
                    liveTemp._preSelectLiveId = 0;
                    liveTemp._preSelectLiveDetailId = 0;
                    liveTemp._selectDifficulty = LiveDefine.eLiveDifficulty.None;
                    liveTemp.EventReturnDataClear();
                }
            }
            // Result data is cleared on every path except Tour_Break, Medley_Encore included.
            SingletonMonoBehaviour<TempData>.instance.liveResultTemp.Clear();
        }
    }
}
