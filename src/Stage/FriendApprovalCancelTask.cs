/*
 * Sends a request to cancel a friend approval for the given friend id; on success, Parse changes
 * no local data and returns the base result.
 */
using System;
namespace Stage
{
	public class FriendApprovalCancelTask : BaseTask
	{
		public FriendApprovalCancelTask()
		{
			this.type = ApiType.Type.FriendApprovalCancel;
		}
		/// <summary>
		/// This sets the only request field, so it must be called before the request is sent.
		/// </summary>
		public void SetParameter(int friend_id)
		{
			FriendApprovalCancelTask.FriendApprovalCancelTaskParam friendApprovalCancelTaskParam = new FriendApprovalCancelTask.FriendApprovalCancelTaskParam();
			friendApprovalCancelTaskParam.friend_id = friend_id;
			this.Params = friendApprovalCancelTaskParam;
		}
		protected override int Parse()
		{
			int num = base.Parse();
			if (num != 1)
			{
				return num;
			}
			return num;
		}
		public class FriendApprovalCancelTaskParam : BaseParam
		{
			public int friend_id;
		}
	}
}
