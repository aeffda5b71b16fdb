/*
 * Static registry of manager references that other code reads directly; SocketIOManager, for one,
 * takes device details from DeviceManager. The fields are assigned outside this class, and after
 * Clear any reader gets null until they are set again.
 */
using UnityEngine;

namespace Cute
{
    public static class Toolbox
    {
        /// <summary>
        /// 以下のManagerクラスを全て参照できる。
        /// </summary>
        public static SampleManager SampleManager;
        public static BootSystem BootSystem;
        public static BootNetwork BootNetwork;
        public static BootGame BootGame;
        public static SceneManager SceneManager;
        public static NetworkManager NetworkManager;
        public static AssetManager AssetManager;
        public static SavedataManager SavedataManager;
        public static DeviceManager DeviceManager;
        public static QualityManager QualityManager;
        public static DownloadManager DownloadManager;

        /// <summary>
        /// Toolboxが保持中の参照をクリアする。
        /// </summary>
        public static void Clear()
        {
            // Nulls the references only; the managers themselves are not destroyed here.
            SampleManager = null;
            BootSystem = null;
            BootNetwork = null;
            BootGame = null;
            SceneManager = null;
            NetworkManager = null;
            AssetManager = null;
            SavedataManager = null;
            DeviceManager = null;
            QualityManager = null;
            DownloadManager = null;
        }
    }
}
