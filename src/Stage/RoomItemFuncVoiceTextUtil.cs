/*
 * Factory that maps a Type value to the matching voice-text behaviour object for a room item.
 */
using UnityEngine;

namespace Stage
{
public class RoomItemFuncVoiceTextUtil
{
    public enum Type
    {
        None,       //! なし
        Chihiro,    //! 千尋専用タイプ
        RandomVoice,//! ランダムボイスタイプ
    }


    public RoomItemFuncVoiceTextUtil() {}


    public static RoomItemFuncVoiceTextBase Create( RoomItemFuncVoiceTextUtil.Type type, RoomItemBase roomItem )
    {
        switch ( type )
        {
            case Type.Chihiro:
                return new RoomItemFuncVoiceTextChihiro( roomItem );
            case Type.RandomVoice:
                return new RoomItemFuncVoiceTextRandom( roomItem );
            default:
                // None, and any value not listed, returns null, so callers must handle an item
                // without a voice behaviour.
                return null;
        }
    }
}


}
