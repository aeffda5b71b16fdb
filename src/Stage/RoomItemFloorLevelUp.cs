/*
 * A floor item that can be levelled up. In the player's own room it creates a level-up updater
 * with a gauge, and it resumes a level-up when the stored start time is non-zero. A start time of
 * 0 means no level-up is running. UpdateLvupStartTime and UpdateLevel write into _workItemData,
 * call UpdateWorkItemData(false), and then start or remove the level-up execution. The delivery
 * box and ticket board items build on this class.
 */
using UnityEngine;

namespace Stage
{
	//=========================================================================================
	// フロアアイテムレベルアップクラス.
	//=========================================================================================
	public class RoomItemFloorLevelUp : RoomItemFloor
	{
		// アップデートアイテム(レベルアップ)
		public RoomUpdateItemLevelUp				_updateItemLeveUp = null;

		//-------------------------------------------------------------------------------------
		// コンストラクタ.
		public RoomItemFloorLevelUp() {}

		// アイテム種別取得.
		public override RoomItemBase.eType type{ get{ return(RoomItemBase.eType.FloorLevelUp); } }

		//-------------------------------------------------------------------------------------
		// オブジェクト作成.
		protected override void CreateObject()
		{
			// ベースクラスを呼ぶ.
			base.CreateObject();

			// The level-up parts are added after the base object has been created.
			CreateLevelUpObject();
		}

		// レベルアップオブジェクトを作成する.
		private void CreateLevelUpObject()
		{
			// Outside the own room _updateItemLeveUp stays null, and the depth and transform
			// methods below return early for the same reason.
			if( !IsMineRoom() )
			{	//自室以外では作成しない.
				return;
			}

			// The gauge used below is reached through this updater.
			_updateItemLeveUp = new RoomUpdateItemLevelUp( this );
			EntryUpdate( eUpdate.ItemLevelUp, _updateItemLeveUp );

			// A non-zero start time means a level-up was under way when the object was built, so
			// it is resumed for this item's index.
			if( _workItemData._levelUpStartTime != 0 )
			{	//レベルアップ開始中は復帰処理.
				EntryExecItemLeveUp( itemIndex );
			}
		}

		//-------------------------------------------------------------------------------------
		// オブジェクトソート深度設定.
		public override void SetObjectSortDepth( int depth )
		{
			// This override does not call the base depth setter; in the own room it only sets the
			// gauge depth.
			if( !IsMineRoom() )
			{	//自室以外では深度設定しない.
				return;
			}

			// レベルアップゲージ.
			_updateItemLeveUp.levelUpGauge.SetDepth( depth );
		}

		// オブジェクトトランスフォーム更新.
		public override void UpdateObjectTransform( Vector2 scale, Vector2 pos )
		{
			base.UpdateObjectTransform( scale, pos );

			// The base transform is updated in every room, and only the gauge update is limited to
			// the own room.
			if( !IsMineRoom() )
			{	//自室以外ではトランスフォーム更新しない.
				return;
			}

			// レベルアップゲージ.
			_updateItemLeveUp.levelUpGauge.transform.localScale		= scale;
			_updateItemLeveUp.levelUpGauge.transform.localPosition	= pos;
		}

		//-------------------------------------------------------------------------------------
		// レベルアップ設定情報更新.
		public override void UpdateLvupStartTime( long setLvupStartTime )
		{
			// 強制アイテム情報セットアップ.
			_workItemData._levelUpStartTime = setLvupStartTime;
			// The start time is stored before UpdateWorkItemData(false) runs, so that call sees
			// the new value.
			UpdateWorkItemData( false );
			
			// A non-zero value starts the level-up; 0 removes any level-up execution.
			if( _workItemData._levelUpStartTime != 0 )
			{	//レベルアップ開始.
				EntryExecItemLeveUp( itemIndex );

				// 引き篭もり中キャラ待機にさせる.
				CharaForceWaitAI( true );

				// 色々更新.
				SetDepth( RoomUtil.ItemPosNoToDepth( posNo, width, height ) );
				// The depth has just been recomputed from posNo, width and height, and the parts
				// are redrawn for the current direction.
				SetDrawParts( dirType );
				// Character balloons are hidden when a level-up starts.
				SetActiveCharaBalloon( false );
			}
			else
			{
				RemoveExecItemLeveUp();
			}
		}

		// レベル設定情報更新.
		public override void UpdateLevel( int level )
		{
			// 強制アイテム情報セットアップ.
			_workItemData._levelUpStartTime	= 0;
			// The start time is cleared and the new level stored together, which ends the level-up
			// in the item data.
			_workItemData._level			= level;
			UpdateWorkItemData( false );

			// The level-up execution is removed after the data update, the same as when the start
			// time is set to 0.
			RemoveExecItemLeveUp();
		}

		//-------------------------------------------------------------------------------------
		// レベルアップゲージチェック.
		public bool IsLevelUpGuage()
		{
			if( _updateItemLeveUp == null )
			{
				return( false );
			}

			RoomLevelUpGauge obj = _updateItemLeveUp.levelUpGauge;
			if( obj == null )
			{
				return( false );
			}
			if( !obj.gameObject.activeSelf )
			{
				return( false );
			}
			// An active gauge still reports false when no level-up is running.
			if( _workItemData._levelUpStartTime == 0 )
			{
				return( false );
			}
			return( true );
		}

		// レベルアップゲージ有効設定.
		public void SetLevelUpGuageEnable( bool enable )
		{
			if( _updateItemLeveUp == null )
			{
				return;
			}
			RoomLevelUpGauge obj = _updateItemLeveUp.levelUpGauge;
			if( obj == null )
			{
				return;
			}
			// With a start time of 0 an enable request is ignored, so the gauge cannot be shown
			// outside a level-up.
			if( _workItemData._levelUpStartTime == 0 )
			{
				return;
			}
			obj.gameObject.SetActive( enable );
		}
	}
}
