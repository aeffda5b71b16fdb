/*
 * Builds the reward list of a story-release popup. SetupReleaseInfo reads the reward entries of
 * one story detail and turns them into SetupItemInfo rows. A live unlock becomes one jacket row
 * per difficulty bit. After the reward jackets are downloaded, InitScrollView builds or rebuilds
 * the scroll list. SetPlateData then fills each plate with an icon and counts the filled plates.
 * Once the last expected plate is filled, or at once if the list is empty, the stored callback
 * runs one short timer later. SetupContentHeight must run before InitScrollView for its change to
 * the no-scroll number to shape that count.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Stage
{
    /// <summary>
    /// ストーリー解除情報   報酬.
    /// </summary>
    /// <remarks>(on NGUI)
    /// 報酬内容.
    /// </remarks>
    public class StoryReleaseRewardPopup : StoryReleaseInfoPopupBase
    {
        // 報酬リストアイテム
        const string CARD_NAME = "Card/{0}/card/card_{0}_s";
        const string MONEY_NAME = "Item/item_00003_s";
        /// <summary>
        /// The id is zero-padded to five digits, so id 42 gives "Item/item_00042_s".
        /// </summary>
        const string ITEM_NAME = "Item/item_{0:00000}_s";
        const string FRIEND_POINT_NAME = "Item/item_10001_s";
        /// <summary>
        /// Both placeholders take the jacket id padded to four digits, so jacket 7 gives
        /// "Jacket/0007/jacket_0007_s".
        /// </summary>
        const string JACKET_NAME = "Jacket/{0:D4}/jacket_{0:D4}_s";

        // リストアイテム設定情報
        private class SetupItemInfo
        {
            /// <summary>
            /// Holds a reward type constant, either the one read from story data or the derived
            /// live jacket type.
            /// </summary>
            public int type;
            /// <summary>
            /// For live jacket rows this holds a live detail id rather than the reward's own id.
            /// </summary>
            public int id;
            /// <summary>
            /// Holds the amount shown by number plates; jacket rows store 0.
            /// </summary>
            public int value;
        }

        /// <summary>
        /// The scroll manager.
        /// </summary>
        [SerializeField] private WrapScrollManager _scrollManager = null;

        /// <summary>
        /// The collider.
        /// </summary>
        [SerializeField] private BoxCollider _collider = null;

        /// <summary>
        /// Chooses between CreateList on the first build and RecreateScrollView on later builds.
        /// </summary>
        private bool _isScrollViewInit = false;

        /// <summary>
        /// Counts plate fills since the last InitScrollView; refreshes of plates already filled
        /// also count.
        /// </summary>
        private int _setupEndPlateCount = 0;

        /// <summary>
        /// Holds the fill count that triggers the callback: the row count capped by the scroll
        /// manager's no-scroll number.
        /// </summary>
        private int _maxSetupEndPlateCount = 0;

        /// <summary>
        /// Kept across calls and cleared on each setup, so every setup starts from an empty list.
        /// </summary>
        private List<SetupItemInfo> _setupItemInfoList = null;

        /// <summary>
        /// コンテンツの高さを調整する.
        /// </summary>
        /// <param name="newHeight">Height.</param>
        public override void SetupContentHeight(float newHeight)
        {
            // スクロールビューの上部クリッピングエリア調整.
            float paramHeight = _defaultHeight - newHeight;
            // paramHeight is how much the content shrank. Default 400 and new 300 give 100, so the
            // clip centre moves up 50 and the height drops by 100.
            UIPanel panel = _scrollManager.GetScrollView().panel;
            Vector4 baseClipRegion = panel.baseClipRegion;
            baseClipRegion.y += paramHeight / 2.0f;
            baseClipRegion.w -= paramHeight;
            panel.baseClipRegion = baseClipRegion;

            // Moving the panel down by the same half keeps the clip centre fixed in the parent's
            // space, while the scrolled content moves down 50.
            Vector3 localPosition = panel.transform.localPosition;
            localPosition.y -= paramHeight / 2.0f;
            panel.transform.localPosition = localPosition;
            // Keeps the touch collider the same size as the adjusted clip area.
            _collider.size = new Vector3(baseClipRegion.z, baseClipRegion.w, 0.0f);

            // ボタンが隠れるようであればスクロールさせる.
            if (_defaultHeight > newHeight)
            {
                // This value later caps _maxSetupEndPlateCount, so with shrunken content the
                // callback waits for the first plate only. Nothing in this class raises it again.
                _scrollManager._noScrollNumber = 1;
            }

            base.SetupContentHeight(newHeight);
        }

        /// <summary>
        /// リリース情報を紐付ける.
        /// </summary>
        /// <param name="detailId">詳細情報ID.</param>
        /// <param name="setupCallback">設定完了時のコールバック.</param>
        public override void SetupReleaseInfo(int detailId, Action setupCallback)
        {
            // The base call comes before the list is rebuilt; _setupCallback, used later, is a
            // base-class field.
            base.SetupReleaseInfo(detailId, setupCallback);

            if (_setupItemInfoList == null)
            {
                _setupItemInfoList = new List<SetupItemInfo>();
            }
            else
            {
                _setupItemInfoList.Clear();
            }

            // The dictionary indexer throws KeyNotFoundException if detailId is not loaded.
            WorkStoryData.StoryDetailData storyDetailData = SingletonMonoBehaviour<WorkDataManager>.instance.storyData.dictionaryDetail[detailId];

            var rewardList = storyDetailData.data.rewardData;
            for (int i = 0, l = rewardList.Length; i < l; ++i)
            {
                int rewardType = (int)rewardList[i].Type;
                int id = (int)rewardList[i].Id;
                int value = (int)rewardList[i].Value;

                switch (rewardType)
                {
                // Tutorial rewards add no row, so the list can end up shorter than rewardList, or
                // empty.
                case StoryDefine.DREWARD_TYPE_TUTORIAL: // チュートリアル進行中
                    // なにもしない
                    break;

                case StoryDefine.DREWARD_TYPE_LIVE: // LIVE解禁
                    // LIVEリザルトと同じようにValue値から難易度を逆算させる
                    WorkLiveData.LiveData liveData = SingletonMonoBehaviour<WorkDataManager>.instance.liveData.dicitionary[id];
                    // value is a bitmask of difficulties. For example, 5 (0x01 and 0x04) adds two
                    // jacket rows, for Debut and Pro, each carrying that difficulty's live detail
                    // id.
                    if ((value & 0x01) == 0x01)
                    {
                        WorkLiveDetailData.LiveDetailData data = liveData.GetLiveDetailData(LiveDefine.eLiveDifficulty.Debut);
                        AddSetupInfoList(StoryDefine.DREWARD_TYPE_LIVE_JACKET, (int)data.GetId(), 0);
                    }
                    if ((value & 0x02) == 0x02)
                    {
                        WorkLiveDetailData.LiveDetailData data = liveData.GetLiveDetailData(LiveDefine.eLiveDifficulty.Regular);
                        AddSetupInfoList(StoryDefine.DREWARD_TYPE_LIVE_JACKET, (int)data.GetId(), 0);
                    }
                    if ((value & 0x04) == 0x04)
                    {
                        WorkLiveDetailData.LiveDetailData data = liveData.GetLiveDetailData(LiveDefine.eLiveDifficulty.Pro);
                        AddSetupInfoList(StoryDefine.DREWARD_TYPE_LIVE_JACKET, (int)data.GetId(), 0);
                    }
                    if ((value & 0x08) == 0x08)
                    {
                        WorkLiveDetailData.LiveDetailData data = liveData.GetLiveDetailData(LiveDefine.eLiveDifficulty.Master);
                        AddSetupInfoList(StoryDefine.DREWARD_TYPE_LIVE_JACKET, (int)data.GetId(), 0);
                    }
                    break;

                default:
                    // Other types pass through unchanged. A type that SetPlateData has no case for
                    // still gets a plate, which stays unset but still counts toward the callback.
                    AddSetupInfoList(rewardType, id, value);
                    break;
                }
            }

            // The list is built only after the download completes, with InitScrollView as its
            // completion callback.
            DownloadRewardJacketAssetBundle(detailId, InitScrollView);
        }

        private void AddSetupInfoList(int type, int id, int value)
        {
            SetupItemInfo info = new SetupItemInfo();
            info.type = type;
            info.id   = id;
            info.value   = value;
            _setupItemInfoList.Add(info);
        }

        /// <summary>
        /// スクロールビューを初期化.
        /// </summary>
        private void InitScrollView()
        {
            int count = _setupItemInfoList.Count;

            if (_isScrollViewInit == false)
            {
                // Example: 5 rows with a no-scroll number of 3 gives 3, so the callback waits for
                // three fills; 0 rows gives 0, which the branch below handles.
                _maxSetupEndPlateCount = Math.Min(count, _scrollManager._noScrollNumber);
                _setupEndPlateCount = 0;

                // SetPlateData is passed as the fill callback for each plate.
                _scrollManager.CreateList(count,
                                          null,
                                          SetPlateData);
                _isScrollViewInit = true;
            }
            else
            {
                _maxSetupEndPlateCount = Math.Min(count, _scrollManager._noScrollNumber);
                _setupEndPlateCount = 0;

                _scrollManager.RecreateScrollView(
                    count,
                    true,
                    null,
                    false
                    );
            }

            // An empty list fills no plate, so the callback is raised here instead, after the
            // same short timer as in SetPlateData, so that the caller has finished building first.
            if (_maxSetupEndPlateCount == 0)
            {
                NGUISurpport.Timer(this, 0.01f,
                    () =>
                    {
                        if (_setupCallback != null)
                        {
                            _setupCallback.Invoke();
                            _setupCallback = null;
                        }
                    }
                );
            }
        }

        /// <summary>
        /// リストアイテムをセットする.
        /// </summary>
        /// <param name="plateObj">Plate object.</param>
        /// <param name="dataIndex">Data index.</param>
        public void SetPlateData(GameObject plateObj, int dataIndex)
        {
            // The plate prefab must carry a LiveResultReleaseItem; otherwise the setter calls
            // below throw.
            var item = plateObj.GetComponent<LiveResultReleaseItem>();
            // dataIndex indexes the row list directly and must stay below its Count.
            SetupItemInfo info = _setupItemInfoList[dataIndex];

            switch (info.type)
            {
            case StoryDefine.DREWARD_TYPE_ITEM: // アイテム
                {
                    string fileName = string.Format(ITEM_NAME, info.id);
                    Texture2D _texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(fileName);
                    item.SetItemData(_texture, info.type, info.id, info.value);
                }
                break;
            case StoryDefine.DREWARD_TYPE_MONEY : // Ｇ
                {
                    // Money and friend-point plates use fixed icon paths and show only the amount.
                    string fileName = MONEY_NAME;
                    Texture2D _texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(fileName);
                    item.SetNumberData(_texture, info.type, info.value);
                }
                break;
            case StoryDefine.DREWARD_TYPE_FRIEND_POINT : // きずな
                {
                    string fileName = FRIEND_POINT_NAME;
                    Texture2D _texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(fileName);
                    item.SetNumberData(_texture, info.type, info.value);
                }
                break;
            case StoryDefine.DREWARD_TYPE_STAMINA : // スタミナ
            // AP recovery shares the stamina case, and the icon path is built with the stamina
            // type for both.
            case StoryDefine.DREWARD_TYPE_AP_RECOVERY : // AP回復
                {
                    string fileName = StageUtil.GetRewardIconTexturePath(StoryDefine.DREWARD_TYPE_STAMINA, 0, 0);
                    Texture2D _texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(fileName);
                    item.SetNumberData(_texture, info.type, info.value);
                }
                break;
            case StoryDefine.DREWARD_TYPE_LIVE_JACKET: // LIVEジャケット (id には liveDetailId が入ってくる)
                {
                    // The jacket id belongs to the live, so it is found through the live detail id
                    // stored in the row.
                    WorkLiveData.LiveData liveData = WorkDataUtil.GetWorkLiveDataFromLiveDetailId(info.id);
                    string fileName = string.Format(JACKET_NAME, liveData.GetJacketId());
                    Texture2D _texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(fileName);
                    item.SetJacketData(_texture, info.id, false);
                }
                break;
            default:
                break;
            }

            // Because the check below uses exact equality, fills past the threshold never trigger
            // it again.
            _setupEndPlateCount += 1;

            // 最後のプレートの場合は
            if (_setupEndPlateCount == _maxSetupEndPlateCount)
            {
                // The callback fires once, and only when the counter exactly equals
                // _maxSetupEndPlateCount; an empty list raises it from InitScrollView instead.
                // The short timer and the SetActive(false/true) toggle run one step after the last
                // visible plate is filled; the callback is then cleared so a later plate refresh
                // cannot raise it a second time.
                NGUISurpport.Timer(this, 0.01f,
                    () =>
                    {
                        // Deactivating and then reactivating the popup calls OnDisable and then
                        // OnEnable on its enabled components before the callback runs.
                        this.gameObject.SetActive(false);
                        this.gameObject.SetActive(true);

                        if (_setupCallback != null)
                        {
                            _setupCallback.Invoke();
                            _setupCallback = null;
                        }
                    }
                );
            }
        }

        /// <summary>
        /// スクロール位置をリセット.
        /// </summary>
        public void ResetScrollPosition()
        {
            // Only delegates to the scroll manager; the row list and the counters are left
            // unchanged.
            _scrollManager.ResetPlatePosition();
        }
    }
}
