using UnityEngine;

namespace Stage
{
    /// <summary>
    /// Result pop-up for a bulk gift claim, with one plate per kind of reward.
    /// </summary>
    public class GetResultAllItemPopupDialog : MonoBehaviour
    {
        /// <summary> お金プレート </summary>
        public GetPresentResultPlate _getPresentPlateMoney;
        /// <summary> 親愛度プレート </summary>
        public GetPresentResultPlate _getPresentPlateFriendPoint;
        /// <summary> ジュエルプレート </summary>
        public GetPresentResultPlate _getPresentPlateJewel;
        /// <summary> アイテムプレート </summary>
        public GetPresentResultPlate _getPresentPlateItem;
        /// <summary> カードプレート </summary>
        public GetPresentResultPlate _getPresentPlateCard;
        /// <summary> ルームアイテムプレート </summary>
        public GetPresentResultPlate _getPresentPlateRoomItem;
        /// <summary> グリッド </summary>
        public UIGrid _grid;
        /// <summary> タイトル </summary>
        public UILabel _titleLabel;
        /// <summary> 付与メッセージ </summary>
        public UILabel _infoLabel;
        /// <summary> 贈り文 </summary>
        public UILabel _presntLabel;
    }
}
