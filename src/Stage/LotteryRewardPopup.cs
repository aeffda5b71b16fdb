/*
 * Builds the lottery reward list popup from the player's lottery results. SetRewardData groups
 * master reward rows by rank into _itemDataDic and collects each distinct icon asset bundle path
 * into _loadList. Init must run first, because it creates those collections. LoadData then builds
 * the list. It either downloads the bundles through StartLoad, where FinishLoad fills _textureDic
 * and calls SetData, or it calls SetData directly. SetData stacks one row per rank in the scroll
 * view and fires _finishLoad. OnDestroy releases the downloaded group unless the application is
 * quitting.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
    /// <summary>
    /// LotteryRewardPopup.
    /// </summary>
    public class LotteryRewardPopup : MonoBehaviour
    {
        // ポップアップのテキストID
        private const int INDEX_TXT_TITLE = 14;
        private const int INDEX_TXT_SUB_TITLE = 15;
        private const int INDEX_TXT_INFO_TEXT = 16;

        // スクロールビューに載せるアイテム数
        private const int SCROLL_VIEW_ITEM_NUM = 1;
        
        /// <summary>
        /// ダウンロードリスト
        /// </summary>
        public List<string> loadList
        {
            // Returns the live list rather than a copy, so a caller sees paths that SetRewardData
            // adds later; it is null until Init runs.
            get
            {
                return _loadList;
            }
        }
        
        /// <summary>
        /// ロードファイルのフラグ
        /// </summary>
        public bool loadFlag
        {
            // Only a setter exists. Setting false makes the first LoadData skip the download and
            // call SetData with whatever _textureDic holds, which is empty after Init. Init resets
            // the flag to true, so set it after Init.
            set
            {
                _loadFlag = value;
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init()
        {
            // Calling Init again drops the collected data and resets both one-time guards, so the
            // next LoadData builds rows and the next SetInfoIconPos shifts the icon again.
            _isSetIcon = false;
            _isFinishFirstLoad = false;
            _loadFlag = true;
            _itemDataDic = new Dictionary<int, List<ItemDataInfo>>();
            _loadList = new List<string>();
            _textureDic = new Dictionary<string, Texture2D>();

            // 表示するテキストを登録しておく
            MasterString masterString = MasterDataManager.instance.masterString;
            _titleText.text = masterString.GetText(MasterString.eCategory.Lottery, INDEX_TXT_TITLE);
            _subTitleText.text = masterString.GetText(MasterString.eCategory.Lottery, INDEX_TXT_SUB_TITLE);
            _infoText.text = masterString.GetText(MasterString.eCategory.Lottery, INDEX_TXT_INFO_TEXT);
        }

        /// <summary>
        /// ロードする報酬のテクスチャ情報をセットする
        /// </summary>
        public void SetRewardData()
        {
            // 報酬の登録
            if (WorkDataManager.instance.lotteryData == null)
            {
                // Without lottery data, _itemDataDic and _loadList stay as they are; right after
                // Init that means LoadData builds an empty list and hides the scroll bar.
                return;
            }
            WorkLotteryData.LotteryData lotteryData = WorkDataManager.instance.lotteryData.lotteryData;
            int campaignId = lotteryData.campaignId;
            Dictionary<ObscuredInt, ObscuredInt> getRewardsDic = lotteryData.getRewardsDic;
            MasterSpCampaignReward masterSpCampaignReward = MasterDataManager.instance.masterSpCampaignReward;

            // Only the rank map is cleared. _loadList keeps any earlier paths, and the Contains
            // check below stops them from being added twice.
            _itemDataDic.Clear();

            // 報酬IDと報酬タイプからテクスチャのパスを探す
            foreach (KeyValuePair<ObscuredInt, ObscuredInt> rankInfo in getRewardsDic)
            {
                // Each key is a rank and each value the count won at that rank; the ObscuredInt
                // values convert to int here.
                int rank = rankInfo.Key;
                int lotNum = rankInfo.Value;

                // ランキングが順位情報に存在していない場合は除外
                List<MasterSpCampaignReward.SpCampaignReward> data = masterSpCampaignReward.GetListWithCampaignIdAndRankOrderByRankAsc(campaignId, rank);
                // A rank with no master rows gets no entry in _itemDataDic, so no row is shown for
                // it.
                if (data == null || data.Count == 0)
                {
                    continue;
                }

                for (int i = 0; i < data.Count; i++)
                {
                    ItemDataInfo info = new ItemDataInfo();
                    info.rewardType = data[i].rewardType;
                    info.num = data[i].rewardValue;
                    info.id = data[i].rewardId;
                    // Every reward of one rank carries the same lotNum, the count won at that
                    // rank.
                    info.lotNum = lotNum;
                    // textureName is the key FinishLoad loads and stores in _textureDic. It comes
                    // from a different helper than the bundle path queued in _loadList below.
                    info.textureName = StageUtil.GetRewardIconTexturePath(info.rewardType, info.id, info.num, false);

                    // Rewards are grouped per rank; SetData later shows the groups in the
                    // dictionary's enumeration order.
                    if (!_itemDataDic.ContainsKey(rank))
                    {
                        _itemDataDic.Add(rank, new List<ItemDataInfo>());
                    }
                    _itemDataDic[rank].Add(info);

                    string textureAssetName = StageUtil.GetRewardIconAssetBundlePath(info.rewardType, info.id, info.num, false);
                    // Each path is queued once, and null or empty paths are dropped. For example,
                    // two ranks that share an icon produce a single download entry.
                    if (!_loadList.Contains(textureAssetName) && !string.IsNullOrEmpty(textureAssetName))
                    {
                        _loadList.Add(textureAssetName);
                    }
                }
            }
        }

        /// <summary>
        /// 今回の報酬テキストの位置を調整
        /// </summary>
        public void SetInfoIconPos()
        {
            // The shift below is relative to the current position, so without this guard each call
            // would move the icon further left.
            if (_isSetIcon)
            {
                return;
            }
            _isSetIcon = true;

            Vector3 pos = _infoIcon.transform.localPosition;
            // For example, a label 300 wide moves the icon 150 to the left, once.
            float harfWidth = _infoText.width * 0.5f;
            pos.x -= harfWidth;
            _infoIcon.transform.localPosition = pos;
        }

        /// <summary>
        /// ロードを開始できるかどうか
        /// 呼ぶ前にダウンロードリストを作っておく
        /// </summary>
        public void LoadData()
        {
            // 初期ロード済みだったらそのまま作る　
            if (_isFinishFirstLoad)
            {
                // After the first build, later calls skip loading and rebuilding and only fire the
                // callback, so the rows made the first time stay as they are.
                if(_finishLoad != null)
                {
                    _finishLoad();
                }
                return;
            }
            // The flag is set before branching, so a second call made while a download is still
            // running also takes the early return above.
            _isFinishFirstLoad = true;

            if (_loadFlag)
            {
                // The coroutine is started by its method name.
                StartCoroutine("StartLoad");
            }
            else
            {
                SetData();
            }
        }

        /// <summary>
        /// データ取得開始
        /// </summary>
        private IEnumerator StartLoad()
        {
            // ロードリストに乗ってなかったらいきなりロード完了へ
            if (_loadList.Count == 0)
            {
                // With nothing to download, FinishLoad is skipped, so _textureDic stays empty and
                // rows are built at once.
                SetData();
            }
            else
            {
                // FinishLoad is handed to the download call as its callback; on this path SetData
                // is reached only through it.
                yield return StartCoroutine(ResourcesManager.instance.DownloadAssetGroupWithLoadAsset(_loadList, () => FinishLoad(), true, false));
            }
        }
        
        /// <summary>
        /// コントローラーにパスを登録する
        /// </summary>
        private void FinishLoad()
        {
            // Each distinct texture name is loaded once. The "as" cast stores null when the loaded
            // object is not a Texture2D.
            foreach(KeyValuePair<int, List<ItemDataInfo>> item in _itemDataDic)
            {
                List<ItemDataInfo> infoList = item.Value;
                for (int i = 0; i < infoList.Count; ++i)
                {
                    if (!_textureDic.ContainsKey(infoList[i].textureName))
                    {
                        Texture2D tex = ResourcesManager.instance.LoadObject(infoList[i].textureName, true, false) as Texture2D;
                        _textureDic.Add(infoList[i].textureName, tex);
                    }
                }
            }
            SetData();
        }

        /// <summary>
        /// ロード終了後の処理。
        /// 報酬アイテムにデータをセットして、スクロールビューに表示する
        /// </summary>
        private void SetData()
        {
            // The reset happens before rows are added, and only while the scroll view is enabled.
            ResetScrollPosition();

            // 順位アイテムの表示
            int totalHeight = 0;
            int itemNum = 0;
            // For example, a panel 400 high with an info widget 60 high gives 140. The first row
            // sits at y 140; if it is 100 high, the second row sits at 40.
            float baseHeight = _scrollViewPanel.height * 0.5f - _infoWidget.height;
            LotteryRewardItem lastRewardItem = null;
            foreach (KeyValuePair<int, List<ItemDataInfo>> item in _itemDataDic)
            {
                itemNum++;

                // アイテムのオブジェクト作成
                GameObject rewardItemObj = GameObject.Instantiate(_rewardItem);
                rewardItemObj.SetActive(true);
                GameObjectUtility.SetTransformParent(rewardItemObj, _scrollView.transform);
                LotteryRewardItem rewardItem = rewardItemObj.GetComponent<LotteryRewardItem>();
                rewardItem.SetData(item.Key, item.Value, _textureDic, _scrollView);

                // 座標の調整
                Vector3 pos = rewardItemObj.transform.localPosition;
                // Rows stack downward: each row starts at baseHeight minus the summed heights of
                // the rows above it.
                pos.y = baseHeight - totalHeight;
                rewardItemObj.transform.localPosition = pos;
                totalHeight += rewardItem.GetHeight();

                lastRewardItem = rewardItem;
            }

            // 一番下の順位の処理
            if (lastRewardItem != null)
            {
                // Only the last row built gets SetFinishData.
                lastRewardItem.SetFinishData();
            }

            // ランキング情報が１件以下だったら、スクロールバーは表示しない
            if (itemNum <= 1)
            {
                // With zero or one rank there is nothing to scroll, so the scroll view is disabled
                // and the bar hidden.
                _scrollView.enabled = false;
                _scrollBar.SetActive(false);
            }
            else
            {
                _scrollView.enabled = true;
                _scrollBar.SetActive(true);
            }

            // ロード完了
            if (_finishLoad != null)
            {
                // The owning view assigns this callback to size, place and open its popup.
                _finishLoad();
            }
        }

        /// <summary>
        /// スクロールビューをリセットする
        /// </summary>
        public void ResetScrollPosition()
        {
            // Once SetData has disabled the scroll view for a single rank, later resets do
            // nothing.
            if (_scrollView.enabled)
            {
                _scrollView.ResetPosition();
            }
        }

        /// <summary>
        /// アプリケーション終了
        /// </summary>
        private void OnApplicationQuit()
        {
            // Unity calls OnApplicationQuit before objects are destroyed on quit, so OnDestroy can
            // see this flag.
            _quitting = true;
        }

        void OnDestroy()
        {
            // 終了中の場合は何もチェックしない
            // この処理が呼ばれるタイミング次第で本体が消えている場合があるため
            if (_quitting)
            {
                return;
            }

            // マネージャー削除時の処理
            // マネージャーがなければ何もしない
            if (!ResourcesManager.IsInstanceEmpty())
            {
                // The asset group is released using the same path list that was downloaded.
                ResourcesManager.instance.RemoveAssetGroup(_loadList);
            }
        }

        public delegate void OnEventCallback();
        /// <summary>
        /// This is a public field that the owner assigns directly. Null is allowed; every call site
        /// checks for it first.
        /// </summary>
        public OnEventCallback _finishLoad;

        // コントローラーに登録するデータ
        public struct ItemDataInfo
        {
            /// <summary>
            /// ItemDataInfo is a value type. An entry read out of a list is a copy, so it must be
            /// written back for a change to stick.
            /// </summary>
            private string _textureName;
            private Int32 _rewardType;
            private Int32 _id;
            private Int32 _num;
            private Int32 _lotNum;

            // テクスチャネーム
            public string textureName
            {
                get
                {
                    return _textureName;
                }
                set
                {
                    _textureName = value;
                }
            }
            // 報酬タイプ
            public Int32 rewardType
            {
                get
                {
                    return _rewardType;
                }
                set
                {
                    _rewardType = value;
                }
            }

            // 報酬ID
            public Int32 id
            {
                get
                {
                    return _id;
                }
                set
                {
                    _id = value;
                }
            }

            // 報酬数
            public Int32 num
            {
                get
                {
                    return _num;
                }
                set
                {
                    _num = value;
                }
            }

            // 抽選番号
            public Int32 lotNum
            {
                get
                {
                    return _lotNum;
                }
                set
                {
                    _lotNum = value;
                }
            }
        }

        // 現在ロード中
        private List<string> _loadList;

        // 一度ロードが終わっているかどうか
        private bool _isFinishFirstLoad;

        // 今回の報酬テキストの位置を調整したかどうか
        private bool _isSetIcon;

        // 報酬アイテム
        [SerializeField] UILabel _titleText;
        /// <summary>
        /// This template is instantiated once per rank. SetData activates each copy, so the
        /// template itself can stay inactive.
        /// </summary>
        [SerializeField] GameObject _rewardItem;
        [SerializeField] UIScrollView _scrollView;
        /// <summary>
        /// The panel and info widget heights set the y of the first row in SetData.
        /// </summary>
        [SerializeField] UIPanel _scrollViewPanel;
        [SerializeField] UIWidget _infoWidget;
        /// <summary>
        /// The scroll bar is shown only when more than one rank is listed.
        /// </summary>
        [SerializeField] GameObject _scrollBar;
        [SerializeField] UILabel _subTitleText;
        /// <summary>
        /// SetInfoIconPos moves this icon by half of _infoText's width.
        /// </summary>
        [SerializeField] GameObject _infoIcon;
        [SerializeField] UILabel _infoText;

        // ロードするかどうか
        private bool _loadFlag = true;

        // ランキングの報酬情報。順位をキーにしたゲットチェストのリスト
        private Dictionary<int, List<ItemDataInfo>> _itemDataDic;

        // 順位の報酬に使うとテクスチャ情報。絵のパスをキーに持つ
        private Dictionary<string, Texture2D> _textureDic;

        /// <summary>
        /// This flag is set by OnApplicationQuit so that OnDestroy skips the manager cleanup.
        /// </summary>
        private bool _quitting = false;
    }
}
