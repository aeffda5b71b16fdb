/*
 * Shows one album card in detail, chosen by the card id in TempData.albumDetailTemp. Start queues
 * every bundle and voice sheet the card needs and starts the scene load. FinishLoad then builds
 * the picture and background from those resources and starts the fade-out. StartViewProcess plays
 * the profile voice and opens input, and a click or the OS back key returns to the album top once.
 * Start and FinishLoad each re-read the card and apply the same rarity and seriesId tests, so the
 * resources queued in one must match those used in the other.
 */
using UnityEngine;

namespace Stage{
    public class AlbumDetail : ViewBase {

        // オブジェクトへの参照
        [SerializeField]
        private UITexture _chara;
        /// <summary>
        /// Input gate. It is false until StartViewProcess sets it, and it is cleared by the first
        /// click or back key, so the change to the album top is requested at most once.
        /// </summary>
        private bool _buttonOnOff;

        // --------------------------------------------------------------------
        private void Awake() {

        }
        private void Start(){
            string atlasResource = "atlas_commonnew.unity3d";
            SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource( atlasResource );
            int cardId = (int)SingletonMonoBehaviour<TempData>.instance.albumDetailTemp.cardId;
            MasterCardData masterCardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData;
            MasterCardData.CardData cardData = masterCardData.GetData( cardId );
            MasterCardComments masterCardComments = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments;

            // Cards of SR rarity or higher load one full background bundle per card, such as card
            // 100123 giving "card_bg_100123.unity3d". Lower rarities load the chara base image and
            // a shared background instead, such as charaId 5 and pose 2 giving
            // "chara_005_02_base.unity3d".
            if (cardData.rarity >= (int)GameDefine.eRarity.SR) {
                SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(string.Format("card_bg_{0:D6}.unity3d", cardId));
            } else {
                SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(string.Format("chara_{0:D3}_{1:D2}_base.unity3d", cardData.charaId, cardData.pose));
                // The id == seriesId test here mirrors the one FinishLoad uses to pick the
                // background id, so the two must change together.
                if (cardData.id == cardData.seriesId) {
                    SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(string.Format("bg_{0:D4}.unity3d", 1002));
                } else {
                    SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(string.Format("bg_{0:D4}.unity3d", 1003));
                }
            }
            // Both the card sheet and the chara sheet are queued only for voiced cards, and
            // StartViewProcess checks IsVoice the same way before it plays.
            if ( masterCardComments.IsVoice(cardId) ) {
                SingletonMonoBehaviour<SceneManager>.instance.AddLoadSound( string.Format( "v/card_{0:D6}.acb", cardId ) );
                SingletonMonoBehaviour<SceneManager>.instance.AddLoadSound( string.Format( "v/chara_{0:D3}.acb", cardData.charaId ) );
            }
            // StartLoad comes after every Add call so that the queued set is complete.
            SingletonMonoBehaviour<SceneManager>.instance.StartLoad();
        }
        public override void FinishLoad() {
            int cardId = (int)SingletonMonoBehaviour<TempData>.instance.albumDetailTemp.cardId;
            MasterCardData masterCardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData;
            MasterCardData.CardData cardData = masterCardData.GetData( cardId );
            // Each branch uses only what Start queued under the same rarity test. In the SR branch
            // the background is set by path and _chara is hidden.
            if (cardData.rarity >= (int)GameDefine.eRarity.SR) {
                string bgName = string.Format("Card/{0:D6}/bg/bg_{1:D6}", cardData.id, cardData.id);
                SingletonMonoBehaviour<SceneManager>.instance.SetBg( bgName );
                _chara.gameObject.SetActive( false );
            } else {
                string charaName = string.Format("Chara/{0:D3}/normal/chara_{1:D3}_{2:D2}_base", cardData.charaId, cardData.charaId, cardData.pose);
                Texture2D tex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>( charaName );
                _chara.mainTexture = tex;
                // The widget size comes from the texture's own pixel size passed through
                // calcTextureSize, not from the prefab.
                _chara.width = ResourcesManager.calcTextureSize( tex.width );
                _chara.height = ResourcesManager.calcTextureSize( tex.height );

                Vector3 charPos = _chara.transform.localPosition;
                // The current local position is read first and passed in together with the card
                // data.
                StageUtil.SetImagePosition( _chara, cardData, charPos );
                _chara.gameObject.SetActive( true );

                if (cardData.id != cardData.seriesId) {
                    SingletonMonoBehaviour<SceneManager>.instance.SetBgId( StageSceneDefine.eBgId.LiveRoom );
                } else {
                    SingletonMonoBehaviour<SceneManager>.instance.SetBgId( StageSceneDefine.eBgId.Office );
                }
            }
            // The fade-out starts only after the picture and background are set.
            SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut();
        }

        /// <summary>
        /// Only voiced cards play the Profile cue. Enabling _buttonOnOff here means clicks and back
        /// presses before this point are ignored.
        /// </summary>
        public override void StartViewProcess() {
            int cardId = (int)SingletonMonoBehaviour<TempData>.instance.albumDetailTemp.cardId;
            MasterCardComments masterCardComments = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments;
            if ( masterCardComments.IsVoice(cardId) ) {
                SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceCard( cardId, SoundDefine.eCardVoiceCueId.Profile );
            }

            _buttonOnOff = true;
        }

        public override void PrepareEndView() {
            // The header out animation is started before the base class ends the view.
            SingletonMonoBehaviour<SceneManager>.instance.PlayHeaderSceneOutAnimation();
            base.PrepareEndView();
        }

        private void OnClick() {
            if( _buttonOnOff ) {
                SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( SoundDefine.eSeId.Decide_1 );
                SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Album_Top, false );
                _buttonOnOff = false;
            }
        }
        /// <summary>
        /// Follows the same path as OnClick, but calls base first and plays Cancel_1 instead of
        /// Decide_1.
        /// </summary>
        public override void OnPushOsBackKey(){
            if( _buttonOnOff ){
                base.OnPushOsBackKey();
                SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( SoundDefine.eSeId.Cancel_1 );
                SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Album_Top, false );
                _buttonOnOff = false;
            }
        }
    }
}
