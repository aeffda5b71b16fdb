/*
 * Holds the label texts and the enum layouts of the room's switch menus. Each static array is
 * filled from MasterDataManager's static texts when the type's static fields are initialised, so
 * that singleton must be ready before any of these properties is first read. Every array is sized
 * by the MAX member of its matching enum, so an enum value used as an index selects the label for
 * that tab. The properties return the shared arrays themselves, so any change to an element is
 * seen by every caller.
 */
using UnityEngine;

namespace Stage {

	///--------------------------------------------------------------------------------------------
	/// @brief ルームの家具や小物などを入れ替えるメニューのスイッチボタン
	///--------------------------------------------------------------------------------------------
	public class RoomSwitchButtonData {

        /// <summary> 家具のサブボタンのタグ名 </summary>
        private static string[] _subFurnitureText = new string[(int)eSubFurnitureType.MAX] {
            SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0021),
            SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0022),
            SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0023),
            SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0024)
        };

        /// <summary> 小物のサブボタンのタグ名 </summary>
        private static string[] _subSundiesText = new string[(int)eSubSundiesType.MAX] {
            SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0026),
            SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0027),
            SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0028)
        };

        /// <summary> 飾りのサブボタンのタグ名 </summary>
        private static string[] _subDecorationText = new string[(int)eSubDecorationType.MAX] {
            SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0085),
            SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0065),
            SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0066)
        };

        /// <summary> 壁紙のサブボタンのタグ名 </summary>
        private static string[] _subThemeText = new string[(int)eSubThemeType.MAX] {
            SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0030),
            SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0029),
            SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0031)
        };

        /// <summary> 部屋一覧のメニュー項目 </summary>
        private static string[] _likeInfoText = new string[(int)elikeInfoType.MAX] {
            SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0088),
            SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0089),
            SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Friend0007)
        };

        /// <summary> 家具のサブボタンのタグ名 </summary>
        public static string[] subFurnitureText {
            // Returns the shared static array, not a copy.
            get { return _subFurnitureText; }
        }

        /// <summary> 小物のサブボタンのタグ名 </summary>
        public static string[] subSundiesText {
            get { return _subSundiesText; }
        }

        /// <summary> 飾りのサブボタンのタグ名 </summary>
        public static string[] subDecorationText {
            get { return _subDecorationText; }
        }

        /// <summary> 壁紙のサブボタンのタグ名 </summary>
        public static string[] subThemeText {
            get { return _subThemeText; }
        }

        /// <summary> 部屋一覧のメニュー項目 </summary>
        public static string[] likeInfoText {
            get { return _likeInfoText; }
        }

        /// <summary>アイドルのプレゼントタイプ定義</summary>
        public enum eIdolGiftType {
            /// <summary>
            /// ALL = 0 comes first, followed by the three per-type gift filters.
            /// </summary>
            ALL = 0,            //!< 全てのプレゼント
            CUTE,               //!< キュートのプレゼント
            PASSION,            //!< パッションのプレゼント
            COOL,               //!< クールのプレゼント
        }

        /// <summary>アイテム配置場所定義</summary>
        public enum eItemPlaceType {
            STOREHOUSE = 0,     //!< 倉庫
            OTHER_ROOM,         //!< 他の部屋
        }

        /// <summary>ショップメインメニュー定義</summary>
        public enum eShopMainType {
            /// <summary>
            /// NEW takes index 0 here, so FURNITURE is 1 in this enum, and the same holds for
            /// eStorehouseMainType with ALL.
            /// </summary>
            NEW = 0,
            FURNITURE,          //!< 家具
            SUNDRIES,           //!< 小物
            DECORATION,         //!< 部屋の飾り
            THEME,              //!< 壁紙
            MAX,
        }

        /// <summary>倉庫メインメニュー定義</summary>
        public enum eStorehouseMainType {
            ALL = 0,            //!< 全て
            FURNITURE,          //!< 家具
            SUNDRIES,           //!< 小物
            DECORATION,         //!< 部屋の飾り
            THEME,              //!< 壁紙
            MAX,
        }

        /// <summary>サブメニュー_飾り定義</summary>
        public enum eSubDecorationType {
            WALL = 0,           //!< 壁につける小物
            RAG,                //!< 布状の小物
            PARTITION,          //!< 間仕切り
            /// <summary>
            /// Each sub-menu MAX equals the length of its text array, and the array initialiser
            /// needs exactly that many entries.
            /// </summary>
            MAX,
        }
        
        /// <summary>サブメニュー_家具定義</summary>
        public enum eSubFurnitureType {
            /// <summary>
            /// DESK = 0 up to SPACE = 3 index the four furniture labels in order.
            /// </summary>
            DESK = 0,            //!< 机
            CHAIR,              //!< 椅子
            SHELF,              //!< 棚
            SPACE,              //!< その他
            MAX,
        }
        
        /// <summary>サブメニュー_小物定義</summary>
        public enum eSubSundiesType {
            ELECTRONICS = 0,    //!< 電化製品
            SUNDIES,            //!< 雑貨
            HOBBY,              //!< 趣味
            MAX,
        }
        
        /// <summary>サブメニュー_壁紙定義</summary>
        public enum eSubThemeType {
            FLOOR = 0,          //!< カーペット
            WALL,               //!< 壁紙
            BACK_GROUND,        //!< 背景
            MAX,
        }
        
        /// <summary>部屋一覧のパターン</summary>
        public enum elikeInfoType {
            /// <summary>
            /// The values 0 to 2 index _likeInfoText in this order.
            /// </summary>
            LIKED = 0,          //!< いいねされた件数
            LIKE,	            //!< いいねした件数
            FRIEND,             //!< フレンド
            MAX,
        }

        /// <summary>
        /// いいね履歴のボタン (elikeInfoType)
        /// </summary>
        public enum eButtonType
        {
            /// <summary>
            /// Each button value equals the matching elikeInfoType value, so a cast between the two
            /// enums keeps its meaning.
            /// </summary>
            LIKED = (int)elikeInfoType.LIKED,
            LIKE = (int)elikeInfoType.LIKE,
            FRIEND = (int)elikeInfoType.FRIEND,
        }
	}
}
