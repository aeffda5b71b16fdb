/*
 * Shows the current lap of a panel-mission campaign as a banner with lap text and a done/total
 * count. On the first click it requests the campaign's reward from the server. SetBanner writes
 * the campaign into the shared panelMissionData selection and keeps its own copy.
 * reqPanelMissionGetReward restores that copy before building the task, and a successful request
 * moves to the PanelMission view.
 */
using Cute;

namespace Stage
{
    public class HomePanelMissionBanner : UnityEngine.MonoBehaviour
    {
        [UnityEngine.SerializeField]
        private UITexture _texBanner;
        [UnityEngine.SerializeField]
        private UILabel _lbRap;
        [UnityEngine.SerializeField]
        private UILabel _lbProgress;

        /// <summary>
        /// Cleared on the first click and never set back here, so later clicks send no further
        /// request.
        /// </summary>
        private bool _isActive = true;
        private int _campaignId;
        /// <summary>
        /// Indexed by lap minus one, so laps 1 to 3 pick these three banners in order.
        /// </summary>
        private string[] _bannerTexName = new string[]{  "Banner/Banner_000003/bnr_000003"
                                                         , "Banner/Banner_000004/bnr_000004"
                                                         , "Banner/Banner_000005/bnr_000005"};

        void Awake()
        {
        }

        void Start()
        {
        }

        void Update()
        {
        }

        public void SetBanner(int campaign_id)
        {
            var panelMissionData = SingletonMonoBehaviour<WorkDataManager>.instance.panelMissionData;
            // The selection is written on the shared data before GetCurrentRap is asked for the
            // lap.
            panelMissionData.selectedCampaign = campaign_id;
            _campaignId = campaign_id;
            var rap = panelMissionData.GetCurrentRap();

            //テクスチャ
            if(_texBanner != null)
            {
                _texBanner.mainTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<UnityEngine.Texture2D>(_bannerTexName[(int)rap.rap - 1]);
            }
            _texBanner.depth = 10;

            //ラップ
            if (_lbRap != null)
            {
                switch(rap.rap)
                {
                case 1:
                    _lbRap.text = string.Format("1stパネル");
                    break;
                case 2:
                    _lbRap.text = string.Format("2ndパネル");
                    break;
                case 3:
                    _lbRap.text = string.Format("3rdパネル");
                    break;
                default:
                    //ここにくることはない
                    break;
                }
            }

            //進行状況
            int cnt = 0;
            // Missions are read with 1-based indexes up to missionCount inclusive. For example, 5
            // missions with 2 DONE show 2/5.
            for (int i = 1; i <= rap.missionCount; ++i)
            {
                if (rap[i].state == WorkPanelMissionData.eState.DONE)
                {
                    ++cnt;
                }
            }
            if (_lbProgress != null)
            {
                _lbProgress.text = string.Format("{0:0}/{1:0}", cnt, rap.missionCount);
            }
        }

        //リワード受け取りの通信を行う
        private void CallbackSuccess(Cute.NetworkTask.ResultCode result)
        {
            //演出を表示するためにパネルミッションに遷移
            SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.PanelMission, false);
        }

        private void CallbackFail(Cute.NetworkTask.ResultCode error)
        {
            // 通信失敗
        }

        private void CallbackError(int errorCode)
        {
            // エラー表示
        }

        private void reqPanelMissionGetReward()
        {
            var panelMissionData = SingletonMonoBehaviour<WorkDataManager>.instance.panelMissionData;
            // Restores this banner's campaign, since SetBanner on any instance overwrites the
            // shared selection. A zero id keeps whatever is already selected.
            if (_campaignId > 0) panelMissionData.selectedCampaign = _campaignId;
            PanelMissionTask task = new PanelMissionTask(panelMissionData.selectedCampaign);

            // Connect runs as a coroutine on this component and reports to the three callbacks.
            // Only the success callback does anything, because the failure and error bodies are
            // empty.
            StartCoroutine(Cute.Toolbox.NetworkManager.Connect
                           (
                               task
                               , CallbackSuccess
                               , CallbackFail
                               , CallbackError
            ));
        }

        public void OnClick()
        {
            if(_isActive)
            {
                _isActive = false;
                //リワード受け取りの通信を行う
                reqPanelMissionGetReward();
            }
        }
    }
}
