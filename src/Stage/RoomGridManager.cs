/*
 * Lays out a pool of nine floor tiles and nine wall tiles in an isometric pattern to mark an area
 * of a room, together with two whole-area grid sprites and two line textures. Create must run once
 * before anything else: it builds every pooled object hidden and prepares the shared sprites. A
 * Show method then activates a whole-area sprite, records how many tiles are in use and places
 * tiles through its matching Set...Setting method. SetColor tints only that in-use count. Close
 * hides the tiles and both whole-area sprites, and resets the count and cached color so the next
 * SetColor always applies.
 */
using UnityEngine;

namespace Stage
{
    public class RoomGridManager : RoomSingleton<RoomGridManager>
    {
        /// <summary>
        /// Size of each tile pool, so width times height for any layout must stay at or below 9.
        /// </summary>
        public const int GRID_MAX = 9;

        /// <summary>
        /// One pooled tile: its object and the sprite that SetColor tints. It is a struct, so
        /// Create writes array elements in place, while a local copy still reaches the same
        /// GameObject through the reference.
        /// </summary>
        public struct GridObject
        {
            public GameObject _gameObject;
            public UISprite _uiSprite;
        }
        private GridObject[] _grid = new GridObject[GRID_MAX];
        private GridObject[] _gridWall = new GridObject[GRID_MAX];
        /// <summary>
        /// Number of tiles the last Show call laid out; SetColor clamps it to the pool size before
        /// tinting.
        /// </summary>
        private int _gridDispCount;
        public int gridDispCount { get { return _gridDispCount; } }
        /// <summary>
        /// Last color applied; None after Init or Close means the next SetColor is never skipped.
        /// </summary>
        private RoomDefine.eColor _colorType;
        private GameObject _baseGridGameObject;

        /// <summary>
        /// The whole-area floor and wall grid sprites are separate from the tile pools; the Show
        /// methods turn them on, Close hides them, and DrawGrid toggles both together.
        /// </summary>
        private SpriteHandle _floorGrid = null;
        public SpriteHandle floorGrid { get { return _floorGrid; } }
        private SpriteHandle _wallGrid = null;
        public SpriteHandle wallGrid { get { return _wallGrid; } }

        /// <summary>
        /// Resets only the count and color; the objects themselves exist only after Create.
        /// </summary>
        public void Init()
        {
            _gridDispCount = 0;
            _colorType = RoomDefine.eColor.None;
        }

        public void Create()
        {
            _baseGridGameObject = RoomResourceManager.instance.gridGameObj;
            RoomResourceManager resourceManager = RoomResourceManager.instance;

            // Each tile is loaded from its prefab and hidden at once, so nothing shows until a
            // Show method places it.
            for (int i = 0; i < GRID_MAX; ++i)
            {
                _grid[i]._gameObject = resourceManager.AddChildGrid("Prefabs/Room/Parts/RoomGrid", false);
                _grid[i]._uiSprite = _grid[i]._gameObject.GetComponent<UISprite>();
                _grid[i]._gameObject.SetActive(false);
            }

            for (int i = 0; i < GRID_MAX; ++i)
            {
                _gridWall[i]._gameObject = resourceManager.AddChildGrid("Prefabs/Room/Parts/RoomGridWall", false);
                _gridWall[i]._uiSprite = _gridWall[i]._gameObject.GetComponent<UISprite>();
                _gridWall[i]._gameObject.SetActive(false);
            }

            //全体グリッドは上記とは別に生成
            _floorGrid = RoomResourceManager.instance.spriteFloorGrid;
            // Init runs before the material change; both whole-area sprites then start hidden like
            // the pooled tiles.
            _floorGrid.Init();
            _floorGrid.ChangeMaterialFloorGrid();
            _floorGrid.gameObject.SetActive(false);

            _wallGrid = RoomResourceManager.instance.spriteWallGrid;
            _wallGrid.Init();
            _wallGrid.ChangeMaterialWallGrid();
            _wallGrid.gameObject.SetActive(false);

            // The loaded texture goes to the lower line first so the upper line can reuse the same
            // texture reference; both lines start hidden.
            UITexture spacelineTex = resourceManager.lineTextureD;
            Texture2D texGrid = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>("Atlas/Room/Common/ViewModeGrid4");
			spacelineTex.mainTexture = texGrid;
			spacelineTex.gameObject.SetActive(false);

			//X軸ライン
	        UITexture spacelineTexU = resourceManager.lineTextureU;
	        spacelineTexU.mainTexture = spacelineTex.mainTexture;
	        spacelineTexU.gameObject.SetActive(false);
        }


        /// <summary>
        /// Requires Create, which fetches the object being moved.
        /// </summary>
        public void UpdatePosition(Vector3 vec3)
        {
            _baseGridGameObject.transform.localPosition = vec3;
        }


        /// <summary>
        /// Tints the in-use floor and wall tiles red for Red and green for any other value. The
        /// early return skips all work when the color is unchanged, so tiles laid out by a later
        /// Show keep their current tint until a different color is set or Close clears the cache.
        /// </summary>
        public void SetColor(RoomDefine.eColor colorType)
        {
            if (_colorType == colorType)
                return;
            _colorType = colorType;
            Color col = Color.green;
            if (_colorType == RoomDefine.eColor.Red)
                col = Color.red;

            // Clamping keeps the loop inside both 9-entry pools even when ShowAlongTheWall records
            // width times height plus width; for example 3 by 3 gives 12, and all 9 tiles are
            // tinted.
            for (int i = 0; i < Mathf.Clamp(_gridDispCount,0, _gridWall.Length); ++i)
            {
                _grid[i]._uiSprite.color = col;
                _gridWall[i]._uiSprite.color = col;
            }
        }

        //全てのグリッドを配置
        public void ShowFloor(int gridWidth, int gridHeight, RoomDefine.DirType DirType)
        {
            // Tiles activated by an earlier Show stay active; only Close hides them.
            _floorGrid.gameObject.SetActive(true);
            _gridDispCount = gridWidth * gridHeight;
            
            SetFloorGridSetting(_grid, gridWidth, gridHeight, DirType);
        }

        //位置設定

        public void SetFloorGridSetting(GridObject[] grids, int gridWidth, int gridHeight, RoomDefine.DirType DirType)
        {
            // vec starts at one so z stays 1 for every tile; only x and y are rewritten.
            Vector3 vec = Vector3.one;
            switch (DirType)
            {
                // Tiles fill column by column at index x*gridHeight+y and form a diamond: x=0,y=0
                // gives (0,16), x=0,y=1 gives (32,0), x=1,y=0 gives (-32,0). Each step in y moves
                // right and down, and each step in x moves left and down.
                case RoomDefine.DirType.Right:
                    for (int x = 0; x < gridWidth; x++)
                    {
                        for (int y = 0; y < gridHeight; y++)
                        {
                            vec.x = (y - x) * 32;
                            vec.y = -16 - ((y - x) * 16 + (x - 1) * 16 * 2);

                            grids[x * gridHeight + y]._gameObject.transform.localPosition = vec;
                            grids[x * gridHeight + y]._gameObject.SetActive(true);
                        }
                    }
                break;


                // Same formula with the roles swapped: the outer loop runs over gridHeight and the
                // index is x*gridWidth+y, so width and height trade axes compared with Right.
                case RoomDefine.DirType.Left:
                    for (int x = 0; x < gridHeight; x++)
                    {
                        for (int y = 0; y < gridWidth; y++)
                        {
                            vec.x = (y - x) * 32;
                            vec.y = -16 - ((y - x) * 16 + (x - 1) * 16 * 2);

                            grids[x * gridWidth + y]._gameObject.transform.localPosition = vec;
                            grids[x * gridWidth + y]._gameObject.SetActive(true);
                        }
                    }
                break;
            }
        }


        /// <summary>
        /// Same flow as ShowFloor, but for the wall pool and the wall sprite.
        /// </summary>
        public void ShowWall(int gridWidth, int gridHeight, RoomDefine.DirType DirType)
        {
            _wallGrid.gameObject.SetActive(true);
            _gridDispCount = gridWidth * gridHeight;
            SetWallGridSetting(_gridWall, gridWidth, gridHeight, DirType);
        }

        public void SetWallGridSetting(GridObject[] grids, int gridWidth, int gridHeight, RoomDefine.DirType DirType)
        {
            Vector3 vec = Vector3.one;
            switch (DirType)
            {
                // Columns step 32 right and 16 down, and rows step 36 down: x=0,y=0 gives (16,-27)
                // and x=1,y=0 gives (48,-43). Scale is reset to one because the Left case changes
                // it.
                case RoomDefine.DirType.Right:
                    for (int x = 0; x < gridWidth; x++)
                    {
                        for (int y = 0; y < gridHeight; y++)
                        {
                            vec.x = x * 32 + 16;
                            vec.y = -y * 36 - (x + 1) * 16 - 11;

                            grids[x * gridHeight + y]._gameObject.transform.localPosition = vec;
                            grids[x * gridHeight + y]._gameObject.transform.localScale = Vector3.one;
                            grids[x * gridHeight + y]._gameObject.SetActive(true);
                        }
                    }
                break;

                // Here each column rises 16 instead: x=0,y=0 gives (16,-11) and x=1,y=0 gives
                // (48,5). Scale is set to RoomDefine.SCAL_REVERSE_X.
                case RoomDefine.DirType.Left:
                    for (int x = 0; x < gridWidth; x++)
                    {
                        for (int y = 0; y < gridHeight; y++)
                        {
                            vec.x = x * 32 + 16;
                            vec.y = -y * 36 + (x - 1) * 16 + 5;

                            grids[x * gridHeight + y]._gameObject.transform.localPosition = vec;
                            grids[x * gridHeight + y]._gameObject.transform.localScale = RoomDefine.SCAL_REVERSE_X;
                            grids[x * gridHeight + y]._gameObject.SetActive(true);
                        }
                    }
                break;
            }
        }


        //壁と床グリッドの編集はそれぞれを間隔で配置
        public void ShowAlongTheWall(int gridWidth, int gridHeight, RoomDefine.DirType DirType)
        {
            _wallGrid.gameObject.SetActive(true);
            // Counts the wall tiles plus one floor tile per column; width 2 and height 3 gives 8.
            _gridDispCount = gridWidth * gridHeight + gridWidth;

            SetAlongTheWallSetting(_grid, _gridWall, gridWidth, gridHeight, DirType);
        }

        /// <summary>
        /// Places wall tiles with the same positions and scale as SetWallGridSetting, then one
        /// floor tile per column, taken from floor indices 0 to width-1. Copying the struct into
        /// grid is enough because only its GameObject reference is used.
        /// </summary>
        public void SetAlongTheWallSetting(GridObject[] gridsFloors, GridObject[] gridWall, int gridWidth, int gridHeight, RoomDefine.DirType DirType){

            Vector3 vec = Vector3.one;
            GridObject grid;
            switch (DirType)
            {
                case RoomDefine.DirType.Right:
                    for (int x = 0; x < gridWidth; x++)
                    {
                        for (int y = 0; y < gridHeight; y++)
                        {
                            vec.x = x * 32 + 16;
                            vec.y = -y * 36 - (x + 1) * 16 - 11;
                            grid = gridWall[x * gridHeight + y];
                            grid._gameObject.transform.localPosition = vec;
                            grid._gameObject.transform.localScale = Vector3.one;
                            grid._gameObject.SetActive(true);
                        }
                        // The floor tile for column x sits past the last row; with gridHeight 2,
                        // x=0 lands at (0,-88), under the last wall tile at (16,-63).
                        vec.x = x * 32;
                        vec.y = -gridHeight * 36 - (x + 1) * 16;
                        gridsFloors[x]._gameObject.transform.localPosition = vec;
                        gridsFloors[x]._gameObject.SetActive(true);
                    }
                break;

                case RoomDefine.DirType.Left:
                    for (int x = 0; x < gridWidth; x++)
                    {
                        for (int y = 0; y < gridHeight; y++)
                        {
                            vec.x = x * 32 + 16;
                            vec.y = -y * 36 + (x - 1) * 16 + 5;
                            grid = gridWall[x * gridHeight + y];
                            grid._gameObject.transform.localPosition = vec;
                            grid._gameObject.transform.localScale = RoomDefine.SCAL_REVERSE_X;
                            grid._gameObject.SetActive(true);
                        }
                        // In the Left variant with gridHeight 2, x=0 gives (32,-72), next to the
                        // last wall tile at (16,-47).
                        vec.x = x * 32 + 16 + 16;
                        vec.y = -gridHeight * 36 + (x - 1) * 16 + 16;
                        gridsFloors[x]._gameObject.transform.localPosition = vec;
                        gridsFloors[x]._gameObject.SetActive(true);
                    }
                break;
            }
        }

        /// <summary>
        /// Hides all 18 pooled tiles and both whole-area sprites, and clears the count and cached
        /// color so the next SetColor is applied.
        /// </summary>
        public void Close()
        {
            _colorType = RoomDefine.eColor.None;
            _gridDispCount = 0;
            for (int i = 0; i < GRID_MAX; ++i)
            {
                _grid[i]._gameObject.SetActive(false);
                _gridWall[i]._gameObject.SetActive(false);
            }

            _floorGrid.gameObject.SetActive(false);
            _wallGrid.gameObject.SetActive(false);
        }

        /// <summary>
        /// Toggles only the two whole-area sprites; pooled tiles keep their state.
        /// </summary>
        public void DrawGrid(bool flag)
        {
            _floorGrid.gameObject.SetActive(flag);
            _wallGrid.gameObject.SetActive(flag);
        }


    }
}
