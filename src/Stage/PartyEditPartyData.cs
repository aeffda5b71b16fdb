namespace Stage
{
	public class PartyEditPartyData
	{
		/// <summary>
		/// The card parameter a list is sorted by, as LiveDefine.eParameterSortType numbers it:
		/// NONE is no sort yet, APPEAL the total appeal.
		/// </summary>
		public enum eCardBaseParameter
		{
			NONE = (int)LiveDefine.eParameterSortType.None,
			APPEAL = (int)LiveDefine.eParameterSortType.TotalParameter,
		}
	}
}
