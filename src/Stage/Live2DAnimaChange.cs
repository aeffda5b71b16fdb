namespace Stage {
	/// <summary>
	/// ルームのランダムアイテムで使用するアニメ情報.
	/// </summary>
	public struct Live2DAnimaChange {
		/// <summary>
		/// カードID.
		/// </summary>
		public int card_id;

		/// <summary>
		/// アニメID.
		/// </summary>
		public string anime_name;	
	}
}
