/*
 * Drives one mesh-renderer sprite in a room scene: it swaps the renderer's shared material and
 * keeps the matching texture, both loaded through ResourcesManager from path templates filled with
 * an item id and a level, then sets scale, local position and sorting order. Init must run first
 * to fetch the MeshRenderer. The ChangeMaterial methods call InitShader, some only when a material
 * loaded, and InitShader builds the MaterialPropertyBlock that SetColor and the fade coroutine
 * need. Position helpers shift the sprite by offset data and the loaded texture's size, and two
 * coroutines fade alpha or move the object before deactivating it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Stage
{
    public class SpriteHandle : MonoBehaviour
    {

        /// <summary>
        /// Fetched in Init and used without null checks everywhere else, so Init must run before
        /// any ChangeMaterial, SetDepth, SetColor or IsSettingTexture call.
        /// </summary>
        Renderer _renderer;       // mesh renderer
        /// <summary>
        /// Mirrors the renderer's sortingOrder as last set through SetDepth, and is read back
        /// through the depth property.
        /// </summary>
        int _depth;        // 深度
        /// <summary>
        /// Created once in InitShader; SetColor writes through it, so SetColor needs InitShader to
        /// have run first.
        /// </summary>
        MaterialPropertyBlock _materialPropertyBlock;
        int _colorID;       // カラーのプロパティID
        /// <summary>
        /// Loaded beside each material but never assigned to the renderer here; only its width and
        /// height are read by the scaling and SetPos methods, and IsSettingTexture checks it.
        /// </summary>
        Texture2D _tex2D;      // texture 2D

        // start params ////////////////////////////////////////////////////////////////

        private const int ROOM_FLOOR_SCALE_X = 1047;
        /// <summary>
        /// The floor pair is applied directly by ChangeMaterialFloor, while the build and wall
        /// pairs below feed _materialDataTable.
        /// </summary>
        private const int ROOM_FLOOR_SCALE_Y = 523;
        private const int ROOM_BUILD_SCALE_X = 1077;
        private const int ROOM_BUILD_SCALE_Y = 538;
        private const int ROOM_WALL_SCALE_X = 1044;
        private const int ROOM_WALL_SCALE_Y = 522;

        /// <summary>
        /// Local positions stored in _materialDataTable and applied by the four-argument
        /// ChangeMaterial; the wall sits 524 units above the build layer.
        /// </summary>
        private const int ROOM_BUILD_POS_X = 0;
        private const int ROOM_BUILD_POS_Y = -274;
        private const int ROOM_WALL_POS_X = 0;
        private const int ROOM_WALL_POS_Y = 250;

        /// <summary>
        /// Keys of _materialDataTable; both values currently resolve to the same item material and
        /// sprite templates, differing only in layout.
        /// </summary>
        public enum eMaterialType
        {
            Build,
            Wall
        }

        /// <summary>
        /// Sorting orders passed to SetDepth, where a higher order draws on top within a sorting
        /// layer. FloorGrid and WallGrid share 503, so casting either gives the same order.
        /// </summary>
        public enum eDepth
        {
            Build = 500,
            Wall = 501,
            Floor = 502,
            FloorGrid = 503,
            WallGrid = 503,
        }

        /// <summary>
        /// Fixed asset paths for the grid overlays, loaded by ChangeMaterialFloorGrid and
        /// ChangeMaterialWallGrid without any id formatting.
        /// </summary>
        public const string SPRITE_MATERIAL_FLOOR_GRID = "Atlas/Room/Common/RoomFloorGrid_Material";
        public const string SPRITE_MATERIAL_WALL_GRID = "Atlas/Room/Common/RoomWallGrid_Material";
        public const string TEXTURE_VIEWMODE_GRID = "Atlas/Room/Common/ViewModeGrid4";
        public const string SPRITE_FLOOR_GRID = "Atlas/Room/Common/RoomFloorGrid";
        public const string SPRITE_WALL_GRID = "Atlas/Room/Common/RoomWallGrid";

        /// <summary>
        /// Maps a time of day to the level slot, the second format argument, of item paths; a time
        /// zone not in the table makes the indexer throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<TimeUtil.eTimeZone, int> _timeZoneIdxTable = new Dictionary<TimeUtil.eTimeZone, int>()
        {
            { TimeUtil.eTimeZone.DayTime,  1 },
            { TimeUtil.eTimeZone.Evening,  2 },
            { TimeUtil.eTimeZone.Night,    3 },
        };

        /// <summary>
        /// Layout bundle per material type: scale, local position and sorting depth, all applied
        /// together by the four-argument ChangeMaterial.
        /// </summary>
        private struct MaterialData
        {
            public eMaterialType _materialType;
            public Vector2 _scale;
            public Vector2 _pos;
            public int _depth;

            public MaterialData(eMaterialType materialType, Vector2 scale, Vector2 pos, int depth)
            {
                _materialType = materialType;
                _scale = scale;
                _pos = pos;
                _depth = depth;
            }

            /// <summary>
            /// Both defined types return the shared item material template; any other value returns
            /// null, and string.Format would then throw ArgumentNullException.
            /// </summary>
            public string GetSpriteMaterialName()
            {
                switch (_materialType)
                {
                    case eMaterialType.Build:
                    case eMaterialType.Wall:
                        return SpriteHandle.GetSpriteMaterialName();
                    default: break;
                }
                return null;
            }

            public string GetSpriteName()
            {
                switch (_materialType)
                {
                    case eMaterialType.Build:
                    case eMaterialType.Wall:
                        return SpriteHandle.GetSpriteName();
                    default: break;
                }
                return null;
            }
        }

        /// <summary>
        /// Only Build and Wall have entries, so passing any other eMaterialType value makes the
        /// lookup in ChangeMaterial throw.
        /// </summary>
        private static readonly Dictionary<eMaterialType, MaterialData> _materialDataTable = new Dictionary<eMaterialType, MaterialData>()
        {
            { eMaterialType.Build,  new MaterialData(eMaterialType.Build,
                                                     new Vector2(ROOM_BUILD_SCALE_X, ROOM_BUILD_SCALE_Y),
                                                     new Vector2(ROOM_BUILD_POS_X, ROOM_BUILD_POS_Y),
                                                     (int)eDepth.Build) },
            { eMaterialType.Wall,   new MaterialData(eMaterialType.Wall,
                                                     new Vector2(ROOM_WALL_SCALE_X, ROOM_WALL_SCALE_Y),
                                                     new Vector2(ROOM_WALL_POS_X, ROOM_WALL_POS_Y),
                                                     (int)eDepth.Wall) },
        };

        // end params ////////////////////////////////////////////////////////////////

        // ResourcesManager経由
        public static string GetSpriteMaterialName()
        {
            // {0} is the item id padded to six digits and {1} the level padded to two, so id 42 at
            // level 3 gives Room/Spine/RoomItem/000042/03/IB000042_03_Material.
            return "Room/Spine/RoomItem/{0:000000}/{1:00}/IB{0:000000}_{1:00}_Material";
        }
        // ResourcesManager経由
        public static string GetSpriteMaterialLeftName()
        {
            // Same template with an L before the suffix, read by ChangeMaterialLeft; the right
            // variant below adds R instead.
            return "Room/Spine/RoomItem/{0:000000}/{1:00}/IB{0:000000}_{1:00}L_Material";
        }
        // ResourcesManager経由
        public static string GetSpriteMaterialRightName()
        {
            return "Room/Spine/RoomItem/{0:000000}/{1:00}/IB{0:000000}_{1:00}R_Material";
        }
        // ResourcesManager経由
        public static string GetSpriteName()
        {
            // Texture counterpart of the material template, identical except for the missing
            // _Material suffix, the same suffix rule ChangeMaterial(string) applies to a raw path.
            return "Room/Spine/RoomItem/{0:000000}/{1:00}/IB{0:000000}_{1:00}";
        }
        // ResourcesManager経由
        public static string GetSpriteLeftName()
        {
            return "Room/Spine/RoomItem/{0:000000}/{1:00}/IB{0:000000}_{1:00}L";
        }
        // ResourcesManager経由
        public static string GetSpriteRightName()
        {
            return "Room/Spine/RoomItem/{0:000000}/{1:00}/IB{0:000000}_{1:00}R";
        }

        // getter

        public int depth
        {
            get { return _depth; }
        }

        /// <summary>
        /// Turns true the first time InitShader runs and is never reset.
        /// </summary>
        public bool IsInit()
        {
            return _isInit;
        }

        bool _isInit;

        IEnumerator _colorFadeIE;
        IEnumerator _movePosIE;

        /// <summary>
        /// Reactivates the object so the coroutine can run, and stops any earlier fade first so two
        /// fades never write alpha in the same frame.
        /// </summary>
        public void StartColorFade( float timeMax )
        {
            gameObject.SetActive( true );
            if ((_colorFadeIE) != null) StopCoroutine( _colorFadeIE );
            _colorFadeIE = ColorFadeCoroutine( timeMax );
            StartCoroutine( _colorFadeIE );
        }

        /// <summary>
        /// Alpha falls linearly with remaining time: with timeMax 1 and 0.25-second frames it sets
        /// 0.75, 0.5, 0.25, then breaks once time reaches 0. A timeMax of 0 breaks before dividing,
        /// hiding the object at once.
        /// </summary>
        IEnumerator ColorFadeCoroutine( float timeMax )
        {
            Color fadeColor = new Color( 1, 1, 1, 1 );
            float fadeTime = timeMax;
            while ( true )
            {
                fadeTime -= Time.deltaTime;
                if ( fadeTime <= 0 ) break;
                fadeColor.a = fadeTime / timeMax;
                SetColor( fadeColor );

                yield return null;
            }

            gameObject.SetActive( false );
        }

        /// <summary>
        /// Unlike StartColorFade this does not activate the object, so it must already be active
        /// for Unity to start the coroutine.
        /// </summary>
        public void StartMovePos( Vector3 startVec, Vector3 moveVec, float timeMax )
        {
            if ((_movePosIE) != null) StopCoroutine( _movePosIE );
            _movePosIE = MovePosCoroutine( startVec, moveVec, timeMax );
            StartCoroutine( _movePosIE );
        }

        /// <summary>
        /// Each frame adds startVec to the position and then shrinks it by moveVec, so the step
        /// decelerates: startVec (0,10,0) and moveVec (0,2,0) move 10, 8, 6 per frame, reversing
        /// after zero. Steps are per frame, not scaled by deltaTime.
        /// </summary>
        IEnumerator MovePosCoroutine( Vector3 startVec, Vector3 moveVec, float timeMax )
        {
            float fadeTime = timeMax;
            while ( true )
            {
                fadeTime -= Time.deltaTime;
                if ( fadeTime <= 0 ) break;
                transform.localPosition = transform.localPosition + startVec;
                startVec -= moveVec;

                yield return null;
            }

            gameObject.SetActive( false );
        }

        // 初期化
        public void Init( GameObject parentGameObject )
        {

            // 親の設定
            gameObject.transform.parent = parentGameObject.transform;

            // 初期のスケール設定
            gameObject.transform.localScale = Vector2.one;

            // GetComponent gives null when no MeshRenderer is attached, and every later renderer
            // access would then fail.
            _renderer = gameObject.GetComponent<MeshRenderer>();

        }

        /// <summary>
        /// Same as the overload above but keeps the current parent.
        /// </summary>
        public void Init()
        {
            gameObject.transform.localScale = Vector2.one;

            _renderer = gameObject.GetComponent<MeshRenderer>();
        }

        public void SetHide()
        {
            // Clearing both fields makes IsSettingTexture report false until the next
            // ChangeMaterial.
            _renderer.sharedMaterial = null;
            _tex2D = null;
        }

        public bool IsSettingTexture()
        {
            // A material held without its texture, or the reverse, still counts as not set.
            if ( _renderer.sharedMaterial == null ) return false;
            if ( _tex2D == null ) return false;
            return true;
        }

        /// <summary>
        /// ソート順（深度）を設定
        /// </summary>
        /// <param name="depth">深度</param>
        public void SetDepth( int depth )
        {
            _depth = depth;
            // Keeps _depth in step with the renderer so the depth getter reports the applied
            // order.
            _renderer.sortingOrder = depth;
        }

        //change color
        public void SetColor( Color color )
        {
            // A property block changes the color on this renderer only, leaving the shared
            // material asset untouched for other sprites using it.
            _materialPropertyBlock.SetColor( _colorID, color );
            _renderer.SetPropertyBlock( _materialPropertyBlock );
        }


        public void ChangeMaterial( int itemId, int itemLevel )
        {
            // The id and level fill the templates; when the material is missing both assets are
            // replaced by the id 999999 level 1 pair, judged by the material alone.
            _renderer.sharedMaterial = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Material>( string.Format( GetSpriteMaterialName(), itemId, itemLevel ) );
            _tex2D = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>( string.Format( GetSpriteName(), itemId, itemLevel ) );

            if ( _renderer.sharedMaterial == null )
            {
                _renderer.sharedMaterial = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Material>( string.Format( GetSpriteMaterialName(), 999999, 1 ) );
                _tex2D = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>( string.Format( GetSpriteName(), 999999, 1 ) );
            }

            // スケール
            Vector3 scale = Vector3.one;
            scale.x = _tex2D.width;
            scale.y = _tex2D.height;
            // Scale follows the loaded image: the texture's width and height each go through
            // ResourcesManager.calcTextureSize before becoming the local scale.
            scale.x = ResourcesManager.calcTextureSize( (int)scale.x );
            scale.y = ResourcesManager.calcTextureSize( (int)scale.y );
            gameObject.transform.localScale = scale;

            // init
            InitShader();
        }
        // using EventObjetc
        public void ChangeMaterial( string filePath )
        {
            // The material path is filePath plus _Material, mirroring the item templates; scale is
            // only changed when the texture loaded, otherwise the previous scale stays.
            _renderer.sharedMaterial = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Material>( filePath + "_Material" );
            _tex2D = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>( filePath );

            // スケール
            Vector3 scale = Vector3.one;
            if ( _tex2D != null )
            {
                scale.x = _tex2D.width;
                scale.y = _tex2D.height;
                scale.x = ResourcesManager.calcTextureSize( (int)scale.x );
                scale.y = ResourcesManager.calcTextureSize( (int)scale.y );

                gameObject.transform.localScale = scale;
            }

            // Both branches leave the object inactive; only with a material are shader setup and
            // the grid depth applied. The trailing InitShader still runs when no material loaded,
            // and a repeat call returns at once through _isInit.
            if ( (_renderer.sharedMaterial) != null )
            {
                // init
                InitShader();

                SetDepth( (int)eDepth.WallGrid );
                gameObject.SetActive( false );
            }
            else
            {
                gameObject.SetActive( false );
            }

            // init
            InitShader();
        }

        // マテリアル変更 左壁娘用
        public void ChangeMaterialLeft( int itemId, int itemLevel )
        {
            // Left-wall variant; its fallback uses the plain templates without the L suffix.
            _renderer.sharedMaterial = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Material>( string.Format( GetSpriteMaterialLeftName(), itemId, itemLevel ) );
            _tex2D = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>( string.Format( GetSpriteLeftName(), itemId, itemLevel ) );

            if ( _renderer.sharedMaterial == null )
            {
                _renderer.sharedMaterial = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Material>( string.Format( GetSpriteMaterialName(), 999999, 1 ) );
                _tex2D = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>( string.Format( GetSpriteName(), 999999, 1 ) );
            }

            // スケール
            Vector3 scale = Vector3.one;
            scale.x = _tex2D.width;
            scale.y = _tex2D.height;
            scale.x = ResourcesManager.calcTextureSize( (int)scale.x );
            scale.y = ResourcesManager.calcTextureSize( (int)scale.y );
            gameObject.transform.localScale = scale;

            // init
            InitShader();
        }

        // マテリアル変更 右壁用
        public void ChangeMaterialRight( int itemId, int itemLevel )
        {
            // Right-wall variant, with the same plain-template fallback as the left one.
            _renderer.sharedMaterial = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Material>( string.Format( GetSpriteMaterialRightName(), itemId, itemLevel ) );
            _tex2D = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>( string.Format( GetSpriteRightName(), itemId, itemLevel ) );

            if ( _renderer.sharedMaterial == null )
            {
                _renderer.sharedMaterial = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Material>( string.Format( GetSpriteMaterialName(), 999999, 1 ) );
                _tex2D = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>( string.Format( GetSpriteName(), 999999, 1 ) );
            }

            // スケール
            Vector3 scale = Vector3.one;
            scale.x = _tex2D.width;
            scale.y = _tex2D.height;
            scale.x = ResourcesManager.calcTextureSize( (int)scale.x );
            scale.y = ResourcesManager.calcTextureSize( (int)scale.y );
            gameObject.transform.localScale = scale;

            // init
            InitShader();
        }

        // マテリアル変更 床用
        public void ChangeMaterialFloor( int itemId )
        {
            // The RoomUtil lookup may return a different item; its id, not the passed itemId,
            // fills the paths, and the level is always 1.
            MasterRoomItem.RoomItem item = RoomUtil.GetRoomItemConsiderationChangeItem( itemId );

            _renderer.sharedMaterial = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Material>( string.Format( GetSpriteMaterialName(), item.id, 1 ) );
            _tex2D = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>( string.Format( GetSpriteName(), item.id, 1 ) );

            if ( _renderer.sharedMaterial == null )
            {
                _renderer.sharedMaterial = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Material>( string.Format( GetSpriteMaterialName(), 999999, 1 ) );
                _tex2D = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>( string.Format( GetSpriteName(), 999999, 1 ) );
            }

            // スケール
            Vector3 scale = Vector3.one;
            // The floor ignores texture size and always uses 1047 by 523 at (0,-6), then is
            // activated even when the fallback asset was loaded.
            scale.x = ROOM_FLOOR_SCALE_X;
            scale.y = ROOM_FLOOR_SCALE_Y;
            gameObject.transform.localScale = scale;

            gameObject.transform.localPosition = new Vector3( 0, -6 );
            // init
            InitShader();

            SetDepth( (int)eDepth.Floor );
            gameObject.SetActive( true );
        }

        public void ChangeMaterial( int itemId, eMaterialType materialType, int itemLevel )
        {
            // Vector3.one converts implicitly to a Vector2 of (1,1), so the table scale is applied
            // unchanged.
            ChangeMaterial( itemId, materialType, itemLevel, Vector3.one );
        }

        public void ChangeMaterial( int itemId, eMaterialType materialType, int itemLevel, Vector2 scale )
        {
            // No fallback asset here: a missing material hides the object and leaves its transform
            // and depth as they were.
            var table = _materialDataTable[materialType];

            MasterRoomItem.RoomItem item = RoomUtil.GetRoomItemConsiderationChangeItem( itemId );

            _renderer.sharedMaterial = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Material>( string.Format( table.GetSpriteMaterialName(), item.id, itemLevel ) );
            _tex2D = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>( string.Format( table.GetSpriteName(), item.id, itemLevel ) );

            if ( (_renderer.sharedMaterial) != null )
            {
                // The table scale is multiplied per axis by the caller's factor; a Wall with
                // factor (0.5,1) becomes 522 by 522.
                gameObject.transform.localScale = new Vector2( table._scale.x * scale.x, table._scale.y * scale.y );
                gameObject.transform.localPosition = table._pos;

                // init
                InitShader();

                SetDepth( table._depth );
                gameObject.SetActive( true );
            }
            else
            {
                gameObject.SetActive( false );
            }
        }

        // マテリアル変更 部屋小物用
        public void ChangeMaterial( int itemId, eMaterialType materialType, TimeUtil.eTimeZone timeZone )
        {
            ChangeMaterial( itemId, materialType, timeZone, Vector2.one );
        }

        public void ChangeMaterial( int itemId, eMaterialType materialType, TimeUtil.eTimeZone timeZone, Vector2 scale )
        {
            // The time zone picks the level, so Evening loads the level 02 assets of the item.
            int idx = _timeZoneIdxTable[timeZone];

            ChangeMaterial( itemId, materialType, idx, scale );
        }

        // floor grid
        public void ChangeMaterialFloorGrid()
        {
            _renderer.sharedMaterial = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Material>( SPRITE_MATERIAL_FLOOR_GRID );
            _tex2D = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>( SPRITE_FLOOR_GRID );

            if ( (_renderer.sharedMaterial) != null )
            {
                // スケール
                Vector3 scale = Vector3.one;
                // Grid overlays use a fixed 1024 by 512 scale rather than the texture's size.
                scale.x = 1024;
                scale.y = 512;
                gameObject.transform.localScale = scale;

                // position
                scale.x = 0;
                scale.y = 0;
                gameObject.transform.localPosition = scale;

                // init
                InitShader();

                SetDepth( (int)eDepth.FloorGrid );
                // The grid is left inactive in both branches; a caller must activate it to show
                // it.
                gameObject.SetActive( false );
            }
            else
            {
                gameObject.SetActive( false );
            }
        }

        // wall grid
        public void ChangeMaterialWallGrid()
        {
            _renderer.sharedMaterial = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Material>( SPRITE_MATERIAL_WALL_GRID );
            _tex2D = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>( SPRITE_WALL_GRID );

            if ( _renderer.sharedMaterial != null )
            {
                // スケール
                Vector3 scale = Vector3.one;
                scale.x = 1024;
                scale.y = 512;
                gameObject.transform.localScale = scale;

                // position
                scale.x = 0;
                // The wall grid sits 244 units above the floor grid, which stays at the origin.
                scale.y = 244;
                gameObject.transform.localPosition = scale;

                // init
                InitShader();

                SetDepth( (int)eDepth.WallGrid );
                gameObject.SetActive( false );
            }
            else
            {
                gameObject.SetActive( false );
            }
        }

        // シェーダ初期化
        void InitShader()
        {
            // The guard means the property block and color ID are built once and reused by every
            // later material change on this object.
            if ( _isInit == true ) return;
            _isInit = true;

            _colorID = Shader.PropertyToID( "_Color" );
            _materialPropertyBlock = new MaterialPropertyBlock();
            // Starting from opaque white lets SetColor change alpha without tinting the sprite.
            _materialPropertyBlock.AddColor( _colorID, Color.white );
        }

        /// <summary>
        /// 座標のオフセットを調整
        /// </summary>
        /// <param name="setVec3">座標</param>
        /// <param name="itemOffset">相対座標</param>
        public void SetPos( Vector3 setVec3, MasterRoomItemOffset.RoomItemOffset itemOffset )
        {
            Vector3 newPos = setVec3;

            // x is how far the resized area's centre sits from the origin's centre: originW 200,
            // resizeX 20, resizeW 100 gives 100 - 20 - 50 = 30, moving the sprite 30 left. The y
            // term adds half the calculated texture height and needs a texture loaded.
            float x = (float)itemOffset.originW * 0.5f - (float)itemOffset.resizeX - (float)itemOffset.resizeW * 0.5f;
            float y = (float)itemOffset.originH - (float)itemOffset.resizeY - (float)itemOffset.resizeH;
            newPos.x += -x;
            newPos.y += y + (ResourcesManager.calcTextureSize( _tex2D.height ) * 0.5f);
            this.transform.localPosition = newPos;
        }
        
        /// <summary>
        /// 座標のオフセットを調整（壁右）
        /// </summary>
        /// <param name="setVec3"></param>
        /// <param name="itemOffset"></param>
        public void SetPosWallRight(Vector3 setVec3, MasterRoomItemOffset.RoomItemOffset itemOffset)
        {
            Vector3 newPos = setVec3;

            // Horizontal offset from the right edge: originW 200, resizeX 20, resizeW 100 gives
            // 80, and half the calculated texture width is also subtracted; y uses the centred
            // formula the floor version uses for x.
            float x = (float)itemOffset.originW - (float)itemOffset.resizeX - (float)itemOffset.resizeW;
            float y = (float)itemOffset.originH * 0.5f - (float)itemOffset.resizeY - (float)itemOffset.resizeH * 0.5f;
            newPos.x += -x - (ResourcesManager.calcTextureSize(_tex2D.width) * 0.5f);
            newPos.y += y;
            this.transform.localPosition = newPos;
        }

        /// <summary>
        /// 座標のオフセットを調整（壁左）
        /// </summary>
        /// <param name="setVec3"></param>
        /// <param name="itemOffset"></param>
        public void SetPosWallLeft(Vector3 setVec3, MasterRoomItemOffset.RoomItemOffset itemOffset)
        {
            Vector3 newPos = setVec3;

            // Mirror of the right-wall case: resizeX is taken as is and half the calculated
            // texture width is added instead of subtracted.
            float x = (float)itemOffset.resizeX;
            float y = (float)itemOffset.originH * 0.5f - (float)itemOffset.resizeY - (float)itemOffset.resizeH * 0.5f;
            newPos.x += x + (ResourcesManager.calcTextureSize(_tex2D.width) * 0.5f);
            newPos.y += y;
            this.transform.localPosition = newPos;
        }

    }
}
