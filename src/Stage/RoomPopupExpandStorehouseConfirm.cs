/*
 * Shows the confirmation before spending jewels on a storehouse expansion, with before and after
 * values for jewels and storehouse capacity. SetData compares the user's jewels with the cost.
 * With enough jewels it shows the after-values and arrows; with too few it hides them and shows a
 * warning. The chosen type then selects positions and height from parallel arrays, which callers
 * read through popupHeight and type. Init must run first, because SetData uses the managers it
 * stores.
 */
namespace Stage { 
    using UnityEngine;

    public class RoomPopupExpandStorehouseConfirm : MonoBehaviour {

        private MasterDataManager _masterDataManager;
        private WorkDataManager _workDataManager;
        private float _popupHeight;
        private eType _type;

        [SerializeField]
        private GameObject _top;
        [SerializeField]
        private GameObject _center;
        [SerializeField]
        private UILabel _labelTitle;
        [SerializeField]
        private UILabel _labelDetail1;
        [SerializeField]
        private UILabel _labelDetail2;
        [SerializeField]
        private UILabel _labelJewelBefore;
        [SerializeField]
        private UILabel _labelJewelAfter;
        [SerializeField]
        private UILabel _labelStoreHouseBefore;
        [SerializeField]
        private UILabel _labelStoreHouseAfter;
        [SerializeField]
        private UILabel _labelWarning;

        [SerializeField]
        private GameObject _arrowIcon1;
        [SerializeField]
        private GameObject _arrowIcon2;

        /// <summary>
        /// Indexed by (int)eType: NORMAL first, WARNING second.
        /// </summary>
        private float[] POPUP_HEIGHT = { 360, 412 };
        private float[] TOP_POSITION = { 5f, 32f };
        private float[] CENTER_POSITION = { -19f, 8f };

        public float popupHeight {
            get {
                return _popupHeight;
            }
        }

        public eType type {
            get {
                return _type;
            }
        }

        public enum eType {
            NORMAL = 0,
            WARNING,
            MAX,
        }

        /// <summary>
        /// The values match title text ids; SetData builds "Shop" plus four digits, so ROOM gives
        /// Shop0070.
        /// </summary>
        public enum eScene {
            SHOP = 68,
            ROOM = 70,
            MAX = 71
        };

        public void Init() {
            _workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;
            _masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;

            _labelTitle.text = _masterDataManager.GetStaticText(StaticText.TextId.Shop0068);
            // Wrapped in NGUI colour markup so the warning renders in a fixed colour.
            _labelWarning.text = string.Format("[FF7A7A]{0}[-]", _masterDataManager.GetStaticText(StaticText.TextId.Common0010));

        }


        public void SetData(int userJewel, int useJewelNum, eScene scene) {

            _labelTitle.text = _masterDataManager.GetStaticTextUnsafeFromString(string.Format("Shop{0:D4}", (int)scene));
            _labelDetail1.text = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Shop0007), GameDefine.ROOM_EXPAND_JEWEL);
            _labelDetail2.text = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Shop0072), GameDefine.ROOM_EXPAND_COUNT);

            // Current capacity comes from the stored user data, not from a parameter, so the
            // before-value is the state at call time.
            int userStoreHouseNum = (int)_workDataManager.userData.userData.roomStrageMaxNum;

            _labelJewelBefore.text = string.Format("{0}", userJewel);
            _labelStoreHouseBefore.text = string.Format("{0}", userStoreHouseNum);

            // An exact match counts as enough. Example: 100 jewels and a cost of 100 show 0 after,
            // and capacity rises by ROOM_EXPAND_COUNT.
            if ( userJewel >= useJewelNum) {
                _labelJewelAfter.gameObject.SetActive(true);
                _labelStoreHouseAfter.gameObject.SetActive(true);
                _arrowIcon1.SetActive(true);
                _arrowIcon2.SetActive(true);
                _labelJewelAfter.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0143), (userJewel - useJewelNum));
                // The after-capacity adds ROOM_EXPAND_COUNT to the current value and is tinted
                // with NGUI colour markup.
                _labelStoreHouseAfter.text = string.Format("[3DA1FE]{0}[-]", (userStoreHouseNum + GameDefine.ROOM_EXPAND_COUNT));
                _labelWarning.gameObject.SetActive(false);

                _type = eType.NORMAL;
            }
            else {
                _labelJewelAfter.gameObject.SetActive(false);
                _labelStoreHouseAfter.gameObject.SetActive(false);
                _arrowIcon1.SetActive(false);
                _arrowIcon2.SetActive(false);
                _labelWarning.gameObject.SetActive(true);

                _type = eType.WARNING;
            }

            // Assigning a Vector2 back to localPosition keeps x and y and sets z to 0.
            Vector2 topPos = _top.transform.localPosition;
            topPos.y = TOP_POSITION[(int)_type];
            _top.transform.localPosition = topPos;

            Vector2 centerPos = _center.transform.localPosition;
            centerPos.y = CENTER_POSITION[(int)_type];
            _center.transform.localPosition = centerPos;

            // Callers read this height through popupHeight, so SetData must run before it is read.
            _popupHeight = POPUP_HEIGHT[(int)_type];

        }
    }
}
