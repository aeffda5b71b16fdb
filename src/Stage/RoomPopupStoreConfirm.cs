/*
 * Fills the store purchase-confirm popup. Init sets the title, both warning texts and the
 * possession count. Reset(type, id, level) then sets the name, a thumbnail loaded through the room
 * load manager, the price, the sub text and the warnings. It finally picks the popup height and
 * vertical offset from tables indexed by the final type. SetWarning can promote NORMAL to
 * WARNING_EFFECT, and this happens before the table lookup, so the promotion changes the layout.
 * Callers read the chosen height through popupHeight.
 */
namespace Stage
{
	using UnityEngine;

	public class RoomPopupStoreConfirm : MonoBehaviour
	{
		/// <summary>
		/// Values 0 to 3 index POPUP_HEIGHT and CONTENTS_POSITION. MAX equals the table length, so
		/// passing it would throw IndexOutOfRangeException.
		/// </summary>
		public enum eType
		{
			NORMAL = 0,
			WARNING_MAX_STORAGE = 1,
			WARNING_EFFECT = 2,
			WARNING_BOTH = 3,
			MAX = 4,
		}

		private const string	TEXT_MONEY					= "{0}";
		private const string	THUMBNAIL_NAME				= "{0:000000}_{1}";
		private const int		POSSESSION_NUM				= 1;

		private MasterDataManager	_masterDataManager		= null;
		private int					_roomItemId;
		private int					_roomItemLevel;
		private eType				_type					= eType.NORMAL;
		private float				_popupHeight;

		[SerializeField]
		private UITexture				_thumbnailTex			= null;
		[SerializeField]
		private UILabel			  _labelMoney				= null;
		[SerializeField]
		private UILabel			  _labelRoomItemName		= null;
		[SerializeField]
		private UILabel			  _labelSubText				= null;
		[SerializeField]
		private GameObject		  _warningRoomEffect		= null;
		[SerializeField]
		private UILabel			  _labelWarningRoomEffect	= null;
		[SerializeField]
		private GameObject		  _warningStoreMax			= null;
		[SerializeField]
		private UILabel			  _labelWarningStoreMax		= null;
		[SerializeField]
		private UILabel			  _labelTitle				= null;
		[SerializeField]
		private UILabel			  _labelPossessionNum		= null;

		/// <summary>
		/// Both tables are indexed by eType. NORMAL gives height 510 with y -10, WARNING_EFFECT
		/// gives 530 with y 0, and WARNING_BOTH gives 530 with y 10.
		/// </summary>
		private float[]		POPUP_HEIGHT		= { 510f, 530f, 530f, 530f };
		private float[]		CONTENTS_POSITION	= { -10f, 0f, 0f, 10f };

		public float popupHeight { get { return _popupHeight; } }

		public void Init()
		{
			_masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;

			//共通の文言これだけ初期化で設定する
			_labelTitle.text			= _masterDataManager.GetStaticText( StaticText.TextId.Room0048 );
			_labelWarningStoreMax.text	= _masterDataManager.GetStaticText( StaticText.TextId.Room0074 );
			_labelWarningRoomEffect.text = _masterDataManager.GetStaticText( StaticText.TextId.Room0075 );
			// The possession count is always POSSESSION_NUM, formatted into the Room0034 text.
			_labelPossessionNum.text	= string.Format( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Room0034 ), POSSESSION_NUM );
		}

		public void Reset( eType type, int roomItemId, int roomItemLevel )
		{
			_roomItemId	= roomItemId;
			_roomItemLevel	= roomItemLevel;
			_type			= type;

			MasterRoomItem.RoomItem roomItem = RoomUtil.GetRoomItemConsiderationChangeItem( _roomItemId );

			SetRoomItemName( roomItem );
			SetThumbnail( (int)roomItem.id );
			SetPrice( roomItem );
			SetSubText( roomItem.name );

			// Must run before the height lookup, because it may change _type.
			SetWarning( (int)roomItem.id, (int)roomItem.effectID1 );

			//高さの調整
			_popupHeight	= POPUP_HEIGHT[(int)_type];
			// Converting to Vector2 drops z, and assigning back to the Vector3 position sets z to
			// 0.
			Vector2 localPos	= gameObject.transform.localPosition;
			localPos.y		= CONTENTS_POSITION[(int)_type];
			gameObject.transform.localPosition = localPos;
		}

		/// <summary>
		/// アイテム名セットを行う。
		/// </summary>
		private void SetRoomItemName( MasterRoomItem.RoomItem masterRoomItem )
		{
			_labelRoomItemName.text = masterRoomItem.name;
		}

		/// <summary>
		/// サムネイルのセットを行う。
		/// </summary>
		private void SetThumbnail( int roomItemId )
		{
			StageRoomLoadManager roomLoadManager = StageRoomLoadManager.GetInstance();
			// Add returns the thumbnail request, or null. A load is queued at Normal priority only
			// for a non-null result.
			var objectThumbnail = RoomSingleton<StageRoomLoadObjectThumbnailManager>.instance.Add( _thumbnailTex, roomItemId, _roomItemLevel );
			if ( objectThumbnail != null )
			{
				roomLoadManager.Load( objectThumbnail, StageRoomLoadManager.eRunPriority.Normal );
			}
		}

		/// <summary>
		/// 値段のセットを行う。
		/// </summary>
		private void SetPrice( MasterRoomItem.RoomItem masterRoomItem )
		{
			_labelMoney.text	= string.Format( TEXT_MONEY, masterRoomItem.costItemNum );
		}

		/// <summary>
		/// サブテキストのセットを行う。
		/// </summary>
		private void SetSubText( string name )
		{
			_labelSubText.text	= string.Format( _masterDataManager.GetStaticText( StaticText.TextId.Room0049 ), name );
		}

		/// <summary>
		/// 警告文言のセットを行う。
		/// </summary>
		private void SetWarning( int id, int effectId1 )
		{
			// Only NORMAL is checked for an effect warning; WARNING_EFFECT leaves
			// both warning objects in their current state.
			if ( _type == eType.NORMAL )
			{
				// The effect is looked up before the id check. An effect id of 0, or CheckDraw
				// returning false, hides both warnings.
				MasterRoomEffect.RoomEffect masterRoomEffect = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomEffect.Get( effectId1 );
				if ( ( effectId1 == 0 ) || ( ( bool )masterRoomEffect.CheckDraw( id, 0 ) == false ) )
				{
					_warningRoomEffect.SetActive( false );
					_warningStoreMax.SetActive( false );
				}
				else
				{
					// Promotes the type, so Reset's later table lookup uses the WARNING_EFFECT
					// height and offset.
					_type = eType.WARNING_EFFECT;
					_warningRoomEffect.SetActive( true );
					_warningStoreMax.SetActive( false );
				}
			}
			else if ( _type == eType.WARNING_MAX_STORAGE )
			{
				_warningRoomEffect.SetActive( false );
				_warningStoreMax.SetActive( true );
			}
			else if ( _type == eType.WARNING_BOTH )
			{
				_warningRoomEffect.SetActive( true );
				_warningStoreMax.SetActive( true );
			}
		}
	}
}
