/*
 * Builds the version-check request, adding campaign data when an app type is set and encoding the
 * device's root status in the parity of a random number.
 */
using System;
using UnityEngine;
using LitJson;
using Stage;


namespace Cute
{
	/// <summary>
	/// VersionCheck
	/// </summary>
	public class VersionCheckTask : BaseTask
	{
		/// <summary>コンストラクタ</summary>
		public VersionCheckTask () : 
			base ()
		{
			type = ApiType.Type.VersionCheck;
		}

		public void SetParameter()
		{
			CheckParams task_params = new CheckParams ();
			if (URLScheme.AppType != 0){
				task_params.campaign_data = URLScheme.CampaignData;
				task_params.app_type = URLScheme.AppType;
			}


			task_params.campaign_sign = Toolbox.DeviceManager.getSignature();

			// Unity's int Range excludes 100000, so rand is 0 to 99999; rand 7 gives 15 on a
			// rooted device and 14 otherwise.
			int rand = UnityEngine.Random.Range(0,100000);
			if(Toolbox.DeviceManager.isRootUser()){
				task_params.campaign_user = 2 * rand +1; //奇数
			}else{
				task_params.campaign_user = 2 * rand;  //偶数
			}

			Params = task_params;
		}

		private class CheckParams : PostParams
		{
			public int app_type;
			public string campaign_data = string.Empty;
			public string campaign_sign = string.Empty;
			public int campaign_user;
		}
	}
}
