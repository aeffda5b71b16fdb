namespace Stage
{
	/// <summary>
	/// プレゼントボックス用作業データをやりとりするための情報です.
	/// </summary>
	public struct RoomWorkItemGiftData
	{
		/// <summary>
		/// シリアルIDです.
		/// </summary>
		public int	_serialID;

		/// <summary>
		/// 個数です.
		/// </summary>
		public int	_giftNum;

	 	/// <summary>
	 	/// 表示までの残り時間(秒)です.
	 	/// </summary>
		public int	_stockSec;

		/// <summary>
		/// 最後に計算された時間です.
		/// </summary>
		public long	_lastCalcTime;
	}
}
