/*
 * Defines three room data types: RoomCharacterData pairs a card ID with its character ID, master
 * card, rarity and, optionally, an owned work card; RoomData holds a fixed room ID and a renamable
 * name; RoomFlashingColor turns a shared curve into a pulsing green or red tint. Both data
 * constructors of RoomCharacterData read MasterDataManager.instance, so master data must be loaded
 * first. RoomFlashingColor.Update advances its own timer by Time.deltaTime, so it is meant to be
 * called once per frame.
 */
using UnityEngine;

//=============================================================
//!< @brief  ルーム共通定義
//=============================================================
namespace Stage 
{
	//! ルームキャラクターデータ
	public class RoomCharacterData
	{
		//-------------------------------
		// メンバ変数
		//-------------------------------
		private int									_cardId;			//!< 仮想カードID.
		private int									_charaId;			//!< キャラクターID.
		private WorkCardData.CardData				_workCardData;		//!< WorkCardDataのカードデータ.
		private MasterCardData.CardData				_masterCardData;	//!< MasterCardDataのカードデータ.
		private MasterCardRarity.CardRarity			_masterCardRarity;	//!< MasterCardRarityのカードデータ.
		/// <summary>
		/// Set only by the work-card constructor; the other two constructors leave it false, and
		/// Reset does not touch it.
		/// </summary>
		private bool								_isChangeFlg;		//!< キャラデータ変更を通知するフラグ.

		//-------------------------------
		// パブリック関数
		//-------------------------------
		//コンストラクタ.
		public RoomCharacterData()
		{
			_cardId				= 0;
			_charaId			= 0;
			_workCardData		= null;
			_masterCardData		= null;
			_masterCardRarity	= null;
		}

		//!< ワークカード初期化.
		public RoomCharacterData( WorkCardData.CardData workData, int cardId, bool isChangeFlg )
		{
			// workData must be non-null because the character ID is read from it; the master
			// record is looked up by cardId, not taken from the work card.
			MasterCardData masterCardData = MasterDataManager.instance.masterCardData;
			_workCardData		= workData;
			_cardId 			= cardId;
			_charaId			= (int)_workCardData.GetCharaId();
			_masterCardData		= masterCardData.GetData( _cardId );
			_isChangeFlg		= isChangeFlg;
			InitCardRarity();
		}

		//!< マスターカード初期化.
		public RoomCharacterData( int cardId )
		{
			MasterCardData masterCardData = MasterDataManager.instance.masterCardData;
			_workCardData		= null;
			_cardId 			= cardId;
			_masterCardData		= masterCardData.GetData( cardId );
			// Here the character ID comes from the master record, so GetData must return a record
			// for cardId or this line throws a NullReferenceException.
			_charaId			= (int)_masterCardData.charaId;
			InitCardRarity();
		}

		//!< 初期化.
		protected void Reset()
		{
			_cardId				= 0;
			_charaId			= 0;
			_workCardData		= null;
			_masterCardData		= null;
			_masterCardRarity	= null;
		}

		private void InitCardRarity()
		{
			MasterCardRarity masterCardRarity = MasterDataManager.instance.masterCardRarity;
			// Needs _masterCardData already set, which is why both data constructors call this
			// last; the rarity enum is cast to int to key the rarity table.
			MasterCardRarity.CardRarity rarity = masterCardRarity.dictionary[ (int)_masterCardData.rarity ];
			_masterCardRarity = rarity;
		}

		//!< カードID取得.
		public int GetCardId()
		{
			return _cardId;
		}

		//!< キャラクターID取得.
		public int GetCharaId()
		{
			return _charaId;
		}

		//!< マスターカードデータ取得.
		public MasterCardData.CardData GetMasterCard()
		{
			return _masterCardData;
		}

		//!<ワークカードデータ取得.
		public WorkCardData.CardData GetWorkCard()
		{
			return _workCardData;
		}

		//!< 親密度がMAXかどうか判定.
		public bool IsLoveMax()
		{
			// A card built without work data (master-only or default) never reports max affection,
			// and this return also skips _masterCardRarity, which the default constructor leaves
			// null.
			if ( _workCardData == null )
			{
				return false;
			}

			return ( _workCardData.love >= _masterCardRarity.maxLove );
		}

		//!< キャラ変更通知フラグ.
		public bool isChangeFlg
		{
			get{ return _isChangeFlg; }
		}

	}	//!< RoomCharacterData class

	//! ルームの情報.
	public class RoomData
	{
		private int			_roomId;
		private string		_roomName;

		public RoomData( int roomId, string roomName )
		{
			_roomId		= roomId;
			_roomName	= roomName;
		}

		//!< ルームID.
		public int roomId
		{
			get{ return _roomId; }
		}

		//!< ルームの名前.
		public string roomName		
		{
			get{ return _roomName; }
			set{ _roomName = value; }
		}

	}	//!< RoomData class

	//! 点滅色管理用クラス.
	public class RoomFlashingColor
	{
		//-------------------------------
		// 定数定義
		//-------------------------------
		public const float	ANIMETIME_ITEM_COLOR	= 1f;		//!< 輝き色変更のアニメーション時間.

		//-------------------------------
		// 定数定義（プライベート
		//-------------------------------
		private const float	COLOR_PARAM			= 0.66f;	//!< 点滅時の色変更値.

		//-------------------------------
		// メンバ変数(public)
		//-------------------------------		
		public AnimationCurve	ANIMECURVE_ITEM_COLOR = new AnimationCurve( new Keyframe( 0.0f, 1.0f ), new Keyframe( 0.5f, 1.5f ), new Keyframe( 1.0f, 1.0f ) );
		
		//-------------------------------
		// メンバ変数(private)
		//-------------------------------
		private float				_colorTime	= 0;
		private Color				_color		= Color.white;
		private RoomDefine.eColor	_colorType	= RoomDefine.eColor.Green;

		//-------------------------------
		// パブリック関数
		//-------------------------------

		//! カラータイプを設定.
		public RoomDefine.eColor colorType
		{
			set{ _colorType = value; }
			get{ return _colorType; }
		}

		public void InitTime() { _colorTime = 0f; }

		//! 色を更新.
		public Color Update()
		{
			_colorTime += Time.deltaTime;

			// Wraps to 0 once past one second, matching the curve's 0 to 1 key range; the time
			// past 1 is dropped, not carried over.
			if ( 1f < _colorTime )
			{
				_colorTime = 0f;
			}

			// eColor.None has no case, so the colour keeps its last channels (white at first);
			// alpha is never changed.
			switch( _colorType )
			{
			case RoomDefine.eColor.Green:
				_color.g = Constants.Linear( ref ANIMECURVE_ITEM_COLOR, _colorTime );
				_color.r = _color.g * COLOR_PARAM;
				_color.b = _color.g * COLOR_PARAM;
				break;

			case RoomDefine.eColor.Red:
				_color.r = Constants.Linear( ref ANIMECURVE_ITEM_COLOR, _colorTime );
				_color.g = _color.r * COLOR_PARAM;
				_color.b = _color.r * COLOR_PARAM;
				break;
			}

			return _color;
		}

	}	//!< RoomFlashingColor class

}
