//================================================
// 用途：ジュエルショップ
//================================================
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;


namespace Stage
{
    //---- 引数用クラス
    public class ShopJewelTaskParam : BaseParam
    {
        /// <summary>
        /// Request fields for the jewel shop; their names are the keys sent with the request.
        /// </summary>
        public int own_num;
        public int buy_item_id;
    }
}
