namespace Stage
{
	public static class OnetimeStoryDefine
	{
		/// <summary>
		/// ワンタイムストーリーのお知らせ条件(MasterOnetimeStory.noticeType)
		/// </summary>
		public enum onetimeStoryConditionType
		{
			ADV_COMPLETE = (int)StoryDefine.ONETIME_STORY_NOTICE_TYPE.None,	// ストーリー完了: not noticed on the result (StoryDefine.ONETIME_STORY_NOTICE_TYPE)
		}
	}
}
