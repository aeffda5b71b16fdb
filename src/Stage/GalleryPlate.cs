/*
 * Shows one gallery entry as a clickable plate. SetGalleryPlateData takes the character texture
 * already cached in the GalleryResourceController singleton, fills the name, fan, love and album
 * labels from master and work data, and remembers the list index. A click then reports that index
 * through CallbackOnClick.
 */
namespace Stage{
    using UnityEngine;

    public class GalleryPlate : MonoBehaviour {
        private const string GALLERY_PLATE_ON = "frame_part_02";
        private const string GALLERY_PLATE_OFF = "frame_part_01";

        public delegate void CallbackFunc( int index );
        /// <summary>
        /// Receives the index given to SetGalleryPlateData; if no callback is assigned, a click
        /// does nothing.
        /// </summary>
        public CallbackFunc CallbackOnClick;

        [SerializeField] private UILabel _nameLabel = null;
        [SerializeField] private UITexture _spriteCharaIcon = null;
        [SerializeField] private UILabel _fanLabel = null;
        [SerializeField] private UILabel _loveLabel = null;
        [SerializeField] private UILabel _albumLabel = null;

        /// <summary>
        /// Stays -1 until SetGalleryPlateData runs, so a click before that reports -1.
        /// </summary>
        private int _selectNum = -1;

        public void Init() {
            return;
        }
        
        public void SetGalleryPlateData( GalleryManager.GalleryData galleryData , int index ){
            GalleryResourceController resourceController = GalleryResourceController.Instance;
            _spriteCharaIcon.mainTexture = resourceController.GetGalleryTexture( (int)galleryData.id );
            _selectNum = index;

            // Labels are filled only when LoadIconTexture has cached a texture for this id and the
            // id exists in master chara data. Otherwise they keep their previous text, while the
            // texture and index are still replaced.
            if( _spriteCharaIcon.mainTexture != null ){
                MasterDataManager masterData = MasterDataManager.instance;
                if( masterData.masterCharaData.dictionary.ContainsKey( (int)galleryData.id ) ){
                    WorkCharaData workChara = WorkDataManager.instance.charaData;
                    MasterCharaData.CharaData chara = masterData.masterCharaData.dictionary[(int)galleryData.id];
                    _nameLabel.text = chara.name;
                    _fanLabel.text = workChara.CreateFanCountString( (int)galleryData.fan, false );
                    _loveLabel.text = galleryData.loveCount.ToString();
                    _albumLabel.text = galleryData.albumCount.ToString();
                }
            }
            return;
        }
        
        /// <summary>
        /// Receives NGUI's click event for this object and forwards the stored index.
        /// </summary>
        private void OnClick(){
            if( CallbackOnClick != null ){
                CallbackOnClick( _selectNum );
            }
            return;
        }

    }
}
