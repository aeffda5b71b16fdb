/*
 * Keeps a delivery box item's parcel count and its icon in step with server time. The constructor
 * fetches the box data, builds the icon hidden and seeds the count. Update recomputes the count
 * every frame and shows or hides the icon. UpdateDeliveryBoxParam refetches the data, while
 * ClearDeliveryBoxParam and UpdateLevelupNow zero lastCalcTime so the count reads 0.
 */
using System;
using UnityEngine;


namespace Stage
{
public class RoomUpdateDeliveryBox : RoomUpdateBase
{
	#region プロパティ

	/// <summary>貯まったパーツ数</summary>
	private int _deliveryBoxNum;
	public int deliveryBoxNum { get { return _deliveryBoxNum; } }

	private RoomWorkItempDeliveryBoxData _deliveryBoxData;
	public RoomWorkItempDeliveryBoxData deliveryBoxData { get { return _deliveryBoxData; } }

	private RoomDeliveryBoxIcon _deliveryBoxIcon;
	public RoomDeliveryBoxIcon deliveryBoxIcon { get { return _deliveryBoxIcon; } }


	/// <summary> プレイヤーが選択時に表示を切る </summary>
	private bool _isEnableObject = true;

	#endregion

	#region 公開メソッド

	public void SetActiveDeliveryBoxIcon( bool active ) {
		_deliveryBoxIcon.gameObject.SetActive(active);
	}

	public RoomUpdateDeliveryBox(RoomObjectBase objIns)
        : base( objIns )
	{
		RoomItemBase itemIns = (RoomItemBase)objIns;
        // RoomDataManagerから必要な物を取ってくる
        _deliveryBoxData = RoomSingleton<RoomDataManager>.instance.GetDeliveryBoxData(itemIns.serialID);

		// RoomDeliveryBoxIcon変更
		_deliveryBoxIcon = RoomUtil.AddChildGetComponent<RoomDeliveryBoxIcon>(itemIns.itemRootObj, "Prefabs/Room/Parts/RoomDeliveryBoxIcon");
		_deliveryBoxIcon.Init(
			itemIns.itemIndex,
			NGUITools.AddChild(
				_deliveryBoxIcon.gameObject,
				SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject("Anime/Room/pf_fl_rom_iconBox_00") as GameObject),
			RoomDeliveryBoxIcon.Type.Item
		);
		_deliveryBoxIcon.gameObject.SetActive(false);

		/// アイコン数値初期化
		_deliveryBoxNum = GetDeliveryBoxParcelNum();
        // effectValue2 is the cap, shown next to the count.
        _deliveryBoxIcon.SetParam( _deliveryBoxNum, (int)itemIns.workItemData._masterDetail.effectValue2 );

	}


	/// <summary>更新</summary> 		
	public override void Update()
	{
		_deliveryBoxNum = GetDeliveryBoxParcelNum();

		/// 現在貯まっているパーツ数を計算
        if (0 == _deliveryBoxNum)
        {
			/// 一つも貯まっていない
			_deliveryBoxIcon.gameObject.SetActive(false);
        }
        else
        {
			// The new count is already stored at this point. Only the icon is left untouched while
			// the item is selected or the display is turned off.
			if (IsChoosingItem(_deliveryBoxData._serialID) ) {
				// アイテム選択中ならパーツの残数増えない
				return;
			}

			if(!_isEnableObject) {
				return;
			}

			// The child looked up here is the animation added under the icon in the constructor,
			// found by its clone name.
			GameObject icon_animation = _deliveryBoxIcon.gameObject.transform.FindChild("pf_fl_rom_iconBox_00(Clone)").gameObject;

			//! Rendererを有効化
			_deliveryBoxIcon.gameObject.SetActive(true);
			icon_animation.SetActive(true);

			/// アイコン数値n個貯まっている
			_deliveryBoxIcon.SetParam(_deliveryBoxNum, (int)(objIns as RoomItemBase).workItemData._masterDetail.effectValue2);
        }
    }


    /// <summary>デリバリーボックスのデータを更新</summary>	
    public void UpdateDeliveryBoxParam()
    {
        _deliveryBoxData = RoomSingleton<RoomDataManager>.instance.GetDeliveryBoxData((objIns as RoomItemBase).serialID);
		_deliveryBoxNum = GetDeliveryBoxParcelNum();

		_deliveryBoxIcon.SetParam(_deliveryBoxNum, (int)(objIns as RoomItemBase).workItemData._masterDetail.effectValue2);
    }

	/// <summary>デリバリーボックスのデータを全部削除する</summary>	
	public void ClearDeliveryBoxParam()
	{
		_deliveryBoxData._serialID = 0;
		_deliveryBoxData._parcelNum = 0;
		_deliveryBoxData._stockSec = 0;
		_deliveryBoxData._lastCalcTime = 0;
	}

	/// <summary>レベルアップ完了直後のデータを反映する</summary>	
	public void UpdateLevelupNow()
	{
		// 最終稼働時間を0にしてもらえば良さそう
		_deliveryBoxData._lastCalcTime = 0;
		// A zero lastCalcTime makes GetDeliveryBoxParcelNum return 0 until the data is fetched
		// again.
		_deliveryBoxNum = 0;


		// アイコンを殺しておく
		_deliveryBoxIcon.gameObject.SetActive(false);
	}

	/// <summary>
	/// 現在配達ボックスに何個パーツが貯まっているか計算
	/// </summary>
	/// <returns>貯まっているパーツ数</returns>
	public int GetDeliveryBoxParcelNum()
	{
		// 一つも動いていない配達ボックスは0を返す。
		if (0 == _deliveryBoxData._lastCalcTime){
			return 0;
		}

		long stockSec = _deliveryBoxData._stockSec;

		// Elapsed time since the box effectively started, with the stored seconds added back,
		// divided by the interval. Example: now 1000, lastCalcTime 900, stockSec 50 and interval
		// 60 give (1000 - 850) / 60 = 2. With 1 parcel already waiting the result is 3, which is
		// then capped at effectValue2 and floored at 0.
		int val = (int)( (TimeUtil.GetServerTimeStamp() - (_deliveryBoxData._lastCalcTime - stockSec) ) / (int)(objIns as RoomItemBase).workItemData._masterDetail.effectValue1);
		//未受けとりパーツ + (現在時刻 - 前回配達時刻) / 配達時間	(前回稼働時から稼働開始したので、その分のパーツを増やす)
		val = _deliveryBoxData._parcelNum + val;			

		//未受けとりパーツ数 >= 上限なら、上限の値にする
		if ( val >= (int)(objIns as RoomItemBase).workItemData._masterDetail.effectValue2) {

			return (int)(objIns as RoomItemBase).workItemData._masterDetail.effectValue2;
        }

		if (val < 0)
		{
			return 0;
		}
		return val;
	}

	/// <summary>配達ボックスが次に配達を終えるまでの残り時間(秒単位)を返す</summary>
	public int GetDeliveryBoxParcelTime() {
		// Seconds left within the current issue interval; 0 while the box is not running.
		if (0 == _deliveryBoxData._lastCalcTime) return 0;
		int interval = (int)(objIns as RoomItemBase).workItemData._masterDetail.effectValue1;
		// Uses the same elapsed time as the parcel count, taken modulo the interval. With the
		// numbers above, 150 % 60 = 30, so 60 - 30 = 30 seconds remain.
		int remainTime = interval - (int)( ( TimeUtil.GetServerTimeStamp() - (_deliveryBoxData._lastCalcTime - _deliveryBoxData._stockSec) ) % interval );
		return remainTime < 0 ? 0 : remainTime;
	}

	/// <summary> 表示切り替え </summary>
	public void SetEnableObject(bool enable){
		_isEnableObject = enable;
	}

	#endregion
}
}
