/*
 * Positions a marker made of two mirrored line textures on a UI thumbnail, keeps it in step with a
 * matching marker in room-screen space, and runs three kinds of room screen capture. Awake caches
 * the thumbnail collider size and its quarter, and ChangePos uses that size to anchor the widget
 * to a corner. Every position conversion runs through that quarter size, SCREEN_CALC_WIDTH/HEIGHT
 * and a Y offset chosen by the culling type. SetCullingSize picks one of three marker sizes,
 * rescales the lines and reprojects the marker, while SetScreenLineItemPos and SetPos move it to
 * an item or a clamped screen point. Capture, ReCapture and MysetCapture each activate the shared
 * RoomCaptureDraw, start a coroutine on it, and that coroutine captures, hides overlays for a
 * frame around a view-mode change, then restores only what it hid along with the saved room
 * scaling.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Stage
{
    /// <summary>
    /// Awake dereferences _thumbnailCollider and ChangePos writes to _widget, so both serialized
    /// references must be assigned before the object becomes active.
    /// </summary>
    public class RoomScreenThumbnail : MonoBehaviour
    {
        #region enum
        /// <summary>
        /// Default is an alias of LeftButtom, so both compare equal and fall into the same switch
        /// case in ChangePos.
        /// </summary>
        public enum ePosType
        {
            LeftButtom,
            LeftTop,
            Default = LeftButtom,
        }

        /// <summary>
        /// Max and Default both alias L. Every lookup table below has exactly the keys S, M and L,
        /// so a value cast from any other integer throws KeyNotFoundException on lookup.
        /// </summary>
        public enum eCullingType
        {
            S,
            M,
            L,
            Max = L,
            Default = L,
        }
        #endregion

        private const float CAPTURE_SCALE = 0.925f;
        /// <summary>
        /// A quarter of the collider size maps to this many room-screen units. For example, with a
        /// quarter height of 40, a local Y of 20 becomes 87.4125 before the culling offset is
        /// added.
        /// </summary>
        private const float SCREEN_CALC_HEIGHT = 174.825f;
        /// <summary>
        /// Horizontal counterpart: with a quarter width of 100, a local X of 50 becomes 138.75
        /// screen units.
        /// </summary>
        private const float SCREEN_CALC_WIDTH = 277.5f;
        private const float CAPTURE_MOVE_Y = 57.35f;

        /// <summary>
        /// Number of plain frames ReCaptureCoroutine and MySetCaptureCoroutine yield before their
        /// end-of-frame wait and capture.
        /// </summary>
        private const int ITEM_SET_WAIT = 3;

        /// <summary>
        /// Grid size for each culling type. SetScreenLineItemPos uses half of it to offset the
        /// marker, and SetPos uses it to derive its clamp bounds.
        /// </summary>
        private static readonly Dictionary<eCullingType, RoomPos> DIC_CULLING_SIZE = new Dictionary<eCullingType, RoomPos>()
        {
            { eCullingType.S, new RoomPos(6, 6) },
            { eCullingType.M, new RoomPos(8, 8) },
            { eCullingType.L, new RoomPos(10, 10) },
        };

        /// <summary>
        /// Uniform scale for all four line objects. It also scales the upward offset of the U
        /// lines, giving 128 * 1.28 = 163.84 for L.
        /// </summary>
        private static readonly Dictionary<eCullingType, float> DIC_LINE_SCALE = new Dictionary<eCullingType, float>()
        {
            { eCullingType.S, 0.8f },
            { eCullingType.M, 1.04f },
            { eCullingType.L, 1.28f },
        };

        /// <summary>
        /// Added to Y when local space is converted to screen space and subtracted when converting
        /// back, which keeps the two conversions exact inverses for the same culling type.
        /// </summary>
        private static readonly Dictionary<eCullingType, float> DIC_LINE_ROOT_MOVE_POS_Y = new Dictionary<eCullingType, float>()
        {
            { eCullingType.S, -34.5f },
            { eCullingType.M, -65.5f },
            { eCullingType.L, -94.5f },
        };

        #region SERIALIZE

        [SerializeField]
        private UITexture _thumbnail = null;
        /// <summary>
        /// Marker root in thumbnail-local space; SetPos places it by world position, and the other
        /// methods set its localPosition.
        /// </summary>
        [SerializeField]
        private GameObject _lineRootObject = null;
        [SerializeField]
        private UITexture _lineTextureD = null;
        /// <summary>
        /// SetCullingSize flips this line with a negative Y scale so that it mirrors _lineTextureD.
        /// </summary>
        [SerializeField]
        private UITexture _lineTextureU = null;
        /// <summary>
        /// Screen-space twin of _lineRootObject. Whenever one of the two moves, the other is
        /// recomputed from it.
        /// </summary>
        [SerializeField]
        private GameObject _screenLineRootObject = null;
        [SerializeField]
        private BoxCollider _thumbnailCollider = null;
        [SerializeField]
        private UIWidget _widget = null;
        /// <summary>
        /// Screen-side copies of the D and U lines, scaled and offset exactly like the thumbnail
        /// lines.
        /// </summary>
        [SerializeField]
        private GameObject _lineDScreen = null;
        [SerializeField]
        private GameObject _lineUScreen = null;

        #endregion

        #region PRIVATE_VARIABLE

        /// <summary>
        /// Read once in Awake and zero until then, so ChangePos or any conversion called before
        /// Awake works with a zero size.
        /// </summary>
        private Vector2 _colliderSize = Vector2.zero;
        /// <summary>
        /// Divisor in CalcScreenLinePos. A collider with a zero width or height makes the float
        /// division produce infinity or NaN.
        /// </summary>
        private Vector2 _colliderSizeQuarter = Vector2.zero;
        private ePosType _posType = ePosType.LeftButtom;
        private eCullingType _cullingType = eCullingType.L;
        /// <summary>
        /// Holds default(RoomPos) until SetCullingSize runs. SetStartPos calls SetCullingSize
        /// before SetPos so that the clamp bounds use the L size.
        /// </summary>
        private RoomPos _cullingSize = default(RoomPos);
        #endregion

        #region PUBLIC_VARIABLE_GETTER_SETTER
        public UITexture thumbnail
        {
            get
            {
                return _thumbnail;
            }
        }

        public UITexture lineTextureD
        {
            get
            {
                return _lineTextureD;
            }
        }

        public UITexture lineTextureU
        {
            get
            {
                return _lineTextureU;
            }
        }

        public ePosType posType
        {
            get
            {
                return _posType;
            }
        }

        public eCullingType cullingType
        {
            get
            {
                return _cullingType;
            }
        }

        public RoomPos cullingSize
        {
            get
            {
                return _cullingSize;
            }
        }
        #endregion
        #region PUBLIC_FUNCTION
        // Use this for initialization
        void Awake()
        {
            // Captured only once, so later changes to the collider size are not picked up by
            // anchoring or by the conversions.
            _colliderSize = _thumbnailCollider.size;
            _colliderSizeQuarter = new Vector2(_colliderSize.x * 0.25f, _colliderSize.y * 0.25f);
            // Only stores the type; the anchors are applied in Start through ChangePos.
            _posType = ePosType.LeftButtom;
        }
        
        /// <summary>
        /// Runs after Awake, so ChangePos already sees the cached collider size.
        /// </summary>
        void Start()
        {
            ChangePos(ePosType.LeftButtom);
        }
        
        /// <summary>
        /// Offsets each anchor by half the collider size plus a 2-unit margin. For a 200x120
        /// collider, LeftButtom gives bottom 62 and left 102, and LeftTop gives top -62. Any value
        /// outside the two cases still updates _posType but leaves the anchors unchanged.
        /// </summary>
        public void ChangePos(ePosType posType)
        {
            _posType = posType;

            switch (_posType)
            {
                case ePosType.LeftTop:
                    // The int cast truncates toward zero, so a half height of -60.5 becomes -60
                    // before the margin is subtracted, giving -62.
                    _widget.topAnchor.absolute = (int)(_colliderSize.y * -0.5f) - 2;
                    _widget.bottomAnchor.absolute = 0;
                    _widget.leftAnchor.absolute = (int)(_colliderSize.x * 0.5f) + 2;
                    _widget.pivot = UIWidget.Pivot.TopLeft;
                    break;
                case ePosType.LeftButtom:
                    _widget.topAnchor.absolute = 0;
                    _widget.bottomAnchor.absolute = (int)(_colliderSize.y * 0.5f) + 2;
                    _widget.leftAnchor.absolute = (int)(_colliderSize.x * 0.5f) + 2;
                    _widget.pivot = UIWidget.Pivot.BottomLeft;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The order matters: _cullingType must be set before CalcScreenLinePos at the end, because
        /// the screen Y offset is looked up by the new type.
        /// </summary>
        public void SetCullingSize(eCullingType type)
        {
            _cullingType = type;
            _cullingSize = DIC_CULLING_SIZE[_cullingType];

            float scale = DIC_LINE_SCALE[_cullingType];
            
            Vector3 scaleD = new Vector3(scale, scale, 1.0f);
            // The negative Y scale mirrors the U lines vertically across the root, so the D and U
            // pieces form a symmetric pair.
            Vector3 scaleU = new Vector3(scale, -scale, 1.0f);
            _lineDScreen.transform.localScale = scaleD;
            _lineUScreen.transform.localScale = scaleU;

            _lineTextureD.transform.localScale = scaleD;
            _lineTextureU.transform.localScale = scaleU;

            // Raises the U screen line by 128 times the scale, for example 128 * 1.04 = 133.12 for
            // M.
            _lineUScreen.transform.localPosition = new Vector3(0.0f, 128.0f * scale, 0.0f);
            // Ratio of the U texture width to 512. A width of 256 gives 0.5, so under L the
            // thumbnail U line sits at 163.84 * 0.5 = 81.92.
            float countH = _lineTextureU.width / 512.0f;
            _lineTextureU.transform.localPosition = new Vector3(0.0f, 128.0f * scale * countH, 0.0f);

            CalcScreenLinePos();
        }

        /// <summary>
        /// Centers the marker on an item that was placed at touch number _touchNo, then derives the
        /// thumbnail position from the screen position.
        /// </summary>
        public void SetScreenLineItemPos(RoomItemBase item, int _touchNo)
        {
            // When the touch manager's first touched object carries a RoomScreenThumbnail, the
            // method returns without moving anything.
            GameObject lineFirstObject = RoomSingleton<RoomTouchManager>.instance.touchGameObjectFirstTouch;
            if (lineFirstObject != null)
            {
                RoomScreenThumbnail stlineFirstObject = lineFirstObject.GetComponent<RoomScreenThumbnail>();
                if (stlineFirstObject != null)
                {
                    return;
                }
            }
        
            Vector2 pos = Vector2.zero;
            Vector3 screenPos = Vector3.zero;
            switch (item.itemType)
            {
                case RoomDefine.eItemType.AlongTheWall:
                case RoomDefine.eItemType.Wall:
                    {
                        RoomPos wallXY = RoomUtil.WallNoToXY(_touchNo);
                        // Wall items are shifted right by half the item width and up by half the
                        // culling height plus half the item height. With L, the culling part adds
                        // 5 to the wall Y.
                        pos = RoomUtil.WallXYToLocalPos((wallXY._x + ((item.width / 2))), (wallXY._y + (cullingSize._y / 2) + (item.height / 2)));
                        screenPos = new Vector3(pos.x, pos.y);
                    }
                    break;
                case RoomDefine.eItemType.Floor:
                    {
                        RoomPos floorXY = RoomUtil.FloorNoToXY(_touchNo);
                        // Floor items are shifted left and up by half the culling size; with L,
                        // floor cell (7,3) becomes (2,8). The fixed (-480,-16) offset turns the
                        // floor position into the same screen space that wall positions already
                        // use.
                        pos = RoomUtil.FloorXYToPos((floorXY._x - (cullingSize._x / 2)), (floorXY._y + (cullingSize._y / 2)));
                        screenPos = new Vector3((pos.x + -480), (pos.y + -16));
                    }
                    break;
                default:
                    {
                        // Item types other than wall, along-the-wall and floor leave both markers
                        // where they were.
                        return;
                    }
            }
            
            _screenLineRootObject.transform.localPosition = screenPos;

            // Inverse of CalcScreenLinePos. With screen Y 0, type L and a quarter height of 30,
            // local Y is (0 + 94.5) / 174.825 * 30 ≈ 16.22.
            Vector3 lineRootPos = new Vector3((screenPos.x / SCREEN_CALC_WIDTH) * _colliderSizeQuarter.x
                                           , ((screenPos.y - DIC_LINE_ROOT_MOVE_POS_Y[_cullingType]) / SCREEN_CALC_HEIGHT) * _colliderSizeQuarter.y);

            _lineRootObject.transform.localPosition = lineRootPos;
        }

        /// <summary>
        /// Takes a pixel position, moves the marker there, and reads back which floor and wall
        /// cells the resource manager's D line covers. If those cells fall outside bounds derived
        /// from the culling size, it snaps both markers to the clamped cell; otherwise it leaves
        /// the marker where the pointer put it.
        /// </summary>
        public void SetPos(Vector3 pos)
        {
            Camera mainCamera = SingletonMonoBehaviour<SceneManager>.instance.mainCamera;
            Vector3 worldPos = mainCamera.ScreenToWorldPoint(pos);

            Transform lineRootTransform = _lineRootObject.transform;
            lineRootTransform.position = worldPos;

            // Kept so that the unclamped branch at the end can reapply exactly this local
            // position.
            Vector3 worldLocalPos = _lineRootObject.transform.localPosition;

            // Must run before the D line is read back below, so that the screen markers match the
            // new root position.
            CalcScreenLinePos();

            // Reads the D line owned by RoomResourceManager, not this component's _lineTextureD,
            // and projects it to screen coordinates and then to floor and wall grid cells.
            Vector3 d = SingletonMonoBehaviour<RoomResourceManager>.instance.lineTextureD.transform.position;
            Vector3 sp = SingletonMonoBehaviour<SceneManager>.instance.mainCamera.WorldToScreenPoint(d);
            Vector2 wp = RoomUtil.TouchWorldPos(sp);
            RoomPos floorPos = RoomTouchManager.TouchWorldPosToFloorPos(wp);
            RoomPos wallPos = RoomTouchManager.TouchWorldPosToWallPos(wp);

            // Bounds depend on the culling size. For L they are floor X ≥ -9, floor Y ≤ 24, wall X
            // from -4 to 40; for S they are floor X ≥ -5, floor Y ≤ 20, wall X from 0 to 36.
            int floorLeft = -cullingSize._x + 1;
            int floorRight = 14;
            int floorBottom = 1;
            int floorTop = 16 + cullingSize._y - 2;
            int wallLeft = -cullingSize._x + 6;
            int wallRight = 30 + cullingSize._y;
            int wallY = 2;

            bool isMoveWall = false;
            bool isMove = false;

            // Only the left floor edge clamps floorPos. Going past the right floor edge instead
            // clamps the wall cell, meaning its Y up to 2 and its X down to wallRight.
            if (floorPos._x < floorLeft)
            {
                floorPos._x = floorLeft;
                isMove = true;
            }
            else if (floorPos._x > floorRight)
            {
                if (wallPos._y < wallY)
                {
                    wallPos._y = wallY;
                    isMoveWall = true;
                    isMove = true;
                }
                
                if (wallPos._x > wallRight)
                {
                    wallPos._x = wallRight;
                    isMoveWall = true;
                    isMove = true;
                }
            }
            

            // Mirrors the X checks: the top floor edge clamps floorPos, while going below the
            // bottom edge clamps the wall cell against wallY and wallLeft.
            if (floorPos._y > floorTop)
            {
                floorPos._y = floorTop;
                isMove = true;
            }
            else if (floorPos._y < floorBottom)
            {
                if (wallPos._y < wallY)
                {
                    wallPos._y = wallY;
                    isMoveWall = true;
                    isMove = true;
                }

                if (wallPos._x < wallLeft)
                {
                    wallPos._x = wallLeft;
                    isMoveWall = true;
                    isMove = true;
                }
            }

            // Lowers Y by one step, only once, when the cell passes the diagonal 30 + culling
            // width; with S, (14,24) gives 38 > 36 and becomes (14,23). This line does not set
            // isMove, so it changes the result only when another clamp already set it.
            if ((floorPos._x + floorPos._y) > (30 + cullingSize._x))
            {
                floorPos._y--;
            }

            if (isMove)
            {
                Vector2 movePos;
                // Wall clamping takes priority: when both a floor and a wall clamp occurred, the
                // floor cell is ignored.
                if (isMoveWall)
                {
                    movePos = RoomUtil.WallXYToLocalPos(wallPos._x, wallPos._y);
                    // Cells clamped onto an edge are pushed 20 units inward: up at the bottom row,
                    // right at the left edge, and left at the right edge.
                    if (wallPos._y == wallY)
                    {
                        movePos.y += 20.0f;
                    }

                    if (wallPos._x == wallLeft)
                    {
                        movePos.x += 20.0f;
                    }
                    else if (wallPos._x == wallRight)
                    {
                        movePos.x -= 20.0f;
                    }
                }
                else
                {
                    movePos = RoomUtil.FloorXYToPos(floorPos._x, floorPos._y);
                }

                Vector3 moveScreenPos;

                if (isMoveWall)
                {
                    moveScreenPos = new Vector3(movePos.x, movePos.y);
                }
                else
                {
                    // Floor positions get the same (-480,-16) screen offset that
                    // SetScreenLineItemPos applies; wall positions are used as they are.
                    moveScreenPos = new Vector3((movePos.x + -480), (movePos.y + -16));
                }
                
                _screenLineRootObject.transform.localPosition = moveScreenPos;

                // Same inverse conversion as in SetScreenLineItemPos, applied to the snapped
                // screen point.
                Vector3 lineRootPos = new Vector3((moveScreenPos.x / SCREEN_CALC_WIDTH) * _colliderSizeQuarter.x 
                                           , ((moveScreenPos.y - DIC_LINE_ROOT_MOVE_POS_Y[_cullingType]) / SCREEN_CALC_HEIGHT) * _colliderSizeQuarter.y);

                lineRootTransform.localPosition = lineRootPos;
                
            }
            else
            {
                lineRootTransform.localPosition = worldLocalPos;
            }
        }

        public void SetStartPos()
        {
            // Pixel coordinates passed to ScreenToWorldPoint inside SetPos.
            Vector3 startPos = new Vector3(166f, 88f);
            
            SetCullingSize(eCullingType.L);
            SetPos(startPos);

        }

        /// <summary>
        /// The drawer is activated before StartCoroutine is called on it, because Unity cannot
        /// start a coroutine on an inactive object. Its texture stays hidden until the capture is
        /// taken. No mask is turned on here, yet CaptureCoroutine turns the mask off when it ends.
        /// </summary>
        public void Capture()
        {
            RoomResourceManager roomResourceManager = SingletonMonoBehaviour<RoomResourceManager>.instance;
            RoomCaptureDraw captureDraw = roomResourceManager.captureDraw;

            captureDraw.gameObject.SetActive(true);
            captureDraw.uiTexture.gameObject.SetActive(false);
           
            SingletonMonoBehaviour<RoomResourceManager>.instance.InitScreenCapture(RoomDefine.eScreenCaptureType.Viewmode);
            captureDraw.StartCoroutine(CaptureCoroutine());
        }

        /// <summary>
        /// Does nothing unless the controller is in View mode. Otherwise it works like Capture and
        /// also turns the scene mask on.
        /// </summary>
        public void ReCapture(bool isMySetCapture = false)
        {
            if (RoomControllerBaseSingleton.instance.controlMode != RoomDefine.eControlMode.View)
            {
                return;
            }

            RoomResourceManager roomResourceManager = SingletonMonoBehaviour<RoomResourceManager>.instance;
            RoomCaptureDraw captureDraw = roomResourceManager.captureDraw;

            captureDraw.gameObject.SetActive(true);
            captureDraw.uiTexture.gameObject.SetActive(false);

            SingletonMonoBehaviour<RoomResourceManager>.instance.InitScreenCapture(RoomDefine.eScreenCaptureType.Viewmode);
            captureDraw.StartCoroutine(ReCaptureCoroutine(isMySetCapture));
            SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive(true);
        }

        /// <summary>
        /// Uses the Myset capture type and has no control-mode check; its coroutine instead waits
        /// for View mode before the final view-mode change.
        /// </summary>
        public void MysetCapture()
        {
            RoomResourceManager roomResourceManager = SingletonMonoBehaviour<RoomResourceManager>.instance;
            RoomCaptureDraw captureDraw = roomResourceManager.captureDraw;

            captureDraw.gameObject.SetActive(true);
            captureDraw.uiTexture.gameObject.SetActive(false);

            SingletonMonoBehaviour<RoomResourceManager>.instance.InitScreenCapture(RoomDefine.eScreenCaptureType.Myset);
            captureDraw.StartCoroutine(MySetCaptureCoroutine());
            SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive(true);
        }

        #endregion

        #region PRIVATE_FUNCTION
        /// <summary>
        /// The end-of-frame wait lets rendering finish before Capture reads the screen. Room
        /// scaling is saved first and restored last, so the view-mode change in between does not
        /// leave the room zoomed or moved.
        /// </summary>
        IEnumerator CaptureCoroutine()
        {
            RoomControllerBaseSingleton controllerBase = RoomControllerBaseSingleton.instance;

            yield return new WaitForEndOfFrame();

            RoomResourceManager resManager = SingletonMonoBehaviour<RoomResourceManager>.instance;
            RoomCaptureDraw captureDraw = resManager.captureDraw;
            RoomScaling scaling = RoomSingleton<RoomMapDataManager>.instance.roomScaling;

            Vector3 scalingPos = scaling.vecPos;
            Vector3 scalingScale = scaling.vecScale;

            if (!captureDraw.IsInit())
            {
                captureDraw.Init();
            }
            captureDraw.Capture();
            captureDraw.uiTexture.gameObject.SetActive(true);

            // Only balloons that this coroutine hid are recorded, so balloons that were already
            // hidden stay hidden after the restore.
            List<GameObject> trueBallonList = new List<GameObject>();
            List<RoomCharacterBalloon> baloonList = RoomSingleton<RoomBalloonManager>.instance.balloonList;
            for (int i = 0; i < baloonList.Count; i++)
            {
                GameObject gameobj = baloonList[i].transform.gameObject;
                if (gameobj.activeInHierarchy)
                {
                    gameobj.SetActive(false);
                    trueBallonList.Add(gameobj);
                }
            }

            GameObject popupRoot = SingletonMonoBehaviour<SceneManager>.instance.popupRoot;
            popupRoot.SetActive(false);

            GameObject roomPopups = SingletonMonoBehaviour<RoomUIManager>.instance.roomPopupGameObject;
            roomPopups.SetActive(false);

            yield return null;

            controllerBase.ChangeViewMode(false);

            yield return null;

            for (int i = 0; i < trueBallonList.Count; i++)
            {
                // A balloon is re-enabled only if its parent is still active in the hierarchy;
                // otherwise it stays inactive.
                GameObject gameobj = trueBallonList[i].transform.parent.gameObject;
                if (gameobj.activeInHierarchy)
                {
                    trueBallonList[i].SetActive(true);
                }
            }

            popupRoot.SetActive(true);

            roomPopups.SetActive(true);

            scaling.SetScalePos(scalingScale, scalingPos);
            captureDraw.gameObject.SetActive(false);
            SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive(false);
        }
        
        /// <summary>
        /// Waits ITEM_SET_WAIT frames and then the end of the frame before capturing. It records
        /// balloons by activeSelf and set-up effects by activeInHierarchy before hiding anything,
        /// so the restore step brings back exactly those.
        /// </summary>
        IEnumerator ReCaptureCoroutine(bool isMySetCapture)
        {
            RoomControllerBaseSingleton controllerBase = RoomControllerBaseSingleton.instance;

            int waitFrame = ITEM_SET_WAIT;
            while (waitFrame > 0)
            {
                yield return null;
                --waitFrame;
            }

            yield return new WaitForEndOfFrame();

            SceneManager sceneManager = SingletonMonoBehaviour<SceneManager>.instance;

            RoomResourceManager resManager = SingletonMonoBehaviour<RoomResourceManager>.instance;
            RoomCaptureDraw captureDraw = resManager.captureDraw;
            RoomScaling scaling = RoomSingleton<RoomMapDataManager>.instance.roomScaling;
            RoomEffectManager effectManager = RoomSingleton<RoomEffectManager>.instance;

            GameObject roomGrid = resManager.gridGameObj;

            Vector3 scalingPos = scaling.vecPos;
            Vector3 scalingScale = scaling.vecScale;
            
            if (!captureDraw.IsInit())
            {
                captureDraw.Init();
            }
            captureDraw.Capture();
            captureDraw.uiTexture.gameObject.SetActive(true);

            List<RoomCharacterBalloon> baloonList = RoomSingleton<RoomBalloonManager>.instance.balloonList;
            List<GameObject> trueBalloonList = new List<GameObject>();
            for (int i = 0; i < baloonList.Count; i++)
            {
                GameObject gameobj = baloonList[i].transform.gameObject;
                if (gameobj.activeSelf)
                {
                    trueBalloonList.Add(gameobj);
                }
            }

            // Only set-up effects are hidden; other effect types in effectData are left untouched.
            List<RoomEffect> effectSetUpList = effectManager.effectData[(int)RoomDefine.eEffectType.SetUp];
            List<GameObject> trueEffectList = new List<GameObject>();
            for (int i = 0; i < effectSetUpList.Count; i++)
            {
                GameObject gameobj = effectSetUpList[i].gameObject;
                if (gameobj.activeInHierarchy)
                {
                    trueEffectList.Add(gameobj);
                }
            }

            yield return null;

            // ChangeViewMode(true) is called here and again after the overlays are hidden, with
            // one frame yielded after the second call before anything is restored.
            controllerBase.ChangeViewMode(true);

            roomGrid.SetActive(false);

            // The grid sprites' previous activeSelf is saved, so the restore step re-enables only
            // the sprites that were on.
            bool gridFloorOld = resManager.spriteFloorGrid.gameObject.activeSelf;
            bool gridWallOld = resManager.spriteWallGrid.gameObject.activeSelf;

            if (gridFloorOld)
            {
                resManager.spriteFloorGrid.gameObject.SetActive(false);
            }
            if (gridWallOld)
            {
                resManager.spriteWallGrid.gameObject.SetActive(false);
            }

            for (int i = 0; i < trueBalloonList.Count; ++i)
            {
                GameObject gameobj = trueBalloonList[i];
                gameobj.SetActive(false);
            }

            for (int i = 0; i < trueEffectList.Count; ++i)
            {
                GameObject gameobj = trueEffectList[i];
                // Checked again because an effect can become inactive during the frame yielded
                // above; the restore step still re-enables every recorded effect.
                if (gameobj.activeInHierarchy)
                {
                    gameobj.SetActive(false);
                }
            }

            GameObject popupRoot = sceneManager.popupRoot;
            popupRoot.SetActive(false);

            GameObject roomPopups = SingletonMonoBehaviour<RoomUIManager>.instance.roomPopupGameObject;
            roomPopups.SetActive(false);

            ConnectPlate connectPlate = SingletonMonoBehaviour<SceneManager>.instance.connectPlate;
            if (connectPlate.gameObject.activeInHierarchy)
            {
                connectPlate.SetChildActive(false);
            }

            controllerBase.ChangeViewMode(true);

            yield return null;

            for (int i = 0; i < trueEffectList.Count; ++i)
            {
                trueEffectList[i].SetActive(true);
            }
            for (int i = 0; i < trueBalloonList.Count; ++i)
            {
                trueBalloonList[i].SetActive(true);
            }

            if (gridFloorOld)
            {
                resManager.spriteFloorGrid.gameObject.SetActive(true);
            }
            if (gridWallOld)
            {
                resManager.spriteWallGrid.gameObject.SetActive(true);
            }

            // The plate's children are restored only if the plate itself is still active in the
            // hierarchy at this point.
            if (connectPlate.gameObject.activeInHierarchy)
            {
                connectPlate.SetChildActive(true);
            }

            roomPopups.SetActive(true);

            popupRoot.SetActive(true);
            
            roomGrid.SetActive(true);

            scaling.SetScalePos(scalingScale, scalingPos);
            captureDraw.gameObject.SetActive(false);
        }

        /// <summary>
        /// Follows the same hide, change and restore sequence as ReCaptureCoroutine, but passes
        /// false to ChangeViewMode. It also hides the gauges and icons of function items and
        /// schedules their restoration.
        /// </summary>
        IEnumerator MySetCaptureCoroutine()
        {
            RoomControllerBaseSingleton controllerBase = RoomControllerBaseSingleton.instance;

            int waitFrame = ITEM_SET_WAIT;
            while (waitFrame > 0)
            {
                yield return null;
                --waitFrame;
            }

            yield return new WaitForEndOfFrame();

            SceneManager sceneManager = SingletonMonoBehaviour<SceneManager>.instance;

            RoomResourceManager resManager = SingletonMonoBehaviour<RoomResourceManager>.instance;
            RoomCaptureDraw captureDraw = resManager.captureDraw;
            RoomScaling scaling = RoomSingleton<RoomMapDataManager>.instance.roomScaling;
            RoomEffectManager effectManager = RoomSingleton<RoomEffectManager>.instance;

            GameObject roomGrid = resManager.gridGameObj;
            Vector3 scalingPos = scaling.vecPos;
            Vector3 scalingScale = scaling.vecScale;

            if (!captureDraw.IsInit())
            {
                captureDraw.Init();
            }
            captureDraw.Capture();
            captureDraw.uiTexture.gameObject.SetActive(true);

            // Parallel lists: itemFuncList[i] is applied to itemFuncDataList[i], so each hidden
            // item must be added to both lists together.
            List<System.Action<RoomItemBase>> itemFuncList = new List<System.Action<RoomItemBase>>();
            List<RoomItemBase> itemFuncDataList = new List<RoomItemBase>();

            RoomItemManager itemManager = RoomSingleton<RoomItemManager>.instance;
            foreach (var funcs in itemManager.roomFuncItemTable)
            {
                foreach (var item in funcs.Value.Values)
                {
                    switch (funcs.Key)
                    {
                        case RoomDefine.eItemFuncType.LevelUp:
                        case RoomDefine.eItemFuncType.ChihiroDesk:
                            {
                                // Items under these keys are cast with as, so an item of any other
                                // type gives null and the next call throws NullReferenceException.
                                RoomItemFloorLevelUp funcItem = item as RoomItemFloorLevelUp;
                                if (funcItem.IsLevelUpGuage())
                                {
                                    //ゲージの中に値を入れているとゲージ位置に合わせて値が変わるのでここでは消しておく
                                    funcItem.SetLevelUpGuageEnable(false);

                                    itemFuncDataList.Add(funcItem);
                                    itemFuncList.Add((RoomItemBase levelUp) =>
                                    {
                                        (levelUp as RoomItemFloorLevelUp).SetLevelUpGuageEnable(true);
                                    });
                                }
                            }
                            break;
                        case RoomDefine.eItemFuncType.SoundBooth:
                            {
                                RoomItemFloorSoundBooth funcItem = item as RoomItemFloorSoundBooth;
                                if (funcItem.IsSoundBoothIcon())
                                {
                                    funcItem.SetSoundBoothIconEnable(false);
                                    itemFuncDataList.Add(funcItem);
                                    itemFuncList.Add((RoomItemBase soundBooth) =>
                                    {
                                        (soundBooth as RoomItemFloorSoundBooth).SetSoundBoothIconEnable(true);
                                    });
                                }
                            }
                            break;
                        case RoomDefine.eItemFuncType.DeliveryBox:
                            {
                                RoomItemFloorDeliveryBox funcItem = item as RoomItemFloorDeliveryBox;
                                // The gauge takes precedence over the icon, so at most one of the
                                // two is hidden and later restored per item.
                                if (funcItem.IsLevelUpGuage())
                                {
                                    //ゲージの中に値を入れているとゲージ位置に合わせて値が変わるのでここでは消しておく
                                    funcItem.SetLevelUpGuageEnable(false);

                                    itemFuncDataList.Add(funcItem);
                                    itemFuncList.Add((RoomItemBase levelUp) =>
                                    {
                                        (levelUp as RoomItemFloorDeliveryBox).SetLevelUpGuageEnable(true);
                                    });
                                }
                                else if (funcItem.IsDeliveryBoxIcon())
                                {
                                    funcItem.SetDeliveBoxIconEnable(false);
                                    itemFuncDataList.Add(funcItem);
                                    itemFuncList.Add((RoomItemBase levelUp) =>
                                    {
                                        (levelUp as RoomItemFloorDeliveryBox).SetDeliveBoxIconEnable(true);
                                    });
                                }
                            }
                            break;
                        case RoomDefine.eItemFuncType.TicketBoard:
                            {
                                RoomItemFloorTicketBoard funcItem = item as RoomItemFloorTicketBoard;
                                // Same gauge-before-icon precedence as the delivery box, at most
                                // one of the two per item.
                                if (funcItem.IsLevelUpGuage())
                                {
                                    //ゲージの中に値を入れているとゲージ位置に合わせて値が変わるのでここでは消しておく
                                    funcItem.SetLevelUpGuageEnable(false);

                                    itemFuncDataList.Add(funcItem);
                                    itemFuncList.Add((RoomItemBase levelUp) =>
                                    {
                                        (levelUp as RoomItemFloorTicketBoard).SetLevelUpGuageEnable(true);
                                    });
                                }
                                else if (funcItem.IsTicketBoardIcon())
                                {
                                    funcItem.SetTicketBoardIconEnable(false);
                                    itemFuncDataList.Add(funcItem);
                                    itemFuncList.Add((RoomItemBase levelUp) =>
                                    {
                                        (levelUp as RoomItemFloorTicketBoard).SetTicketBoardIconEnable(true);
                                    });
                                }
                            }
                            break;
                        case RoomDefine.eItemFuncType.Gift:
                            {
                                RoomItemFloorGift funcItem = item as RoomItemFloorGift;
                                if (funcItem.IsGiftIcon())
                                {
                                    funcItem.SetGiftIconEnable(false);
                                    itemFuncDataList.Add(funcItem);
                                    itemFuncList.Add((RoomItemBase levelUp) =>
                                    {
                                        (levelUp as RoomItemFloorGift).SetGiftIconEnable(true);
                                    });
                                }
                            }
                            break;

                    }
                }
            }

            List<RoomCharacterBalloon> baloonList = RoomSingleton<RoomBalloonManager>.instance.balloonList;
            List<GameObject> trueBalloonList = new List<GameObject>();
            for (int i = 0; i < baloonList.Count; i++)
            {
                GameObject gameobj = baloonList[i].transform.gameObject;
                if (gameobj.activeSelf)
                {
                    trueBalloonList.Add(gameobj);
                }
            }

            List<RoomEffect> effectSetUpList = effectManager.effectData[(int)RoomDefine.eEffectType.SetUp];
            List<GameObject> trueEffectList = new List<GameObject>();
            for (int i = 0; i < effectSetUpList.Count; i++)
            {
                GameObject gameobj = effectSetUpList[i].gameObject;
                if (gameobj.activeInHierarchy)
                {
                    trueEffectList.Add(gameobj);
                }
            }

            yield return null;

            controllerBase.ChangeViewMode(false);

            roomGrid.SetActive(false);

            bool gridFloorOld = resManager.spriteFloorGrid.gameObject.activeSelf;
            bool gridWallOld = resManager.spriteWallGrid.gameObject.activeSelf;

            if (gridFloorOld)
            {
                resManager.spriteFloorGrid.gameObject.SetActive(false);
            }
            if (gridWallOld)
            {
                resManager.spriteWallGrid.gameObject.SetActive(false);
            }

            for (int i = 0; i < trueBalloonList.Count; ++i)
            {
                GameObject gameobj = trueBalloonList[i];
                gameobj.SetActive(false);
            }

            for (int i = 0; i < trueEffectList.Count; ++i)
            {
                GameObject gameobj = trueEffectList[i];
                if (gameobj.activeInHierarchy)
                {
                    gameobj.SetActive(false);
                }
            }

            GameObject popupRoot = sceneManager.popupRoot;
            popupRoot.SetActive(false);

            GameObject roomPopups = SingletonMonoBehaviour<RoomUIManager>.instance.roomPopupGameObject;
            roomPopups.SetActive(false);

            ConnectPlate connectPlate = SingletonMonoBehaviour<SceneManager>.instance.connectPlate;
            if (connectPlate.gameObject.activeInHierarchy)
            {
                connectPlate.SetChildActive(false);
            }

            // Loops one frame at a time until the controller reports View mode, and never finishes
            // if that mode is never reached.
            while (controllerBase.controlMode != RoomDefine.eControlMode.View)
            {
                yield return null;
            }

            controllerBase.ChangeViewMode(false);

            yield return null;

            for (int i = 0; i < trueEffectList.Count; ++i)
            {
                trueEffectList[i].SetActive(true);
            }
            for (int i = 0; i < trueBalloonList.Count; ++i)
            {
                trueBalloonList[i].SetActive(true);
            }

            if (gridFloorOld)
            {
                resManager.spriteFloorGrid.gameObject.SetActive(true);
            }
            if (gridWallOld)
            {
                resManager.spriteWallGrid.gameObject.SetActive(true);
            }

            if (connectPlate.gameObject.activeInHierarchy)
            {
                connectPlate.SetChildActive(true);
            }

            roomPopups.SetActive(true);

            popupRoot.SetActive(true);


            // Restores the item gauges and icons in the order they were hidden, after the popups
            // are back.
            for (int i = 0; i < itemFuncList.Count; ++i)
            {
                itemFuncList[i](itemFuncDataList[i]);
            }

            roomGrid.SetActive(true);

            // Restoring the saved scale and position undoes any zoom or move caused by the
            // view-mode changes.
            scaling.SetScalePos(scalingScale, scalingPos);
            captureDraw.gameObject.SetActive(false);
        }

        /// <summary>
        /// Forward conversion from local space to screen space. With a local position of (50,20), a
        /// quarter size of (100,40) and type L, the result is (138.75, 87.4125 - 94.5 = -7.0875).
        /// </summary>
        private void CalcScreenLinePos()
        {
            Vector3 worldPos = _lineRootObject.transform.localPosition;
            float posX = (worldPos.x / _colliderSizeQuarter.x) * SCREEN_CALC_WIDTH;
            float posY = (worldPos.y / _colliderSizeQuarter.y) * SCREEN_CALC_HEIGHT + DIC_LINE_ROOT_MOVE_POS_Y[_cullingType];
            _screenLineRootObject.transform.localPosition = new Vector3(posX, posY, 0.0f);
        }
        #endregion
    }
}
