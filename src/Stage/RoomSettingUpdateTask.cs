/// <summary>
/// RoomSettingUpdateTask.
/// </summary>
using System;

namespace Stage
{
	/// <summary>
	/// Sends a room name change, a main-room flag change or both. After a successful parse, it
	/// hands the kind that was sent to an optional callback.
	/// </summary>
	public class RoomSettingUpdateTask : BaseTask
	{
		/// <summary>
		/// There are three param shapes so that the request carries only the fields being changed.
		/// SetParameter picks one of them and records the matching kind.
		/// </summary>
		public class RoomSettingUpdateAllTaskParam : BaseParam
		{
			public int room_id;
			public string name;
			public int main_flag;
			public int storage_diff_enabled;
		}
		public class RoomSettingUpdateNameTaskParam : BaseParam
		{
			public int room_id;
			public string name;
			public int storage_diff_enabled;
		}
		public class RoomSettingUpdateMainFlagTaskParam : BaseParam
		{
			public int room_id;
			public int main_flag;
			public int storage_diff_enabled;
		}

		public enum eSetParamType
		{
			NAME_ONLY,
			MAIN_SETTING_ONLY,
			NAME_AND_MAIN
		}

		private eSetParamType _setParamType;
		/// <summary>
		/// Optional. While it is null, a successful parse does nothing further.
		/// </summary>
		private Action<eSetParamType> CallbackOnSuccessPopup;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public RoomSettingUpdateTask()
		{
			type = ApiType.Type.RoomUpdateSetting;
			_setParamType = eSetParamType.NAME_AND_MAIN;
			CallbackOnSuccessPopup = null;
		}

		public void SetCallbackPopupCreate(Action<eSetParamType> callbackOnSucces)
		{
			CallbackOnSuccessPopup = callbackOnSucces;
		}

		/// <summary>
		/// パラメータ設定
		/// </summary>
		public void SetParameter(string name, int main_flag, int roomId = -1)
		{

			// A roomId of -1 means the current room held by RoomDataManager.
			if (roomId == -1)
			{
				roomId = RoomSingleton<RoomDataManager>.instance.roomId;
			}

			// An empty name sends only main_flag, whatever its value. A non-empty name with
			// main_flag 0 sends only the name. For example, ("A", 0) gives NAME_ONLY, ("", 1)
			// gives MAIN_SETTING_ONLY and ("A", 1) gives NAME_AND_MAIN.
			if (name != string.Empty)
			{
				if (main_flag != 0)
				{
					RoomSettingUpdateAllTaskParam taskParam = new RoomSettingUpdateAllTaskParam();

					taskParam.room_id = roomId;
					taskParam.name = name;
					taskParam.main_flag = main_flag;
					taskParam.storage_diff_enabled = (int)SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseNewProcState;

					Params = taskParam;
					_setParamType = eSetParamType.NAME_AND_MAIN;
				}
				else
				{
					RoomSettingUpdateNameTaskParam taskParam = new RoomSettingUpdateNameTaskParam();

					taskParam.room_id = roomId;
					taskParam.name = name;
					taskParam.storage_diff_enabled = (int)SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseNewProcState;

					Params = taskParam;
					_setParamType = eSetParamType.NAME_ONLY;
				}
			}
			else
			{
				RoomSettingUpdateMainFlagTaskParam taskParam = new RoomSettingUpdateMainFlagTaskParam();

				taskParam.room_id = roomId;
				taskParam.main_flag = main_flag;
				taskParam.storage_diff_enabled = (int)SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseNewProcState;

				Params = taskParam;
				_setParamType = eSetParamType.MAIN_SETTING_ONLY;
			}
		}

		/// <summary>
		/// パース
		/// </summary>
		protected override int Parse()
		{
			// The callback is reached only when the base parse returns 1.
			int ret = base.Parse();
			if (ret != 1)
			{
				return ret;
			}

			CreateResultPopup();

			return ret;
		}

		private void CreateResultPopup()
		{
			if (CallbackOnSuccessPopup == null)
				return;

			CallbackOnSuccessPopup(_setParamType);
		}
	}

}
