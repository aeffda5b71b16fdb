/*
 * Debug API task that asks the server to add presents by sending exec_num. All response handling
 * is left to BaseTask.
 */
using Cute;
using System;
namespace Stage { 
	public class DebugAddPresentTask : BaseTask
	{
		public class DebugAddPresentTaskParam : BaseParam
		{
			public int exec_num;
		}
		public DebugAddPresentTask()
		{
			this.type = ApiType.Type.DebugAddPresent;
		}
		public void SetParameter(int num = 0)
		{
			// The default 0 becomes 1000, so SetParameter() sends exec_num 1000. Any other value
			// is sent unchanged.
			if (num == 0)
			{
				num = 1000;
			}
			DebugAddPresentTask.DebugAddPresentTaskParam debugAddPresentTaskParam = new DebugAddPresentTask.DebugAddPresentTaskParam();
			debugAddPresentTaskParam.exec_num = num;
			this.Params = debugAddPresentTaskParam;
		}
		protected override int Parse()
		{
			// Only BaseTask's handling applies; both paths return the base result code.
			int num = base.Parse();
			if (num != 1)
			{
				return num;
			}
			return num;
		}
	}
}
