/*
 * Base for socket tasks: it owns the outgoing payload dictionary and the namespace, and connects
 * when constructed. It also offers helpers that stamp a request uri and send the payload.
 * Subclasses override OnRecvData to consume replies. CheckResultCode maps a result code either to
 * success or to an error popup followed by teardown of the socket manager.
 */
using UnityEngine;
using System.Collections.Generic;
using Cute;
using LitJson;

namespace Stage
{
	public class SocketIOBaseTask
	{
		protected SocketIODefine.eNameSpaceType _nameSpaceType = SocketIODefine.eNameSpaceType.ROOT;

		protected string _nameSpace = string.Empty;
		public string eventName { get; set; }
		/// <summary>
		/// Reused for every request: each subclass Emit method clears it, calls SetURI and adds its
		/// own fields before sending.
		/// </summary>
		protected Dictionary<string, object> _sendData;

		/// <summary>
		/// Looks up the namespace string for the given type and asks SocketIOManager to connect to
		/// it, so every new task does this.
		/// </summary>
		public SocketIOBaseTask(SocketIODefine.eNameSpaceType nsType = SocketIODefine.eNameSpaceType.ROOT)
		{
			_sendData = new Dictionary<string, object>();
			_nameSpaceType = nsType;
			_nameSpace = SocketIODefine.namespaceList[_nameSpaceType];
			SocketIOManager.instance.Connect(_nameSpace);
		}

        /// <summary>
        /// Returns true for accepted codes and false otherwise. Code 700 is accepted before
        /// anything else is checked. With no SocketIOManager instance, every other code returns
        /// false with no popup or teardown. Any other code except 203 opens a popup and then
        /// destroys the socket manager before returning false.
        /// </summary>
        public bool CheckResultCode(int resultCode)
        {
            if (resultCode == 700)
            {
                return true;
            }

            if (SingletonMonoBehaviour<Cute.SocketIOManager>.IsInstanceEmpty())
            {
                return false;
            }

            MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
            switch (resultCode)
            {
                case 203:
                    return true;

                case 101:
                    string title97 = masterDataManager.GetStaticText(StaticText.TextId.System0025);
                    string message98 = masterDataManager.GetStaticText(StaticText.TextId.System0026);

                    SocketIOManager.instance.OpenErrorPopup(title97, message98, true, Popup.eButtonType.OK, null);
                    break;

                case 1002:
                    string title106 = masterDataManager.GetStaticText(StaticText.TextId.System0105);
                    string message106 = masterDataManager.GetStaticText(StaticText.TextId.System0107);

                    // The popup callback clears the party play data in both stores and then
                    // switches to the party top view.
                    SocketIOManager.instance.OpenErrorPopup(title106, message106, true, Popup.eButtonType.EVENTTOP, () => 
                    {
                        var livePlay = SingletonMonoBehaviour<LocalData>.instance.livePlay;
                        livePlay.ResetPartyPlayData(false);
                        livePlay.Reset();

                        if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                        {
                            var localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
                            localLiveData.ResetPartyPlayData(false);
                            localLiveData.Reset();
                        }
                        SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Party_Top, true);
                    });
                    break;
                    
                case 1001:
                case 1003:
                case 1004:
                case 1005:
                case 204:
                    string title100 = masterDataManager.GetStaticText(StaticText.TextId.System0105);
                    string message100 = masterDataManager.GetStaticText(StaticText.TextId.System0047);

                    SocketIOManager.instance.OpenErrorPopup(title100, message100, false, Popup.eButtonType.OK, null);
                    break;

                default:
                    string titleValue = masterDataManager.GetStaticText(StaticText.TextId.System0005);
                    string messageValue = masterDataManager.GetStaticText(StaticText.TextId.System0047);

                    SocketIOManager.instance.OpenErrorPopup(titleValue, messageValue, true, Popup.eButtonType.OK, null);
                    break;
                
            }
            // Reached by every failing code that opened a popup; the manager is destroyed right
            // after the popup is opened, not when it is closed.
            Cute.Toolbox.NetworkManager.DestroySocketIOManager();
            return false;
        }

		/// <summary>
		/// The default handler accepts any reply and changes nothing.
		/// </summary>
		public virtual bool OnRecvData(SocketIODefine.eResponseUri uri, int userId, LitJson.JsonData responseData)
		{
			return true;
		}

		protected void SetURI( SocketIODefine.eRequestUri reqUri )
		{
			// Dictionary.Add throws if "uri" is already present, so the payload must be cleared
			// before each request.
			_sendData.Add("uri", (int)reqUri);
		}

		protected void Emit( string eventName )
		{
			SocketIOManager.instance.EmitData(eventName, _sendData);
		}

		protected void EmitAck( string eventName )
		{
			SocketIOManager.instance.EmitAckData(eventName, _sendData);
		}
	}
}
