/*
 * Builds and caches per-character potential data for the member screens, and queues the asset
 * bundles those screens need. SetLoadResource fills the data dictionary from master card, master
 * character and work character data. It queues card item bundles, character icon bundles and the
 * member atlas, then hands the queue to SceneManager; bundles marked temporary are also registered
 * with ResourcesManager and tracked until DestroyInstance releases them. LoadIconTexture later
 * turns the recorded icon paths into cached textures, which GetCharaIconTexture returns. The
 * singleton is created lazily on first access to instance, and all of its state lives until
 * DestroyInstance drops it.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{



    public class MemberPotentialManager
    {
        /// <summary>
        /// Both placeholders take the same character id, zero-padded to three digits. For example,
        /// id 7 gives Chara/007/icon/chara_icon_007.
        /// </summary>
        const string CHARA_ICON_PATH = "Chara/{0:000}/icon/chara_icon_{0:000}";

        /// <summary>
        /// SetLoadCharacter compares each card's albumId with this value; a match makes no data
        /// entry, icon bundle or icon path for that card.
        /// </summary>
        const int UNRELEASED_ALBUM_ID = 0;

        #region MemberPotentialData
        /// <summary>
        /// Holds one character's display values and four potential levels in ObscuredInt and
        /// ObscuredString fields from the CodeStage anti-cheat library, which keep the values
        /// encoded in memory. The properties only pass values through to those fields.
        /// </summary>
        public class MemberPotentialData
        {
            private ObscuredInt _charaId;
            public ObscuredInt charaId
            {
                get
                {
                    return this._charaId;
                }
                set
                {
                    this._charaId = value;
                }
            }

            private ObscuredString _name;
            public ObscuredString name
            {
                get
                {
                    return this._name;
                }
                set
                {
                    this._name = value;
                }
            }

            private ObscuredInt _attribute;
            public ObscuredInt attribute
            {
                get
                {
                    return this._attribute;
                }
                set
                {
                    this._attribute = value;
                }
            }

            /// <summary>
            /// SetLoadCharacter sets this to 1 for every character it adds.
            /// </summary>
            private ObscuredInt _pose;
            public ObscuredInt pose
            {
                get
                {
                    return this._pose;
                }
                set
                {
                    this._pose = value;
                }
            }

            /// <summary>
            /// Taken from work character data when the character is there, otherwise 0.
            /// </summary>
            private ObscuredInt _fan;
            public ObscuredInt fan
            {
                get
                {
                    return this._fan;
                }
                set
                {
                    this._fan = value;
                }
            }

            private ObscuredInt _potentialVocal;
            public ObscuredInt potentialVocal
            {
                get
                {
                    return this._potentialVocal;
                }
                set
                {
                    this._potentialVocal = value;
                }
            }

            private ObscuredInt _potentialDance;
            public ObscuredInt potentialDance
            {
                get
                {
                    return this._potentialDance;
                }
                set
                {
                    this._potentialDance = value;
                }
            }

            private ObscuredInt _potentialVisual;
            public ObscuredInt potentialVisual
            {
                get
                {
                    return this._potentialVisual;
                }
                set
                {
                    this._potentialVisual = value;
                }
            }

            private ObscuredInt _potentialLife;
            public ObscuredInt potentialLife
            {
                get
                {
                    return this._potentialLife;
                }
                set
                {
                    this._potentialLife = value;
                }
            }

            /**
             * ポテンシャル合計を取得する
             */
            public ObscuredInt GetAllPotential()
            {
                // Adds the four levels with ObscuredInt arithmetic; for example, 3 + 2 + 4 + 1
                // gives 10. A character missing from work data was given zeros, so its total is 0.
                return (this._potentialVocal + this._potentialDance + this._potentialVisual + this._potentialLife);
            }
        }
        #endregion MemberPotentialData

        /// <summary>
        /// Private, so the only instance is the one built by the instance property.
        /// </summary>
        private MemberPotentialManager()
        {

        }

        private static MemberPotentialManager _instance = null;
        /// <summary>
        /// The first access creates the object and runs Init. After DestroyInstance the next access
        /// builds a fresh object with empty collections, so SetLoadResource and LoadIconTexture
        /// must run again before dictionary or GetCharaIconTexture return anything.
        /// </summary>
        public static MemberPotentialManager instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new MemberPotentialManager();
                    _instance.Init();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Releases the temporary assets first, while the list of their names still exists, and
        /// only then drops the reference. Queued names and cached textures go away with the object.
        /// CanDestroyInstance reports whether the current view still uses it.
        /// </summary>
        public static void DestroyInstance()
        {
            if (_instance == null)
            {
                return;
            }

            _instance.ReleaseLoadTemporaryList();

            _instance = null;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Init()
        {
            // Makes repeated calls do nothing, so collections that are already filled are not
            // replaced.
            if (_isInit)
            {
                return;
            }
            _isInit = true;
            _dictionary = new Dictionary<int, MemberPotentialData>();
            _loadResourceList = new List<string>();
            _loadResourceTempList = new List<string>();
            _loadResourceStringList = new Dictionary<int, string>();
            _loadResourceTextureList = new Dictionary<int, Texture2D>();
        }


        /// <summary>
        /// データを取得
        /// </summary>
        public Dictionary<int, MemberPotentialManager.MemberPotentialData> dictionary
        {
            // Returns the live dictionary, not a copy, so changes made by a caller change the
            // stored data.
            get
            {
                return this._dictionary;
            }
        }


        #region setLoadResource
        /// <summary>
        /// ロードリストをセット
        /// </summary>
        public void SetLoadResource()
        {
            // The three Set methods only queue names. RegistLoadResourceList then pushes the whole
            // queue to SceneManager and clears it, so it has to run last or the queued names never
            // reach SceneManager.
            SetLoadItem();
            SetLoadCharacter();
            SetLoadAtlas();

            RegistLoadResourceList();
        }
        private void SetLoadAtlas()
        {
            // Queued as non-temporary, so DestroyInstance does not release it.
            this.AddLoadResourceList("atlas_member.unity3d", false);
        }

        /// <summary>
        /// ロードリストをアイテムでセット 
        /// </summary>
        private void SetLoadItem()
        {
            // The values are copied to an array before the loop. Only items in the CARD category
            // are queued, each as a temporary bundle; for example, id 123 gives
            // item_00123_s.unity3d.
            Dictionary<int, MasterItemData.ItemData> itemDic = SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData.dictionary;

            int itemDicCount = itemDic.Count;

            MasterItemData.ItemData[] itemDataArray = new MasterItemData.ItemData[itemDicCount];
            itemDic.Values.CopyTo(itemDataArray, 0);
            for (int i = 0; i < itemDicCount; i++)
            {
                int itemCategory = (int)itemDataArray[i].category;
                if (itemCategory != (int)GameDefine.eItemCategory.CARD)
                {
                        continue;
                }
                int id = (int)itemDataArray[i].id;
                this.AddLoadResourceList(string.Format("item_{0:D5}_s.unity3d", id), true);
                
            }
        }

        /// <summary>
        /// ロードリストをキャラクター情報でセット
        /// </summary>
        private void SetLoadCharacter()
        {
            Dictionary<int, WorkCharaData.CharaData> charaDic = SingletonMonoBehaviour<WorkDataManager>.instance.charaData.dictionary;

            Dictionary<int, MasterCardData.CardData> cardDic = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.dictionary;
            Dictionary<int, MasterCharaData.CharaData> masterCharaDic = SingletonMonoBehaviour<MasterDataManager>.instance.masterCharaData.dictionary;

            int cardDicCount = cardDic.Count;
            MasterCardData.CardData[] cardDataArray = new MasterCardData.CardData[cardDicCount];
            cardDic.Values.CopyTo(cardDataArray, 0);
            for (int i = 0; i < cardDicCount; i++)
            {
                int albumId = cardDataArray[i].albumId;
                if (albumId == UNRELEASED_ALBUM_ID){
                    continue;// アルバム未解放の「?」カードキャラの場合、アイコン画像はロードしない
                }
                int charaId = cardDataArray[i].charaId;
                // The first card found for a character wins and later cards of that character are
                // skipped. A character already added by an earlier SetLoadResource is not
                // refreshed here; UpdateCharacterData refreshes its potentials.
                if (this._dictionary.ContainsKey(charaId))
                {
                        continue;
                }
                MemberPotentialManager.MemberPotentialData dictionary = new MemberPotentialManager.MemberPotentialData();
                dictionary.charaId = charaId;
                // Name and attribute always come from master character data, so every charaId in
                // the card master must exist there or the Dictionary indexer throws. Fan and
                // potentials come from work data when the character is present, otherwise they are
                // zero.
                if (charaDic.ContainsKey(charaId))
                {
                    WorkCharaData.CharaData charaData = charaDic[charaId];
                    dictionary.name = masterCharaDic[charaId].name;
                    dictionary.attribute = masterCharaDic[charaId].attribute;
                    dictionary.pose = 1;
                    dictionary.fan = charaData.fan;
                    dictionary.potentialVocal = charaData.potentialVocalLevel;
                    dictionary.potentialDance = charaData.potentialDanceLevel;
                    dictionary.potentialVisual = charaData.potentialVisualLevel;
                    dictionary.potentialLife = charaData.potentialLifeLevel;
                }
                else
                {
                    dictionary.name = masterCharaDic[charaId].name;
                    dictionary.attribute = masterCharaDic[charaId].attribute;
                    dictionary.pose = 1;
                    dictionary.fan = 0;
                    dictionary.potentialVocal = 0;
                    dictionary.potentialDance = 0;
                    dictionary.potentialVisual = 0;
                    dictionary.potentialLife = 0;
                }
                this._dictionary.Add(charaId, dictionary);
                // The icon bundle is temporary and named from the zero-padded id, e.g.
                // chara_icon_007.unity3d. The matching asset path is stored for LoadIconTexture.
                this.AddLoadResourceList(string.Format("chara_icon_{0:D3}.unity3d", charaId), true);
                this.AddLoadPathList(charaId, string.Format(CHARA_ICON_PATH, charaId));
            }
        }

        /// <summary>
        /// ポテンシャル情報の再取得
        /// </summary>
        /// <param name="charaId"></param>
        public void UpdateCharacterData(int charaId)
        {
            Dictionary<int, WorkCharaData.CharaData> charaDic = SingletonMonoBehaviour<WorkDataManager>.instance.charaData.dictionary;

            // Does nothing unless the character is in both the cache and work data. Only the four
            // potentials are refreshed; name, attribute, pose and fan stay as first loaded.
            if (this._dictionary.ContainsKey(charaId) && charaDic.ContainsKey(charaId))
            {
                WorkCharaData.CharaData charaData = charaDic[charaId];
                MemberPotentialManager.MemberPotentialData dictionary = this._dictionary[charaId];
                dictionary.potentialVocal = charaData.potentialVocalLevel;
                dictionary.potentialDance = charaData.potentialDanceLevel;
                dictionary.potentialVisual = charaData.potentialVisualLevel;
                dictionary.potentialLife = charaData.potentialLifeLevel;
            }

        }


        /// <summary>
        /// ロードリスト追加 
        /// </summary>
        /// <param name="file"></param>
        /// <param name="isTemporary"></param>
        public void AddLoadResourceList(string file, bool isTemporary)
        {
            // A name already tracked as temporary is ignored even after RegistLoadResourceList has
            // cleared the main queue. A non-temporary name can be queued again after that clear.
            // The null checks only matter before Init has run.
            if (this._loadResourceTempList == null || this._loadResourceTempList.Contains(file))
            {
                return;
            }
            if (this._loadResourceList == null || this._loadResourceList.Contains(file))
            {
                return;
            }
            this._loadResourceList.Add(file);
            if (isTemporary)
            {
                this._loadResourceTempList.Add(file);
                SingletonMonoBehaviour<ResourcesManager>.instance.RegistTemporaryAsset(file);
            }
        }

        /// <summary>
        /// ロードリソースリストをSceneManagerに登録
        /// </summary>
        public void RegistLoadResourceList()
        {
            // Hands each name to SceneManager in queue order. Clearing afterwards keeps a second
            // call from adding the same names again.
            int count = _loadResourceList.Count;
            for (int i=0; i< count; i++ )
            {
                SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(this._loadResourceList[i]);
            }
            this._loadResourceList.Clear();
        }

        /// <summary>
        /// Temporaryであるリソースを削除
        /// </summary>
        private void ReleaseLoadTemporaryList()
        {
            if (this._loadResourceTempList == null)
            {
                return;
            }
            // Calls RemoveAssetTemporary for each tracked name, then clears the list, so a second
            // call releases nothing.
            ResourcesManager instance = SingletonMonoBehaviour<ResourcesManager>.instance;
            for (int i = 0; i < this._loadResourceTempList.Count; i++)
            {
                instance.RemoveAssetTemporary(this._loadResourceTempList[i]);
            }
            this._loadResourceTempList.Clear();
        }
        #endregion setLoadResource

        /// <summary>
        /// Keeps only the first path recorded for each character id, so later calls for the same id
        /// are ignored.
        /// </summary>
        public void AddLoadPathList(int charaId, string path)
        {
            //キャラIDごとにまとめる
            if (!this._loadResourceStringList.ContainsKey(charaId))
            {
                this._loadResourceStringList.Add(charaId, path);
            }
        }

        /// <summary>
        ///　キャラクターアイコンテクスチャ取得
        /// </summary>
        public IEnumerator LoadIconTexture(Action callback = null)
        {
            // The keys are copied to an array before the loop. All loading happens synchronously
            // before the single yield. Ids that already have a texture are skipped, so a repeated
            // call loads only new icons, and the callback runs before the coroutine yields.
            int iconCount = _loadResourceStringList.Keys.Count;
            int[] keys = new int[iconCount];
            _loadResourceStringList.Keys.CopyTo(keys, 0);

            ResourcesManager resourceManager = SingletonMonoBehaviour<ResourcesManager>.instance;
            for (int i = 0; i < iconCount; i++)
            {
                if (!this._loadResourceTextureList.ContainsKey(keys[i]))
                {
                    string iconPath = this._loadResourceStringList[keys[i]];
                    Texture2D iconTexture = resourceManager.LoadObject<Texture2D>(iconPath, true, false);
                    this._loadResourceTextureList.Add(keys[i], iconTexture);
                }
            }

            if (callback != null) { callback.Invoke(); }
            yield return null;
        }

        /// <summary>
        ///　キャラクターアイコンテクスチャ取得
        /// </summary>
        /// <param name="charaId"></param>
        public Texture2D GetCharaIconTexture(int charaId)
        {
            // Returns null when no texture is cached for the id, for example before
            // LoadIconTexture has run or for a card skipped for its album id.
            if (this._loadResourceTextureList.ContainsKey(charaId))
            {
            return this._loadResourceTextureList[charaId];
            }

            return null;
        }

        /// <summary>
        /// メンバーポテンシャルマネージャーを削除出来るか
        /// 削除出来る場合はtrue
        /// </summary>
        public bool CanDestroyInstance()
        {
            bool ret = true;
            StageSceneDefine.eViewId viewId = SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId();
            // Returns false while the current view is either of the two member potential views,
            // and true in any other view.
            if (viewId == StageSceneDefine.eViewId.Member_Potential || viewId == StageSceneDefine.eViewId.Member_Potential_Anim)
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Holds names waiting for RegistLoadResourceList, which empties it.
        /// </summary>
        private List<string> _loadResourceList;
        /// <summary>
        /// Holds temporary names until ReleaseLoadTemporaryList removes their assets. It also
        /// blocks those names from being queued again.
        /// </summary>
        private List<string> _loadResourceTempList;
        /// <summary>
        /// Maps character id to its potential data, filled by SetLoadCharacter.
        /// </summary>
        private Dictionary<int, MemberPotentialData> _dictionary;
        /// <summary>
        /// Maps character id to its icon asset path.
        /// </summary>
        private Dictionary<int,string> _loadResourceStringList;
        /// <summary>
        /// Maps character id to the icon texture loaded by LoadIconTexture.
        /// </summary>
        private Dictionary<int,Texture2D> _loadResourceTextureList;
        private bool _isInit;

    }

}
