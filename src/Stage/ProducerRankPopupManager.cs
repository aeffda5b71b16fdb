/*
 * Builds one shared base popup that holds a release reward panel listing the rewards set for the
 * month stored in the ranking temp data, and opens it sized to the number of visible rewards. Init
 * must run first: it instantiates the base popup, binds the close button and the open and close
 * callbacks, clears the flags and builds the reward panel. OpenReleaseRewardPopup marks the popup
 * open, shows only the reward child and starts the panel's data load. When the panel reports
 * completion through _finishLoad, FinishLoadReleaseRewardPopup sets the height and position, opens
 * the base popup and resets the scroll one frame later. The Open flag stays set until the close
 * animation has finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Stage
{
    /*
	 *	@brief	プロデューサーランキングポップアップマネージャー
	 */
	public class ProducerRankPopupManager : MonoBehaviour
    {
        #region 内部定数定義
        // リリース報酬ポップアップの高さの調整値
        private const int RELEASE_REWARD_POPUP_BASE_HEIGHT = 200;

        // 報酬アイテム一件分の高さの調整値
        private const int REWARD_ITEM_POS_HEIGHT = 50;

        // 報酬アイテム一件分の高さ
        private const int REWARD_ITEM_HEIGHT = 93;

        // プロデューサーランキング報酬タイトルテキスト用のインデックス
        private const int INDEX_TXT_PRODUCER_REWARD_TITLE = 10;

        // プロデューサーランキング報酬内容テキスト用のインデックス
        private const int INDEX_TXT_PRODUCER_INFO_TEXT = 11;
        #endregion

        #region メンバ変数定義
        // ビットフラグ管理用
        private BitArray m_bitFlags = new BitArray((int)eBitFlg.Max);
        /// <summary>
        /// Each value is a bit index in m_bitFlags; Max only gives the array size, so new flags
        /// belong before it.
        /// </summary>
        private enum eBitFlg
        {
            ExistReleaseRewardPopup,    // リリース報酬ポップアップ
            Open,                       // ポップアップ開いているか
            Max
        }

        // 開いているポップアップの種類
        public enum ePopupType
        {
            Release_Reward,     // リリース報酬ポップアップ
        }
        /// <summary>
        /// Release_Reward is the only popup type and the only value ever assigned, so the checks
        /// against it always pass.
        /// </summary>
        private ePopupType m_openPopupType = ePopupType.Release_Reward;

        // リリース報酬ポップアップの座標記憶用
        private Vector3 m_releaseRewardPopupPosition;

        // 情報ポップアップクラス
        private Popup m_popupClass = null;

        // リリース報酬ポップアップ用のクラス
        private LiveResultReleasePopup m_releaseRewardPopupClass = null;
        #endregion

        #region プロパティ
        // リリース報酬ポップアップのプレハブ
        [SerializeField]
        private GameObject _releaseRewardPopup;

        // ポップアップのベースプレハブ
        [SerializeField]
        private GameObject _popup;
        #endregion

        #region メンバ関数

#region 初期化
        /*
         *  @brief  初期化
         */
        public void Init()
		{
            // ポップアップのベース部分を生成
            var obj = GameObject.Instantiate(_popup) as GameObject;
            // The base popup is parented under this manager and its scale is reset to one so the
            // new parent does not rescale it.
            obj.transform.SetParent(this.gameObject.transform);
            obj.transform.localScale = Vector3.one;

            // ポップアップのベースのクラスを取得
            m_popupClass = obj.GetComponent<Popup>();
            
            // 閉じるボタンコールバックを登録
            EventDelegate e_delegate = new EventDelegate(this, "OnPushCloseButton");
            // EventDelegate binds the method by its name string, so renaming OnPushCloseButton
            // silently breaks the close button.
            m_popupClass.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, e_delegate);

            // ポップアップの開け閉め完了時のコールバックを登録
            m_popupClass.SetCallbackFuncAfterOpningPopup(OnFinishOpen);
            // OnFinishClose is what clears the Open flag, so IsOpen reports true until the close
            // animation has completed.
            m_popupClass.SetCallbackFuncAfterClosingPopup(OnFinishClose);

            // ビットフラグ初期化
            m_bitFlags.SetAll(false);

            // 各種ポップアップ生成
            CreateReleaseRewardPopup();
                        
            return;
		}

        /*
         *	@brief	リリース報酬ポップアップ生成処理
         */
        public void CreateReleaseRewardPopup()
        {
            // 既に生成済みなら何もしない
            if ( IsBitFlg(eBitFlg.ExistReleaseRewardPopup) ) {
                // Later calls do not add rewards again, so AddData runs only for the month read
                // when the panel is first created.
                return;
            }

            // The flag is set before instantiation, so a failure further down still counts as
            // created and is not retried.
            SetBitFlg(eBitFlg.ExistReleaseRewardPopup, true);

            // ポップアップの生成
            var obj = GameObject.Instantiate(_releaseRewardPopup) as GameObject;

            // ポップアップのクラスを取得
            m_releaseRewardPopupClass = obj.GetComponent<LiveResultReleasePopup>();

            // 初期化
            m_releaseRewardPopupClass.Init();
            m_releaseRewardPopupClass.loadFlag = false;
            
            // 文章や報酬アイテム分の高さを調整するために使用するベースの高さをセット
            m_releaseRewardPopupClass.SetBaseHeight(REWARD_ITEM_POS_HEIGHT);

            // クラスに座標をセットし記憶
            m_releaseRewardPopupPosition = obj.transform.localPosition;
            
            // FinishLoadReleaseRewardPopup runs whenever the panel invokes _finishLoad; that
            // callback, not OpenReleaseRewardPopup, is what actually opens the base popup.
            m_releaseRewardPopupClass._finishLoad = () => {
                FinishLoadReleaseRewardPopup();
            };

            // タイトルテキストを取得しセット
            MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
            m_releaseRewardPopupClass.SetTitleText(masterString.GetText(MasterString.eCategory.ProducerRankCommon, INDEX_TXT_PRODUCER_REWARD_TITLE));
            
            // データ取得
            TempData.ProducerFanRankingTempData temp_data = SingletonMonoBehaviour<TempData>.instance.producerFanRankingTemp;

            // リリース報酬ポップアップはデータが変わる毎に削除＆再生成して使用する
            m_releaseRewardPopupClass.ResetData();

            // アイテムセット
            List<MasterMoPRankReward.MoPRankReward> reward_array = SingletonMonoBehaviour<MasterDataManager>.instance.masterMoPRankReward.GetRankRewardByMonth((int)temp_data.nowMonth);

            // Adds one entry per reward row for the month; the icon texture comes from a path
            // built from the reward type and id, and it is null when the loaded object is not a
            // Texture2D.
            for (int i = 0; i < reward_array.Count; ++i) {
                // 報酬アイコン読み込み
                string texture_path = StageUtil.GetRewardIconTexturePath((int)reward_array[i].rewardType, (int)reward_array[i].rewardId);
                var texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(texture_path) as Texture2D;

                m_releaseRewardPopupClass.AddData((int)reward_array[i].rewardType, (int)reward_array[i].rewardValue, (int)reward_array[i].rewardId, texture);
            }

            // 下部のテキストのセット
            m_releaseRewardPopupClass.AddInfoData(masterString.GetText(MasterString.eCategory.ProducerRankCommon, INDEX_TXT_PRODUCER_INFO_TEXT));

            // 通常のアイテムGETポップアップの形式でテキストアイテム描画エリアにセット
            m_popupClass.AddChild(0, obj);
        }

        /*
         *	@brief	リリース報酬ポップアップの読み込み終了時のコールバック
         */
        public delegate void OnEventCallback();
        private void FinishLoadReleaseRewardPopup()
        {
            m_popupClass.buttonType = Popup.eButtonType.OK;
            // Height grows by REWARD_ITEM_HEIGHT per visible item on top of the base: three
            // visible items give 200 + 3 × 93 = 479.
            m_popupClass.height = RELEASE_REWARD_POPUP_BASE_HEIGHT + m_releaseRewardPopupClass.GetVisibleItemNum() * REWARD_ITEM_HEIGHT;

            // 文章や報酬のアイテムの数によって、ポップアップの背景を伸ばすため、座標を変更する
            Vector3 popup_pos = m_releaseRewardPopupPosition;
            float position_height = m_releaseRewardPopupClass.GetVisibleItemNum() * REWARD_ITEM_POS_HEIGHT;
            // The panel moves up by REWARD_ITEM_POS_HEIGHT per visible item from the position
            // stored at creation, so three items place it 150 above that position; starting from
            // the stored value keeps repeated opens from drifting.
            popup_pos.y += position_height;
            m_releaseRewardPopupClass.gameObject.transform.localPosition = popup_pos;

            // ScrollViewのドラッグ領域が正確になるように、再起動
            m_releaseRewardPopupClass.gameObject.SetActive(false);
            m_releaseRewardPopupClass.gameObject.SetActive(true);

            m_popupClass.Open();

            // The coroutine is started by name string, so ResetScrollView must keep that exact
            // name.
            StartCoroutine("ResetScrollView");
        }

        /*
         *	@brief	ScrollViewの位置を調整するためにCoroutineを待機
         */
        private IEnumerator ResetScrollView()
        {
            // Waiting one frame lets the opening popup and the re-enabled scroll view settle
            // before the position is reset.
            yield return null;

            // 常に先頭なのでリリース報酬ポップアップは先頭に位置を戻す
            if ( m_openPopupType == ePopupType.Release_Reward ) {
                m_releaseRewardPopupClass.ResetScrollPosition();
            }
        }
#endregion

#region ポップアップの開閉処理
        /*
         *	@brief	リリース報酬ポップアップを開く
         */
        public void OpenReleaseRewardPopup()
        {
            // The flag is set before the panel loads, so IsOpen is true while the data is still
            // loading and before the base popup appears.
            SetBitFlg(eBitFlg.Open, true);
            m_openPopupType = ePopupType.Release_Reward;
            
            // ポップアップが生成済みか
            CreateReleaseRewardPopup();

            // ベースポップアップに開くポップアップの子要素をセット
            m_popupClass.SetActiveALLChildren(false);
            m_popupClass.SetActiveChild((int)ePopupType.Release_Reward, true);

            // Starts the panel's load; the rest of the opening sequence continues in
            // FinishLoadReleaseRewardPopup.
            m_releaseRewardPopupClass.LoadData();

            return;
        }

        /*
         *	@brief	ポップアップを開く
         */
        private void OpenPopup()
        {
            m_popupClass.Open();

            return;
        }

        /*
         *	@brief	ポップアップを閉じる
         */
        public void Close()
        {
            //閉じる
            m_popupClass.Close();
        }
        
        /*
         *	@brief	閉じるボタンが押された時のコールバック
         */
        private void OnPushCloseButton()
        {
            Close();
        }

        /*
         *	@brief	ポップアップを開き終わった時のコールバック
         */
        private void OnFinishOpen()
        {
            // ScrollViewのドラッグ領域が正確になるように、再起動
            if (m_openPopupType == ePopupType.Release_Reward) {
                // Toggling the panel off and on again after the open animation repeats the scroll
                // view restart done just before opening.
                m_releaseRewardPopupClass.gameObject.SetActive(false);
                m_releaseRewardPopupClass.gameObject.SetActive(true);
            }
        }

        /*
         *	@brief	ポップアップを閉じ終わった時のコールバック
         */
        private void OnFinishClose()
        {
            SetBitFlg(eBitFlg.Open, false);
        }
#endregion

#region ビットフラグの操作
        /*
         *	@brief	ビットフラグ操作処理
         */
        private void SetBitFlg(eBitFlg flg, bool value)
        {
            m_bitFlags.Set((int)flg, value);

            return;
        }
        /*
         *	@brief	ビットフラグ参照処理
         */
        private bool IsBitFlg(eBitFlg flg)
        {
            return m_bitFlags[(int)flg];
        }
#endregion

        /*
         *	@brief	ポップアップが開いている最中か
         */
        public bool IsOpen()
        {
            return IsBitFlg(eBitFlg.Open);
        }

        /*
         *	@brief	開いているポップアップの種類取得
         */
        public ePopupType OpenType()
        {
            return m_openPopupType;
        }
        #endregion
    }
}
