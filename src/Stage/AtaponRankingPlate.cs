/*
 * Shows one row of an event ranking list and opens that user's profile when tapped. Awake builds a
 * blank card icon from the prefab when none is assigned, and makes sure an emblem icon exists.
 * Init then links the row to the list's scroll view and to the owning AtaponRanking, which both
 * the icon press and the tap handler use. SetData can be called again to refill the same row with
 * another entry, and it stores the user id that OnTapPlate later hands to the profile view.
 */
using UnityEngine;

namespace Stage
{
    public class AtaponRankingPlate : MonoBehaviour
    {
        [SerializeField]
        private GameObject _parentCardIcon;

        [SerializeField]
        protected CardIcon _cardIcon;

        [SerializeField]
        private GameObject _prefabCardIcon;

        [SerializeField]
        protected GameObject _eventPointLabelObject;

        [SerializeField]
        protected GameObject _highScoreLabelObject;

        [SerializeField]
        protected UISprite _spriteProducerRank;

        [SerializeField]
        protected UILabel _labelName;

        [SerializeField]
        protected UILabel _labelProducerLv;

        [SerializeField]
        protected UILabel _labelEventPoint;

        [SerializeField]
        protected UISprite _spriteHighRank;

        [SerializeField]
        protected UILabel _labelLowRank;

        [SerializeField]
        protected GameObject _LabelIObject;

        [SerializeField]
        protected GameObject _spriteMineFrame;

        [SerializeField]
        private UIDragScrollView _dragScrollView;

        [SerializeField]
        private GameObject _parentEmblemIcon;

        [SerializeField]
        private GameObject _prefabEmblemIcon;

        private EmblemIcon _emblemIcon;

        /// <summary>
        /// SetData builds the same sprite name from a literal string, so the two must change
        /// together.
        /// </summary>
        protected const string USER_ICON_NAME = "icon_user_rank_{0:00}_02";

        private const int RANK_IMAGE_NUM = 10;

        protected const string RANK_ICON_NAME = "icon_rank_{0:00}";

        /// <summary>
        /// Set by Init and null until then, so icon presses and taps need Init first.
        /// </summary>
        protected AtaponRanking _ataponRanking;

        protected int _userId;

        private void Awake()
        {
            // Only builds a card icon when none was assigned in the inspector. The new icon is
            // reset to a plain frame with no texture until SetData gives it card data.
            if (_cardIcon == null)
            {
                GameObject gameObject = NGUITools.AddChild(_parentCardIcon, _prefabCardIcon);
                _cardIcon = gameObject.GetComponent<CardIcon>();
                _cardIcon.SetProtectFlag(false);
                _cardIcon.SetRibbonType(0);
                _cardIcon.SetCardFrame(1);
                _cardIcon.SetCardStatus(0);
                _cardIcon.HideStarRankIcon();
                _cardIcon.SetCircleClear();
                _cardIcon.SetSoloIcon(0);
                _cardIcon.SetTexture(null);
            }
            // CreateEmblem does nothing when an emblem already exists, so a later ChangeEmblem
            // cannot make a second one.
            CreateEmblem();
        }

        public void Init(UIScrollView scrollView, AtaponRanking ataponRanking)
        {
            // Giving the list's scroll view to the drag component lets drags that start on this
            // row scroll the list.
            _dragScrollView.scrollView = scrollView;
            _ataponRanking = ataponRanking;
        }

        /// <summary>
        /// Which header object shows depends on the ranking type. The own-row frame is shown when
        /// the entry's ranking equals the current user's rank for that type: pointRank for event
        /// points, scoreRank for any other type. It compares positions, not user ids.
        /// </summary>
        public virtual void SetData(int indexKey, AtaponRanking.eAtaponRankingType rankingType, TempData.AtaponRankingTempData.RankingInfo rankingInfo)
        {
            _userId = (int)rankingInfo.userId;
            if (rankingType == AtaponRanking.eAtaponRankingType.EventPointRanking)
            {
                _eventPointLabelObject.SetActive(true);
                _highScoreLabelObject.SetActive(false);
                if (rankingInfo.ranking == SingletonMonoBehaviour<WorkDataManager>.instance.ataponUserData.ataponUserData.pointRank)
                {
                    _spriteMineFrame.SetActive(true);
                }
                else
                {
                    _spriteMineFrame.SetActive(false);
                }
            }
            else
            {
                _eventPointLabelObject.SetActive(false);
                _highScoreLabelObject.SetActive(true);
                if (rankingInfo.ranking == SingletonMonoBehaviour<WorkDataManager>.instance.ataponUserData.ataponUserData.scoreRank)
                {
                    _spriteMineFrame.SetActive(true);
                }
                else
                {
                    _spriteMineFrame.SetActive(false);
                }
            }
            _cardIcon.SetCardData(rankingInfo.cardData, "Card/{0:000000}/card/card_{0:000000}_s");
            _cardIcon.CallbackOnPress = CallBackOnPressIcon;
            // serialId carries indexKey, so CallBackOnPressIcon can tell the list which row's icon
            // was pressed.
            _cardIcon.serialId = indexKey;
            // For example, userRank 5 gives the sprite name icon_user_rank_05_02.
            NGUISurpport.ChangeSprite(_spriteProducerRank, string.Format("icon_user_rank_{0:00}_02", rankingInfo.userRank));
            _labelName.text = (string)rankingInfo.userName;
            _labelProducerLv.text = rankingInfo.producerLv.ToString();
            _labelEventPoint.text = rankingInfo.score.ToString();
            // Ranks 1 to 10 use an image; for example, ranking 3 picks icon_rank_03. From 11 on,
            // the number goes into a text label, with _LabelIObject shown beside it.
            if (rankingInfo.ranking <= 10)
            {
                _spriteHighRank.gameObject.SetActive(true);
                _labelLowRank.gameObject.SetActive(false);
                _LabelIObject.SetActive(false);
                NGUISurpport.ChangeSprite(_spriteHighRank, string.Format("icon_rank_{0:00}", rankingInfo.ranking));
            }
            else
            {
                _spriteHighRank.gameObject.SetActive(false);
                _labelLowRank.gameObject.SetActive(true);
                _LabelIObject.SetActive(true);
                _labelLowRank.text = rankingInfo.ranking.ToString();
            }
            ChangeEmblem((int)rankingInfo.emblemId, (int)rankingInfo.emblemRank);
        }

        /// <summary>
        /// Saves the list's current ranking type in TempData and records the current view id with
        /// this row's user id for the profile. It then plays the header exit animation and switches
        /// to the profile view; the TempData writes come before ChangeView.
        /// </summary>
        public virtual void OnTapPlate()
        {
            SingletonMonoBehaviour<TempData>.instance.ataponRankingTemp.saveRankingType = _ataponRanking.ataponRankingType;
            SingletonMonoBehaviour<TempData>.instance.profileTemp.SetProfile(SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId(), _userId);
            SingletonMonoBehaviour<SceneManager>.instance.PlayHeaderTitleOutAnimation();
            SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Profile_Top);
        }

        public void ChangeEmblem(int emblemId, int emblemRank)
        {
            // Creates the emblem on demand in case this runs before Awake.
            if (_emblemIcon == null)
            {
                CreateEmblem();
            }
            _emblemIcon.ChangeEmblem(emblemId, true, true, emblemRank);
        }

        protected void CallBackOnPressIcon(int cardIndex, int serialId)
        {
            // cardIndex is ignored; only the row index set in SetData is forwarded.
            _ataponRanking.OnPressIdleIcon(serialId);
        }

        protected void CreateEmblem()
        {
            if (!(_emblemIcon != null))
            {
                _emblemIcon = EmblemIcon.AddChild(_parentEmblemIcon, _prefabEmblemIcon);
            }
        }
    }
}
