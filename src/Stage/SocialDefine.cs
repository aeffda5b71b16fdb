namespace Stage
{
	/// <summary>
	/// ソーシャルの定義クラス
	/// </summary>
	public class SocialDefine
	{
		/// <summary>
		/// Twitter is the only share type; Show always picks it.
		/// </summary>
		public enum eSnsType
		{
			Twitter,
		};

		/// <summary>
		/// SNS画像ファイル名
		/// </summary>
		public const string SCREEN_SHOT_FILENAME = "thumb_card.png";
	}
}
