/*
 * Keeps the player's 18 card units in memory, each a UnitData with five card-serial slots and five
 * costume slots, keyed by unit id starting at 1. The constructor builds all units through
 * CreateUnitData, giving unit 1 a fixed set of starting serials and leaving the rest all zeros.
 * The query methods walk the dictionary by id from 1 to Count and treat a serial of 0 as an empty
 * slot. The stat totals and the duplicate check look each serial up in WorkDataManager's card
 * data.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

namespace Stage
{
    public class WorkUnitData
    {
        /// <summary>
        /// One unit: card serials by slot index 0 to 4, with costume ids held in a separate
        /// five-entry array.
        /// </summary>
        public class UnitData
        {
            /// <summary>
            /// Five slots, where 0 means empty; an index outside 0 to 4 makes the getters and
            /// setters throw IndexOutOfRangeException.
            /// </summary>
            ObscuredInt[] _unitSerial = { 0, 0, 0, 0, 0 };
            ObscuredInt _unitId = 0;
            ObscuredBool _isMain = false;
            ObscuredString _unitName;
            ObscuredInt[] _costumeId = { 0, 0, 0, 0, 0 };

            /// <summary>ユニットID（1～18）.</summary>
            public ObscuredInt unitId
            {
                get { return _unitId; }
                set { _unitId = value; }
            }

            /// <summary>ユニット情報を取得.</summary>
            public ObscuredInt GetUnitSerial(int index)
            {
                return _unitSerial[index];
            }

            /// <summary>ユニット情報をセット.</summary>
            public void SetUnitSerial(int index, int serial)
            {
                _unitSerial[index] = serial;
            }

            /// <summary>メインユニットか.</summary>
            public ObscuredBool isMain
            {
                get { return _isMain; }
                set { _isMain = value; }
            }

            /// <summary>ユニット名.</summary>
            public ObscuredString unitName
            {
                get { return _unitName; }
                set { _unitName = value; }
            }

            /// <summary>コスチュームID.</summary>
            public ObscuredInt GetCostumeId(int index)
            {
                return _costumeId[index];
            }
            public void SetCostumeId(int index, int costume)
            {
                _costumeId[index] = costume;
            }

            /// <summary>
            /// Sums the HP parameter of the card in every non-empty slot, so serials {151, 253, 0,
            /// 0, 0} add up two cards and an all-empty unit gives 0. The three totals below follow
            /// the same pattern for other parameters.
            /// </summary>
            public ObscuredInt GetTotalHp()
            {
                ObscuredInt totalhp = 0;
                var cardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;
                for (int i = 0; i < _unitSerial.Length; i++)
                {
                    if (_unitSerial[i] == 0)
                    {
                        continue;
                    }

                    var data = cardData.GetCardDataWithSerial(_unitSerial[i]);
                    totalhp += data.GetParam(WorkCardData.eCardParam.HP);
                }
                return totalhp;
            }

            public ObscuredInt GetTotalVocal()
            {
                ObscuredInt totalvocal = 0;
                var cardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;
                for (int i = 0; i < _unitSerial.Length; i++)
                {
                    if (_unitSerial[i] == 0)
                    {
                        continue;
                    }

                    var data = cardData.GetCardDataWithSerial(_unitSerial[i]);
                    totalvocal += data.GetParam(WorkCardData.eCardParam.VOCAL);
                }
                return totalvocal;
            }

            public ObscuredInt GetTotalVisual()
            {
                ObscuredInt totalvisual = 0;
                var cardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;
                for (int i = 0; i < _unitSerial.Length; i++)
                {
                    if (_unitSerial[i] == 0)
                    {
                        continue;
                    }

                    var data = cardData.GetCardDataWithSerial(_unitSerial[i]);
                    totalvisual += data.GetParam(WorkCardData.eCardParam.VISUAL);
                }
                return totalvisual;
            }

            public ObscuredInt GetTotalDance()
            {
                ObscuredInt totaldance = 0;
                var cardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;
                for (int i = 0; i < _unitSerial.Length; i++)
                {
                    if (_unitSerial[i] == 0)
                    {
                        continue;
                    }

                    var data = cardData.GetCardDataWithSerial(_unitSerial[i]);
                    totaldance += data.GetParam(WorkCardData.eCardParam.DANCE);
                }
                return totaldance;
            }
        }

        /// <summary>
        /// Keyed by unitId; the ids run without gaps from 1, which the loops from 1 to Count depend
        /// on.
        /// </summary>
        Dictionary<int, UnitData> _dictionary = new Dictionary<int, UnitData>();
        public int CENTER_UNIT_INDEX = 0;
        /// <summary>
        /// Passing this value as selectUnitId to IsUnit searches every unit instead of one.
        /// </summary>
        int ALL_UNIT_ID = 0;

        public WorkUnitData()
        {
            // Eighteen units with ids 1 to 18; CreateUnitData derives each id from the current
            // Count, so the ids follow the call order.
            for (int i = 0; i < 18; i++)
            {
                CreateUnitData();
            }
        }

        public Dictionary<int, UnitData> dictionary
        {
            get { return _dictionary; }
        }

        /// <summary>
        /// Returns the first unit in ascending id order whose isMain is set, or null; no unit is
        /// main right after construction.
        /// </summary>
        public UnitData GetMainUnit()
        {
            UnitData mainUnitData = null;

            int count = _dictionary.Count;
            for (int i = 1; i <= count; i++)
            {
                UnitData unitData = _dictionary[i];
                if (unitData.isMain)
                {
                    mainUnitData = unitData;
                    break;
                }
            }

            return mainUnitData;
        }

        /// <summary>カードがデッキ登録されているか.</summary>
        public ObscuredBool IsUnit(int cardSerialId, int selectUnitId = 0)
        {
            // With selectUnitId 0 (ALL_UNIT_ID) every unit is searched, otherwise only the unit
            // with that id, and an id outside 1 to Count returns false. Because empty slots hold
            // 0, a cardSerialId of 0 matches any unit that has an empty slot.
            int count = _dictionary.Count;
            for (int i = 1; i <= count; i++)
            {
                if ((selectUnitId == i) || (selectUnitId == ALL_UNIT_ID))
                {
                    UnitData unitData = _dictionary[i];
                    for (int j = 0; j < 5; j++)
                    {
                        if (cardSerialId == (int)unitData.GetUnitSerial(j))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>既にデッキに登録されているかを判定.</summary>
        public ObscuredBool IsDuplicateUnit(int cardSerialId, int evolutionId)
        {
            // True only when one unit holds both the given serial and some card whose card id
            // equals evolutionId, and the two may sit in different slots. The flags reset for each
            // unit, so matches split across two units do not count.
            int count = _dictionary.Count;
            for (int i = 1; i <= count; i++)
            {
                bool isSame = false;
                bool isEvolution = false;

                UnitData unitData = _dictionary[i];
                for (int j = 0; j < 5; j++)
                {
                    // Empty slots are skipped before the card lookup.
                    if (unitData.GetUnitSerial(j) > 0)
                    {
                        WorkCardData.CardData cardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial(unitData.GetUnitSerial(j));
                        if (cardSerialId == (int)unitData.GetUnitSerial(j))
                        {
                            isSame = true;
                        }

                        if (cardData.GetCardId() == evolutionId)
                        {
                            isEvolution = true;
                        }

                        if (isSame && isEvolution)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>ユニットがあるか.</summary>
        public ObscuredBool IsUnitExist(int unitId)
        {
            bool _isExist = false;

            // A unit exists only when all five slots hold a positive serial; an unknown id or one
            // empty slot gives false. Right after construction only unit 1 passes.
            if (_dictionary.ContainsKey(unitId))
            {
                UnitData unitData = _dictionary[unitId];
                bool _hasSerial = true;
                for (int i = 0; i < 5; i++)
                {
                    if (unitData.GetUnitSerial(i) <= 0)
                    {
                        _hasSerial = false;
                        break;
                    }
                }

                if (_hasSerial)
                {
                    _isExist = true;
                }
            }

            return _isExist;
        }

        public void CreateUnitData()
        {
            // Row 0 is the starting card set for unit 1, row 1 the empty set for every other unit.
            int[,] UNIT_SET =
            {
                { 151, 253,  51,  53, 255 }, //初期カードユニット
                {   0,   0,   0,   0,   0 }  //空欄ユニット
            };

            UnitData unitData = new UnitData();
            // The id is Count + 1 at the time of the call, so the first call makes id 1.
            unitData.unitId = _dictionary.Count + 1;
            int setIndex = (unitData.unitId == 1) ? 0 : 1;	//最初1ユニットだけ特別扱いして登録しておく
            for (int i = 0; i < 5; i++)
            {
                unitData.SetUnitSerial(i, UNIT_SET[setIndex, i]);
            }
            // The name uses Count before the Add, so its number is one less than the id: unit 1
            // gets 0.
            unitData.unitName = string.Format("ユニット名{0}", _dictionary.Count);
            _dictionary.Add(unitData.unitId, unitData);
        }

        /// <summary>
        /// ユニットの定数
        /// </summary>
        public enum eDefine
        {
            UNIT_MIN = 1,	// ユニットIDは1から
            /// <summary>
            /// Matches the five slots each unit holds and the fixed 5 in the loops above.
            /// </summary>
            UNIT_CARD_NUM = 5,
        }

        /// <summary>
        /// 保存したユニットの特別な値
        /// </summary>
        public enum eSelectDefine
        {
            RANDOM = 0,	// values not shown by the code
            RECENT = -1,
        }

        /// <summary>
        /// ユニットの枠
        /// </summary>
        public enum eUnitData
        {
            /// <summary>
            /// Same value as CENTER_UNIT_INDEX.
            /// </summary>
            CENTER = 0,
        }
    }
}
