/*
 * Plain data shapes for network payloads: a response header with a result code, ids, session and
 * resource-download fields, a shop lineup entry, a post body, and two responses that pair a header
 * with a string array.
 */
using System;

namespace Cute{
	public class Header
	{
		/// <summary>
		/// Private setters limit assignment to code inside the class or to reflection, so callers
		/// can only read these values.
		/// </summary>
		public int result_code { get; private set; }
		public int viewer_id { get; private set; }
		public string udid { get; private set; }
		public string sid { get; private set; }
		public string required_res_ver { get; private set; }
		public Header.DownloadList download_list { get; private set; }
		public string download_url { get; private set; }
		public int servertime { get; private set; }

		public class DownloadList
		{
			public string all { get; private set; }
			public string test_01 { get; private set; }
		}
	}

	public class MasterShopLineup
	{
		public string store_product_id { get; private set; }
		public string name { get; private set; }
		public string text { get; private set; }
		public uint price { get; private set; }
		public uint entity_group_id { get; private set; }
		public DateTime start_time { get; private set; }
		public DateTime end_time { get; private set; }
	}

	public class PostParams
	{
		/// <summary>
		/// Both fields default to empty strings rather than null.
		/// </summary>
		public string viewer_id = string.Empty;
		public string timezone = string.Empty;
	}
	public class LoginResponse
	{
		public Header data_headers { get; private set; }
		public string[] data { get; private set; }
	}
	public class MemcachedClareResponse
	{
		public Header data_headers { get; private set; }
		public string[] data { get; private set; }
	}



}
