//----------------------------------
// アプリに渡すユニークIDを作る
// Clear()を呼んだら初期化
// GC避難のため0を指定出来るようにnew時に上限を指定出来る様にする
// 指定した上限値に達したら 0を返す
//----------------------------------

using System.Collections.Generic;

namespace Stage {
    /// <summary>
    /// ステージアプリにわたすユニーク化
    /// </summary>
    public class StageSpineUniqueIdCreater {
        /// <summary>
        /// ない場合
        /// </summary>
        public const int NONE = 0;

        // 番号定義
        private const uint DEF_ID = 17;     // 番号の初期値
        /// <summary>
        /// IDs start at 17 and step by 16, so each value comes from the sequence 17, 33, 49, ...
        /// and stepping past uint.MaxValue wraps around.
        /// </summary>
        private const uint ADD_ID = 16;     // 番号の加算

        // 値
        private uint _id;                   // 今の番号の値
        private int _max;                   // 指定した上限値


        // 使用中のユニークId保持
        private HashSet<uint> useHash;

        /// <summary>
        /// IDを作成
        /// </summary>
        /// <param name="max">上限値 0指定は無し</param>
        public StageSpineUniqueIdCreater(int max) {
            _id = DEF_ID;
            _max = max;
            useHash = new HashSet<uint>();
        }

        /// <summary>
        /// IDクリア
        /// </summary>
        public void Clear() {
            useHash.Clear();

            // Clear also restarts numbering at 17.
            _id = DEF_ID;
        }




        /// <summary>
        /// ユニークの番号を作成
        /// </summary>
        /// <returns>ユニークID</returns>
        public uint GetCreateUniqueId() {
            // 上限値を超えた
            if(useHash.Count >= _max) {
                // A max of 0 or less makes this condition always true, so every call returns NONE.
                return StageSpineUniqueIdCreater.NONE;
            }


            // 重複していれば加算
            while(useHash.Contains(_id)) {
                // Step to the next candidate until one not held in useHash is found.
                _id += ADD_ID;

                // 一周して0になった場合は0を飛ばす
                if(_id == 0) {
                    _id += ADD_ID;
                }
            }

            useHash.Add(_id);
            return _id;
        }



        /// <summary>
        /// 削除指定ID
        /// </summary>
        /// <param name="id">ID</param>
        public void RemoveUniqueId(uint id) {
            useHash.Remove(id);
        }
    }
}
