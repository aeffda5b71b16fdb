/*
 * Builds a sign-up request from device, OS, app and resource version details, then reads the reply
 * headers to store viewer and user ids in Certification. SetParameter fills Params and must run
 * before the request is sent; Parse then handles the response.
 */
using UnityEngine;
using LitJson;

namespace Cute
{
	public class LoginTask : NetworkTask
	{
		public LoginTask()
		{
			type = ApiType.Type.SignUp;
		}

		public void SetParameter()
		{
            var param = new LoginPostParams();
			param.device_name = Toolbox.DeviceManager.GetModelName();
			param.client_type = Toolbox.DeviceManager.GetPlatform().ToString();
			param.os_version = Toolbox.DeviceManager.GetOsVersion();
			param.app_version = Toolbox.DeviceManager.GetAppVersionName();
			param.resource_version = Stage.StageUtil.GetResourcesVersionName();

			this.Params = param;
		}

		class LoginPostParams : PostParams
		{
			public string device_name = string.Empty;
			public string client_type = string.Empty;
			public string os_version = string.Empty;
			public string app_version = string.Empty;
			public string resource_version = string.Empty;
		}
		
		protected override int Parse()
		{
			JsonData headers = ResponseData["data_headers"];
			int resultCode = headers["result_code"].ToInt();

			// Any code other than 1 opens the maintenance popup and returns early, leaving stored
			// ids untouched.
			if (resultCode != 1)
			{
				SingletonMonoBehaviour<Stage.SceneManager>.instance.OpenMaintenancePopup("RC_MAINTENANCE",
																						 Stage.Popup.eButtonType.MAINTENANCE_TITLE, null);
				return resultCode;
			}

			int viewerId  = headers["viewer_id"].ToInt();
			int userId    = headers["user_id"].ToInt();

			string respUdid = headers["udid"].ToString();
			// Ids are stored only when the returned udid matches the local one.
			if(Certification.Udid == respUdid)
			{
				Certification.ViewerId = viewerId;
				Certification.UserId = userId;

				FoxPlugin.sendLtv ( 5801 ,Certification.ViewerId.ToString() );
			}
			
			return resultCode;
		}
	}
}
