using System.Collections;
using System.Collections.Generic;

namespace Stage
{
    /// <summary>
    /// 3D idol settings (3d_chara_data CSV). The first row of the CSV names the columns and rows
    /// are read by those names:
    /// chara_id, card_id: whose behaviour a row sets (card_id 0 for every card of the idol);
    /// look_down_head_angle, look_down_neck_angle, look_down_forward_unit, look_down_backward_unit:
    /// the looking-down pose; avert_dist_epsilon, avert_deg_epsilon: turning the eyes away;
    /// dress_id, song_id, sub_id, is_center_only: the model sub id to load for a dress in a song
    /// (song_id 0 for every song).
    /// A row may fill either part; an empty cell leaves that part unset.
    /// </summary>
    public class Master3DCharaData
    {
        public class LookDownOnData
        {
            public float HeadAngle;
            public float NeckAngle;
            public float ForwardUnit;
            public float BackwardUnit;
        }

        public class AvertOnesEyeData
        {
            public float DistEpsilon;
            public float DegEpsilon;
        }

        public class Behavior
        {
            public LookDownOnData LookDownOn;
            public AvertOnesEyeData AvertOnesEye;
        }

        public class LoadSettingData
        {
            public int charaId;
            public int dressId;
            public int songId;
            public int subId;
            public bool isCenterOnly;
        }

        private Dictionary<ulong, Behavior> _behaviors = new Dictionary<ulong, Behavior>();
        private List<LoadSettingData> _loadSettings = new List<LoadSettingData>();

        public Master3DCharaData(ArrayList list)
        {
            if (list == null || list.Count == 0)
            {
                return;
            }
            ArrayList header = (ArrayList)list[0];
            for (int i = 1; i < list.Count; ++i)
            {
                ArrayList row = (ArrayList)list[i];
                int charaId;
                if (!_TryInt(header, row, "chara_id", out charaId))
                {
                    continue;
                }

                Behavior behavior = new Behavior();
                float headAngle, neckAngle, forwardUnit, backwardUnit;
                if (_TryFloat(header, row, "look_down_head_angle", out headAngle) &&
                    _TryFloat(header, row, "look_down_neck_angle", out neckAngle) &&
                    _TryFloat(header, row, "look_down_forward_unit", out forwardUnit) &&
                    _TryFloat(header, row, "look_down_backward_unit", out backwardUnit))
                {
                    behavior.LookDownOn = new LookDownOnData { HeadAngle = headAngle, NeckAngle = neckAngle, ForwardUnit = forwardUnit, BackwardUnit = backwardUnit };
                }
                float distEpsilon, degEpsilon;
                if (_TryFloat(header, row, "avert_dist_epsilon", out distEpsilon) &&
                    _TryFloat(header, row, "avert_deg_epsilon", out degEpsilon))
                {
                    behavior.AvertOnesEye = new AvertOnesEyeData { DistEpsilon = distEpsilon, DegEpsilon = degEpsilon };
                }
                if (behavior.LookDownOn != null || behavior.AvertOnesEye != null)
                {
                    int cardId;
                    _TryInt(header, row, "card_id", out cardId);
                    _behaviors[_Key(charaId, cardId)] = behavior;
                }

                int subId;
                if (_TryInt(header, row, "sub_id", out subId))
                {
                    LoadSettingData setting = new LoadSettingData();
                    setting.charaId = charaId;
                    _TryInt(header, row, "dress_id", out setting.dressId);
                    _TryInt(header, row, "song_id", out setting.songId);
                    setting.subId = subId;
                    int centerOnly;
                    setting.isCenterOnly = _TryInt(header, row, "is_center_only", out centerOnly) && centerOnly == 1;
                    _loadSettings.Add(setting);
                }
            }
        }

        /// <summary>
        /// The behaviour set for this card of the idol, else the one for every card of the idol.
        /// False (and null) when neither is set.
        /// </summary>
        public bool GetBehavior(int charaId, int cardId, out Behavior behavior)
        {
            if (_behaviors.TryGetValue(_Key(charaId, cardId), out behavior))
            {
                return true;
            }
            return _behaviors.TryGetValue(_Key(charaId, 0), out behavior);
        }

        /// <summary>
        /// The load setting of the idol's dress in this song, else the one for every song. The
        /// caller decides what a center-only setting means for a member that is not the center.
        /// </summary>
        public bool GetLoadCharaSongSetting(out LoadSettingData setting, int charaId, int dressId, int songId, bool isCenter)
        {
            setting = null;
            for (int i = 0; i < _loadSettings.Count; ++i)
            {
                LoadSettingData data = _loadSettings[i];
                if (data.charaId != charaId || data.dressId != dressId)
                {
                    continue;
                }
                if (data.songId == songId)
                {
                    setting = data;
                    return true;
                }
                if (data.songId == 0 && setting == null)
                {
                    setting = data;
                }
            }
            return setting != null;
        }

        private static ulong _Key(int charaId, int cardId)
        {
            return (ulong)(uint)charaId | ((ulong)(uint)cardId << 32);
        }

        private static bool _TryInt(ArrayList header, ArrayList row, string column, out int value)
        {
            value = 0;
            int index = header.IndexOf(column);
            return index >= 0 && index < row.Count && int.TryParse((string)row[index], out value);
        }

        private static bool _TryFloat(ArrayList header, ArrayList row, string column, out float value)
        {
            value = 0f;
            int index = header.IndexOf(column);
            return index >= 0 && index < row.Count &&
                float.TryParse((string)row[index], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value);
        }
    }
}
