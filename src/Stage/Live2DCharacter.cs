/*
 * Sets up one to five 2D characters on the live stage and drives their motions. The static
 * Initialize destroys the components in unused slots, sets each remaining slot's x position from a
 * table keyed by unit count, and then runs InitCharacter on each slot. InitCharacter loads or
 * reuses an animation prefab, swaps in four face textures and caches three motion nodes plus an
 * optional shadow plane. PlayMotion, Pause and Resume use the cached root motion, and they return
 * early while it is null. LateUpdate holds the shadow's height fixed.
 */
using UnityEngine;

using MELVEFEN.Main;
using MELVEFEN.Main.Utility;

namespace Stage
{
    /// <summary>ライブ2D差分データ</summary>
    /// <remarks>
    /// ライブ2Dアニメ差分用。
    /// </remarks>
    public class Live2DCharacter : MonoBehaviour
    {
        /// <summary>
        /// Formatted with an id and an image number; id 12 and image 3 give
        /// "Card/12/live/live_12_03".
        /// </summary>
        private const string LIVE2D_CHARAIMAGE_FILENAME = "Card/{0}/live/live_{0}_{1:D2}";
        /// <summary>
        /// The image number picks the plane, so 3 gives "MOT_chara_03/PLN_replaceTex00".
        /// </summary>
        private const string LIVE2D_CHARAANIME_PLANENAME = "MOT_chara_{0:D2}/PLN_replaceTex00";
        private const string FLMOTION_ROOTNAME = "MOT_root";
        private const string FLMOTION_MOVENAME = "MOT_move";
        private const string FLMOTION_DANCENAME = "MOT_dance";
        private const string FLPLANE_PATH = "MOT_dance/PLN_shadow";
        private const string STR_ANIME_FILE_PATH = "Anime/Live/2D/pf_fl_liv_2dChara";
        /// <summary>
        /// SetSort matches these motion names to choose a draw order offset.
        /// </summary>
        private const string FLMOTION_Z_MOVE_CENTER = "center";
        private const string FLMOTION_Z_MOVE_F1 = "f1";
        private const string FLMOTION_Z_MOVE_F2 = "f2";
        private const string FLMOTION_Z_MOVE_B1 = "b1";
        private const string FLMOTION_Z_MOVE_B0 = "b0";
        private const string FLMOTION_Z_MOVE_BM1 = "b-1";
        private const string FLMOTION_Z_MOVE_F0 = "f0";
        private const string FLMOTION_Z_MOVE_SPF2 = "sp-f2";
        /// <summary>
        /// Slot bonus added in SetSort: slot 0 gets 2, slots 1 and 2 get 1, and later slots get
        /// nothing.
        /// </summary>
        private const int INDEX_ORDER_TOP = 2;
        private const int INDEX_ORDER_SECOND = 1;
        private const int Z_ORDER_F2 = 20;
        private const int Z_ORDER_F1 = 10;
        private const int Z_ORDER_FM1 = -10;

        /// <summary>
        /// If this is left null, InitCharacter instantiates the prefab itself.
        /// </summary>
        [SerializeField]
        private GameObject _anime = null;

        private FlRoot _root = null;
        private int	_idxSlot = 0;
        /// <summary>
        /// SortOffset read at init, so SetSort rebuilds the order from this base each call instead
        /// of adding to the last result.
        /// </summary>
        private int _baseSort = 0;
        private FlMotion _rootMotion = null;
        private FlMotion _moveMotion = null;
        private FlMotion _danceMotion = null;
        private FlPlane _shadowPlane = null;
        /// <summary>
        /// World y of the shadow captured at init, which LateUpdate restores every frame.
        /// </summary>
        private float _shadowBaseY = 0.0f;
        private Transform _shadowPlaneTransform = null;

        /// <summary>
        /// arr must hold at least five entries, and slots below cntUnit must be non-null.
        /// </summary>
        public static void Initialize(ref Live2DCharacter[] arr, int cntUnit)
        {
            DestroyImmediateEmptySlot(arr, cntUnit);
            AlignInitPos(arr, cntUnit);

            for (int i = 0; i < cntUnit; ++i) {
                arr[i].InitCharacter(i);
            }
        }

        public static void DestroyImmediateEmptySlot(MonoBehaviour[] arr, int cntUnit)
        {
            // Walks down from index 4 to cntUnit, so cntUnit 3 destroys indices 4 and 3, and
            // cntUnit 5 destroys none.
            for (int i = 4; i >= cntUnit; --i) {
                DestroyImmediate(arr[i]);
                arr[i] = null;
            }
        }

        public static void AlignInitPos(MonoBehaviour[] arr, int cntUnit)
        {
            // Row cntUnit-1 gives each slot's value, which is written to x. For 3 units, slots 0,
            // 1 and 2 get 0, -230 and 230.
            float[,] addPosYList = new float[,] {
                { 0.0f, 0.0f, 0.0f, 0.0f, 0.0f },
                { 120.0f, -120.0f, 0.0f, 0.0f, 0.0f },
                { 0.0f, -230.0f, 230.0f, 0.0f, 0.0f },
                { 100.0f, -100.0f, 300.0f, -300.0f, 0.0f },
                { 0.0f, -150.0f, 150.0f, -300.0f, 300.0f },
            };

            for (int i = 0; i < cntUnit; ++i) {
                Transform t = arr[i].transform;
                Vector3 pos = t.position;
                // A cntUnit outside 1–5 indexes past the table and throws.
                pos.x = addPosYList[cntUnit - 1, i];
                t.position = pos;
            }
        }

        private void InitCharacter(int slot)
        {
            TempData tempData = SingletonMonoBehaviour<TempData>.instance;
            int charaId = tempData.liveTemp.GetPlayUnitCardID(slot);
            // An empty slot returns before any node is cached, so PlayMotion, Pause, Resume and
            // SetSort do nothing for it.
            if (charaId == 0) {
                return;
            }
            _idxSlot = slot;

            if (_anime == null) {
                LiveController liveController = SingletonMonoBehaviour<LiveController>.instance;
                string extension = liveController.liveMusicScoreExtension.GetExtension2DAnimaChange(charaId);
                string fileName;
                // With no extension the default bundle and path are used. Otherwise "Abc" gives
                // "anime_abc.unity3d" and "Anime/Live/2D/pf_Abc".
                if (string.IsNullOrEmpty(extension)) {
                    fileName = "anime_fl_liv_2dchara.unity3d";
                    extension = STR_ANIME_FILE_PATH;
                }
                else {
                    fileName = "anime_" + extension.ToLower() + ".unity3d";
                    extension = "Anime/Live/2D/pf_" + extension;
                }

                _anime = (GameObject)Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(fileName, extension, true));
                GameObjectUtility.SetTransformParent(_anime, transform);
            }

            // The root child must exist, or GetComponent is called on null.
            _root = _anime.transform.FindChild(FlCommon.RootName).GetComponent<FlRoot>();

            // ユニットを編成したシリーズを取得
            if (tempData.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.debugLive ||
                tempData.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.musicvideo ||
                tempData.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.multi_party ||
                tempData.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.medley ||
                tempData.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tour)
            {
                // In these modes the texture id becomes the series id of this slot's card. Other
                // modes use the id from GetPlayUnitCardID directly.
                MasterCardData.CardData charData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.Get(tempData.liveTemp._unitCardId[_idxSlot]);
                charaId = (int)charData.seriesId;
            }

            for (int imgNum = 1; imgNum <= 4; ++imgNum) {
                Texture2D charaFaceImage = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(string.Format(LIVE2D_CHARAIMAGE_FILENAME,
                        charaId, imgNum), true);

                // The plane is used without a null check, so every image number 1–4 needs a
                // matching plane.
                FlPlane plane = FlUtility.FindUI<FlPlane>(_root, _root.gameObject, string.Format(LIVE2D_CHARAANIME_PLANENAME, imgNum), false);
                plane.SetOuterResizeTexture(charaFaceImage);
            }

            // Get motion node
            _rootMotion = FlUtility.FindUI<FlMotion>(_root, _root.gameObject, FLMOTION_ROOTNAME, false);
            _moveMotion = FlUtility.FindUI<FlMotion>(_root, _root.gameObject, FLMOTION_MOVENAME, false);
            _danceMotion = FlUtility.FindUI<FlMotion>(_root, _root.gameObject, FLMOTION_DANCENAME, false);

            // Disable motion reset
            _rootMotion.SetResetModeType(FlMotion.ResetModeTypes.None);
            _moveMotion.SetResetModeType(FlMotion.ResetModeTypes.None);
            _danceMotion.SetResetModeType(FlMotion.ResetModeTypes.None);

            _shadowPlane = FlUtility.FindUI<FlPlane>(_root, _root.gameObject, FLPLANE_PATH, false);
            // The shadow is optional; without it LateUpdate does nothing.
            if(_shadowPlane != null) {
                _shadowPlaneTransform = _shadowPlane.Transform;
                _shadowBaseY = _shadowPlaneTransform.position.y;
            }

            // Read before SetSort first changes it. Called with no motion, SetSort applies only
            // the slot bonus.
            _baseSort = _rootMotion.SortOffset;
            SetSort();
        }

        public void PlayMotion(Live2DAnimeScoreKey key)
        {
            // Each key field drives its own node, and an empty string skips that node. Only
            // _motion3 changes the draw order.
            if (_rootMotion != null && key._motion3 != string.Empty) {
                _rootMotion.SetMotionPlay(key._motion3);
                SetSort(key._motion3);
            }
            if (_moveMotion != null && key._motion2 != string.Empty) {
                _moveMotion.SetMotionPlay(key._motion2);
            }
            if (_danceMotion != null && key._motion1 != string.Empty) {
                _danceMotion.SetMotionPlay(key._motion1);
            }
        }

        private void SetSort(string motion = "")
        {
            if(_rootMotion == null){
                return;
            }

            // With base 5, slot 1 and "f2" the order is 5+1+20 = 26. With slot 0 and "b-1" it is
            // 5+2-10 = -3.
            int order = _baseSort;

            int idx = _idxSlot;
            switch(idx) {
            case 0: order += INDEX_ORDER_TOP; break;
            case 1: case 2: order += INDEX_ORDER_SECOND; break;
            default: break;
            }

            // Unlisted names, along with "center", "f0" and "b0", add nothing.
            if(motion != string.Empty){
                switch (motion) {
                    case FLMOTION_Z_MOVE_CENTER:
                    case FLMOTION_Z_MOVE_F0:
                    case FLMOTION_Z_MOVE_B0: break;
                    case FLMOTION_Z_MOVE_F1:
                    case FLMOTION_Z_MOVE_B1: order += Z_ORDER_F1; break;
                    case FLMOTION_Z_MOVE_F2:
                    case FLMOTION_Z_MOVE_SPF2: order += Z_ORDER_F2; break;
                    case FLMOTION_Z_MOVE_BM1: order += Z_ORDER_FM1; break;
                    default : break;
                }
            }

            _rootMotion.SetSortOffset(order);
        }

        public void Pause()
        {
            if (_rootMotion == null) {
                return;
            }
            // Only the root node's speed is set here; the move and dance nodes are not touched by
            // this call.
            _rootMotion.SetMotionSpeed(0.0f);
        }

        public void Resume()
        {
            if (_rootMotion == null) {
                return;
            }
            _rootMotion.SetMotionSpeed(1.0f);
        }

        /// <summary>
        /// Runs after the frame's animation, so it undoes any vertical motion the animation gives
        /// the shadow while leaving x and z to the animation.
        /// </summary>
        private void LateUpdate() 
        {
            if (_shadowPlane != null) {
                Vector3 pos = _shadowPlaneTransform.position;
                pos.y = _shadowBaseY;
                _shadowPlaneTransform.position = pos;
            }
        }
    }
}
