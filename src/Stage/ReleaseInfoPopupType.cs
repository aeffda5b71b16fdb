namespace Stage {
	/// <summary>
	/// 解放条件ポップアップのタイプ.
	/// </summary>
	public enum ReleaseInfoPopupType {
		/// <summary>
		/// 解放条件.
		/// </summary>
		Requir = 0,		

		/// <summary>
		/// 解放報酬.
		/// </summary>
		Reward,			

		/// <summary>
		/// 解放イベントストーリー.
		/// </summary>
		ReleaseEventStory,
	}
}
