/*
 * Saves the player's favourite room setup. SetParameter builds the payload from the favourite work
 * data through the param class's SetLocalWorkData, and Parse only returns the base result code.
 */
using LitJson;

namespace Stage {
    public class RoomFavoriteEditTask : BaseTask
    {
        /// <summary>
        /// 各パラメータ設定
        /// </summary>
        public class RoomFavoriteEditTaskParam : BaseParam
        {
            public int home_room_id;
            public RoomFavoriteUnit[] unit_info_list;
            public int storage_diff_enabled;

            /// <summary>
            /// Makes one RoomFavoriteUnit per room slot, index 0 to maxRoomNo-1, and each unit
            /// fills itself from its index; with maxRoomNo 0 the list is empty.
            /// </summary>
            public void SetLocalWorkData()
            {
                var data = SingletonMonoBehaviour<WorkDataManager>.instance.favoriteData;
                var unitList = new RoomFavoriteUnit[ data.maxRoomNo ];

                //ホームルームを設定する部屋は、ゼロ起算になるためたす【０】
                home_room_id = data.homeUnitNo + 1;
                for( int i = 0; i < data.maxRoomNo; ++i )
                {
                    unitList[i] = new RoomFavoriteUnit();
                    unitList[i].SetLocalWorkData( i );
                }
                unit_info_list = unitList;
                storage_diff_enabled = (int)SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseNewProcState;
            }
        }

        public RoomFavoriteEditTask()
        {
            type = ApiType.Type.RoomFavoriteEdit;
        }

        public void SetParameter()
        {
            var userParam	= new RoomFavoriteEditTaskParam();
            userParam.SetLocalWorkData();
            Params = userParam;
        }

        /// <summary>
        /// 戻り値をパースする
        /// </summary>
        /// <returns>レスポンスコード</returns>
        protected override int Parse()
        {
            int resultCode = base.Parse();

            return resultCode;
        }
    }
}
