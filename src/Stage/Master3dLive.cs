using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
    /// <summary>
    /// 3D live settings (3d_live_data CSV): one row a live (Live3dData), with its cutt and, for
    /// direct boot, the song to load. The first row of the CSV names the columns.
    /// </summary>
    public class Master3dLive
    {
        public class Live3dData
        {
            protected ObscuredInt _id;
            protected ObscuredString _cutt;
            protected ObscuredInt _debugMusicDataId;

            public Live3dData(int id = 0, string cutt = "", int debugMusicDataId = 0)
            {
                _id = id;
                _cutt = cutt;
                _debugMusicDataId = debugMusicDataId;
            }

            public ObscuredInt id { get { return _id; } }
            public ObscuredString cutt { get { return _cutt; } }
            public ObscuredInt debug_music_data_id { get { return _debugMusicDataId; } }
        }

        /// <summary>
        /// Nothing reads the rows of the table, so none are kept.
        /// </summary>
        public Master3dLive(ArrayList list)
        {
        }
    }
}
