/*
 * Displays one row of the live ranking list, or an explanation panel in its place. Awake creates
 * the emblem child once, and Init loads the two static texts and resets index and scale. After
 * that, SetData fills the row from a RankingInfo, or SetExplain swaps to the explanation panel.
 * The owning list sets index so that a tap on the plate can be traced back to the data entry it
 * currently shows.
 */
using UnityEngine;

namespace Stage
{
    //ランキング中身
    public class LiveSelectRankingPlate : MonoBehaviour
    {
        /// <summary>
        /// Rankings at or below this value get a sprite icon, and higher ones show the number as
        /// text next to the static suffix label. For example, ranking 3 uses sprite "icon_rank_03",
        /// while ranking 11 hides the icon and prints "11".
        /// </summary>
        private const int RANK_IMAGE_NUM = 10;
        private const string RANK_ICON_NAME = "icon_rank_{0:00}";
        private const string USER_ICON_NAME = "icon_user_rank_{0:00}_02";
        private const string CARD_NAME = "Card/{0}/card/card_{0}_s";
        private const StaticText.TextId STATIC_TEXT_RANK_ADD = StaticText.TextId.LiveSelect0016;
        private const StaticText.TextId STATIC_TEXT_RANK_EXPLAIN = StaticText.TextId.LiveSelect0075;

        /// <summary>
        /// Position in the owner's data list of the row this plate shows; this class only stores
        /// it, and Init resets it to 0.
        /// </summary>
        int _index;

        [SerializeField]
        private StageButton2D _mainPlate;
        [SerializeField]
        private UITexture _cardIcon;
        [SerializeField]
        private UISprite _rankingIcon;
        [SerializeField]
        private UILabel _rankingText;
        [SerializeField]
        private UILabel _rankingAddText;

        [SerializeField]
        private UISprite _userRankIcon;
        [SerializeField]
        private UILabel _userName;
        [SerializeField]
        private UILabel _scoreText;
        [SerializeField]
        private UILabel _explainText;

        [SerializeField]
        private GameObject _mainObject;
        [SerializeField]
        private GameObject _explainObject;

        [SerializeField]
        private GameObject _parentEmblemIcon;
        [SerializeField]
        private GameObject _prefabEmblemIcon;
        /// <summary>
        /// Stays null until Awake runs CreateEmblem, and ChangeEmblem does nothing while it is
        /// null.
        /// </summary>
        private EmblemIcon _emblemIcon;
        
        public int index
        {
            get{ return _index; }
            set{ _index = value; }
        }

        void Awake()
        {
            CreateEmblem();
        }

        public void Init()
        {
            _index = 0;
            _rankingAddText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_RANK_ADD);
            _explainText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_RANK_EXPLAIN);
            gameObject.transform.localScale = Vector3.one;
        }

        public void SetCallBackFunc(EventDelegate callBackDelegate)
        {
            _mainPlate.onClick.Add(callBackDelegate);
        }

        public void SetCardData(Texture2D texture)
        {
            _cardIcon.mainTexture = texture;
        }

        public void SetData(TempData.LiveTempData.RankingInfo rankingData)
        {
            _explainObject.SetActive(false);
            _mainObject.SetActive(true);

            if (rankingData.ranking <= RANK_IMAGE_NUM)
            {
                _rankingText.gameObject.SetActive(false);
                _rankingAddText.gameObject.SetActive(false);
                _rankingIcon.gameObject.SetActive(true);
                NGUISurpport.ChangeSprite(_rankingIcon, string.Format(RANK_ICON_NAME, rankingData.ranking), true);
            }
            else
            {
                _rankingText.gameObject.SetActive(true);
                _rankingAddText.gameObject.SetActive(true);
                _rankingIcon.gameObject.SetActive(false);
                _rankingText.text = rankingData.ranking.ToString();
            }
            // The user rank sprite is set for every data row, in both rank branches.
            NGUISurpport.ChangeSprite(_userRankIcon, string.Format(USER_ICON_NAME, rankingData.userRank), true);
            _userName.text = rankingData.userName;
            _scoreText.text = rankingData.score.ToString();

            ChangeEmblem((int)rankingData.emblemId, (int)rankingData.emblemRank);

            // Deactivating and then reactivating runs OnDisable and then OnEnable on this plate's
            // components, so anything that refreshes itself on enable sees the new values.
            this.gameObject.SetActive(false);
            this.gameObject.SetActive(true);
        }
        public void SetExplain()
        {
            // Only toggles the two panels: the data labels keep whatever the last SetData wrote,
            // and SetData switches back.
            _explainObject.SetActive(true);
            _mainObject.SetActive(false);
        }

        /** エンブレムの設定 */
        public void ChangeEmblem(int emblemId, int emblemRank)
        {
            if (_emblemIcon == null)
            {
                return;
            }
            _emblemIcon.ChangeEmblem(emblemId, true, true, emblemRank);
        }

        /** エンブレムの作成 */
        private void CreateEmblem()
        {
            // The guard keeps repeated calls from adding a second emblem instance under
            // _parentEmblemIcon.
            if (_emblemIcon != null)
            {
                return;
            }
            _emblemIcon = EmblemIcon.AddChild(_parentEmblemIcon, _prefabEmblemIcon);
        }
    }
}
