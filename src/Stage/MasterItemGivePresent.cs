/*
 * Serves rows of the item_give_present table as ItemGivePresent objects keyed by item id, from
 * either a MasterItemDatabase or an in-memory list of string rows. Get checks the cache, then for
 * a database-backed instance runs _SelectOne once per id, caching found rows and remembering
 * misses in _notFounds; list-built instances answer only from the rows they were given. Each
 * ItemGivePresent also computes how much love a present adds for a given character by applying a
 * per-mille attribute bonus and birthday bonus to its base addLove.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
    public class MasterItemGivePresent : AbstractMasterData
    {
        public const string TABLE_NAME = "item_give_present";

        private MasterItemDatabase _db;
        private bool _loadFromMemory;
        /// <summary>
        /// Ids with no row in the table, so repeated Get calls for them skip the query; Unload
        /// leaves this set as it is.
        /// </summary>
        private HashSet<int> _notFounds;
        private Dictionary<int, ItemGivePresent> _lazyPrimaryKeyDictionary;

        public MasterItemGivePresent(MasterItemDatabase db) : base(db)
        {
            this._lazyPrimaryKeyDictionary = new Dictionary<int, ItemGivePresent>();
            this._db = db;
        }

        public MasterItemGivePresent(System.Collections.ArrayList list) : base(list)
        {
            // All rows are parsed up front, keyed by itemId; Dictionary.Add throws
            // ArgumentException if two rows share an itemId.
            this._lazyPrimaryKeyDictionary = new Dictionary<int, ItemGivePresent>(list.Count);
            int length = list.Count;
            for (int i = 0;i < length; ++i)
            {
                ItemGivePresent item = new ItemGivePresent((string[])((System.Collections.ArrayList)(list[i])).ToArray(typeof(string)));
                int key = (int)item.itemId;
                this._lazyPrimaryKeyDictionary.Add(key, item);
            }
            this._loadFromMemory = true;
        }

        /// <summary>
        /// Same lookup order as MasterItemData.Get: cache, then _notFounds, then the single-row
        /// query. Returns null for an id with no row, and for every cache miss when there is no
        /// database.
        /// </summary>
        public ItemGivePresent Get(int itemId)
        {
            int key = itemId;

            ItemGivePresent data;
            if (!this._lazyPrimaryKeyDictionary.TryGetValue(key, out data))
            {
                if (this._db == null)
                {
                    data = null;
                    if (this._loadFromMemory)
                        return data;
                }
                else if (this._notFounds == null || !this._notFounds.Contains(key))
                {
                    data = this._SelectOne(itemId);
                    if (data == null)
                    {
                        if (this._notFounds == null)
                        {
                            this._notFounds = new HashSet<int>();
                        }
                        this._notFounds.Add(key);
                    }
                    else
                    {
                        this._lazyPrimaryKeyDictionary.Add(key, data);
                    }
                }
            }

            return data;
        }

        private ItemGivePresent _SelectOne(int itemId)
        {
            Sqlite3Plugin.PreparedQuery query = this._db.GetSelectQuery_ItemGivePresent();
            if (query == null)
            {
                return null;
            }
            if (!query.BindInt(1, itemId))
            {
                return null;
            }

            ItemGivePresent item = null;
            if (query.Step())
            {
                // Columns start after itemId, which is bound as parameter 1; the cast to byte is
                // unchecked, so only the low 8 bits of the stored type are kept.
                byte type = (byte)query.GetInt(0);
                int typeEffect = query.GetInt(1);
                int addLove = query.GetInt(2);
                int typeBonus = query.GetInt(3);
                int birthdayBonus = query.GetInt(4);
                int dispOrder = query.GetInt(5);

                item = new ItemGivePresent(itemId, type, typeEffect, addLove, typeBonus, birthdayBonus, dispOrder);
            }
            // Resets the prepared statement so the next call can bind a new itemId.
            query.Reset();

            return item;
        }


        /// <summary>
        /// Only a database-backed cache is cleared, since list-built rows could not be loaded
        /// again.
        /// </summary>
        public override void Unload()
        {
            if (!this._loadFromMemory)
            {
                this._lazyPrimaryKeyDictionary.Clear();
            }
        }

        public enum eType
        {
            CharaAttribute = 1
        }

        /// <summary>
        /// typeEffect of the attribute bonus: a card attribute (GameDefine.eAttributeType). NONE
        /// matches every attribute, as GameDefine.eAttributeType.All does in the give-present popup.
        /// </summary>
        public enum eAttribute
        {
            NONE = (int)GameDefine.eAttributeType.All,
        }

        public class ItemGivePresent
        {
            protected ObscuredInt _itemId;
            public ObscuredInt itemId { get { return this._itemId; } }

            protected ObscuredByte _type;
            public ObscuredByte type { get { return this._type; } }

            protected ObscuredInt _typeEffect;
            public ObscuredInt typeEffect { get { return this._typeEffect; } }

            protected ObscuredInt _addLove;
            public ObscuredInt addLove { get { return this._addLove; } }

            protected ObscuredInt _typeBonus;
            public ObscuredInt typeBonus { get { return this._typeBonus; } }

            protected ObscuredInt _birthdayBonus;
            public ObscuredInt birthdayBonus { get { return this._birthdayBonus; } }

            protected ObscuredInt _dispOrder;
            public ObscuredInt dispOrder { get { return this._dispOrder; } }


            public ItemGivePresent(string[] record)
            {
                this._itemId = int.Parse(record[0]);
                // byte.Parse throws OverflowException for a type outside 0 to 255, unlike the
                // unchecked cast in _SelectOne.
                this._type = byte.Parse(record[1]);
                this._typeEffect = int.Parse(record[2]);
                this._addLove = int.Parse(record[3]);
                this._typeBonus = int.Parse(record[4]);
                this._birthdayBonus = int.Parse(record[5]);
                this._dispOrder = int.Parse(record[6]);
            }

            public ItemGivePresent(int itemId = 0,
                                  byte type = 0,
                                  int typeEffect = 0,
                                  int addLove = 0,
                                  int typeBonus = 0,
                                  int birthdayBonus = 0,
                                  int dispOrder = 0)
            {
                this._itemId = itemId;
                this._type = type;
                this._typeEffect = typeEffect;
                this._addLove = addLove;
                this._typeBonus = typeBonus;
                this._birthdayBonus = birthdayBonus;
                this._dispOrder = dispOrder;
            }


            /// <summary>
            /// Starts from addLove, multiplies by typeBonus / 1000 when the type is CharaAttribute
            /// and the character's attribute matches typeEffect or typeEffect is NONE, then
            /// multiplies by birthdayBonus / 1000 on the character's birthday, and rounds up.
            /// Example: addLove 7 with typeBonus 1200 and no birthday gives 8.4, returned as 9;
            /// with birthdayBonus 2000 as well it gives 16.8, returned as 17.
            /// </summary>
            public int GetCharaAddLove(int charaId)
            {
                // The character row is used without a null check, so charaId must exist in the
                // character master.
                MasterCharaData.CharaData data = MasterDataManager.instance.masterCharaData.Get(charaId);
                // Kept as a float so the per-mille multipliers keep their fractions until the
                // final ceiling; a bonus below 1000 lowers the value.
                float addLove = (int)this.addLove;
                switch ((byte)this._type)
                {
                    case (byte)eType.CharaAttribute:
                        if ((int)data.attribute == (int)this._typeEffect || (int)this._typeEffect == (int)eAttribute.NONE) addLove *= (int)this._typeBonus / 1000f;

                        break;

                    // Any other type applies no type bonus, but the birthday bonus below still
                    // applies.
                    default:

                        break;
                }

                if(data.IsBirthDay()){
                    addLove *= (int)this.birthdayBonus / 1000f;
                }

                return (int)System.Math.Ceiling((double)addLove);
            }

        }
    }
}
