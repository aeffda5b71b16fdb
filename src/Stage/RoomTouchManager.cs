/*
 * Each Update works out what the current touch points at in the room. It first resets the results
 * to sentinel values, then, while a touch is active, raycasts from the main camera and asks
 * RoomItemManager for a touched item, preferring that item over the physics hit when its z is
 * lower. A hit item or character supplies its index and floor or wall number. When nothing is hit,
 * the touch point is converted into floor and wall grid cells instead. Init must run first to
 * cache the managers and the camera and to enable ray checks. The static converters map world
 * positions onto a 16-wide floor grid and a 32-by-4 wall grid, returning 99999999 for a miss.
 */
using UnityEngine;
using System.Collections;

namespace Stage
{
    /// <summary>
    /// Room用タッチマネージャー
    /// </summary>
    public class RoomTouchManager : RoomSingleton<RoomTouchManager>
    {
        //=============================================================

        GameObject _touchGameObject;
        /// <summary>
        /// Object under the touch when it went down. InitParam does not clear it, so it persists
        /// across frames until the next IsDown or Init.
        /// </summary>
        GameObject _touchGameObjectFirstTouch;
        Ray _touchRay;
        RaycastHit _touchRaycastHit;
        Vector2 _touchWorldPos;

        /// <summary>
        /// 99999999 is the "no cell" sentinel. The floor and wall number converters return it for
        /// out-of-range positions, and InitParam restores it at the start of every Update.
        /// </summary>
        int _touchFloorNo = 99999999;
        int _touchWallNo = 99999999;
        RoomPos _touchFloorPos = new RoomPos(99999999, 99999999);
        RoomPos _touchWallPos = new RoomPos(99999999, 99999999);
        /// <summary>
        /// Offset added to every computed world position before grid conversion. It is set through
        /// touchWorldPosDiff and kept across frames.
        /// </summary>
        Vector2 _touchWorldPosDiff = Vector2.zero;

        /// <summary>
        /// -1 means no item (or, below, no character) was touched this frame.
        /// </summary>
        int _roomItemIndex = -1;
        int _roomCharaIndex = -1;

        RoomItemManager _roomItemManager;
        TouchManager _touchManager;
        Camera _camera;

        BitArray _flag = new BitArray((int)FlagType.Max);

        //=============================================================

        /// <summary>フラグ定義</summary>
        public enum FlagType
        {
            RayCheck = 0,		//!< Rayのチェック
            Max
        };

        public GameObject touchGameObject { get { return (_touchGameObject); } }
        public GameObject touchGameObjectFirstTouch { get { return (_touchGameObjectFirstTouch); } }
        public int touchFloorNo { get { return (_touchFloorNo); } }
        public int touchWallNo { get { return (_touchWallNo); } }
        public RoomPos touchFloorPos { get { return (_touchFloorPos); } }
        public RoomPos touchWallPos { get { return (_touchWallPos); } }
        public Vector2 touchWorldPos { get { return (_touchWorldPos); } }
        public Vector2 touchWorldPosDiff { get { return (_touchWorldPosDiff); } set { _touchWorldPosDiff = value; } }
        public int roomItemIndex { get { return (_roomItemIndex); } }
        public int roomCharaIndex { get { return (_roomCharaIndex); } }
        //=============================================================
        //! 初期化
        public void Init()
        {
            _roomItemIndex = -1;
            _roomCharaIndex = -1;

            _touchGameObject = null;
            _touchGameObjectFirstTouch = null;
            _touchFloorNo = 99999999;
            _touchWallNo = 99999999;
            _touchFloorPos._x = 99999999;
            _touchFloorPos._y = 99999999;
            _touchWallPos._x = 99999999;
            _touchWallPos._y = 99999999;

            _roomItemManager = RoomItemManager.instance;
            _touchManager = TouchManager.instance;
            _camera = SceneManager.instance.mainCamera;

            _flag.Set((int)FlagType.RayCheck, true);
        }

        //! 作成
        public void Create()
        {

        }

        //! 更新
        public void Update()
        {
            // Resetting first keeps the previous frame's results from leaking. With no active
            // touch, everything stays at the sentinels.
            InitParam();

            if (_touchManager.IsNone() == false)
            {
                if (_flag.Get((int)FlagType.RayCheck))
                {
                    _touchRay = _camera.ScreenPointToRay(_touchManager.GetTouchPos(0));
                    // Without a physics hit, _touchGameObject stays null from InitParam.
                    if (Physics.Raycast(_touchRay, out _touchRaycastHit))
                    {
                        _touchGameObject = _touchRaycastHit.collider.gameObject;
                    }

                    if (_touchManager.IsDown())
                    {
                        _touchGameObjectFirstTouch = _touchGameObject;
                    }

                    // Items are hit-tested by RoomItemManager using only the ray origin's x and y,
                    // separately from the physics colliders.
                    GameObject go = _roomItemManager.GetTouchedItem(new Vector2(_touchRay.origin.x, _touchRay.origin.y));
                    if (go != null)
                    {
                        // The item replaces the physics hit when there is none or when the item's
                        // local z is smaller. For example, a hit at z 5 against an item at z 2
                        // picks the item.
                        if (_touchGameObject == null || _touchGameObject != null && _touchGameObject.transform.localPosition.z > go.transform.localPosition.z)
                        {
                            _touchGameObject = go;

                            // The returned object must carry RoomItemScale. Its itemIndex selects
                            // the RoomItemBase, and that item's movePosNo becomes the floor
                            // number, or the wall number for Wall and AlongTheWall. Any other type
                            // leaves both numbers at the sentinel.
                            _roomItemIndex = _touchGameObject.gameObject.GetComponent<RoomItemScale>().itemIndex;
                            RoomItemBase roomItemBase = _roomItemManager.GetRoomItem(_roomItemIndex);
                            switch (roomItemBase.itemType)
                            {
                                case RoomDefine.eItemType.Floor: _touchFloorNo = roomItemBase.movePosNo; break;
                                case RoomDefine.eItemType.Wall: _touchWallNo = roomItemBase.movePosNo; break;
                                case RoomDefine.eItemType.AlongTheWall: _touchWallNo = roomItemBase.movePosNo; break;
                            }

                            // Only positions are recomputed, so the numbers taken from movePosNo
                            // are not overwritten by grid conversion.
                            UpdateParamPos();
                        }
                    }

                    if (_touchGameObject != null)
                    {
                        if (CheckTouchObject() == false)
                        {
                            return;
                        }
                    }
                    if (_touchGameObjectFirstTouch != null)
                    {
                        // When the first-touched object has a RoomScreenThumbnail, the touch
                        // position is passed to its SetPos and the rest of Update, including
                        // UpdateParam, is skipped.
                        RoomScreenThumbnail screen = _touchGameObjectFirstTouch.GetComponent<RoomScreenThumbnail>();
                        if (screen != null)
                        {
                            screen.SetPos(_touchManager.GetTouchPos(0));
                            return;
                        }
                    }
                }

                // Grid numbers come from the touch point only when nothing was hit, which includes
                // every touch while ray checks are off. A physics hit that is neither an item nor
                // a character leaves the floor and wall positions at the sentinels, and
                // touchWorldPos keeps its previous value.
                if (_touchGameObject == null)
                {
                    UpdateParam();
                }
            }
        }

        private bool CheckTouchObject()
        {
            // For a character, its charaIndex and floorNo replace the sentinels, and only
            // positions are recomputed.
            RoomCharacter chara = _touchGameObject.GetComponent<RoomCharacter>();
            if (chara != null)
            {
                _roomCharaIndex = chara.charaIndex;
                _touchFloorNo = chara.floorNo;
                UpdateParamPos();
                return true;
            }
            return true;
        }

        /// <summary>
        /// Leaves _touchGameObjectFirstTouch, _touchWorldPos and _touchWorldPosDiff as they are.
        /// </summary>
        private void InitParam()
        {
            _roomItemIndex = -1;
            _roomCharaIndex = -1;

            _touchGameObject = null;
            _touchFloorNo = 99999999;
            _touchWallNo = 99999999;
            _touchFloorPos._x = 99999999;
            _touchFloorPos._y = 99999999;
            _touchWallPos._x = 99999999;
            _touchWallPos._y = 99999999;
        }

        private void UpdateParam()
        {
            _touchWorldPos = RoomUtil.TouchWorldPos(_touchManager.GetTouchPos(0));
            _touchWorldPos += _touchWorldPosDiff;
            _touchFloorPos = TouchWorldPosToFloorPos(_touchWorldPos);
            _touchFloorNo = TouchWorldPosToFloorNo(_touchFloorPos);
            _touchWallPos = TouchWorldPosToWallPos(_touchWorldPos);
            _touchWallNo = TouchWorldPosToWallNo(_touchWallPos);
        }
        /// <summary>
        /// Same as UpdateParam but keeps the floor and wall numbers, which here come from an item
        /// or a character.
        /// </summary>
        private void UpdateParamPos()
        {
            _touchWorldPos = RoomUtil.TouchWorldPos(_touchManager.GetTouchPos(0));
            _touchWorldPos += _touchWorldPosDiff;
            _touchFloorPos = TouchWorldPosToFloorPos(_touchWorldPos);
            _touchWallPos = TouchWorldPosToWallPos(_touchWorldPos);
        }

        //! 描画ログの設定
        private void DrawLog()
        {
            _touchWorldPos = RoomUtil.TouchWorldPos(TouchManager.instance.GetTouchPos(0));
            _touchWorldPos += _touchWorldPosDiff;
            _touchFloorPos = TouchWorldPosToFloorPos(_touchWorldPos);
            _touchFloorNo = TouchWorldPosToFloorNo(_touchFloorPos);
            _touchWallPos = TouchWorldPosToWallPos(_touchWorldPos);
            _touchWallNo = TouchWorldPosToWallNo(_touchWallPos);
        }

        public static RoomPos TouchWorldPosToFloorPos(Vector2 vec2)
        {
            // World (0,0) becomes (512,256). Then _x = (256+256)/32 - 8 = 8, and the inner term
            // for _y is (256+256)/32 - 8 = 8, giving _y = 16 - 8 - 1 = 7, so the cell is (8,7).
            vec2.x += 512f;
            vec2.y += 256f;
            RoomPos pos;
            pos._x = ((int)(vec2.y + vec2.x * 0.5f) / 32) - 8;
            pos._y = 16 - ((int)(vec2.y + (1024f - vec2.x) * 0.5f) / 32 - 8) - 1;
            return (pos);
        }

        public static int TouchWorldPosToFloorNo(RoomPos roomPos)
        {
            // Out-of-bounds cells map to the sentinel. With a row stride of 16, cell (8,7) gives 8
            // + 7*16 = 120.
            if (roomPos._x < 0 || roomPos._x >= RoomDefine.FLOOR_MAX_X || roomPos._y < 0 || roomPos._y >= RoomDefine.FLOOR_MAX_Y)
            {
                return (99999999);
            }
            return (roomPos._x + roomPos._y * 16);
        }

        public static RoomPos TouchWorldPosToWallPos(Vector2 vec2)
        {
            // Subtracts a slope line that is 256 at x = 0 and falls to 0 at x = ±512, then shifts
            // x by 512 and y down by a further 144. For example, world (0,300) becomes (512,-100).
            if (vec2.x < 0)
            {
                vec2.y -= (256f + vec2.x * 0.5f);
            }
            else
            {
                vec2.y -= (256f - vec2.x * 0.5f);
            }
            vec2.x += 512f;
            vec2.y -= 144f;

            RoomPos pos;
            // These sign terms make truncation act as floor for negative x, and put any point at
            // or above the shifted line in row -1 or lower. Continuing (512,-100): _x = 0 + 16 =
            // 16, and _y = 0 - (int)(-100/36) = 2.
            pos._x = (vec2.x < 0) ? -1 : 0;
            pos._y = (vec2.y < 0) ? 0 : -1;
            pos._x += ((int)(vec2.x / 32f));
            pos._y += -((int)(vec2.y / 36f));
            return (pos);
        }

        public static int TouchWorldPosToWallNo(RoomPos roomPos)
        {
            // Valid cells are 32 columns by 4 rows with a stride of 32, so (16,2) gives 16 + 2*32
            // = 80.
            if (roomPos._x < 0 || roomPos._x >= 32 || roomPos._y < 0 || roomPos._y >= 4)
            {
                return (99999999);
            }
            return (roomPos._x + roomPos._y * 32);
        }

        /// <summary>
        /// With ray checks off, Update skips raycasting, item picking and thumbnail dragging, so
        /// every active touch goes straight to grid conversion.
        /// </summary>
        public void SetRayCheckOn() { _flag.Set((int)FlagType.RayCheck, true); }
        public void SetRayCheckOff() { _flag.Set((int)FlagType.RayCheck, false); }
    }
}
