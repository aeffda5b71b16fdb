/*
 * Builds the ordered list of card serial ids for a member screen, sorted and filtered by the
 * current list type. GetMemberList drives it: Init collects the cards in one storage,
 * CompareGetValue sorts them by the chosen parameter and order, and GetModifiedList copies their
 * serial ids. GetModifiedListType then collects ids the list type forbids, and SelectedCardList
 * keeps the remaining ids that match the attribute filter in _list. The sort and filter settings
 * are fields set through setters or SetResetSetting, and they persist between calls. Each working
 * list is filled slot by slot, with a count field tracking its length and leftover slots set to 0.
 */
using UnityEngine;
using System.Collections.Generic;	//	<<-List<>使用の為 必要

namespace Stage
{
public class MemberListManager : MemberSingleton<MemberListManager>				//MonoBehaviourを使用しない場合 【MonoBehaviour削除】
{
	/// <summary>
	/// Used by SelectedCardList. None keeps cards of every attribute.
	/// </summary>
	public enum eAttributeSort
	{
		Cute	= 0,
		Cool	= 1,
		Passion	= 2,
		None	= 3,
	}

	/// <summary>
	/// Picks the sort key in CompareGetValue and the label text in SetSortLabel. Rare and Money
	/// both sort by rarity.
	/// </summary>
	public enum eParameterSort
	{
		Total		= 0,
		Vocal		= 1,
		Dance		= 2,
		Visual		= 3,
		Hp			= 4,
		User_Card   = 5,	
		Rare		= 6,
		Level		= 7,
		Limit_Count	= 8,
		Dearness	= 9,
		Get_Exp		= 10,
		Money		= 11,
        Solo        = 12,
	}

	/// <summary>
	/// CompareGetValue only flips the result for Desc, so None sorts the same as Asc.
	/// </summary>
	public enum eOrderType
	{
		None	= 0,
		Asc,
		Desc,
	}

	/// <summary>
	/// Stored as an int in listType and used to choose defaults in SetResetSetting and exclusions
	/// in GetModifiedListType. PROFILE_GUEST_EDIT and Train share the values 12 and 3, so they take
	/// the same branches as ProfileGuestSetting and Base_Training.
	/// </summary>
	public enum eListType
	{
		Default					= 0,
		Edit					= 1,
		Favorite				= 2,
		Base_Training			= 3,
		Training				= 4,
		Limit					= 5,
		Limit_Partner			= 6,
		Sell					= 7,
		List					= 8,
		EventEdit				= 9,
		CardStorageList			= 10,
		CardStorageEnterExitList= 11,
        ProfileGuestSetting     = 12,
        PROFILE_GUEST_EDIT = ProfileGuestSetting,
        Train = Base_Training,
	}

	/// <summary>
	/// Cards from the storage given to Init. After GetMemberList they are in sort order.
	/// </summary>
	private List<KeyValuePair<int, WorkCardData.CardData>>	_sortList;
	/// <summary>
	/// The finished serial id list. _listCount tracks how many slots it holds, and unused slots are
	/// 0.
	/// </summary>
	private List<int>	_list				= new List<int>();
	private int			_listCount			= 0;			//配列No
	/// <summary>
	/// Serial ids in sort order before exclusions and attribute filtering. Only the Solo sort drops
	/// cards here.
	/// </summary>
	private List<int>	_modifiedList		= new List<int>();
	private int			_modifiedListCount	= 0;			//配列No
	/// <summary>
	/// Serial ids the current list type forbids, rebuilt by GetModifiedListType on each pass.
	/// </summary>
	private List<int>	_excludeList		= new List<int>();
	private int			_excludeListCount	= 0;			//配列No
	private WorkCardData _workCardData;

	/// <summary>
	/// Compared against eListType values.
	/// </summary>
	private int			_listType			= 0;
	public int listType { get { return _listType; } set { _listType = value; } }
	/// <summary>
	/// The card being acted on. Training excludes it, Limit_Partner uses it as the base, Edit-type
	/// lists skip it when comparing, and Get_Exp takes the attribute bonus from it.
	/// </summary>
	private int			_selectSerialId		= 0;
	public int selectSerialId { get { return _selectSerialId; } set { _selectSerialId = value; } }
	/// <summary>
	/// Key into the unit, favorite or event unit dictionary, depending on listType.
	/// </summary>
	private int			_unitId				= 0;
	public int unitId { get { return _unitId; } set { _unitId = value; } }

	/// <summary>
	/// _duplicateIdList holds distinct series ids from CheckDuplicateList. _duplicateList counts
	/// owned cards per series for the Limit list.
	/// </summary>
	private List<int>	_duplicateIdList	= new List<int>();
	private Dictionary<int, int>	_duplicateList	= new Dictionary<int, int>();

	private int			_attributeType		= (int)eAttributeSort.None;

	private int			_parameterType		= (int)eParameterSort.User_Card;
	public int parameterType { get { return _parameterType; } set { _parameterType = value; } }
	/// <summary>
	/// The parameter used by the previous GetMemberList sort, so a change of parameter can be
	/// detected.
	/// </summary>
	private int			_beforeParameterType= (int)eParameterSort.User_Card;

	/// <summary>
	/// Asc by default. SetResetSetting sets Desc for several list types.
	/// </summary>
	private int			_order				= (int)eOrderType.Asc;

    //**********************************************
    //* 初期化
    //**********************************************
    public void Init( int storageId = 0 )
	{
		// Clears every working list and count, so each GetMemberList call starts from empty lists.
		_workCardData	= SingletonMonoBehaviour<WorkDataManager>.instance.cardData;

		_sortList	= new List<KeyValuePair<int, WorkCardData.CardData>>();
		_list.Clear();
		_listCount	= 0;
		_modifiedList.Clear();
		_modifiedListCount	= 0;
		_excludeList.Clear();
		_excludeListCount	= 0;
		_duplicateIdList.Clear();
		_duplicateList.Clear();

		foreach( KeyValuePair<int, WorkCardData.CardData> pair in _workCardData.GetAllMemberKeyValuePairList() )
		{
			WorkCardData.CardData _data = pair.Value;
			// Only cards whose storage index equals storageId are kept. The default of 0 matches
			// the check in MemberEvolutionManager.Init.
			if( _data.cardStorageIndex == storageId )
			{
				_sortList.Add( pair );
			}
		}
	}

    //**********************************************
    //* 生成
    //**********************************************
    public void Create()
	{
	}



	//*******************************************
	//* ソートタイプ名
	//*******************************************
	public void SetSortLabel( UILabel label, int paramSort )
	{
		// Any value with no case here, including values past Solo, leaves the label text
		// unchanged.
		switch( paramSort )
		{
		case (int)eParameterSort.Total:
			label.text	= SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Common0030 );
			break;
		case (int)eParameterSort.Vocal:
			label.text	= SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Common0016 );
			break;
		case (int)eParameterSort.Dance:
			label.text	= SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Common0018 );
			break;
		case (int)eParameterSort.Visual:
			label.text	= SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Common0017 );
			break;
		case (int)eParameterSort.Hp:
			label.text	= SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Common0015 );
			break;
		case (int)eParameterSort.User_Card:
			label.text	= SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Common0019 );
			break;
		case (int)eParameterSort.Rare:
			label.text	= SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Common0027 );
			break;
		case (int)eParameterSort.Level:
			label.text	= SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Common0021 );
			break;
		case (int)eParameterSort.Dearness:
			label.text	= SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Common0023 );
			break;
		case (int)eParameterSort.Get_Exp:
			label.text	= SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Common0089 );
			break;
		case (int)eParameterSort.Limit_Count:
			label.text	= SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Common0090 );
			break;
		case (int)eParameterSort.Money:
			label.text	= SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Common0091 );
			break;
        case (int)eParameterSort.Solo:
            label.text  = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0144);
			break;
		}
	}

	//*******************************************
	//* 属性の並び替え
	//*******************************************
	public void SetAttributeType( int attributeType )
	{
		_attributeType	= attributeType;
	}

	//*******************************************
	//* パラメーター値の並び替え
	//*******************************************
	public void SetParameterType( int parameterType )
	{
		_parameterType	= parameterType;
	}

	//*******************************************
	//* 昇順・降順の並び替え
	//*******************************************
	public void SetOrderType( int orderType )
	{
		_order	= orderType;
	}
	
	//*******************************************
	//* 条件リセット
	//*******************************************
	public void SetResetSetting()
	{
		// Order falls back to Asc unless a case below sets Desc. Types without a case, such as
		// Default and EventEdit, keep their attribute and parameter but still reset to Asc.
		_order	= (int)eOrderType.Asc;
		switch( listType )
		{
		case (int)eListType.Edit:
		case (int)eListType.ProfileGuestSetting:
			_attributeType	= (int)eAttributeSort.None;
			_parameterType	= (int)eParameterSort.Total;
			_order	= (int)eOrderType.Desc;
			break;
		case (int)eListType.Favorite:
			_attributeType	= (int)eAttributeSort.None;
			_parameterType	= (int)eParameterSort.Total;
			_order	= (int)eOrderType.Desc;
			break;
		case (int)eListType.Base_Training:
			_attributeType	= (int)eAttributeSort.None;
			_parameterType	= (int)eParameterSort.Rare;
			_order	= (int)eOrderType.Desc;
			break;
		case (int)eListType.Training:
			_attributeType	= (int)eAttributeSort.None;
			_parameterType	= (int)eParameterSort.Rare;
			break;
		case (int)eListType.Limit:
			_attributeType	= (int)eAttributeSort.None;
			_parameterType	= (int)eParameterSort.Rare;
			_order	= (int)eOrderType.Desc;
			break;
		case (int)eListType.Limit_Partner:
			_attributeType	= (int)eAttributeSort.None;
			_parameterType	= (int)eParameterSort.Rare;
			break;
		case (int)eListType.Sell:
			_attributeType	= (int)eAttributeSort.None;
			_parameterType	= (int)eParameterSort.Rare;
			break;
		case (int)eListType.List:
			_attributeType	= (int)eAttributeSort.None;
			_parameterType	= (int)eParameterSort.User_Card;
			break;
		case (int)eListType.CardStorageList:
		case (int)eListType.CardStorageEnterExitList:
			_attributeType	= (int)eAttributeSort.None;
			_parameterType	= (int)eParameterSort.User_Card;
			break;
        }
		// For Desc lists this makes _beforeParameterType differ from the parameter unless the
		// parameter is User_Card, which triggers the extra ascending pass in GetMemberList.
		if( _order == (int)eOrderType.Desc )
		{
			_beforeParameterType	= (int)eParameterSort.User_Card;
		}
		// Clears the selected card and unit, so Edit, Favorite and Training exclusions must be set
		// up again after a reset.
		selectSerialId	= 0;
		unitId	= 0;
	}

	//*******************************************
	//* メンバーリスト
	//*******************************************
	public List<int> GetMemberList( int storageId = 0 )
	{
		// Re-reads the cards on every call, so changes made since the last call are picked up.
		Init( storageId );
		// When sorting Desc with a different parameter than last time, the list is first sorted
		// Asc and then sorted Desc.
		if( _order == (int)eOrderType.Desc && _beforeParameterType != _parameterType )
		{
			_order = (int)eOrderType.Asc;
			_sortList.Sort( CompareGetValue );
			_order = (int)eOrderType.Desc;
		}
		_sortList.Sort( CompareGetValue );
		// Remembered so the next call can tell whether the parameter changed.
		_beforeParameterType	= _parameterType;

		// Order matters: GetModifiedListType reads _modifiedList and ends by calling
		// SelectedCardList, which fills _list.
		GetModifiedList();
		GetModifiedListType();

		return _list;
	}

	//*******************************************
	//* 完成リスト
	//*******************************************
	public List<int> GetSortedList()
	{
		return _list;
	}

	//*******************************************
	//* 重複リスト
	//*******************************************
	public void CheckDuplicateList()
	{
		// Collects each distinct series id from _sortList in sort order. num holds the list's
		// current length, so new ids overwrite old slots before appending, and leftover slots
		// remain 0.
		int num	= _duplicateIdList.Count;
		for( int i = 0; i < _duplicateIdList.Count; i ++ )
		{
			_duplicateIdList[i]	= 0;
		}
		int count	= 0;
		foreach( KeyValuePair<int, WorkCardData.CardData> pair in _sortList )
		{
			if( false == _duplicateIdList.Contains( pair.Value.GetSeriesId() ) )
			{
				if( count >= num )
				{
					_duplicateIdList.Add( pair.Value.GetSeriesId() );
					num ++;
				}
				else
				{
					_duplicateIdList[count]	= pair.Value.GetSeriesId();
				}
				count ++;
			}
		}
	}


	//*******************************************
	//* ソートリスト
	//*******************************************
	public void GetModifiedList()
	{
		// Copies serial ids from _sortList in sorted order, then zeroes any slots left over from a
		// longer earlier pass.
		int num	= 0;
		bool ok;
		for( int i = 0; i < _sortList.Count; i ++ )
		{
			ok = true;
			WorkCardData.CardData _data = _sortList[i].Value;
			// With the Solo sort, cards whose solo value is 0 or less are dropped from the list.
			if (parameterType == (int)eParameterSort.Solo && _data.GetSoloValue() <= 0) {
				ok = false;
			}
			if( ok )
			{
				if( num >= _modifiedListCount )
				{
					_modifiedList.Add( (int)_data.serialId );
					_modifiedListCount ++;
				}
				else
				{
					_modifiedList[num] = (int)_data.serialId;
				}
				num ++;	
			}
		}
		if( _modifiedListCount >= num )
		{
			for( int i = num; i < _modifiedListCount; i ++ )
			{
				_modifiedList[i]	= 0;
			}
		}
	}

	//*******************************************
	//* 特殊条件
	//*******************************************
	public void GetModifiedListType()
	{
		// Takes the list's real length as its count and zeroes every slot before this pass refills
		// it.
		_excludeListCount = _excludeList.Count;
		for( int i = 0; i < _excludeListCount; i ++ )
		{
			_excludeList[i]	= 0;
		}
		int num	= 0;

		// Types not listed here, including both card storage lists, add no exclusions.
		switch( listType )
		{
		case (int)eListType.Default:
		case (int)eListType.Sell:
		case (int)eListType.List:
        case (int)eListType.ProfileGuestSetting:
            break;
		case (int)eListType.Edit:
			// Runs only for a positive unitId. It copies the unit's five occupied serials, leaving
			// out the selected one.
			if( unitId > 0 )
			{
				int[] serialIdArr = new int[5];
				WorkUnitData.UnitData _unitData  = SingletonMonoBehaviour<WorkDataManager>.instance.unitData.dictionary[unitId];
				for( int i = 0; i < 5; i ++ )
				{
					if( _unitData.GetUnitSerial(i) > 0 && _unitData.GetUnitSerial(i) != selectSerialId )
					{
						serialIdArr[i] = _unitData.GetUnitSerial(i);
					}
				}
				foreach( KeyValuePair<int, WorkCardData.CardData> pair in _sortList )
				{
					if( _workCardData.ContainsSerialId( pair.Value.serialId ) && pair.Value.serialId != selectSerialId )
					{
						bool ok	= false;
						for( int i = 0; i < 5; i ++ )
						{
							if( serialIdArr[i] > 0 )
							{
								WorkCardData.CardData cardData	= _workCardData.GetCardDataWithSerial( serialIdArr[i] );
								// Excludes another copy of a card already in the unit. For
								// example, if the unit holds serial 10 with card id 300, an owned
								// serial 11 with card id 300 is excluded, but serial 10 itself is
								// not.
								if( cardData.GetCardId() == pair.Value.GetCardId() && cardData.serialId != pair.Value.serialId )
								{
									ok = true;
									break;
								}
							}
						}
						if( ok )
						{
							if( num >= _excludeListCount )
							{
								_excludeList.Add( pair.Value.serialId );
								_excludeListCount ++;
							}
							else
							{
								_excludeList[num]	= pair.Value.serialId;
							}
							num ++;
						}
					}
				}
				if( _excludeListCount > num )
				{
					for( int i = num; i < _excludeListCount; i ++ )
					{
						_excludeList[i]	= 0;
					}
				}
			}
			break;
		case (int)eListType.Favorite:
			// Runs only for a unitId below 2, and otherwise mirrors the Edit branch.
			if( unitId < 2 )
			{
				int[] serialIdArr = new int[5];
				WorkFavoriteData.FavoriteData _favoriteData  = SingletonMonoBehaviour<WorkDataManager>.instance.favoriteData.dictionary[unitId];
				for( int i = 0; i < 5; i ++ )
				{
					if( _favoriteData.GetUnitSerial(i) > 0 && _favoriteData.GetUnitSerial(i) != selectSerialId )
					{
						serialIdArr[i] = _favoriteData.GetUnitSerial(i);
					}
				}
				foreach( KeyValuePair<int, WorkCardData.CardData> pair in _sortList )
				{
					if( _workCardData.ContainsSerialId( pair.Value.serialId ) && pair.Value.serialId != selectSerialId )
					{
						bool ok	= false;
						for( int i = 0; i < 5; i ++ )
						{
							if( serialIdArr[i] > 0 )
							{
								WorkCardData.CardData cardData	= _workCardData.GetCardDataWithSerial( serialIdArr[i] );
								// Matches on chara id rather than card id, so any other card of
								// the same character already in the favorite set is excluded.
								if( cardData.GetCharaId() == pair.Value.GetCharaId() && cardData.serialId != pair.Value.serialId )
								{
									ok = true;
									break;
								}
							}
						}
						if( ok )
						{
							if( num >= _excludeListCount )
							{
								_excludeList.Add( pair.Value.serialId );
								_excludeListCount ++;
							}
							else
							{
								_excludeList[num]	= pair.Value.serialId;
							}
							num ++;
						}
					}
				}
				if( _excludeListCount > num )
				{
					for( int i = num; i < _excludeListCount; i ++ )
					{
						_excludeList[i]	= 0;
					}
				}
			}
			break;
		case (int)eListType.Base_Training:
			// Excludes cards at their base maximum level, unless they have live skill data with a
			// level below 10.
			for( int i = 0; i < _modifiedListCount; i ++ )
			{
				if( _modifiedList[i] > 0 && _workCardData.ContainsSerialId(_modifiedList[i]) )
				{
					WorkCardData.CardData _cardData	= _workCardData.GetCardDataWithSerial(_modifiedList[i]);

					bool ok	= false;
					if( _cardData.liveSkillData != null && _cardData.liveSkillData.level < 10 )
					{
						ok = true;
					}
					if(_cardData.level >= _cardData.GetBaseMaxLevel() && ok == false )
					{
						if( num >= _excludeListCount )
						{
							_excludeList.Add( _modifiedList[i] );
							_excludeListCount ++;
						}
						else
						{
							_excludeList[num]	= _modifiedList[i];
						}
						num ++;
					}
				}
			}
			if( _excludeListCount > num )
			{
				for( int i = num; i < _excludeListCount; i ++ )
				{
					_excludeList[i]	= 0;
				}
			}
			break;
		case (int)eListType.Training:
			// Slot 0 always holds selectSerialId, even when it is 0, and the matching cards follow
			// from slot 1.
			if( _excludeListCount == 0 )
			{
				_excludeList.Add( selectSerialId );
				_excludeListCount ++;
			}
			else
			{
				_excludeList[0]	= selectSerialId;
			}
			num ++;

			// Every other card with the selected card's series id is excluded as well.
			WorkCardData.CardData selectCard	= SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial( selectSerialId );
			for( int i = 0; i < _sortList.Count; i ++ )
			{
				KeyValuePair<int, WorkCardData.CardData> pair = _sortList[i];
				WorkCardData.CardData modifyCard	= pair.Value;
				if( _workCardData.ContainsSerialId( modifyCard.serialId ) && modifyCard.serialId != selectSerialId && modifyCard.GetSeriesId() == selectCard.GetSeriesId() )
				{
					if( num >= _excludeListCount )
					{
						_excludeList.Add( modifyCard.serialId );
						_excludeListCount ++;
					}
					else
					{
						_excludeList[num]	= modifyCard.serialId;
					}
					num ++;
				}
			}
			if( _excludeListCount > num )
			{
				for( int i = num; i < _excludeListCount; i ++ )
				{
					_excludeList[i]	= 0;
				}
			}
			break;
		case (int)eListType.Limit:
			// Resets the per-series counts to 0 before recounting, because _duplicateList can keep
			// entries from a previous pass.
			foreach( KeyValuePair<int, WorkCardData.CardData> pair in _sortList )
			{	// 重複情報をリセット
				if( _duplicateList.ContainsKey( pair.Value.GetSeriesId() ) )
				{
					_duplicateList[pair.Value.GetSeriesId()]	= 0;
				}
			}
			// Counts owned cards per series. For example, three copies of one series give a count
			// of 3.
			foreach( KeyValuePair<int, WorkCardData.CardData> pair in _sortList )
			{	// 重複情報を取得
				if( _workCardData.ContainsSerialId( pair.Value.serialId ) )
				{
					if( false == _duplicateList.ContainsKey( pair.Value.GetSeriesId() ) )
					{
						_duplicateList.Add( pair.Value.GetSeriesId(), 1 );
					}
					else
					{
						_duplicateList[pair.Value.GetSeriesId()] ++;
					}
				}
			}
			for( int i = 0; i < _modifiedListCount; i ++ )
			{
				if( _modifiedList[i] > 0 && _workCardData.ContainsSerialId( _modifiedList[i] ) )
				{
					WorkCardData.CardData modifyCard	= _workCardData.GetCardDataWithSerial( _modifiedList[i] );
					// A card whose step has reached its max star rank is excluded. The continue
					// skips the duplicate check, so it is not added twice.
					if( modifyCard.step >= modifyCard.GetMaxStarRank() )	// 上限解放済みのは登録不可に
					{
						if( num >= _excludeListCount )
						{
							_excludeList.Add( _modifiedList[i] );
							_excludeListCount ++;
						}
						else
						{
							_excludeList[num]	= _modifiedList[i];
						}
						num ++;
						continue;
					}
					if( _duplicateList.ContainsKey( modifyCard.GetSeriesId() ) )
					{
						// A card that is the only owned member of its series is excluded.
						if( _duplicateList[modifyCard.GetSeriesId()] == 1 )		// 重複がないなら登録不可に
						{
							if( num >= _excludeListCount )
							{
								_excludeList.Add( _modifiedList[i] );
								_excludeListCount ++;
							}
							else
							{
								_excludeList[num]	= _modifiedList[i];
							}
							num ++;
						}
					}
				}
			}
			if( _excludeListCount > num )
			{
				for( int i = num; i < _excludeListCount; i ++ )
				{
					_excludeList[i]	= 0;
				}
			}
			break;
		case (int)eListType.Limit_Partner:
			// Needs a selected base card, and otherwise adds no exclusions.
			if( selectSerialId > 0 )
			{
				WorkCardData.CardData baseCard	= _workCardData.GetCardDataWithSerial( selectSerialId );
				for( int i = 0; i < _modifiedListCount; i ++ )
				{
					if( _modifiedList[i] > 0 && _workCardData.ContainsSerialId( _modifiedList[i] ) )
					{
						WorkCardData.CardData partnerCard	= _workCardData.GetCardDataWithSerial( _modifiedList[i] );
						// Excludes partners from a different series and the base card itself, so
						// only other copies of the base's series stay selectable.
						if( baseCard.GetSeriesId() != partnerCard.GetSeriesId() || partnerCard.serialId == selectSerialId )	// 別シリーズと自身は登録不可に
						{
							if( num >= _excludeListCount )
							{
								_excludeList.Add( _modifiedList[i] );
								_excludeListCount ++;
							}
							else
							{
								_excludeList[num]	= _modifiedList[i];
							}
							num ++;
						}
					}
				}
				if( _excludeListCount > num )
				{
					for( int i = num; i < _excludeListCount; i ++ )
					{
						_excludeList[i]	= 0;
					}
				}
			}
			break;
		case (int)eListType.EventEdit:
			// Same rule as Edit, using the event unit data for unitId.
			if( unitId > 0 )
			{
				int[] serialIdArr = new int[5];
				WorkEventUnitData.EventUnitData _unitData  = SingletonMonoBehaviour<WorkDataManager>.instance.eventUnitData.dictionary[unitId];
				for( int i = 0; i < 5; i ++ )
				{
					if( _unitData.GetUnitSerial(i) > 0 && _unitData.GetUnitSerial(i) != selectSerialId )
					{
						serialIdArr[i] = _unitData.GetUnitSerial(i);
					}
				}
				foreach( KeyValuePair<int, WorkCardData.CardData> pair in _sortList )
				{
					if( _workCardData.ContainsSerialId( pair.Value.serialId ) && pair.Value.serialId != selectSerialId )
					{
						bool ok	= false;
						for( int i = 0; i < 5; i ++ )
						{
							if( serialIdArr[i] > 0 )
							{
								WorkCardData.CardData cardData	= _workCardData.GetCardDataWithSerial( serialIdArr[i] );
								if( cardData.GetCardId() == pair.Value.GetCardId() && cardData.serialId != pair.Value.serialId )
								{
									ok = true;
									break;
								}
							}
						}
						if( ok )
						{
							if( num >= _excludeListCount )
							{
								_excludeList.Add( pair.Value.serialId );
								_excludeListCount ++;
							}
							else
							{
								_excludeList[num]	= pair.Value.serialId;
							}
							num ++;
						}
					}
				}
				if( _excludeListCount > num )
				{
					for( int i = num; i < _excludeListCount; i ++ )
					{
						_excludeList[i]	= 0;
					}
				}
			}
			break;
		}

		// Builds _list from _modifiedList minus the exclusions collected above.
		SelectedCardList();
	}

	//*******************************************
	//* パラメーターの並び替え
	//*******************************************
	private int CompareGetValue( KeyValuePair<int, WorkCardData.CardData> x, KeyValuePair<int, WorkCardData.CardData> y )
	{
		int paramOne = 0;
		int paramTwo = 0;
		// Comparison for List.Sort. It returns the difference of the chosen values, with ties
		// broken in the fixed chain below and the sign flipped for Desc.
		switch( _parameterType )
		{
		case (int)eParameterSort.Total:
			paramOne = x.Value.GetTotalParam();
			paramTwo = y.Value.GetTotalParam();
			break;
		case (int)eParameterSort.Vocal:
			paramOne = x.Value.GetParam(1);
			paramTwo = y.Value.GetParam(1);
			break;
		case (int)eParameterSort.Dance:
			paramOne = x.Value.GetParam(2);
			paramTwo = y.Value.GetParam(2);
			break;
		case (int)eParameterSort.Visual:
			paramOne = x.Value.GetParam(3);
			paramTwo = y.Value.GetParam(3);
			break;
		case (int)eParameterSort.Hp:
			paramOne = x.Value.GetParam(0);
			paramTwo = y.Value.GetParam(0);
			break;
		case (int)eParameterSort.User_Card:
			paramOne	= (int)x.Value.serialId;
			paramTwo	= (int)y.Value.serialId;
			break;
		case (int)eParameterSort.Rare:
			paramOne	= (int)x.Value.GetRarity();
			paramTwo	= (int)y.Value.GetRarity();
			break;
		case (int)eParameterSort.Level:
			paramOne	= (int)x.Value.level;
			paramTwo	= (int)y.Value.level;
			break;
		case (int)eParameterSort.Dearness:
			paramOne	= (int)x.Value.love;
			paramTwo	= (int)y.Value.love;
			break;
		case (int)eParameterSort.Get_Exp:
			// Worked example: base exp 100 and exp 300 give max(100, 150) = 150. If the card
			// shares the selected card's attribute, that becomes ceil(150 × 1.2) = 180. With no
			// selected card, the attribute stays None.
			int selectAttribute = (int)WorkInformationData.InformationData.eCardData.None;
			if( selectSerialId > 0 )
			{
				WorkCardData.CardData _workData	= SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial( selectSerialId );
				selectAttribute	= (int)_workData.GetAttribute();
			}
			paramOne = (int)x.Value.GetBaseExp();
			paramTwo = (int)y.Value.GetBaseExp();

			if( paramOne < (int)(x.Value.exp * 0.5f) )
			{
				paramOne	= (int)(x.Value.exp * 0.5f);
			}
			if( selectAttribute == (int)x.Value.GetAttribute() )
			{
				paramOne	= Mathf.CeilToInt(paramOne * 1.2f);
			}

			if( paramTwo < (int)(y.Value.exp * 0.5f) )
			{
				paramTwo	= (int)(y.Value.exp * 0.5f);
			}
			if( selectAttribute == (int)y.Value.GetAttribute() )
			{
				paramTwo	= Mathf.CeilToInt(paramTwo * 1.2f);
			}
			break;
		case (int)eParameterSort.Limit_Count:
			paramOne	= (int)x.Value.step;
			paramTwo	= (int)y.Value.step;
			break;
		case (int)eParameterSort.Money:
			paramOne	= (int)x.Value.GetRarity();
			paramTwo	= (int)y.Value.GetRarity();
			break;
		case (int)eParameterSort.Solo:
			paramOne	= (int)x.Value.GetSoloValue();
			paramTwo	= (int)y.Value.GetSoloValue();
			break;
		}

		// Ties fall through in order to card id, total parameter, live skill level, step and
		// finally serial id.
		int gap	= paramOne - paramTwo;
		if( gap == 0 )
		{
			paramOne	= (int)x.Value.GetCardId();
			paramTwo	= (int)y.Value.GetCardId();
			gap	= paramOne - paramTwo;
			if( gap == 0 )
			{
				paramOne	= (int)x.Value.GetTotalParam();
				paramTwo	= (int)y.Value.GetTotalParam();
				gap	= paramOne - paramTwo;
				if( gap == 0 )
				{
					paramOne	= (int)x.Value.GetLiveSkillLevel();
					paramTwo	= (int)y.Value.GetLiveSkillLevel();
					gap	= paramOne - paramTwo;
					if( gap == 0 )
					{
						paramOne	= (int)x.Value.step;
						paramTwo	= (int)y.Value.step;
						gap	= paramOne - paramTwo;
						if( gap == 0 )
						{
							paramOne	= (int)x.Value.serialId;
							paramTwo	= (int)y.Value.serialId;
							gap	= paramOne - paramTwo;
						}
					}
				}
			}
		}

		// Negating the whole result reverses the tie-breaks too, so in Desc the highest serial
		// comes first among equal cards.
		if( _order == (int)eOrderType.Desc )
		{
			gap	*= -1;
		}
		return gap;
	}

	//*******************************************
	//* 完成リスト
	//*******************************************
	private void SelectedCardList()
	{
		// Walks _modifiedList in order, dropping excluded ids and serials that no longer exist. An
		// unmatched attribute skips a card via continue.
		int num	= 0;
		for( int i = 0; i < _modifiedListCount; i ++ )
		{
			if( false == _excludeList.Contains( _modifiedList[i] ) && _workCardData.ContainsSerialId( _modifiedList[i] ) )
			{
				WorkCardData.CardData cardData	= _workCardData.GetCardDataWithSerial( _modifiedList[i] );
				// eAttributeSort.None and any value with no case let every attribute through.
				switch( _attributeType )
				{
				case (int)eAttributeSort.Cute :
					if( cardData.GetAttribute() != WorkInformationData.InformationData.eCardData.Cute  )
					{
						continue;
					}
					break;
				case (int)eAttributeSort.Cool :
					if( cardData.GetAttribute() != WorkInformationData.InformationData.eCardData.Cool  )
					{
						continue;
					}
					break;
				case (int)eAttributeSort.Passion :
					if( cardData.GetAttribute() != WorkInformationData.InformationData.eCardData.Passion  )
					{
						continue;
					}
					break;
				}
				if( num >= _listCount )
				{
					_list.Add( _modifiedList[i] );
					_listCount ++;
				}
				else
				{
					_list[num]	= _modifiedList[i];
				}
				num ++;
			}
		}

		// Zeroes the slots beyond this pass's result. Callers read _list together with these zero
		// slots.
		if( _listCount >= num )
		{
			for( int i = num; i < _listCount; i ++ )
			{
				_list[i] = 0;
			}
		}
	}

	/// <summary>
	/// 一覧の種別 (eListType)
	/// </summary>
	public enum ListType
	{
		/// <summary>
		/// Alias of eListType.Sell, given as a separate enum.
		/// </summary>
		SELL = (int)eListType.Sell,
	}
}

}
