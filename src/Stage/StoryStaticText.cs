/*
 * Names the story screen's text keys as constants and looks up their display strings from the
 * master data, turning any lookup failure into an empty string.
 */
namespace Stage
{
	public class StoryStaticText
	{
		/// <summary>
		/// Each constant is only an alias for a StaticText.TextId, so the text shown comes from the
		/// master data, not from here.
		/// </summary>
		public const StaticText.TextId STR_STORY_COMMU = StaticText.TextId.Story0018;
		public const StaticText.TextId STR_IDOL_COMMU = StaticText.TextId.Story0020;
		public const StaticText.TextId STR_EVENT_COMMU = StaticText.TextId.Story0031;
		public const StaticText.TextId STR_EXTRA_COMMU = StaticText.TextId.Story0067;
		public const StaticText.TextId STR_TITLE_BAR_EXPLAIN = StaticText.TextId.Story0019;
		public const StaticText.TextId STR_NAVI_TEXT_COMMU = StaticText.TextId.Story0017;
		public const StaticText.TextId STR_NAVI_TEXT_SELECT_TYPE = StaticText.TextId.Story0004;
		public const StaticText.TextId STR_NAVI_TEXT_SELECT_IDOL = StaticText.TextId.Story0005;
		public const StaticText.TextId STR_NAVI_TEXT_EVENT = StaticText.TextId.Story0032;
		public const StaticText.TextId STR_NAVI_TEXT_EXTRA = StaticText.TextId.Story0077;
		public const StaticText.TextId STR_OPEN_REQUIR_LEVEL = StaticText.TextId.Story0047;
		public const StaticText.TextId STR_OPEN_REQUIR_DIFFICALTY = StaticText.TextId.Story0048;
		public const StaticText.TextId STR_OPEN_REQUIR_FAN = StaticText.TextId.Story0049;
		public const StaticText.TextId STR_OPEN_REQUIR_EVOLUTION = StaticText.TextId.Story0027;
		public const StaticText.TextId STR_AUTO_PLAY = StaticText.TextId.Story0013;
		public const StaticText.TextId STR_STOP_AUTO_PLAY = StaticText.TextId.Story0014;
		public const StaticText.TextId STR_SYLLABARY_ATOSA = StaticText.TextId.Story0051;
		public const StaticText.TextId STR_SYLLABARY_TATOHA = StaticText.TextId.Story0052;
		public const StaticText.TextId STR_SYLLABARY_MATOWA = StaticText.TextId.Story0053;
		public const StaticText.TextId STR_SYLLABARY_ALL = StaticText.TextId.Story0057;
		public const StaticText.TextId STR_BETWEEN = StaticText.TextId.Story0058;
		public const StaticText.TextId STR_REWARD_TITLE_TEXT = StaticText.TextId.Story0054;
		public const StaticText.TextId STR_NEED_BASE = StaticText.TextId.Story0042;
		public const StaticText.TextId STR_NEED_LEVEL = StaticText.TextId.Story0043;
		public const StaticText.TextId STR_NEED_EVOLUTION = StaticText.TextId.Story0044;
		public const StaticText.TextId STR_NEED_DIFICULTY = StaticText.TextId.Story0045;
		public const StaticText.TextId STR_NEED_FAN_COUNT = StaticText.TextId.Story0046;
		public const StaticText.TextId STR_NEED_EVENT_POINT = StaticText.TextId.Story0060;

		/// <summary>
		/// Wraps MasterDataManager.GetStaticText so that any exception thrown while reaching the
		/// manager or during the lookup is caught and string.Empty is returned instead. Callers
		/// therefore see no error and cannot tell a failed lookup from text that is really empty.
		/// </summary>
		public static string GetStaticString(StaticText.TextId key)
		{
			try
			{
				string text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(key);
				return text;
			}
			catch (System.Exception)
			{
				return string.Empty;
			}
		}
	}
}
