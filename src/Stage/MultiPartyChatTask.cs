/*
 * Sends a chosen chat message id to the party on the root "chat" event. Incoming chat messages
 * change nothing and return true.
 */
using LitJson;

namespace Stage
{
	public class MultiPartyChatTask : SocketIOBaseTask
	{
		public MultiPartyChatTask() : base( SocketIODefine.eNameSpaceType.ROOT )
		{
			eventName = "chat";
		}

		public override bool OnRecvData( SocketIODefine.eResponseUri uri, int userId, JsonData responseData )
		{
			switch ( uri ) {
				// チャットメッセージ送信
				case SocketIODefine.eResponseUri.PARTY_CHAT_MESSAGE:
					{
					} break;
			}

			return true;
		}


		public void EmitMessageId( int messageId )
		{
			_sendData.Clear();
			// The payload holds only message_id, and Clear drops keys left by an earlier emit.
			_sendData.Add( "message_id", messageId );

			SetURI( SocketIODefine.eRequestUri.PARTY_CHAT_MESSAGE );
			Emit( eventName );
		}
	}
}
