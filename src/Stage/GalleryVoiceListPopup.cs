/*
 * Shows one card's voice entries in a recycled list driven by WrapScrollManager. InitVoiceList
 * must run first, since it resets the flag and creates the plate map. The first SetVoiceList
 * builds the list with InitPlate and PlateSetData as callbacks, and later calls rebuild it for the
 * new count. Each plate clone is registered once, then found again by its object when data is
 * bound.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
    public class GalleryVoiceListPopup : MonoBehaviour
    {
        [SerializeField] private WrapScrollManager _scrollManager;

        private bool _initFlag;

        /// <summary>
        /// Maps each plate clone the scroll manager creates to its GalleryVoicePlate component.
        /// </summary>
        private Dictionary<GameObject, GalleryVoicePlate> _plate;

        private List<GalleryManager.VoiceTable> _voiceList;
        private int _charaId;
        private int _cardId;

        //------------------------------------------------------------

        /// <summary>
        /// 初期化する。
        /// </summary>
        public void InitVoiceList()
        {
            _initFlag = false;
            _plate = new Dictionary<GameObject, GalleryVoicePlate>();
        }

        public void SetVoiceList(List<GalleryManager.VoiceTable> voiceList, int charaId, int cardId)
        {
            int voiceListSize = voiceList.Count;

            _voiceList = voiceList;
            _charaId = charaId;
            _cardId = cardId;

            if (!_initFlag)
            {
                _initFlag = true;
                _scrollManager.CreateList(voiceListSize, InitPlate, PlateSetData);
                _scrollManager.ResetPlatePosition();
            }
            else
            {
                _scrollManager.RecreateScrollView(voiceListSize, true);
            }
        }

        public void CallbackAfterOpeningPopup()
        {
            _scrollManager.ResetPlatePosition();
        }

        /// <summary>
        /// プレートに必要な情報を取得する
        /// </summary>
        /// <param name="clone"></param>
        public void InitPlate(GameObject clone)
        {
            GalleryVoicePlate gmPlate = clone.GetComponent<GalleryVoicePlate>();
            // Dictionary.Add throws if the same clone is registered twice.
            _plate.Add(clone, gmPlate);
        }

        public void PlateSetData(GameObject plateObj, int dataIndex)
        {
            // Throws if the clone was never passed to InitPlate.
            _plate[plateObj].SetGalleryVoicePlateData(_voiceList[dataIndex], dataIndex, _charaId, _cardId);
        }
    }
}
