namespace Stage {
  /// <summary>
  /// Group ids passed to the load manager to tell release and init processes apart.
  /// </summary>
  public class StageRoomLoadObjectUniqueId {
	  // シンプルなサムネイル画像
    public const int GROUP_ID_THUMBNAIL = 1000;

	// ジャケットなどの画像表示
	public const int GROUP_ID_MUSIC_JACKET = 1100;

	// ミニチュアモデル表示
	public const int GROUP_ID_ITEM = 1200;
	
	// マイセットサムネイル
	public const int GROUP_ID_MYSET_THUMBNAIL = 1300;
  }
}	// end of namespace Stage
