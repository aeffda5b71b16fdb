/*
 * Resolves card and item image assets for member views. A (cardId, size) pair is mapped to a
 * bundle name and texture path through format strings chosen by SetCardSize, and to a cache key
 * through CalcIndex. Textures are shared through MemberTextureManager's textureDic and registered
 * in the member temp index list, while sprites stay in this instance's _spriteDic. Requests that
 * are neither cached nor present locally become CardDownloadTask entries, which Update runs one
 * download at a time, gated by done. The SetDownloadAndLoad methods and PreRequestGetSprites start
 * their downloads directly, and loaded bundle names are recorded so UnloadInstansDeleteLest can
 * remove them later.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Stage
{
/// <summary>
/// One queued request holds the card or item id, the eCardSize value as an int, and the callback
/// Update answers. The request methods set only one of the two callbacks, and Update checks the
/// texture callback first.
/// </summary>
public class CardDownloadTask
{
      public int id;
      public int size;
      public Action<Texture2D, int> CallbackDownloadTexture;
      public Action<Sprite, int> CallbackDownloadSprite;
}

public class MemberCardDownloadManager : MonoBehaviour {
      /// <summary>
      /// These values are passed around as plain ints, and SetCardSize and CalcIndex switch on
      /// them. Size_voice has a case in neither, so it leaves the formats unchanged and maps to
      /// index 0.
      /// </summary>
      public enum eCardSize {
            Size_s,
            Size_m,
            Size_l,
            Size_xl,
            Size_petit,
            Size_Item,
            Size_s_all,
            Size_m_all,
            Size_voice,
      }

      public enum DownloadType
     {
         CardIcon,
         ItemIcon,
     };

      /// <summary>
      /// Each name is the bundle file and each path is the texture inside it. For card 42 the s
      /// pair gives card_000042_s.unity3d and Card/000042/card/card_000042_s. Item ids use five
      /// digits, so item 7 gives item_00007_s.unity3d.
      /// </summary>
      private const string    CARD_ASSET_S_NAME       = "card_{0:D6}_s.unity3d";
      private const string    CARD_ASSET_S_PATH       = "Card/{0:000000}/card/card_{0:000000}_s";
      private const string    CARD_ASSET_M_NAME       = "card_{0:D6}_m.unity3d";
      private const string    CARD_ASSET_M_PATH       = "Card/{0:000000}/card/card_{0:000000}_m";
      private const string    CARD_ASSET_L_NAME       = "card_{0:D6}_l.unity3d";
      private const string    CARD_ASSET_L_PATH       = "Card/{0:000000}/card/card_{0:000000}_l";
      private const string    CARD_ASSET_XL_NAME      = "card_{0:D6}_xl.unity3d";
      private const string    CARD_ASSET_XL_PATH      = "Card/{0:000000}/card/card_{0:000000}_xl";
      private const string    CARD_ASSET_PETIT_NAME    = "card_petit_{0:D6}.unity3d";
      private const string    CARD_ASSET_PETIT_PATH    = "Card/{0:000000}/petit/petit_{0:000000}";
      private const string    ITEM_ASSET_NAME         = "item_{0:D5}_s.unity3d";
      private const string    ITEM_ASSET_PATH         = "Item/item_{0:00000}_s";
      /// <summary>
      /// Size_s_all and Size_m_all share this sm bundle name, pairing it with the s and m texture
      /// paths.
      /// </summary>
      private const string    CARD_ASSET_SM_NAME  = "card_{0:D6}_sm.unity3d";
      private const string    CARD_ASSET_VOICE_NAME   = "v/card_{0:D6}.acb";
      /// <summary>
      /// CalcIndex adds these offsets so that each size of the same id gets its own cache key. For
      /// example, card 100012 at size m becomes 2100012. Keys only stay apart while ids are below
      /// 1000000.
      /// </summary>
      private const int       PLUS_INDEX_CARD_M       = 2000000;
      private const int       PLUS_INDEX_CARD_L       = 3000000;
      private const int       PLUS_INDEX_CARD_XL      = 4000000;
      private const int       PLUS_INDEX_PETIT        = 6000000;
      private const int       PLUS_INDEX_ITEM         = 7000000;
      private const int       PLUS_INDEX_VOICE        = 8000000;

      /// <summary>
      /// Every SetCardSize call overwrites these format strings, so code that uses them after an
      /// asynchronous step copies them into locals first.
      /// </summary>
      private string  assetName;
      private string  assetPath;

      /// <summary>
      /// _downloadCount, _downloadList, _downloadAction and _downloadSize drive the chained loads
      /// in SetNextDownLoad.
      /// </summary>
      private int    _downloadCount;
      private Action _downloadAction;
      private int    _downloadSize;
      /// <summary>
      /// Set in the inspector. Awake uses it to pick the card s or item formats before any
      /// SetCardSize call.
      /// </summary>
      [SerializeField] private DownloadType   _downloadType;

      /// <summary>
      /// Holds the last size passed to SetCardSize. PreRequestGetSprites reads it to build cache
      /// keys that match its formats.
      /// </summary>
      private int    _size;

      /// <summary>
      /// Cached in Awake. Every stored texture index is added to its list once, guarded by
      /// CheckIndexList.
      /// </summary>
      private TempData.MemberTempData _memberTemp;

      private List<int>             _downloadList = new List<int>();
      /// <summary>
      /// Sprites built by this instance, keyed by CalcIndex value. An entry can be null when a
      /// download produced no texture.
      /// </summary>
      private Dictionary<int, Sprite>   _spriteDic    = new Dictionary<int, Sprite>();
      /// <summary>
      /// Update checks this before loading, so a texture found here is turned into a sprite without
      /// any asset access.
      /// </summary>
      private Dictionary<int, Texture2D> _textureDic    = new Dictionary<int, Texture2D>();
      /// <summary>
      /// Bundle names removed by UnloadDeleteList.
      /// </summary>
      private List<string>          _deleteList   = new List<string>();
      /// <summary>
      /// Bundle names recorded after each texture load, for UnloadInstansDeleteLest to remove.
      /// </summary>
      private List<string>          _instanceDeleteList   = new List<string>();

      /// <summary>
      /// Set by OnApplicationQuit so that OnDestroy skips asset removal during shutdown.
      /// </summary>
      private bool _quitting = false;

      /// <summary>
      /// Filled by RequestGetTexture and RequestGetSprite and drained by Update in FIFO order.
      /// </summary>
      private Queue<CardDownloadTask> _queueTask = new Queue<CardDownloadTask>();

    /// <summary>
    /// Only Update writes this, so it reflects the queue as of the last Update and lags behind
    /// requests made since.
    /// </summary>
    public bool AllDone { get; private set; }

    /// <summary>
    /// Indexes Update has already dispatched. A later task for the same index is answered from the
    /// cache, or with null, instead of downloading again. Because Update runs one download at a
    /// time, the repeat is only reached after the first load has stored its result.
    /// </summary>
    private List<int>             _requestedList = new List<int>();

      /// <summary>
      /// Sets the default formats from _downloadType. The other sizes are reachable only through
      /// SetCardSize.
      /// </summary>
      void Awake()
      {
            _memberTemp = SingletonMonoBehaviour<TempData>.instance.memberTemp;
            if ( _downloadType == DownloadType.CardIcon ) {
                  assetName   = CARD_ASSET_S_NAME;
                  assetPath   = CARD_ASSET_S_PATH;
            }
            else {
                  assetName   = ITEM_ASSET_NAME;
                  assetPath   = ITEM_ASSET_PATH;
            }
      }

      /// <summary>
      /// Stores size and swaps the shared format pair. An unlisted value such as Size_voice keeps
      /// the previous formats, while _size still changes.
      /// </summary>
      public void SetCardSize(int size) {
        _size = size;
            switch ( size ) {
                  case ( int )eCardSize.Size_s:
                        assetName   = CARD_ASSET_S_NAME;
                        assetPath   = CARD_ASSET_S_PATH;
                        break;
                  case ( int )eCardSize.Size_m:
                        assetName   = CARD_ASSET_M_NAME;
                        assetPath   = CARD_ASSET_M_PATH;
                        break;
                  case ( int )eCardSize.Size_l:
                        assetName   = CARD_ASSET_L_NAME;
                        assetPath   = CARD_ASSET_L_PATH;
                        break;
                  case ( int )eCardSize.Size_xl:
                        assetName   = CARD_ASSET_XL_NAME;
                        assetPath   = CARD_ASSET_XL_PATH;
                        break;
                  case ( int )eCardSize.Size_petit:
                        assetName   = CARD_ASSET_PETIT_NAME;
                        assetPath   = CARD_ASSET_PETIT_PATH;
                        break;
                  case ( int )eCardSize.Size_Item:
                        assetName   = ITEM_ASSET_NAME;
                        assetPath   = ITEM_ASSET_PATH;
                        break;
                  case ( int )eCardSize.Size_s_all:
                        assetName   = CARD_ASSET_SM_NAME;
                        assetPath   = CARD_ASSET_S_PATH;
                        break;
                  case ( int )eCardSize.Size_m_all:
                        assetName   = CARD_ASSET_SM_NAME;
                        assetPath   = CARD_ASSET_M_PATH;
                        break;
            }
      }

      /// <summary>
      /// Builds the cache key by adding the size's offset. s and s_all keep the id, m and m_all
      /// share one offset and therefore one key, and Size_voice or any other value returns 0
      /// whatever cardId is.
      /// </summary>
      public int CalcIndex( int cardId, int size )
      {
          int memberIndex = 0;
            switch ( size ) {
                  case ( int )eCardSize.Size_s:
                  case ( int )eCardSize.Size_s_all:
                      memberIndex = cardId;
                      break;
                  case ( int )eCardSize.Size_m:
                  case ( int )eCardSize.Size_m_all:
                      memberIndex = cardId + PLUS_INDEX_CARD_M;
                      break;
                  case ( int )eCardSize.Size_l:
                      memberIndex = cardId + PLUS_INDEX_CARD_L;
                      break;
                  case ( int )eCardSize.Size_xl:
                      memberIndex = cardId + PLUS_INDEX_CARD_XL;
                      break;
                  case ( int )eCardSize.Size_petit:
                      memberIndex = cardId + PLUS_INDEX_PETIT;
                      break;
                 case ( int )eCardSize.Size_Item:
                      memberIndex = cardId + PLUS_INDEX_ITEM;
                      break;
            }
        return memberIndex;
      }


      /// <summary>
      /// Downloads and loads each id one after another, in the size set when it starts. The
      /// delegate reads requestList[i] while the loop index still holds, because each coroutine is
      /// awaited before i advances.
      /// </summary>
      public IEnumerator PreRequestGetSprites( List<int> requestList )
      {
            // The formats and size are copied before the loop, because other calls may change the
            // shared fields while this coroutine waits.
            string requestName = assetName;
            string requestPath = assetPath;
            int requestSize = _size;
            for ( int i = 0; i < requestList.Count; i++ ) {
                // Each download is awaited before its load, so each id is finished before the next
                // one begins.
                yield return StartCoroutine ( SingletonMonoBehaviour< ResourcesManager >.instance.DownloadAsset( string.Format( requestName, requestList[i] ), null ) );
                  yield return StartCoroutine( SingletonMonoBehaviour<ResourcesManager>.instance.LoadAssetAsync( string.Format( requestName, requestList[i] ), delegate() {

                        Texture2D tex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject( string.Format( requestPath, requestList[i] ) ) as Texture2D;
                        int memberIndex = CalcIndex( requestList[i], requestSize);
                        // The result goes into the shared textureDic and the temp index list, the
                        // same places the texture paths write to.
                        MemberSingleton<MemberTextureManager>.instance.textureDic[memberIndex] = tex;
                        if (!_memberTemp.CheckIndexList(memberIndex))
                        {
                            _memberTemp.AddIndex(memberIndex);
                        }
                        done = true;
                  } ) );
            }
      }

    /// <summary>
    /// Answers in one of three ways: at once from a non-null shared texture; at once from a bundle
    /// already present locally, loaded synchronously and recorded for unloading; or later, through
    /// a queued task that Update downloads.
    /// </summary>
    public void RequestGetTexture( int cardId, Action<Texture2D, int> callback, int size = 0 )
    {
        int index = CalcIndex( cardId, size );
        if ( MemberSingleton<MemberTextureManager>.instance.textureDic.ContainsKey(index) && MemberSingleton<MemberTextureManager>.instance.textureDic[index] != null) {
            if ( callback != null ) {
                    callback( MemberSingleton<MemberTextureManager>.instance.textureDic[index], cardId );
            }
      }
            else {
                  // SetCardSize must run before the formats are read below, and it also changes
                  // them for every later caller.
                  SetCardSize( size );
                  bool existsAsset = SingletonMonoBehaviour<ResourcesManager>.instance.ExistsAssetBundle( string.Format( assetName, cardId ) );
                    if ( existsAsset ) {
                          Texture2D tex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>( string.Format( assetPath, cardId ), true );
                          if ( tex != null ) {
                              _instanceDeleteList.Add(string.Format( assetName, cardId ));
                              MemberSingleton<MemberTextureManager>.instance.textureDic[index] = tex;
                              if (!_memberTemp.CheckIndexList(index))
                              {
                                  _memberTemp.AddIndex(index);
                              }
                              if (callback != null)
                              {
                                  callback(MemberSingleton<MemberTextureManager>.instance.textureDic[index], cardId);
                              }
                              // Returning here skips the queue. If the local load yields null, the
                              // request falls through to a download.
                              return;
                          }
                    }
                    // The task reaches Update only through the queue. Update's branches test the
                    // callbacks, so a task with a null callback is dequeued without loading
                    // anything.
                    CardDownloadTask cardTask = new CardDownloadTask();
                    cardTask.id = cardId;
                    cardTask.size = size;
                    cardTask.CallbackDownloadTexture = callback;
                    _queueTask.Enqueue(cardTask); 
            }
    }

    /// <summary>
    /// Serves only this instance's _spriteDic synchronously. Any miss is queued, even when the
    /// texture already exists in the shared dictionary. The callback is invoked without a null
    /// check.
    /// </summary>
    public void RequestGetSprite( int cardId, Action<Sprite, int> callback, int size = 0 )
    {
        int index = CalcIndex( cardId, size );
        if ( _spriteDic.ContainsKey(index) ) {
            callback( _spriteDic[index], cardId );
        }
      else {
                CardDownloadTask cardTask = new CardDownloadTask();
                cardTask.id = cardId;
                cardTask.size = size;
                cardTask.CallbackDownloadSprite = callback;
                _queueTask.Enqueue(cardTask); 
        }
    }

    /// <summary>
    /// True when no download started by Update is running. Update stops dequeuing while it is
    /// false, and each download's completion delegate sets it back to true.
    /// </summary>
    private bool done = true;

    /// <summary>
    /// Drains the queue until a task needs a download. Starting a download sets done to false,
    /// which ends the loop for this frame, and later tasks wait until its delegate sets done again.
    /// Cache hits, repeats and synchronous loads are all handled within the same frame.
    /// </summary>
    void Update() {

        while (done && _queueTask.Count != 0)
        {
            if(done && _queueTask.Count > 0) {
                CardDownloadTask task = _queueTask.Dequeue();
                if (task.CallbackDownloadTexture != null) {
                    int index = CalcIndex( task.id, task.size );
                    // A repeat of a dispatched index is answered from the cache, or with null when
                    // no entry was stored.
                    if (_requestedList.Contains(index)){
                        Texture2D texTemp;
                        if (MemberSingleton<MemberTextureManager>.instance.textureDic.TryGetValue(index, out texTemp)){
                            task.CallbackDownloadTexture(MemberSingleton<MemberTextureManager>.instance.textureDic[index], task.id);
                        }else{
                            task.CallbackDownloadTexture(null, task.id);
                        }
                    }else{
                        // The index is marked before the download starts, so a failed load still
                        // counts as requested.
                        _requestedList.Add( index );
                        SetCardSize( task.size );
                        // Copied because the delegates run in later frames, after other
                        // SetCardSize calls may have changed the shared formats.
                        string taskName = assetName;
                        string taskPath = assetPath;
                        StartCoroutine( SingletonMonoBehaviour< ResourcesManager >.instance.DownloadAsset( string.Format( taskName, task.id ), delegate() {
                            StartCoroutine( SingletonMonoBehaviour<ResourcesManager>.instance.LoadAssetAsync( string.Format( taskName, task.id ), delegate() {
                                              _instanceDeleteList.Add(string.Format( taskName, task.id ));
                                              Texture2D tex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject( string.Format( taskPath, task.id ) ) as Texture2D;
                                              MemberSingleton<MemberTextureManager>.instance.textureDic[index] = tex;
                                              if (!_memberTemp.CheckIndexList(index))
                                              {
                                                  _memberTemp.AddIndex(index);
                                              }
                                              if (task.CallbackDownloadTexture != null)
                                              {
                                                  task.CallbackDownloadTexture(MemberSingleton<MemberTextureManager>.instance.textureDic[index], task.id);
                                              }
                                              done = true;
                                } ) );
                            } ) );
                        // Set after the coroutines start. This ends the while loop until the load
                        // delegate sets done to true.
                        done = false;
                    }
                }
                else if ( task.CallbackDownloadSprite != null ) {
                    int index = CalcIndex( task.id, task.size );
                    if (_requestedList.Contains(index)){
                        Sprite spTemp;
                        if (_spriteDic.TryGetValue(index, out spTemp)){
                            task.CallbackDownloadSprite(_spriteDic[index], task.id);
                        }else{
                            task.CallbackDownloadSprite(null, task.id);
                        }
                        // Goes straight to the next queued task. The other sprite cases also keep
                        // looping, because done stays true unless a download starts.
                        continue;
                    }else if ( _textureDic.ContainsKey(index) ) {
                          Texture2D texSprite = _textureDic[index];
                          var newSprite = Sprite.Create( texSprite, new Rect( 0.0f, 0.0f, texSprite.width, texSprite.height ), Vector2.zero );
                          task.CallbackDownloadSprite( newSprite, task.id );
                          _spriteDic[index] = newSprite;
                      }
                      else {
                          _requestedList.Add( index );
                          SetCardSize( task.size );
                        // First tries a synchronous load through the toolbox AssetManager using
                        // the path format. Only a null result leads to a download.
                        Texture2D texSprite = (Texture2D)Cute.Toolbox.AssetManager.LoadObject(string.Format( assetPath, task.id ), typeof( Texture2D ));
                        if (texSprite != null){
                            Sprite sp = Sprite.Create( texSprite, new Rect( 0.0f, 0.0f, texSprite.width, texSprite.height ), Vector2.zero );
                            task.CallbackDownloadSprite( sp, task.id );
                            _spriteDic[index] = sp;
                          }else{
                            // Copied for the delayed delegates, as in the texture branch.
                            string spriteName = assetName;
                            string spritePath = assetPath;
                            StartCoroutine( SingletonMonoBehaviour< ResourcesManager >.instance.DownloadAsset( string.Format( spriteName, task.id ), delegate() {
                                StartCoroutine( SingletonMonoBehaviour<ResourcesManager>.instance.LoadAssetAsync( string.Format( spriteName, task.id ), delegate() {
                                                  texSprite = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject( string.Format( spritePath, task.id ) ) as Texture2D;
                                                  // A null texture produces a null sprite, which is
                                                  // still cached and passed to the callback, so later
                                                  // repeats for this index also get null.
                                                  Sprite sp = texSprite != null ? Sprite.Create( texSprite, new Rect( 0.0f, 0.0f, texSprite.width, texSprite.height ), Vector2.zero ) : null;
                                                  task.CallbackDownloadSprite( sp, task.id );
                                                  _spriteDic[index] = sp;
                                                  done = true;
                                      } ) );
                                  } ) );
                            done = false;

                        }
                    }
                }
            }
        }

        // AllDone is set once the queue is empty and no queued download is in flight.
        if ( _queueTask.Count == 0 && done ) {
            AllDone = true;
        }
        else {
            AllDone = false;
        }
    }

      void OnApplicationQuit ()
      {
            _quitting = true;
      }

      /// <summary>
      /// Removes one bundle per cached sprite, named by formatting the assetName current at
      /// destruction with the sprite's key.
      /// </summary>
      void OnDestroy ()
      {
            if ( _quitting )
                  return;
            foreach ( KeyValuePair< int, Sprite > pair in _spriteDic ) {
                        SingletonMonoBehaviour< ResourcesManager >.instance.RemoveAsset( string.Format( assetName, pair.Key ) );
                  }
      }

      /// <summary>
      /// Calls back at once when the shared texture is cached. Otherwise it downloads directly
      /// rather than through the queue, so the load runs alongside Update's and does not affect
      /// done or AllDone. The callback receives no texture, so callers read textureDic afterwards.
      /// </summary>
      public void SetDownloadAndLoadTexture(int cardId, Action callback, int size = 0)
      {
          var index = CalcIndex( cardId, size );
        if ( MemberSingleton<MemberTextureManager>.instance.textureDic.ContainsKey(index) && MemberSingleton<MemberTextureManager>.instance.textureDic[index] != null) {
                if ( callback != null ) {
                      callback();
                }
            }
            else {
                  SetCardSize( size );
                  // SetCardSize runs first so that DownloadAndSetTexture copies the right formats.
                  DownloadAndSetTexture(cardId, index, callback);
            }
      }

        /// <summary>
        /// Downloads and then loads the bundle, stores the texture (which may be null) under index,
        /// registers the index and the bundle for unloading, and calls back. The formats are copied
        /// up front because the delegates run after other calls may have switched them.
        /// </summary>
        private void DownloadAndSetTexture(int cardId, int index, Action callback)
        {
            string bundleName = assetName;
            string texPath = assetPath;
            StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAsset(string.Format(bundleName, cardId), delegate () {
                StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.LoadAssetAsync(string.Format(bundleName, cardId), delegate () {
                    _instanceDeleteList.Add(string.Format(bundleName, cardId));
                    Texture2D tex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(string.Format(texPath, cardId)) as Texture2D;
                    MemberSingleton<MemberTextureManager>.instance.textureDic[index] = tex;
                    if (!_memberTemp.CheckIndexList( index ) )
                    {
                        _memberTemp.AddIndex(index);
                    }
                    if ( callback != null ) {
                        callback();
                    }
                }));
            }));
        }

        /// <summary>
        /// Voice data uses its own fixed name (card 42 gives v/card_000042.acb) and no SetCardSize,
        /// so it leaves the image formats alone. The callback fires after the load step, or at once
        /// when the sound file already exists.
        /// </summary>
        public void DownloadVoiceData(int cardId, Action callback = null)
        {
            // WebPlayerでDLすると永久にダウンロードが開始しないため
            // もしWebPlayerの場合はすでにシーン開始前にダウンロードが終わっている状態なのでそのまま通す
            if (SingletonMonoBehaviour<ResourcesManager>.instance.ExistsSoundFile(string.Format(CARD_ASSET_VOICE_NAME, cardId)))
            {
                if (callback != null)
                {
                    callback();
                }
            }
            else
            {
                StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAsset(string.Format(CARD_ASSET_VOICE_NAME, cardId), delegate () {
                    StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.LoadAssetAsync(string.Format(CARD_ASSET_VOICE_NAME, cardId), delegate () {
                        if (callback != null)
                        {
                            callback();
                        }
                    }));
                }));
            }
        }

        /// <summary>
        /// Uses one size for the whole list. The first pass loads bundles already present and
        /// collects the names of cards still without a texture, and a single group download covers
        /// those. With none missing, or with an empty list, the callback runs at once.
        /// </summary>
        public void SetDownloadAndLoadTextureList(List<int> cardList, Action callback, int size = 0)
        {
            var assetBundleList = new List<string>();
            SetCardSize(size);
            for (int i=0; i < cardList.Count; i++)
            {
                var index = CalcIndex(cardList[i], size);
                bool existsAsset = SingletonMonoBehaviour<ResourcesManager>.instance.ExistsAssetBundle( string.Format( assetName, cardList[i] ) );
                if ( existsAsset )
                {
                    Texture2D tex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>( string.Format( assetPath, cardList[i] ), true );
                    if ( tex != null ) {
                        _instanceDeleteList.Add(string.Format( assetName, cardList[i] ));
                        MemberSingleton<MemberTextureManager>.instance.textureDic[index] = tex;
                        if (!_memberTemp.CheckIndexList(index))
                        {
                            _memberTemp.AddIndex(index);
                        }
                    }
                }
                if (!MemberSingleton<MemberTextureManager>.instance.textureDic.ContainsKey(index) || MemberSingleton<MemberTextureManager>.instance.textureDic[index] == null)
                {
                    assetBundleList.Add(string.Format(assetName, cardList[i]));
                }
            }
            if (assetBundleList.Count > 0)
            {
                // Copied because the group delegate runs later.
                string groupName = assetName;
                string groupPath = assetPath;
                StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset(assetBundleList, delegate () {
                    // After the group completes, every card in the list is loaded again and
                    // stored, including those found locally in the first pass. Each bundle name is
                    // appended to the unload list again.
                    for (int i = 0; i < cardList.Count; i++)
                    {
                        var index = CalcIndex(cardList[i], size);
                        _instanceDeleteList.Add(string.Format(groupName, cardList[i]));
                        Texture2D tex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(string.Format(groupPath, cardList[i])) as Texture2D;
                        MemberSingleton<MemberTextureManager>.instance.textureDic[index] = tex;
                        if (!_memberTemp.CheckIndexList(index))
                        {
                            _memberTemp.AddIndex(index);
                        }
                    }
                    if (callback != null)
                    {
                        callback();
                    }
                }));
            }
            else if (callback != null)
            {
                callback();
            }
        }

      /// <summary>
      /// Advances through _downloadList one load at a time, with each load's callback starting the
      /// next, and the last entry gets _downloadAction instead. With three entries and
      /// _downloadCount starting at 0, the first call loads entry 1 and chains; the second loads
      /// entry 2, which equals Count - 1, with the final action.
      /// </summary>
      private void SetNextDownLoad() {
            _downloadCount++;
            if ( _downloadCount == _downloadList.Count - 1 ) {
                  SetDownloadAndLoadTexture( _downloadList[_downloadCount], _downloadAction, _downloadSize );
            }
            else {
                  SetDownloadAndLoadTexture(
                        _downloadList[_downloadCount],
                        () => SetNextDownLoad(),
                        _downloadSize
                  );
            }
      }

      /// <summary>
      /// Removes each non-null name in _deleteList and clears the list. It then empties the shared
      /// textureDic, which drops cached textures for every user of MemberTextureManager, not just
      /// this instance.
      /// </summary>
      public void UnloadDeleteList() {
            for ( int i = 0; i < _deleteList.Count; i++ ) {
                  if ( _deleteList[i] != null ) {
                        SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAsset( _deleteList[i] );
                  }
            }
            _deleteList.Clear();
            if ( MemberSingleton<MemberTextureManager>.instance.textureDic.Count > 0 ) {
                  MemberSingleton<MemberTextureManager>.instance.textureDic.Clear();
            }
      }

      /// <summary>
      /// Removes every bundle recorded after a texture load and clears the list. textureDic entries
      /// are left in place.
      /// </summary>
      public void UnloadInstansDeleteLest() {
          for ( int i = 0; i < _instanceDeleteList.Count; i++ ) {
                if ( _instanceDeleteList[i] != null ) {
                      SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAsset( _instanceDeleteList[i] );
                }
          }
            _instanceDeleteList.Clear();
      }

    /// <summary>
    /// サムネイルの大きさ (eCardSize)
    /// </summary>
    public enum TUMB_SIZE
    {
        /// <summary>
        /// Each member equals an eCardSize value, so it can be cast to int and passed as the size
        /// argument of the request methods.
        /// </summary>
        SMALL = (int)eCardSize.Size_s,
        MIDDLE = (int)eCardSize.Size_m,
        BIG = (int)eCardSize.Size_l,
        FULL = (int)eCardSize.Size_xl,
    }

    public enum eDownloadPriority
    {
        LOW = (int)eCardSize.Size_s,	// passed as the size; values not shown by the code
        NORMAL = (int)eCardSize.Size_m,
        HIGH = (int)eCardSize.Size_l,
        ENDURE = (int)eCardSize.Size_xl,
    }

    public static class LOAD_IMAGE_TYPE
    {
        public const int BASE_IMAGE = (int)eCardSize.Size_l;	// passed as the size; values not shown by the code
        public const int GROW_IMAGE = (int)eCardSize.Size_xl;
    }

    public static class eDownloadType
    {
        public const int Local = (int)eCardSize.Size_s;	// the default size
    }

    public static class eIconType
    {
        public const int SMALL = (int)eCardSize.Size_s;
    }

    public enum ItemIconType
    {
        /// <summary>
        /// Equal to Size_Item, so it selects the item formats and the PLUS_INDEX_ITEM offset.
        /// </summary>
        DistinctionPsrItemIcon = (int)eCardSize.Size_Item,
    }
}
}
