/*
 * Scrollable list of up to 32 card detail plates for a draw. Callers fill the 1-based recommend
 * slots with SetRecommendCardId. CreateObj then builds all 32 plates once, stacking them downward
 * and leaving room for longer skill texts. SetIdolData fills the slots with a positive id and
 * hides the rest. The before/after buttons only change the display mode and refill the same
 * plates.
 */
using UnityEngine;
using Stage;

namespace Stage
{
    public class GachaIdolList : MonoBehaviour
    {
        private const int PLATE_MAX_NUM = 32;
        
        //----------------------------------------------------------
        // SerializeField

        [SerializeField]
        private GameObject _prefabGachaIdolInfoPlate;

        [SerializeField]
        private UIScrollView _scrollView;

        //----------------------------------------------------------
        // private

        private GachaIdolInfoPlate[] _infoPlateList =
                new GachaIdolInfoPlate[PLATE_MAX_NUM];

        /// <summary>
        /// Card id per slot; zero or less marks an empty slot.
        /// </summary>
        private int[] _recommendCardIdList = new int[PLATE_MAX_NUM];

        private int _listCardNum;

        private GachaIdolInfoPlate.eDispType _currentType;
        //----------------------------------------------------------
        // private

        private bool _isInit;

        //----------------------------------------------------------
        // public

        public int listCardNum {get{return _listCardNum;}}

        /// <summary>
        /// Runs once per instance and returns at once on later calls, so the ids set before the
        /// first call decide the plate spacing.
        /// </summary>
        public void CreateObj(int gachaId)
        {
            if(_isInit)
                return;
            _isInit = true;
            int plateH = 0;
            MasterCardData cardData =
                    SingletonMonoBehaviour<MasterDataManager>.
                            instance.masterCardData;
            MasterSkillData skillData =
                    SingletonMonoBehaviour<MasterDataManager>.
                            instance.masterSkillData;
            for (int idx = 0; idx < PLATE_MAX_NUM; idx++)
            {
                GameObject prefab = Instantiate(_prefabGachaIdolInfoPlate);

                GachaIdolInfoPlate infoPlate =
                        prefab.GetComponent<GachaIdolInfoPlate>();
                infoPlate.transform.parent = _scrollView.gameObject.transform;
                infoPlate.transform.localScale = Vector3.one;
                infoPlate.transform.localPosition = Vector3.zero +
                        new Vector3(0.0f, plateH, 0.0f);

                int height = 0;
                int cardId = _recommendCardIdList[idx];
                MasterCardData.CardData card = cardData.Get(cardId);
                if(card != null)
                {
                    MasterSkillData.SkillData skill = skillData.Get((int)card.liveSkillId);
                    if(skill != null)
                    {
                        // Only the skill text is set here, so GetPlateHeight can measure the label
                        // before SetData runs.
                        infoPlate.SetSkillEffectLabel(cardId);
                        height = infoPlate.GetPlateHeight();
                    }
                }

                _infoPlateList[idx] = infoPlate;

                // Each plate sits 370 units below the previous one plus that plate's extra height.
                // For example, plate 0 is at 0; after a three-line plate the next is at -402;
                // after a plate with no extra the one after that is at -772.
                plateH -= 370 + height;
            }
        }

        public void SetGachaData(int gachaId)
        {
            SetIdolData();
        }

        public void SetRecommendCardId(int order, int cardId)
        {
            // Order is 1-based: order 1 fills slot 0, while 0, negatives and anything above 32 are
            // ignored.
            order -= 1;
            
            if(order < 0 || PLATE_MAX_NUM <= order)
                return;
            
            _recommendCardIdList[order] = cardId;
        }

        public void ResetRecommendCardId()
        {
            for (int index = 0; index < PLATE_MAX_NUM; index++) 
            {
                _recommendCardIdList[index] = 0;
            }
            _listCardNum = 0;
        }

        /// <summary>
        /// Counts positive ids across all 32 slots, not only a leading run, so empty slots between
        /// filled ones are allowed.
        /// </summary>
        public void updateCardListNum()
        {
            _listCardNum = 0;
            for (int index = 0; index < PLATE_MAX_NUM; index++) 
            {
                if ( _recommendCardIdList[index]>0 ) 
                {
                    _listCardNum++;
                }
            }
        }

        public void SetIdolData()
        {
            for (int idx = 0; idx < PLATE_MAX_NUM; idx++)
            {
                // The plates must already exist, so CreateObj has to have run before this.
                if (_recommendCardIdList[idx] > 0)
                {
                    _infoPlateList[idx].SetData(_currentType, _recommendCardIdList[idx]);
                    _infoPlateList[idx].gameObject.SetActive(true);
                }
                else
                {
                    _infoPlateList[idx].gameObject.SetActive(false);
                }
            }
        }

        public void OnClickBeforeButton()
        {
            _currentType = GachaIdolInfoPlate.eDispType.Before;

            SetIdolData();
        }

        public void OnClickAfterButton()
        {
            _currentType = GachaIdolInfoPlate.eDispType.After;

            SetIdolData();
        }
    }
}
