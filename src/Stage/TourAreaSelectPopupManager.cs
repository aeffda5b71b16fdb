/*
 * Manages an OK/Cancel popup shell that holds the tour info popup as child 0, and opens it for a
 * chosen tour live. Init builds the shell, wires the first button to closing and the second to the
 * registered OK callback followed by closing, then creates the info popup. OpenTourInfoPopup shows
 * only child 0, changes the button type and height, and makes sure the reward icon asset is
 * downloaded and loaded before FinishDownload fills the data, resets to the info page, opens the
 * shell and relabels the second button. _isActive stays true until the shell reports that closing
 * has finished.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
    /// <summary>
    /// エリア選択画面ポップアップ管理
    /// </summary>
    public class TourAreaSelectPopupManager : MonoBehaviour
    {
        public enum ePopupType
        {
            None = -1,
            Info,
        }

        /// <summary>
        /// Height applied to the shell each time the info popup is opened.
        /// </summary>
        private const int INFO_POPUP_HEIGHT = 440;
        /// <summary>
        /// Sort order and depth applied to the shell in Init.
        /// </summary>
        private const int POPUP_SORT_ORDER = 11000;
        private const int POPUP_DEPTH = 1100;
        private const int INDEX_STR_TO_TOUR_SETTING = 5;

        [SerializeField] private GameObject _popupTitleS;                           // 開始ポップアップ
        [SerializeField] private GameObject _tourInfoPopup;                         // ライブ前ポップアップ

        /// <summary>
        /// Guards CreateTourInfoPopup so the info popup is instantiated only once.
        /// </summary>
        private bool _isTourInfoPopup;
        private bool _isActive;

        private Popup _popupTitleSClass;                                            // ポップアップクラス
        private TourAreaSelectInfoPopup _tourInfoPopupClass;                        // ライブ前のポップアップ

        private System.Action _pushOkButtonCallback = null;                          //　OKボタン押下時のコールバック

        /// <summary>
        /// Reward icon asset paths whose download has been started. A path is added before its
        /// download finishes.
        /// </summary>
        private List<string> _downloadList;
        public List<string> downloadList { get { return _downloadList; } }

        public void Init()
        {
            // ポップアップ
            {
                GameObject obj = GameObject.Instantiate(_popupTitleS);
                obj.transform.SetParent(gameObject.transform);
                obj.transform.localScale = Vector3.one;
                _popupTitleSClass = obj.GetComponent<Popup>();
                _popupTitleSClass.buttonType = Popup.eButtonType.OK_CANCEL;
                _popupTitleSClass.SetDepth(POPUP_DEPTH);
                _popupTitleSClass.SetSortOrder(POPUP_SORT_ORDER);
                // OnFinishClose resets _isActive, so IsOpen stays true from OpenTourInfoPopup
                // until the shell has finished closing.
                _popupTitleSClass.SetCallbackFuncAfterClosingPopup(OnFinishClose);

                EventDelegate cancelDelegate = new EventDelegate(this, "OnPushCloseButton");
                // FIRST is the cancel/close button and SECOND is the OK button. FinishDownload
                // later rewrites SECOND's label on every open.
                _popupTitleSClass.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, cancelDelegate);

                EventDelegate okDelegate = new EventDelegate(this, "OnPushOkButton");
                _popupTitleSClass.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, okDelegate);
            }

            _isTourInfoPopup = false;
            _isActive = false;

            // Init must run before CreateTourInfoPopup, because that method adds the child to
            // _popupTitleSClass.
            _downloadList = new List<string>();

            // バトル前ポップアップを作成
            CreateTourInfoPopup();
        }

        /// <summary>
        /// OKボタン押下時のコールバック設定
        /// </summary>
        public void SetOKButtonCallback(System.Action callback)
        {
            _pushOkButtonCallback = callback;
        }

        /// <summary>
        /// Idempotent through _isTourInfoPopup. Init and OpenTourInfoPopup both call it, and only
        /// the first call instantiates anything.
        /// </summary>
        public void CreateTourInfoPopup()
        {
            if (_isTourInfoPopup)
            {
                return;
            }
            _isTourInfoPopup = true;

            GameObject obj = GameObject.Instantiate(_tourInfoPopup);
            _tourInfoPopupClass = obj.GetComponent<TourAreaSelectInfoPopup>();
            _tourInfoPopupClass.Init();
            // Added at child index 0, which is the index OpenTourInfoPopup activates.
            _popupTitleSClass.AddChild(0, obj, 0f, 0f);
        }

        public bool IsOpen()
        {
            return _isActive;
        }

        /// <summary>
        /// ライブ情報ポップアップを開く
        /// </summary>
        public void OpenTourInfoPopup(int selectTourLiveDetailId)
        {
            CreateTourInfoPopup();

            // 開く
            _isActive = true;
            // Hides every child of the shell, then shows only the info popup at index 0.
            _popupTitleSClass.SetActiveALLChildren(false);
            _popupTitleSClass.SetActiveChild(0, true);
            _popupTitleSClass.buttonType = Popup.eButtonType.TOURSETTING_CLOSE;
            _popupTitleSClass.height = INFO_POPUP_HEIGHT;

            MasterTourLiveDetail.TourLiveDetail tourLiveDetail = SingletonMonoBehaviour<MasterDataManager>.instance.masterTourLiveDetail.Get(selectTourLiveDetailId);
            string rewardIconPath = StageUtil.GetRewardIconAssetBundlePath((int)tourLiveDetail.rewardType, (int)tourLiveDetail.rewardId, (int)tourLiveDetail.rewardValue, false);
            // Example: on the first open of a live whose icon path P is new, P is recorded,
            // DownloadAsset runs, and then LoadAssetAsync runs before FinishDownload. A later open
            // with the same P calls FinishDownload at once, even if P's earlier download is still
            // running.
            if( _downloadList.Contains(rewardIconPath) )
            {
                FinishDownload(selectTourLiveDetailId);
            }
            else
            {
                _downloadList.Add(rewardIconPath);
                // The load coroutine starts only inside the download's completion callback, so the
                // asset is fully downloaded before loading begins.
                StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAsset(rewardIconPath, () =>
                {
                    StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.LoadAssetAsync(rewardIconPath, () =>
                    {
                        FinishDownload( selectTourLiveDetailId );
                    }, false));
                }, false));
            }
        }

        public void FinishDownload( int selectTourLiveDetailId )
        {
            _tourInfoPopupClass.SetData(selectTourLiveDetailId);
            // 開く時は常に「ライブ情報」を表示
            _tourInfoPopupClass.SetSwitchButton(TourAreaSelectInfoPopup.ePopupType.Info);
            _tourInfoPopupClass.PushSwitchButton(TourAreaSelectInfoPopup.ePopupType.Info);
            _popupTitleSClass.Open();

            // バトル前ポップアップのボタンテキストを設定
            string backButtonText = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventTour, INDEX_STR_TO_TOUR_SETTING);
            // バトル前ポップアップのボタンを強制的にテキストを変えて表示する場合
            UILabel okButtonText = _popupTitleSClass.GetButtonText(Popup.eButtonIndex.SECOND);
            // The OK button label is overwritten with the tour setting text and restyled each time
            // the popup opens.
            okButtonText.text = backButtonText;
            NGUISurpport.SetTextFormat(okButtonText, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Button);
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        public void Close()
        {
            // The null check lets Close be called before Init has created the shell.
            if (_popupTitleSClass != null)
            {
                _popupTitleSClass.Close();
            }
        }

        private void OnFinishClose()
        {
            _isActive = false;
        }

        /// <summary>
        /// ×ボタンによるポップアップ終了時
        /// </summary>
        private void OnPushCloseButton()
        {
            Close();
        }

        /// <summary>
        /// 決定ボタンによるポップアップ終了時
        /// </summary>
        private void OnPushOkButton()
        {
            // バトルへ
            if (_pushOkButtonCallback != null)
            {
                // The callback runs before Close, so it executes while _isActive is still true.
                _pushOkButtonCallback();
            }
            Close();
        }
    }
}
