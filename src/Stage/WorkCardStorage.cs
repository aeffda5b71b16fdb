/*
 * Keeps the card storages, each holding a list of card serial indexes and a running count, and
 * moves cards between them. Init resets the list and the enabled flag. It must run before
 * AddCardStorage or GetCardStorage, because both read the list. MovesStorage takes a card out of
 * its source storage and puts it into the destination, undoing the first step if the second fails.
 * It then records the destination ID on the card's entry in WorkCardData. IsEnabledCardStorage
 * decides from a start timestamp whether storages are available.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	/// <summary>
	/// カード収納実装
	/// </summary>
	public class WorkCardStorage
	{
		/// <summary>
		/// One storage: an ID, an editable name, a capacity value and the indexes of the cards it
		/// holds. memberCount is changed only together with the list by EnterStorage, ExitStorage
		/// and ClearList, so the two stay in step.
		/// </summary>
		public class CardStorage
		{
			private int						_id;
			private string					_name = string.Empty;
			private int						_maxCardNum;
			public  int						memberCount;

			private List<int>				_memberIndexList = new List<int>();

			/// <summary>
			/// コンストラクタ
			/// </summary>
			/// <param name="id">収納ID</param>
			/// <param name="name">収納名</param>
			/// <param name="maxCardNum">最大カード枚数</param>
			public CardStorage( int id, string name, int maxCardNum )
			{
				_id = id;
				_name = name;
				_maxCardNum = maxCardNum;
			}

			/// <summary>
			/// ID
			/// </summary>
			/// <returns>The identifier.</returns>
			public	int	id { get { return _id; } }

			/// <summary>
			/// 名前
			/// </summary>
			/// <returns>The name.</returns>
			public	string	name
			{
				set { _name = value; }
				get { return _name; }
			}

			/// <summary>
			/// 最大カード枚数
			/// </summary>
			/// <returns>The max count.</returns>
			public	int	maxCardNum { get { return _maxCardNum; } }

			/// <summary>
			/// インデックスリスト
			/// </summary>
			/// <value>The member index list.</value>
			public	List<int>	memberIndexList { get { return _memberIndexList; } }

			/// <summary>
			/// カードを収納
			/// </summary>
			/// <param name="index">Index.</param>
			public	bool	EnterStorage( int index )
			{
				// Recreates the list if it is null, so Contains below never runs on null.
				if( _memberIndexList == null )
				{
					_memberIndexList = new List<int>();
				}

				// A card is held at most once: a duplicate index returns false and leaves both the
				// list and memberCount as they were.
				if( _memberIndexList.Contains( index ) == false )
				{
					_memberIndexList.Add( index );	
					memberCount++;

					return true;
				}

				return false;
			}

			/// <summary>
			/// カードを収納から外す
			/// </summary>
			/// <param name="index">Index.</param>
			public	bool	ExitStorage( int index )
			{
				if( _memberIndexList == null )
				{
					_memberIndexList = new List<int>();
				}

				// Only an index that is present is removed and counted down, so memberCount never
				// drops for a card that was never entered.
				if( _memberIndexList.Contains( index ) == true )
				{
					_memberIndexList.Remove( index );
					memberCount--;

					return true;
				}

				return false;
			}

			/// <summary>
			/// カードで埋まっているリストをクリア
			/// 全部挿しするのに使うのは危険なので注意すべし
			/// </summary>
			public	void	ClearList()
			{
				// Resets the list and the counter together so they stay equal.
				_memberIndexList.Clear();
				memberCount = 0;
			}
		}

		// カード収納
		private long	_startDate;
		/// <summary>
		/// Cached result of IsEnabledCardStorage; once true it stays true until Init runs again.
		/// </summary>
		private bool	_enabled		= false;
		/// <summary>
		/// カードストレージリスト
		/// </summary>
		private List<CardStorage>	_cardStorageList;
		public	List<CardStorage>	cardStorageList { get { return _cardStorageList; } }

		/// <summary>
		/// 初期化.
		/// </summary>
		/// <param name="startDate">Start date.</param>
		public	void	Init( long startDate )
		{
			_startDate = startDate;
			_enabled = false;

			_cardStorageList = new List<CardStorage>();
		}

		/// <summary>
		/// カードストレージの有効判定
		/// </summary>
		public	bool	IsEnabledCardStorage()
		{
			// Once the start time has been reached, the server clock is not read again.
			if( _enabled == true )
			{
				return true;
			}

			//  日付指定が無効なケースだったら、常に無効扱い
			if( _startDate == 0 )
			{
				return false;
			}

			//  現在日時が指定の開始日時以降だったら有効
			long currentDate = TimeUtil.GetServerTimeStamp();
			// Example: with start 1000 and server time 999 this gives false, and the check repeats
			// on the next call; a server time of 1000 or later sets the flag for good.
			this._enabled = ( currentDate >= this._startDate );

			return this._enabled;
		}

		/// <param name="id">収納ID</param>
		/// <param name="name">Name.</param>
		/// <param name="maxCardNum">Max card number.</param>
		public	void	AddCardStorage( int id, string name, int maxCardNum )
		{
			// Linear scan; adding a storage with an existing ID is ignored, so the first storage
			// keeps its name and capacity.
			for( int i = 0; i < _cardStorageList.Count; i++ )
			{
				//  すでに同じIDがあれば登録しない
				if( _cardStorageList[ i ].id == id )
				{
					return;
				}
			}

			CardStorage	newCardStorage = new CardStorage( id, name, maxCardNum );
			if( _cardStorageList == null )
			{
				_cardStorageList = new List<CardStorage>();
			}

			_cardStorageList.Add( newCardStorage );
		}

		/// <param name="id">取得する収納ID</param>
		public	CardStorage	GetCardStorage( int id )
		{
			for( int i = 0; i < _cardStorageList.Count; i++ )
			{
				//  IDと合致したら返却する
				if( _cardStorageList[ i ].id == id )
				{
					return _cardStorageList[ i ];
				}
			}

			// Null when no storage has the ID, so callers must check the result.
			return null;
		}

		/// <summary>
		/// カード収納薬を使用した時の処理
		/// </summary>
		/// <param name="srcStorageId">遷移元のストレージ番号(0以下の場合はどれにも属していない状態)</param>
		/// <param name="dstStorageId">遷移先のストレージ番号(0以下の場合は収納を解除して抜き出す状態)</param>
		/// <param name="memberIndex">当該カードを識別するためのインデックス</param>
		public	void	MovesStorage( int srcStorageId, int dstStorageId, int memberIndex )
		{
			//  存在しないカードは外す
			WorkCardData	cardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;
			// A serial that WorkCardData does not know changes nothing.
			if( cardData.ContainsSerialId( memberIndex ) == false )
			{
				return;
			}
			//  遷移元が有効なストレージならば
			if( srcStorageId > 0 )
			{
				CardStorage	srcCardStorage = GetCardStorage( srcStorageId );
				//	ストレージデータが更新できなかったらリターンする
				if( ( srcCardStorage == null ) ||
					( srcCardStorage.ExitStorage( memberIndex ) == false ) )
				{
					// Stops before touching the destination when the source storage is missing or
					// does not hold the card, so the card's recorded storage stays unchanged.
					return;
				}
			}

			//  遷移先が有効なストレージならば
			if( dstStorageId > 0 )
			{
				CardStorage	dstCardStorage = GetCardStorage( dstStorageId );
				//	ストレージデータが更新できなかったらリターンする
				if( ( dstCardStorage == null ) ||
					( dstCardStorage.EnterStorage( memberIndex ) == false ) )
				{
					//	遷移元へ戻す
					if( srcStorageId > 0 )
					{
						// Puts the card back in the source so a failed move leaves the storages as
						// they were; the source lookup succeeded above and the list has not
						// changed, so this lookup finds it again.
						GetCardStorage( srcStorageId ).EnterStorage( memberIndex );
					}
					return;
				}
			}

			WorkCardData.CardData	cardDataWithSerial = cardData.GetCardDataWithSerial( memberIndex);
			// Reached only when both steps succeeded. A dstStorageId of 0 or less is stored as is,
			// marking the card as in no storage. Example: moving serial 100 from storage 2 to
			// storage 5 removes it from 2, adds it to 5 and sets its index to 5.
			cardDataWithSerial.cardStorageIndex = (ObscuredInt)dstStorageId;
		}
	}
}
