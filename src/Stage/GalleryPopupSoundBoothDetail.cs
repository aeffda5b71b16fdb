/*
 * Shows the details of one song picked from a list of live data and keeps the scroll area beside
 * it in step. Init wires a jacket scroll and a music plate. Each jacket the scroll selects runs
 * SetJacketData, which fills the frame (download warning, not-open sprite), the plate and the info
 * label, and then decides whether the label needs scrolling. Play state is shared through
 * _playMusicId and _selectDataIndex. SetFrameInfo sets _isDownloadSelectMusic, which SetMusicDatas
 * reads, so it runs first. SetNonOpneList must be called before any jacket is selected, because
 * both methods call Contains on that list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace Stage
{
    public class GalleryPopupSoundBoothDetail : MonoBehaviour
    {
        public enum eSwitchButtonIndex
        {
            TRACK_LIST,
            MUSIC_INFO,
        }

        public delegate void CallbackDownloadOpenFunc(WorkLiveData.LiveData liveData, Action callback);
        public delegate void CallbackPlayMusicFunc(bool flag);
        public delegate void CallbackSetInvokeFunc();
        public delegate void CallbackTimeResetFunc();
        /// <summary>
        /// Set by the owner. The plate's callbacks reach these fields through the Callback* methods
        /// at the end of the class, and each call is skipped while its field is null.
        /// </summary>
        public CallbackDownloadOpenFunc CallbackDownloadOpen;
        public CallbackPlayMusicFunc CallbackPlayMusic;
        public CallbackSetInvokeFunc CallbackSetInvoke;
        public CallbackTimeResetFunc CallbackTimeReset;



        [SerializeField] private UIScrollView _scrollView;
        [SerializeField] private UIScrollBar _scrollBar;
        [SerializeField] private GallerySoundBoothDetailJacketsScroll _jacketScroll;
        [SerializeField] private UILabel _labelMusicInfo;
        [SerializeField] private GameObject _parentJacketFrame;
        [SerializeField] private GameObject _spriteWarningDL;
        [SerializeField] private UISprite _spriteNonOpne;
        [SerializeField] private GameObject _mask; //チュートリアル中は表示順の入れ替え禁止の為に追加

        [SerializeField] private GallerySoundBoothDetailMusicPlate _musicPlate;

        [SerializeField] private UILabel _labelTitle;
        [SerializeField] private UILabel _labelBuyButton;

        /// <summary>
        /// ResetScrollView compares the info label's height with this value: below it, the scroll
        /// view and both scroll bar widgets are switched off.
        /// </summary>
        private const int THRETHOLD_LABEL_MUSIC_INFO = 250;
        private const int MUSIC_PLATE_POS_X = 194;
        private const int MUSIC_PLATE_POS_Y = -84;
        private const int PLATE_HEIGHT = 194;
        private const int PLATE_OFFSET = 32;
        private const int MAX_LINE_NUMBER = 3;
        private const int WIDTH_PANEL_NUMBER = 4;
        private const int NO_SCROLL_NUMBER = 2;
        /// <summary>
        /// Sprite shown for a not-open live when at least one of its detail entries has open
        /// category LIVE_PLAYABLE; NON_OPEN is used otherwise.
        /// </summary>
        private const string NON_OPEN_LIVE_PLAYABLE = "text_cd_003";
        private const string NON_OPEN = "text_cd_001";
        /// <summary>
        /// Passed as the limit to StageUtil.LineHeadWrap when the music info text is set.
        /// </summary>
        private const int MAX_LABEL_NUM = 15;

        /// <summary>
        /// Makes Init run only once per component, whatever list later calls pass.
        /// </summary>
        private bool _isInit;
        /// <summary>
        /// Id of the selected live, taken in SetMusicDatas; it stays -1 until a jacket is selected
        /// and is the live id OpenConclude passes on.
        /// </summary>
        private int _liveId = -1;
        private UnityEngine.Vector3 _defaultPositionLabelMusicInfo;
        /// <summary>
        /// Index into _liveDataList of the jacket that was selected when play started, or -1 while
        /// nothing plays.
        /// </summary>
        private int _playMusicDataIndex = -1;
        private int _playMusicId = -1;

        private bool _isPlaySelectMusic;
        /// <summary>
        /// True when the selected song's sound file already exists locally; written by SetFrameInfo
        /// and read by SetMusicDatas.
        /// </summary>
        private bool _isDownloadSelectMusic;
        private int _selectDataIndex = -1;
        private List<WorkLiveData.LiveData> _liveDataList;
        private List<int> _nonOpneLiveDataIdList;

        //------------------------------------------------------------
        public int playMusicDataIndex { get { return _playMusicDataIndex; } }

        //--------------------------------------------------------

        public void Init(List<WorkLiveData.LiveData> list)
        {
            if (_isInit)
            {
                return;
            }

            //タイトル設定
            _labelTitle.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0064);
            //ボタン設定
            _labelBuyButton.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Gallery0037);

            // The list reference is stored, not copied, and the jacket scroll gets the same
            // instance, so both index into the same entries.
            _liveDataList = list;
            // Saved once so SetDefaultPositionScrollViewChildren can put the label back after it
            // has been scrolled.
            _defaultPositionLabelMusicInfo = _labelMusicInfo.gameObject.transform.localPosition;

            // Stays off until ResetScrollView has measured the label.
            _scrollView.enabled = false;

            // The plate reports play and stop through OnClickPlayOrStopButton and can refresh the
            // frame through SetFrameInfo, the same method a jacket selection uses.
            _musicPlate.Init(OnClickPlayOrStopButton, SetFrameInfo);
            _musicPlate.CallbackDownloadMusicOpen = CallbackDownload;
            _musicPlate.CallbackPlayMusic = CallbackMusicPlayFlag;
            _musicPlate.CallbackSetInvoke = CallbackStartInvoke;
            _musicPlate.CallbackTimeReset = CallbackResetTime;

            _jacketScroll.dataType = LiveSelectJacketManager.eDataType.Normal;
            _jacketScroll.datas = _liveDataList;
            _jacketScroll.Init(_liveDataList.Count);

            // The scroll's two extra flags are ignored, and only the data index drives the update.
            _jacketScroll._selectJacket = (dataIndex, changeDataTypeFlag, liveDifficultyButtonFlag) =>
            {
                SetJacketData(dataIndex);
            };

            _isInit = true;
            // The mask is shown while the tutorial has not reached Finish and hidden after it.
            LocalData.TutorialData tutorialData = SingletonMonoBehaviour<LocalData>.instance.tutorialData;
            if (tutorialData.step != TutorialDefine.eTutorialStep.Finish)
            {
                _mask.SetActive(true);
            }
            else
            {
                _mask.SetActive(false);
            }
        }

        public GallerySoundBoothDetailMusicPlate GetMusicPlate()
        {
            return _musicPlate;
        }

        public void Reset(int selectDataIndex)
        {
            // Passing -1 ends any touch still held on the jacket scroll before the selection is
            // moved.
            _jacketScroll.OnTouchEnded(-1);

            _jacketScroll.selectNormalDataIndex = selectDataIndex;
            _jacketScroll.SetJacketData(true, false);
            _jacketScroll.SetDataIndex(false, true, false);
        }

        public void SetNonOpneList(List<int> nonOpneList)
        {
            _nonOpneLiveDataIdList = nonOpneList;
        }

        public void FinishOpenPopup()
        {
            ResetScrollView();
        }

        private void SetJacketData(int dataIndex)
        {
            _selectDataIndex = dataIndex;
            WorkLiveData.LiveData liveData = _liveDataList[_selectDataIndex];

            SetFrameInfo(liveData);

            SetMusicDatas(liveData);
            SetDefaultPositionScrollViewChildren();
            ResetScrollView();
        }

        public void OnClickRoomButton()
        {
            //ルームへ戻る
            SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Room_Mine, false);
        }

        /// <summary>
        /// Waits one frame, then opens the purchase-conclude popup for the current _liveId and the
        /// given detail id.
        /// </summary>
        private IEnumerator OpenConclude(int liveDetailId)
        {
            yield return 0;
            SingletonMonoBehaviour<RoomUIManager>.instance.OpenPopup(RoomUIManager.ePopupType.SOUND_BOOTH_BUY_MUSIC_CONCLUDE_LIVE, _liveId, liveDetailId);
        }

        /// <summary>
        /// -1 means playback stopped. Otherwise the play is tied to the jacket selected now:
        /// playing while index 3 is selected stores 3, even if the user then moves to another
        /// jacket.
        /// </summary>
        private void OnClickPlayOrStopButton(int playMusicId)
        {
            _playMusicId = playMusicId;

            if (_playMusicId != -1)
            {
                _playMusicDataIndex = _selectDataIndex;
            }
            else
            {
                _playMusicDataIndex = -1;
            }
        }

        private void SetMusicDatas(WorkLiveData.LiveData liveData)
        {
            _liveId = (int)liveData.GetId();
            // True only when the newly selected live's music id equals the one that is playing, so
            // the plate can show its stop state.
            _isPlaySelectMusic = (int)liveData.GetMusicId() == _playMusicId;

            // Reads _isDownloadSelectMusic from the SetFrameInfo call just before, and whether
            // this live id is in the not-open list.
            _musicPlate.SetAllData(liveData, _isPlaySelectMusic, _isDownloadSelectMusic, _nonOpneLiveDataIdList.Contains(_liveId), 1);

            SetLabelMusicInfo(liveData.GetMusicInfoExplain());
        }

        private void SetLabelMusicInfo(string name)
        {
            _labelMusicInfo.text = StageUtil.LineHeadWrap(name, MAX_LABEL_NUM);
            // The height is cleared and MakePixelPerfect is called before ResetScrollView reads
            // _labelMusicInfo.height.
            _labelMusicInfo.height = 0;
            _labelMusicInfo.MakePixelPerfect();
        }

        private void SetFrameInfo(WorkLiveData.LiveData liveData)
        {
            // The music id is zero-padded to four digits, so id 12 checks "l/song_0012.acb". The
            // warning is shown only when that file is missing.
            if (SingletonMonoBehaviour<ResourcesManager>.instance.ExistsSoundFile(string.Format("l/song_{0:D4}.acb", liveData.GetMusicId())))
            {
                _isDownloadSelectMusic = true;
                _spriteWarningDL.SetActive(false);
            }
            else
            {
                _isDownloadSelectMusic = false;
                _spriteWarningDL.SetActive(true);
            }

            if (!_nonOpneLiveDataIdList.Contains((int)liveData.GetId()))
            {
                //非開放状態でない場合はスプライトを非表示
                _spriteNonOpne.gameObject.SetActive(false);
            }
            else
            {
                //非開放状態であるライブのスプライトを表示
                _spriteNonOpne.gameObject.SetActive(true);

                //曲プレイ解放かどうか
                bool live_playable_flag = false;
                // Null entries in the detail array are skipped, and the search stops at the first
                // entry that is open as LIVE_PLAYABLE.
                WorkLiveDetailData.LiveDetailData[] liveDetailDataArray = liveData.GetLiveDetailDataList();
                for (int i = 0; i < liveDetailDataArray.Length; i++)
                {
                    if (liveDetailDataArray[i] == null)
                    {
                        continue;
                    }

                    if (liveDetailDataArray[i].GetOpenCategory() == GameDefine.eReleaseType.LIVE_PLAYABLE)
                    {
                        live_playable_flag = true;
                        break;
                    }
                }

                if (live_playable_flag)
                {
                    _spriteNonOpne.spriteName = NON_OPEN_LIVE_PLAYABLE;
                }
                else
                {
                    _spriteNonOpne.spriteName = NON_OPEN;
                }

                // The sprite name may have changed, so the widget is resized to the new sprite.
                ResourcesManager.ResizeUISprite(_spriteNonOpne);
                //非開放状態ならDLマークを非表示
                _spriteWarningDL.SetActive(false);
            }

            _parentJacketFrame.SetActive(true);
        }

        private void SetDefaultPositionScrollViewChildren()
        {
            _labelMusicInfo.gameObject.transform.localPosition = _defaultPositionLabelMusicInfo;
        }

        private void ResetScrollView()
        {
            // Everything is switched on before ResetPosition so the reset runs on an active view;
            // the height check below then turns it off again if needed.
            _scrollView.enabled = true;
            _scrollBar.foregroundWidget.enabled = true;
            _scrollBar.backgroundWidget.enabled = true;

            _scrollView.ResetPosition();

            // For example, a label of height 180 is under 250, so scrolling is off; at 300 it is
            // on.
            if (THRETHOLD_LABEL_MUSIC_INFO > _labelMusicInfo.height)
            {
                _scrollView.enabled = false;
                _scrollBar.foregroundWidget.enabled = false;
                _scrollBar.backgroundWidget.enabled = false;
            }
            else
            {
                _scrollView.enabled = true;
                _scrollBar.foregroundWidget.enabled = true;
                _scrollBar.backgroundWidget.enabled = true;
            }
        }

        //--------------------------------------------------------
        //コールバック
        public void CallbackDownload(WorkLiveData.LiveData liveData, Action callback)
        {
            if (CallbackDownloadOpen != null)
            {
                CallbackDownloadOpen(liveData, callback);
            }
        }

        public void CallbackMusicPlayFlag(bool flag)
        {
            if (CallbackPlayMusic != null)
            {
                CallbackPlayMusic(flag);
            }
        }

        public void CallbackStartInvoke()
        {
            if (CallbackSetInvoke != null)
            {
                CallbackSetInvoke();
            }
        }

        public void CallbackResetTime()
        {
            if (CallbackTimeReset != null)
            {
                CallbackTimeReset();
            }
        }
    }
}
