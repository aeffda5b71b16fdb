/*
 * Saves the event deck. SetParameter turns work unit data into a request that lists unit ids, each
 * with five member serials and five costume ids. Parse clears the TempData event deck after the
 * call, both on success and on result code 2230. Any other error leaves the deck as it is.
 */
namespace Stage
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    public class EventUnitLoadTask : BaseTask
    {
        public EventUnitLoadTask()
        {
            base.type = ApiType.Type.EventDeck;
        }

        public void SetParameter(Dictionary<int, int> unitDataList)
        {
            EventUnitTaskParam param = new EventUnitTaskParam();

            // unitDataList is read with keys 0 to Count-1, and each value is a key into the work
            // unit dictionary. Example: {0: 12, 1: 7} sends units 12 and 7 in that order.
            int length = unitDataList.Count;
            WorkEventUnitData workEventUnitData = SingletonMonoBehaviour<WorkDataManager>.instance.eventUnitData;

            //ユニットの数分の配列を作成
            for (int i = 0; i < length; i++)
            {
                //個々のユニットデータ
                WorkEventUnitData.EventUnitData unitData = workEventUnitData.dictionary[unitDataList[i]];
                //個々のユニットデータの
                param.unit_info_list[i] = new EventUnitTaskParam.UnitInfo();
                //パラメータにセット
                param.unit_info_list[i].unit_id = unitData.unitId;
                // Array slots are chosen by PositionNumber while the work data is read by plain
                // index 0 to 4, so both must follow the same order of the five positions.
                param.unit_info_list[i].serial_ids[(int)UnitDef.PositionNumber.First] = unitData.GetUnitSerial(0);
                param.unit_info_list[i].serial_ids[(int)UnitDef.PositionNumber.Second] = unitData.GetUnitSerial(1);
                param.unit_info_list[i].serial_ids[(int)UnitDef.PositionNumber.Third] = unitData.GetUnitSerial(2);
                param.unit_info_list[i].serial_ids[(int)UnitDef.PositionNumber.Forth] = unitData.GetUnitSerial(3);
                param.unit_info_list[i].serial_ids[(int)UnitDef.PositionNumber.Fifth] = unitData.GetUnitSerial(4);
                param.unit_info_list[i].dress_types[(int)UnitDef.PositionNumber.First] = unitData.GetCostumeId(0);
                param.unit_info_list[i].dress_types[(int)UnitDef.PositionNumber.Second] = unitData.GetCostumeId(1);
                param.unit_info_list[i].dress_types[(int)UnitDef.PositionNumber.Third] = unitData.GetCostumeId(2);
                param.unit_info_list[i].dress_types[(int)UnitDef.PositionNumber.Forth] = unitData.GetCostumeId(3);
                param.unit_info_list[i].dress_types[(int)UnitDef.PositionNumber.Fifth] = unitData.GetCostumeId(4);
            }
            //余った配列を破棄
            Array.Resize(ref param.unit_info_list, length);
            Params = param;
        }

        /// <summary>
        /// 手動でWorkデータの更新
        /// </summary>
        protected override int Parse()
        {
            //共通エラー
            int result = base.Parse();
            if (result != ErrorCode.RESULT_SUCCESS)
            {
                //編成自体がおかしい場合(期間外含む)は戻っていくので、リソース読み込み中にクリアした場合にダメということも分かりそう。
                if (2230 == result)
                {
                    SingletonMonoBehaviour<TempData>.instance.eventDeckData.unitClear();
                }
                return result;
            }

            // Success also clears the TempData deck, as code 2230 does above.
            SingletonMonoBehaviour<TempData>.instance.eventDeckData.unitClear();

            return result;
        }

        public class EventUnitTaskParam : BaseParam
        {
            /// <summary>
            /// Preallocated for 18 units; SetParameter fills the first Count slots and then shrinks
            /// the array to that count, so at most 18 units fit.
            /// </summary>
            public UnitInfo[] unit_info_list = new UnitInfo[18]; //ユニット配列
            public class UnitInfo
            {
                public int unit_id;       //ID

                // はい注目!!(シリアル配列はユニットIDじゃなくてポジション番号や!)
                public int[] serial_ids = new int[5]; //各ユニットのシリアル配列
                /// <summary>
                /// Indexed by position number like serial_ids, with one slot for each of the five
                /// positions.
                /// </summary>
                public int[] dress_types = new int[5]; //各ユニットのドレスタイプ配列
            }
        }
    }
}
