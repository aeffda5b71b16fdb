/*
 * Sends game requests described by NetworkTask objects and turns each encrypted server reply into
 * a JSON object for that task. It also picks the error, retry or quit popup for timeouts,
 * transport failures and server result codes. The public Connect first checks for a day rollover
 * against the stored connect stamp. If the day rolled over and the current view is not one of the
 * exempt ones, it opens the day-change popup, reports DayChanged and sends nothing. Otherwise it
 * attaches the callbacks, has the task build its headers and body, and runs the private Connect
 * coroutine, which owns the WWW request. Update runs a separate frame-timed watchdog that
 * StartTimeCount and StopTimeCount turn on and off.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using MsgPack;

namespace Cute
{
	public class NetworkManager : MonoBehaviour, IManager
	{
		/// <summary>
		/// Server result codes that get their own popup handling in the private Connect switch.
		/// </summary>
		public const int RESULT_CODE_SERVER_ERROR = 102;
		public const int RESULT_CODE_ACCOUNT_BLOCK_ERROR = 203;
		public const int RESULT_CODE_PROCESSED_ERROR = 213;
		/// <summary>
		/// Seconds; used both as the Update watchdog limit and as the WWW wait deadline.
		/// </summary>
		public const double TimeOut = 30.0;

		/// <summary>
		/// Unpacks the Base64-decoded reply bytes into a boxed dictionary before it is converted to
		/// JSON.
		/// </summary>
		public readonly BoxingPacker msgPacker = new BoxingPacker();
		/// <summary>
		/// Task currently in flight, read by the retry lambdas and the watchdog; it is set to null
		/// only after a reply with result code 1.
		/// </summary>
		protected NetworkTask task_;
		private float timer;
		private bool isCountTime = false;
		private bool isConnect = false;
		/// <summary>
		/// Server timestamp compared with the current server time to detect a day change; while it
		/// is 0 the day-change check is skipped.
		/// </summary>
		private long _connectStamp;

		public long connectStamp { set { _connectStamp = value; } }

		private void Start()
		{
			// Registers this instance so other code can reach it through Toolbox.
			Toolbox.NetworkManager = this;
		}

		private void OnDestroy()
		{
		}

		/// <summary>
		/// Watchdog: it only counts while StartTimeCount is active and Toolbox.BootGame exists. At
		/// about 0.016 s per frame it fires after roughly 1876 frames.
		/// </summary>
		private void Update()
		{
			if(isCountTime && Toolbox.BootGame != null)
			{
				timer += Time.deltaTime;
				if(timer > TimeOut)
				{
					// Resetting instead of stopping means the watchdog fires again every 30
					// seconds until StopTimeCount is called.
					timer = 0;
					Stage.SceneManager.instance.FinishConnectPlate();
					// Does nothing more if an error popup is already showing, so popups do not
					// stack.
					if(Stage.SceneManager.instance.IsErrorPopup() == false)
					{
                        // During a jewel purchase it shows the purchase timeout, reports TimeOut
                        // through the failure callback and clears the purchasing flag. In every
                        // other case it shows a generic error popup with a close button.
                        if(Payment.IsPurchasing && Stage.ShopBuyJewelSeqence.instance != null)
                        {
                            Stage.ShopBuyJewelSeqence.instance.OpenBuyTimeOut();
                            if(task_.CallbackOnFailure != null)
                            {
                                task_.CallbackOnFailure(NetworkTask.ResultCode.TimeOut);
                            }
                            Payment.IsPurchasing = false;
                        }
                        else
                        {
                            Stage.SceneManager.instance.OpenErrorPopup(
                                Stage.MasterDataManager.instance.GetStaticText(Stage.StaticText.TextId.ServerError9997),
                                Stage.MasterDataManager.instance.GetStaticText(Stage.StaticText.TextId.System0011),
                                Stage.Popup.eButtonType.CLOSE);
                        }
					}
				}
			}
		}

		/// <summary>
		/// Zeroing the timer gives each start a full TimeOut period.
		/// </summary>
		public void StartTimeCount()
		{
			isCountTime = true;
			timer = 0;
		}

		public void StopTimeCount()
		{
			isCountTime = false;
		}

		public bool IsReachability()
		{
			// True for any reachability except NotReachable.
			return Application.internetReachability == NetworkReachability.NotReachable ? false : true;
		}

		public System.Collections.IEnumerator Connect(NetworkTask task, Action<NetworkTask.ResultCode> callbackOnSuccess = null, Action<NetworkTask.ResultCode> callbackOnFailure = null, Action<int> callbackOnResultCodeError = null)
		{
			// When isConnect is false this waits one frame before going on; when it is true it
			// continues at once.
			if(!isConnect) yield return 0;

			//日付変更チェック
			bool isEnable = true;
			Stage.LocalData.TutorialData tutorialData = Stage.LocalData.instance.tutorialData;
			// The day-change check only applies once the tutorial is finished.
			if(tutorialData.step == Stage.TutorialDefine.eTutorialStep.Finish)
			{
				long beforeStamp = _connectStamp;
				long nowStamp = Stage.TimeUtil.GetServerTimeStamp();
				//0日前(時刻同期したばかり)なら変えない、1日前なら変える
				if(beforeStamp >= nowStamp)
				{
					beforeStamp = nowStamp;
				}
				if(_connectStamp > 0 && Stage.TimeUtil.IsSameDay(_connectStamp, nowStamp) == false)
				{
					Stage.StageSceneDefine.eViewId currentViewId = Stage.SceneManager.instance.GetCurrentViewId();
					switch(currentViewId)
					{
					// These views skip day-change handling, and the request is sent as normal.
					case Stage.StageSceneDefine.eViewId.Live_Single:
					case Stage.StageSceneDefine.eViewId.Live_Multi:
					case Stage.StageSceneDefine.eViewId.Live_Result_Evaluation:
					case Stage.StageSceneDefine.eViewId.BootMain:
					case Stage.StageSceneDefine.eViewId.Room_Mine:
                    case Stage.StageSceneDefine.eViewId.Medley_Live_Select:
                    case Stage.StageSceneDefine.eViewId.Medley_Break:
                    case Stage.StageSceneDefine.eViewId.Medley_Encore:
					case Stage.StageSceneDefine.eViewId.Party_Matching:
					case Stage.StageSceneDefine.eViewId.Party_Result:
                    case Stage.StageSceneDefine.eViewId.Tour_Break:
                    case Stage.StageSceneDefine.eViewId.NameCardTop:
                        //日付変更連絡を行わない
						break;
					default:
                        // A live with _isPinyaRandomSelect set also skips day-change handling.
                        if(Stage.TempData.instance.liveTemp._isPinyaRandomSelect) break; //Aqoursシークレットライブ(ピニャ参加)は無効
						//通信前に日付変更処理を行う必要があるのでここで処理
						//※結果には反映させる(初回ログイン時と同じ手法)
						Stage.TempData.instance.isDayChange = true;
						Stage.SceneManager.instance.OpenDayChangePopup();
						Stage.ShopHealStaminaSequence.CloseAll();
						Stage.SceneManager.instance.SetSceneTime(nowStamp);
						_connectStamp = nowStamp;
						if(callbackOnFailure != null)
						callbackOnFailure(NetworkTask.ResultCode.DayChanged);
						isEnable = false;
						break;
					}
				}
			}
			if(isEnable)
			{
				isConnect = true;
				task_ = null;
				task_ = task;
				// Callbacks are attached before the task prepares its headers and body, and all of
				// this must happen before the private Connect reads Url, Body and Header.
				task_.CallbackOnSuccess = callbackOnSuccess;
				task_.CallbackOnFailure = callbackOnFailure;
				task_.CallbackOnResultCodeError = callbackOnResultCodeError;
				task_.PrepareHeaders();
				task_.PreparePostData();
				// The caller's coroutine stays suspended until the whole exchange is over,
				// including popups and CheckResult.
				yield return StartCoroutine(Connect());
			}
		}

		/// <summary>
		/// Also used as the retry action in popups; a retry resends the already prepared task_
		/// without preparing it again.
		/// </summary>
		private System.Collections.IEnumerator Connect()
		{
            Stage.SceneManager.instance.StartConnectPlate();
			WWW www = new WWW(task_.Url, task_.Body, task_.Header);
			// Uses realtimeSinceStartup, so the deadline does not depend on timeScale or on the
			// Update watchdog timer.
			double endTime = Time.realtimeSinceStartup + TimeOut;
			while(!www.isDone && Time.realtimeSinceStartup < endTime)
			{
				yield return 0;
			}

			if(!www.isDone)
			{
				isConnect = false;
				//タイムアウト
				Stage.SceneManager.instance.FinishConnectPlate();

				string title = Stage.MasterDataManager.instance.GetStaticText(Stage.StaticText.TextId.ServerError9997);
				string message = Stage.MasterDataManager.instance.GetStaticText(Stage.StaticText.TextId.System0011);
				while(Stage.SceneManager.instance.IsErrorPopup()) yield return 0;
                // Gacha execution gets only a title button with no retry; every other task gets
                // retry or title.
                if(task_.GetType() == typeof(Stage.GachaExeTask))
                {
                    Stage.SceneManager.instance.OpenErrorPopup(title, message, Stage.Popup.eButtonType.TITLE, null, ISoftwareReset.SoftwareReset);
                }
                else
                {
					Stage.SceneManager.instance.OpenErrorPopup(title, message, Stage.Popup.eButtonType.RETRY_TITLE, 
                                                               ()=>{ StartCoroutine(Connect()); },ISoftwareReset.SoftwareReset);
                }
				// The failure callback runs right after the popup is opened, not after the player
				// picks a button.
				if(task_.CallbackOnFailure != null)
					task_.CallbackOnFailure(NetworkTask.ResultCode.TimeOut);
			}
			else if(string.IsNullOrEmpty(www.error) == false)
			{
				isConnect = false;
				//通信エラー
				Stage.SceneManager.instance.FinishConnectPlate();

				string title = Stage.MasterDataManager.instance.GetStaticText(Stage.StaticText.TextId.ServerError9997);
				string message = Stage.MasterDataManager.instance.GetStaticText(Stage.StaticText.TextId.ServerError0100);
				while(Stage.SceneManager.instance.IsErrorPopup()) yield return 0;
                if(task_.GetType() == typeof(Stage.GachaExeTask))
                {
                    Stage.SceneManager.instance.OpenErrorPopup(title, message, Stage.Popup.eButtonType.TITLE, null, ISoftwareReset.SoftwareReset);
                }
                else
                {
					Stage.SceneManager.instance.OpenErrorPopup(title, message, Stage.Popup.eButtonType.RETRY_TITLE,
                                                               ()=>{ StartCoroutine(Connect()); }, ISoftwareReset.SoftwareReset);
                }
				if(task_.CallbackOnFailure != null)
					task_.CallbackOnFailure(NetworkTask.ResultCode.Error);
			}
			else if(www.isDone)
			{
				isConnect = false;
				Stage.SceneManager.instance.FinishConnectPlate();
				
				//通信成功
				string decryptResponseData = CryptAES.decrypt(www.text);
				byte[] binaryData = Convert.FromBase64String(decryptResponseData);

				IDictionary<string, object> data = msgPacker.Unpack(binaryData) as IDictionary<string, object>;
				string jsonString = LitJson.JsonMapper.ToJson(data);
				task_.SetResponseData(
					LitJson.JsonMapper.ToObject(jsonString)
				);

				// A value of 1 means success; any other value is treated as a server-side error.
				int resultCode = task_.ResponseData["data_headers"]["result_code"].ToInt();
                if(resultCode != 1)
                {
                    // Every non-success code tears down the SocketIOManager if one exists.
                    DestroySocketIOManager();

                    while(Stage.SceneManager.instance.IsErrorPopup()) yield return 0;

                    string title = Stage.MasterDataManager.instance.GetStaticText(Stage.StaticText.TextId.ServerError9997);
                    string message = Stage.MasterDataManager.instance.GetStaticText(Stage.StaticText.TextId.ServerError0200)
                        + System.Environment.NewLine
                        + string.Format(Stage.MasterDataManager.instance.GetStaticText(Stage.StaticText.TextId.ServerError9998), resultCode);

                    // Codes listed in SkipCuteServerCheckResultCode get no popup here, which
                    // leaves them to the task's CheckResult.
                    if(!Stage.SkipCuteServerCheckResultCode.IsHaving(resultCode))
                    {
                        switch(resultCode)
                        {
                        case Cute.NetworkManager.RESULT_CODE_SERVER_ERROR:
                            // A server error offers only a return to title through a software
                            // reset.
                            Stage.SceneManager.instance.OpenErrorPopup(title, message, Stage.Popup.eButtonType.TITLE, null, ISoftwareReset.SoftwareReset);
                            break;
                        // Account block: on confirm it records the ban locally, saves it and quits
                        // the application.
                        case Cute.NetworkManager.RESULT_CODE_ACCOUNT_BLOCK_ERROR:
                            // アプリ起動中にユーザ操作を受け付けない全画面を表示し、OKでアプリ終了（HOMEに戻る）
                            title = Stage.MasterDataManager.instance.GetStaticText(Stage.StaticText.TextId.ServerError9996);
                            message = Stage.MasterDataManager.instance.GetStaticText(Stage.StaticText.TextId.ServerError0203);
                            Stage.SceneManager.instance.OpenErrorPopup(title, message, Stage.Popup.eButtonType.APP_QUIT
                                                                       , null, ()=>{ 
                                //BAN状態を記録する
                                Stage.LocalData.AccountData accountData = Stage.LocalData.instance.accountData;
                                accountData.isBan = true;
                                accountData.Save();
                                Application.Quit();
                            }
                                                                       );
                            break;
                        case Cute.NetworkManager.RESULT_CODE_PROCESSED_ERROR:
                            title = Stage.MasterDataManager.instance.GetStaticText(Stage.StaticText.TextId.ServerError9997);
                            // The message key is built from the code padded to four digits, so 213
                            // looks up "ServerError0213".
                            message = Stage.MasterDataManager.instance.GetStaticTextUnsafeFromString("ServerError" + resultCode.ToString("D4"));
                            Stage.SceneManager.instance.OpenErrorPopup(title, message, Stage.Popup.eButtonType.TITLE, null, ISoftwareReset.SoftwareReset);
                            break;
                        default:
                            title = Stage.MasterDataManager.instance.GetStaticText(Stage.StaticText.TextId.ServerError9997);
                            message = Stage.MasterDataManager.instance.GetStaticText(Stage.StaticText.TextId.ServerError0200)
                                    + System.Environment.NewLine
                                    + string.Format(Stage.MasterDataManager.instance.GetStaticText(Stage.StaticText.TextId.ServerError9998), resultCode);
                            // Any other code offers a retry of the same task or a return to title.
                            Stage.SceneManager.instance.OpenErrorPopup(title, message, Stage.Popup.eButtonType.RETRY_TITLE, 
                                                                       ()=>{ StartCoroutine(Connect()); },ISoftwareReset.SoftwareReset);
                            break;
                        }
                    }
                }

                while(Stage.SceneManager.instance.IsErrorPopup()) yield return 0;

                bool checkResultDone = false;
                // CheckResult signals completion through this callback, and the flag is polled
                // each frame.
                task_.CheckResult(() => checkResultDone = true);
                while(!checkResultDone) yield return 0;

                // Only success clears task_ and resets the locally saved ban flag to false.
                if(resultCode == 1)
                {
                    //コンプリート処理
                    task_ = null;
                    Stage.LocalData.AccountData accountData = Stage.LocalData.instance.accountData;
                    accountData.isBan = false;
                    accountData.Save();
                }
			}
		} 
		
		/// <summary>
		/// Debug用 送信データの確認
		/// </summary>
		void debugAll(object common)
		{
			// Recursively walks values whose exact type is Dictionary<string, object> or
			// List<object>, and ignores every other value. It produces no output itself.
			if(common == null)return;
			
			Type type = common.GetType();
			if(type == typeof(Dictionary<string, object>))
			{
				Dictionary<string, object> dic =  common as Dictionary<string, object>;
				foreach(string key in dic.Keys)
					debugAll(dic[key]);
			}
			if(type == typeof(List<object>))
			{
				List<object> list = common as List<object>;
				foreach(var obj in list)
					debugAll(obj);
			}
		}

        public void CreateSocketIOManager()
        {
            // Loads the SocketIOManager prefab from Resources as a sibling of this object, but
            // only when no instance exists yet.
            if(Stage.SocketIOManager.IsInstanceEmpty())
            {
                GameObject obj = 
                    NGUITools.AddChild(this.gameObject.transform.parent.gameObject, Resources.Load("Prefabs/Managers/SocketIOManager") as GameObject);
            }
        }

        public void DestroySocketIOManager()
        {
            // Destroys the SocketIOManager's GameObject when one exists; with no instance it does
            // nothing.
            if(!Stage.SocketIOManager.IsInstanceEmpty())
            {
                GameObject.Destroy( Stage.SocketIOManager.instance.gameObject );
            }
        }
	}
}
