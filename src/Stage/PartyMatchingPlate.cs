/*
 * Shows one party member in the matching view. SetUserData picks the own or other-user frame,
 * writes the tagged name, level and small card icon, and stores the plate index used by the card
 * icon callbacks. Init prepares the embedded PartyStamp and the prepared caption. It must run
 * before PlayStampAnimation, because the stamp's animation player and texture cache are built
 * there. The prepared frame is shown, faded and queried separately, and IsFinishCoolStamp exposes
 * the stamp's cooldown.
 */
using UnityEngine;

namespace Stage
{
	public class PartyMatchingPlate : MonoBehaviour
	{
		private const string 				CARD_ICON_PATH 					= "Card/{0}/card/card_{0}_s";
		private const string 				RICH_TEXT_OTHER_USER_COLOR		= "[2D2D2D]";
		private const string 				RICH_TEXT_OWN_COLOR				= "[D33D98]";
		private const string				RICH_TEXT_COLOR_CLOSER			= "[-]";
		/// <summary>
		/// Entry index into the EventMulti master string category, used for the prepared caption.
		/// </summary>
		private const int					INDEX_STR_PREPARED			= 25;

		[SerializeField] private UITexture				_cardIcon;
		[SerializeField] private CardIcon				_cardIconClass;
		[SerializeField] private UILabel				_producerNameLabel;
		[SerializeField] private UILabel 				_producerLevelLabel;
		[SerializeField] private GameObject				_otherUserFrame;
		[SerializeField] private GameObject				_ownFrame;
		[SerializeField] private PartyStamp				_stampClass;
		[SerializeField] private UISprite				_preparedFrame;
		[SerializeField] private UILabel				_preparedText;

		private	int									_index;
		
		public int index
		{
			get { return _index; }
		}

		#region unity method
		private void Start()
		{
			_cardIconClass.isAutoBlink = false;
		}
		#endregion unity method

		#region interface

		public void Init()
		{
			_stampClass.Init();
			
			MasterString	master	= SingletonMonoBehaviour< MasterDataManager>.instance.masterString; 
			_preparedText.text		= master.GetText( MasterString.eCategory.EventMulti, INDEX_STR_PREPARED);
		}

		public void SetUserData( TempData.LiveTempData.PartyUserInfo userInfo, int index = 0, bool isMine = false)
		{
			_index						= index;
			string					userName	= string.Empty;
			WorkCardData.CardData	cardData	= userInfo.cardData;

			// Exactly one of the two frames is left active, so a reused plate never shows both.
			if( isMine == true)
			{
				_ownFrame.SetActive( true);
				_otherUserFrame.SetActive( false);
				userName					= RICH_TEXT_OWN_COLOR + userInfo.userName + RICH_TEXT_COLOR_CLOSER;
			}
			else
			{
				_ownFrame.SetActive( false);
				_otherUserFrame.SetActive( true);
				userName					= RICH_TEXT_OTHER_USER_COLOR + userInfo.userName + RICH_TEXT_COLOR_CLOSER;
			}
			
			_producerNameLabel.text	= userName;
			_producerLevelLabel.text	= userInfo.userLevel.ToString();
			
			_cardIcon.mainTexture	= SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject( string.Format(
				CARD_ICON_PATH, cardData.GetCardId()), true, false) as Texture2D;
			_cardIconClass.serialId	= 1;
			// The card index mirrors the plate index, so the wrapped callbacks report which plate
			// was touched.
			_cardIconClass.cardIndex = _index;
		}

		public virtual void SetCardIconCallbackOnPress(System.Action<int> callback)
		{
			_cardIconClass.CallbackOnPress = (int index, int serialId) => 
			{
				callback(index);
			};
		}

		public virtual void SetCardIconCallbackOnClick(System.Action<int> callback)
		{
			_cardIconClass.CallbackOnClickIndex = (int index) => 
			{
				callback(index);
			};
		}

		public void SetFrameAlpha( float alpha)
		{
			// Changes only the prepared frame's alpha, not the rest of the plate.
			_preparedFrame.alpha	= alpha;
		}

		public void SetPrepared( bool isActive)
		{
			_preparedFrame.gameObject.SetActive( isActive);
		}

		public bool IsPreparedActive()
		{
			// activeSelf reflects the frame's own flag as set by SetPrepared and ignores whether a
			// parent is inactive.
			return _preparedFrame.gameObject.activeSelf;
		}

		public bool IsFinishCoolStamp()
		{
			// False from a stamp start until its one-second cooldown passes or its end motion is
			// reached.
			return _stampClass.isFinishCool;
		}

		public void PlayStampAnimation( int id)
		{
			// Passes no texture, so PartyStamp takes it from its cache or loads it from the master
			// path.
			_stampClass.StartAnimation( id, null);
		}
		#endregion interface
	}
}
