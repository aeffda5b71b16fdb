/*
 * Tracks how many dated gifts an item has ready, and drives its icon and, for version 2 gift
 * extensions, its idle animation. GetGiftNumCalc produces the count from the item's gift table.
 * Update and UpdateGiftParam compare it with the previous count and classify the change as a rise
 * (IconStart), a fall (IconEnd) or none (Default). The result is stored in _changeType and passed
 * to ChangeAnimeNameGiftNum, which swaps the wait animation name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Stage
{
public class RoomUpdateGift : RoomUpdateBase
{
	#region プロパティ

	/// <summary>貯まったパーツ数</summary> 
	private int _giftNum;
	public int giftNum { get { return _giftNum; } }

	// ギフトデータ
	private RoomWorkItemGiftData _giftData;
	public RoomWorkItemGiftData giftFData { get { return _giftData; } }

	private RoomDeliveryBoxIcon _giftIcon;
	public RoomDeliveryBoxIcon  giftIcon { get { return _giftIcon; } }
		
	private MasterRoomItemGift.RoomItemGift[] _giftMasterDatas;
	#endregion

	#region 公開メソッド

	public void SetActiveGiftIcon( bool active ) {
		_giftIcon.gameObject.SetActive(active);
	}

	public RoomUpdateGift(RoomObjectBase objIns)
		: base( objIns )
	{
		RoomItemBase itemIns = (RoomItemBase)objIns;

		_giftData = RoomSingleton<RoomDataManager>.instance.GetGiftData( itemIns.serialID );

		/// アイコン生成
		_giftIcon = RoomUtil.AddChildGetComponent<RoomDeliveryBoxIcon>( itemIns.itemRootObj,"Prefabs/Room/Parts/RoomDeliveryBoxIcon");
		_giftIcon.Init(itemIns.itemIndex,
			NGUITools.AddChild(
				_giftIcon.gameObject,
				SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject("Anime/Room/pf_fl_rom_iconBox_00") as GameObject),
            RoomDeliveryBoxIcon.Type.Item
		);
		// Runs only when IsGetGiftAnimeChange holds, which means a version 2 gift extension.
		if( IsGetGiftAnimeChange() ) {
			itemIns.CharaAnimeReset();
		}

		_giftNum = GetGiftNum();
		if( _giftNum == 0 ) {
			_giftIcon.gameObject.SetActive(false);
		}
        _giftIcon.SetParam(_giftNum, itemIns.workItemData._masterGiftTable.Count);

		// Comparing against 0 makes the starting type IconStart when any gift is waiting and
		// Default when none is.
		_changeType = GetChangeAnimeType(0, giftNum);
		ChangeAnimeNameGiftNum(_changeType);
	}


	/// <summary>更新</summary> 		
	public override void Update()
	{
		//// 現在貯まっているパーツ数を計算
		RoomItemBase itemIns = (RoomItemBase)objIns;
        // Kept so a change can be told apart as a rise or a fall.
        int previousGiftNum = _giftNum;

		/// アイコン数値初期化
		_giftNum = GetGiftNum();

		/// 現在貯まっているパーツ数を計算
		if( previousGiftNum != _giftNum ) {
			// This returns before anything is applied, so the change is still picked up on the
			// first frame after deselection, because _giftNum is put back to the earlier count.
			if( IsChoosingItem( _giftData._serialID) ) {
				// アイテム選択中ならパーツの残数増えない
				_giftNum = previousGiftNum;
				return;
			}

			// A rise shows the icon with its new count. A fall hides the icon whatever the new
			// count is, and leaves its number unchanged.
			RoomUpdateGift.eChangeAnimeType ct = GetChangeAnimeType(previousGiftNum, giftNum);
			switch( ct ) {
			case eChangeAnimeType.IconStart:
			{
				GameObject icon_animation = _giftIcon.gameObject.transform.FindChild("pf_fl_rom_iconBox_00(Clone)").gameObject;
				
				//! Rendererを有効化
				_giftIcon.gameObject.SetActive(true);
				icon_animation.SetActive(true);
				
				/// アイコン数値n個貯まっている
				_giftIcon.SetParam( _giftNum ,itemIns.workItemData._masterGiftTable.Count);
				if( IsGetGiftAnimeChange() ) {
					itemIns.CharaAnimeReset();
				}
			}
				break;
			case eChangeAnimeType.IconEnd:
			default:
			{
				_giftIcon.gameObject.SetActive(false);
			}
				break;
			}
			_changeType = ct;
			ChangeAnimeNameGiftNum(ct);
			previousGiftNum = _giftNum;
        }
    }


	/// <summary>ギフトボックスのデータを更新</summary>	
	public void UpdateGiftParam()
	{
		_giftData = RoomSingleton<RoomDataManager>.instance.GetGiftData( (objIns as RoomItemBase).serialID );
        // ギフト受け取り中はスルー
        var itemIns = (RoomItemBase)objIns;
        // The data has already been refetched, but the rest is skipped while IsAnimeFlagUseAll
        // holds. Unlike Update, this path does not check item selection.
        if (itemIns.IsAnimeFlagUseAll())
        {
            return;
        }

        int previousGiftNum = _giftNum;

		/// アイコン数値対応
		_giftNum = GetGiftNum();

		if( previousGiftNum != _giftNum ) {
			// アイコン数値の変化アリ
			_giftIcon.SetParam(_giftNum , (objIns as RoomItemBase).workItemData._masterGiftTable.Count);

			RoomUpdateGift.eChangeAnimeType ct = GetChangeAnimeType(previousGiftNum, giftNum);
			switch( ct ) {
			case eChangeAnimeType.IconStart:
			{
				_giftIcon.gameObject.SetActive(true);
                itemIns.CharaAnimeReset();
            }
				break;
			case eChangeAnimeType.IconEnd:
			default:
			{
				_giftIcon.gameObject.SetActive(false);
			}
				break;
			}
			_changeType = ct;
			ChangeAnimeNameGiftNum(ct);
		}
	}

	/// <summary>ギフトボックスのデータを全部削除する</summary>	
	public void ClearGiftParam()
	{
		_giftData._serialID = 0;
		_giftData._giftNum = 0;
		_giftData._stockSec = 0;
		_giftData._lastCalcTime = 0;
	}
	/// <summary>
	/// 現在ギフトボックスに何個パーツが貯まっているか計算
	/// </summary>
	/// <returns>貯まっているパーツ数</returns>
	public int GetGiftNum()
	{
		// A lastCalcTime of 0 means the box has not started, and GetGiftNumCalc then returns 0.
		return GetGiftNumCalc( _giftData._lastCalcTime, TimeUtil.GetServerTimeStamp(), (objIns as RoomItemBase).workItemData._masterGiftTable);
	}

	/// <summary>
	/// アニメーションを再生しているか
	/// </summary>
	public bool IsAnimationEnable() {
		// True only when the last recorded change was no change.
		return (_changeType == eChangeAnimeType.Default);
	}


	public int GetGiftParcelTime() {
		return 0;
	}

    /// <summary>表示切り替えで使うやつ</summary>
	private eChangeAnimeType _changeType = eChangeAnimeType.Default;
	
	
	private void ChangeAnimeNameGiftNum( RoomUpdateGift.eChangeAnimeType changeType ) {
		// Only version 2 gift extensions swap animations; any other item keeps its current wait
		// animation.
		if( !IsGetGiftAnimeChange() ) {
			return;
		}

		// idle + gift
		RoomItemBase itemIns = objIns as RoomItemBase;
		MasterRoomItemExtension.RoomItemExtension iExtendMain = itemIns.workItemData._masterExtensionMain;
		if( iExtendMain != null ) {
			RoomItemObjectNameChange ins = itemIns.itemObject as RoomItemObjectNameChange;
			MasterRoomItemExtension.RoomItemExtensionGiftAddData giftAddData = iExtendMain as MasterRoomItemExtension.RoomItemExtensionGiftAddData;
			string name = null;
			// IconStart and IconEnd use the names from the extension and do nothing when those
			// names are empty. Default always falls back to "idle".
			switch( changeType ) {
			case eChangeAnimeType.IconStart:
				{
					if(!string.IsNullOrEmpty(giftAddData.iconStartWaitName)) {
						name = giftAddData.iconStartWaitName;
					}
				}
			break;
			case eChangeAnimeType.IconEnd:
				{
					if(!string.IsNullOrEmpty(giftAddData.iconEndWaitName)) {
						name = giftAddData.iconEndWaitName;
					}
				}
				break;
			case eChangeAnimeType.Default:
				{
					name = "idle";
				}
				break;
			}
			if(!string.IsNullOrEmpty(name)) {
				ins.waitName = name;
				ins.PlayWaitAnime();
			}
		}
	}


	/// <summary>
	/// Only the sign of nowCount - oldCount matters: 2 to 5 gives IconStart, 5 to 2 gives IconEnd,
	/// and 3 to 3 gives Default.
	/// </summary>
	private eChangeAnimeType GetChangeAnimeType(int oldCount , int nowCount) {
		int param = nowCount - oldCount; // 差分
		if( 0 < param ) {
			// 増加
			return eChangeAnimeType.IconStart;
		}	
		else if( 0 > param ) {
			return eChangeAnimeType.IconEnd;
		}
		return eChangeAnimeType.Default;
	}

	/// <summary>アニメを変更するか</summary>
	private bool IsGetGiftAnimeChange()
	{
		RoomItemBase itemIns = objIns as RoomItemBase;
		MasterRoomItemExtension.RoomItemExtensionGiftAddData giftAddData = itemIns.workItemData._masterExtensionMain as MasterRoomItemExtension.RoomItemExtensionGiftAddData;

		return giftAddData != null && (int)(giftAddData.version) == 2;
    }


	/// <summary>
	/// Counts the table entries whose reward time falls in (lastCalcTime, serverTimeStamp] and
	/// whose limit is still after serverTimeStamp. Example: with lastCalcTime 100 and now 500, a
	/// gift rewarded at 300 with limit 600 counts. A gift rewarded at 50, or one with limit 500,
	/// does not.
	/// </summary>
	static public int GetGiftNumCalc( long lastCalcTime , long serverTimeStamp  ,List<MasterRoomItemGift.RoomItemGift> table )
	{
		// 一つも動いていない配達ボックスは0を返す。
		if( 0 == lastCalcTime) {
			return 0;
		}

		//(データが存在し and 期限内なら)
		int giftCount = 0;
		foreach (MasterRoomItemGift.RoomItemGift gift in table)
		{
			long rewardTime = TimeUtil.ConvertJstTimeStringToUtc(gift.rewardDate);
			long limitTime = TimeUtil.ConvertJstTimeStringToUtc(gift.rewardLimitDate);
			if (rewardTime > lastCalcTime &&
				rewardTime <= serverTimeStamp &&
				limitTime > serverTimeStamp)
			{
				giftCount++;
			}
		}

		return giftCount;
    }

	private enum eChangeAnimeType
	{
		Default = 0,
		IconStart = 1,
		IconEnd = 2,
	}
	#endregion
}
}
