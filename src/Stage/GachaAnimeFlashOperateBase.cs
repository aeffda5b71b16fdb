/*
 * Wraps one Flash prefab of the gacha animation. The constructor stores the prefab name and the
 * shared animation data, and LoadPrefab later has a FlashOperateStageManager load the prefab into
 * a slot, keeps the resulting operator and looks up a root motion. Members that touch the
 * operator, such as AddSortOffset, SetGameObjectEnable and GetRootMotion, need LoadPrefab to have
 * run first, because the operator is null until then. Subclasses supply flashType, whose enum name
 * is also passed to the manager, and build their label handling on the protected operator, gacha
 * temp data and animation data.
 */
namespace Stage
{
    /// <summary>
    /// ガチャの各演出に使用するFlashを操作するクラスの基底クラス
    /// </summary>
    public abstract class GachaAnimeFlashOperateBase
    {
        private string _prefabName = null;
        /// <summary>
        /// Null from construction until LoadPrefab fetches it from the manager by index.
        /// </summary>
        private FlashOperateStage _operate = null;
        /// <summary>
        /// Set from the MOT_root/MOT_all path in LoadPrefab; GetRootMotion falls back to the
        /// operator's own root motion while this is null.
        /// </summary>
        private MELVEFEN.Main.FlMotion _motionRoot = null;

        private GachaAnime.GachaAnimeData _gachaAnimeData = null;



        /// <summary>
        /// FLASHの種別
        /// </summary>
        public enum eFlashType
        {
            /// <summary>ガチャメイン演出用FLASH</summary>
            Main,
            /// <summary>ガチャ普通演演出用FLASH</summary>
            EffectNormal,
            /// <summary>ガチャR演出用FLASH</summary>
            EffectR,
            /// <summary>ガチャSR演出用FLASH</summary>
            EffectSR,
            /// <summary>ガチャSSR演出用FLASH</summary>
            EffectSSR,
            /// <summary>ガチャSSR2演出用FLASH</summary>
            EffectSSR2,
            /// <summary>ガチャSSR3演出用FLASH</summary>
            EffectSSR3,
            /// <summary>ガチャSSR4演出用FLASH</summary>
            EffectSSR4,
            /// <summary>リザルト演出用FLASH</summary>
            ResultEffect,

            /// <summary>
            /// Max counts the real types and None = -1 marks no type; neither of them names a
            /// prefab.
            /// </summary>
            Max,
            None = -1
        }



        /// <summary>
        /// 演出種別
        /// </summary>
        public abstract eFlashType flashType
        {
            get;
        }

        /// <summary>
        /// プレハブ名
        /// </summary>
        public string prefabName
        {
            get
            {
                return _prefabName;
            }
        }

        /// <summary>
        /// コントロールオペレーター
        /// </summary>
        protected FlashOperateStage operate
        {
            get
            {
                return _operate;
            }
        }

        /// <summary>
        /// テンポラリー
        /// </summary>
        protected TempData.GachaTempData gachaTemp
        {
            get
            {
                // Read through the TempData singleton on every access rather than cached, so it
                // returns whatever the singleton holds at that moment.
                return SingletonMonoBehaviour<TempData>.instance.gachaTemp;
            }
        }

        /// <summary>
        /// ガチャ演出用データ
        /// </summary>
        protected GachaAnime.GachaAnimeData gachaAnimeData
        {
            get
            {
                return _gachaAnimeData;
            }
        }



        /// <summary>
        /// インスタンスを生成する
        /// </summary>
        /// <param name="prefabName">プレハブ名</param>
        /// <param name="gachaAnimeData">演出共有データ</param>
        public GachaAnimeFlashOperateBase(string prefabName, GachaAnime.GachaAnimeData gachaAnimeData)
        {
            _prefabName = prefabName;
            _operate = null;

            _gachaAnimeData = gachaAnimeData;
        }

        /// <summary>
        /// プレハブをロードする
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <param name="flashManager">FLASHコントロールオペレーター管理者</param>
        /// <param name="scaneScaneSetting">シーン生成時に設定</param>
        public virtual void LoadPrefab(int index, FlashOperateStageManager flashManager, bool scaneScaneSetting)
        {
            // flashType.ToString() passes the enum member name to the manager, e.g. EffectR
            // becomes "EffectR", alongside the prefab name.
            flashManager.LoadPrefab(index, _prefabName, flashType.ToString(), true, scaneScaneSetting);
            _operate = flashManager.GetFlashOperate(index);
            // Base sort offset for every loaded prefab; AddSortOffset adds on top of it, so
            // AddSortOffset(5) after loading gives 1005, and loading again resets it to 1000.
            _operate.sortOffset = 1000;

            _motionRoot = MELVEFEN.Main.Utility.FlUtility.FindUI<MELVEFEN.Main.FlMotion>(_operate.flRoot, _operate.gameObject, "MOT_root/MOT_all", true);
        }

        /// <summary>
        /// ソートオフセットを追加する
        /// </summary>
        /// <param name="offset">オフセット値</param>
        public void AddSortOffset(int offset)
        {
            _operate.sortOffset += offset;
        }

        /// <summary>
        /// ルートモーションを取得する
        /// </summary>
        /// <returns>ルートモーション</returns>
        public MELVEFEN.Main.FlMotion GetRootMotion()
        {
            if (_motionRoot == null)
            {
                return _operate.flRootMotion;
            }
            return _motionRoot;
        }

        /// <summary>
        /// ゲームオブジェクトの表示を有効にするか設定する
        /// </summary>
        /// <param name="enable">有効にする場合はtrue,無効にする場合はfalse</param>
        public void SetGameObjectEnable(bool enable)
        {
            _operate.gameObject.SetActive(enable);
        }

        /// <summary>
        /// オペレーターを取得する
        /// </summary>
        /// <returns>オペレーター</returns>
        public FlashOperateStage GetOperate()
        {
            return _operate;
        }
    }
}
