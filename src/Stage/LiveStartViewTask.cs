/*
 * Builds the LiveStartView request and reads back which cards appear in the live. SetParameter
 * takes the live id, quality and sound type from TempData.liveTemp and adds the given unit id, the
 * main unit id, and the five member serials and dress ids of every unit. Parse copies
 * live_unit_member into TempData._unitCardId.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using Network;

namespace Stage
{
    public class LiveStartViewTask : BaseTask
    {
        public LiveStartViewTask()
        {
            type = ApiType.Type.LiveStartView;
        }

        public void SetParameter(int unitId)
        {
            LiveStartViewTaskParam param = new LiveStartViewTaskParam();

            TempData.LiveTempData tempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
            param.live_id = (int)tempData._liveId;
            param.unit_id = unitId;

            param.live_setting = (int)SingletonMonoBehaviour<TempData>.instance.liveTemp.playModeQuality;

            // Unlike LiveStartTask, the mirror option is not consulted. Anything other than Live2d
            // or Video sends MV_Standard.
            switch((int)SingletonMonoBehaviour<TempData>.instance.liveTemp._soundType)
            {
                case (int)TempData.LiveTempData.eSoundType.Live2d:
                    param.live_play_mode = (int)eLivePlayMode.Live2d; break;
                case (int)TempData.LiveTempData.eSoundType.Video:
                    param.live_play_mode = (int)eLivePlayMode.Video; break;
                default:
                    param.live_play_mode = (int)eLivePlayMode.MV_Standard; break;
            }

            param.main_unit_id = (int)SingletonMonoBehaviour<WorkDataManager>.instance.unitData.GetMainUnit().unitId;
            // One entry per unit up to StageUtil.GetUnitMaxNum(). Entry i describes unit id i + 1.
            param.unit_info_list = new LiveStartViewTaskParam.UnitInfo[StageUtil.GetUnitMaxNum()];
            for (int i = 0; i < param.unit_info_list.Length; ++i)
            {
                SetUnitDressInfo(param, i);
            }
            Params = param;
        }

        /// <summary>
        /// A base result other than 1 is returned as it is. Unlike LiveStartTask.Parse, nothing
        /// here catches errors while reading the reply.
        /// </summary>
        protected override int Parse()
        {
            int result = base.Parse();
            if (result != 1)
            {
                return result;
            }

            JsonData jsonLiveUnitMember = ResponseData["data"]["live_unit_member"];
            TempData.LiveTempData tempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
            for (int i = 0; i < jsonLiveUnitMember.Count; ++i)
            {
                tempData._unitCardId[i] = jsonLiveUnitMember[i].ToInt();
            }

            return result;
        }

        private void SetUnitDressInfo(LiveStartViewTaskParam param, int index)
        {
            // Unit ids start at 1. For example, index 0 reads unit 1, and the dictionary indexer
            // throws if that unit is missing.
            int unitId = index + 1;

            param.unit_info_list[index].unit_id = unitId;

            param.unit_info_list[index].serial_ids = new int[5];
            param.unit_info_list[index].dress_types = new int[5];

            WorkUnitData.UnitData workUnitData = SingletonMonoBehaviour<WorkDataManager>.instance.unitData.dictionary[unitId];
            // Each unit sends exactly five serial ids and five dress ids, slot by slot.
            for (int i = 0; i < 5; ++i)
            {
                param.unit_info_list[index].serial_ids[i] = (int)workUnitData.GetUnitSerial(i);
                param.unit_info_list[index].dress_types[i] = (int)workUnitData.GetCostumeId(i);
            }
        }
    }

    public class LiveStartViewTaskParam : BaseParam
    {
        public int live_id;
        public int unit_id;
        public int live_setting;
        public int live_play_mode;
        public int main_unit_id;
        public LiveStartViewTaskParam.UnitInfo[] unit_info_list;

        public struct UnitInfo
        {
            public int unit_id;
            public int[] serial_ids;
            public int[] dress_types;
        }
    }
}
