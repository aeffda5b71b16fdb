/*
 * Holds one player's name card for display and works out which character card sign to show.
 * NameCardData is a plain bag of properties, each backed by an obscured field from the anti-cheat
 * library: frame, name card, background and card IDs, 2D positions, two emblem slots, comment,
 * producer stats, and one visibility flag per element. WorkNameCardData keeps a single
 * NameCardData handed in through SetNameCard. GetCardSignId reads master card data, and for one's
 * own card also the album, to pick a series ID. WorkNameCardSetPostTemData gathers the editable
 * settings as ints, including the flags, filled in one SetData call.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	/// <summary>
	/// Holds no state beyond one NameCardData reference; GetCardSignId reads the singleton managers
	/// on each call rather than any stored field.
	/// </summary>
	public class WorkNameCardData
	{

		/// <summary>
		/// Every property is a direct get/set pass-through with no validation, so any value is
		/// stored as given, including null for the ObscuredString members.
		/// </summary>
		public class NameCardData
		{
			/// <summary>
			/// Fields are reached only through the matching lowercase property below; the Obscured
			/// types keep the value masked in memory and convert implicitly to and from the plain
			/// type.
			/// </summary>
			private ObscuredInt	_framePos;
			private ObscuredString	_nameCardId;
			private ObscuredInt	_bgId;
			private ObscuredInt	_cardId;

			//----------２D変更----------
			private ObscuredInt	_bgCardPosX;
			private ObscuredInt	_bgCardPosY;
			private ObscuredInt	_signPosX;
			private ObscuredInt	_signPosY;

			/// <summary>
			/// Two emblem slots, each an ID paired with a rank; slot 1 and slot 2 are separate
			/// fields rather than a collection.
			/// </summary>
			private ObscuredInt	_emblemId1;
			private ObscuredInt	_emblemRank1;
			private ObscuredInt	_emblemId2;
			private ObscuredInt	_emblemRank2;
			private ObscuredString	_comment;
			private ObscuredString	_pName;
			private ObscuredInt	_prp;
			private ObscuredInt	_pLv;
			private ObscuredInt	_fan;
			private ObscuredInt	_pRank;
			private ObscuredInt	_vId;
			/// <summary>
			/// Visibility flags, each toggling one element of the card; WorkNameCardSetPostTemData
			/// carries matching switches as int fields instead of bools.
			/// </summary>
			private ObscuredBool	_idVisible;
			private ObscuredBool	_nameCardIdVisible;
			private ObscuredBool	_bgCardVisible;
			private ObscuredBool	_cardVisible;
			private ObscuredBool	_signVisible;
			private ObscuredBool	_prpVisible;
			private ObscuredBool	_pLvVisible;
			private ObscuredBool	_fanVisible;
			private ObscuredBool	_pRankVisible;
			private ObscuredBool	_commentVisible;

			
			/// <summary>
			/// フレームポジション
			/// </summary>
			public ObscuredInt framePos
			{
				get{ return _framePos; }
				set{ _framePos = value; }
			}
		
			/// <summary>
			/// 名刺ID
			/// </summary>
			public ObscuredString nameCardId
			{
				get{ return _nameCardId; }
				set{ _nameCardId = value; }
			}

			/// <summary>
			/// 背景ID
			/// </summary>
			public ObscuredInt bgId
			{
				get{ return _bgId; }
				set{ _bgId = value; }
			}
			
			/// <summary>
			/// 操作カード
			/// </summary>
			public ObscuredInt cardId
			{
				get{ return _cardId; }
				set{ _cardId = value; }
			}

			/// <summary>
			/// 背景カードX座標
			/// </summary>
			public ObscuredInt bgCardPosX
			{
				get{ return _bgCardPosX; }
				set{ _bgCardPosX = value; }
			}
		
			/// <summary>
			/// 背景カードY座標
			/// </summary>
			public ObscuredInt bgCardPosY
			{
				get{ return _bgCardPosY; }
				set{ _bgCardPosY = value; }
			}

			/// <summary>
			/// サインX座標
			/// </summary>
			public ObscuredInt signPosX
			{
				get{ return _signPosX; }
				set{ _signPosX = value; }
			}
		
			/// <summary>
			/// サインY座標
			/// </summary>
			public ObscuredInt signPosY
			{
				get{ return _signPosY; }
				set{ _signPosY = value; }
			}

			/// <summary>
			/// エンブレムID１
			/// </summary>
			public ObscuredInt emblemId1
			{
				get{ return _emblemId1; }
				set{ _emblemId1 = value; }
			}
			
			/// <summary>
			/// エンブレムランク１
			/// </summary>
			public ObscuredInt emblemRank1
			{
				get{ return _emblemRank1; }
				set{ _emblemRank1 = value; }
			}

			/// <summary>
			/// エンブレムID２
			/// </summary>
			public ObscuredInt emblemId2
			{
				get{ return _emblemId2; }
				set{ _emblemId2 = value; }
			}
			
			/// <summary>
			/// エンブレムランク２
			/// </summary>
			public ObscuredInt emblemRank2
			{
				get{ return _emblemRank2; }
				set{ _emblemRank2 = value; }
			}
			
			/// <summary>
			/// コメント
			/// </summary>
			public ObscuredString comment
			{
				get{ return _comment; }
				set{ _comment = value; }
			}
			
			/// <summary>
			/// プロデューサー名
			/// </summary>
			public ObscuredString pName
			{
				get{ return _pName; }
				set{ _pName = value; }
			}
			
			/// <summary>
			/// PRP
			/// </summary>
			public ObscuredInt prp
			{
				get{ return _prp; }
				set{ _prp = value; }
			}
			
			/// <summary>
			/// Pレベル
			/// </summary>
			public ObscuredInt pLv
			{
				get{ return _pLv; }
				set{ _pLv = value; }
			}
			
			/// <summary>
			/// ファン数
			/// </summary>
			public ObscuredInt fan
			{
				get{ return _fan; }
				set{ _fan = value; }
			}
			
			/// <summary>
			/// プロデューサーランク
			/// </summary>
			public ObscuredInt pRank
			{
				get{ return _pRank; }
				set{ _pRank = value; }
			}

			/// <summary>
			/// VIEW ID
			/// </summary>
			public ObscuredInt vId
			{
				get{ return _vId; }
				set{ _vId = value; }
			}

			/// <summary>
			/// プロデューサーID
			/// </summary>
			public ObscuredBool idVisible
			{
				get{ return _idVisible; }
				set{ _idVisible = value; }
			}
			
			/// <summary>
			/// 名刺ID
			/// </summary>
			public ObscuredBool nameCardIdVisible
			{
				get{ return _nameCardIdVisible; }
				set{ _nameCardIdVisible = value; }
			}

			/// <summary>
			/// 背景カード
			/// </summary>
			public ObscuredBool bgCardVisible
			{
				get{ return _bgCardVisible; }
				set{ _bgCardVisible = value; }
			}
			
			/// <summary>
			/// 操作カード
			/// </summary>
			public ObscuredBool cardVisible
			{
				get{ return _cardVisible; }
				set{ _cardVisible = value; }
			}

			/// <summary>
			/// サイン
			/// </summary>
			public ObscuredBool signVisible
			{
				get{ return _signVisible; }
				set{ _signVisible = value; }
			}
			
			/// <summary>
			/// PRP
			/// </summary>
			public ObscuredBool prpVisible
			{
				get{ return _prpVisible; }
				set{ _prpVisible = value; }
			}
			
			/// <summary>
			/// Pレベル
			/// </summary>
			public ObscuredBool pLvVisible
			{
				get{ return _pLvVisible; }
				set{ _pLvVisible = value; }
			}
			
			/// <summary>
			/// ファン数
			/// </summary>
			public ObscuredBool fanVisible
			{
				get{ return _fanVisible; }
				set{ _fanVisible = value; }
			}
			
			/// <summary>
			/// プロデューサーランク
			/// </summary>
			public ObscuredBool pRankVisible
			{
				get{ return _pRankVisible; }
				set{ _pRankVisible = value; }
			}
			
			/// <summary>
			/// コメント
			/// </summary>
			public ObscuredBool commentVisible
			{
				get{ return _commentVisible; }
				set{ _commentVisible = value; }
			}
		}
		
		/// <summary>
		/// 名刺カード情報
		/// </summary>
		private NameCardData _nameCardData;
		
		/// <summary>
		/// Read-only from outside; it stays null after construction until SetNameCard runs, so
		/// callers must set it before reading members through it.
		/// </summary>
		public NameCardData nameCardData{ get{ return _nameCardData; } }
		
		public WorkNameCardData()
		{
			
		}
		
		/// <summary>
		/// 名刺カードを設定する
		/// </summary>
		/// <param name="data">名刺カード情報</param>
		public void SetNameCard( NameCardData data )
		{
			// Stores the reference, not a copy, since NameCardData is a class; later edits through
			// the caller's reference show up here, and passing null clears the card.
			_nameCardData	= data;
		}
		
		/// <summary>
		/// 指定したカードのキャラIDで一番レア度が高いキャラカードのシリーズIDを取得する
		/// 自分の名刺の場合は、アルバムに登録済みのカードのみを対象とする
		/// </summary>
		/// <returns>The card sign identifier.</returns>
		public int GetCardSignId( MasterCardData.CardData cardData, bool isMyself )
		{
			// Both managers are fetched up front, but wdManager is read only in the isMyself
			// branch.
			MasterDataManager mdManager	= MasterDataManager.instance;
			WorkDataManager wdManager	= WorkDataManager.instance;
			
			// Early exit: a card of rarity 7 or more supplies its own series ID, with no album
			// check even when isMyself is true.
			if( (int)cardData.rarity >= 7 )
			{
				return cardData.seriesId;
			}


			Dictionary<int, MasterCardData.CardData> dic = mdManager.masterCardData.dictionary;
			// The scan returns the first matching card in dictionary enumeration order and never
			// compares rarities, so when several cards qualify the result depends on that order.
			// Example: a rarity 5 card for chara 12, with master cards A (chara 12, rarity 7, not
			// in album) and B (chara 12, rarity 8, in album) enumerated A then B. For another
			// player the result is A's series ID; for oneself A is skipped and B's series ID is
			// returned.
			foreach( MasterCardData.CardData _cardData in dic.Values )
			{
				if( _cardData.charaId == cardData.charaId )
				{
					if( (int)_cardData.rarity >= 7 )
					{
						if( isMyself )
						{
							// Album entries are keyed by card ID, so for oneself a qualifying card
							// counts only once it is registered there.
							if( wdManager.albumData.dictionary.ContainsKey( (int)_cardData.id ) )
							{
								return _cardData.seriesId;
							}
						}
						else
						{
							return _cardData.seriesId;
						}
					}
				}
			}
			// 0 means nothing qualified: no card of rarity 7 or above for this character or, for
			// oneself, none of those in the album.
			return 0;
		}
	}

	/// <summary>
	/// Being a struct, it is copied on assignment and when passed by value, so SetData must be
	/// called on the variable that is actually used afterwards. Flags are ints rather than bools,
	/// and comment is a plain string while the other fields are obscured.
	/// </summary>
	public struct WorkNameCardSetPostTemData
	{
		public ObscuredString	nameCardId;
		public ObscuredInt		cardId;
		public ObscuredInt		emblemId1;
		public ObscuredInt		emblemId2;
		public ObscuredInt		bgId;
		public ObscuredInt		nameCardIdEnabled;
		public ObscuredInt		viewIdEnabled;
		public ObscuredInt		prpEnabled;
		public ObscuredInt		plvEnabled;
		public ObscuredInt		fanEnabled;
		public ObscuredInt		rankEnabled;
		public ObscuredInt		commentEnabled;
		public ObscuredInt		cardEnabled;
		public ObscuredInt		signEnabled;
		public ObscuredInt		imgEnabled;
		public string			comment;
		public ObscuredInt		emblemRank1;
		public ObscuredInt		emblemRank2;
		public ObscuredInt		placeType;
		public ObscuredInt		cardX;
		public ObscuredInt		cardY;
		public ObscuredInt		signX;
		public ObscuredInt		signY;
		
		/// <summary>
		/// Assigns every field from its parameter through implicit int-to-ObscuredInt conversion.
		/// The parameter order differs from the field order: idE goes to nameCardIdEnabled, vIdE to
		/// viewIdEnabled, and the two emblem ranks come last, after the sign coordinates.
		/// </summary>
		public void SetData( string namecardid, int cardid, int emblemid1, int emblemid2, int bgid, 
		                    int idE, int vIdE, int prpE, int plvE, int fanE, int rankE, int commentE, int cardE, int signE, int imgE, 
		                    string cmment, int placeT, int cardx, int cardy, int signx, int signy,int emblemrank1, int emblemrank2 )
		{
			nameCardId			= namecardid;
			cardId				= cardid;
			emblemId1			= emblemid1;
			emblemId2			= emblemid2;
			bgId				= bgid;
			viewIdEnabled		= vIdE;
			nameCardIdEnabled	= idE;
			prpEnabled			= prpE;
			plvEnabled			= plvE;
			fanEnabled			= fanE;
			rankEnabled			= rankE;
			commentEnabled		= commentE;
			cardEnabled			= cardE;
			signEnabled			= signE;
			imgEnabled			= imgE;
			comment				= cmment;
			placeType			= placeT;
			cardX				= cardx;
			cardY				= cardy;
			signX				= signx;
			signY				= signy;
			
			emblemRank1			= emblemrank1;
			emblemRank2			= emblemrank2;
		}
	}
}
