/*
 * Keeps a ticket board item's ticket count, its icon and its base animation in step with server
 * time. The constructor fetches the board data, builds the icon hidden, seeds the count and plays
 * the animation that RoomUtil.ToTicketAnime picks for that count. Update recomputes the count
 * every frame and, when it is not zero, refreshes the icon and animation. UpdateTicketBoardParam
 * refetches the data, while ClearTicketBoardParam and UpdateLevelupNow zero lastCalcTime so the
 * count reads 0.
 */
using UnityEngine;


namespace Stage
{
public class RoomUpdateTicketBoard : RoomUpdateBase
{
	#region プロパティ

	/// <summary>貯まったチケット数</summary>
	private int _ticketNum;
	public int ticketNum { get { return _ticketNum; } }

	private RoomWorkItempTicketBoardData _ticketBoardData;
	public RoomWorkItempTicketBoardData ticketBoardData { get { return _ticketBoardData; } }

	private RoomTicketBoardIcon _ticketBoardIcon;
	public RoomTicketBoardIcon ticketBoardIcon { get { return _ticketBoardIcon; } }


	/// <summary> プレイヤーが選択時に表示を切る </summary>
	private bool _isEnableObject = true;

	#endregion

	#region 公開メソッド

	public void SetActiveTicketBoardIcon( bool active ) {
		_ticketBoardIcon.gameObject.SetActive(active);
	}

	public RoomUpdateTicketBoard(RoomObjectBase objIns)
        : base( objIns )
	{
		RoomItemBase itemIns = (RoomItemBase)objIns;
        // RoomDataManagerから必要な物を取ってくる
        _ticketBoardData = RoomSingleton<RoomDataManager>.instance.GetTicketBoardData(itemIns.serialID);

		// RoomTicketBoardIcon変更
		_ticketBoardIcon = RoomUtil.AddChildGetComponent<RoomTicketBoardIcon>(itemIns.itemRootObj, "Prefabs/Room/Parts/RoomTicketBoardIcon");
		_ticketBoardIcon.Init(
			itemIns.itemIndex,
			NGUITools.AddChild(
				_ticketBoardIcon.gameObject,
				SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject("Anime/Room/pf_fl_rom_iconTicket_00") as GameObject)
		);
		_ticketBoardIcon.gameObject.SetActive(false);

		/// アイコン数値初期化
		_ticketNum = GetTicketBoardTicketNum();
        // effectValue2 is the cap, shown next to the count.
        _ticketBoardIcon.SetParam( _ticketNum, (int)itemIns.workItemData._masterDetail.effectValue2 );

		string animeName =  RoomUtil.ToTicketAnime(_ticketNum);
		itemIns.itemObject.baseObject.PlayAnimeEx(animeName, true);
	}


	/// <summary>更新</summary> 		
	public override void Update()
	{
		_ticketNum = GetTicketBoardTicketNum();

		/// 現在貯まっているチケット数を計算
        if (0 == _ticketNum)
        {
			/// 一つも貯まっていない
			_ticketBoardIcon.gameObject.SetActive(false);
        }
        else
        {
			// The count is already refreshed at this point. The icon and animation stay as they
			// were while the board is selected or the display is turned off.
			if (IsChoosingItem(ticketBoardData._serialID) ) {
				// アイテム選択中ならチケットの残数増えない
				return;
			}

			if(!_isEnableObject) {
				return;
			}

			// The child looked up here was created from the ticket prefab in the constructor, and
			// the lookup relies on its clone name.
			GameObject icon_animation = _ticketBoardIcon.gameObject.transform.FindChild("pf_fl_rom_iconTicket_00(Clone)").gameObject;

			//! Rendererを有効化
			_ticketBoardIcon.gameObject.SetActive(true);
			icon_animation.SetActive(true);

			/// アイコン数値n個貯まっている
			_ticketBoardIcon.SetParam(_ticketNum, (int)(objIns as RoomItemBase).workItemData._masterDetail.effectValue2);

			// Replayed on every frame the icon is shown, with the animation name chosen from the
			// current count.
			string animeName =  RoomUtil.ToTicketAnime(_ticketNum);
			(objIns as RoomItemBase).itemObject.baseObject.PlayAnimeEx(animeName, true);
        }
    }


    /// <summary>チケットボードのデータを更新</summary>	
    public void UpdateTicketBoardParam()
    {
        _ticketBoardData = RoomSingleton<RoomDataManager>.instance.GetTicketBoardData((objIns as RoomItemBase).serialID);
		_ticketNum = GetTicketBoardTicketNum();

		_ticketBoardIcon.SetParam(ticketNum, (int)(objIns as RoomItemBase).workItemData._masterDetail.effectValue2);
		string animeName =  RoomUtil.ToTicketAnime(_ticketNum);
		(objIns as RoomItemBase).itemObject.baseObject.PlayAnimeEx(animeName, true);
	}

	/// <summary>チケットボードのデータを全部削除する</summary>	
	public void ClearTicketBoardParam()
	{
		_ticketBoardData._serialID = 0;
		_ticketBoardData._ticketNum = 0;
		_ticketBoardData._stockSec = 0;
		_ticketBoardData._lastCalcTime = 0;
	}

	/// <summary>レベルアップ完了直後のデータを反映する</summary>	
	public void UpdateLevelupNow()
	{
		// 最終稼働時間を0にしてもらえば良さそう
		_ticketBoardData._lastCalcTime = 0;
		// A zero lastCalcTime makes GetTicketBoardTicketNum return 0 until the data is fetched
		// again.
		_ticketNum = 0;


		// アイコンを殺しておく
		_ticketBoardIcon.gameObject.SetActive(false);
	}

	/// <summary>
	/// 現在チケットボードに何枚チケットが貯まっているか計算
	/// </summary>
	/// <returns>貯まっているチケット数</returns>
	public int GetTicketBoardTicketNum()
	{
		// 一つも動いていないチケットボードは0を返す。
		if (0 == _ticketBoardData._lastCalcTime){
			return 0;
		}

		long stockSec = _ticketBoardData._stockSec;

		// Elapsed time since the board effectively started, with the stored seconds added back,
		// divided by the issue interval. Example: now 2000, lastCalcTime 1900, stockSec 20 and
		// interval 30 give (2000 - 1880) / 30 = 4. With 2 tickets already waiting the total is 6,
		// which is then capped at effectValue2 and floored at 0.
		int val = (int)( (TimeUtil.GetServerTimeStamp() - (_ticketBoardData._lastCalcTime - stockSec) ) / (int)(objIns as RoomItemBase).workItemData._masterDetail.effectValue1);
		//未受けとりチケット + (現在時刻 - 前回稼働時刻) / 発行時間	(前回稼働時から稼働開始したので、その分のチケットを増やす)
		val = _ticketBoardData._ticketNum + val;			

		//未受けとりチケット数 >= 上限なら、上限の値にする
		if ( val >= (int)(objIns as RoomItemBase).workItemData._masterDetail.effectValue2) {

			return (int)(objIns as RoomItemBase).workItemData._masterDetail.effectValue2;
        }

		if (val < 0)
		{
			return 0;
		}
		return val;
	}

	/// <summary>チケットボードが次にチケットを発行するまでの残り時間(秒単位)を返す</summary>
	public int GetTicketBoardParcelTime() {
		// Seconds left within the current issue interval; 0 while the board is not running.
		if (0 == _ticketBoardData._lastCalcTime) return 0;
		int interval = (int)(objIns as RoomItemBase).workItemData._masterDetail.effectValue1;
		// With the numbers above, 120 % 30 = 0, so a full 30 seconds remain until the next ticket.
		int remainTime = interval - (int)( ( TimeUtil.GetServerTimeStamp() - (_ticketBoardData._lastCalcTime - _ticketBoardData._stockSec) ) % interval );
		return remainTime < 0 ? 0 : remainTime;
	}

	/// <summary> 表示切り替え </summary>
	public void SetEnableObject(bool enable){
		_isEnableObject = enable;
	}

	#endregion
}
}
