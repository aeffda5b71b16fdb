/*
 * Builds the serials recommended as lesson partners for the card given by serialId. GetRecommend
 * first collects serials to exclude: unit members, favorite deck members, protected cards, event
 * unit members during an event, the leader, support cards and the target card. It then runs the
 * sorted member list through three filter stages in order: attribute, evolution and skill into
 * _albumList, then rarity into _rarityList, then affection into _dearnessList. Set attribute and
 * skillOnlyFlag before calling. The stage lists and their count fields persist across calls and
 * are overwritten in place, and the result is copied into one shared array.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Stage
{
    public class MemberPopupTrainingRecommend : MonoBehaviour
    {
        [SerializeField]
        private CheckButton _checkButton;

        /// <summary>
        /// Indices into the buttonList passed to GetRecommend, so that list must cover all four
        /// entries.
        /// </summary>
        public enum eButtonType
        {
            Normal = 0,
            Rare,
            Dearness_0,
            Evolution
        }

        /// <summary>
        /// The setter maps 0, 1, 2 and 3 to Cute, Cool, Passion and ALL. Any other value is ignored
        /// and the previous filter stays. The getter returns the mapped enum value as an int.
        /// </summary>
        public int attribute { 
            get{ return _attribute; }
            set{ 
                switch(value){
                    case 3: _attribute = (int)GameDefine.eAttributeType.ALL; break;    
                    case 0: _attribute = (int)GameDefine.eAttributeType.Cute; break;
                    case 1: _attribute = (int)GameDefine.eAttributeType.Cool; break;
                    case 2: _attribute = (int)GameDefine.eAttributeType.Passion; break;
                }
            }
        }

        public bool skillOnlyFlag { 
            get{ return _skillOnlyFlag; } 
            set{ _skillOnlyFlag = value; }  
        }

        private WorkCardData _workCardData = null;

        /// <summary>
        /// These count fields only ever grow. Each holds how many slots its list has, and slots
        /// past the current call's matches are zeroed.
        /// </summary>
        private int _albumCount = 0;
        private int _rarityCount = 0;
        private int _dearnessCount = 0;
        private bool _skillOnlyFlag = false;

        /// <summary>
        /// The same array is returned by every call, so a caller holding it will see later results.
        /// </summary>
        private int[] _serialIdList = new int[20];
        private List<int> _albumList = new List<int>() { };
        private List<int> _rarityList = new List<int>() { };
        private List<int> _dearnessList = new List<int>() { };

        /// <summary>
        /// Rebuilt from scratch at the start of each GetRecommend call.
        /// </summary>
        private List<int> _excludeList = new List<int>(){};

        private int _attribute = (int)GameDefine.eAttributeType.ALL;

        void Awake()
        {
            _workCardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;
        }

        public CheckButton GetCheckButton()
        {
            return _checkButton;
        }

        public int[] GetRecommend(List<bool> buttonList, int serialId)
        {
            WorkDataManager dataManager = SingletonMonoBehaviour<WorkDataManager>.instance;
            WorkUnitData unitData = dataManager.unitData;
            WorkFavoriteData favoriteData = dataManager.favoriteData;

            _excludeList.Clear();
            // The recommendation keeps this list's order, because every stage copies entries in
            // sequence.
            List<int> memberList = MemberSingleton<MemberListManager>.instance.GetSortedList();

            for (int i = 0; i < StageUtil.GetUnitMaxNum(); i++)
            {
                // Units are keyed from 1 up to GetUnitMaxNum, and every member slot of each unit
                // is excluded.
                WorkUnitData.UnitData unit = unitData.dictionary[i + 1];
                for (int j = 0; j < (int)GameDefine.eCommU.MaxNum; j++)
                {
                    if (!_excludeList.Contains((int)unit.GetUnitSerial(j)))
                    {
                        _excludeList.Add((int)unit.GetUnitSerial(j));
                    }
                }
            }

            WorkFavoriteData.FavoriteData favorite = null;
            // Favorite decks run from Favorite01 up to, but not including, MaxNum.
            for (int i = (int)GameDefine.eDeckFavoriteId.Favorite01; i < (int)GameDefine.eDeckFavoriteId.MaxNum; i++)
            {
                favorite = favoriteData.dictionary[i];
                for (int j = 0; j < (int)GameDefine.eCommU.MaxNum; j++)
                {
                    if (!_excludeList.Contains((int)favorite.GetUnitSerial(j)))
                    {
                        _excludeList.Add((int)favorite.GetUnitSerial(j));
                    }
                }
            }

            for (int i = 0; i < memberList.Count; i++)
            {
                if (SingletonMonoBehaviour<WorkDataManager>.instance.cardData.ContainsSerialId(memberList[i]))
                {
                    WorkCardData.CardData workCardData = dataManager.cardData.GetCardDataWithSerial(memberList[i]);

                    // Protected cards are never recommended.
                    if ((bool)workCardData.isProtect)
                    {
                        if (!_excludeList.Contains((int)workCardData.serialId))
                        {
                            _excludeList.Add((int)workCardData.serialId);
                        }
                    }
                }
            }

            // Only while an event is flagged are cards that belong to any event unit also
            // excluded.
            if(TempData.instance.eventDeckData.eventFlag)
            {
                for (int i = 0; i < memberList.Count; i++)
                {
                    if (SingletonMonoBehaviour<WorkDataManager>.instance.cardData.ContainsSerialId(memberList[i]))
                    {
                        WorkCardData.CardData workCardData = dataManager.cardData.GetCardDataWithSerial(memberList[i]);

                        if (dataManager.eventUnitData.IsUnit((int)workCardData.serialId, dataManager.eventUnitData.ALL_UNIT_ID))
                        {
                            if (!_excludeList.Contains((int)workCardData.serialId))
                            {
                                _excludeList.Add((int)workCardData.serialId);
                            }
                        }
                    }
                }
            }

            WorkUserData.UserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
            if(userData.leaderSerialId != 0)
            {
                // Added without a Contains check, so duplicates can appear. Exclusion is tested
                // with Contains, so they only lengthen the list.
                _excludeList.Add((int)userData.leaderSerialId);
            }

            // Attribute values 1 through 4 are cast to eAttributeType, and the support serial for
            // each is excluded.
            for (int i = 1; i < 5; ++i)
            {
                _excludeList.Add((int)userData.GetSupportSerialId((GameDefine.eAttributeType)i));
            }

            // The card being trained can never be its own partner.
            if(!_excludeList.Contains(serialId))
                _excludeList.Add(serialId);

            int count = 0;
            for (int i = 0; i < memberList.Count; i++)
			{
				if (SingletonMonoBehaviour<WorkDataManager>.instance.cardData.ContainsSerialId(memberList[i]))
				{
                    WorkCardData.CardData workCardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial(memberList[i]);

                    // With a specific attribute set, cards of any other attribute are skipped.
                    if(attribute != (int)GameDefine.eAttributeType.ALL)
                    {
                        if(attribute != (int)workCardData.GetAttribute())
                            continue;
                    }

                    // With the Evolution button on, cards whose evolution id is positive are
                    // skipped.
                    if(buttonList[(int)eButtonType.Evolution])
                    {
                        if((int)workCardData.GetEvolutionId() > 0)
                            continue;
                    }

                    // With skillOnlyFlag set, cards without live skill data are skipped.
                    if(skillOnlyFlag)
                    {
                        if(workCardData.liveSkillData == null)
                            continue;
                    }

                    if (!_excludeList.Contains((int)workCardData.serialId))
                    {
                        // The list is appended to only when count passes its stored length;
                        // otherwise the slot is overwritten. For example, a previous call with 5
                        // matches followed by one with 3 overwrites slots 0–2. Slots 3–4 are then
                        // zeroed below, and _albumCount stays 5.
                        if (count >= _albumCount)
                        {
                            _albumList.Add((int)workCardData.serialId);
                            _albumCount++;
                        }
                        else
                        {
                            _albumList[count] = (int)workCardData.serialId;
                        }
                        count++;
                    }
				}
			}

			// Zeroing the stale tail lets later stages read exactly _albumCount slots and treat
			// zero as empty.
			if(_albumCount > count)
			{
				for(int i = count; i < _albumCount; i++)
				{
					_albumList[i] = 0;
				}
			}

            count = 0;
		    // Rarity range: Normal alone keeps 1–2, Rare alone keeps 3–4, and both keep 1–4. With
		    // neither selected, every non-zero album entry passes unfiltered.
		    if (buttonList[(int)eButtonType.Normal] || buttonList[(int)eButtonType.Rare])
		    {
                int lowIndex = 1;
                int highIndex = 2;
                if (buttonList[(int)eButtonType.Normal] && buttonList[(int)eButtonType.Rare])
                {
                    highIndex = 4;
                }
                else if (!buttonList[(int)eButtonType.Normal] && buttonList[(int)eButtonType.Rare])
                {
                    lowIndex = 3;
                    highIndex = 4;
                }
                for (int i = 0; i < _albumCount; i++)
				{
					// Entries missing from card data, including the zeroed tail, do not
					// contribute.
					if (_workCardData.ContainsSerialId(_albumList[i]))
					{
						WorkCardData.CardData workCardData = _workCardData.GetCardDataWithSerial(_albumList[i]);

                        if ((int)workCardData.GetRarity() >= lowIndex && (int)workCardData.GetRarity() <= highIndex)
                        {
                            if (count >= _rarityCount)
                            {
                                _rarityList.Add((int)workCardData.serialId);
                                _rarityCount++;
                            }
                            else
                            {
                                _rarityList[count] = (int)workCardData.serialId;
                            }
                            count++;
                        }
					}
				}
		    }
			else
			{
				for (int i = 0; i < _albumCount; i++)
				{
					if (_albumList[i] > 0)
					{
						if (count >= _rarityCount)
						{
							_rarityList.Add(_albumList[i]);
							_rarityCount++;
						}
						else
						{
							_rarityList[count] = _albumList[i];
						}
                        count++;
					}
				}
			}

			// Same tail zeroing as the album stage, applied to the rarity results.
			if(_rarityCount > count)
			{
				for(int i = count; i < _rarityCount; i++)
				{
					_rarityList[i] = 0;
				}
			}

            count = 0;
            // With Dearness_0 on, only cards whose love value is exactly 0 pass. Otherwise every
            // non-zero rarity entry is copied.
            if (buttonList[(int)eButtonType.Dearness_0])
            {
                for (int i = 0; i < _rarityCount; i++)
                {
					if (_workCardData.ContainsSerialId(_rarityList[i]))
					{
						WorkCardData.CardData workCardData = _workCardData.GetCardDataWithSerial(_rarityList[i]);
	                    if ((int)workCardData.love == 0)
	                    {
                            if (count >= _dearnessCount)
                            {
                                _dearnessList.Add((int)workCardData.serialId);
                                _dearnessCount++;
                            }
                            else
                            {
                                _dearnessList[count] = (int)workCardData.serialId;
                            }
                            count++;
	                    }
					}
                }
            }
            else
            {
                for (int i = 0; i < _rarityCount; i++)
                {
                    if (_rarityList[i] > 0)
                    {
                        if (count >= _dearnessCount)
                        {
                            _dearnessList.Add(_rarityList[i]);
                            _dearnessCount++;
                        }
                        else
                        {
                            _dearnessList[count] = _rarityList[i];
                        }
                        count++;
                    }
                }
            }

            // Same tail zeroing as the earlier stages, applied to the affection results.
            if(_dearnessCount > count)
			{
				for(int i = count; i < _dearnessCount; i++)
				{
					_dearnessList[i] = 0;
				}
			}

            // At most eTrainingUnit.MaxNum entries are copied. Because the counts never shrink,
            // this rewrites every slot written before, and trailing zeros mark unused slots.
            for (int i = 0; i < _dearnessCount; i++)
            {
                if(i == (int)GameDefine.eTrainingUnit.MaxNum)
                {
                    break;
                }

                _serialIdList[i] = _dearnessList[i];
            }

            return _serialIdList;
        }
    }
}
