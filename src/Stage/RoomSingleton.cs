namespace Stage {
    /// <summary>
    /// ルームシステム用シングルトン
    /// </summary>
    public class RoomSingleton<T> where T : class, new() {
        /// <summary>
        /// インスタンス実態
        /// </summary>
        static T _instance;

        /// <summary>
        /// インスタンスの取得
        /// 未生成時でも生成せず取得する
        /// DeleteInstance、CreateInstanceと併用する
        /// </summary>
        public static T instance {
            get {
                // Returns null until CreateInstance has run, and again after DeleteInstance.
                return _instance;
            }
        }

        /// <summary>
        /// インスタンスの生成（生成済みならそれを返す）
        /// </summary>
        /// <returns></returns>
        public static T CreateInstance() {
            // Only the first call creates T. After DeleteInstance, the next call builds a fresh
            // instance.
            if(_instance == null) {
                _instance = new T();
            }

            return _instance;
        }

        /// <summary>
        /// インスタンスの破棄
        /// </summary>
        public static void DeleteInstance() {
            _instance = null;
        }

    }
}
