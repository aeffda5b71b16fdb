namespace Stage
{
	/// <summary>
	/// メンバーのライブ情報
	/// </summary>
	public class MemberLiveInfo
	{
		/// <summary>
		/// Live skill ids; a card without a live skill has none above Non.
		/// </summary>
		public enum eLiveSkillId
		{
			Non,
		}
	}
}
