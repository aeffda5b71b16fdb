/*
 * Keeps the user's item stock keyed by item ID, with a count and a use deadline per item; the
 * item's fixed details are looked up in the item master. Set overwrites count and deadline, Add
 * accumulates the count and keeps the earlier positive deadline, and Sub lowers the count and
 * drops the entry once it reaches 0 or less. New entries are created by Set or Add, which call
 * SetId so that each ItemData points at its master record. The jewel shop data tests item
 * ownership through the dictionary property.
 */
using System.Collections.Generic;

namespace Stage
{
    using CodeStage.AntiCheat.ObscuredTypes;

    //ユーザーのアイテムデータ管理
    public class WorkItemData
    {
        private Dictionary<int, ItemData> _dictionary = new Dictionary<int, ItemData>();

        public WorkItemData()
        {
        }

        public Dictionary<int, ItemData> dictionary
        {
            get { return _dictionary; }
        }

        //set
        public void Set(int id, int num, long useLimitDate = 0)
        {
            ItemData itemData = null;

            if (dictionary.ContainsKey( id ))
            {
                itemData = dictionary[id];
                // The existing ItemData keeps its master link; only count and deadline change.
                itemData.num = num;
                itemData.useLimitDate = useLimitDate;
            }
            else
            {
                itemData = new ItemData();
                // SetId must run before the entry is used, or every master getter returns 0 or
                // empty text.
                itemData.SetId( id ); 
                itemData.num = num;
                itemData.useLimitDate = useLimitDate;

                dictionary.Add( id, itemData );
            }
        }

        //add
        public void Add(int id, int num, long limit = 0)
        {
            ItemData itemData = null;

            // Add on an unknown ID behaves like Set with the same arguments.
            if (dictionary.ContainsKey( id ))
            {
                itemData = dictionary[id];
                itemData.num += num;

                //より早い期限が指定された場合は期限を更新する
                if (itemData.useLimitDate > limit && limit > 0)
                {
                    itemData.useLimitDate = limit;
                }
            }
            else
            {
                itemData = new ItemData();
                itemData.SetId( id ); 
                itemData.num = num;
                itemData.useLimitDate = limit;

                dictionary.Add( id, itemData );
            }	
        }

        //sub
        public void Sub( int id, int num)
        {
            ItemData itemData = null;

            //アイテム保有時
            if (dictionary.ContainsKey( id ))
            {
                itemData = dictionary[id];
                // num can exceed the stock: 3 minus 5 gives -2, and the entry is removed just as
                // it would be at exactly 0.
                itemData.num -= num;

                //以下の条件ならアイテム保有リストから除外
                if (itemData.num <= 0)
                {
                    // After removal ContainsKey is false, which CheckOpenJewelShop reads as the
                    // item not being held.
                    dictionary.Remove( id );
                }
            }
            //未保有アイテムは減算できないので処理をしない。           
            else
            {
            }
        }


        /// <summary>
        /// アイテムデータ
        /// </summary>
        public class ItemData
        {
            /// <summary>
            /// Null until SetId finds the ID in the item master; every Get method checks it and
            /// falls back to 0 or empty text.
            /// </summary>
            private MasterItemData.ItemData _masterItem;
            private ObscuredInt _num;
            /// <summary>
            /// A deadline of 0 or less means no deadline, and both Add and IsOverUseLimitDate treat
            /// it that way.
            /// </summary>
            private ObscuredLong _useLimitDate; //アイテム使用期限日時

            //------------------------------------------------------
            /// <summary>
            /// コンストラクタ
            /// </summary>
            //------------------------------------------------------
            public ItemData()
            {
            }

            #region Getter

            //------------------------------------------------------
            /// <summary>
            /// アイテムIDの取得
            /// </summary>
            /// <returns>アイテムID</returns>
            //------------------------------------------------------
            public ObscuredInt GetId()
            {
                // Taken from the master record, so it is 0 for an item whose ID is missing from
                // the master, even though the dictionary key holds that ID.
                return _masterItem != null ? (int)_masterItem.id : 0;
            }

            //------------------------------------------------------
            /// <summary>
            /// アイテムカテゴリーの取得
            /// </summary>
            /// <returns>アイテムカテゴリー</returns>
            //------------------------------------------------------
            public ObscuredInt GetCategory()
            {
                return _masterItem != null ? (int)_masterItem.category : 0;
            }

            //------------------------------------------------------
            /// <summary>
            /// アイテム名の取得
            /// </summary>
            /// <returns>アイテム名</returns>
            //------------------------------------------------------
            public ObscuredString GetName()
            {
                return _masterItem != null ? (string)_masterItem.name : string.Empty;
            }

            //------------------------------------------------------
            /// <summary>
            /// アイテム大まかな説明文の取得
            /// </summary>
            /// <returns>アイテム大まかな説明文</returns>
            //------------------------------------------------------
            public ObscuredString GetComment()
            {
                return _masterItem != null ? (string)_masterItem.comment : string.Empty;
            }

            //------------------------------------------------------
            /// <summary>
            /// アイテム大まかな説明文2の取得
            /// </summary>
            /// <returns>アイテム大まかな説明文</returns>
            //------------------------------------------------------
            public ObscuredString GetComment2()
            {
                return _masterItem != null ? (string)_masterItem.comment2 : string.Empty;
            }

            //------------------------------------------------------
            /// <summary>
            /// アイテムの効果1 Typeの取得
            /// </summary>
            /// <returns>アイテムの効果1 Type</returns>
            //------------------------------------------------------
            public ObscuredInt GetEffectType1()
            {
                return _masterItem != null ? (int)_masterItem.effectType1 : 0;
            }

            //------------------------------------------------------
            /// <summary>
            /// アイテムの効果1 Valueの取得
            /// </summary>
            /// <returns>アイテムの効果1 Value</returns>
            //------------------------------------------------------
            public ObscuredInt GetEffectValue1()
            {
                return _masterItem != null ? (int)_masterItem.effectValue1 : 0;
            }

            //------------------------------------------------------
            /// <summary>
            /// アイテムの効果2 Typeの取得
            /// </summary>
            /// <returns>アイテムの効果2 Type</returns>
            //------------------------------------------------------
            public ObscuredInt GetEffectType2()
            {
                return _masterItem != null ? (int)_masterItem.effectType2 : 0;
            }

            //------------------------------------------------------
            /// <summary>
            /// アイテムの効果2 Valueの取得
            /// </summary>
            /// <returns>アイテムの効果2 Value</returns>
            //------------------------------------------------------
            public ObscuredInt GetEffectValue2()
            {
                return _masterItem != null ? (int)_masterItem.effectValue2 : 0;
            }

            //------------------------------------------------------
            /// <summary>
            /// アイテム上限数の取得
            /// </summary>
            /// <returns>アイテム上限数</returns>
            //------------------------------------------------------
            public ObscuredInt GetLimitNum()
            {
                return _masterItem != null ? (int)_masterItem.limitNum : 0;
            }

            //------------------------------------------------------
            /// <summary>
            /// 表示順の取得
            /// </summary>
            /// <returns>表示順</returns>
            //------------------------------------------------------
            public ObscuredInt GetDispOrder()
            {
                return _masterItem != null ? (int)_masterItem.dispOrder : 0;
            }
            #endregion

            #region setter
            //------------------------------------------------------
            /// <summary>
            /// 所持数取得
            /// </summary>
            /// <returns>所持数</returns>
            //------------------------------------------------------
            public ObscuredInt num
            {
                get { return _num; }
                set { _num = value; }
            }

            //------------------------------------------------------
            /// <summary>
            /// アイテム使用期限日時取得
            /// </summary>
            /// <returns>アイテム使用期限日時</returns>
            //------------------------------------------------------
            public ObscuredLong useLimitDate
            {
                get { return _useLimitDate; }
                set { _useLimitDate = value; }
            }
            #endregion

            /// <summary>
            /// マスターにあるデータからマスター情報を取得
            /// </summary>
            /// <param name="id">アイテムID</param>
            public void SetId(int id)
            {
                // An ID the master does not know leaves _masterItem unchanged, which is null for a
                // fresh ItemData, and raises no error.
                if (SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData.dictionary.ContainsKey( id ))
                {
                    MasterItemData itemData = SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData;
                    MasterItemData.ItemData itemDatas = itemData.dictionary[id];
                    _masterItem = itemDatas;
                }
            }

            //------------------------------------------------------
            /// <summary>
            /// アイテムが利用制限時間を超えているかの判定
            /// </summary>
            /// <returns>true 期限切れ</returns>
            //------------------------------------------------------
            public bool IsOverUseLimitDate()
            {
                //期限が0以下の場合は期限なしとして無視
                if( _useLimitDate > 0 && TimeUtil.GetServerTimeStamp() > _useLimitDate )
                {
                    // An item is expired only when a positive deadline exists and the server time
                    // is past it. A deadline of 0 or less never expires, and a time equal to the
                    // deadline still counts as usable.
                    return true;
                }

                return false;
            }
        }
    }
}
