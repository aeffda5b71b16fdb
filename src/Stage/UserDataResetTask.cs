/*
 * Debug task that asks the server to reset user data. It offers three parameter presets that
 * differ only in tutorial_step and potential_flg, and leaves the response to BaseTask.
 */
using Cute;
using System;
namespace Stage { 
	public class UserDataResetParam : BaseParam
	{
		public int add;
		public int tutorial_step;
		public int type;
		public int potential_flg;
	}
	public class UserDataResetTask : BaseTask
	{
		public UserDataResetTask()
		{
			this.type = ApiType.Type.DebugUserReset;
		}
		/// <summary>
		/// Both finish presets send tutorial_step 100, add 1 and type 3. This one sets
		/// potential_flg to 1, while SetParameterForFinish sends 0.
		/// </summary>
		public void SetParameterForFinishPotential()
		{
			UserDataResetParam userDataResetTaskParam = new UserDataResetParam();
			userDataResetTaskParam.add = 1;
			userDataResetTaskParam.tutorial_step = 100;
			userDataResetTaskParam.type = 3;
			userDataResetTaskParam.potential_flg = 1;
			this.Params = userDataResetTaskParam;
		}
		public void SetParameterForFinish()
		{
			UserDataResetParam userDataResetTaskParam = new UserDataResetParam();
			userDataResetTaskParam.add = 1;
			userDataResetTaskParam.tutorial_step = 100;
			userDataResetTaskParam.type = 3;
			userDataResetTaskParam.potential_flg = 0;
			this.Params = userDataResetTaskParam;
		}
		/// <summary>
		/// Same settings as SetParameterForFinish except the tutorial goes back to its first step,
		/// which the debug menu then saves locally.
		/// </summary>
		public void SetParameterForInit()
		{
			UserDataResetParam userDataResetTaskParam = new UserDataResetParam();
			userDataResetTaskParam.add = 1;
			// The tutorial enum is cast to its integer value for the request field.
			userDataResetTaskParam.tutorial_step = (int)TutorialDefine.eTutorialStep.Rule;
			userDataResetTaskParam.type = 3;
			userDataResetTaskParam.potential_flg = 0;
			this.Params = userDataResetTaskParam;
		}
		protected override int Parse()
		{
			// Adds no parsing of its own; both paths return the base result code.
			int num = base.Parse();
			if (num != 1)
			{
				return num;
			}
			return num;
		}
	}
}
