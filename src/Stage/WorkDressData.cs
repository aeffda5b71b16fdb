/*
 * Keeps the set of dresses the user owns, keyed by dress ID, with one wrapper object per ID.
 * AddOwnDress creates a DressData the first time an ID is added and ignores repeats, while
 * IsOwnDress and GetOwnDressData read the same dictionary. Each DressData looks up its ID, name
 * and description in the dress master data when it is built, so that master data must be loaded
 * before a dress is added.
 */
using System.Collections.Generic;

namespace Stage
{
    using CodeStage.AntiCheat.ObscuredTypes;

    //ユーザーの衣装データ管理
    public class WorkDressData
    {
        /// <summary>
        /// Holds only owned dresses. A key is present once AddOwnDress has run for that ID, and
        /// nothing in this class removes entries.
        /// </summary>
        private Dictionary<int, DressData> _ownDressDictionary = new Dictionary<int, DressData>();

        public WorkDressData()
        {
        }

        /// <summary>
        /// 所有衣装の追加
        /// </summary>
        /// <param name="dress_id">衣装ID</param>
        public void AddOwnDress(int dress_id)
        {
            //既に所有済みなら何もしない
            if (_ownDressDictionary.ContainsKey( dress_id ))
            {
                return;
            }

            // The master lookup happens here, once per ID. If the master has no entry for the ID,
            // the wrapper is still stored and its getters fall back to 0 or empty text.
            DressData newData = new DressData( dress_id );

            _ownDressDictionary.Add( dress_id, newData );

            return;
        }

        /// <summary>
        /// 衣装を所有しているか判定する
        /// </summary>
        /// <param name="dress_id">衣装ID</param>
        /// <returns>true 所有、false 未所有</returns>
        public bool IsOwnDress(int dress_id)
        {
            //セットされていたらtrue
            if (_ownDressDictionary.ContainsKey( dress_id ))
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// 衣装情報の取得
        /// </summary>
        /// <param name="dress_id">衣装ID</param>
        /// <returns>衣装情報</returns>
        public DressData GetOwnDressData(int dress_id)
        {
            if (_ownDressDictionary.ContainsKey( dress_id ))
            {
                return _ownDressDictionary[dress_id];
            }

            // Callers must handle null for a dress that has not been added.
            return null;
        }

        /// <summary>
        /// 衣装データ
        /// </summary>
        public class DressData
        {
            /// <summary>
            /// Stays null when the master has no dress for the constructor's ID; every getter
            /// checks it.
            /// </summary>
            private MasterDressData.DressData _dressData;

            //------------------------------------------------------
            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="id">衣装ID</param>
            //------------------------------------------------------
            public DressData(int id)
            {
                //ID以外はマスターデータから取る
                _dressData = SingletonMonoBehaviour<MasterDataManager>.instance.masterDressData.Get( id );
            }

            /// <summary>
            /// 衣装IDの取得
            /// </summary>
            /// <returns>衣装ID</returns>
            public ObscuredInt GetDressId()
            {
                // Returns the master's ID, not the constructor argument, so an ID missing from the
                // master reads back as 0.
                return _dressData != null ? (int)_dressData.id : 0;
            }

            /// <summary>
            /// 衣装名の取得
            /// </summary>
            /// <returns>衣装名</returns>
            public ObscuredString GetDressName()
            {
                return _dressData != null ? (string)_dressData.name : string.Empty;
            }

            /// <summary>
            /// 衣装詳細の取得
            /// </summary>
            /// <returns>衣装詳細</returns>
            public ObscuredString GetDressDescription()
            {
                return _dressData != null ? (string)_dressData.description : string.Empty;
            }
        }
    }
}
