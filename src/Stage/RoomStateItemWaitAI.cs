/*
 * Decision state for items: each Update picks the next state from master data. An item with random
 * animations either keeps idling for a random number of frames (Wait) or plays a randomly chosen
 * animation with an optional sound effect (RandomAnimation). Any other item plays the level-up
 * idle if it is a room-level item, then settles in ForeverWait.
 */
using UnityEngine;
using System.Collections.Generic;using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
    public class RoomStateItemWaitAI : RoomStateItemBase
    {
		private MasterRoomItemExtension.MasterRoomItemExtensionWaitRandomAnimeSe _randamAnimeSe;

        public RoomStateItemWaitAI(RoomItemBase ins)
            : base(ins)
        {
        }
		public override void Init(){}
        public override void After() { }

        /// <summary>
        /// 次のステートへ移行
        /// </summary>
        public override void Update()
        {
			MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
	        MasterRoomItemExtension itemExtension	= masterDataManager.masterRoomItemExtension;

			// The extension entry is looked up once and cached. When the item has no such entry
			// the field stays null, so the lookup runs again on every call.
			if (_randamAnimeSe == null) {
				_randamAnimeSe	= itemExtension.GetItemMain<MasterRoomItemExtension.MasterRoomItemExtensionWaitRandomAnimeSe>(itemIns.itemID);
			}

            // ここでdirTypeを初期化
            itemIns.SetDrawParts(itemIns.dirType);

			if ((!itemIns.flag.Get((int)RoomItemBase.eItemFlag.IS_CHANGE_FLOOR_NO) &&
			     itemIns.workItemData._masterAnime.IsRandomAnime()) ||
			    ( _randamAnimeSe != null && 1 <= _randamAnimeSe.randomAnimeCount ) ) {
				// Random.Range with int arguments excludes the upper bound, so iRand is 0, 1 or 2.
				// Two times in three the item keeps waiting, and one time in three it plays a
				// random animation.
				int iRand = Random.Range(0, 3);
	            switch (iRand)
	            {
	            case 1:
	            case 2:
	                // waitは続ける
	                itemIns.itemObject.PlayWaitAnime();
	                // The int range gives 100 to 199, and RoomStateItemWait uses up one per frame.
	                itemIns._aiParam.waitTime = Random.Range(100, 200);
	                ChangeState(RoomObjectBase.eState.Wait);
	                break;
	            case 0:
					// アイテムのテーブルを参照する
					MasterRoomItemExtension.RoomItemExtensionVoiceText item = itemExtension.GetItemMain<MasterRoomItemExtension.RoomItemExtensionVoiceText>(itemIns.itemID);
					List<ObscuredString> arr = null;
					string anime = null;
					string seName = null;
					// Animation source priority: the extension data first, then the voice text
					// entry, then the master animation list.
					if (_randamAnimeSe != null) {
						// アニメ,SE B8から
						int idx = UnityEngine.Random.Range( 0, _randamAnimeSe.randomAnimeCount );
						// For randomAnimeNo 12 and idx 0 this gives "idle_0012_000_01_0". The SE
						// name at the same index is paired with it.
						anime	= string.Format("idle_{0:0000}_000_{1:00}_0", _randamAnimeSe.randomAnimeNo, idx + 1 );
						seName	= _randamAnimeSe.randomAnimeSeNameList[idx];
					}
					else if (item != null)
					{
						arr = item.randomAnime;
					}
					else
					{
						arr = itemIns.workItemData._masterAnime.randomAnime;
					}
				
					if( anime == null) {
						anime = arr[UnityEngine.Random.Range(0, arr.Count)];
					}
                    // waitは終了
                    itemIns.PlayAnime(anime, false);

					// sename再生
					if (!string.IsNullOrEmpty(seName)) {
						RoomUtil.PlayRoomSeAnime(seName, itemIns.workItemData._masterAnime.seLoadNo);
					}
					// decideは続ける
					ChangeState(RoomObjectBase.eState.RandomAnimation);
                    break;
	            }
			}
			else {
				// 種類によって分ける
				var funcType = RoomUtil.MasterToFuncType( itemIns.workItemData._masterItem );
				switch( funcType ) {
				case RoomDefine.eItemFuncType.RoomLevel:
					{
						itemIns.itemObject.PlayAnimeCheckRunAnime("idle", "level_up");
						break;
					}
				default:
					{
						break;
					}
				}
				ChangeState(RoomObjectBase.eState.ForeverWait);
			}
        }
    }
}
