/*
 * Owns one instance of each per-feature work data class and hands them out through read-only
 * properties. Initialize builds the core objects by looping over eWorkDataId values and switching
 * on each one. The event and tour objects are built only by their own Create methods and stay null
 * until those run. Every build replaces the previous object, so references held elsewhere keep
 * pointing at the old one. Awake removes a second component when another instance is already the
 * singleton.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Stage
{
	public class WorkDataManager : SingletonMonoBehaviour <WorkDataManager>
	{
		//  カード管理上限
		public const int CARD_NUM_MAX		= 200;
		//  ユニット上限
		public const int UNIT_NUM_MAX		= 9;
		//  ユニットメンバー人数
		public const int UNIT_MEMBER_NUM	= 5;
		//  お気に入り上限
		public const int FAVORITE_NUM_MAX	= 1;
		//  一括生成するワークデータ数
		private const int WORK_DATA_NUM		= 25;

		/// <summary>
		/// Indices 0 to 24 feed the switch in CreateWorkData, and the loop stops before Max (25,
		/// equal to WORK_DATA_NUM). A new entry needs both a raised WORK_DATA_NUM and a new case,
		/// or its object is never built.
		/// </summary>
		private enum eWorkDataId
		{
			UserData			= 0,
			CardData			= 1,
			CharaData			= 2,
			UnitData			= 3,
			FavoriteData		= 4,
			ItemData			= 5,
			liveDetailData		= 6,
			liveData			= 7,
			StoryData			= 8,
			AlbumData			= 9,
			GossipData			= 10,
			RoomData			= 11,
			TutorialData		= 12,
			PresentData			= 13,
			/// <summary>
			/// This index has a case in CreateWorkData, but that case builds nothing.
			/// </summary>
			GachaData			= 14,
			PanelMissionData	= 15,
			EventData			= 16,
			ScheduleData		= 17,
			MissionData			= 18,
			JewelShopData		= 19,
			ScData				= 20,
			NameCardData		= 21,
			CardStorage			= 22,
			ExchangeShopData	= 23,
			DressData			= 24,
			Max					= 25,
		};

		//------------------------------------------------------------
		// 各ワーククラス
		// ※注意事項
		// 必ず、暗号化が必要なデータはすべてWorkDataManager.Initializeで
		// Instanceクラスを取得することにしており、遅延生成なので必ずnullを評価する実装を行うこと
		//-----------------------------------------------------------
		
		private WorkUserData				_userData;
		private WorkCardData				_cardData;
		private WorkUnitData				_unitData;
		private WorkFavoriteData			_favoriteData;
		private WorkItemData				_itemData;
		private WorkLiveDetailData			_liveDetailData;
		private WorkLiveData				_liveData;
		private WorkStoryData				_storyData;
		private WorkPresentData				_presentData;
		private WorkAlbumData				_albumData;
		private WorkGossipData				_gossipData;
		private WorkRoomData				_roomData;
		private WorkPanelMissionData		_panelMissionData;
		private WorkScheduleData			_scheduleData;
		/// <summary>
		/// Not built by Initialize; stays null until CreateLotteryWorkData runs.
		/// </summary>
		private WorkLotteryData				_lotteryData;
		private WorkMissionData				_missionData;
		private WorkJewelShopData			_jewelShopData;
		private WorkScData					_scData;
		private WorkNameCardData			_nameCardData;
		private WorkExchangeShopData		_exchangeShopData;
		private WorkDressData				_dressData;
		private WorkEventData				_eventData;
		/// <summary>
		/// From here through _tourLiveDetailData, each field is null after Initialize and is set
		/// only by its own Create method.
		/// </summary>
		private WorkAtaponUserData			_ataponUserData;
		private WorkCaravanUserData			_caravanUserData;
		private WorkMedleyUserData			_medleyUserData;
		private WorkPartyUserData			_partyUserData;
		private WorkTourUserData			_tourUserData;
		private WorkAtaponMultiStaminaData	_multiStaminaData;
		private WorkEventExchangeData		_exchangeUserData;
		private WorkEventUnitData 			_eventUnitData;
		private WorkOnetimeStoryData		_oneTimeStoryData;
		private WorkTourAreaData			_tourAreaData;
		private WorkTourLiveDetailData		_tourLiveDetailData;
		// カード収納
		private WorkCardStorage				_cardStorage;
		// キャラクター管理情報
		private WorkCharaData				_charaData;

		//------------------------------------------------------------
		//------------Access CRUD
		//
		public WorkUserData userData { get { return _userData; } }
		/// <summary>
		/// Each property returns its field as stored, so it can be null before Initialize or the
		/// matching Create method has run.
		/// </summary>
		public WorkCardData cardData { get { return _cardData; } }
		public WorkUnitData unitData{ get { return _unitData; } }
		public WorkFavoriteData favoriteData { get { return _favoriteData; } }
		public WorkItemData itemData { get { return _itemData; } }
		public WorkLiveDetailData liveDetailData { get { return _liveDetailData; } }
		public WorkLiveData liveData { get { return _liveData; } }
		public WorkStoryData storyData { get { return _storyData; } }
		public WorkPresentData presentData { get { return _presentData; } }
		public WorkAlbumData albumData { get { return _albumData; } }
		public WorkGossipData gossipData { get { return _gossipData; } }
		public WorkRoomData roomData { get { return _roomData; } }
		public WorkPanelMissionData panelMissionData { get { return _panelMissionData; } }
		public WorkScheduleData scheduleData { get { return _scheduleData; } }
		public WorkLotteryData lotteryData { get { return _lotteryData; } }
		public WorkMissionData missionData { get { return _missionData; } }
		public WorkJewelShopData jewelShopData { get { return _jewelShopData; } }
		public WorkScData scData { get { return _scData; } }
		public WorkNameCardData nameCardData { get { return _nameCardData; } }
		public WorkExchangeShopData exchangeShopData { get { return _exchangeShopData; } }
		public WorkDressData dressData { get { return _dressData; } }
		public WorkEventData eventData { get { return _eventData; } }
		public WorkAtaponUserData ataponUserData { get{ return _ataponUserData; } }
		public WorkCaravanUserData caravanUserData { get{ return _caravanUserData; } }
		public WorkMedleyUserData medleyUserData { get{ return _medleyUserData; } }
		public WorkPartyUserData partyUserData { get{ return _partyUserData; } }
		public WorkTourUserData	tourUserData { get { return _tourUserData; } }
		public WorkAtaponMultiStaminaData multiStaminaData { get{ return _multiStaminaData; } }
		public WorkEventExchangeData exchangeUserData { get{ return _exchangeUserData; } }
		public WorkEventUnitData eventUnitData { get{ return _eventUnitData; } }
		public WorkOnetimeStoryData oneTimeStoryData { get{ return _oneTimeStoryData; } }
		public WorkTourAreaData tourAreaData { get{ return _tourAreaData; } }
		public WorkTourLiveDetailData tourLiveDetailData { get{ return _tourLiveDetailData; } }
		// カード収納
		public WorkCardStorage cardStorage { get { return _cardStorage; } }
		// キャラクターデータ
		public WorkCharaData charaData { get { return _charaData; } }

		//------------GameObjectのライフサイクル
		// Awake.
		private void Awake()
		{
			//	２つできちゃっていたら消す
			if( SingletonMonoBehaviour<WorkDataManager>.instance != this )
			{
				// Destroys only this component, not its GameObject, so a duplicate manager leaves
				// the object and its other components in place.
				GameObject.Destroy( this );
				return;
			}
		}

		// Use this for initialization
		private void Start()
		{}

		//------------------------------------------------------------
		//------------Work生成
		//

		//  一旦全部生成して初期データを入れておくことにする
		public	void	Initialize()
		{
			// Can be called more than once; each call replaces every core object with a fresh
			// default one and discards what the old one held.
			InitializeWorkData();
		}

		//  全部のデータを生成する
		private	void	InitializeWorkData()
		{
			// Example: i = 3 casts to UnitData and builds _unitData, while i = 14 is GachaData and
			// builds nothing.
			for( int i = 0; i < WORK_DATA_NUM; i++ )
			{
				CreateWorkData( i );
			}
		}

		//  個別のデータの中身を作成
		private	void	CreateWorkData( int index )
		{
			// Any value outside 0 to 24 reaches default and does nothing.
			eWorkDataId	dataId	= (eWorkDataId)index;
			switch( dataId )
			{
				case eWorkDataId.UserData:
					_userData				= new WorkUserData();
					break;
				case eWorkDataId.CardData:
					_cardData				= new WorkCardData();
					break;
				// CharaData is index 2 although its field is declared near the end; the switch
				// decides what is built, not the order of the fields.
				case eWorkDataId.CharaData:
					_charaData				= new WorkCharaData();
					break;
				case eWorkDataId.UnitData:
					_unitData				= new WorkUnitData();
					break;
				case eWorkDataId.FavoriteData:
					_favoriteData			= new WorkFavoriteData();
					break;
				case eWorkDataId.ItemData:
					_itemData				= new WorkItemData();
					break;
				case eWorkDataId.liveDetailData:
					_liveDetailData			= new WorkLiveDetailData();
					break;
				case eWorkDataId.liveData:
					_liveData				= new WorkLiveData();
					break;
				case eWorkDataId.StoryData:
					_storyData				= new WorkStoryData();
					break;
				case eWorkDataId.AlbumData:
					_albumData				= new WorkAlbumData();
					break;
				case eWorkDataId.GossipData:
					_gossipData				= new WorkGossipData();
					break;
				case eWorkDataId.RoomData:
					_roomData				= new WorkRoomData();
					break;
				case eWorkDataId.PresentData:
					_presentData			= new WorkPresentData();
					break;
				// Leaves the lottery field untouched; that field is set only by
				// CreateLotteryWorkData.
				case eWorkDataId.GachaData:
					break;
				case eWorkDataId.PanelMissionData:
					_panelMissionData		= new WorkPanelMissionData();
					break;
				case eWorkDataId.ScheduleData:
					_scheduleData			= new WorkScheduleData();
					break;
				case eWorkDataId.EventData:
					_eventData				= new WorkEventData();
					break;
				case eWorkDataId.MissionData:
					_missionData			= new WorkMissionData();
					break;
				case eWorkDataId.JewelShopData:
					_jewelShopData			= new WorkJewelShopData();
					break;
				case eWorkDataId.ScData:
					_scData					= new WorkScData();
					break;
				case eWorkDataId.NameCardData:
					_nameCardData			= new WorkNameCardData();
					break;
				// カード収納
				case eWorkDataId.CardStorage:
					_cardStorage			= new WorkCardStorage();
					break;
				case eWorkDataId.ExchangeShopData:
					_exchangeShopData		= new WorkExchangeShopData();
					break;
				case eWorkDataId.DressData:
					_dressData				= new WorkDressData();
					break;
				default:
					break;
			}
		}

		//  以下は個別に生成を行いたいワーク管理クラスなのでここだけピックアップしてある
		//  ログインでガチャが使われなくなったので
		public	void	CreateLotteryWorkData()
		{
			// Each method from here on replaces its field with a new object, dropping any data the
			// previous one held.
			_lotteryData				= new WorkLotteryData();
		}
		public	void							CreateAtaponWorkData()
		{
			_ataponUserData				= new WorkAtaponUserData();
		}
		public	void							CreateCaravanWorkData()
		{
			_caravanUserData			= new WorkCaravanUserData();
		}
		public	void							CreateMedleyWorkData()
		{
			_medleyUserData				= new WorkMedleyUserData();
		}
		public	void							CreatePartyWorkData()
		{
			_partyUserData				= new WorkPartyUserData();
		}
		public	void							CreateTourWorkData()
		{
			_tourUserData				= new WorkTourUserData();
		}
		public	void							CreateMultiStaminaWorkData()
		{
			_multiStaminaData			= new WorkAtaponMultiStaminaData();
		}
		public	void							CreateEventExchangeWorkData()
		{
			_exchangeUserData			= new WorkEventExchangeData();
		}
		//  アタポンイベントで使用するユニット情報も作成
		public	void							CreateEventDeckUnit( int eventId, int unitNum )
		{
			// Passes eventId and unitNum straight to the constructor, so each call rebuilds the
			// unit data for the given event.
			_eventUnitData				= new WorkEventUnitData( eventId, unitNum );
		}
		//  カードシナリオイベントで使用する一度きりのストーリー情報も作成
		public	void	CreateOneTimeStoryData( List< int > idList )
		{
			// The id list goes to the constructor as given.
			_oneTimeStoryData			= new WorkOnetimeStoryData( idList );
		}
		// TourAreaData
		public	void	CreateTourAreaData()
		{
			// Tour area data, like the tour live detail data below, is built only by this call.
			_tourAreaData	= new WorkTourAreaData();
		}
		// TourLiveDetailData
		public	void	CreateTourLiveDetailData()
		{
			_tourLiveDetailData	= new WorkTourLiveDetailData();
		}
	}
}
