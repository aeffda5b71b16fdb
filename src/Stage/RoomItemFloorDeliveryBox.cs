/*
 * Adds a delivery box on top of the level-up floor item, but only in the player's own room.
 * CreateObject first runs the level-up setup, then creates the box updater, registers it and
 * starts box delivery unless a level-up is running. Outside the own room the updater stays null,
 * so the count and time properties return 0 and the depth, transform and icon methods skip it.
 * UpdateConnect and UpdateLevelupNow pass straight through to the updater, and the icon can only
 * be queried as shown or toggled while a parcel count is non-zero.
 */
using UnityEngine;

namespace Stage
{
	//=========================================================================================
	// フロアアイテムお届け箱クラス.
	//=========================================================================================
	public class RoomItemFloorDeliveryBox : RoomItemFloorLevelUp
	{
		// アップデートアイテム(お届け箱)
		public RoomUpdateDeliveryBox		_updateItemDeliveryBox = null;

		//-------------------------------------------------------------------------------------
		// コンストラクタ.
		public RoomItemFloorDeliveryBox() {}

		// アイテム種別取得.
		public override RoomItemBase.eType type{ get{ return(RoomItemBase.eType.FloorDeliveryBox); } }

		// 箱受取り個数
		public int	deliveryBoxNum{ get{ return( _updateItemDeliveryBox==null ) ? 0 : (_updateItemDeliveryBox.deliveryBoxNum); } }

		// 箱配送まで残り時間.
		public int	deliveryBoxParcelTime{ get{ return( _updateItemDeliveryBox==null ) ? 0 : (_updateItemDeliveryBox.GetDeliveryBoxParcelTime()); } }


		//-------------------------------------------------------------------------------------
		// オブジェクト作成.
		protected override void CreateObject()
		{
			// ベースクラスを呼ぶ.
			base.CreateObject();

			// お届け箱オブジェクトを作成する.
			CreateDeliveryBoxObject();
		}

		// 箱オブジェクトを作成する.
		private void CreateDeliveryBoxObject()
		{
			// Leaving the updater null here is the state that the null checks in the rest of the
			// class test for.
			if( !IsMineRoom() )
			{	//自室以外では作成しない.
				return;
			}

			// お届け箱アップデート.
			_updateItemDeliveryBox = new RoomUpdateDeliveryBox( this );
			// The updater is handed to EntryUpdate under the ItemDeliveryBox key.
			EntryUpdate( eUpdate.ItemDeliveryBox, _updateItemDeliveryBox );

			// 箱配信処理.
			if( !IsNowLevelUp() )
			{
				// base.CreateObject has already run, which resumes any level-up in progress, so
				// box delivery is only started when no level-up is under way.
				EntryExecItemDeliveryBox();
			}
		}

		//-------------------------------------------------------------------------------------
		// オブジェクトソート深度設定.
		public override void SetObjectSortDepth( int depth )
		{
			// ベースクラスのソート設定.
			base.SetObjectSortDepth( depth );

			// お届け箱アイコンの深度設定.
			if( _updateItemDeliveryBox != null )
				_updateItemDeliveryBox.deliveryBoxIcon.SetDepth( depth );
		}

		// オブジェクトトランスフォーム更新.
		public override void UpdateObjectTransform( Vector2 scale, Vector2 pos )
		{
			// Outside the player's own room _updateItemDeliveryBox is null and only the base update
			// runs.
			base.UpdateObjectTransform( scale, pos );

			// お届け箱アイコンのトランスフォーム更新.
			if( _updateItemDeliveryBox == null )
			{
				return;
			}
			// The icon takes exactly the scale and position given to the item, so it stays aligned
			// with the furniture.
			_updateItemDeliveryBox.deliveryBoxIcon.transform.localScale		= scale;
			_updateItemDeliveryBox.deliveryBoxIcon.transform.localPosition	= pos;
		}

		//-------------------------------------------------------------------------------------
		// 通信後更新.
		public override void UpdateConnect()
		{
			// お届け箱調整.
			_updateItemDeliveryBox.UpdateDeliveryBoxParam();
		}

		// 家具レベルアップ完了時更新.
		public override void UpdateLevelupNow()
		{
			// 箱即配送.
			_updateItemDeliveryBox.UpdateLevelupNow();
		}

		//-------------------------------------------------------------------------------------
		// お届け箱アイコンチェック.
		public bool IsDeliveryBoxIcon()
		{
			if( _updateItemDeliveryBox == null )
			{
				return( false );
			}
			// A zero parcel count reports the icon as hidden, even if its GameObject is active.
			if( _updateItemDeliveryBox.GetDeliveryBoxParcelNum() == 0 )
			{
				return( false );
			}
			// activeSelf reads only the icon's own flag and ignores whether its parents are
			// active.
			return( _updateItemDeliveryBox.deliveryBoxIcon.gameObject.activeSelf );
		}

		// お届け箱アイコン有効設定.
		public void SetDeliveBoxIconEnable( bool enable )
		{
			if( _updateItemDeliveryBox == null )
			{
				return;
			}
			// With zero parcels the request is dropped, so neither the updater nor the icon
			// changes state.
			if( _updateItemDeliveryBox.GetDeliveryBoxParcelNum() == 0 )
			{
				return;
			}
			// The updater and the icon get the same flag, and the updater is told first.
			_updateItemDeliveryBox.SetEnableObject( enable );
			_updateItemDeliveryBox.deliveryBoxIcon.gameObject.SetActive( enable );
		}
	}
}
