/*
 * Builds and runs the popup shown after missions are cleared: Init sets the static texts and the
 * default pink button, then SetRewardData reads the pending reward list from WorkDataManager. It
 * adds one mission-detail row for each run of entries that share a mission id and type, places the
 * reward header under the last row, adds one MissionRewardPlate per entry, picks the category
 * labels and the button handler from flags collected in the first pass, and finally empties the
 * reward list. Init must run before SetRewardData, because CheckMedleyMission overwrites the
 * button text and sprites that Init sets. Each button handler is guarded by _isPushed, clears
 * MissionReward.isActive and closes the dialog.
 */
using UnityEngine;

namespace Stage
{
    /// <summary>
    /// The dialog-closing behaviour comes from PopupDialog through CloseDialog.
    /// </summary>
    public class MissionRewardPopup : PopupDialog
    {
        // ポップアップ縦幅分のサイズ
        private const float REWARD_HEADER_SPACE = 200.0f;

        // オブジェクトのX軸の位置指定
        private const float MISSION_POS_X = 220.0f;
        /// <summary>
        /// Mission rows step down by 70 units each plus 8 units of extra gap per row after the
        /// first; see AddMissionDetail for the worked positions.
        /// </summary>
        private const float MISSION_Y_SPACE = -70.0f;
        private const float MISSION_Y_DIFF = -8.0f;

        // オブジェクトのX軸の位置指定
        private const float REWARD_POS_X = -164.0f;
        /// <summary>
        /// Reward plates start at -95 and step down by 113 units per entry.
        /// </summary>
        private const float REWARD_Y_SPACE = -113.0f;
        private const float REWARD_BASE_Y = -95.0f;

        // ゲージ上限と数字表示の文字
        private const float GAUGE_MAX = 1;
        /// <summary>
        /// Sprite names for the mission button: Init applies the red pair, and CheckMedleyMission
        /// swaps in the white pair when the current view is Medley_Encore.
        /// </summary>
        private const string RED_STAR_3 = "button_red_star_03";
        private const string RED_STAR_3_BK = "button_red_star_03_black";
		private const string WHITE_5 = "button_white_05";
        private const string WHITE_5_BK = "button_white_05_black";

        // クリアしたミッションのアイコンの位置
        private const float ICON_CLEAR_CAUTION_X = -162.6f;
        private const float ICON_CLEAR_CAUTION_Y = 2.0f;

        // ライブ報酬の種類
        private const int REWARD_LIVE_TYPE_1 = 8;
        private const int REWARD_LIVE_TYPE_2 = 10;
        // キャンペーン報酬の種類
        private const int REWARD_ID_CAMPAIGN = 5001;

        // 複製元オブジェクト、クリアしたミッション詳細用
        [SerializeField]
        private GameObject _clearMissionDetailPrefab;

        // 複製元オブジェクト、ミッション報酬用
        [SerializeField]
        private GameObject _missionRewardPrefab;

        // ミッション詳細の親オブジェクト
        [SerializeField]
        private GameObject _clearMissionHeader;

        // ミッション報酬の親オブジェクト
        [SerializeField]
        private GameObject _RewardItemHeader;

        /// <summary>
        /// スクロールビューオブジェクト.
        /// </summary>
        [SerializeField]
        private UIScrollView _scrollView;

        /// <summary>
        /// ドラッグスクロールビューオブジェクト.
        /// </summary>
        [SerializeField]
        private UIDragScrollView _dragScrollView;

        /// <summary>
        /// ミッションタイトル用のラベル.
        /// </summary>
        [SerializeField]
        private UILabel _labelTitle;

        /// <summary>
        /// ミッション確認ボタン用のラベル.
        /// </summary>
        [SerializeField]
        private UILabel _labelMissionButton;

        /// <summary>
        /// クリア条件・報酬の説明文.
        /// </summary>
        [SerializeField]
        private UILabel _labelDetail;

        /// <summary>
        /// クリアした報酬ラベル.
        /// </summary>
        [SerializeField]
        private UILabel _labelReward;

        /// <summary>
        /// 通常のクリアしたミッションラベル.
        /// </summary>
        [SerializeField]
        private UILabel _labelMissionClear;

        /// <summary>
        /// 特別クリアしたミッションラベル.
        /// </summary>
        [SerializeField]
        private UILabel _labelSpecialClear;
        /// <summary>
        /// Third category label; it gets text only when mission, live and campaign rewards are all
        /// present, and it is hidden in every other branch that sets a handler.
        /// </summary>
        [SerializeField]
        private UILabel _labelSpecial2Clear;

        /// <summary>
        /// クリア報酬の注釈とミッションを見るボタンの説明ラベル.
        /// </summary>
        [SerializeField]
        private UILabel _labelMissionClearCaution;

        /// <summary>
        /// ミッションを見るボタンのオブジェクト.
        /// </summary>
        [SerializeField]
        private StageButton2D _missionButton;

		/// <summary>
		/// ミッションを見るボタンのラベルのオブジェクト.
		/// </summary>
		[SerializeField]
		private UILabel _missionButtonLabel;

        // 多重に閉じるボタンを押さないように
        private bool _isPushed = false;

		/// <summary>
		/// 閉じるボタン押下時のコールバック
		/// </summary>
		public System.Action _onPushCloseButtonCallback = null;

		/// <summary>
		/// Sets every static caption and the default pink button style, and hides the caution
		/// label; SetRewardData later overwrites some of these depending on the rewards.
		/// </summary>
		public void Init()
        {
            MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
            this._labelTitle.text = masterDataManager.GetStaticText(StaticText.TextId.Mission0015);

            NGUISurpport.SetTextFormat(this._labelMissionButton, TextDefine.eFontSize.Size_28,
                    TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Button);
            this._labelDetail.text = masterDataManager.GetStaticText(StaticText.TextId.Mission0027);
            this._labelReward.text = masterDataManager.GetStaticText(StaticText.TextId.Mission0012);
            this._labelMissionClear.text = masterDataManager.GetStaticText(StaticText.TextId.Mission0016);
            this._labelMissionButton.text = masterDataManager.GetStaticText(StaticText.TextId.Mission0042);
            this._labelMissionClearCaution.gameObject.SetActive(false);
            // Default sprites; CheckMedleyMission may replace them with the white pair.
            this._missionButton.normalSprite = RED_STAR_3;
            this._missionButton.pressedSprite = RED_STAR_3_BK;
        }

        /// <summary>
        /// 報酬データをセットする.
        /// マスターデータから文字列取得して登録
        /// </summary>
        public void SetRewardData()
        {
            // 終わった直後なら、ボタンの表示を切り替え
            CheckMedleyMission();

            // Id and type of the previous entry; both start at 0, so a first entry whose id and
            // type are both 0 adds no detail row.
            int checkId = 0;
            int checkType = 0;
            int missionCount = 0;

            // 押してないフラグ.
            this._isPushed = false;

            MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
            WorkMissionData missionData = SingletonMonoBehaviour<WorkDataManager>.instance.missionData;

            bool isTypeFlag_1 = false;
            bool isTypeFlag_2 = false;
            bool isTypeFlag_3 = false;

            // クリアしたミッションから報酬まで分配する.
            float diffPos = 0.0f;
            // First pass over rewardList: builds the mission-detail rows and sets the category
            // flags; only consecutive entries with the same id and type share a row, so the
            // sequence A, B, A produces three rows.
            for (int index = 0; index < missionData.rewardList.Count; index++)
            {
                // ミッション報酬データを取る.
                WorkMissionReward missionReward = missionData.rewardList[index];
                int missionId = (int)missionReward.missionId;
                int missionType = (int)missionReward.missionType;

                // count is the row index for a new detail row: 0 for the first entry, and
                // missionCount + 1 afterwards. For entries A, A, B, the first A gets row 0, the
                // second A adds nothing, and B gets count 1 because missionCount is still 0.
                int count = index;
                if (count != missionCount)
                {
                    count = missionCount + 1;
                }

                // 同じIDか.
                if (missionId != checkId)
                {
                    // diffPos keeps the y position of the newest detail row, which places the
                    // reward header after the loop.
                    diffPos = AddMissionDetail(masterDataManager, ref missionReward, count);
                    // カウントを増やす.
                    missionCount = count;
                }
                else
                {
                    // タイプが異なれば.
                    if (missionType != checkType)
                    {
                        // Same id but a different mission type still gets its own row.
                        diffPos = AddMissionDetail(masterDataManager, ref missionReward, count);
                        missionCount = count;
                    }
                }

                // カウント前のIDとタイプをストック.
                checkId = missionId;
                checkType = missionType;

                // 種類によって、タイプフラグを立てる.
                if ((int)missionReward.rewardType == REWARD_LIVE_TYPE_1 || 
                    (int)missionReward.rewardType == REWARD_LIVE_TYPE_2)
                {
                    // Live reward types are tested first, so a live reward whose id is 5001 counts
                    // as live, not campaign; all other rewards fall through to the campaign id
                    // test and then to the ordinary mission flag.
                    isTypeFlag_2 = true;
                }
                else if ((int)missionReward.rewardId == REWARD_ID_CAMPAIGN)
                {
                    isTypeFlag_3 = true;
                }
                else
                {
                    isTypeFlag_1 = true;
                }
            }

            // クリアしたミッション見出しの位置.
            Vector3 pos = this._clearMissionHeader.transform.position;
            // Only x and y are replaced; z is kept from the world position of the mission header.
            pos.x = 0;
            // The reward header sits 200 units above the last detail row's y. For two rows,
            // diffPos is -148, so y is 52; with an empty list, diffPos stays 0 and y is 200.
            pos.y = diffPos + REWARD_HEADER_SPACE;
            // The values are applied as a local position, so they are measured in the reward
            // header's parent space.
            _RewardItemHeader.transform.localPosition = pos;

            // ミッション報酬の分配.
            for (int index = 0; index < missionData.rewardList.Count; index++)
            {
                // ミッション報酬データを取る.
                WorkMissionReward missionReward = missionData.rewardList[index];

                // Second pass: one reward plate per entry, indexed by list position rather than by
                // mission row, so every entry gets a plate even when entries share a detail row.
                AddRewardDetail(ref missionReward, index);
            }

            // タイプによって、表示を切り替える.
            if (isTypeFlag_1 == true && isTypeFlag_2 == true && isTypeFlag_3 == true)
            {
                // ミッション.
                this._labelMissionClear.text = masterDataManager.GetStaticText(StaticText.TextId.Mission0045);
                // ライブ.
                this._labelSpecialClear.text = masterDataManager.GetStaticText(StaticText.TextId.Mission0046);
                // キャンペーン.
                this._labelSpecial2Clear.text = masterDataManager.GetStaticText(StaticText.TextId.Mission0047);
                // NGUI resolves "OnMissionButton" by method name on this component, so renaming
                // that method breaks the button.
                EventDelegate onClick = new EventDelegate(this, "OnMissionButton");
                this._missionButton.onClick.Add(onClick);
            }
            else if (isTypeFlag_1 == true && isTypeFlag_2 == true)
            {
                // ミッション.
                this._labelMissionClear.text = masterDataManager.GetStaticText(StaticText.TextId.Mission0045);
                // ライブ.
                this._labelSpecialClear.text = masterDataManager.GetStaticText(StaticText.TextId.Mission0046);
                // With two categories, the special label carries the live text and the second
                // special label is hidden.
                this._labelSpecial2Clear.gameObject.SetActive(false);
                EventDelegate onClick = new EventDelegate(this, "OnMissionButton");
                this._missionButton.onClick.Add(onClick);
            }
            else if (isTypeFlag_1 == true && isTypeFlag_3 == true)
            {
                // ミッション.
                this._labelMissionClear.text = masterDataManager.GetStaticText(StaticText.TextId.Mission0045);
                // キャンペーン.
                this._labelSpecialClear.text = masterDataManager.GetStaticText(StaticText.TextId.Mission0047);
                this._labelSpecial2Clear.gameObject.SetActive(false);
                EventDelegate onClick = new EventDelegate(this, "OnMissionButton");
                this._missionButton.onClick.Add(onClick);
            }
            else if (isTypeFlag_1 == true)
            {
                // ミッション.
                this._labelMissionClear.text = masterDataManager.GetStaticText(StaticText.TextId.Mission0045);
                this._labelSpecialClear.gameObject.SetActive(false);
                this._labelSpecial2Clear.gameObject.SetActive(false);
                EventDelegate onClick = new EventDelegate(this, "OnMissionButton");
                this._missionButton.onClick.Add(onClick);
            }
            else if (isTypeFlag_2 == true)
            {
                // ライブ.
                this._labelMissionClear.text = masterDataManager.GetStaticText(StaticText.TextId.Mission0046);
                // Also reached when live and campaign rewards occur without ordinary mission
                // rewards, because the live flag is tested before the campaign flag; that case
                // shows only the live text.
                this._labelSpecialClear.gameObject.SetActive(false);
                this._labelSpecial2Clear.gameObject.SetActive(false);
                EventDelegate onClick = new EventDelegate(this, "OnMissionButton");
                this._missionButton.onClick.Add(onClick);
            }
            else if (isTypeFlag_3 == true)
            {
                // ミッション.
                this._labelMissionClear.text = masterDataManager.GetStaticText(StaticText.TextId.Mission0045);
                this._labelSpecialClear.gameObject.SetActive(false);
                this._labelSpecial2Clear.gameObject.SetActive(false);
				// Only campaign rewards change the button caption.
				this._missionButtonLabel.text = masterDataManager.GetStaticText( StaticText.TextId.Mission0048 );
                // Campaign-only results route the button to the lottery view through
                // OnCampaignPageButton instead of the present view.
                EventDelegate onClick = new EventDelegate(this, "OnCampaignPageButton");
                this._missionButton.onClick.Add(onClick);
            }


            // 完了した後に、ミッション報酬の消去を行わないとエラーになるので削除処理を行う.
            missionData.ClearRewardList();

            // ドラッグスクロールビュー有効にする.
            this._scrollView.enabled = true;
            // Scrolling is enabled only once all rows and plates exist.
            this._dragScrollView.enabled = true;
            this._dragScrollView.scrollView = this._scrollView;

            SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Live_Result_Lvup, false);
        }

        /// <summary>
        /// Close handler: marks mission rewards inactive, plays the cancel sound and passes
        /// _onPushCloseButtonCallback to CloseDialog.
        /// </summary>
        public void OnCloseButton()
        {
            // 既に押されたフラグがあるか.
            if (this._isPushed == true)
            {
                return;
            }
            // Cleared before the dialog closes, as in the other two handlers.
            SingletonMonoBehaviour<MissionReward>.instance.isActive = false;
            SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1, false);

            // Set before CloseDialog so repeated presses during the close are ignored;
            // SetRewardData resets it to false.
            this._isPushed = true;
			CloseDialog( _onPushCloseButtonCallback );
        }

        /// <summary>
        /// Opens the present view unless the current view is Medley_Encore; in that case
        /// CheckMedleyMission has relabelled the button and it only closes the popup.
        /// </summary>
        public void OnMissionButton()
        {
            // 既に押されたフラグがあるか.
            if (this._isPushed == true)
            {
                return;
            }
            StageSceneDefine.eViewId viewId = SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId();
            if (viewId != StageSceneDefine.eViewId.Medley_Encore)
            {
                SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Present_Get, false);
            }
            SingletonMonoBehaviour<MissionReward>.instance.isActive = false;

            this._isPushed = true;
            // Unlike OnCloseButton, no sound is played and no callback is passed.
            CloseDialog(false);
        }

        /// <summary>
        /// Campaign counterpart of OnMissionButton, wired only when every reward is a campaign
        /// reward.
        /// </summary>
        public void OnCampaignPageButton()
        {
            if (this._isPushed == true)
            {
                return;
            }
            StageSceneDefine.eViewId viewId = SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId();
            if (viewId != StageSceneDefine.eViewId.Medley_Encore)
            {
                // Switches to the lottery top view, with the same Medley_Encore exception as
                // OnMissionButton.
                SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Lottery_Top, false);
            }
            SingletonMonoBehaviour<MissionReward>.instance.isActive = false;
            this._isPushed = true;
            CloseDialog(false);
        }

        /// <summary>
        /// クリアしたミッション詳細の設定を行う.
        /// </summary>
        /// <param name="masterDataManager"></param>
        /// <param name="missionReward"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private float AddMissionDetail(MasterDataManager masterDataManager, ref WorkMissionReward missionReward, int index)
        {
            // Creates one detail row under _clearMissionHeader at row index index, fills it from
            // the master table for the mission type, and returns the row's local y position.
            int missionType = (int)missionReward.missionType;
            // 複製元を参照して報酬データ用のゲームオブジェクトを複製する
            GameObject navObj = NGUITools.AddChild(this._clearMissionHeader, this._clearMissionDetailPrefab);
            // Despite its name, this vector is the row's local position.
            Vector3 scale = Vector3.zero;
            scale.x = MISSION_POS_X;
            scale.y = MISSION_Y_SPACE * (index + 1);
            // Rows after the first add 8 units of gap per index: index 0 gives -70, index 1 gives
            // -148, and index 2 gives -226.
            if (index >= 1)
            {
                scale.y = MISSION_Y_SPACE * (index + 1) + MISSION_Y_DIFF * (index);
            }
            navObj.transform.localPosition = scale;

            // グルーピングしているオブジェクトからコンポーネントを取る.
            var detailPlate = navObj.GetComponent<MissionDetailPlate>();

            // Each mission type reads the description and target value from its own master table
            // by missionId.
            switch ((MissionDefine.eMissionType)missionType)
            {
                case MissionDefine.eMissionType.DAILY:
                    MasterDailyMission.DailyMission dailyData = 
                        masterDataManager.masterDailyMission.GetWithDailyMissionId((int)missionReward.missionId);
                    detailPlate.SetDetailText(dailyData.discription);
                    // The target value is passed as both current and maximum, and GAUGE_MAX sets
                    // the rate to 1, so every cleared mission shows a full gauge.
                    detailPlate.SetGaugeNum((int)dailyData.conditionValue, (int)dailyData.conditionValue, true);
                    detailPlate.SetGaugeRate(GAUGE_MAX);
                    break;
                case MissionDefine.eMissionType.WEEKLY:
                    MasterWeeklyMission.WeeklyMission weeklyData = 
                        masterDataManager.masterWeeklyMission.GetWithWeeklyMissionId((int)missionReward.missionId);
                    detailPlate.SetDetailText(weeklyData.discription);
                    detailPlate.SetGaugeNum((int)weeklyData.conditionTotalValueWeek, (int)weeklyData.conditionTotalValueWeek, true);
                    detailPlate.SetGaugeRate(GAUGE_MAX);
                    break;
                case MissionDefine.eMissionType.NORMAL:
                    MasterNormalMission.NormalMission normalData =
                        masterDataManager.masterNormalMission.GetWithNormalMissionId((int)missionReward.missionId);
                    detailPlate.SetDetailText(normalData.discriptionDetail);
                    detailPlate.SetGaugeNum((int)normalData.conditionValue1, (int)normalData.conditionValue1, true);
                    detailPlate.SetGaugeRate(GAUGE_MAX);
                    break;
                case MissionDefine.eMissionType.LIMITED:
                    MasterLimitedMission.LimitedMission limitedData = 
                        masterDataManager.masterLimitedMission.GetWithLimitedMissionId((int)missionReward.missionId);
                    detailPlate.SetDetailText(limitedData.discriptionDetail);
                    detailPlate.SetGaugeNum((int)limitedData.conditionValue1, (int)limitedData.conditionValue1, true);
                    detailPlate.SetGaugeRate(GAUGE_MAX);
                    break;
                // Unknown mission types still get a positioned row, but its text and gauge are not
                // set.
                default:
                    break;
            }
            
            // The row's own local y, read back from the component on the same object, so it
            // matches the position set above.
            return detailPlate.transform.localPosition.y;
        }

        /// <summary>
        /// ミッション報酬の設定を行う.
        /// </summary>
        /// <param name="missionReward"></param>
        /// <param name="index"></param>
        private void AddRewardDetail(ref WorkMissionReward missionReward, int index)
        {
            // 複製元を参照して報酬データ用のゲームオブジェクトを複製する
            GameObject navObj = NGUITools.AddChild(this._RewardItemHeader, this._missionRewardPrefab);
            Vector3 scale = Vector3.zero;
            scale.x = REWARD_POS_X;
            // Index 0 gives y -95, index 1 gives -208, and index 2 gives -321, all at x -164.
            scale.y = REWARD_Y_SPACE * (index) + REWARD_BASE_Y;

            navObj.transform.localPosition = scale;

            // グルーピングしているオブジェクトからコンポーネントを取る.
            var rewardPlate = navObj.GetComponent<MissionRewardPlate>();
            // The prefab must carry a MissionRewardPlate component; the plate's Awake has already
            // run when AddChild instantiated it.
            rewardPlate.SetRewardData(ref missionReward);
        }

        /// <summary>
        /// メドレー終了直後であれば、ボタンの色を変える
        /// </summary>
        private void CheckMedleyMission()
        {
            // Called at the start of SetRewardData, so it runs after Init and its white styling
            // wins over Init's pink defaults.
            StageSceneDefine.eViewId viewId = SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId();
            if (viewId == StageSceneDefine.eViewId.Medley_Encore)
            {
                // The caption becomes Common0006 in black on the white button style.
                this._labelMissionButton.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0006);

                NGUISurpport.SetTextFormat(this._labelMissionButton, TextDefine.eFontSize.Size_28,
                    TextDefine.eFontColor.Black, TextDefine.eTextType.White_button);
                this._missionButton.normalSprite = WHITE_5;
                this._missionButton.pressedSprite = WHITE_5_BK;
            }
        }
    }

}
