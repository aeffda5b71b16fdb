namespace Stage
{
	/// <summary>
	/// サーバー通信エラーの定義
	/// </summary>
	public class DefineServerCommuteErrorCodeManager
	{
		/// <summary>
		/// サーバーのエラーコード
		/// </summary>
		public enum ServerErrorType
		{
			MasterDataVersionError = 1001,	// マスターデータのバージョン違い; value not shown by the code
		}
	}
}
