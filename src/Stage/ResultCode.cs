/// <summary>
/// レスポンスコード.
/// </summary>
namespace Stage {
	/// <summary>
	/// Values are explicit, so reordering members does not change the codes.
	/// </summary>
	public enum ResultCode {		
		/// <summary>
		/// スタミナ全回復のエラーコード.
		/// </summary>
		RC_STAMINA_MAX_ERROR =  2102,	// stamina already at max.
		/// <summary>
		/// 有効時間切れエラー(消費アイテム等).
		/// </summary>
		RC_ITEM_TIME_LIMIT_OVER = 2053,	
	}
}
