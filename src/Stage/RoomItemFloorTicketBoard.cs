/*
 * Adds a ticket board on top of the level-up floor item, only in the player's own room.
 * CreateObject runs the level-up setup first, then creates and registers the ticket board updater,
 * and starts ticket delivery unless a level-up is running. Outside the own room the updater is
 * null, so ticketNum and ticketParcelTime return 0 and the depth, transform and icon methods skip
 * it. UpdateConnect and UpdateLevelupNow pass through to the updater. The icon can only be queried
 * as shown or toggled while GetTicketBoardTicketNum is non-zero.
 */
using UnityEngine;

namespace Stage
{
	//=========================================================================================
	// フロアアイテムチケットボードクラス.
	//=========================================================================================
	public class RoomItemFloorTicketBoard : RoomItemFloorLevelUp
	{
		// アップデートアイテム(チケットボード)
		public RoomUpdateTicketBoard		_updateItemTicketBoard = null;

		//-------------------------------------------------------------------------------------
		// コンストラクタ.
		public RoomItemFloorTicketBoard() {}

		// アイテム種別取得.
		public override RoomItemBase.eType type{ get{ return(RoomItemBase.eType.FloorTicketBoard); } }

		// チケット掲示数.
		public int	ticketNum{ get{ return( _updateItemTicketBoard==null ) ? 0 : (_updateItemTicketBoard.ticketNum); } }

		// チケット貼り付けまで残り時間.
		public int	ticketParcelTime{ get{ return( _updateItemTicketBoard==null ) ? 0 : (_updateItemTicketBoard.GetTicketBoardParcelTime()); } }


		//-------------------------------------------------------------------------------------
		// オブジェクト作成.
		protected override void CreateObject()
		{
			// ベースクラスを呼ぶ.
			base.CreateObject();

			// チケットボードオブジェクトを作成する.
			CreateTicketBoardObject();
		}

		// チケットボードオブジェクトを作成する.
		private void CreateTicketBoardObject()
		{
			// Leaving the updater null outside the own room is the state that the later null
			// checks test for.
			if( !IsMineRoom() )
			{	//自室以外では作成しない.
				return;
			}

			// チケットボードアップデート.
			_updateItemTicketBoard = new RoomUpdateTicketBoard( this );
			// The updater is handed to EntryUpdate under the ItemTicketBoard key.
			EntryUpdate( eUpdate.ItemTicketBoard, _updateItemTicketBoard );

			// Any level-up in progress has already been resumed by base.CreateObject, and ticket
			// delivery is not started while it runs.
			if( !IsNowLevelUp() )
			{
				// チケット配送処理.
				EntryExecItemTicketBoard();
			}
		}

		//-------------------------------------------------------------------------------------
		// オブジェクトソート深度設定.
		public override void SetObjectSortDepth( int depth )
		{
			// ベースクラスのソート設定.
			base.SetObjectSortDepth( depth );

			// チケットボードアイコンの深度設定.
			if( _updateItemTicketBoard != null )
				_updateItemTicketBoard.ticketBoardIcon.SetDepth( depth );
		}

		// オブジェクトトランスフォーム更新.
		public override void UpdateObjectTransform( Vector2 scale, Vector2 pos )
		{
			base.UpdateObjectTransform( scale, pos );

			// チケットボードアイコンのトランスフォーム更新.
			if( _updateItemTicketBoard == null )
			{
				return;
			}
			// The icon copies the item's scale and position.
			_updateItemTicketBoard.ticketBoardIcon.transform.localScale			= scale;
			_updateItemTicketBoard.ticketBoardIcon.transform.localPosition		= pos;
		}

		//-------------------------------------------------------------------------------------
		// 通信後更新.
		public override void UpdateConnect()
		{
			// チケット数調整.
			_updateItemTicketBoard.UpdateTicketBoardParam();
		}

		// 家具レベルアップ完了時更新.
		public override void UpdateLevelupNow()
		{
			// チケット即配送.
			_updateItemTicketBoard.UpdateLevelupNow();
		}

		//-------------------------------------------------------------------------------------
		// チケットボードボードアイコンチェック.
		public bool IsTicketBoardIcon()
		{
			if( _updateItemTicketBoard == null )
			{
				return( false );
			}
			// Zero tickets report the icon as hidden, whatever its active flag.
			if( _updateItemTicketBoard.GetTicketBoardTicketNum() == 0 )
			{
				return( false );
			}
			return( _updateItemTicketBoard.ticketBoardIcon.gameObject.activeSelf );
		}

		// チケットボードボードアイコン有効設定.
		public void SetTicketBoardIconEnable( bool enable )
		{
			if( _updateItemTicketBoard == null )
			{
				return;
			}
			if( _updateItemTicketBoard.GetTicketBoardTicketNum() == 0 )
			{
				return;
			}
			// The updater is told the new state before the icon's GameObject is switched.
			_updateItemTicketBoard.SetEnableObject( enable );
			_updateItemTicketBoard.ticketBoardIcon.gameObject.SetActive( enable );
		}
	}
}
