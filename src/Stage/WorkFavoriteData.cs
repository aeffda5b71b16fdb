/*
 * Manages the user's two favourite rooms, each holding five card-serial slots, a change flag per
 * slot and a room name. The constructor builds rooms 0 and 1 with empty (0) slots and takes their
 * names from master strings, falling back to static text when a master string is empty. IsUnit
 * searches the rooms for a card serial, and its selector number chooses one room or all of them.
 * homeUnitNo picks the room used by GetHomeUnit, GetRoomName and GetFavoriteChangeFlagList. The
 * constructor reads MasterDataManager, so master data must be loaded first.
 */
using System.Collections.Generic;

namespace Stage
{
	using CodeStage.AntiCheat.ObscuredTypes;

    //ユーザーのお気に入りユニットデータ管理
    public class WorkFavoriteData
    {
        private Dictionary<int, FavoriteData> _dictionary = new Dictionary<int, FavoriteData>();
        private int _homeUnitNo; //ホームに設定されたユニット番号
        private int _maxRoomNo = 1; //MaxNoを格納

        private const int MASTER_STRING_INDEX_ROOM_NAME_FIRST = 3; //1つ目のお気に入りの部屋名の取得用
        private const int MASTER_STRING_INDEX_ROOM_NAME_SECOND = 6; //2つ目のお気に入りの部屋名の取得用

        /// <summary>
        /// Left at its default of 0, which is also IsUnit's default selector, so a bare
        /// IsUnit(serial) searches every room unless this field is set.
        /// </summary>
        public int FAVORITE_UNIT_NUM;
        /// <summary>
        /// 再表示：個人のお気に入りを表示するフラグ (判定役：WorkFavoriteData.IsUnit)
        /// </summary>
        public int FAVORITE_ONLY_NUM = 10000; 

        /// <summary>
        /// 個人１・個人２のフラグ用定数。[個人１：1001 / 個人２：1002]
        /// 　調整値 + 1 = 個人番号
        /// </summary>
        public int FAVORITE_UNIT_NUM_ADJUST = 1000;

        /// <summary>
        /// 変更する場合に使用する定数
        /// </summary>
        public int CHANGE_INT = 1;
        /// <summary>
        /// 変更しない場合に使用する定数
        /// </summary>
        public int NON_CHANGE_INT = 0;

        public WorkFavoriteData()
        {
            //お気に入りの部屋を2つ用意する
            for (int roomNo = 0; roomNo < 2; roomNo++)
            {
                FavoriteData favorite = new FavoriteData();

                for (int i = 0; i < 5; ++i)
                {
                    // Serial 0 marks an empty slot; IsEnable counts only serials above 0.
                    favorite.SetUnitSerial( i, 0 );
                }

                //マスターストリングから部屋名を取得、無ければ固定テキスト
                string roomName = null;
                if (roomNo == 0)
                {
                    roomName = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText( MasterString.eCategory.RoomCommon, MASTER_STRING_INDEX_ROOM_NAME_FIRST );
                    if (string.IsNullOrEmpty( roomName ))
                    {
                        roomName = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Room0152 );
                    }
                }
                else
                {
                    roomName = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText( MasterString.eCategory.RoomCommon, MASTER_STRING_INDEX_ROOM_NAME_SECOND );
                    if (string.IsNullOrEmpty( roomName ))
                    {
                        roomName = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Room0155 );
                    }
                }

                favorite.roomName = roomName;
                _dictionary.Add( roomNo, favorite );
            }
        }

        public Dictionary<int, FavoriteData> dictionary
        {
            get { return _dictionary; }
        }

        public int homeUnitNo
        {
            get { return _homeUnitNo; }
            set { _homeUnitNo = value; }
        }

        public int maxRoomNo
        {
            get { return _maxRoomNo; }
            set { _maxRoomNo = value; } 
        }

        /// <summary>
        /// 対象のユニットがお気に入りかチェック
        /// </summary>
        /// <param name="cardSerialId">カードのシリアル</param>
        /// <param name="selectUnitId">対象のユニット</param>
        public ObscuredBool IsUnit(int cardSerialId, int selectUnitId = 0)
        {
            int unitCount = _dictionary.Count;

            //個人番号の範囲外なら対象外とする。
            if (selectUnitId != FAVORITE_UNIT_NUM && selectUnitId < FAVORITE_UNIT_NUM_ADJUST)
            {
                return false;
            }

            //お気に入りのみ等、一部の処理のために調整した数値(FAVORITE_ONLY_NUM)を代入した場合は調整を行わない。
            if (selectUnitId != FAVORITE_UNIT_NUM && selectUnitId < FAVORITE_ONLY_NUM)
            {
                //個人number調整(-1000)をして、lisstのIndex件数と合わせることを可能とする。
                selectUnitId = selectUnitId - FAVORITE_UNIT_NUM_ADJUST;
            }

            // Rooms are looked up by loop index, so the dictionary keys must run from 0 to Count -
            // 1, as the constructor sets them.
            for (int j = 0; j < unitCount; j++)
            {
                //お気に入りのみや個人表示場合は、比較ナンバーを同じにしておいて、通過を許可している。
                //そうしないと一致条件のみによって、先頭１か２しか通過判定を行ってくれない。
                // j + 1で[個人Ｉｄ]と一致する。
                // この条件分岐を消すと、お気に入りのみ判定が指定したものだけ表示するようになってバグるので注意が必要。
                if (selectUnitId == FAVORITE_UNIT_NUM || selectUnitId == FAVORITE_ONLY_NUM || selectUnitId == j + 1)
                {
                    FavoriteData favorite = _dictionary[j];

                    for (int i = 0; i < 5; ++i )
                    {
                        //カードのシリアルが見つかった場合
                        if (cardSerialId == favorite.GetUnitSerial( i ))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// ホーム装備に設定された部屋を取得
        /// </summary>
        public FavoriteData GetHomeUnit()
        {
            // A home number outside 0 to Count - 1 yields null instead of throwing.
            if (0 <= _homeUnitNo && _homeUnitNo < _dictionary.Count)
            {
                return _dictionary[_homeUnitNo];
            }

            return null;
        }

        //ホーム装備に設定された部屋の名前を取得
        public string GetRoomName(int unit = -1)
        {
            //ユニット番号が-1ならホームのユニット番号を使う
            if(unit == -1)
                 unit = homeUnitNo;

            // GetRoomName(-1) uses homeUnitNo; any other out-of-range number, including other
            // negatives, returns null.
            if (0 <= unit && unit < _dictionary.Count) {
                return _dictionary[unit].roomName;
            }

            return null;
        }

        /// <summary>
        /// One array is shared by every call to GetFavoriteChangeFlagList. Each call overwrites it,
        /// so a caller still holding an earlier result sees that result change.
        /// </summary>
        private ObscuredBool[] _changeFlagList = new ObscuredBool[5];

        /// <summary>
        /// 変更フラグのリストを取得
        /// </summary>
        /// <param name="unitNo">ユニット番号</param>
        /// <returns>変更フラグのリスト</returns>
        public ObscuredBool[] GetFavoriteChangeFlagList(int unitNo = -1)
        {
            //指定が無い場合はホームからユニット番号取得
            if (unitNo == -1 || 1 < unitNo) {
                // Values of -1 or above 1 fall back to the home room number taken from the
                // manager's favourite data.
                unitNo = SingletonMonoBehaviour<WorkDataManager>.instance.favoriteData.homeUnitNo;
            }

            // Throws when the key is missing, such as a negative value other than
            // -1.
            FavoriteData favorite = _dictionary[unitNo];

            // Copies the chosen room's five flags in slot order, so index i matches card slot i.
            for (int i = 0; i < 5; ++i)
            {
                _changeFlagList[i] = favorite.GetUnitChangeFlag(i);
            }

            return _changeFlagList;
        }

        /// <summary>
        /// お気に入りユニットデータ
        /// </summary>
        public class FavoriteData
        {
            private ObscuredString _roomName;

            //以下の配列の添字と5人のカードのスロットは対応している

            //シリアル番号を格納
            private ObscuredInt[] _unitSerial = { 0, 0, 0, 0, 0 };
            //変更可能かを格納
            private ObscuredBool[] _changeFlag = { false, false, false, false, false };

            public FavoriteData()
            {
            }

            public ObscuredInt GetUnitSerial(int index)
            {
                return _unitSerial[index];
            }

            public void SetUnitSerial(int index, int serial)
            {
                _unitSerial[index] = serial;
            }            

            public ObscuredBool GetUnitChangeFlag( int index )
            {
                return _changeFlag[index];
            }

            public void SetUnitChangeFlag( int index, bool flag)
            {
                _changeFlag[index] = flag;
            }

            public ObscuredString roomName
            {
                get { return _roomName; }
                set { _roomName = value; }
            }

            //5人のうち誰かが設定されているかを判定
            public ObscuredBool IsEnable()
            {
                for (int i = 0; i < 5; ++i )
                {
                    // Returns true at the first slot holding a positive serial; a room whose slots
                    // are all 0 is not enabled.
                    if (GetUnitSerial( i ) > 0)
                        return true;
                }

                return false;
            }
        }
    }
}
