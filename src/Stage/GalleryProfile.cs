/*
 * Shows one card's profile picture and plays its profile voice, using the card id stored in
 * TempData's gallery data. Start queues the asset bundles the card needs and begins loading.
 * FinishLoad then shows either the card's own background or a character texture over an office or
 * live room background, and fades out the loading screen. StartViewProcess plays the voice and
 * enables input. A tap or the OS back key returns to the idol gallery detail view, and only the
 * first of these acts.
 */
namespace Stage{
    using UnityEngine;

    public class GalleryProfile : ViewBase {
        [SerializeField] private UITexture _chara = null;
        /// <summary>
        /// False until StartViewProcess runs, and set false again after the first exit, so input
        /// cannot change the view before it is ready or more than once.
        /// </summary>
        private bool _buttonOnOff;

        private void Awake(){
			return;
		}

        private void Start(){
            SceneManager sceneMgr = SingletonMonoBehaviour<SceneManager>.instance;
            sceneMgr.AddLoadResource( "atlas_commonnew.unity3d" );

            // メンバー
            int idolCardId = SingletonMonoBehaviour<TempData>.instance.galleryTempData.profileCardId;
            MasterDataManager masterData = MasterDataManager.instance;
            MasterCardData.CardData cardData = masterData.masterCardData.GetData( idolCardId );
            MasterCardComments commentsData = masterData.masterCardComments;
            // This rarity test must match the one in FinishLoad. At 5 and above only the card_bg
            // bundle is queued, e.g. card 123 gives card_bg_000123.unity3d. Lower rarities queue
            // the chara base bundle plus a background.
            if ( (int)cardData.rarity >= 5 ){
                sceneMgr.AddLoadResource( string.Format( "card_bg_{0:D6}.unity3d", idolCardId ) );
            }else{
                // The D3 and D2 formats zero-pad the numbers, e.g. charaId 7 with pose 2 gives
                // chara_007_02_base.unity3d.
                sceneMgr.AddLoadResource( string.Format( "chara_{0:D3}_{1:D2}_base.unity3d", cardData.charaId, cardData.pose ) );
                // A card whose id equals its seriesId gets the Office background, and any other
                // card gets LiveRoom. FinishLoad repeats the same choice when it sets the
                // background id.
                if( cardData.id == cardData.seriesId ){
                    sceneMgr.AddLoadResource( string.Format( "bg_{0:D4}.unity3d", (int)StageSceneDefine.eBgId.Office ) );
                }else{
                    sceneMgr.AddLoadResource( string.Format( "bg_{0:D4}.unity3d", (int)StageSceneDefine.eBgId.LiveRoom ) );
                }
            }
            // The card and character voice sheets are queued only for voiced cards.
            // StartViewProcess checks IsVoice again before playing, so unvoiced cards never reach
            // an unloaded cue.
            if( commentsData.IsVoice( idolCardId ) ){
                sceneMgr.AddLoadSound( string.Format( "v/card_{0:D6}.acb", idolCardId ) );
                sceneMgr.AddLoadSound( string.Format( "v/chara_{0:D3}.acb", cardData.charaId ) );
            }
            sceneMgr.StartLoad();
        }
        
        public override void FinishLoad(){
            int idolCardId = SingletonMonoBehaviour<TempData>.instance.galleryTempData.profileCardId;
            MasterDataManager masterData = MasterDataManager.instance;
            MasterCardData.CardData cardData = masterData.masterCardData.GetData( idolCardId );

            // At rarity 5 and above the bundled background carries the whole picture, so the
            // separate character texture is hidden.
            if ((int)cardData.rarity >= 5){
                string path = string.Format( "Card/{0:D6}/bg/bg_{1:D6}", cardData.id, cardData.id );
                SingletonMonoBehaviour<SceneManager>.instance.SetBg( path );
                _chara.gameObject.SetActive( false );
            }else{
                string path = string.Format( "Chara/{0:D3}/normal/chara_{1:D3}_{2:D2}_base", cardData.charaId, cardData.charaId, cardData.pose );
                // Loads from the chara base bundle that Start queued for this rarity range.
                Texture2D tex = ResourcesManager.instance.LoadObject<Texture2D>( path );
                _chara.mainTexture = tex;
                _chara.width = ResourcesManager.calcTextureSize(tex.width); 
                _chara.height = ResourcesManager.calcTextureSize(tex.height);
                Vector3 localPos = _chara.transform.localPosition;
                StageUtil.SetImagePosition( _chara, cardData, localPos );
                _chara.gameObject.SetActive( true );
                if( cardData.id != cardData.seriesId ){
                    SceneManager.instance.SetBgId( StageSceneDefine.eBgId.LiveRoom );
                }else{
                    SceneManager.instance.SetBgId( StageSceneDefine.eBgId.Office );
                }
            }
			// Both branches end here, so the loading screen fades out only after the image or
			// background is set.
			SceneManager.instance.StartLoadFadeOut();
			return;
        }
        
        public override void StartViewProcess(){
            int idolCardId = SingletonMonoBehaviour<TempData>.instance.galleryTempData.profileCardId;
            MasterDataManager masterData = MasterDataManager.instance;
            MasterCardComments commentsData = masterData.masterCardComments;
            if( commentsData.IsVoice( idolCardId ) ){
                AudioManager audioMgr = AudioManager.instance;
                // Plays the Profile cue once the view has started, not during loading.
                audioMgr.PlayVoiceCard( idolCardId, SoundDefine.eCardVoiceCueId.Profile, false );
            }
            _buttonOnOff = true;
        }
        
        public override void PrepareEndView(){
            // The header exit animation starts before the base class ends the view.
            SceneManager.instance.PlayHeaderSceneOutAnimation();
            base.PrepareEndView();
        }
        
		// タッチ.
        private void OnClick(){
            if (_buttonOnOff){ 
                AudioManager.instance.PlaySeFromId( SoundDefine.eSeId.Common_Enter );
                SceneManager.instance.ChangeView( StageSceneDefine.eViewId.IdolGalleryDetail );
                _buttonOnOff = false;
            }
        }

        //OSの戻るボタン押下時処理
        public override void OnPushOsBackKey()
        {
            if (_buttonOnOff)
            {//イベント終了時は以下は実施しない
                // Unlike a tap, the back key runs the base handler first and plays Cancel_1
                // instead of the enter sound, but it leads to the same detail view.
                base.OnPushOsBackKey();
                AudioManager.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1);
                SceneManager.instance.ChangeView(StageSceneDefine.eViewId.IdolGalleryDetail);
                _buttonOnOff = false;
            }
        }
    }
}
