/*
 * Walks a character along its planned route towards a room item, one floor cell per step, and
 * hands over to an item animation state on arrival. The walking itself comes from the base walk
 * state through UpdateMovePos. Once _aiParam.waitTime reaches 1 after a step, Update checks for an
 * AI event, a missing or levelling item, disabled item animations and whether the item is still
 * listed for the trigger, and cancels through ResetItem where needed. moveCount counts down
 * through roomRoot. When it drops below zero, the character enters ItemAnimeMultiWait or ItemAnime
 * depending on the entry's multi flag. The group manager is touched only when the multi-animation
 * process is enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using Stage.Room;

namespace Stage
{
	/// <summary>
	/// NPCモデルに設定されているｱｲﾃﾑの近くまで移動する
	/// </summary>
	public class RoomStateCharaItemMove : RoomStateCharaWalk
	{
		// 初期化処理
		public RoomStateCharaItemMove(RoomCharacter ins) : base(ins)
		{
		}

		public override void After()
		{
			base.After();
			// The item's animation flag is cleared in both process modes, and the map animation
			// slot is freed in either case.
			if( SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseMultiAnimeProcState == TempData.RoomTempData.eRoomUseNewProcState.Enable)
			{
				// アイテム情報のアニメ終了
				RoomItemBase roomItem = RoomSingleton<RoomItemManager>.instance.GetRoomItem(charaIns._aiParam.itemIndex);
				if( roomItem != null) roomItem.SetAnimeFlagOff(charaIns.aiParam.itemAnimePosNo);
			}
			else
			{
				RoomItemBase roomItem = RoomSingleton<RoomItemManager>.instance.GetRoomItem(charaIns._aiParam.itemIndex);
				if( roomItem != null) roomItem.SetAnimeFlagOff(charaIns.aiParam.itemAnimePosNo);
			}
			RoomSingleton<RoomMapDataManager>.instance.AnimeUseOff(charaIns._aiParam.trgNo);
		}

		// 更新
		public override void Update()
		{
			UpdateMovePos();		// 目的地に近づく

			// 移動終了後に待ち時間が経過するまで待つ
			if( charaIns._aiParam.waitTime >= 1.0f)
			{
				// The floor number is updated to the route cell at the current index before any of
				// the checks below.
				charaIns.floorNo = charaIns.roomRoot.roomRoot[moveCount];

				// イベント実行ならキャンセル
				RoomItemBase roomItem = RoomSingleton<RoomItemManager>.instance.GetRoomItem(charaIns._aiParam.itemIndex);
				// An AI event takes precedence. The item animation is unloaded, the group entry is
				// dropped when multi processing is on, and the map slot and floor wait are
				// released.
				if( charaIns.RunAIEvent())
				{
					// イベント属性実行
					if( SingletonMonoBehaviour<WorkDataManager>.instance.roomData.isSpineNewSystem
						&& roomItem != null)
					{
						// アイテム側のアニメもキャラから解除
						var masterAnime = roomItem.workItemData._masterAnime;
						charaIns.UnloadAnimation((int)masterAnime.playAnimeId, true);	// アニメのアンロード
						roomItem.SetAnimeFlagOff(charaIns.aiParam.itemAnimePosNo);
					}
					if( SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseMultiAnimeProcState == TempData.RoomTempData.eRoomUseNewProcState.Enable)
					{
						RoomSingleton<RoomMultiAnimationManager>.instance.Remove(charaIns);
					}
					RoomSingleton<RoomMapDataManager>.instance.AnimeUseOff(charaIns._aiParam.trgNo);
					RoomSingleton<RoomMapDataManager>.instance.WaitOff(charaIns.floorNo);	// WAIT終了
					return;
				}

				// キャンセル条件一致
				if(roomItem == null || roomItem.IsNowLevelUp() || !RoomControllerBaseSingleton.instance.IsChangeItemAnimeEnable())
				{
					ResetItem();
					return;
				}

				// The item must still be listed for this trigger; its index is kept so the multi
				// flag can be read on arrival.
				List<RoomMapAnimeData.AnimeData> animeDataList = RoomSingleton<RoomMapDataManager>.instance.GetRoomMapAnimeData(charaIns._aiParam.trgNo).animeDataList;

				int i = 0, imax = animeDataList.Count;
				bool search = false;
				int animeDataIndex = -1;
				for( i = 0 ; i < imax ; i ++)
				{
					if( animeDataList[i]._itemIndex == charaIns._aiParam.itemIndex)
					{
						search = true;
						animeDataIndex = i;
						break;
					}
				}

				// 再チェック
				if( !search)
				{
					// アニメーション停止
					charaIns.spine.PlayAnimeEx("anime_9000_000_00_3", true);
					// The idle clip replaces the walk before the approach is abandoned.
					ResetItem();
					return;
				}

				// 移動中に目的地のアイテムが変更されていないかチェック
				--moveCount;
				// moveCount below 0 means the last route cell has been reached.
				if (moveCount < 0)
				{
					// 移動ｺﾏﾝﾄﾞがなくなった時点で、AI情報からｱｲﾃﾑを取得してｱﾆﾒｰｼｮﾝを再生する
					if( SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseMultiAnimeProcState == TempData.RoomTempData.eRoomUseNewProcState.Enable)
					{
						// マルチアニメメモ
						if(animeDataList[animeDataIndex]._isAnimeMulti )
						{
							// Multi entries first wait for the other group members; single entries
							// animate at once.
							ChangeState(RoomObjectBase.eState.ItemAnimeMultiWait);
						}
						else
						{
							ChangeState(RoomObjectBase.eState.ItemAnime);		// ステート移行
						}
					}
					else
					{
						// Without multi processing, every item uses the single ItemAnime state.
						ChangeState(RoomObjectBase.eState.ItemAnime);		// ステート移行
					}

				}
				else 
				{	// アニメーションが終わっていなければ次の移動先へ ※連続移動用
					// 次の移動先
					int floorNo = charaIns.roomRoot.roomRoot[moveCount];

					// The next route cell is checked before the character steps onto it; a cell
					// that cannot be walked cancels the approach.
					RoomMapFloorData floorData = RoomSingleton<RoomMapDataManager>.instance.GetFloorData( floorNo);
					// 移動上限または移動不可なら取りやめ
					if( !floorData.IsWalk())
					{
						// アイテムへの移動をやめる
						ResetItem();
						return;
					}
					else
					{
						// Restarts the step from the current floor's position with waitTime reset
						// to 0, so the checks above wait until this step finishes.
						animationStartPos = RoomUtil.FloorNoToPos(charaIns.floorNo);
						charaIns._aiParam.waitTime = 0.0f;
						moveVec = charaIns.move.Play(charaIns.roomRoot.GetMoveType(charaIns.floorNo, moveCount));
					}
				}
			}
		}

		/// <summary>
		/// アイテム再生前の状態に戻して次のAI検索へ戻す
		/// </summary>
		private void ResetItem()
		{
			// アイテム情報のアニメ終了
			RoomItemBase roomItem = RoomSingleton<RoomItemManager>.instance.GetRoomItem(charaIns._aiParam.itemIndex);
			// The item animation is unloaded only under the new Spine system, matching the unload
			// on the event path.
			if( SingletonMonoBehaviour<WorkDataManager>.instance.roomData.isSpineNewSystem
				&& roomItem != null)
			{
				// アイテム側のアニメもキャラから解除
				var masterAnime = roomItem.workItemData._masterAnime;
				charaIns.UnloadAnimation((int)masterAnime.playAnimeId, true);	// アニメのアンロード
				roomItem.SetAnimeFlagOff(charaIns._aiParam.itemAnimePosNo);
			}
			charaIns._aiEventParam.eventType = RoomObjectBase.eAIEvent.WaitAIEvent;			// AI再登録
			if( SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseMultiAnimeProcState == TempData.RoomTempData.eRoomUseNewProcState.Enable)
			{
				RoomSingleton<RoomMultiAnimationManager>.instance.Remove(charaIns);
			}
			RoomSingleton<RoomMapDataManager>.instance.AnimeUseOff(charaIns._aiParam.trgNo);
			RoomSingleton<RoomMapDataManager>.instance.WaitOff(charaIns.floorNo);	// WAIT終了
			ChangeState(RoomObjectBase.eState.WaitAI);	// ステート移行
		}

	}
}
