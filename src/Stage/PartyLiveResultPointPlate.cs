/*
 * Drives one party member's plate on the live result screen. SetUserData fills in the name, frame,
 * card icon and friend button state, and sets the point count-up to run from the earlier event
 * point to that point plus the added amount. StartPointTextAnimation then runs the count-up, and
 * when it ends _pointTextAnimeCallBack fires at most once until Init is called again. Init has to
 * run first: until then the one-shot flag is false and the finish notification is never raised.
 * The contribution rank, or the no-contribution text, is likewise applied once per Init, and
 * SetNotConnectObj shows the not-connected overlay together with the no-contribution text.
 */
using UnityEngine;

namespace Stage
{
	public class PartyLiveResultPointPlate : MonoBehaviour
	{
		private const string 				CARD_ICON_PATH 					= "Card/{0}/card/card_{0}_m";
		private const string 				RICH_TEXT_OTHER_USER_COLOR		= "[2D2D2D]";
		private const string 				RICH_TEXT_OWN_COLOR				= "[D33D98]";
		private const string				OWN_FRAME_NAME					= "ev_400_frame_10";
		private const string 				CONTRIBUTION_NAME				= "ev_400_icon_rank_{0:D2}";
		private const string				RICH_TEXT_COLOR_CLOSER			= "[-]";
		private const StaticText.TextId	STATIC_TEXT_REQUEST_BUTTON_TEXT	= StaticText.TextId.LiveResult0017;
		private const StaticText.TextId STATIC_TEXT_ADD					= StaticText.TextId.LiveResult0047;
		
		/// <summary>
		/// Entry index into the EventMulti master string category, used for the no-contribution
		/// label.
		/// </summary>
		private const int				INDEX_STR_NON_CONTRIBUTE		= 17;

		public delegate void OnAnimeFinishNotification();

		[SerializeField] private UITexture					_cardIcon;
		[SerializeField] private CardIcon					_cardIconClass;
		[SerializeField] private UILabel					_producerNameLabel;
		[SerializeField] private UISprite					_userFrame;
		[SerializeField] private LiveResultTextAnime		_pointTextAnime;
		[SerializeField] private UILabel					_addPointLabel;
		[SerializeField] private StageButton2D				_friendRequestButton;
		[SerializeField] private UILabel					_friendRequestButtonLabel;

		[SerializeField] private UISprite					_contributionRank;
		[SerializeField] private UILabel					_nonContributionLabel;
		[SerializeField] private GameObject					_nonConnectObj;

		private	int									_index;
		private TempData.LiveTempData.PartyUserInfo	_userInfo;

		public int index
		{
			get { return _index; }
		}
		/// <summary>
		/// Raised from FinishPointTextAnimation at most once per Init; if it is left null, the
		/// finish is ignored.
		/// </summary>
		public OnAnimeFinishNotification 		_pointTextAnimeCallBack;
		private bool							_pointCallBackPlayFlag;
		/// <summary>
		/// Once true, further SetContributionRank calls are ignored until Init clears it.
		/// </summary>
		private bool							_isSetContribution;

		#region unity method
		private void Start()
		{
			_cardIconClass.isAutoBlink = false;
		}
		#endregion unity method

		#region interface

		public void Init()
		{
			_pointCallBackPlayFlag = true;
			_pointTextAnime.Init();
			_isSetContribution = false;
		}

		/// <summary>
		/// For another user the friend button stays visible but disabled until
		/// SetEnableFriendButton turns it on; on the caller's own plate it is hidden. Example:
		/// eventPoint 1200 and addEventPoint 300 make the text count from 1200 to 1500.
		/// </summary>
		public void SetUserData( TempData.LiveTempData.PartyUserInfo userInfo, int index = 0, bool isMine = false)
		{
			_index		= index;
			_userInfo	= userInfo;
			string					userName	= string.Empty;
			WorkCardData.CardData	cardData	= userInfo.cardData;
			
			if( isMine == true)
			{
				_userFrame.spriteName		= OWN_FRAME_NAME;
				userName					= RICH_TEXT_OWN_COLOR + userInfo.userName + RICH_TEXT_COLOR_CLOSER;
				_friendRequestButton.gameObject.SetActive( false);
			}
			else
			{
				userName					= RICH_TEXT_OTHER_USER_COLOR + userInfo.userName + RICH_TEXT_COLOR_CLOSER;
				_friendRequestButton.isEnabled			= false;
				_friendRequestButtonLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( STATIC_TEXT_REQUEST_BUTTON_TEXT);
			}
			
			// Clears any not-connected overlay left from earlier data; SetNotConnectObj turns it
			// back on.
			_nonConnectObj.SetActive( false);
			_pointTextAnime.startValue	= ( int)userInfo.eventPoint;
			_pointTextAnime.finishValue	= ( int)userInfo.eventPoint + ( int)userInfo.addEventPoint;
			_pointTextAnime.setTextFlag	= true;
			// Sends the text anime's finish through the one-shot gate instead of straight to the
			// public callback.
			_pointTextAnime._callBackFinishAnimation = () =>
			{
				FinishPointTextAnimation();
			};
			// Kept hidden until AddPointText shows the added amount.
			_addPointLabel.gameObject.SetActive( false);

			_producerNameLabel.text	= userName;
			
			_cardIcon.mainTexture	= SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject( string.Format(
				CARD_ICON_PATH, cardData.GetCardId()), true, false) as Texture2D;
			_cardIconClass.serialId	= 1;
			// The plate index becomes the card index that the press and click callbacks below hand
			// back.
			_cardIconClass.cardIndex = _index;
		}

		public virtual void SetCardIconCallbackOnPress(System.Action<int> callback)
		{
			// Drops the serial id and passes only the card index, which SetUserData set from the
			// plate index.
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

		public void SetNotConnectObj()
		{
			_nonConnectObj.SetActive( true);
			// Uses the default rank of -1, so the no-contribution text appears unless a rank was
			// already applied since Init.
			SetContributionRank();
		}

		public void SetCallBackFriendRequestButton( EventDelegate eventDelegate)
		{
			_friendRequestButton.onClick.Add( eventDelegate);
		}
		
		public void SetEnableFriendButton( bool enable)
		{
			_friendRequestButton.isEnabled	= enable;
		}

		/// <summary>
		/// A rank of -1 shows the master-string label and hides the rank sprite. Any other value
		/// picks a sprite by two-digit rank, so 3 gives ev_400_icon_rank_03.
		/// </summary>
		public void SetContributionRank( int rank = -1)
		{
			if( _isSetContribution == true)
			{
				return;
			}
			
			if( rank == -1)
			{
				MasterString master = SingletonMonoBehaviour< MasterDataManager>.instance.masterString;
				_nonContributionLabel.text = master.GetText( MasterString.eCategory.EventMulti, INDEX_STR_NON_CONTRIBUTE);
				_nonContributionLabel.gameObject.SetActive( true);
				_contributionRank.gameObject.SetActive( false);
			}
			else
			{
				_nonContributionLabel.gameObject.SetActive( false);
				_contributionRank.spriteName	= string.Format( CONTRIBUTION_NAME, rank);
				// Resizes the sprite to the native pixel size of the selected image.
				_contributionRank.MakePixelPerfect();
			}

			_isSetContribution = true;
		}

		public void StartPointTextAnimation()
		{
			_pointTextAnime.StartAnime();
		}

		public void AddPointText()
		{
			_addPointLabel.gameObject.SetActive( true);
			// The static text is a format string filled with the added point value, so SetUserData
			// must have run first to set _userInfo.
			_addPointLabel.text = string.Format( SingletonMonoBehaviour< MasterDataManager>.instance.GetStaticText( STATIC_TEXT_ADD),
			                         _userInfo.addEventPoint);
		}

		public void ForceFinishPointAnimation()
		{
			_pointTextAnime.FinishAnime();
		}

		private void FinishPointTextAnimation()
		{
			// Lets only the first finish report after Init through; any repeated report is ignored
			// until Init resets the flag.
			if( _pointCallBackPlayFlag == true)
			{
				_pointCallBackPlayFlag = false;
				if( _pointTextAnimeCallBack != null)
				{
					_pointTextAnimeCallBack();
				}
			}
		}
		#endregion interface
	}
}
