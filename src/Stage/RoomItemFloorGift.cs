/*
 * Adds a gift icon and gift delivery to a plain floor item, only in the player's own room. Unlike
 * the level-up items, it starts the gift delivery wait as soon as it is built, with no level-up
 * check. Its item object is a RoomItemObjectNameChange, so the wait animation plays under the
 * default name "idle". The animation flag is also raised while the gift updater has its animation
 * disabled. Icon checks and toggles key off giftNum and do nothing once it is zero.
 */
using UnityEngine;

namespace Stage
{
	//=========================================================================================
	// フロアアイテムギフトクラス.
	//=========================================================================================
	public class RoomItemFloorGift : RoomItemFloor
	{
		// アップデートアイテム(ギフト)
		public RoomUpdateGift				_updateItemGift = null;

		//-------------------------------------------------------------------------------------
		// コンストラクタ.
		public RoomItemFloorGift() {}

		// アイテム種別取得.
		public override RoomItemBase.eType type{ get{ return(RoomItemBase.eType.FloorGift); } }

		// ギフト受取り個数
		public int	giftNum{ get{ return( _updateItemGift==null ) ? 0 : (_updateItemGift.giftNum); } }

		// ギフト配送まで残り時間.
		public int	giftParcelTime{ get{ return( _updateItemGift==null ) ? 0 : (_updateItemGift.GetGiftParcelTime()); } }


		//-------------------------------------------------------------------------------------
		// オブジェクト作成.
		protected override void CreateObject()
		{
			// ベースクラスを呼ぶ.
			base.CreateObject();

			// Gift objects are built only after the base item object exists.
			CreateGiftObj();
		}

		// アクションアイテムオブジェクト作成.
		protected override RoomItemObject CreateItemObject()
		{
			// The constructor's default argument makes the wait animation name "idle" for this
			// item.
			return new RoomItemObjectNameChange();
		}

		// ギフトオブジェクトを作成する.
		private void CreateGiftObj()
		{
			if( !IsMineRoom() )
			{	//自室以外では作成しない.
				return;
			}

			//ギフトアイコン
			_updateItemGift = new RoomUpdateGift( this );
			// The updater is handed to EntryUpdate under the ItemGift key.
			EntryUpdate( eUpdate.ItemGift, _updateItemGift );

			//ギフト配送待ち
			EntryExecItemGift();
		}

		//-------------------------------------------------------------------------------------
		// オブジェクトソート深度設定.
		public override void SetObjectSortDepth( int depth )
		{
			// ベースクラスのソート設定.
			base.SetObjectSortDepth( depth );

			// ギフトアイコンの深度設定.
			if( _updateItemGift != null )
				_updateItemGift.giftIcon.SetDepth( depth );
		}

		// オブジェクトトランスフォーム更新.
		public override void UpdateObjectTransform( Vector2 scale, Vector2 pos )
		{
			base.UpdateObjectTransform( scale, pos );

			// ギフトアイコンのトランスフォーム更新.
			if( _updateItemGift == null )
			{
				return;
			}
			_updateItemGift.giftIcon.transform.localScale		= scale;
			_updateItemGift.giftIcon.transform.localPosition	= pos;
		}

		//-------------------------------------------------------------------------------------
		// 通信後更新.
		public override void UpdateConnect()
		{
			// ギフト調整.
			_updateItemGift.UpdateGiftParam();
		}

		//-------------------------------------------------------------------------------------
		// アニメフラグチェック.
		public override bool IsAnimeFlag( int animePosNo )
		{
			// A flag already raised by the base class wins, and the gift state is not consulted.
			if( base.IsAnimeFlag( animePosNo ) )
			{
				return true;
			}

			if( _updateItemGift == null )
			{
				return false;
			}
			// Example: base returns false and IsAnimationEnable returns false, so the result is
			// true. Outside the own room the result is always the base value.
			return !_updateItemGift.IsAnimationEnable();
		}

		//-------------------------------------------------------------------------------------
		// ギフトアイコンチェック.
		public bool IsGiftIcon()
		{
			if( _updateItemGift == null )
			{
				return( false );
			}
			// A giftNum of 0 reports the icon as hidden, whatever its active state.
			if( _updateItemGift.giftNum == 0 )
			{
				return( false );
			}
			return( _updateItemGift.giftIcon.gameObject.activeSelf );
		}

		// ギフトアイコン有効設定.
		public void SetGiftIconEnable( bool enable )
		{
			if( _updateItemGift == null )
			{
				return;
			}
			if( _updateItemGift.giftNum == 0 )
			{
				return;
			}
			// Only the icon's active state changes here; the updater itself is not told, unlike in
			// the delivery box and ticket board.
			_updateItemGift.giftIcon.gameObject.SetActive( enable );
		}
	}
}
