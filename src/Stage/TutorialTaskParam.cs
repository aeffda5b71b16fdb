namespace Stage
{
	/// <summary>
	/// チュートリアル用のタスクのパラメータクラス
	/// </summary>
	public class TutorialTaskParam : BaseParam
	{
		/// <summary>
		/// チュートリアルステップ
		/// </summary>
		public int step;

		/// <summary>
		/// タイプ
		/// </summary>
		public int type;		//タイプ

		/// <summary>
		/// スキップフラグ
		/// </summary>
		public int skip;

		/// <summary>
		/// プロデューサー名
		/// </summary>
		public string name;

		/// <summary>
		/// ルーム情報
		/// </summary>
		public RoomInfoList room_info = new RoomInfoList();

		/// <summary>
		/// ストレージ情報
		/// </summary>
		public RoomStorageInfoList storage_info = new RoomStorageInfoList();
	}
}
