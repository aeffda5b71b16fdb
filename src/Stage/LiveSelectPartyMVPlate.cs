/*
 * Builds and fills a music-video party plate for live select, showing five card icons, the unit
 * name and one costume button per member. Init creates the card icons, resolves the selected
 * live's data, raises the layout and wires each costume button to open the costume selector for
 * its slot. SetData then reads the unit at index and sets the icons and costume thumbnails.
 * ChangeCostumeIcon reads the texture list that SetCostumeSelectData fills, so Init must run
 * before SetData or any direct call. The costume button group appears only when all five slots
 * hold a card.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Stage{
    public class LiveSelectPartyMVPlate : Stage.LiveSelectPartyPlate{
        [SerializeField] GameObject _userInfoRoot = null;
        [SerializeField] GameObject _costumeSelectRoot = null;
        [SerializeField] StageButton2D[] _openCostumeSelectButtons = null;
        /// <summary>
        /// Holds the UITexture of each non-null costume button, in button order, so
        /// ChangeCostumeIcon can swap its thumbnail.
        /// </summary>
        List<UITexture> _openCostumeSelectButtonTextureList = new List<UITexture>();

        public override void Init() {
            MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;

            _plateType = LiveSelectPartyPlate.ePlateType.Mv;

            _notFullMemberText.text = masterDataManager.GetStaticText(StaticText.TextId.LiveSelect0062);
            // Starts on unit key 0; SetData and ChangeCostumeIcon look up the unit by this key.
            index = 0;

            gameObject.transform.localScale = Vector3.one;
            gameObject.transform.localPosition = Vector3.zero;

            _rightAnimeStartPos = RIGHT_MOVE_POS;
            _leftAnimeStartPos = LEFT_MOVE_POS;

            _tweenPosition.duration = POS_ANIME_TIME;
            _tweenPosition.animationCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

            // カード
            for (int i=0; i<_userCardIcon.Length; i++) {
                // Creates one card icon under each slot object, hidden until SetData supplies its
                // texture.
                GameObject gameobject = NGUITools.AddChild(_userCardIconObject[i], _cardIconObject);
                _userCardIcon[i] = gameobject.GetComponent<CardIcon>();

                gameobject.transform.localPosition = Vector3.zero;
                _userCardIcon[i].SetActiveAll(false);
                _userCardIcon[i].isAutoBlink = false;
                _userCardIcon[i].HideStarRankIcon();
                gameObject.transform.localScale = Vector3.one;
                _userCardIcon[i].serialId = 1;
                _userCardIcon[i].cardIndex = i;
                _userCardIcon[i].SetTextureDepth(200);
            }

            WorkDataManager workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;
            TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;

            // ライブデータ
            if (workDataManager.liveData.dicitionary.ContainsKey((int)liveTemp._liveId)) {
                _selectLiveData = workDataManager.liveData.dicitionary[(int)liveTemp._liveId];
            }
            else {
                _selectLiveData = new WorkLiveData.LiveData();
                _selectLiveData.SetId((int)liveTemp._liveId, false, false, 0);
            }

            AdjustObjectsPosition();

            // Must follow the card icon setup and come before any SetData call, because it fills
            // the texture list that ChangeCostumeIcon indexes.
            SetCostumeSelectData();
        }

        public override void Update() {
        }

        public override void SetData(Dictionary<int, Texture2D> textureList) {
            isMax = true;
            WorkCardData cardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;
            // The unit at index must exist in the dictionary, or the indexer throws.
            WorkUnitData.UnitData unitData = SingletonMonoBehaviour<WorkDataManager>.instance.unitData.dictionary[index];

            // パーティー名
            _partyNameLabel.text = (string)unitData.unitName;

          //　ユニットデータ設定
            for (int i = 0; i < 5; i++) {
                int serialId = (int)unitData.GetUnitSerial(i);
                // A serial of 0 marks an empty slot: the unit is then not full, and the slot shows
                // the texture under key 0. textureList must hold key 0 and every member's card id.
                if (serialId == 0) {
                    isMax = false;
                    _userCardIcon[i].SetTexture(textureList[0]);
                }
                else {
                    WorkCardData.CardData card = cardData.GetCardDataWithSerial(serialId);
                    _userCardIcon[i].SetTexture(textureList[(int)card.GetCardId()]);
                }

                _userCardIcon[i].HideStarRankIcon();

                // Runs for empty slots too; ChangeCostumeIcon hides that slot's button when the
                // serial has no card.
                ChangeCostumeIcon(i, (int)unitData.GetCostumeId(i));
            }

            // 五枚揃っているか
            if (isMax) {
                _notFullMemberText.gameObject.SetActive(false);
                SetActiveCostumeButtons(true);
            }
            else {
                _notFullMemberText.gameObject.SetActive(true);
                SetActiveCostumeButtons(false);
            }

            // Turning the plate off and on again makes Unity call OnDisable and then OnEnable on
            // its components.
            gameObject.SetActive(false);
            gameObject.SetActive(true);
        }

        public override void SetCardIconCallbackOnPress(Action<int, bool> callback) {
            for (int i = 0; i < _userCardIcon.Length; i++) {
                // The icon's own serial argument is dropped, and the callback always gets false as
                // its second value.
                _userCardIcon[i].CallbackOnPress = delegate (int index, int serialId) {
                    callback (index, false);
                };
            }
        }

        public override void SetCardIconCallbackOnClick(Action<int> callback) {
            for (int i = 0; i < _userCardIcon.Length; i++) {
                _userCardIcon[i].CallbackOnClickIndex = delegate (int index) {
                    callback (index);
                };
            }
        }

        private void SetActiveCostumeButtons(bool isActive) {
            if (_costumeSelectRoot == null) {
                return;
            }
            _costumeSelectRoot.SetActive (isActive);
        }

        //　各オブジェクトの座標 
        private void AdjustObjectsPosition() {
            Vector3 upAdjustVec = new Vector3 (0f, 20f, 0f);
            MoveEditEffect (upAdjustVec);
            _userInfoRoot.transform.localPosition += upAdjustVec;
            _notFullMemberText.transform.localPosition += upAdjustVec;
        }

        private void SetCostumeSelectData() {
            if (_openCostumeSelectButtons == null) {
                return;
            }

            for (int i = 0; i < _openCostumeSelectButtons.Length; i++) {
                if (_openCostumeSelectButtons [i] == null) {
                    continue;
                }

                // NGUI finds OnClickOpenCostumeSelect by name; the first parameter is set to i so
                // each button passes its own slot number.
                var ev = new EventDelegate (this, "OnClickOpenCostumeSelect");
                ev.parameters [0].value = i;
                _openCostumeSelectButtons [i].onClick.Add (ev);
                _openCostumeSelectButtonTextureList.Add (_openCostumeSelectButtons [i].GetComponent<UITexture>());
            }
        }

        private void OnClickOpenCostumeSelect(int unitSerialIndex) {
            // Opens the costume selector for the current unit key and the clicked slot.
            SingletonMonoBehaviour<CostumeSelectManager>.instance.OpenCostumeSelect(index, unitSerialIndex, true, true);
        }

        public void ChangeCostumeIcon(int unitSerialIndex, int costumeId) {
            WorkUnitData.UnitData unitData = SingletonMonoBehaviour<WorkDataManager>.instance.unitData.dictionary[index];
            int serialId = (int)unitData.GetUnitSerial(unitSerialIndex);

            WorkCardData cardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;
            // An empty slot (serial 0) or an unknown serial hides this slot's costume button and
            // leaves its thumbnail as it was.
            if (!cardData.ContainsSerialId(serialId)) {
                _openCostumeSelectButtons [unitSerialIndex].gameObject.SetActive (false);
                return;
            }

            WorkCardData.CardData card = cardData.GetCardDataWithSerial(serialId);
            // The stored costume id is mapped through the card id to the id that the costume icon
            // lookup uses.
            int realCostumeId = DressUtil.ConvertRealCostumeId((int)card.GetCardId(), costumeId);
            Texture2D texture =  SingletonMonoBehaviour<CostumeSelectManager>.instance.GetCostumeIcon(realCostumeId);
            _openCostumeSelectButtonTextureList [unitSerialIndex].mainTexture = texture;

            _openCostumeSelectButtons [unitSerialIndex].gameObject.SetActive (true);
        }
    }
}
