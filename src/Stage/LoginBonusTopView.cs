/*
 * Plain data holders for login bonus entries. Every field defaults to -1, or to an empty string
 * for type, when no value has been set.
 */
using UnityEngine;


namespace Stage
{
	/// <summary>
	/// ログインボーナスKEY群
	/// </summary>
	public class LoginBonusObjTotal
	{
		/// <summary>
		/// Total entries are keyed by days and carry no count fields.
		/// </summary>
		public int campaign_id= -1;
		public int days = -1;
		public int reward_type = -1;
		public int reward_id = -1;
		public int reward_value = -1;
	}
	/// <summary>
	/// Same fields as the campaign and special reward holders.
	/// </summary>
	public class LoginBonusObjFirst
	{
		public int campaign_id = -1;
		public int total_count = -1;
		public int rap = -1;
		public int count_num = -1;
		public string type = string.Empty;
		public int reward_type = -1;
		public int reward_id = -1;
		public int reward_value = -1;
	}
	/// <summary>
	/// Adds bg_rap to the shared field set.
	/// </summary>
	public class LoginBonusObjNormal
	{
		public int campaign_id = -1;
		public int total_count = -1;
		public int rap = -1;
		public int count_num = -1;
		public string type = string.Empty;
		public int reward_type = -1;
		public int reward_id = -1;
		public int reward_value = -1;
		public int bg_rap = -1;
	}
	/// <summary>
	/// Same field set as LoginBonusObjFirst.
	/// </summary>
	public class LoginBonusObjCampaign
	{
		public int campaign_id = -1;
		public int total_count = -1;
		public int rap = -1;
		public int count_num = -1;
		public string type = string.Empty;
		public int reward_type = -1;
		public int reward_id = -1;
		public int reward_value = -1;
	}
	/// <summary>
	/// Same field set as LoginBonusObjFirst.
	/// </summary>
	public class LoginBonusObjSpecialReward
	{
		public int campaign_id = -1;
		public int total_count = -1;
		public int rap = -1;
		public int count_num = -1;
		public string type = string.Empty;
		public int reward_type = -1;
		public int reward_id = -1;
		public int reward_value = -1;
	}
}
