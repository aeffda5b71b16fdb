/*
 * Fills a popup listing draw rates per rarity and the cards each rarity can yield, either for a
 * gacha or, through SetScIdolData, for an exchange list keyed by a cost id. SetData reads master
 * data through MasterDataManager and lays out the scroll view, warnings and switch button for rate
 * mode or the plain layout. It then writes up to four rate labels, sorts the available cards into
 * _cardDataTable by rarity, and rebuilds one GachaRateInfoPlate per non-empty rarity, stacked
 * downward. _gachaId, _currentType and _isSingleTicket remember the last data shown, so a repeat
 * call returns early and the switch buttons can redraw the same gacha in the other type.
 * GachaRateSwitchButton calls back into OnClickNormalButton and OnClickBonusButton, and SetData in
 * turn tells it which button to light.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Stage{
	/// <summary>
	/// 확률 표시 리스트.
	/// </summary>
	public class GachaRateList : MonoBehaviour {
		/// <summary>
		/// 표시 타입.
		/// </summary>
		public enum eDispType {
			/// <summary>없음</summary>
			None,
			/// <summary>프리미엄 가챠의 경우</summary>
			Premium,
			/// <summary>프리미엄 가챠 보너스의 경우</summary>
			PremiumBonus,
			/// <summary>한계</summary>
			Max,
		}

		/// <summary>
		/// 확률 오브젝트
		/// 
		/// SSR, SR, R, N의 네 가지
		/// </summary>
		[System.Serializable]
		public class GachaRateObj {
			/// <summary>타이틀</summary>
			public UILabel title;
			/// <summary>확률</summary>
			public UILabel rate;
		}

		/// <summary>
		/// Number of rate label slots in _rareObj; it also bounds the loop that hides unused slots
		/// and must cover the four rarities SetData may fill.
		/// </summary>
		private const int RARE_OBJ_NUM = 4;

		[SerializeField] private GameObject _prefabRareList;	//!< 레어도별 리스트의 프리팹
		[SerializeField] private UILabel _popupTitle;				//!< 팝업의 타이틀
		[SerializeField] private UILabel _rareListTitle;			//!< 레어도별 리스트의 타이틀
		/// <summary>
		/// The initializer only sizes a fresh array; Unity serialization replaces it with the
		/// Inspector array, which needs at least RARE_OBJ_NUM entries because SetData indexes slots
		/// 0 to 3.
		/// </summary>
		[SerializeField] private Stage.GachaRateList.GachaRateObj[] _rareObj = new Stage.GachaRateList.GachaRateObj[Stage.GachaRateList.RARE_OBJ_NUM];		//!< 레어도별 오브젝트
		[SerializeField] private GameObject _rootRateInfo;		//!< 레어도별 인스턴스를 달기 위한 루트
		[SerializeField] private UILabel _textRarity;				//!< 레어도 표시에 이용하는 문구
		[SerializeField] private UILabel _textIdol;					//!< 아이돌 표시에 이용하는 문구
		[SerializeField] private UILabel _warningTop;				//!< 상부의 경고 문구
		[SerializeField] private UILabel _warningBottom;		//!< 하부의 경고 문구
		[SerializeField] private UILabel _textSwitchButtonLOff;		//!< 전환 버튼의 문구(왼쪽·비활성)
		[SerializeField] private UILabel _textSwitchButtonLOn;		//!< 전환 버튼의 문구(왼쪽·활성)
		[SerializeField] private UILabel _textSwitchButtonROff;		//!< 전환 버튼의 문구(오른쪽·비활성)
		[SerializeField] private UILabel _textSwitchButtonROn;		//!< 전환 버튼의 문구(오른쪽·활성)
		[SerializeField] private UIScrollView _scrollView;			//!< 스크롤 뷰
		[SerializeField] private GachaRateSwitchButton _rateSwitchButton;			//!< 전환 버튼
		[SerializeField] private GameObject _rootRate;			//!< 확률 표시 루트
		[SerializeField] private GameObject _rootRareList;			//!< 레어 목록 표시 루트
		/// <summary>
		/// Plates created by the last rebuild; it is cleared whenever the children of _rootRateInfo
		/// are destroyed, so it only holds live plates.
		/// </summary>
		private List<GachaRateInfoPlate> _rateInfoPlateList;	//!< 레어도별 리스트의 인스턴스를 넣는 리스트
		/// <summary>
		/// Cards grouped by rarity, created lazily with keys 0 to 6 and emptied on each rebuild
		/// rather than replaced.
		/// </summary>
		private Dictionary<Stage.GachaSelectDefine.eGachaRareType, List<MasterCardData.CardData>> _cardDataTable;					//!< 레어도별 카드 데이터.
		/// <summary>
		/// Together with _currentType and _isSingleTicket this forms the key SetData compares to
		/// skip a rebuild; all three are written only at the end of a full SetData run.
		/// </summary>
		private int _gachaId;															//!< 가챠 배너의 ID
		private eDispType _currentType;				//!< 현재 표시 타입.
		private bool _isSingleTicket; //!< 단품 구입용 티켓인지.

		/// <summary>
		/// 현재 표시 타입.
		/// </summary>
		/// <value>현재 표시 타입.</value>
		public eDispType currentType{
			get{ return this._currentType;}
		}

		/// <summary>
		/// 데이터의 설정.
		/// </summary>
		public void SetData( int gachaId, eDispType type, bool isSingleTicket = false, bool isForce = false ){
			// Runs before the early return, so even a repeated call with the same arguments
			// scrolls back to the start.
			_scrollView.ResetPosition();

			// 같은 ID라면 아무 것도 하지 않는다.
			if( this._gachaId == gachaId && 
				_currentType == type &&
				_isSingleTicket == isSingleTicket ){
				// A skipped call leaves layout, labels and plates as they were. The fields start
				// at 0, None and false, so a first call with exactly those values also returns
				// here.
				return;
			}

			// 구조상 배율은 각 뽑기에 고정이므로 리스트 형식을 취하지 않는다.
			MasterDataManager mdManager = SingletonMonoBehaviour<MasterDataManager>.instance;

			// 배율 정보라고 표시하는지 판단
			bool isRateMode = false;

			//! 배율로 보일 만한 아이템이 있는지
			List<MasterGachaAvailable.GachaAvailable> _alistAvailable = SingletonMonoBehaviour<MasterDataManager>.instance.masterGachaAvailable.GetListWithGachaId(gachaId);
			// Rate mode needs the global flag and at least one availability row for this gacha; it
			// decides the layout, the odds filter and the header texts below.
			if(GameDefine.GACHA_RATE_ENABLE && _alistAvailable != null && _alistAvailable.Count > 0 ){
				isRateMode = true;
			}

			// 스크롤 영역과 위치 조정
			UIPanel panel = this._scrollView.GetComponent<UIPanel>();
			// The panel clip, scroll position and both root positions are copied out as structs,
			// edited per mode, and written back together after the branch.
			Vector2 clipOffset = panel.clipOffset;
			Vector4 baseClipRegion = panel.baseClipRegion;
			Vector3 scrollPos = this._scrollView.transform.localPosition;

			Vector3 ratePos		= this._rootRate.transform.localPosition;
			Vector3 rareListPos	= this._rootRareList.transform.localPosition;

			if( isRateMode ){
				this._warningTop.gameObject.SetActive( true );
				this._warningBottom.gameObject.SetActive( true );
				this._rateSwitchButton.gameObject.SetActive( true );

				clipOffset.y = 0f;
				baseClipRegion.w = 335f;
				scrollPos.y = -6;

				ratePos.x		= -20;
				ratePos.y		= -92;
				rareListPos.x	= -20;
				rareListPos.y	= -228;

				// A single ticket in rate mode uses the plain layout values and hides the top
				// warning and the switch button, but keeps the bottom warning visible.
				if( isSingleTicket ){
					this._warningTop.gameObject.SetActive( false );

					this._rateSwitchButton.gameObject.SetActive( false );

					clipOffset.y = -32;
					baseClipRegion.w = 400;
					scrollPos.y = 54;

					ratePos.x		= 0;
					ratePos.y		= 0;
					rareListPos.x	= 0;
					rareListPos.y	= -149;
				}
			}
			else{
				this._warningTop.gameObject.SetActive( false );
				this._warningBottom.gameObject.SetActive( false );
				this._rateSwitchButton.gameObject.SetActive( false );

				clipOffset.y = -32;
				baseClipRegion.w = 400;
				scrollPos.y = 54;

				ratePos.x		= 0;
				ratePos.y		= 0;
				rareListPos.x	= 0;
				rareListPos.y	= -149;
			}

			// Writing the modified copies back is what applies the layout; editing the local
			// structs alone changes nothing on screen.
			panel.clipOffset = clipOffset;
			panel.baseClipRegion = baseClipRegion;
			this._scrollView.transform.localPosition = scrollPos;

			this._rootRate.transform.localPosition = ratePos;
			this._rootRareList.transform.localPosition = rareListPos;

			// 배열의 체크.
			if( this._cardDataTable == null ){
				// All seven enum values are added up front so that Clear and the indexer Add below
				// never meet a missing key, as long as GameToGacha maps into 0 to 6.
				this._cardDataTable = new Dictionary<Stage.GachaSelectDefine.eGachaRareType, List<MasterCardData.CardData>>( 7 );
				
				for( int i = 0; i < 7; i++ ){
					this._cardDataTable.Add( (Stage.GachaSelectDefine.eGachaRareType)i, new List<MasterCardData.CardData>()	);
				}
			}
			
			// 카드 데이터.
			MasterGachaRate mGachaRate = mdManager.masterGachaRate;
			// Rate row for this gacha, with the second argument fixed at 0; the same row supplies
			// the rates, the names used in texts and the switch button labels.
			MasterGachaRate.GachaRate gachaRate	= mGachaRate.GetDictionary( gachaId, 0 );	// 배율.

			//텍스트：뽑기배율정보
			this._popupTitle.text = mdManager.GetStaticText( StaticText.TextId.Gacha0134 );

			//텍스트：배율별 리스트
			this._rareListTitle.text = mdManager.GetStaticText( StaticText.TextId.Gacha0054 );

			// 배율 정보를 설정.
			int rateNum = 0;

			// Rarities are packed into consecutive slots, and any rate below 1.0 is skipped. For
			// example, SSR 3, SR 0.5, R 12 and N 0 put SSR in slot 0 and R in slot 1, leaving
			// rateNum at 2. Any other type, such as None, fills nothing.
			if( type == eDispType.Premium ){
				if( gachaRate.rateSSR >= 1.0f ){
					this._rareObj[ rateNum ].title.text = mdManager.GetStaticText( StaticText.TextId.Gacha0047 ); //!< 텍스트：SSR
					this._rareObj[ rateNum ].rate.text = string.Format( mdManager.GetStaticText( StaticText.TextId.Gacha0043 ), gachaRate.rateSSR );

					rateNum++;
				}

				if( gachaRate.rateSR >= 1.0f ){
					this._rareObj[ rateNum ].title.text = mdManager.GetStaticText( StaticText.TextId.Gacha0046 ); //!< 텍스트：SR
					this._rareObj[ rateNum ].rate.text = string.Format( mdManager.GetStaticText( StaticText.TextId.Gacha0043 ), gachaRate.rateSR );

					rateNum++;
				}

				if( gachaRate.rateR >= 1.0f ){
					this._rareObj[ rateNum ].title.text = mdManager.GetStaticText( StaticText.TextId.Gacha0045 ); //!< 텍스트：R
					this._rareObj[ rateNum ].rate.text = string.Format( mdManager.GetStaticText( StaticText.TextId.Gacha0043 ), gachaRate.rateR );

					rateNum++;
				}

				if( gachaRate.rateN >= 1.0f ){
					this._rareObj[ rateNum ].title.text = mdManager.GetStaticText( StaticText.TextId.Gacha0044 ); //!< 텍스트：N
					this._rareObj[ rateNum ].rate.text = string.Format( mdManager.GetStaticText( StaticText.TextId.Gacha0043 ), gachaRate.rateN );

					rateNum++;
				}
			}
			else if( type == eDispType.PremiumBonus ){
				// The bonus view reads the second set of rate fields with the same packing rule.
				if( gachaRate.rateSSR2 >= 1.0f ){
					this._rareObj[ rateNum ].title.text = mdManager.GetStaticText( StaticText.TextId.Gacha0047 ); //!< 텍스트：SSR
					this._rareObj[ rateNum ].rate.text = string.Format( mdManager.GetStaticText( StaticText.TextId.Gacha0043 ), gachaRate.rateSSR2 );

					rateNum++;
				}

				if( gachaRate.rateSR2 >= 1.0f ){
					this._rareObj[ rateNum ].title.text = mdManager.GetStaticText( StaticText.TextId.Gacha0046 ); //!< 텍스트：SR
					this._rareObj[ rateNum ].rate.text = string.Format( mdManager.GetStaticText( StaticText.TextId.Gacha0043 ), gachaRate.rateSR2 );

					rateNum++;
				}

				if( gachaRate.rateR2 >= 1.0f ){
					this._rareObj[ rateNum ].title.text = mdManager.GetStaticText( StaticText.TextId.Gacha0045 ); //!< 텍스트：R
					this._rareObj[ rateNum ].rate.text = string.Format( mdManager.GetStaticText( StaticText.TextId.Gacha0043 ), gachaRate.rateR2 );

					rateNum++;
				}

				if( gachaRate.rateN2 >= 1.0f ){
					this._rareObj[ rateNum ].title.text = mdManager.GetStaticText( StaticText.TextId.Gacha0044 ); //!< 텍스트：N
					this._rareObj[ rateNum ].rate.text = string.Format( mdManager.GetStaticText( StaticText.TextId.Gacha0043 ), gachaRate.rateN2 );

					rateNum++;
				}
			}

			// Only each slot's title object is toggled; in the example above, slots 2 and 3 are
			// hidden.
			for( int i = 0; i < RARE_OBJ_NUM; i++ ){
				if( i < rateNum ){
					this._rareObj[ i ].title.gameObject.SetActive( true );
				}
				else{
					this._rareObj[ i ].title.gameObject.SetActive( false );
				}
			}

			// 뽑기에 나올 만한 카드 데이터 취득
			List<MasterGachaAvailable.GachaAvailable> alistAvailable = mdManager.masterGachaAvailable.GetListWithGachaId( gachaId );
			MasterCardData mcd = mdManager.masterCardData;
			MasterGachaAvailable.GachaAvailable gacha = null;

			// 카드 데이터를 정리.
			for( int i = 0; i < 7; i++ ){
				// Lists are emptied in place, so every call starts with no cards while all seven
				// keys stay present.
				this._cardDataTable[(Stage.GachaSelectDefine.eGachaRareType)i].Clear();
			}

			// The null test in the loop condition lets a gacha with no availability rows fall
			// through to an empty table and the early return below.
			for( int i = 0; alistAvailable != null && i < alistAvailable.Count; i++ ){
				gacha = alistAvailable[i];

				// 배율이 0인 건 표시하지 않는다.
				MasterCardData.CardData cardData = mcd.dictionary[(int)gacha.rewardId];

				// In rate mode, cards whose odds for the shown type are zero are left out; outside
				// rate mode every available card is listed. The odds are compared after an int
				// cast.
				if( type == eDispType.Premium ){
					if( isRateMode ){
						if((int)gacha.relativeOdds == 0 ){
							continue;
						}
					}
				}
				else if( type == eDispType.PremiumBonus ){
					if( isRateMode ){
						if((int)gacha.relativeSrOdds == 0 ){
							continue;
						}
					}
				}

				// 레어도
				Stage.GachaSelectDefine.eGachaRareType rareType = Stage.GachaSelectDefine.Changer.GameToGacha( (GameDefine.eCardRarity)(int)cardData.rarity );

				// Within each rarity, cards keep the order of the availability rows.
				this._cardDataTable[rareType].Add( cardData );
			}

			// 보여야 할 레어도와 보여선 안 될 레어도가 있기 때문에
			// 일일이 체크하고 표시하게 한다.
			List<Stage.GachaSelectDefine.eGachaRareType> rareTable = new List<Stage.GachaSelectDefine.eGachaRareType>();

			// Only SSR, SR, R and N are checked, in that order, which fixes the top-to-bottom
			// order of the plates; cards grouped under the other keys are never shown.
			if( this._cardDataTable[ Stage.GachaSelectDefine.eGachaRareType.SSR ].Count > 0 ){
				rareTable.Add( Stage.GachaSelectDefine.eGachaRareType.SSR );
			}

			if( this._cardDataTable[ Stage.GachaSelectDefine.eGachaRareType.SR ].Count > 0 ){
				rareTable.Add( Stage.GachaSelectDefine.eGachaRareType.SR );
			}

			if( this._cardDataTable[ Stage.GachaSelectDefine.eGachaRareType.R ].Count > 0 ){
				rareTable.Add( Stage.GachaSelectDefine.eGachaRareType.R );
			}

			if( this._cardDataTable[ Stage.GachaSelectDefine.eGachaRareType.N ].Count > 0 ){
				rareTable.Add( Stage.GachaSelectDefine.eGachaRareType.N );
			}

			if( rareTable.Count == 0 ){
				// With no cards, the old plates, the bottom-warning position and the texts stay,
				// and the stored id, type and ticket flag are not updated.
				return;
			}

			// 레어도 리스트에 대한 설정.
			if( _rateInfoPlateList == null ) {
				this._rateInfoPlateList = new List<GachaRateInfoPlate>();
			}

			// Old plates are destroyed before new ones are made, and the list is cleared to match.
			NGUITools.DestroyChildren( this._rootRateInfo.transform );

			this._rateInfoPlateList.Clear();

			float posY = 0;

			for( int i = 0; i < rareTable.Count; i++ ){
				GameObject rareListObj = Instantiate( this._prefabRareList);
				GachaRateInfoPlate rareListTitle = rareListObj.GetComponent<GachaRateInfoPlate>();

				rareListTitle = rareListObj.GetComponent<GachaRateInfoPlate>();

				rareListTitle.transform.parent = this._rootRateInfo.transform;
				rareListTitle.transform.localScale = Vector3.one;
				// Each plate sits 110 above the running offset, which then drops by the plate
				// height plus 100. With heights 300 and 200, the plates land at 110 and -290,
				// leaving posY at -700.
				rareListTitle.transform.localPosition = Vector3.zero + (new Vector3( 0, posY + 110, 0) );

				// 나오는 카드에 의해 갯수가 바뀌어간다.
				rareListTitle.SetData( gachaId, (int)type, rareTable[ i ], _cardDataTable[ rareTable[ i ] ] );

				this._rateInfoPlateList.Add( rareListTitle );

				posY -= ( rareListTitle.GetHeight() + 100 );
			}

			{
				// 경고 문구.
				Vector3 pos = this._warningBottom.gameObject.transform.localPosition;
				
				// The bottom warning follows the last plate: with posY at -700 it goes to -726 for
				// a single ticket, otherwise to -804.
				if( isSingleTicket ){
					pos.y = (float)posY - (float)26;
				}
				else{
					pos.y = (float)posY - ( 52 * 2);
				}

				this._warningBottom.gameObject.transform.localPosition = pos;
			}

			// Rate mode builds both headers from master strings 2 and 3 with the name of the rate
			// set shown; outside rate mode fixed static texts are used.
			if( isRateMode ){
				// 넷타가 있는 경우
				if( type == eDispType.Premium ){
					this._textRarity.text = string.Format( mdManager.masterString.GetText(MasterString.eCategory.Gacha, 2 ), gachaRate.name );
					this._textIdol.text = string.Format( mdManager.masterString.GetText(MasterString.eCategory.Gacha, 3 ), gachaRate.name );
				}
				else if( type == eDispType.PremiumBonus ){
					this._textRarity.text = string.Format( mdManager.masterString.GetText(MasterString.eCategory.Gacha, 2 ), gachaRate.name2 );
					this._textIdol.text = string.Format( mdManager.masterString.GetText(MasterString.eCategory.Gacha, 3 ), gachaRate.name2 );
				}
			}
			else{
				// 넷타가 없는 통상판 이벤트 케어
				this._textRarity.text = mdManager.GetStaticText( StaticText.TextId.Gacha0151 );//텍스트：배율
				this._textIdol.text = mdManager.GetStaticText( StaticText.TextId.Gacha0054 );//텍스트：배율별 리스트
			}

			//텍스트：확률 표시
			this._textSwitchButtonLOff.text = (string)gachaRate.name;
			this._textSwitchButtonLOn.text = (string)gachaRate.name;

			//텍스트：확률 표시 2
			this._textSwitchButtonROff.text = (string)gachaRate.name2;
			this._textSwitchButtonROn.text = (string)gachaRate.name2;

			// Warning texts are written only in rate mode; otherwise the warnings were hidden
			// above and keep their previous text.
			if( isRateMode ){
				this._warningTop.text = string.Format( mdManager.masterString.GetText(MasterString.eCategory.Gacha, 4 ), gachaRate.name, gachaRate.name2 );//텍스트：보라 상 경고문 ○○/○○판이 계산에 포함시키지 않습니다
				this._warningBottom.text = mdManager.masterString.GetText(MasterString.eCategory.Gacha, 5 );//텍스트：보라 하 경고문 확률 표시는 로딩에 들어갔을 때의 ALL 엽기판의 값입니다. 동시에 「입수한 아이돌」수로 계산하고 있습니다。
			}

			if( type == eDispType.Premium ){
				// isForce lets the caller light the button silently; without it, the switch button
				// plays its sound only when the type changes. Type None leaves the switch
				// untouched.
				this._rateSwitchButton.SetDispType( eDispType.Premium, isForce );
			}
			else if( type == eDispType.PremiumBonus ){
				this._rateSwitchButton.SetDispType( eDispType.PremiumBonus, isForce );
			}

			// Stored last, so the early-return key only reflects calls that got past the
			// empty-card return.
			this._gachaId = gachaId;
			this._currentType = type;
			this._isSingleTicket = isSingleTicket;
		}

		/// <summary>
		/// 교환 대상 아이돌 데이터의 설정.
		/// </summary>
		public void SetScIdolData( int costId ){
			// 배열의 체크.
			if( this._cardDataTable == null ){
				// Same lazy table setup as in SetData.
				this._cardDataTable = new Dictionary<Stage.GachaSelectDefine.eGachaRareType, List<MasterCardData.CardData>>( 7 );
				for( int i = 0; i < 7; i++ ){
					this._cardDataTable.Add( (Stage.GachaSelectDefine.eGachaRareType)i, new List<MasterCardData.CardData>()	);
				}
			}
			
			// 카드 데이터.
			MasterDataManager mdManager = SingletonMonoBehaviour<MasterDataManager>.instance;

			//텍스트：뽑기배율정보
			this._popupTitle.text = mdManager.GetStaticText( StaticText.TextId.Gacha0135 );//텍스트：뽑기배율정보


			//텍스트：배율별 리스트
			this._rareListTitle.text = mdManager.GetStaticText( StaticText.TextId.Gacha0106 );

			// 뽑기에 나올 만한 카드 데이터 취득
			List<MasterPremiumScList.PremiumScList> alistAvailable = mdManager.masterPremiumScList.GetListWithCostId( costId );
			
			MasterCardData mcd = mdManager.masterCardData;
			
			// 카드 데이터를 정리.
			for( int i = 0; i < 7; i++ ){
				this._cardDataTable[(Stage.GachaSelectDefine.eGachaRareType)i].Clear();
			}

			MasterPremiumScList.PremiumScList item = null;

			// Null rows are skipped, and each card goes into its rarity list with no odds
			// filtering.
			for( int i = 0; i < alistAvailable.Count; i++ ){
				item = alistAvailable[ i ];

				if( item != null ){
					MasterCardData.CardData cardData = mcd.dictionary[(int)item.rewardId];
					
					// 레어도
					Stage.GachaSelectDefine.eGachaRareType rareType = Stage.GachaSelectDefine.Changer.GameToGacha( (GameDefine.eCardRarity)(int)cardData.rarity );
					
					this._cardDataTable[rareType].Add( cardData );
				}
			}
			
			// 보여야 할 레어도와 보여선 안 될 레어도가 있기 때문에
			// 일일이 체크하고 표시하게 한다.
			List<Stage.GachaSelectDefine.eGachaRareType> rareTable = new List<Stage.GachaSelectDefine.eGachaRareType>();
			
			// Same fixed SSR, SR, R, N order and early return as in SetData. Layout, warnings and
			// the stored id and type are not touched here, so a later SetData matching the stored
			// values still returns early.
			if( this._cardDataTable[ Stage.GachaSelectDefine.eGachaRareType.SSR ].Count > 0 ){
				rareTable.Add( Stage.GachaSelectDefine.eGachaRareType.SSR );
			}
			
			if( this._cardDataTable[ Stage.GachaSelectDefine.eGachaRareType.SR ].Count > 0 ){
				rareTable.Add( Stage.GachaSelectDefine.eGachaRareType.SR );
			}
			
			if( this._cardDataTable[ Stage.GachaSelectDefine.eGachaRareType.R ].Count > 0 ){
				rareTable.Add( Stage.GachaSelectDefine.eGachaRareType.R );
			}
			
			if( this._cardDataTable[ Stage.GachaSelectDefine.eGachaRareType.N ].Count > 0 ){
				rareTable.Add( Stage.GachaSelectDefine.eGachaRareType.N );
			}
			
			if( rareTable.Count == 0 ){
				return;
			}
			
			// 레어도 리스트에 대한 설정.
			if( this._rateInfoPlateList == null ) {
				this._rateInfoPlateList = new List<GachaRateInfoPlate>();
			}
			
			NGUITools.DestroyChildren( this._rootRateInfo.transform );
			
			this._rateInfoPlateList.Clear();
			
			float posY = 0;
			
			for( int i = 0; i < rareTable.Count; i++ ){
				GameObject rareListObj = Instantiate( this._prefabRareList);
				GachaRateInfoPlate rareListTitle = rareListObj.GetComponent<GachaRateInfoPlate>();
				
				rareListTitle = rareListObj.GetComponent<GachaRateInfoPlate>();
				
				rareListTitle.transform.parent = this._rootRateInfo.transform;
				rareListTitle.transform.localScale = Vector3.one;
				// Plates are stacked with the same 110 and 100 offsets as in SetData; they get
				// costId where SetData passes a gacha id, and always the Premium type.
				rareListTitle.transform.localPosition = Vector3.zero + (new Vector3( 0, posY + 110, 0) );
				
				// 나오는 카드에 의해 갯수가 바뀌어간다.
				// プレミアム「ガシャではない」ので、"GachaId"ではない，"CostId"をセットします．
				rareListTitle.SetData( costId, (int)eDispType.Premium, rareTable[ i ], _cardDataTable[ rareTable[ i ] ] );
				
				this._rateInfoPlateList.Add( rareListTitle );
				
				posY -= ( rareListTitle.GetHeight() + 100 );
			}
		}

		/// 통상 버튼을 클릭한 경우.
		public void OnClickNormalButton(){
			// Redraws the last gacha in the normal type; isSingleTicket is passed as false, so a
			// single-ticket view switches to the non-single layout.
			this.SetData( this._gachaId, eDispType.Premium, false );
		}

		/// <summary>
		/// Same as the normal button but for the bonus rates; if bonus is already shown with no
		/// single ticket, only the scroll reset happens.
		/// </summary>
		public void OnClickBonusButton(){
			this.SetData( this._gachaId, eDispType.PremiumBonus, false );
		}
	}
}
