/*
 * Shows a paged tutorial popup with one image, one text and a page counter per page. Create hooks
 * the next button and the scale tween's finish handler and stores the image loader. Init or
 * InitFromIntId loads the page rows for an id from master data. Open activates the view, plays the
 * scale tween forward and shows page 0, and each next click advances a page until the last one
 * triggers Close. Because one tween plays both ways, _isOpenCallback tells TweenCallback whether
 * the finish belongs to opening or closing; Create and an Init must run before Open.
 */
namespace Stage
{
	public class TutorialTextureView : UnityEngine.MonoBehaviour
	{
		[UnityEngine.SerializeField] private UILabel _labelPage;
		[UnityEngine.SerializeField] private UITexture _texture;
		[UnityEngine.SerializeField] private UILabel _labelText;
		[UnityEngine.SerializeField] private TweenScale _tweenScale;
		[UnityEngine.SerializeField] private UIButton _buttonNext;
		[UnityEngine.SerializeField] private UILabel _labelNext;
		[UnityEngine.SerializeField] private UnityEngine.GameObject _mask;
		[UnityEngine.SerializeField] private UIButton _buttonScene = null;
		[UnityEngine.SerializeField] private UILabel _buttonSceneLabel = null;

		private TextureLoaderInterface _loader;
		private TutorialId _tutorialId;
		private System.Collections.Generic.List<MasterIndividualTutorial.IndividualTutorial> _tutorialList;
		/// <summary>
		/// Zero-based index of the shown page; it reaches _pageCountMax once the last page has been
		/// passed.
		/// </summary>
		private int _pageCounter;
		private int _pageCountMax;
		private System.Action _endCallback;
		private System.Action _openCallback;
		private System.Action _closeCallback;
		/// <summary>
		/// True from Open until Close; TweenCallback reads it to choose between OpenEnd and
		/// CloseEnd.
		/// </summary>
		private bool _isOpenCallback;
		private int _tutorialIdInt;

		public UILabel buttonSceneLabel { get { return _buttonSceneLabel; } }

		public enum TutorialId
		{
			None = 0,
			GachaPratinum = 10001,
			GachaLocal = 10003,
			SC = 11001,
			RoomTopOld = 20001,
			RoomEffect = 20005,
			RoomGivePresent = 20007,
			RoomViewMode = 20008,
			RoomVersionUpdate198 = 20009,
			RoomAddRoom = 20010,
			RoomAllReceipt = 20011,
			RoomMyset = 20012,
			RoomAnnouncement = 20099,
			RoomTopVer198 = 20101,
			RoomShopVer198 = 20102,
			RoomStoreHouseVer198 = 20103,
			RoomLikeHistoryVer198 = 20104,
			Live_SELECT = 30001,
			Live_SELECT_PARTY = 30002,
			Live_SELECT_MASTER_PLUS = 30003,
			Live_SELECT_PINYA_REQUEST = 30004,
			LiveSelectTutorial = 30099,
			IdolFormTopOld = 40001,
			IdolLessonTop = 40002,
			IdolTrainingTop = 40003,
			IdolStarLessonTop = 40004,
			IdolPotentialTop = 40005,
			IdolFormTopVer198 = 40101,
			CostumeSelect = 40201,
			CardStorage = 40301,
			UnitNumAdd = 40401,
			CommuStoryTop = 50001,
			CommuIdolMemorial = 50002,
			CommuIdolEpisode = 50003,
			OtherAlbumTop = 60001,
			OtherGossipCollectionTop = 60002,
			OtherProducerRankTop = 60003,
			OtherProfileTop = 60004,
			OtherColleagueTop = 60005,
			OtherPanelMission = 60006,
			MissionTop = 60007,
			EmblemTop = 60008,
			NameCardTop = 60009,
			NameCardTop2 = 60010,
			ProducerRankSSS = 60011,
			ItemExchange = 60012,
			MoneyShop = 60013,
			OtherProfileGuestSetting = 60014,
			DressShop = 60015,
			EventAtaponTopFirst = 80001,
			EventAtaponTopSecond = 80002,
			EventAtaponTopAll = 80003,
			EventCaravanTop = 80101,
			EventMedleyTop = 80201,
			EventPartyTop = 80301,
			EventUnitTop = 80401,
			PartyStampTop = 80501,
			EventTourTop = 80601,
			AnniversarySkillBoard = 90101,
			AnniversaryNewRank = 90102,
			AnniversaryCostume = 90103,
			AnniversaryCampaign = 90104,
			LotteryRule = 90201,
			LotteryReward = 90202,
		}

		public TutorialId tutorialId { get { return _tutorialId; } }
		public int tutorialIdToInt { get { return (int)_tutorialId; } }
		public int tutorialIdInt { get { return _tutorialIdInt; } }

		public void Create( TextureLoaderInterface loader )
		{
			_loader = loader;
			// Removing before setting leaves the next button with this one handler even if Create
			// runs more than once.
			EventDelegate.Remove( _buttonNext.onClick, OnClickNextButton );
			EventDelegate.Set( _buttonNext.onClick, OnClickNextButton );
			_tweenScale.SetOnFinished( TweenCallback );
		}

		/// <summary>
		/// Resets the page and drops any stored end callback; the page count is the number of rows
		/// master data returns for the id.
		/// </summary>
		public void Init( TutorialId tutorialId )
		{
			_tutorialId = tutorialId;
			_pageCounter = 0;
			_endCallback = null;
			MasterIndividualTutorial masterIndividualTutorial = SingletonMonoBehaviour<MasterDataManager>.instance.masterIndividualTutorial;
			_tutorialList = masterIndividualTutorial.GetListWithId( tutorialIdToInt );
			_pageCountMax = _tutorialList.Count;
		}

		/// <summary>
		/// Works like Init but keyed by a raw int kept in _tutorialIdInt; _tutorialId is left
		/// unchanged, so tutorialId and tutorialIdToInt do not follow this id.
		/// </summary>
		public void InitFromIntId( int tutorialId )
		{
			_tutorialIdInt = tutorialId;
			_pageCounter = 0;
			_endCallback = null;
			MasterIndividualTutorial masterIndividualTutorial = SingletonMonoBehaviour<MasterDataManager>.instance.masterIndividualTutorial;
			_tutorialList = masterIndividualTutorial.GetListWithId( tutorialId );
			_pageCountMax = _tutorialList.Count;
		}
		/// <summary>
		/// Only tells whether a list has been loaded; a loaded but empty list still counts.
		/// </summary>
		public bool IsInit()
		{
			return _tutorialList != null;
		}

		public void Open( System.Action endCallback, System.Action openCallback = null, System.Action closeCallback = null )
		{
			// If already open, the new end callback runs at once, and the stored callbacks and
			// page stay as they were.
			if( IsOpen() )
			{
				if( endCallback != null ) endCallback();
				return;
			}

			_isOpenCallback = true;

			_pageCounter = 0;
			_endCallback = endCallback;
			_openCallback = openCallback;
			_closeCallback = closeCallback;

			_mask.SetActive( true );
			gameObject.SetActive( true );

			// Playing forward and then resetting restarts the tween from its start value rather
			// than from where it last stopped.
			_tweenScale.PlayForward();
			_tweenScale.ResetToBeginning();
			
			// Clicks stay ignored until OpenEnd re-enables the button after the opening tween
			// finishes.
			_buttonNext.enabled = false;

			SetData( _pageCounter );
		}

		public void Close()
		{
			// Closing a hidden view does nothing, and the close callback is not fired.
			if( IsOpen() == false ) return;

			_mask.SetActive( false );

			_isOpenCallback = false;

			_tweenScale.PlayReverse();
			_tweenScale.ResetToBeginning();

			_buttonNext.enabled = false;

			// The close callback fires as closing begins, while the end callback waits for the
			// reverse tween to finish in CloseEnd.
			if( _closeCallback != null ) _closeCallback();
		}

		public bool IsOpen()
		{
			return gameObject.activeSelf;
		}

		/// <summary>
		/// With 3 pages, clicks move the index 0 to 1 to 2; the click on page 2 makes it 3, which
		/// is not below 3, so Close runs instead of SetData, and the first guard ignores later
		/// clicks.
		/// </summary>
		public void OnClickNextButton()
		{
			if( _pageCounter >= _pageCountMax ) return;

			_pageCounter++;

			if( _pageCounter >= _pageCountMax )
			{
				Close();
				return;
			}

			SetData( _pageCounter );
		}

		/// <summary>
		/// True once the index is at least count minus one, e.g. index 2 of 3 pages.
		/// </summary>
		public bool IsLastPage()
		{
			if( _pageCounter < _pageCountMax - 1 ) return false;

			return true;
		}

		private void SetData( int pageCount )
		{
			MasterIndividualTutorial.IndividualTutorial individualTutorial = _tutorialList[ pageCount ];

			SetPageCount( pageCount );
			SetText( individualTutorial.text );
			SetTexture( individualTutorial.imgId );

			MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;

			// The last page labels the button with static text Common0007, every other page with
			// Common0092.
			if( IsLastPage() )
			{
				_labelNext.text = masterDataManager.GetStaticText( StaticText.TextId.Common0007 );
			}
			else
			{
				_labelNext.text = masterDataManager.GetStaticText( StaticText.TextId.Common0092 );
			}
		}

		private void TweenCallback()
		{
			if( _isOpenCallback )
			{
				OpenEnd();
			}
			else
			{
				CloseEnd();
			}
		}

		private void OpenEnd()
		{
			_buttonNext.enabled = true;

			if( _openCallback != null ) _openCallback();
		}

		private void CloseEnd()
		{
			gameObject.SetActive( false );
			if( _endCallback != null ) _endCallback();
		}

		private void SetPageCount( int pageCount )
		{
			// Shows a one-based page, e.g. index 0 of 3 pages reads "1/3".
			_labelPage.text = string.Format( "{0}/{1}", pageCount + 1, _pageCountMax );
		}

		private void SetText( string text )
		{
			string parsedText = StageUtil.ReplaceNewLine( text );
			_labelText.text = parsedText;
			_labelText.applyGradient = false;
			_labelText.applyGradient = true;
		}

		private void SetTexture( int id )
		{
			_texture.mainTexture = _loader.GetTexture( id );
		}

		/// <summary>
		/// Replaces the scene button's click handlers with pushCallback and makes the button
		/// visible.
		/// </summary>
		public void SetSceneButton( EventDelegate pushCallback )
		{
			EventDelegate.Set( _buttonScene.onClick, pushCallback );
			_buttonScene.gameObject.SetActive( true );
		}

	}
}
