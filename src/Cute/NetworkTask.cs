using System;
using System.Collections.Generic;
using System.Text;
using LitJson;
using MessagePack;

namespace Cute
{
	/// <summary>
	/// Base of every server task. NetworkManager.Connect sets the callbacks, calls PrepareHeaders
	/// and PreparePostData, posts Body with Header to Url, gives the decoded reply to
	/// SetResponseData and then calls CheckResult, which runs Parse and the callbacks.
	/// The request body is encoded as the reply is: the parameters as JSON, packed with
	/// MessagePack, in Base64, encrypted with CryptAES.encrypt.
	/// </summary>
	public class NetworkTask
	{
		/// <summary>
		/// What the callbacks are given. OK, SUCCESS and Success are one value: a reply whose
		/// result code is RESULT_OK.
		/// </summary>
		public enum ResultCode
		{
			OK = RESULT_OK,
			SUCCESS = RESULT_OK,
			Success = RESULT_OK,
			Error,
			TimeOut,
			DayChanged,
			/// <summary>The tour's close code, whose popup TourBreak shows as BaseTask does for it.</summary>
			APP_ERROR = Stage.LiveDefine.ERROR_CODE_TOUR_CLOSE,
		}

		/// <summary>Result code of a successful reply (data_headers.result_code).</summary>
		public const int RESULT_OK = 1;

		/// <summary>Key of the reply's data block.</summary>
		public const string STR_DATA = "data";

		public ApiType.Type type;
		public PostParams Params;

		public Action<ResultCode> CallbackOnSuccess;
		public Action<ResultCode> CallbackOnFailure;
		public Action<int> CallbackOnResultCodeError;

		private JsonData responseData;
		private byte[] body;
		private Dictionary<string, string> header;

		public JsonData ResponseData
		{
			get { return responseData; }
		}

		public string Url
		{
			get { return CustomPreference.GetApplicationServerURL() + ApiType.GetPath(type); }
		}

		public byte[] Body
		{
			get { return body; }
		}

		public Dictionary<string, string> Header
		{
			get { return header; }
		}

		public void SetResponseData(JsonData data)
		{
			responseData = data;
		}

		/// <summary>
		/// The session id and the device id go in the headers; the server echoes the udid in
		/// data_headers (LoginTask checks it).
		/// </summary>
		public virtual void PrepareHeaders()
		{
			header = new Dictionary<string, string>();
			header["Content-Type"] = "application/octet-stream";
			header["SID"] = Certification.SessionId;
			header["UDID"] = Certification.Udid;
		}

		/// <summary>
		/// Fills viewer_id and timezone, which every request carries, and encodes the parameters
		/// into Body. A task that sets no parameters sends only these two.
		/// </summary>
		public virtual void PreparePostData()
		{
			if (Params == null)
			{
				Params = new PostParams();
			}
			Params.viewer_id = Certification.ViewerId.ToString();
			TimeSpan offset = TimeZoneInfo.Local.GetUtcOffset(DateTime.Now);
			Params.timezone = (offset < TimeSpan.Zero ? "-" : "+") + offset.ToString("hh\\:mm");

			string json = JsonMapper.ToJson(Params);
			byte[] packed = MessagePackSerializer.ConvertFromJson(json);
			body = Encoding.UTF8.GetBytes(CryptAES.encrypt(Convert.ToBase64String(packed)));
		}

		/// <summary>
		/// Reads the reply and returns its result code; RESULT_OK means success. Tasks override
		/// it to take what they need from ResponseData.
		/// </summary>
		protected virtual int Parse()
		{
			return (int)ResponseData["data_headers"]["result_code"];
		}

		/// <summary>
		/// Runs Parse, then CallbackOnSuccess for RESULT_OK or CallbackOnResultCodeError with the
		/// code for any other result, then onFinish. A transport failure never gets here:
		/// NetworkManager calls CallbackOnFailure for it.
		/// </summary>
		public void CheckResult(Action onFinish)
		{
			int resultCode = Parse();
			if (resultCode == RESULT_OK)
			{
				if (CallbackOnSuccess != null)
				{
					CallbackOnSuccess(ResultCode.SUCCESS);
				}
			}
			else if (CallbackOnResultCodeError != null)
			{
				CallbackOnResultCodeError(resultCode);
			}
			if (onFinish != null)
			{
				onFinish();
			}
		}
	}
}
