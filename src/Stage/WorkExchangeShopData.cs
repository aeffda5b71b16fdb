/*
 * Tracks how many times the user has exchanged at each exchange shop, keyed by shop ID.
 * SetChangeCount overwrites a count and AddChangeCount adds to it. Both create the entry on first
 * use, storing the given value as the starting count. The dictionary property hands out the live
 * dictionary, so callers can read or change entries directly.
 */
using System.Collections.Generic;

namespace Stage
{
    using CodeStage.AntiCheat.ObscuredTypes;

    //ユーザーの交換所データ管理
    public class WorkExchangeShopData
    {
        private Dictionary<int, ExchangeShopData> _dictionary = new Dictionary<int, ExchangeShopData>();

        public WorkExchangeShopData()
        {
        }

        public Dictionary<int, ExchangeShopData> dictionary
        {
            get { return _dictionary; }
        }        

        /// <summary>
        /// 交換回数を設定
        /// </summary>
        /// <param name="id">交換所ID</param>
        /// <param name="changeCount">交換回数</param>
        public void SetChangeCount(int id, int changeCount)
        {
            //セットされていたら更新
            if (_dictionary.ContainsKey( id ))
            {
                // Replaces the stored count outright; a stored 3 set to 1 becomes 1.
                _dictionary[id].changeCount = changeCount;                
            }
            //されていなければ新規追加
            else
            {
                ExchangeShopData data = new ExchangeShopData();
                data.id = id;
                data.changeCount = changeCount;
                _dictionary.Add( id, data );                
            }            
        }

        /// <summary>
        /// 交換回数を加算
        /// </summary>
        /// <param name="id">交換所ID</param>
        /// <param name="changeCount">交換回数</param>
        public void AddChangeCount(int id, int changeCount)
        {
            //セットされていたら加算
            if (_dictionary.ContainsKey( id ))
            {
                ExchangeShopData data = _dictionary[id];
                // ExchangeShopData is a class, so changing the fetched reference updates the entry
                // in the dictionary. A stored count of 3 with changeCount 2 becomes 5.
                data.changeCount += changeCount;
            }
            //されていなければ新規追加
            else
            {
                ExchangeShopData data = new ExchangeShopData();
                data.id = id;
                // With no prior entry the delta itself becomes the count, so adding 2 to an
                // unknown shop yields 2.
                data.changeCount = changeCount;
                _dictionary.Add( id, data );
            }
        }

        /// <summary>
        /// 交換所データ
        /// </summary>
        public class ExchangeShopData
        {
            private ObscuredInt _id;
            private ObscuredInt _changeCount; //交換回数

            public ExchangeShopData()
            {
            }

            public ObscuredInt id
            {
                get { return _id; }
                set { _id = value; }
            }

            public ObscuredInt changeCount
            {
                get { return _changeCount; }
                set { _changeCount = value; }            
            }
        }
    }
}
