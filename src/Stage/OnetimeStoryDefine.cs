namespace Stage
{
	public static class OnetimeStoryDefine
	{
		/// <summary>
		/// ワンタイムストーリーのお知らせ条件(MasterOnetimeStory.noticeType)
		/// </summary>
		public enum onetimeStoryConditionType
		{
			ADV_COMPLETE,	// ストーリー完了
		}
	}
}
