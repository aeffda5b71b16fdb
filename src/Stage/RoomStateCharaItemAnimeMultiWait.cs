/*
 * Holds a character beside a shared item until every member of its multi-animation group has
 * reached its end position, playing random idle actions in the meantime. Init stores the item and
 * its animation id, starts the first idle action and reports this character's arrival to the group
 * manager. Each Update lets an AI event pre-empt the wait and checks that the item is still listed
 * for the trigger and can animate. It then either starts the group's run or counts down a
 * 15-second limit. Cancellation and timeout both go through ResetItem, which releases the item,
 * the group and the map slots and returns to WaitAI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Stage.Room;

namespace Stage
{
	// NPCオブジェクトに設定されているアイテムのアニメーション開始
	public class RoomStateCharaItemAnimeMultiWait : RoomStateCharaBase
	{
		private const float MAX_WAIT_TIME = 15f;

		private RoomItemBase _roomItem;
		/// <summary>
		/// Counts down only while some member is still missing; reaching 0 cancels through
		/// ResetItem.
		/// </summary>
		private float _waitTime = MAX_WAIT_TIME;		// アニメーション開始するまでの時間、相手が来ない場合を想定し、一定時間で無効とする
		/// <summary>
		/// Time left for the current idle action; WaitAnime and MoveHand end when it runs out.
		/// </summary>
		private float _waitActionRunTime;
		private eWaitAction _waitActionNow = eWaitAction.WaitAnime;

		/// <summary>
		/// Kept so ResetItem can unload the animation even when the item lookup returns null.
		/// </summary>
		private int _playAnimeNo;

		// 初期化処理
		public RoomStateCharaItemAnimeMultiWait(RoomCharacter ins) : base(ins)
		{
		}

		// 初期化処理
		public override void Init()
		{
			_waitTime = MAX_WAIT_TIME;		// アニメーション開始するまでの時間、相手が来ない場合を想定し、一定時間で無効とする
			_waitActionRunTime = 0.0f;
			_waitActionNow = eWaitAction.WaitAnime;

			_roomItem = RoomSingleton<RoomItemManager>.instance.GetRoomItem(charaIns.aiParam.itemIndex);	// 使用するアイテム情報を取得

			_playAnimeNo = (int)_roomItem.workItemData._masterAnime.playAnimeId;

			// With the run time at 0, this first call picks an idle action straight away.
			UpdateWaitAction();

			RoomSingleton<RoomMultiAnimationManager>.instance.SetMoveEndPos(charaIns);
		}

		public override void After()
		{
			base.After();

			// アイテム情報のアニメ終了
			RoomItemBase roomItem = RoomSingleton<RoomItemManager>.instance.GetRoomItem(charaIns._aiParam.itemIndex);
			if( roomItem != null) roomItem.SetAnimeFlagOff(charaIns.aiParam.itemAnimePosNo);
			RoomSingleton<RoomMapDataManager>.instance.AnimeUseOff(charaIns._aiParam.trgNo);
		}

		// 更新
		public override void Update()
		{
			// The idle action advances every frame, before any check that may end the state.
			UpdateWaitAction();

			RoomItemBase roomItem = RoomSingleton<RoomItemManager>.instance.GetRoomItem(charaIns._aiParam.itemIndex);
			// イベント実行
			if (charaIns.RunAIEvent())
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

				// After an AI event takes over, the character leaves the group and frees its map
				// slot and floor wait; this state makes no ChangeState call on this path.
				RoomSingleton<RoomMultiAnimationManager>.instance.Remove(charaIns);
				RoomSingleton<RoomMapDataManager>.instance.AnimeUseOff(charaIns._aiParam.trgNo);
				RoomSingleton<RoomMapDataManager>.instance.WaitOff(charaIns.floorNo);	// WAIT終了
				return;
			}

			List<RoomMapAnimeData.AnimeData> animeDataList = RoomSingleton<RoomMapDataManager>.instance.GetRoomMapAnimeData(charaIns._aiParam.trgNo).animeDataList;

			int i = 0, imax = animeDataList.Count;
			bool search = false;
			// Looks for this item among the trigger's animation entries; if it is missing, the
			// wait is cancelled below.
			for( i = 0 ; i < imax ; i ++)
			{
				if( animeDataList[i]._itemIndex == charaIns._aiParam.itemIndex)
				{
					search = true;
					break;
				}
			}

			// キャンセル条件一致
			if( !search || _roomItem == null || _roomItem.IsNowLevelUp() || !RoomControllerBaseSingleton.instance.IsChangeItemAnimeEnable())
			{
				// Cancels when the item is no longer listed for the trigger, is gone, is levelling
				// up, or item animations are currently disabled.
				ResetItem();
			}
			else
			{
				// 待ち続ける
				if( RoomSingleton<RoomMultiAnimationManager>.instance.IsMoveEndPosAll(charaIns))
				{
					// Every member is at its end position, so the group's run is started.
					RoomSingleton<RoomMultiAnimationManager>.instance.StartItemAnimeRunStart(charaIns);
				}
				else
				{
					_waitTime -= Time.deltaTime;
					if (_waitTime <= 0.0f)
					{
						// 終了
						ResetItem();
					}
				}
			}
		}

		/// <summary>
		/// アクション更新
		/// </summary>
		private void UpdateWaitAction()
		{
			// アクション時間の更新
			switch (_waitActionNow)
			{
			// Timed actions count down, while RandomAnime waits until its clip stops.
			case eWaitAction.WaitAnime:
			case eWaitAction.MoveHand:
				// アニメーション経過時間減少
				_waitActionRunTime -= Time.deltaTime;
				if (_waitActionRunTime > 0.0f)
				{
					// アクション時間が残っていればここで終了
					return;
				}
				break;
			case eWaitAction.RandomAnime:
				// アニメーションが再生中じゃなければ下で設定させる
				if (charaIns.spine.isPlayAnime)
				{
					return;
				}
				break;
			}

			// まだ値が0以下のため、次動作の検索処理へ
			_waitActionNow = (eWaitAction)UnityEngine.Random.Range(0, (int)eWaitAction.Max);

			// 見つかったので動作を行う
			switch (_waitActionNow)
			{
			// Each new action is drawn evenly from the three values below Max, so the same action
			// can repeat.
			case eWaitAction.WaitAnime:
				charaIns.spine.PlayAnimeEx("anime_9000_000_00_3", true);
				_waitActionRunTime = UnityEngine.Random.Range(1, 2);
				break;

			case eWaitAction.RandomAnime:
				RoomUtil.PlayRandomAnimationDef(charaIns.spine);
				_waitActionRunTime = UnityEngine.Random.Range(1, 2);
				break;

			case eWaitAction.MoveHand:
				charaIns.spine.PlayAnimeEx("anime_9001_000_00_3", false);
				_waitActionRunTime = UnityEngine.Random.Range(1, 2);
				break;
			}

		}

		/// <summary>
		/// アイテム再生前の状態に戻して次のAI検索へ戻す
		/// </summary>
		private void ResetItem()
		{

			// Unloads by the stored id, so this step does not depend on the item lookup.
			RoomItemBase roomItem = RoomSingleton<RoomItemManager>.instance.GetRoomItem(charaIns._aiParam.itemIndex);
			if( SingletonMonoBehaviour<WorkDataManager>.instance.roomData.isSpineNewSystem)
			{
				charaIns.UnloadAnimation(_playAnimeNo, true);

				if( roomItem != null)
				{
					roomItem.SetAnimeFlagOff(charaIns._aiParam.itemAnimePosNo);
				}
			}

			charaIns._aiEventParam.eventType = RoomObjectBase.eAIEvent.WaitAIEvent;			// AI再登録
			RoomSingleton<RoomMultiAnimationManager>.instance.Remove(charaIns);
			RoomSingleton<RoomMapDataManager>.instance.AnimeUseOff(charaIns._aiParam.trgNo);
			RoomSingleton<RoomMapDataManager>.instance.WaitOff(charaIns.floorNo);	// WAIT終了
			ChangeState(RoomObjectBase.eState.WaitAI);	// ステート移行
		}

		/// <summary>
		/// Max bounds the random draw in UpdateWaitAction. Default shares value 0 with WaitAnime.
		/// </summary>
		private enum eWaitAction
		{
			WaitAnime = 0,
			RandomAnime,
			MoveHand,

			Max,
			Default = WaitAnime,
		}
	}
}
