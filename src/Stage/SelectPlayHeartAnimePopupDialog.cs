/*
 * Popup offering two heart animations for one card, half and max. Init reads the card's album
 * entry and its rarity's maxLove, derives a half threshold, and uses it to set the completion
 * labels and unlock the watch buttons. A button press downloads the chara base bundle and the card
 * voice sheet, then plays LiveResultHeartMaxAnime behind a mask. CallbackBackKeyFlag reports false
 * when that starts and true when the animation ends.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Stage {
    public class SelectPlayHeartAnimePopupDialog : MonoBehaviour {

        public delegate void CallbackBackFunc( bool flag );
        public CallbackBackFunc CallbackBackKeyFlag;

        /// <summary>
        /// "{0:00000}" pads the id to five digits, so id 123 gives "Card/00123/card/card_00123_s".
        /// </summary>
        private const string CARD_ICON_PATH = "Card/{0:00000}/card/card_{0:00000}_s";
        private const string CARD_ICON_FILENAME = "card_{0:00000}_s.unity3d";

        /// <summary>
        /// Index 0 is the label for a locked watch button and index 1 the label for an unlocked
        /// one.
        /// </summary>
        private StaticText.TextId[] _strKeyLabelButtonWatches = new StaticText.TextId[] {
            StaticText.TextId.Album0010,
            StaticText.TextId.Album0035
        };

        [SerializeField]
        private UITexture[] _spriteIcons;
        [SerializeField]
        private UIButton[] _buttonWatches;
        [SerializeField]
        private UILabel[] _labelButtonWatches;
        [SerializeField]
        private UILabel[] _labelComps;
        [SerializeField]
        private UILabel[] _labelpercents;
        [SerializeField]
        private LiveResultHeartMaxAnime _heartMaxAnime;
        [SerializeField]
        private GameObject _maskObject;

        private MasterCardData.CardData _cardData;

        //----------------------------------------------------

        public void Init( MasterCardData.CardData cardData ) {

            // Dictionary indexers throw KeyNotFoundException if the card has no album entry or its
            // rarity is missing.
            WorkAlbumData.AlbumData albumData = SingletonMonoBehaviour<WorkDataManager>.instance.albumData.dictionary[ cardData.id ];
            _cardData = cardData;

            MasterCardRarity.CardRarity cardRarity = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardRarity.dictionary[ _cardData.rarity ];

            bool illustratorFlag = false;
            if ( cardData.id != cardData.seriesId ) {
                illustratorFlag = true;
            }

            int maxLove = cardRarity.maxLove;
            int halfLove;
            // Integer division gives the threshold: for maxLove 100, a card whose id equals its
            // seriesId gets 50, and any other card gets 200 / 3 = 66.
            if ( !illustratorFlag ) {
                halfLove = maxLove / 2;
            }
            else {
                halfLove = maxLove * 2 / 3;
            }

            int setMaxLove = maxLove;

            // Label 0 shows from halfLove upward, and label 1 shows only when isLoveMax is set.
            if ( albumData.isLoveMax ) {
                _labelComps[ 0 ].gameObject.SetActive( true );
                _labelComps[ 1 ].gameObject.SetActive( true );
            }
            else if ( albumData.love >= halfLove ) {
                _labelComps[ 0 ].gameObject.SetActive( true );
                _labelComps[ 1 ].gameObject.SetActive( false );
            }
            else {
                _labelComps[ 0 ].gameObject.SetActive( false );
                _labelComps[ 1 ].gameObject.SetActive( false );
            }

            _labelpercents[ 0 ].text = ( halfLove ).ToString();
            _labelpercents[ 1 ].text = ( setMaxLove ).ToString();

            // Button 0 unlocks when love reaches halfLove. Button 1 unlocks only when isLoveMax is
            // set, not by comparing love with maxLove.
            if ( halfLove <= albumData.love ) {
                _buttonWatches[ 0 ].isEnabled = true;
                _labelButtonWatches[ 0 ].text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( _strKeyLabelButtonWatches[ 1 ] );
            }
            else {
                _buttonWatches[ 0 ].isEnabled = false;
                _labelButtonWatches[ 0 ].text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( _strKeyLabelButtonWatches[ 0 ] );
            }

            if ( albumData.isLoveMax ) {
                _buttonWatches[ 1 ].isEnabled = true;
                _labelButtonWatches[ 1 ].text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( _strKeyLabelButtonWatches[ 1 ] );
            }
            else {
                _buttonWatches[ 1 ].isEnabled = false;
                _labelButtonWatches[ 1 ].text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( _strKeyLabelButtonWatches[ 0 ] );
            }
        }

        /// <summary>
        /// The same texture path is loaded for both icon widgets.
        /// </summary>
        public void SetIcon( MasterCardData.CardData cardData ) {
            string path = string.Format( CARD_ICON_PATH, cardData.id );

            _spriteIcons[ 0 ].mainTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>( path );
            _spriteIcons[ 1 ].mainTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>( path );
        }

        //------------------------[ Button ]---------------------
        public void OnButtonPressed( GameObject button ) {

            // Buttons are told apart by GameObject name, and any other name does nothing.
            switch( button.name ) {
            case "Button_Watch1":
                PlayHeartMaxAnimation( LiveResultHeartMaxAnime.eType.Half );
                break;
            case "Button_Watch2":
                PlayHeartMaxAnimation( LiveResultHeartMaxAnime.eType.Max );
                break;
            }
        }

        private void PlayHeartMaxAnimation( LiveResultHeartMaxAnime.eType animeType ) {

            // The owner is told first, so back-key handling stays off during download and
            // playback.
            if( CallbackBackKeyFlag != null ) {
                CallbackBackKeyFlag( false );
            }

            List<string> downloadAssetList = new List<string> ();

            string charaBundleName = string.Format( "chara_{0:D3}_{1:D2}_base.unity3d", _cardData.charaId, _cardData.pose );
            downloadAssetList.Add( charaBundleName );

            // The id is not padded here, so id 100123 gives "v/card_100123.acb".
            string voiceSheetName = string.Format( "v/card_{0}.acb", _cardData.id );
            downloadAssetList.Add( voiceSheetName );

            // ダウンロードとロードを自動で行う
            StartCoroutine( SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset( downloadAssetList, 
                                                                                                               delegate() {
                // Runs only once both assets have loaded. The finish callback is set before
                // PlayAnimation, so OnAnimeFinish is in place before the animation starts.
                _maskObject.SetActive( true );
                _heartMaxAnime._animeFinishCallBack = new LiveResultHeartMaxAnime.OnAnimeFinishNotification( OnAnimeFinish );
                _heartMaxAnime.Init( LiveResultHeartMaxAnime.eEffectType.Normal );
                _heartMaxAnime.ResetState();
                _heartMaxAnime.SetSortOrder( 12000 );
                _heartMaxAnime.SetData( SingletonMonoBehaviour<WorkDataManager>.instance.albumData.dictionary[ _cardData.id ], 
                                        animeType );

                _heartMaxAnime.SetParent( _heartMaxAnime.gameObject, 
                                          new Vector3(), 
                                          new Vector3() );

                _heartMaxAnime.PlayAnimation();

            }, true, false ));
        }

        /// <summary>
        /// Reverses what PlayHeartMaxAnimation did: it hides the mask and reports true so the back
        /// key works again.
        /// </summary>
        public void OnAnimeFinish() {
            
            _maskObject.SetActive( false );
            
            if( CallbackBackKeyFlag != null ) {
                CallbackBackKeyFlag( true );
            }
        }
    }

}
