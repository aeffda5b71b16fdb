/*
 * Picks a recommended unit of up to five cards. Owned member cards are sorted ascending by a score
 * built from the chosen parameter, with a 30% bonus when the card's attribute matches the chosen
 * attribute. The walk then starts from the highest score and skips card IDs that were already
 * picked. The serials found are written into the unit and passed to the costume manager. Set
 * attribute and parameter before calling SetRecommend, since the comparer reads them during the
 * sort.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Stage	
{
	public class MemberPopupRecommend : MonoBehaviour
	{
		#region member variables	
		public enum eSortType	// 並び替え順
		{	
			Default,			// カードサーバ優先
			Edit,				// 編集
			Base_Training,		// 基礎練習
			Training,			// トレーニング
            Limit,              // 限界突破
            Sell,               // 移籍
			List,				// ライブメンバー選択
		}

		public enum eAttributeSort // 属性
		{
			Cute,
			Cool,
			Passion,
			None,
		}

		public enum eParameterSort
		{
			Total,
			Vocal,
			Dance,
			Visual,
			Hp

		}
		
		const int MEMBER_MAX = 5;
		const int NO_BONUS_ATTRIBUTE = 4;

		private int _sortType;
		/// <summary>
		/// None applies no attribute bonus in GetBonusInclude.
		/// </summary>
		private int _attribute = (int)eAttributeSort.None;
		private int _prameter;

		[SerializeField] private RadioButton _attributeRadioButton;
		[SerializeField] private RadioButton _parameterRadioButton;

		/// <summary>
		/// Serials of the chosen cards in slot order; only the first memberCount entries are
		/// written in each call.
		/// </summary>
		private int[] _memberList = new int[ MEMBER_MAX ];
        // カード一覧
		private List<KeyValuePair<int, WorkCardData.CardData>> _sortList;

        /// <summary>
        /// Card IDs picked so far, used to skip other copies of the same card. Old entries are
        /// zeroed at the start of each call, not removed.
        /// </summary>
        private List<int> _cardList = new List<int>();
		/// <summary>
		/// Goes up by one with each Add to _cardList, so it tracks how many entries were appended.
		/// </summary>
		private int _charaCount;
        private WorkCardData _workCardData;
		#endregion member variables	

		#region public method

		public int sortType
		{
			get {return _sortType;}
			set {_sortType = value;}
		}

		public int attribute
		{
			get{return _attribute;}
			set{_attribute = value;}
		}

		public int parameter
		{
			get{return _prameter;}
			set{_prameter = value;}
		}

		public RadioButton GetAttributeRadioButton(){return _attributeRadioButton;}
		public RadioButton GetParameterRadioButton(){return _parameterRadioButton;}

        private void Awake()
        {
            _workCardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;
            // Fetched once here; SetRecommend sorts this list in place on every call.
            _sortList = _workCardData.GetMemberKeyValuePairList();
            
        }
        public void SetRecommend(int unitId)
		{
			int memberCount = 0;

			WorkUnitData.UnitData unit = SingletonMonoBehaviour<WorkDataManager>.instance.unitData.dictionary[unitId];

            // The comparer sorts ascending, so the best card ends up last.
            _sortList.Sort(CompareGetValue);

            for (int j = 0; j < _cardList.Count; ++j)
            {
                _cardList[j] = 0;
            }

            // リストの中身を移動
            int sortCount = _sortList.Count;
			// Walks from the end, that is, from the highest score down.
			for (int j = sortCount-1; j >= 0; --j)
			{
				// A card whose ID is already picked is skipped, so two copies of the same card
				// cannot both be in the unit.
				if(_cardList.Contains((int)_sortList[j].Value.GetCardId()))
				{
					continue;
				}
			
				if(_charaCount >= memberCount)
                {
                    _cardList.Add((int)_sortList[j].Value.GetCardId());
					++_charaCount;
				}
                else
                {
                    _cardList[memberCount] = (int)_sortList[j].Value.GetCardId();
				}

				_memberList[memberCount] = (int)_sortList[j].Value.serialId;
				++memberCount;
				// Stops at MEMBER_MAX. With fewer distinct cards, fewer slots are set, and the
				// unit's remaining slots keep their earlier serials.
				if(memberCount >= MEMBER_MAX)
				{
					break;
				}
			}

            //選んだら設定していく
			for(var i=0; i<memberCount;++i)
			{
	            // Slot i gets the i-th pick, and the costume manager is told about the same card.
	            unit.SetUnitSerial(i,_memberList[i]);
				CostumeSelectManager.ChangeCard(unitId,i,_memberList[i], false);
			}
		}


		#endregion public method

		/// <summary>
		/// Returns 1 when x scores at least as high as y and -1 otherwise, never 0. Hp compares raw
		/// GetParam(0) with no bonus. A tie falls through to the bonus-included total, then skill
		/// level, then step, then card ID, then serial.
		/// </summary>
		private int CompareGetValue(KeyValuePair<int, WorkCardData.CardData> x, KeyValuePair<int, WorkCardData.CardData> y)
		{
			int xValue=0;
			int yValue=0;


			int xAttribute = (int)x.Value.GetAttribute();
			int yAttribute = (int)y.Value.GetAttribute();
			// 属性とパラメータ判定
			switch(parameter)
			{
			case (int)eParameterSort.Total:
				xValue = GetBonusInclude(xAttribute , (int)x.Value.GetTotalParam());
				yValue = GetBonusInclude(yAttribute , (int)y.Value.GetTotalParam());
				break;
			case (int)eParameterSort.Vocal:
				xValue = GetBonusInclude(xAttribute ,(int)x.Value.GetParam(1));
				yValue = GetBonusInclude(yAttribute ,(int)y.Value.GetParam(1));
				break;
			case (int)eParameterSort.Dance:
				xValue = GetBonusInclude(xAttribute ,(int)x.Value.GetParam(2));
				yValue = GetBonusInclude(yAttribute ,(int)y.Value.GetParam(2));
				break;
			case (int)eParameterSort.Visual:
				xValue = GetBonusInclude(xAttribute ,(int)x.Value.GetParam(3));
				yValue = GetBonusInclude(yAttribute ,(int)y.Value.GetParam(3));
				break;
			case (int)eParameterSort.Hp:
				xValue = (int)x.Value.GetParam(0);
				yValue = (int)y.Value.GetParam(0);
				break;
			}


			int code = 0;
			if( xValue == yValue)	// 値が同じ場合、順位探しをする
			{
				// For Total, the first comparison already used the bonus-included total, so it is
				// not computed again.
				if(parameter != (int)eParameterSort.Total) //属性総合じゃない時
				{
					xValue = GetBonusInclude(xAttribute ,(int)x.Value.GetTotalParam());
					yValue = GetBonusInclude(yAttribute ,(int)y.Value.GetTotalParam());
				}
				if(xValue == yValue)
				{
					//スキルレベルで比べます
					xValue = (int)x.Value.GetLiveSkillLevel();
					yValue = (int)y.Value.GetLiveSkillLevel();
					if(xValue == yValue)
					{
						//段階で比べます
						xValue = (int)x.Value.step;
						yValue = (int)y.Value.step;
						if(xValue == yValue)
						{
							//カードIDで比べます
							xValue = (int)x.Value.GetCardId();
							yValue = (int)y.Value.GetCardId();
							if(xValue == yValue)
							{
								//シリアルIDで比べます
								xValue = (int)x.Value.serialId;
								yValue = (int)y.Value.serialId;
							}
						}
					}
				}
			}

			// 大きい順なので
			if(xValue >= yValue)	// xが大きい
			{
				code = 1;
			}
			else
			{
				code = -1;	// yが大きい
			}

			return code;
		}
		
		// 属性ボーナスが適応
		private int GetBonusInclude(int cardAttribute,int value)
		{
			int result = value;
			// Stays at NO_BONUS_ATTRIBUTE when attribute is None or out of range; the Cute choice
			// maps to the PURE card attribute.
			int myAttribute = NO_BONUS_ATTRIBUTE;
			// 属性判定
			switch(attribute)
			{
			case (int)eAttributeSort.Cute:	myAttribute = (int)WorkCardData.CardData.Attribute.PURE;		break; 
			case (int)eAttributeSort.Cool:	myAttribute = (int)WorkCardData.CardData.Attribute.COOL;		break;
			case (int)eAttributeSort.Passion:	myAttribute = (int)WorkCardData.CardData.Attribute.PASSION;		break;
			}

			if(myAttribute == cardAttribute)
			{
				// Adds 30%, rounded up. For example, 1000 becomes 1000 + 300 = 1300, and 55
				// becomes 55 + ceil(16.5) = 72.
				result = value + Mathf.CeilToInt(value*30*0.01f);
			}
			return result;
		}

	}
}
