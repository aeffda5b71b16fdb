/*
 * Sets up the live-select scene: it initialises the shared download manager, walks the open events
 * to queue each shown event type's atlas and asset bundle and to create any missing per-event work
 * data, then opens the start view picked from the scene manager's current view id. Start ends by
 * calling LoadData with SceneManager.StartLoad as its callback. FinishLoad loads every atlas path
 * gathered in _atlasList, FinishLoadAtlas hands over to the scene manager, and FinishLoadFadeIn
 * unloads the same list, so loading and unloading stay paired through that one field. The other
 * overrides forward back input and end-of-view steps to LiveSelectSceneManager.
 */
using System.Collections.Generic;
using Cute;
using UnityEngine;

namespace Stage {
    public class LiveSelectBase : ViewBase {
        /// <summary>
        /// Atlas paths loaded by FinishLoad and released by FinishLoadFadeIn. These five are
        /// present in every instance; Start appends event paths and the dress-select path, and each
        /// of the five has a matching bundle queued after the event setup.
        /// </summary>
        private List<string> _atlasList = new List<string>() { "Atlas/Scene/LiveCommon/LiveCommon",
												  "Atlas/Scene/LiveSelect/LiveSelect",
												  "Atlas/Detail/Detail",
												  "Atlas/Member/Member",
												  "Atlas/CardIconCommon/CardIconCommon",
												};

        /// <summary>
        /// Order matters: Init must run before any AddLoadData because the download manager creates
        /// its lists there, and every AddLoadData must come before the LoadData call at the end of
        /// Start, which downloads only what has been queued by then.
        /// </summary>
        private void Start() {
            SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.Init();
            SingletonMonoBehaviour<LiveSelectSceneManager>.instance.SetBaseObject( this.gameObject );
            // イベントリストを取得
            var openEventList = SingletonMonoBehaviour<WorkDataManager>.instance.eventData.GetOpenEventList();
            // With a null event list, neither event atlas paths nor the dress-select path are
            // added to _atlasList; the base bundles queued below are unaffected.
            if ( null != openEventList ) {
                // イベントの種類別に準備
                var liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
                for ( int i = 0 ; i < openEventList.Count ; i++ ) {
                    // An event is prepared when it is playable, or, in medley play mode during
                    // rehearsal, whatever its playability. Example: a non-playable CARAVAN event
                    // is skipped in normal play but prepared when _playMode is medley and
                    // _isRehearsal is true.
                    bool isDispEvent = ( openEventList[ i ].GetIsPlayable() || ( liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.medley && ( bool )liveTemp._isRehearsal ) );
                    if ( isDispEvent ) {
                        // Each case appends the event's atlas path and queues its bundle. If two
                        // open events share a type, the path is appended twice but AddLoadData
                        // ignores the repeated bundle name because it is already recorded. Work
                        // data is created only when none exists, so an existing record keeps its
                        // stored event id.
                        switch ( openEventList[i].eventType ) {
                        case WorkEventData.eEventType.ATAPON:
                            // アタポンアトラスの追加
                            _atlasList.Add( "Atlas/Atapon/AtaponCommon" );
                            SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.AddLoadData( "atlas_ataponcommon.unity3d" );

                            // ユーザーデータが無かった場合はワークを作成、データ取得
                            if ( null == SingletonMonoBehaviour<WorkDataManager>.instance.ataponUserData ) {
                                SingletonMonoBehaviour<WorkDataManager>.instance.CreateAtaponWorkData();
                                var ataponUserData = SingletonMonoBehaviour<WorkDataManager>.instance.ataponUserData.ataponUserData;
                                ataponUserData.eventId = openEventList[ i ].eventId;
                                ataponUserData.eventItemNum = 0;
                                ataponUserData.userEventPoint = 0;
                            }
                            break;
                        case WorkEventData.eEventType.CARAVAN:
                            // キャラバンアトラスの追加
                            _atlasList.Add( "Atlas/Caravan/CaravanCommon" );
                            SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.AddLoadData( "atlas_caravancommon.unity3d" );
                            // ユーザーデータが無かった場合はワークを作成、データ取得
                            if ( null == SingletonMonoBehaviour<WorkDataManager>.instance.caravanUserData ) {
                                SingletonMonoBehaviour<WorkDataManager>.instance.CreateCaravanWorkData();
                                var caravanUserData = SingletonMonoBehaviour<WorkDataManager>.instance.caravanUserData.caravanUserData;
                                caravanUserData.eventId = openEventList[ i ].eventId;
                                // The master row is looked up by event id and the record's
                                // dateInt, which keeps whatever CreateCaravanWorkData set since
                                // only eventId is written here. If no row matches, bonusMusicType
                                // is left as created.
                                var caravanData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCaravanData.GetWithEventIdAndDateOrder( ( int )caravanUserData.eventId, ( int )caravanUserData.dateInt );
                                if ( null != caravanData ) {
                                    caravanUserData.bonusMusicType = caravanData.type;
                                }
                            }
                            break;
                        case WorkEventData.eEventType.MEDLEY:
                            // メドレーアトラスの追加
                            _atlasList.Add( "Atlas/Medley/MedleyCommon" );
                            SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.AddLoadData( "atlas_medleycommon.unity3d" );
                            // ユーザーデータが無かった場合はワークを作成、データ取得
                            if ( null == SingletonMonoBehaviour<WorkDataManager>.instance.medleyUserData ) {
                                SingletonMonoBehaviour<WorkDataManager>.instance.CreateMedleyWorkData();
                                var medleyUserData = SingletonMonoBehaviour<WorkDataManager>.instance.medleyUserData.medleyUserData;
                                medleyUserData.eventId = openEventList[ i ].eventId;
                            }
                            break;
                        // PARTY and TOUR follow the MEDLEY pattern: only the event id is written
                        // into newly created work data.
                        case WorkEventData.eEventType.PARTY:
                            _atlasList.Add( "Atlas/Party/PartyCommon" );
                            SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.AddLoadData( "atlas_partycommon.unity3d" );
                            if ( null == SingletonMonoBehaviour<WorkDataManager>.instance.partyUserData ) {
                                SingletonMonoBehaviour<WorkDataManager>.instance.CreatePartyWorkData();
                                var partyUserData = SingletonMonoBehaviour<WorkDataManager>.instance.partyUserData.partyUserData;
                                partyUserData.eventId = openEventList[ i ].eventId;
                            }
                            break;
                        case WorkEventData.eEventType.TOUR:
                            // This exact path string is what the tour view cases below test with
                            // Contains, so changing it here means changing them too.
                            _atlasList.Add( "Atlas/Tour/Tour" );
                            SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.AddLoadData( "atlas_tourcommon.unity3d" );
                            if ( null == SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData ) {
                                SingletonMonoBehaviour<WorkDataManager>.instance.CreateTourWorkData();
                                var tourUserData = SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData.tourUserData;
                                tourUserData.eventId = openEventList[ i ].eventId;
                            }
                            break;
                        }
                    }
                }

                // 衣装アトラスを追加
                _atlasList.Add( "Atlas/DressSelect/DressSelect" );
            }
            // ライブセレクト用アトラスを追加
            SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.AddLoadData( "atlas_scene_livecommon.unity3d" );
            // With the line before, these queue bundles for the five base atlas paths and the
            // dress-select atlas whatever events are open; names already recorded are skipped by
            // AddLoadData.
            SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.AddLoadData( "atlas_scene_liveselect.unity3d" );

            SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.AddLoadData( "atlas_detail.unity3d" );
            SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.AddLoadData( "atlas_member.unity3d" );
            SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.AddLoadData( "atlas_cardiconcommon.unity3d" );
            SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.AddLoadData( "atlas_dressselect.unity3d" );

            // ライブシーズンリストを取得して立ってしまっているフラグがあったら落とす
            SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveSeasonData.CheckCloseLiveSeasonData();

            // 開始時のビュー
            switch ( SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId() ) {
            // Live_Select and any view id without its own case run the master-plus, start-time and
            // sort checks before opening the standard view; the other cases only open their
            // matching view.
            case StageSceneDefine.eViewId.Live_Select:
            default:
                // マスタープラスが有効かチェック
                SingletonMonoBehaviour<TempData>.instance.liveTemp.CheckLiveMasterPlusEnabled();
                // ライブ開始時刻になっているかチェック
                WorkDataUtil.OpenLiveByTime();

                SingletonMonoBehaviour<TempData>.instance.liveTemp.CheckLiveSortAddEnabled();
                SingletonMonoBehaviour<LiveSelectSceneManager>.instance.CreateStartView( LiveSelectSceneManager.eViewId.Live_Select );
                break;
            case StageSceneDefine.eViewId.Live_Select_Guest_Select:
                SingletonMonoBehaviour<LiveSelectSceneManager>.instance.CreateStartView( LiveSelectSceneManager.eViewId.Live_Select_Guest_Select );
                break;
            case StageSceneDefine.eViewId.Live_Select_Party_Select:
                SingletonMonoBehaviour<LiveSelectSceneManager>.instance.CreateStartView( LiveSelectSceneManager.eViewId.Live_Select_Party_Select );
                break;
            case StageSceneDefine.eViewId.Medley_Live_Select:
                SingletonMonoBehaviour<LiveSelectSceneManager>.instance.CreateStartView( LiveSelectSceneManager.eViewId.Live_Select_Medley );
                break;
            case StageSceneDefine.eViewId.Live_Select_Member_Edit:
                SingletonMonoBehaviour<LiveSelectSceneManager>.instance.CreateStartView( LiveSelectSceneManager.eViewId.Live_Select_Member_Edit );
                break;
            // The Contains guard avoids queuing the tour atlas twice when a TOUR event already
            // added it; the tour view needs it even when no tour event was shown.
            case StageSceneDefine.eViewId.Tour_Live_Select:
                if ( !_atlasList.Contains( "Atlas/Tour/Tour" ) ) {
                    SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.AddLoadData( "atlas_tourcommon.unity3d" );
                    _atlasList.Add( "Atlas/Tour/Tour" );
                }

                // ユーザーデータが無い場合
                if ( null == SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData ) {
                    var masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
                    var title = masterDataManager.GetStaticText( StaticText.TextId.System0005 );
                    var message = masterDataManager.GetStaticText( StaticText.TextId.System0047 );
                    SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup( title, message, Popup.eButtonType.TITLE, null, () => {
                        ISoftwareReset.SoftwareReset();
                    }, true );
                    return;
                } else {
                    // ライブセレクト開始
                    SingletonMonoBehaviour<LiveSelectSceneManager>.instance.CreateStartView( LiveSelectSceneManager.eViewId.Tour_Live_Select );
                }

                break;
            // Same handling as Tour_Live_Select, but opens the tour party-select view.
            case StageSceneDefine.eViewId.Tour_Live_Select_Party:
                if ( !_atlasList.Contains( "Atlas/Tour/Tour" ) ) {
                    SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.AddLoadData( "atlas_tourcommon.unity3d" );
                    _atlasList.Add( "Atlas/Tour/Tour" );
                }
                // ユーザーデータが無い場合
                if ( null == SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData ) {
                    var masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
                    var title = masterDataManager.GetStaticText( StaticText.TextId.System0005 );
                    var message = masterDataManager.GetStaticText( StaticText.TextId.System0047 );
                    SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup( title, message, Popup.eButtonType.TITLE, null, () => {
                        ISoftwareReset.SoftwareReset();
                    }, true );
                    return;
                } else {
                    // ライブセレクト開始
                    SingletonMonoBehaviour<LiveSelectSceneManager>.instance.CreateStartView( LiveSelectSceneManager.eViewId.Tour_Live_Party_Select );
                }
                break;
            }

            // ロード開始
            SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.LoadData( SingletonMonoBehaviour<SceneManager>.instance.StartLoad );
        }

        /// <summary>
        /// Loads every path gathered in Start, including event and tour paths, and continues in
        /// FinishLoadAtlas once they are loaded.
        /// </summary>
        public override void FinishLoad() {
            SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlasList( _atlasList, FinishLoadAtlas );
        }

        public override void StartViewProcess() {
            SingletonMonoBehaviour<LiveSelectSceneManager>.instance.PreparedSceneStart();
        }

        /// <summary>
        /// Tells the scene manager its data is ready, then starts the load fade-out half a second
        /// later through a timer tied to this component.
        /// </summary>
        private void FinishLoadAtlas() {
            SingletonMonoBehaviour<LiveSelectSceneManager>.instance.FinishLoadData();
            NGUISurpport.Timer( this, 0.5f, SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut ); //画面がちらつかないようにタイマーで呼ぶ
        }

        public override void PrepareEndView() {
            SingletonMonoBehaviour<LiveSelectSceneManager>.instance.PrepareEndView();
        }

        /// <summary>
        /// Releases exactly the list FinishLoad loaded, including paths appended during Start.
        /// </summary>
        public override void FinishLoadFadeIn() {
            SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlasList( _atlasList );
        }

        /// <summary>
        /// Runs the base end-view steps first, then destroys the EmblemDownloadManager component;
        /// Unity's Destroy on a component leaves its GameObject in place.
        /// </summary>
        protected override void EndView() {
            base.EndView();
            Destroy( SingletonMonoBehaviour<EmblemDownloadManager>.instance );
        }

        /// <summary>
        /// Both back inputs are passed unchanged to LiveSelectSceneManager.
        /// </summary>
        public override void OnPushOsBackKey() {
            SingletonMonoBehaviour<LiveSelectSceneManager>.instance.OnPushOsBackKey();
        }
        public override void OnClickBackButton() {
            SingletonMonoBehaviour<LiveSelectSceneManager>.instance.OnClickBackButton();
        }

    }
}
