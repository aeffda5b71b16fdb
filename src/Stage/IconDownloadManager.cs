/*
 * Loads card, item, room-item and petit icon textures from downloadable asset bundles, caches them
 * as textures or sprites under a key built from the id plus a size offset, and fetches card voice
 * data. RequestGetTexture only enqueues a task, which Update drains behind the shared done flag,
 * pausing while a download it started is pending. RequestGetSingleTexture and RequestGetSprite2
 * start their own download at once. The three request methods answer from the cache when the key
 * is present, and results reach the caller through a callback that also carries the requested id.
 * Bundle names recorded as loaded are handed to ResourcesManager when the component is destroyed,
 * except during application quit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

namespace Stage
{
    public class IconDownloadManager : MonoBehaviour
    {
        /// <summary> カードアイコン_Sサイズ　アセット名</summary>
        private const string CARD_ASSET_S_NAME = "card_{0:00000}_s.unity3d";
        /// <summary> カードアイコン_Sサイズ　アセットパス</summary>
        private const string CARD_ASSET_S_PATH = "Card/{0:00000}/card/card_{0:00000}_s";
        /// <summary> カードアイコン_Mサイズ　アセット名</summary>
        private const string CARD_ASSET_M_NAME = "card_{0:00000}_m.unity3d";
        /// <summary> カードアイコン_Mサイズ　アセットパス</summary> 
        private const string CARD_ASSET_M_PATH = "Card/{0:00000}/card/card_{0:00000}_m";
        /// <summary> カードアイコン_Lサイズ　アセット名</summary>
        private const string CARD_ASSET_L_NAME = "card_{0:00000}_l.unity3d";
        /// <summary> カードアイコン_Lサイズ　アセットパス</summary> 
        private const string CARD_ASSET_L_PATH = "Card/{0:00000}/card/card_{0:00000}_l";
        /// <summary> カードアイコン_XLサイズ　アセット名</summary>
        private const string CARD_ASSET_XL_NAME = "card_{0:00000}_xl.unity3d";
        /// <summary> カードアイコン_XLサイズ　アセットパス</summary> 
        private const string CARD_ASSET_XL_PATH = "Card/{0:00000}/card/card_{0:00000}_xl";
        /// <summary> アイテムアイコン_Sサイズ　アセット名</summary>
        private const string ITEM_ASSET_NAME = "item_{0:00000}_s.unity3d";
        /// <summary> アイテムアイコン_Sサイズ　アセットパス</summary>
        private const string ITEM_ASSET_PATH = "Item/item_{0:00000}_s";
        /// <summary> ルームアイテムアイコン_Sサイズ　アセット名</summary>
        private const string ROOMITEM_ASSET_NAME = "room_icon_{0:D6}.unity3d";
        /// <summary> ルームアイテムアイコン_Sサイズ　アセットパス</summary>
        private const string ROOMITEM_ASSET_PATH = "Room/Icon/{0:D6}/room_item_{0:D6}_s";
        /// <summary>カードプチアイコン アセット名</summary>
        private const string CARD_ASSET_PETIT_NAME = "card_petit_{0:D6}.unity3d";
        /// <summary> カードプチアイコン　アセットパス</summary>
        private const string CARD_ASSET_PETIT_PATH = "Card/{0:000000}/petit/petit_{0:000000}";
        /// <summary> カードボイスアセット名</summary>
        private const string CARD_ASSET_VOICE_NAME = "v/card_{0:D6}.acb";
        /// <summary> key計算用プラス値 Sサイズの場合</summary>
        private const int PLUS_INDEX_CARD_S = 1000000;
        /// <summary> key計算用プラス値 Mサイズの場合</summary>
        private const int PLUS_INDEX_CARD_M = 2000000;
        /// <summary> key計算用プラス値 Lサイズの場合</summary>
        private const int PLUS_INDEX_CARD_L = 3000000;
        /// <summary> key計算用プラス値 XLサイズの場合</summary>
        private const int PLUS_INDEX_CARD_XL = 4000000;
        /// <summary> key計算用プラス値 プチアイコンの場合</summary>
        private const int PLUS_INDEX_PETIT = 6000000;

        /// <summary>
        /// Name and path format templates chosen by SetCardSize and read only by
        /// DownloadAndSetTexture; they stay null until SetCardSize hits a case, so that method
        /// depends on SetCardSize being called first.
        /// </summary>
        private string assetNameString;
        private string assetPathString;

        /// <summary>
        /// Set by OnApplicationQuit so that OnDestroy can skip releasing bundles while the
        /// application is shutting down.
        /// </summary>
        private bool _quitting;

        /// <summary>
        /// Both caches are keyed by the CalcIndex result, so one id requested at two sizes occupies
        /// two entries. RequestGetSprite2 and the sprite branch of Update fill both caches; texture
        /// requests and PreRequestGetSprites fill only the texture cache.
        /// </summary>
        private Dictionary<int, Sprite> _spriteDic = new Dictionary<int, Sprite>();
        private Dictionary<int, Texture2D> _textureDic = new Dictionary<int, Texture2D>();

        /// <summary>
        /// Pending tasks from RequestGetTexture, consumed first in, first out by Update.
        /// </summary>
        private Queue<IconDownloadTask> _queueTask = new Queue<IconDownloadTask>();
        /// <summary>
        /// Keys that Update has already dispatched; a later task with the same key is answered from
        /// the caches instead of being loaded again. Nothing removes entries from this list.
        /// </summary>
        private List<int> _requestedList = new List<int>();

        /// <summary>
        /// Bundle names recorded as loads complete; OnDestroy passes the whole list to
        /// ResourcesManager.RemoveAssetGroup.
        /// </summary>
        private List<string> _loadedAssetBundleNames = new List<string>();
        #region newmethod
        /// <summary>
        /// Selects which name and path templates a request formats with the id. It is independent
        /// of the size argument that picks the cache key, so the key reflects only the size passed.
        /// </summary>
        public enum DownloadType
        {
            CardIconS,
            CardIconM,
            CardIconL,
            CardIconXL,
            ItemIcon,
            RoomItemIcon,
            Petit
        }
        /// <summary>
        /// サイズに関する設定
        /// </summary>
        public enum eCardSize
        {
            //!< SサイズのIcon
            Size_s,
            //!< MサイズのIcon
            Size_m,
            //!< LサイズのIcon
            Size_l,
            Size_xl,
            Size_petit,
            /// <summary>
            /// Size_Item and Size_Room add no offset in CalcIndex, so their key is the bare id.
            /// SetCardSize has no case for Size_Room and keeps its previous templates.
            /// </summary>
            Size_Item,
            Size_Room,
        }
        /// <summary> 全部読み込み完了した時にtrue</summary>
        public bool AllDone { get; private set; }
        /// <summary>
        /// Gate shared by Update and the download callbacks. Update only dequeues while it is true
        /// and sets it false after starting a download; that download's completion callback sets it
        /// true again. PreRequestGetSprites also sets it true as each of its loads finishes.
        /// </summary>
        private bool done = true;

        /// <summary>
        /// Coroutine that downloads and loads each id in requestList in turn, waiting for one
        /// single-bundle group before starting the next. Textures go into _textureDic under the
        /// bare id, which matches CalcIndex only for sizes without an offset; for example id 42 is
        /// stored at 42, while a Size_s lookup asks for 1000042.
        /// </summary>
        public IEnumerator PreRequestGetSprites(List<int> requestList, DownloadType type)
        {
            string assetName;
            string assetPath;
            if (type == DownloadType.CardIconS)
            {
                assetName = CARD_ASSET_S_NAME;
                assetPath = CARD_ASSET_S_PATH;
            }
            else if (type == DownloadType.CardIconM)
            {
                assetName = CARD_ASSET_M_NAME;
                assetPath = CARD_ASSET_M_PATH;
            }
            else if (type == DownloadType.CardIconL)
            {
                assetName = CARD_ASSET_L_NAME;
                assetPath = CARD_ASSET_L_PATH;
            }
            else if (type == DownloadType.CardIconXL)
            {
                assetName = CARD_ASSET_XL_NAME;
                assetPath = CARD_ASSET_XL_PATH;
            }
            else if (type == DownloadType.Petit)
            {
                assetName = CARD_ASSET_PETIT_NAME;
                assetPath = CARD_ASSET_PETIT_PATH;
            }
            else if (type == DownloadType.RoomItemIcon)
            {
                assetName = ROOMITEM_ASSET_NAME;
                assetPath = ROOMITEM_ASSET_PATH;
            }
            else
            {
                // ItemIcon reaches this branch, as would any type not listed above.
                assetName = ITEM_ASSET_NAME;
                assetPath = ITEM_ASSET_PATH;
            }

            List<string> assetGroup = new List<string>();
            for (int i = 0; i < requestList.Count; i++)
            {
                // A fresh one-element group for each id, so each download covers exactly one
                // bundle.
                assetGroup = new List<string>()
                {
                    String.Format(assetName,requestList[i])
                };

                // Yielding the nested coroutine makes the loop wait for this id's download and
                // load before moving to the next index.
                yield return StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset(assetGroup,
                () =>
                {
                    Texture2D tex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(String.Format(assetPath, requestList[i]), true, false) as Texture2D;

                    // Assignment by indexer overwrites any existing entry for the id, unlike the
                    // request methods, which keep the first cached value.
                    _textureDic[requestList[i]] = tex;
                    done = true;
                }));
            }
        }

        /// <summary>
        /// Chooses the templates that DownloadAndSetTexture formats. The int is compared against
        /// eCardSize values, and a value with no case, Size_Room included, leaves the previous
        /// templates in place.
        /// </summary>
        public void SetCardSize(int size)
        {
            switch (size)
            {
                case (int)eCardSize.Size_s:
                    assetNameString = CARD_ASSET_S_NAME;
                    assetPathString = CARD_ASSET_S_PATH;
                    break;
                case (int)eCardSize.Size_m:
                    assetNameString = CARD_ASSET_M_NAME;
                    assetPathString = CARD_ASSET_M_PATH;
                    break;
                case (int)eCardSize.Size_l:
                    assetNameString = CARD_ASSET_L_NAME;
                    assetPathString = CARD_ASSET_L_PATH;
                    break;
                case (int)eCardSize.Size_xl:
                    assetNameString = CARD_ASSET_XL_NAME;
                    assetPathString = CARD_ASSET_XL_PATH;
                    break;
                case (int)eCardSize.Size_petit:
                    assetNameString = CARD_ASSET_PETIT_NAME;
                    assetPathString = CARD_ASSET_PETIT_PATH;
                    break;
                case (int)eCardSize.Size_Item:
                    assetNameString = ITEM_ASSET_NAME;
                    assetPathString = ITEM_ASSET_PATH;
                    break;
            }
        }

        /// <summary>
        /// Builds the cache key by adding a fixed offset per size, so one id at different sizes
        /// gets distinct keys while ids stay below 1000000. For example, cardId 100001 with Size_m
        /// (1) gives 2100001, and with Size_petit (4) it gives 6100001. Item, room and any unlisted
        /// size return cardId unchanged.
        /// </summary>
        public int CalcIndex(int cardId, int size)
        {
            int index = 0;
            switch (size)
            {
                case (int)eCardSize.Size_s:
                    index = cardId + PLUS_INDEX_CARD_S;
                    break;
                case (int)eCardSize.Size_m:
                    index = cardId + PLUS_INDEX_CARD_M;
                    break;
                case (int)eCardSize.Size_l:
                    index = cardId + PLUS_INDEX_CARD_L;
                    break;
                case (int)eCardSize.Size_xl:
                    index = cardId + PLUS_INDEX_CARD_XL;
                    break;
                case (int)eCardSize.Size_petit:
                    index = cardId + PLUS_INDEX_PETIT;
                    break;
                default:
                    index = cardId;
                    break;
            }
            return index;
        }

        /// <summary>
        /// Answers synchronously from _textureDic when the key is cached. Otherwise it builds a
        /// task with the formatted name and path and enqueues it, so the callback fires later from
        /// Update. The default size 0 is Size_s, so omitting size keys the entry with the S offset
        /// whatever the type.
        /// </summary>
        public void RequestGetTexture(int cardId, DownloadType type, Action<Texture2D, int> callback, int size = 0)
        {
            int index = CalcIndex(cardId, size);
            if (_textureDic.ContainsKey(index))
            {
                callback(_textureDic[index], cardId);
                return;
            }

            IconDownloadTask task = new IconDownloadTask();

            task.id = cardId;
            task.indexDic = index;
            task.CallbackDownloadTexture = callback;

            if (type == DownloadType.CardIconS)
            {
                // For example, id 42 formats to card_00042_s.unity3d and
                // Card/00042/card/card_00042_s, because the 00000 pattern pads to five digits.
                task.assetName = String.Format(CARD_ASSET_S_NAME, task.id);
                task.assetPath = String.Format(CARD_ASSET_S_PATH, task.id);
            }
            else if (type == DownloadType.CardIconM)
            {
                task.assetName = String.Format(CARD_ASSET_M_NAME, task.id);
                task.assetPath = String.Format(CARD_ASSET_M_PATH, task.id);
            }
            else if (type == DownloadType.CardIconL)
            {
                task.assetName = String.Format(CARD_ASSET_L_NAME, task.id);
                task.assetPath = String.Format(CARD_ASSET_L_PATH, task.id);
            }
            else if (type == DownloadType.CardIconXL)
            {
                task.assetName = String.Format(CARD_ASSET_XL_NAME, task.id);
                task.assetPath = String.Format(CARD_ASSET_XL_PATH, task.id);
            }
            else if (type == DownloadType.ItemIcon)
            {
                task.assetName = String.Format(ITEM_ASSET_NAME, task.id);
                task.assetPath = String.Format(ITEM_ASSET_PATH, task.id);
            }
            else if (type == DownloadType.RoomItemIcon)
            {
                // The D6 format pads to six digits; for example, id 42 gives
                // room_icon_000042.unity3d.
                task.assetName = String.Format(ROOMITEM_ASSET_NAME, task.id);
                task.assetPath = String.Format(ROOMITEM_ASSET_PATH, task.id);
            }
            else if (type == DownloadType.Petit)
            {
                task.assetName = String.Format(CARD_ASSET_PETIT_NAME, task.id);
                task.assetPath = String.Format(CARD_ASSET_PETIT_PATH, task.id);
            }

            _queueTask.Enqueue(task);
        }

        /// <summary>
        /// Same cache check as RequestGetTexture, but on a miss it starts the download immediately
        /// instead of queueing. It does not consult the done gate or _requestedList, so it can run
        /// alongside queued work.
        /// </summary>
        public void RequestGetSingleTexture(int cardId, DownloadType type, Action<Texture2D, int> callback, int size = 0)
        {
            int index = CalcIndex(cardId, size);
            if (_textureDic.ContainsKey(index))
            {
                callback(_textureDic[index], cardId);
                return;
            }

            IconDownloadTask task = new IconDownloadTask();

            task.id = cardId;
            task.indexDic = index;
            task.CallbackDownloadTexture = callback;

            switch (type)
            {
                case DownloadType.CardIconS:
                    task.assetName = String.Format(CARD_ASSET_S_NAME, task.id);
                    task.assetPath = String.Format(CARD_ASSET_S_PATH, task.id);
                    break;
                case DownloadType.CardIconM:
                    task.assetName = String.Format(CARD_ASSET_M_NAME, task.id);
                    task.assetPath = String.Format(CARD_ASSET_M_PATH, task.id);
                    break;
                case DownloadType.CardIconL:
                    task.assetName = String.Format(CARD_ASSET_L_NAME, task.id);
                    task.assetPath = String.Format(CARD_ASSET_L_PATH, task.id);
                    break;
                case DownloadType.CardIconXL:
                    task.assetName = String.Format(CARD_ASSET_XL_NAME, task.id);
                    task.assetPath = String.Format(CARD_ASSET_XL_PATH, task.id);
                    break;
                case DownloadType.ItemIcon:
                    task.assetName = String.Format(ITEM_ASSET_NAME, task.id);
                    task.assetPath = String.Format(ITEM_ASSET_PATH, task.id);
                    break;
                case DownloadType.RoomItemIcon:
                    task.assetName = String.Format(ROOMITEM_ASSET_NAME, task.id);
                    task.assetPath = String.Format(ROOMITEM_ASSET_PATH, task.id);
                    break;
                case DownloadType.Petit:
                    task.assetName = String.Format(CARD_ASSET_PETIT_NAME, task.id);
                    task.assetPath = String.Format(CARD_ASSET_PETIT_PATH, task.id);
                    break;
                // A type value outside the listed cases falls back to the S card templates.
                default:
                    task.assetName = String.Format(CARD_ASSET_S_NAME, task.id);
                    task.assetPath = String.Format(CARD_ASSET_S_PATH, task.id);
                    break;
            }

            // Runs after the bundle group is loaded. The callback receives the texture first; the
            // cache is filled only if no entry exists yet, so an earlier result for the same key
            // is kept, and the bundle name is recorded only together with a new entry.
            Action method = () =>
            {
                Texture2D tex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(task.assetPath);
                task.CallbackDownloadTexture(tex, task.id);
                if (!_textureDic.ContainsKey(task.indexDic))
                {
                    _textureDic[task.indexDic] = tex;
                    _loadedAssetBundleNames.Add(task.assetName);
                }
            };

            List<string> assetGroup = new List<string>(){
                     task.assetName
                 };
            // Not yielded: the method returns immediately, and the callback fires when the
            // coroutine completes.
            StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset(assetGroup, method));
        }

        /// <summary>
        /// Same as RequestGetSingleTexture, but the caller receives a Sprite.
        /// </summary>
        public void RequestGetSprite2(int cardId, DownloadType type, Action<Sprite, int> callback, int size = 0)
        {
            // Only _spriteDic is checked, so a key cached as a texture alone still triggers a
            // download here.
            int index = CalcIndex(cardId, size);
            if (_spriteDic.ContainsKey(index))
            {
                callback(_spriteDic[index], cardId);
                return;
            }

            IconDownloadTask task = new IconDownloadTask();

            task.id = cardId;
            task.indexDic = index;
            task.CallbackDownloadSprite = callback;

            if (type == DownloadType.CardIconS)
            {
                task.assetName = String.Format(CARD_ASSET_S_NAME, task.id);
                task.assetPath = String.Format(CARD_ASSET_S_PATH, task.id);
            }
            else if (type == DownloadType.CardIconM)
            {
                task.assetName = String.Format(CARD_ASSET_M_NAME, task.id);
                task.assetPath = String.Format(CARD_ASSET_M_PATH, task.id);
            }
            else if (type == DownloadType.CardIconL)
            {
                task.assetName = String.Format(CARD_ASSET_L_NAME, task.id);
                task.assetPath = String.Format(CARD_ASSET_L_PATH, task.id);
            }
            else if (type == DownloadType.CardIconXL)
            {
                task.assetName = String.Format(CARD_ASSET_XL_NAME, task.id);
                task.assetPath = String.Format(CARD_ASSET_XL_PATH, task.id);
            }
            else if (type == DownloadType.ItemIcon)
            {
                task.assetName = String.Format(ITEM_ASSET_NAME, task.id);
                task.assetPath = String.Format(ITEM_ASSET_PATH, task.id);
            }
            else if (type == DownloadType.RoomItemIcon)
            {
                task.assetName = String.Format(ROOMITEM_ASSET_NAME, task.id);
                task.assetPath = String.Format(ROOMITEM_ASSET_PATH, task.id);
            }
            else if (type == DownloadType.Petit)
            {
                task.assetName = String.Format(CARD_ASSET_PETIT_NAME, task.id);
                task.assetPath = String.Format(CARD_ASSET_PETIT_PATH, task.id);
            }

            // Creates a sprite covering the whole texture with its pivot at the bottom-left corner
            // (Vector2.zero) and passes it to the callback. It then fills each cache only where
            // the key is still missing.
            Action method = () =>
            {
                Texture2D tex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(task.assetPath);

                Sprite spr = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
                task.CallbackDownloadSprite(spr, task.id);
                if (!_textureDic.ContainsKey(task.indexDic))
                {
                    _textureDic[task.indexDic] = tex;
                    _loadedAssetBundleNames.Add(task.assetName);
                }
                if (!_spriteDic.ContainsKey(task.indexDic))
                {
                    _spriteDic[task.indexDic] = spr;
                }
            };

            List<string> assetGroup = new List<string>(){
                     task.assetName
                 };
            // Like RequestGetSingleTexture, this bypasses the queue and the done gate.
            StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset(assetGroup, method));
        }
        #endregion

        /// <summary>
        /// Drains the task queue each frame while the done gate is open. A task whose key was
        /// already dispatched is answered from the caches. A new key is recorded and first tried
        /// with a direct load; if that yields nothing, a download starts and the gate closes,
        /// leaving the remaining tasks for later frames.
        /// </summary>
        void Update()
        {
            while (done && _queueTask.Count != 0)
            {
                if (done && _queueTask.Count > 0)
                {
                    IconDownloadTask task = _queueTask.Dequeue();

                    if (task.CallbackDownloadTexture != null)
                    {
                        // Repeat key, so no new load: the callback gets the cached texture, or
                        // null if nothing was stored under this key.
                        if (_requestedList.Contains(task.indexDic))
                        {
                            Texture2D texSprite;
                            if (_textureDic.TryGetValue(task.indexDic, out texSprite))
                            {
                                task.CallbackDownloadTexture(_textureDic[task.indexDic], task.id);
                            }
                            else
                            {
                                task.CallbackDownloadTexture(null, task.id);
                            }

                            continue;
                        }
                        // Recorded before loading so that duplicates queued behind this task take
                        // the repeat-key branch above.
                        _requestedList.Add(task.indexDic);

                        // A non-null result means the asset loads without downloading, so the task
                        // finishes this frame and the loop moves on to the next task.
                        Texture2D loadedTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(task.assetPath);
                        if (loadedTexture != null)
                        {
                            task.CallbackDownloadTexture(loadedTexture, task.id);
                            _textureDic[task.indexDic] = loadedTexture;
                            _loadedAssetBundleNames.Add(task.assetName);
                        }
                        else
                        {
                            List<string> assetGroup = new List<string>(){
                                task.assetName
                            };
                            // Completion callback: hands the loaded result to the caller, caches
                            // it, records the bundle name and reopens the gate.
                            StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset(assetGroup, () =>
                            {
                                loadedTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(task.assetPath) as Texture2D;
                                task.CallbackDownloadTexture(loadedTexture, task.id);
                                _textureDic[task.indexDic] = loadedTexture;
                                _loadedAssetBundleNames.Add(task.assetName);

                                done = true;
                            }));

                            // Closing the gate ends the while loop; queued tasks wait until the
                            // completion callback above reopens it.
                            done = false;
                        }
                    }
                    else if (task.CallbackDownloadSprite != null)
                    {
                        // Repeat key for a sprite request: reuse the cached sprite, or build one
                        // from a cached texture and cache it, or else pass null.
                        if (_requestedList.Contains(task.indexDic))
                        {
                            Sprite spr;
                            if (_spriteDic.TryGetValue(task.indexDic, out spr))
                            {
                                task.CallbackDownloadSprite(_spriteDic[task.indexDic], task.id);
                            }
                            else if (_textureDic.ContainsKey(task.indexDic))
                            {
                                Texture2D tex = _textureDic[task.indexDic];
                                Sprite s = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
                                task.CallbackDownloadSprite(s, task.id);
                                _spriteDic[task.indexDic] = s;
                            }
                            else
                            {
                                task.CallbackDownloadSprite(null, task.id);
                            }

                            continue;
                        }
                        _requestedList.Add(task.indexDic);

                        // The first attempt goes straight through the asset manager's static
                        // LoadObject rather than through ResourcesManager.
                        Texture2D texSprite = (Texture2D)Cute.Toolbox.AssetManager.LoadObject(task.assetPath, typeof(Texture2D));
                        if (texSprite != null)
                        {
                            Sprite spr = Sprite.Create(texSprite, new Rect(0, 0, texSprite.width, texSprite.height), Vector2.zero);

                            task.CallbackDownloadSprite(spr, task.id);

                            if (!_textureDic.ContainsKey(task.indexDic))
                            {
                                _textureDic[task.indexDic] = texSprite;
                                _loadedAssetBundleNames.Add(task.assetName);
                            }

                            _spriteDic[task.indexDic] = spr;
                        }
                        else
                        {
                            // Fallback path: downloads the single bundle, loads it asynchronously,
                            // then reads the texture. A missing texture yields a null sprite and
                            // leaves both caches untouched.
                            StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAsset(task.assetName, () =>
                            {
                                StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.LoadAssetAsync(task.assetName, () =>
                                {
                                    texSprite = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(task.assetPath);
                                    Sprite spr = texSprite != null ? Sprite.Create(texSprite, new Rect(0, 0, texSprite.width, texSprite.height), Vector2.zero) : null;

                                    task.CallbackDownloadSprite(spr, task.id);

                                    if (texSprite != null && !_textureDic.ContainsKey(task.indexDic))
                                    {
                                        _textureDic[task.indexDic] = texSprite;
                                        _loadedAssetBundleNames.Add(task.assetName);
                                    }

                                    if (spr != null)
                                    {
                                        _spriteDic[task.indexDic] = spr;
                                    }

                                    done = true;
                                }));
                            }));
                            // Holds the queue until the nested load callback sets done back to
                            // true.
                            done = false;
                        }
                    }
                }
            }

            // AllDone reflects only the queue, so a download started for the last dequeued task
            // may still be pending while it is true.
            if (_queueTask.Count == 0)
            {
                AllDone = true;
            }
            else
            {
                AllDone = false;
            }
        }

        /// <summary>
        /// Unity calls this before objects are destroyed on quit, which lets OnDestroy tell
        /// shutdown apart from ordinary destruction.
        /// </summary>
        void OnApplicationQuit()
        {
            _quitting = true;
        }

        void OnDestroy()
        {
            if (_quitting)
            {
                return;
            }

            // Hands every recorded bundle name to ResourcesManager in one call.
            SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetGroup(_loadedAssetBundleNames);
        }

        /// <summary>
        /// Downloads, loads and caches one card texture using the templates set by SetCardSize. The
        /// index argument is the cache key, supplied by the caller. The callback may be null.
        /// </summary>
        void DownloadAndSetTexture(int cardId, int index, Action callback)
        {
            StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAsset(String.Format(assetNameString, cardId), () =>
            {
                StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.LoadAssetAsync(String.Format(assetNameString, cardId), () =>
                {
                    Texture2D tex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(String.Format(assetPathString, cardId)) as Texture2D;

                    _textureDic[index] = tex;
                    _loadedAssetBundleNames.Add(assetNameString);

                    if (callback != null)
                    {
                        callback();
                    }
                }));
            }));
        }

        /// <summary>
        /// Calls back immediately when ExistsSoundFile reports the voice file present; otherwise it
        /// downloads the file and loads it asynchronously before calling back. For example, id 123
        /// checks v/card_000123.acb.
        /// </summary>
        public void DownloadVoiceData(int cardId, Action callback = null)
        {
            if (SingletonMonoBehaviour<ResourcesManager>.instance.ExistsSoundFile(String.Format(CARD_ASSET_VOICE_NAME, cardId)))
            {
                if (callback != null)
                {
                    callback();
                }
            }
            else
            {
                StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAsset(String.Format(CARD_ASSET_VOICE_NAME, cardId), () =>
                {
                    StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.LoadAssetAsync(String.Format(CARD_ASSET_VOICE_NAME, cardId), () =>
                    {
                        if (callback != null)
                        {
                            callback();
                        }
                    }, false));
                }, false));
            }
        }
    }
}
