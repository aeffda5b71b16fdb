/*
 * Holds one friend message as public fields, all set by the constructor: ids, the text, an integer
 * state and three timestamps.
 */
using UnityEngine;
using System;

namespace Stage
{
	public class FriendMessageData
	{
		public int _mailId = 0;
		public int _viewerId = 0;
		public int _sendId = 0;
		public string _message = string.Empty;
		public int _state = 0;
		/// <summary>
		/// Before construction the timestamps default to DateTime.MinValue and the text to empty;
		/// the constructor replaces all eight fields.
		/// </summary>
		public DateTime _createTime = DateTime.MinValue;
		public DateTime _updateTime = DateTime.MinValue;
		public DateTime _deleteTime = DateTime.MinValue;

		public FriendMessageData(int mailId,
		                         int viewerId,
		                         int sendId,
		                         string message,
		                         int state,
		                         DateTime createTime,
		                         DateTime updateTime,
		                         DateTime deleteTime
		                        )
		{
			_mailId = mailId;
			_viewerId = viewerId;
			_sendId = sendId;
			_message = message;
			_state = state;
			_createTime = createTime;
			_updateTime = updateTime;
			_deleteTime = deleteTime;
		}
	}
}
