/*
 * Owns one shared Popup frame for the live result screen and swaps two content panels inside it: a
 * release reward list in child slot 0 and the event point reward panel in child slot 1. Init
 * instantiates the frame, parks it off screen while leaving it active, and wires the open, close
 * and button callbacks. It then builds the slot 0 panel, while the slot 1 panel is created on
 * first use. The Prp path opens only after the reward list reports that loading has finished,
 * whereas the event path opens immediately. Closing parks the frame again and then invokes
 * _finishClosePopup.
 */
using static Stage.SoundDefine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
    public class LiveResultEvaluationPopupManager : MonoBehaviour
    {
        public enum ePopupType
        {
            Prp = 0,
            Event_Atapon,
        }

        /// <summary>
        /// Layout numbers: the release popup is 200 tall plus 93 per visible item, and its content
        /// moves up 50 per item. The event popup has a fixed height of 330.
        /// </summary>
        private const int RELEASE_REWARD_POPUP_BASE_HEIGHT = 200;
        private const int REWARD_ITEM_POS_HEIGHT = 50;
        private const int REWARD_ITEM_HEIGHT = 93;
        private const int EVENT_ATAPON_POPUP_HEIGHT = 330;

        private const StaticText.TextId STATIC_TEXT_PRP_TITLE = StaticText.TextId.LiveResult0059;

        /// <summary>
        /// Evaluated when the component instance is constructed, so it uses Screen.width at that
        /// moment. It places the still-active frame at twice that width on x.
        /// </summary>
        private Vector3 POPUP_SCREEN_OUT_POS = new Vector3(Screen.width * 2.0f, 0.0f, 0.0f);

        /// <summary>
        /// Guards that stop each content panel from being instantiated twice. Init resets both to
        /// false.
        /// </summary>
        private bool _isExistPrpRewardPopup;
        private bool _isExistEventAtaponPopup;

        private Vector3 _releaseRewardPopupPosition;

        private Vector3 _popupPos;

        [SerializeField]
        private GameObject _popup;

        [SerializeField]
        private GameObject _releaseRewardPopup;

        [SerializeField]
        private GameObject _eventAtaponPopup;

        private ePopupType _openPopupType;

        public delegate void OnEventCallback();
        /// <summary>
        /// Called from OnFinishClose, if set, after the frame has finished closing.
        /// </summary>
        public OnEventCallback _finishClosePopup;

        private bool _IsOpen = false;

        private Popup _popupClass;

        private LiveResultReleasePopup _releaseRewardPopupClass;

        private LiveResultAtaponEventPopup _eventAtaponPopupClass;

        public void Init()
        {
            _IsOpen = false;

            GameObject popup = GameObject.Instantiate(_popup);
            popup.transform.SetParent(this.gameObject.transform);
            popup.transform.localScale = Vector3.one;

            _popupClass = popup.GetComponent<Popup>();
            // Local position right after parenting. The open paths move the frame back here from
            // POPUP_SCREEN_OUT_POS.
            _popupPos = popup.transform.localPosition;

            _popupClass.SetMaskActive(false);
            _popupClass.SetPosition(POPUP_SCREEN_OUT_POS);
            _popupClass.gameObject.SetActive(true);

            _popupClass.SetCallbackFuncAfterClosingPopup(OnFinishClose);

            // 自分でClose通知を呼ぶボタンに 
            EventDelegate callback = new EventDelegate(this, "OnPushCloseButton");
            // EventDelegate binds OnPushCloseButton by its name, so renaming that method detaches
            // the first button.
            _popupClass.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, callback);
            _popupClass.SetCallbackFuncAfterOpningPopup(OnFinishOpen);

            // The flags are cleared before CreateRewardPopup so that a slot 0 panel is built on
            // every Init. _popupClass must already exist because the panel is added to it.
            _isExistPrpRewardPopup = false;
            _isExistEventAtaponPopup = false;

            CreateRewardPopup();
        }

        public bool IsOpen()
        {
            // False until Init has built the frame and an open method has run, and false again
            // after OnFinishClose.
            if (_popupClass != null && _IsOpen)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        // 報酬ポップアップPrefabをインスタンス化？
        // フラグの制御、取得、インスタン化，頁位置のセット、Popupクラスに設定
        public void CreateRewardPopup()
        {
            if (_isExistPrpRewardPopup)
            {
                return;
            }
            _isExistPrpRewardPopup = true;

            GameObject popup = GameObject.Instantiate(_releaseRewardPopup);
            _releaseRewardPopupClass = popup.GetComponent<LiveResultReleasePopup>();
            _releaseRewardPopupClass.Init();
            _releaseRewardPopupClass.loadFlag = false;

            _releaseRewardPopupClass.SetBaseHeight(REWARD_ITEM_POS_HEIGHT);

            _releaseRewardPopupPosition = popup.transform.localPosition;
            _releaseRewardPopupClass.SetTitleText(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.LiveResult0059));
            // Showing the Prp list finishes in FinishLoadReleaseRewardPopup, reached through this
            // callback, not in OpenPrpRewardPopup itself.
            _releaseRewardPopupClass._finishLoad = () =>
            {
                FinishLoadReleaseRewardPopup();
            };

            // Slot 0 holds the release panel. The open methods switch between slots 0 and 1 with
            // SetActiveChild.
            _popupClass.AddChild(0, popup, 0.0f, 0.0f);
        }

        public ePopupType OpenType()
        {
            return _openPopupType;
        }

        public void CreateEventAtaponPopup()
        {
            if (_isExistEventAtaponPopup)
            {
                return;
            }
            _isExistEventAtaponPopup = true;

            GameObject popup = GameObject.Instantiate(_eventAtaponPopup);
            _eventAtaponPopupClass = popup.GetComponent<LiveResultAtaponEventPopup>();
            _eventAtaponPopupClass.Init();

            _popupClass.AddChild(1, popup, 0.0f, 0.0f);
        }

        public void OpenPrpRewardPopup()
        {
            _IsOpen = true;
            _openPopupType = ePopupType.Prp;

            _releaseRewardPopupClass.ResetData();

            _popupClass.SetActiveALLChildren(false);
            _popupClass.SetActiveChild(0, true);
            // Every id in the temp prp reward list adds exactly two rewards, rewardData[0] and
            // rewardData[1], so three ids produce six AddData calls.
            for (int i = 0; i < SingletonMonoBehaviour<TempData>.instance.liveResultTemp._prpRewardList.Count; i++)
            {
                MasterPrpReward.PrpReward masterData = SingletonMonoBehaviour<MasterDataManager>.instance.masterPrpReward.dictionary[SingletonMonoBehaviour<TempData>.instance.liveResultTemp._prpRewardList[i]];

                for (int j = 0; j < 2; j++)
                {
                    var imagePath = StageUtil.GetRewardIconTexturePath((int)masterData.rewardData[j].Type, (int)masterData.rewardData[j].Id);
                    _releaseRewardPopupClass.AddData((int)masterData.rewardData[j].Type, (int)masterData.rewardData[j].Value, (int)masterData.rewardData[j].Id, SingletonMonoBehaviour<LiveResultDownloadManager>.instance.GetTextureByName(imagePath));
                }
            }

            // The frame is not opened here; that waits for the load callback.
            _releaseRewardPopupClass.LoadData();
        }

        public void OpenAtaponRewardPopup(int ataponRewardId)
        {
            _IsOpen = true;

            // Builds the slot 1 panel on first use; later calls reuse it.
            CreateEventAtaponPopup();

            _openPopupType = ePopupType.Event_Atapon;
            _popupClass.SetActiveALLChildren(false);
            _popupClass.SetActiveChild(1, true);

            SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(eSeId.Live_Result_Lvup);

            _popupClass.buttonType = Popup.eButtonType.OK;
            _popupClass.height = EVENT_ATAPON_POPUP_HEIGHT;

            TempData.LiveResultTempData liveResultData = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;
            // The reward table depends on the play mode. medley and multi_party have their own
            // tables, and every other mode uses the atapon table, all keyed by ataponRewardId.
            if (SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.medley)
            {
                MasterMedleyPointReward.MedleyPointReward ataponRewardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterMedleyPointReward.dictionary[ataponRewardId];
                _eventAtaponPopupClass.SetData(ataponRewardData);
            }
            else if(SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.multi_party)
            {
                MasterPartyPointReward.PartyPointReward ataponRewardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterPartyPointReward.dictionary[ataponRewardId];

                int disPlayPoint = (int)ataponRewardData.needPoint;

                // ループの差分がある場合は再計算
                if (ataponRewardData.loopValue > 0)
                {
                    while(true)
                    {
                        if (disPlayPoint + ataponRewardData.loopValue < liveResultData._eventData.eventPoint)
                        {
                            disPlayPoint += (int)ataponRewardData.loopValue;
                        }
                        else
                        {
                            break;
                        }
                    }
                    
                }
                _eventAtaponPopupClass.SetData(ataponRewardData, disPlayPoint);
            }
            else
            {
                MasterAtaponPointReward.AtaponPointReward ataponRewardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterAtaponPointReward.dictionary[ataponRewardId];
                _eventAtaponPopupClass.SetData(ataponRewardData);
            }

            // Unlike the Prp path, this panel opens right after its data is set.
            _popupClass.SetMaskActive(true);
            _popupClass.SetPosition(_popupPos);
            _popupClass.Open();
        }

        // ポップアップを作成。位置決め
        private void FinishLoadReleaseRewardPopup()
        {
            _popupClass.buttonType = Popup.eButtonType.CLOSE;
            // With 2 visible items the height is 200 + 2 × 93 = 386, and the panel moves up 2 × 50
            // = 100 from the position stored at creation.
            _popupClass.height = RELEASE_REWARD_POPUP_BASE_HEIGHT + (_releaseRewardPopupClass.GetVisibleItemNum() * REWARD_ITEM_HEIGHT);

            Vector3 position = _releaseRewardPopupPosition;
            float height = (float)_releaseRewardPopupClass.GetVisibleItemNum() * REWARD_ITEM_POS_HEIGHT;
            position.y += height;
            _releaseRewardPopupClass.transform.localPosition = position;
            _releaseRewardPopupClass.gameObject.SetActive(false);
            _releaseRewardPopupClass.gameObject.SetActive(true);
            SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(eSeId.Live_Result_Lvup);

            _popupClass.SetMaskActive(true);
            _popupClass.SetPosition(_popupPos);
            _popupClass.Open();
            // Started by name, so ResetScrollView must keep its name.
            StartCoroutine("ResetScrollView");
        }

        private IEnumerator ResetScrollView()
        {
            // Yielding null resumes on the next frame, after Open has been called.
            yield return null;

            _releaseRewardPopupClass.ResetScrollPosition();
        }

        // 作られた画面を閉じる
        public void Close(bool isBackKey = false)
        {
            // Only the back key path plays the cancel sound; the close button calls with false.
            if (isBackKey)
            {
                SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(eSeId.Cancel_1);
            }
            _popupClass.Close();
        }

        void OnPushCloseButton()
        {
            Close(false);
        }

        private void OnFinishClose()
        {
            _IsOpen = false;

            // The frame is parked off screen but left active, matching the state Init sets up.
            _popupClass.SetMaskActive(false);
            _popupClass.SetPosition(POPUP_SCREEN_OUT_POS);
            _popupClass.gameObject.SetActive(true);
            
            if (_finishClosePopup != null)
            {
                _finishClosePopup();
            }
        }

        private void OnFinishOpen()
        {
            // Only the Prp panel is toggled after opening, rerunning its OnDisable and OnEnable
            // once the frame is in place.
            if (_openPopupType == ePopupType.Prp)
            {
                _releaseRewardPopupClass.gameObject.SetActive(false);
                _releaseRewardPopupClass.gameObject.SetActive(true);
            }
        }
    }
}
