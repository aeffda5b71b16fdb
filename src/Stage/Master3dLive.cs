using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
    /// <summary>
    /// 3D live settings (3d_live_data CSV): one row a live, with its cutt and, for direct boot, the
    /// song to load. The first row of the CSV names the columns; rows are read by those names.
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

        private List<Live3dData> _infos = new List<Live3dData>();

        public Master3dLive(ArrayList list)
        {
            if (list == null || list.Count == 0)
            {
                return;
            }
            ArrayList header = (ArrayList)list[0];
            int idColumn = header.IndexOf("id");
            int cuttColumn = header.IndexOf("cutt");
            int musicColumn = header.IndexOf("debug_music_data_id");
            for (int i = 1; i < list.Count; ++i)
            {
                ArrayList row = (ArrayList)list[i];
                int id;
                if (idColumn < 0 || idColumn >= row.Count || !int.TryParse((string)row[idColumn], out id))
                {
                    continue;
                }
                int musicId = 0;
                if (musicColumn >= 0 && musicColumn < row.Count)
                {
                    int.TryParse((string)row[musicColumn], out musicId);
                }
                string cutt = (cuttColumn >= 0 && cuttColumn < row.Count) ? (string)row[cuttColumn] : string.Empty;
                _infos.Add(new Live3dData(id, cutt, musicId));
            }
        }
    }
}
