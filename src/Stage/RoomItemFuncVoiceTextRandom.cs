/*
 * Voice item behaviour that shows a random line of character dialogue in a balloon and may play
 * its voice. Init reads the item's voice indices from RoomDataManager, picks Vesion1 or Vesion2
 * handling from master data, fills voiceData and preloads the audio. SetCharaBalloonText later
 * chooses one entry at random each time it is called. Vesion2 prefers the cue names found for the
 * first split-voice cue; when none are found, it falls back to a random subset of comment indices
 * that are shown as text with no sound.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Stage
{
/**
 * @brief ランダムに選んだ音声と台詞を出すボイスアイテムタイプ
 */
public class RoomItemFuncVoiceTextRandom : RoomItemFuncVoiceTextBase
{
    //--------------------------------------------------
    // types
    //--------------------------------------------------

    public enum eVoiceIdType
    {
        /// <summary>
        /// Each value is the position of one part in a cue name split on '_', so the order must
        /// match the charasplit_ name format.
        /// </summary>
        Prefix,     //! プレフィックスです。
        Id,         //! IDです。
        Type,       //! タイプです。
        Index,      //! インデックスです。
    }

    //--------------------------------------------------
    // Variables
    //--------------------------------------------------

    private const int VOICE_TOP = 0;
    /// <summary>
    /// Cue names for split voices in Vesion2; when null, SetCharaBalloonText uses
    /// _noneVoiceCommentIndexList instead.
    /// </summary>
    private List<string> _voiceNameList;
    /// <summary>
    /// Comment indices shown without voice in Vesion2; this list is built only when _voiceNameList
    /// came back null.
    /// </summary>
    private List<int> _noneVoiceCommentIndexList;
    private MasterRoomItemExtension.RoomItemExtensionVoiceText.eVersion _version = MasterRoomItemExtension.RoomItemExtensionVoiceText.eVersion.Vesion1;

    //--------------------------------------------------
    // Methods
    //--------------------------------------------------

    public RoomItemFuncVoiceTextRandom( RoomItemBase roomItem ) : base( roomItem )
    {
    }

    public override void Init()
    {
        var itemId = roomItem.itemID;
        roomItem.CreateBalloon( RoomCharacterBalloon.eBalloonType.CP );
        
        // Items with no entry in voiceItemDic keep their current fields, and nothing is loaded for
        // them.
        if ( RoomSingleton<RoomDataManager>.instance.voiceItemDic.ContainsKey( itemId ) )
        {
            var voiceIndices = RoomSingleton<RoomDataManager>.instance.voiceItemDic[ itemId ];

            var master = roomItem.workItemData._masterItem;
            var masterEx = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItemExtension;
            MasterRoomItemExtension.RoomItemExtensionVoiceText itemEx = null;
            var vol = 0;
            _version = MasterRoomItemExtension.RoomItemExtensionVoiceText.eVersion.Vesion1;

            // The extension master is looked up only when the item has at most one voice index;
            // with more indices, the item master values are used.
            if ( voiceIndices.Count <= 1 )
            {
                itemEx = masterEx?.GetItemMain<MasterRoomItemExtension.RoomItemExtensionVoiceText>( itemId );
            }

            if ( itemEx != null )
            {
                // With an extension row, its comment ID, version and play count apply, and
                // voiceData gets one slot per voice index.
                this.cardCommentID = ( int )itemEx.cardCommentID;
                this.voiceData = new SoundDefine.VoiceData[ voiceIndices.Count ];
                _version = ( MasterRoomItemExtension.RoomItemExtensionVoiceText.eVersion )( int )itemEx.version;
                vol = ( int )itemEx.cardCommentPlayNum;
            }
            else
            {
                // Without an extension row, Vesion1 stays in effect, and voiceData is sized by the
                // master's cardCommentPlayNum rather than by the number of indices.
                this.cardCommentID = ( int )master.cardCommentID;
                vol = ( int )master.cardCommentPlayNum;
                this.voiceData = new SoundDefine.VoiceData[ ( int )master.cardCommentPlayNum ];
            }

            // Each slot gets type 5 and the index from voiceIndices, and its audio is then loaded
            // as a single voice or a split voice according to the version.
            for ( int i = 0; i < voiceIndices.Count; i++ )
            {
                this.voiceData[ i ]._type = 5;
                this.voiceData[ i ]._index = voiceIndices[ i ];

                switch ( _version )
                {
                    case MasterRoomItemExtension.RoomItemExtensionVoiceText.eVersion.Vesion1:
                        {
                            SingletonMonoBehaviour<AudioManager>.instance.LoadCharaVoiceSingle( cardCommentID, 5, this.voiceData[ i ]._index );
                        }
                        break;
                    case MasterRoomItemExtension.RoomItemExtensionVoiceText.eVersion.Vesion2:
                        {
                            SingletonMonoBehaviour<AudioManager>.instance.LoadCharaVoiceSplit( cardCommentID, 5, this.voiceData[ i ]._index );
                            if ( i == 0 )
                            {
                                var vd = this.voiceData[ 0 ];
                                // For example, cardCommentID 7, type 5 and index 3 give
                                // "charasplit_007_5_03".
                                var targetCueName = string.Format( "charasplit_{0:D3}_{1}_{2:D2}", cardCommentID, vd._type, vd._index );
                                var cueNames = SingletonMonoBehaviour<AudioManager>.instance.GetCreateAcbCueNameList( targetCueName );
                                _voiceNameList = cueNames;
                                if ( _voiceNameList == null )
                                {
                                    // ロードしていない台詞＋空っぽのボイスを登録
                                    var max = ( int )master.cardCommentMax;
                                    // Indices 1 to cardCommentMax are listed, then random entries
                                    // are dropped until at most vol remain; for example, max 5 and
                                    // vol 3 keep three of 1 to 5.
                                    _noneVoiceCommentIndexList = new List<int>();
                                    for ( int k = 0; k < max; k++ )
                                    {
                                        _noneVoiceCommentIndexList.Add( k + 1 );
                                    }
                                    // 台詞用音声数分に減らす
                                    while ( _noneVoiceCommentIndexList.Count > vol )
                                    {
                                        _noneVoiceCommentIndexList.RemoveAt( UnityEngine.Random.Range( 0, _noneVoiceCommentIndexList.Count ) );
                                    }
                                }
                            }
                        }
                        break;
                }


            }
        }
    }

    /**
     * @brief キャラ台詞設定
     */
    public override void SetCharaBalloonText()
    {
        // A cardCommentID of -1 means no comment source, so the balloon text is left unchanged.
        if ( cardCommentID == -1 )
        {
            return;
        }

        var charBalloon = roomItem.charaBalloon;

        if ( _version == MasterRoomItemExtension.RoomItemExtensionVoiceText.eVersion.Vesion1 )
        {
            // Random.Range with int bounds excludes the upper bound, so any slot from 0 to Length
            // - 1 can be picked.
            var voice = voiceData[ UnityEngine.Random.Range( 0, voiceData.Length ) ];
            var cardComment = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments.Get( cardCommentID, ( byte )voice._type, ( byte )voice._index );
            // テキストセット
            charBalloon.SetText( ( string )cardComment.comment );
            charBalloon.SetDepth( RoomSingleton<RoomBalloonManager>.instance.GetDepth() );
            // ボイス再生
            if ( ( bool )cardComment.isVoice )
            {
                SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceCharaSingle( cardCommentID, voice._type, voice._index, true );
            }
        }
        else if ( _version == MasterRoomItemExtension.RoomItemExtensionVoiceText.eVersion.Vesion2 )
        {
            MasterCardComments.CardComments cardComment = null;
            if ( _voiceNameList != null )
            {
                // 分割ボイスあり
                var targetCueName = _voiceNameList[ Random.Range( 0, _voiceNameList.Count ) ];
                var splitName = targetCueName.Split( '_' ); //"charasplit_000_0_00" の形式
                // The eVoiceIdType values index the split parts, so "charasplit_007_5_03" yields
                // card 7, type 5 and index 3.
                var cardId = int.Parse( splitName[ ( int )eVoiceIdType.Id ] );
                var type = int.Parse( splitName[ ( int )eVoiceIdType.Type ] );
                var index = int.Parse( splitName[ ( int )eVoiceIdType.Index ] );

                cardComment = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments.Get( cardId, ( byte )type, ( byte )index );


                if ( ( bool )cardComment.isVoice )
                {
                    // The voice is played by its full cue name rather than rebuilt from the parsed
                    // numbers.
                    SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceCharaCueName( targetCueName, true );
                }
            }
            else
            {
                // In the fallback, the type comes from the first slot and the index from the
                // random subset built in Init; no voice is played on this path.
                var vd = this.voiceData[ 0 ];
                var index = _noneVoiceCommentIndexList[ Random.Range( 0, _noneVoiceCommentIndexList.Count ) ];
                cardComment = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments.Get( cardCommentID, ( byte )vd._type, ( byte )index );
            }

            // テキストセット
            charBalloon.SetText( ( string )cardComment.comment );
            charBalloon.SetDepth( RoomSingleton<RoomBalloonManager>.instance.GetDepth() );
        }
    }

}

}  // namespace Stage
