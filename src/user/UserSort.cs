namespace user
{
	/// <summary>
	/// Sort of the user's cards.
	/// </summary>
	public class UserSort
	{
		/// <summary>
		/// The parameter sort of the member sort popup (MemberPopupSort), which indexes its
		/// parameter buttons; the code shows no numbers.
		/// </summary>
		public enum ORDER_TYPE
		{
			ORDER_TYPE_TOTAL,
			ORDER_TYPE_POWER,
			ORDER_TYPE_RECOMMEND,
			ORDER_TYPE_SET,
			ORDER_TYPE_PROMOVE_TIME,
		}
	}
}
