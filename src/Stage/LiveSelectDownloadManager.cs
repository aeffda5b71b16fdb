/*
 * Collects asset bundle names to fetch for the live-select scene, downloads them through
 * ResourcesManager and caches the textures inside by resource path. Callers queue bundles with
 * AddLoadData, or with AddLoadDataWithTextureCreate, which also records an id per texture type;
 * LoadData runs a coroutine that downloads and loads the queue and, on completion, turns each
 * recorded id into a cached Texture2D before clearing the queues and calling back. GetTextureById
 * and GetTextureByName read that cache and load on a miss. _alreadyDownloadList tracks bundles
 * queued since the last RemoveAsset, both to skip repeat downloads and to tell SceneManager what
 * to release. Init must run first, since every collection is created there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Stage {
    /// <summary>
    /// Each bundle name template pairs with a resource path template: the name is the bundle
    /// downloaded, the path is the object loaded from it and the key in _textureList. D6 zero-pads
    /// the id, so id 42 gives card_petit_000042.unity3d and Card/000042/petit/petit_000042. Jacket
    /// S and M share one bundle name and differ only in path; the item path's 00000 pads like D5
    /// for non-negative ids, so id 12 gives Item/item_00012_s.
    /// </summary>
    public class LiveSelectDownloadManager : SingletonMonoBehaviour<LiveSelectDownloadManager> {
        // カードのペティットアイコンアセット名　（カードＩＤ）
        private const string CARD_ASSET_PETIT_NAME = "card_petit_{0:D6}.unity3d";
        // カードのペティットアイコンアセットパス
        private const string CARD_ASSET_PETIT_PATH = "Card/{0:D6}/petit/petit_{0:D6}";
        // カードのＳアイコンアセット名　（カードＩＤ）
        private const string CARD_ASSET_S_NAME = "card_{0:D6}_s.unity3d";
        // カードのＳアイコンアセットパス
        private const string CARD_ASSET_S_PATH = "Card/{0:D6}/card/card_{0:D6}_s";
        // カードのＬアイコンアセット名　（カードＩＤ）
        private const string CARD_ASSET_L_NAME = "card_{0:D6}_l.unity3d";
        // カードのＬアイコンアセットパス
        private const string CARD_ASSET_L_PATH = "Card/{0:D6}/card/card_{0:D6}_l";
        // アイテムのSアイコンアセット名（アイテムＩＤ）
        private const string ITEM_ASSET_NAME = "item_{0:D5}_s.unity3d";
        // アイテムのSアイコンアセットパス
        private const string ITEM_ASSET_PATH = "Item/item_{0:00000}_s";

        // 部屋アイテムのSアイコンアセット名（アイテムＩＤ）
        private const string ROOM_ITEM_ASSET_NAME = "room_icon_{0:D6}.unity3d";
        // 部屋アイテムのSアイコンアセットパス
        private const string ROOM_ITEM_ASSET_PATH = "Room/icon/{0:D6}/room_item_{0:D6}_s";
        // ジャケットのSアイコンアセット名（曲ＩＤ）
        private const string JACKET_ASSET_NAME = "jacket_{0:D4}.unity3d";
        // ジャケットのSアイコンアセットパス
        private const string JACKET_S_ASSET_PATH = "Jacket/{0:D4}/jacket_{0:D4}_s";
        // ジャケットのMアイコンパス
        private const string JACKET_M_ASSET_PATH = "Jacket/{0:D4}/jacket_{0:D4}_m";

        // 2Ⅾ背景アセット名（背景ＩＤ）
        private const string LIVE_BG2D_NAME = "live_bg2d_bg_live_{0:D4}.unity3d";
        // 2Ⅾ背景アセットパス
        public const string LIVE_BG2D_PATH = "Live/Bg2D/bg_live_{0:D4}";

        // 2Ⅾ衣装差分背景アセット名（背景サブＩＤ）
        private const string LIVE_SUBBG2D_NAME = "live_bg2d_bg_live_cl_{0:D2}.unity3d";
        // 2Ⅾ衣装差分背景アセットパス
        public const string LIVE_SUBBG2D_PATH = "Live/Bg2D/bg_live_cl_{0:D2}";

        /// <summary>
        /// Selects the templates in AddLoadDataWithTextureCreate and GetTextureById. None matches
        /// no branch, leaving the name empty, so nothing is queued and the lookup returns null.
        /// </summary>
        public enum eTextureType {
            None,

            Card_Icon_Petit,// カードのペティットアイコン
            Card_Icon_S,    // カードのＳアイコン
            Card_Icon_L,    // カードのＬアイコン

            Item_Icon_S,    // アイテムのＳアイコン

            Room_Item_Icon_S,// 部屋アイテムのＳアイコン

            Jacket_Icon_S,  // ジャケットのＳアイコン
            Jacket_M,  // ジャケットのMアイコン

            Live_Bg,        // ２Ⅾの背景
            Live_Sub_Bg,    // ２Ⅾの背景の衣装分
        };

        // テクスチャリスト
        Dictionary<string, Texture2D> _textureList;
        // ダウンロード済みのリスト
        List<string> _alreadyDownloadList;
        // ダウンロードしたいリスト
        List<string> _downloadList;

        // データのダウンロードのみのリスト
        List<string> _downloadOnlyList;

        // ダウンロードしたいリスト(カード)
        List<int> _cardIconSList;
        // ダウンロードしたいリスト(ペティットカード)
        List<int> _cardIconPetitList;
        // ダウンロードしたいリスト(カード)
        List<int> _cardIconLList;
        // ダウンロードしたいリスト(アイテム)
        List<int> _itemIconSList;

        // ダウンロードしたいリスト(部屋アイテム)
        List<int> _roomItemIconSList;

        // ダウンロードしたいリスト(ジャケット)
        List<int> _JacketIconSList;
        // ダウンロードしたいリスト(ジャケットM)
        List<int> _JacketMList;
        // ダウンロードしたいリスト(２Ⅾ背景)
        List<int> _liveBgList;
        // ダウンロードしたいリスト(２Ⅾ背景衣装分)
        List<int> _liveSubBgList;

        // 初期化チェック
        bool _isInit;
        // ロードチェック
        bool _isLoading;

        // 重複したインスタンスを破棄
        private void Awake() {
            // Keeps only the registered singleton; a second component is destroyed, though not its
            // GameObject.
            if ( this != SingletonMonoBehaviour<LiveSelectDownloadManager>.instance ) {
                Destroy( this );
                return;
            }
        }

        // 初期化
        public void Init() {
            // A second call, such as another LiveSelectBase.Start on the same instance, keeps the
            // existing queues, download record and texture cache.
            if ( _isInit ) {
                return;
            }
            _isInit = true;
            _textureList = new Dictionary<string, Texture2D>();
            _alreadyDownloadList = new List<string>();
            _downloadList = new List<string>();
            _downloadOnlyList = new List<string>();

            _cardIconPetitList = new List<int>();
            _cardIconSList = new List<int>();
            _cardIconLList = new List<int>();
            _itemIconSList = new List<int>();
            _roomItemIconSList = new List<int>();

            _JacketIconSList = new List<int>();
            _JacketMList = new List<int>();

            _liveBgList = new List<int>();
            _liveSubBgList = new List<int>();
        }

        // ダウンロードリストの数を取得
        public int GetDownloadCount() {
            // Counts queued names, forced repeats included, not distinct bundles.
            return _downloadList.Count;
        }

        // ロードチェック
        public bool IsLoading() {
            // True from the moment LoadData or DownloadData starts a coroutine until its
            // completion delegate runs; an early return with nothing queued leaves it unchanged.
            return _isLoading;
        }

        /// <summary>
        /// アセット名を指定してロード登録
        /// </summary>
        /// <param name="dataName">アセット名</param>
        /// <param name="isForceAdd">強制的に追加するか</param>
        public void AddLoadData( string dataName, bool isForceAdd = false ) {
            // Null or empty names are ignored. Example: the first AddLoadData of a.unity3d queues
            // and records it, a second call does nothing, and a call with isForceAdd true queues
            // it again without a second record, so _downloadList may hold duplicates while this
            // method never duplicates a record.
            if ( string.IsNullOrEmpty( dataName ) ) {
                return;
            }
            // すでにダウンロードしているか
            var isDownloaded = _alreadyDownloadList.Contains( dataName );
            // ダウンロードしていない　または　強制追加 の場合は追加ダウンロード対象とする
            if ( !isDownloaded || isForceAdd ) {
                _downloadList.Add( dataName );
                if ( !isDownloaded ) {
                    _alreadyDownloadList.Add( dataName );
                }
            }
        }
        // ダウンロード限定でのリスト追加
        public void AddDownloadData( string dataName ) {
            // Fills a separate queue used only by DownloadData: those bundles are fetched without
            // texture creation and are not recorded in _alreadyDownloadList, so RemoveAsset does
            // not hand them to SceneManager. Empty strings and names already queued are skipped.
            if ( ( dataName != string.Empty ) && !_downloadOnlyList.Contains( dataName ) ) {
                _downloadOnlyList.Add( dataName );
            }
        }
        // リストでの追加
        public void AddLoadDataList( List<string> dataList ) {
            for ( int i = 0 ; i < dataList.Count ; i++ ) {
                AddLoadData( dataList[ i ] );
            }
        }

        /// <summary>
        /// テクスチャをロードする予定をリストに登録
        /// </summary>
        /// <param name="textureType">テクスチャの種類</param>
        /// <param name="id">登録したいデータのＩＤ</param>
        public void AddLoadDataWithTextureCreate( eTextureType textureType, int id = 0 ) {
            // The id is recorded even when AddLoadData skips the bundle as already downloaded. If
            // nothing else is queued, LoadData finds _downloadList empty and drops the ids without
            // creating textures; GetTextureById still loads such a texture on first request.
            string assetName = string.Empty;
            // ペティットカードのアイコンの場合
            if ( textureType == eTextureType.Card_Icon_Petit ) {
                assetName = string.Format( CARD_ASSET_PETIT_NAME, id );
                _cardIconPetitList.Add( id );
            } // Ｓカードのアイコンの場合
            else if ( textureType == eTextureType.Card_Icon_S ) {
                assetName = string.Format( CARD_ASSET_S_NAME, id );
                _cardIconSList.Add( id );
            }// Ｌカードのアイコンの場合
            else if ( textureType == eTextureType.Card_Icon_L ) {
                assetName = string.Format( CARD_ASSET_L_NAME, id );
                _cardIconLList.Add( id );
            } // アイテムのＳアイコンの場合
            else if ( textureType == eTextureType.Item_Icon_S ) {
                assetName = string.Format( ITEM_ASSET_NAME, id );
                _itemIconSList.Add( id );
            } // 部屋アイテムのＳアイコンの場合
            else if ( textureType == eTextureType.Room_Item_Icon_S ) {
                assetName = string.Format( ROOM_ITEM_ASSET_NAME, id );
                _roomItemIconSList.Add( id );
            }// ジャケットのＳアイコンの場合
            else if ( textureType == eTextureType.Jacket_Icon_S ) {
                assetName = string.Format( JACKET_ASSET_NAME, id );
                _JacketIconSList.Add( id );
            }// ジャケットのMアイコンの場合
            else if ( textureType == eTextureType.Jacket_M ) {
                // Shares the Jacket S bundle, so asking for both sizes of one song queues the
                // bundle once and creates both textures from it.
                assetName = string.Format( JACKET_ASSET_NAME, id );
                _JacketMList.Add( id );
            }// ２Ⅾ背景アイコンの場合
            else if ( textureType == eTextureType.Live_Bg ) {
                assetName = string.Format( LIVE_BG2D_NAME, id );
                _liveBgList.Add( id );
            }// ２Ⅾ背景衣装分アイコンの場合
            else if ( textureType == eTextureType.Live_Sub_Bg ) {
                assetName = string.Format( LIVE_SUBBG2D_NAME, id );
                _liveSubBgList.Add( id );
            }
            // アセット名と追加
            AddLoadData( assetName );
        }

        /// <summary>
        /// テクスチャをロードする予定をリストに登録
        /// </summary>
        /// <param name="idList">登録したいデータのＩＤのリスト</param>
        public void AddLoadDataListWithTextureCreate( eTextureType textureType, List<int> idList ) {
            for ( int i = 0 ; i < idList.Count ; i++ ) {
                AddLoadDataWithTextureCreate( textureType, idList[ i ] );
            }
        }

        /// <summary>
        /// 登録したデータをロード
        /// </summary>
        /// <param name="callback">終了時に通知</param>
        /// <param name="isMaskActive">マスクを有効にするか</param>
        public void LoadData( Action callback = null, bool isMaskActive = false ) {
            // 資源が空なら何もしない
            if ( 0 == _downloadList.Count ) {
                // With nothing to download, pending ids are dropped and the callback runs
                // synchronously before LoadData returns.
                _cardIconPetitList.Clear();
                _cardIconSList.Clear();
                _cardIconLList.Clear();
                _itemIconSList.Clear();
                _roomItemIconSList.Clear();
                _JacketIconSList.Clear();
                _JacketMList.Clear();
                _liveBgList.Clear();
                _liveSubBgList.Clear();
                if ( null != callback ) {
                    callback();
                }
                return;
            }
            // Set before the coroutine starts so IsLoading reports true at once.
            _isLoading = true;
            StartCoroutine( StartLoad( callback, isMaskActive ) );
        }

        // データのみダウンロード
        public void DownloadData( Action callback = null ) {
            // 資源が空なら何もしない
            if ( 0 == _downloadOnlyList.Count ) {
                if ( null != callback ) {
                    callback();
                }
                return;
            }
            _isLoading = true;
            StartCoroutine( StartDownload( callback ) );
        }

        /// <summary>
        /// The delegate clears the download-only queue and resets _isLoading before the callback,
        /// so the callback can queue names for a new DownloadData.
        /// </summary>
        private IEnumerator StartDownload( Action callback ) {
            yield return StartCoroutine( SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroup( _downloadOnlyList, delegate {
                _downloadOnlyList.Clear();
                _isLoading = false;
                if ( null != callback ) {
                    callback();
                }
            } ) );
        }

        /// <summary>
        /// Textures are made inside the completion delegate of DownloadAssetGroupWithLoadAsset, and
        /// the per-type id lists are read when it runs, not when LoadData was called. Queues are
        /// cleared and _isLoading reset before the callback, so it can start a new batch.
        /// </summary>
        private IEnumerator StartLoad( Action callback, bool isMaskActive = false ) {
            yield return StartCoroutine( SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset( _downloadList, delegate {
                // CreateTexture skips paths already cached, so an id repeated across batches is
                // loaded only once.
                for ( int i = 0 ; i < _cardIconPetitList.Count ; i++ ) {
                    CreateTexture( CARD_ASSET_PETIT_PATH, _cardIconPetitList[ i ] );
                }

                for ( int i = 0 ; i < _cardIconSList.Count ; i++ ) {
                    CreateTexture( CARD_ASSET_S_PATH, _cardIconSList[ i ] );
                }

                for ( int i = 0 ; i < _cardIconLList.Count ; i++ ) {
                    CreateTexture( CARD_ASSET_L_PATH, _cardIconLList[ i ] );
                }

                for ( int i = 0 ; i < _itemIconSList.Count ; i++ ) {
                    CreateTexture( ITEM_ASSET_PATH, _itemIconSList[ i ] );
                }

                for ( int i = 0 ; i < _roomItemIconSList.Count ; i++ ) {
                    CreateTexture( ROOM_ITEM_ASSET_PATH, _roomItemIconSList[ i ] );
                }

                for ( int i = 0 ; i < _JacketIconSList.Count ; i++ ) {
                    CreateTexture( JACKET_S_ASSET_PATH, _JacketIconSList[ i ] );
                }
                for ( int i = 0 ; i < _JacketMList.Count ; i++ ) {
                    CreateTexture( JACKET_M_ASSET_PATH, _JacketMList[ i ] );
                }

                for ( int i = 0 ; i < _liveBgList.Count ; i++ ) {
                    CreateTexture( LIVE_BG2D_PATH, _liveBgList[ i ] );
                }

                for ( int i = 0 ; i < _liveSubBgList.Count ; i++ ) {
                    CreateTexture( LIVE_SUBBG2D_PATH, _liveSubBgList[ i ] );
                }

                _cardIconPetitList.Clear();
                _cardIconSList.Clear();
                _cardIconLList.Clear();
                _itemIconSList.Clear();
                _roomItemIconSList.Clear();
                _JacketIconSList.Clear();
                _JacketMList.Clear();
                _liveBgList.Clear();
                _liveSubBgList.Clear();
                _downloadList.Clear();
                _isLoading = false;

                if ( null != callback ) {
                    callback();
                }

            }, true, isMaskActive ) );
        }

        // テクスチャを取得
        public Texture2D GetTextureById( eTextureType textureType, int id ) {
            // Builds the resource path, not the bundle name, from the same template CreateTexture
            // used, so it matches the cache key. Example: Live_Bg with id 7 looks up
            // Live/Bg2D/bg_live_0007.
            string assetName = string.Empty;
            // ペティットカードのアイコンの場合
            if ( textureType == eTextureType.Card_Icon_Petit ) {
                assetName = string.Format( CARD_ASSET_PETIT_PATH, id );
            } // Ｓカードのアイコンの場合
            else if ( textureType == eTextureType.Card_Icon_S ) {
                assetName = string.Format( CARD_ASSET_S_PATH, id );
            }// Ｌカードのアイコンの場合
            else if ( textureType == eTextureType.Card_Icon_L ) {
                assetName = string.Format( CARD_ASSET_L_PATH, id );
            } // アイテムのＳアイコンの場合
            else if ( textureType == eTextureType.Item_Icon_S ) {
                assetName = string.Format( ITEM_ASSET_PATH, id );
            }// 部屋アイテムのＳアイコンの場合
            else if ( textureType == eTextureType.Room_Item_Icon_S ) {
                assetName = string.Format( ROOM_ITEM_ASSET_PATH, id );
            }// ジャケットのＳアイコンの場合
            else if ( textureType == eTextureType.Jacket_Icon_S ) {
                assetName = string.Format( JACKET_S_ASSET_PATH, id );
            }// ジャケットのＭアイコンの場合
            else if ( textureType == eTextureType.Jacket_M ) {
                assetName = string.Format( JACKET_M_ASSET_PATH, id );
            }// ２Ⅾ背景アイコンの場合
            else if ( textureType == eTextureType.Live_Bg ) {
                assetName = string.Format( LIVE_BG2D_PATH, id );
            }// ２Ⅾ背景衣装分アイコンの場合
            else if ( textureType == eTextureType.Live_Sub_Bg ) {
                assetName = string.Format( LIVE_SUBBG2D_PATH, id );
            }
            return GetTextureByName( assetName );
        }

        // テクスチャを取得
        public Texture2D GetTextureByName( string textureName ) {
            // Cache first, then a synchronous LoadObject on a miss. A null result, from a missing
            // object or one that is not a Texture2D, is returned but not cached, so the next call
            // tries again.
            if ( _textureList.ContainsKey( textureName ) ) {
                return _textureList[ textureName ];
            }
            if ( ( textureName == string.Empty ) || ( textureName == null ) ) {
                return null;
            }
            var texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject( textureName ) as Texture2D;
            if ( null != texture ) {
                _textureList.Add( textureName, texture );
            }
            return texture;
        }

        // テクスチャを登録
        public void SetTextureByName( string textureName ) {
            // Unlike GetTextureByName, this stores the result even when it is null, and later
            // lookups then return that cached null without reloading.
            if ( _textureList.ContainsKey( textureName ) ) {
                return;
            }
            if ( ( textureName == string.Empty ) || ( textureName == null ) ) {
                return;
            }
            var texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject( textureName ) as Texture2D;
            _textureList.Add( textureName, texture );
        }

        // 資源開放しない指定
        public void RegistNotRemoveAsset( string dataName ) {
            // Dropping a name from the record keeps RemoveAsset from handing it to SceneManager;
            // it also lets a later AddLoadData of that name queue it for download again.
            if ( _alreadyDownloadList.Contains( dataName ) ) {
                _alreadyDownloadList.Remove( dataName );
            }
        }

        // 資源開放
        public void RemoveAsset() {
            // Hands every bundle recorded since Init or the last RemoveAsset to
            // SceneManager.AddLoadResource, then clears the record so those names can be queued
            // again; _textureList keeps its textures.
            for ( int i = 0 ; i < _alreadyDownloadList.Count ; i++ ) {
                SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource( _alreadyDownloadList[ i ] );
            }
            _alreadyDownloadList.Clear();
        }
        // テクスチャ生成
        private void CreateTexture( string textureBaseName, int id ) {
            // Loads the formatted path unless already cached; a failed load is not cached.
            var textureName = string.Format( textureBaseName, id );
            if ( string.IsNullOrEmpty( textureName ) || _textureList.ContainsKey( textureName ) ) {
                return;
            }
            var texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject( textureName ) as Texture2D;
            if ( null != texture ) {
                _textureList.Add( textureName, texture );
            }
        }
    }
}
