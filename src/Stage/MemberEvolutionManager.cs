/*
 * Sorts the player's cards that have a storage index of 0 and returns three views of them for the
 * evolution screen. Init has to run first, because _sortList is only created there. Each getter
 * sorts _sortList with SortCardList (card id, then serial id) and keeps only cards that have an
 * evolution id. GetEvolutionCardList also needs full love and every required item in stock.
 * GetLoveMaxCardList takes the love-maxed cards that lack at least one item.
 * GetEvolutionAllCardList skips both checks. All three write into the same _workCardList, so each
 * call overwrites what the previous call returned.
 */
using UnityEngine;
using System.Collections.Generic;	//	<<-List<>使用の為 必要

namespace Stage
{
//*****************************************************************************************
//* 育成マネージャー
//*****************************************************************************************
public class MemberEvolutionManager : MemberSingleton<MemberEvolutionManager>				//MonoBehaviourを使用しない場合 【MonoBehaviour削除】
{
	/// <summary>
	/// Filled only by Init. Each getter re-sorts it in place.
	/// </summary>
	private List<KeyValuePair<int, WorkCardData.CardData>>	_sortList;
	/// <summary>
	/// The one result list that every getter returns. Slots past the current result stay null
	/// rather than being removed.
	/// </summary>
	private List<WorkCardData.CardData>	_workCardList	= new List<WorkCardData.CardData>();
	/// <summary>
	/// Counts how many slots _workCardList has ever held. A getter appends only when it needs more
	/// slots than this, and otherwise overwrites.
	/// </summary>
	private int		_evolutionCount	= 0;	//配列No

    //**********************************************
    //* 初期化
    //**********************************************
    public void Init()
	{
		// Rebuilt on every Init, so cards added later appear only after Init runs again.
		_sortList	= new List<KeyValuePair<int, WorkCardData.CardData>>();
		List<KeyValuePair<int, WorkCardData.CardData>> list	= SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetMemberKeyValuePairList();
		for( int i = 0; i < list.Count; i ++ )
		{
			// Keeps only cards whose storage index is 0.
			if( (int)list[i].Value.cardStorageIndex == 0 )	//<<倉庫カード チェック
			{								 
				_sortList.Add( list[i] );
			}
		}
	}

    //**********************************************
    //* 生成
    //**********************************************
    public void Create()
	{
	}




    //**********************************************
    //* 上限解放用List (進化可能なカード
    //**********************************************
    public List<WorkCardData.CardData> GetEvolutionCardList()
	{
		// Nulls every slot from the previous call, so slots this call does not fill read as null.
		for( int i = 0; i < _workCardList.Count; i ++ )
		{
			_workCardList[i] = null;
		}
		// Sorting by card id first, then serial id, gives the result a stable order across calls.
		_sortList.Sort( SortCardList );
		Dictionary<int, WorkItemData.ItemData> itemDict	= SingletonMonoBehaviour<WorkDataManager>.instance.itemData.dictionary;

		int num	= 0;
		for( int i = 0; i < _sortList.Count; i ++ )
		{
			WorkCardData.CardData _data	= _sortList[i].Value;
			// The card must have an evolution id and love at or above its maximum.
			if( _data.GetEvolutionId() > 0 && _data.love >= _data.GetLoveMax() )	//進化IDがあり、絆ランクがMAX
			{
				bool ok	= true;
				// Checks required-item steps 1 to 3, skipping steps whose item id is 0. For
				// example, if a step needs 3 of item 5 and only 2 are held, or item 5 is not in
				// the dictionary at all, ok becomes false.
				for( int _step = 1; _step <= 3; _step ++ )
				{	//必要アイテムがある
					if( _data.GetEvolveItemId(_step) > 0 )								//もし必要なアイテムIDがあれば
					{
						if( itemDict.ContainsKey( _data.GetEvolveItemId(_step) ) )
						{
							if( itemDict[_data.GetEvolveItemId(_step)].num < _data.GetEvolveItemNum(_step) )	//アイテムの所持数をチェック
							{
								ok = false;//所持数が足りない場合
							}
						}
						else
						{
							ok = false;		//アイテムが存在しない場合
						}
					}
				}
				if( ok == true )
				{
					// Appends when the list has no slot at num yet; otherwise it reuses the slot.
					if( num >= _evolutionCount )
					{
						_workCardList.Add( _data );
						_evolutionCount ++;
					}
					else
					{
						_workCardList[num] = _data;
					}
					num ++;	
				}
			}
		}
		// Callers get the shared list itself, including any trailing null slots.
		return _workCardList;
	}

    //**********************************************
    //* （進化可能だが素材がない）メンバーリスト
    //**********************************************
    public List<WorkCardData.CardData> GetLoveMaxCardList()
	{
		// Same steps as GetEvolutionCardList; only the item check is inverted further down.
		for( int i = 0; i < _workCardList.Count; i ++ )
		{
			_workCardList[i] = null;
		}
		_sortList.Sort( SortCardList );
		Dictionary<int, WorkItemData.ItemData> itemDict	= SingletonMonoBehaviour<WorkDataManager>.instance.itemData.dictionary;

		int num	= 0;
		for( int i = 0; i < _sortList.Count; i ++ )
		{
			WorkCardData.CardData _data	= _sortList[i].Value;
			if( _data.GetEvolutionId() > 0 && _data.love >= _data.GetLoveMax() )	//進化IDがあり、絆ランクがMAX
			{
				bool ok	= true;
				for( int _step = 1; _step <= 3; _step ++ )
				{	//必要アイテムがある
					if( _data.GetEvolveItemId(_step) > 0 )								//もし必要なアイテムIDがあれば
					{
						if( itemDict.ContainsKey( _data.GetEvolveItemId(_step) ) )
						{
							if( itemDict[_data.GetEvolveItemId(_step)].num < _data.GetEvolveItemNum(_step) )	//アイテムの所持数をチェック
							{
								ok = false;//所持数が足りない場合
							}
						}
						else
						{
							ok = false;		//アイテムが存在しない場合
						}
					}
				}
				// Keeps love-maxed cards that fail the item check, which is the complement of
				// GetEvolutionCardList among those cards.
				if( ok == false )
				{
					if( num >= _evolutionCount )
					{
						_workCardList.Add( _data );
						_evolutionCount ++;
					}
					else
					{
						_workCardList[num] = _data;
					}
					num ++;	
				}
			}
		}
		return _workCardList;
	}

    //**********************************************
    //* 進化リスト
    //**********************************************
    public List<WorkCardData.CardData> GetEvolutionAllCardList()
	{
		for( int i = 0; i < _workCardList.Count; i ++ )
		{
			_workCardList[i] = null;
		}
		_sortList.Sort( SortCardList );

		int num	= 0;
		for( int i = 0; i < _sortList.Count; i ++ )
		{
			WorkCardData.CardData _data	= _sortList[i].Value;
			// Only the evolution id matters here; love and items are ignored.
			if( _data.GetEvolutionId() > 0 )								//進化IDがあれば
			{
				if( num >= _evolutionCount )
				{
					_workCardList.Add( _data );
					_evolutionCount ++;
				}
				else
				{
					_workCardList[num] = _data;
				}
				num ++;	
			}
		}
		return _workCardList;
	}




	//*******************************************
	//* 並び替え
	//*******************************************
	private int SortCardList( KeyValuePair<int, WorkCardData.CardData> x, KeyValuePair<int, WorkCardData.CardData> y )
	{
		// Orders by card id and breaks ties by serial id. Two copies of the same card therefore
		// come out lowest serial first.
		int gap	= (int)x.Value.GetCardId() - (int)y.Value.GetCardId();
		if( gap == 0 )
		{
			gap = x.Value.serialId - y.Value.serialId;
		}
		return gap;
	}
}

}
