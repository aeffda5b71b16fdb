/*
 * Shows the result after a storehouse expansion, choosing between a result line and a capacity
 * warning and moving the layout to match. Init must run before SetData, because SetData reads text
 * through the master data manager that Init stores. SetData picks a type and uses it to index
 * three parallel layout arrays; callers read popupHeight and type afterwards.
 */
namespace Stage {
    using UnityEngine;

    public class RoomPopupExpandStoreHouseConclude : MonoBehaviour {

        private MasterDataManager _masterDataManager;
        private float _popupHeight;
        private eType _type;

        [SerializeField]
        private GameObject _top;
        [SerializeField]
        private GameObject _center;
        [SerializeField]
        private GameObject _labelResultObj;
        [SerializeField]
        private UILabel _labelTitle;
        [SerializeField]
        private UILabel _labelJewel;
        [SerializeField]
        private UILabel _labelStoreHouse;
        [SerializeField]
        private UILabel _labelWarning;

        /// <summary>
        /// Indexed by (int)eType, so each array holds one value for RESULT and one for STORE_MAX;
        /// MAX has no entry.
        /// </summary>
        private float[] POPUP_HEIGHT = { 322f, 330f };
        private float[] TOP_POSITION = { -27f, -23f };
        private float[] CENTER_POSITION = { -29f, 8f };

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

        public enum eType
        {
            RESULT  = 0,
            STORE_MAX,
            MAX,
        }

        /// <summary>
        /// The values double as text ids: SetData formats them as "Shop" plus four digits, so
        /// ROOM_CONCLUDE gives Shop0071.
        /// </summary>
        public enum eScene {
            SHOP_CONFIRM = 68,
            SHOP_CONCLUDE = 69,
            ROOM_CONFIRM = 70,
            ROOM_CONCLUDE = 71,
            MAX = 72
        };


        public void Init() {
            _masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;

            _labelWarning.text = _masterDataManager.GetStaticText(StaticText.TextId.Shop0073);
            _labelResultObj.GetComponent<UILabel>().text = _masterDataManager.GetStaticText(StaticText.TextId.Shop0074);
            _labelTitle.color = Color.white;
        }


        public void SetData(int userJewel, int userStoreHouseNum, eScene scene) {

            // The warning appears only when the count has reached the limit and the scene is a
            // confirm scene; conclude scenes at the limit, and any count below it, show the result
            // instead.
            if ( userStoreHouseNum >= GameDefine.ROOM_STOREHOUSE_MAX) {
                if (scene == eScene.ROOM_CONFIRM || scene == eScene.SHOP_CONFIRM) {
                    _labelTitle.text = _masterDataManager.GetStaticTextUnsafeFromString(string.Format("Shop{0:D4}", (int)scene));
                    _labelResultObj.SetActive(false);
                    _labelWarning.gameObject.SetActive(true);

                    _type = eType.STORE_MAX;
                }
                else {
                    _labelTitle.text = _masterDataManager.GetStaticTextUnsafeFromString(string.Format("Shop{0:D4}", (int)scene));
                    _labelResultObj.SetActive(true);
                    _labelWarning.gameObject.SetActive(false);

                    _type = eType.RESULT;
                }
            }
            else {
                _labelTitle.text = _masterDataManager.GetStaticTextUnsafeFromString(string.Format("Shop{0:D4}", (int)scene));
                _labelResultObj.SetActive(true);
                _labelWarning.gameObject.SetActive(false);

                _type = eType.RESULT;
            }

            _labelJewel.text = string.Format("{0}個", userJewel);
            _labelStoreHouse.text = string.Format("{0}", userStoreHouseNum);


            // Assigning a Vector2 back to localPosition keeps x and y and sets z to 0.
            Vector2 topPos = _top.transform.localPosition;
            topPos.y = TOP_POSITION[(int)_type];
            _top.transform.localPosition = topPos;

            Vector2 centerPos = _center.transform.localPosition;
            centerPos.y = CENTER_POSITION[(int)_type];
            _center.transform.localPosition = centerPos;

            _popupHeight = POPUP_HEIGHT[(int)_type];
        }
    }
}
