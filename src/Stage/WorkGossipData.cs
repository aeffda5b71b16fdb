/*
 * Holds the user's gossip entries keyed by an integer ID, each with a tips ID and a read status.
 * The dictionary property exposes the live dictionary, which callers fill and update.
 */
using System.Collections.Generic;

namespace Stage
{
    using CodeStage.AntiCheat.ObscuredTypes;

    //ユーザーのゴシップ情報管理
    public class WorkGossipData
    {
        private Dictionary<int, GossipData> _dictionary = new Dictionary<int, GossipData>();

        public WorkGossipData()
        {
        }

        public Dictionary<int, GossipData> dictionary
        {
            get { return _dictionary; }
        }

        /// <summary>
        /// ゴシップデータ
        /// </summary>
        public class GossipData
        {
            private ObscuredInt _tipsId = 0;            
            private Status _status;

            public GossipData(int tipsId, Status _status = Status.Close)
            {
            }

            public ObscuredInt tipsId
            {
                get { return _tipsId; }
            }

            public Status status
            {
                get { return _status; }
                set { _status = value; }
            }

            /// <summary>
            /// The values are implicit: Close is 0, New 1 and Open 2. Reordering them changes any
            /// number stored for a status, and Close is what an unset status reads as.
            /// </summary>
            public enum Status
            {
                Close,  //まだ見ていない
                New,    //新着
                Open,   //読んだ
            }
        }
    }
}
