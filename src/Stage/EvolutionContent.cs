/*
 * Shows one evolution choice: a source card, up to three required items and the card it evolves
 * into, and reports taps on any of these as the plate's selection number. SetCardDownloadManager
 * must run first, because both Create methods use the download manager it stores and the normal
 * path reads the album data it loads. The first Create call instantiates the child icons and wires
 * their callbacks. Later calls refresh the contents only when the selection number changes. Each
 * refresh recomputes _touchFlag, which gates every tap callback and sets whether the frame and
 * evolution icon are tinted white or gray.
 */
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// 가이드 진화 선택
	/// </summary>
	public class EvolutionContent : MonoBehaviour
	{
		/// <summary>
		/// 콜백
		/// </summary>
		public delegate void CallbackFunc(int index);

		/// <summary>
		/// 콜백 카드 클릭
		/// </summary>
		public delegate void CallbackCardOnClickFunc(int cardIndex, int serialId);

		/// <summary>
		/// 콜백 튜토리얼 카드 클릭
		/// </summary>
		public delegate void CallbackTutorialCardOnClickFunc(int cardId);

		/// <summary>
		/// 콜백 아이템 클릭
		/// </summary>
		public delegate void CallbackItemOnClickFunc(int itemId);

		//----------------------------------------------------------------------------
		//!	@brief	constant variable.
		//----------------------------------------------------------------------------
		private const string HATENA_ICON = "icon_card_question_{0:00}_s";

		// 진화 프레임 리소스 명
		private const string FRAME_SPRITE_OFF = "frame_part_05";
		private const string FRAME_SPRITE_ON = "frame_part_06";
		//----------------------------------------------------------------------------
		//!	@brief	public variable.
		//----------------------------------------------------------------------------
		/// <summary>
		/// コールバック.
		/// </summary>
		public CallbackFunc CallbackOnClick;

		/// <summary>
		/// コールバック.
		/// </summary>
		public CallbackCardOnClickFunc CallbackCardOnClick;

		/// <summary>
		/// コールバック.
		/// </summary>
		public CallbackTutorialCardOnClickFunc CallbackTutorialCardOnClick;

		/// <summary>
		/// コールバック.
		/// </summary>
		public CallbackItemOnClickFunc CallbackItemClick;
		//----------------------------------------------------------------------------
		//!	@brief	private variable (SerializeField).
		//----------------------------------------------------------------------------
		/// <summary>
		/// カードアイコン.
		/// </summary>
		[SerializeField]
		private GameObject		_cardIcon;

		/// <summary>
		/// アイテムアイコン.
		/// </summary>
		[SerializeField]
		private GameObject		_itemIcon;

		/// <summary>
		/// カードオブジェクト.
		/// </summary>
		[SerializeField]
		private GameObject		_cardObject;

		/// <summary>
		/// アイテムオブジェクト.
		/// </summary>
		[SerializeField]
		private GameObject		_itemObject1;

		/// <summary>
		/// アイテムオブジェクト.
		/// </summary>
		[SerializeField]
		private GameObject		_itemObject2;

		/// <summary>
		/// アイテムオブジェクト.
		/// </summary>
		[SerializeField]
		private GameObject		_itemObject3;

		/// <summary>
		/// 進化オブジェクト.
		/// </summary>
		[SerializeField]
		private GameObject		_evolutionObject;

		/// <summary>
		/// フレームオブジェクト.
		/// </summary>
		[SerializeField]
		private GameObject		_frameObject;

		/// <summary>
		/// テクスチャが取得できない場合のハテナスプライト
		/// </summary>
		[SerializeField]
		private UISprite _hatenaSprite;
		//----------------------------------------------------------------------------
		//!	@brief	private variable.
		//----------------------------------------------------------------------------
		/// <summary>
		/// カードアイコン.
		/// </summary>
		private GameObject		_cardIconObject;

		/// <summary>
		/// アイテムアイコン.
		/// </summary>
		private GameObject		_itemIcon1;

		/// <summary>
		/// アイテムアイコン.
		/// </summary>
		private GameObject		_itemIcon2;

		/// <summary>
		/// アイテムアイコン.
		/// </summary>
		private GameObject		_itemIcon3;

		/// <summary>
		/// 進化アイコン.
		/// </summary>
		private GameObject		_evolutionIconObject;

		/// <summary>
		/// フレーム制御.
		/// </summary>
		private EvolutionContentFrame	_evolutionFrameScript;

		/// <summary>
		/// ダウンロードマネージャ参照.
		/// </summary>
		private MemberCardDownloadManager _manager;

		/// <summary>
		/// Album records fetched in SetCardDownloadManager. CreateEvolutionContents checks whether
		/// the evolution target's id is a key of its dictionary to decide between the question-mark
		/// mask and the real card image.
		/// </summary>
		private WorkAlbumData _workAlbumData;

		/// <summary>
		/// Card shown by the normal path. The main texture callback compares against it to drop
		/// replies for a card no longer shown, and GetCardSerialId reads it. The tutorial path
		/// never assigns it.
		/// </summary>
		private WorkCardData.CardData _workCardData;

		/// <summary>
		/// フラグ.
		/// </summary>
		private bool			_touchFlag;

		/// <summary>
		/// 選択番号.
		/// </summary>
		private int				_selectNum = -1;

		// チュートリアルカードID
		private int _tutorialCardId;

		//!	@brief	script variable.
		//----------------------------------------------------------------------------
		/// <summary>
		/// カードアイコン.
		/// </summary>
		private CardIcon		_cardIconScript;
		/// <summary>
		/// CardIcon on the evolution-target icon. Its click handler is reassigned to
		/// CallbackFromEvolution on every refresh.
		/// </summary>
		private CardIcon		_evolutionCardIconScript;

		/// <summary>
		/// アイテムアイコン.
		/// </summary>
		private	MemberItemIcon	_itemIconScript1;
		/// <summary>
		/// Item slots 2 and 3 are optional; each is hidden when its required item id is zero or
		/// less.
		/// </summary>
		private	MemberItemIcon	_itemIconScript2;
		private	MemberItemIcon	_itemIconScript3;
		//----------------------------------------------------------------------------
		private bool			_firstFlag = true;

		/// <summary>
		/// 初期設定.
		/// </summary>
		/// <param name="manager">Manager.</param>
		public void SetCardDownloadManager(MemberCardDownloadManager manager)
		{
			// Only the first manager passed in is kept, and later calls do not replace it.
			if(_manager == null)
			{
				_manager = manager;
			}

			// Album data is read again on every call, so calling this again picks up newly
			// registered cards.
			_workAlbumData = SingletonMonoBehaviour<WorkDataManager>.instance.albumData;
		}

		/// <summary>
		/// ロード
		/// </summary>
		/// <param name="cardData">Card data.</param>
		/// <param name="selectNum">Select number.</param>
		public void CreateEvolutionContents(WorkCardData.CardData cardData, int selectNum)
		{
			// One-time construction shared with the tutorial method: children are added under the
			// serialized anchor objects, and the flag then stops either method from adding
			// duplicates.
			if (_firstFlag)
			{
				// カード情報
				_cardIconObject = NGUITools.AddChild(_cardObject, _cardIcon);

				// アイテム情報
				_itemIcon1 = NGUITools.AddChild(_itemObject1, _itemIcon);
				_itemIcon2 = NGUITools.AddChild(_itemObject2, _itemIcon);
				_itemIcon3 = NGUITools.AddChild(_itemObject3, _itemIcon);

				// 進化情報
				_evolutionIconObject = NGUITools.AddChild(_evolutionObject, _cardIcon);


				//───────────────────────────────
				// カードアイコン
				//───────────────────────────────
				_cardIconScript = _cardIconObject.GetComponent<CardIcon> ();
				// In normal mode a tap goes to CallbackOnClickFromCard, which is gated by
				// _touchFlag. A press goes to CallbackOnPressFromCard, which forwards the card
				// index and serial id without that gate.
				_cardIconScript.CallbackOnClick = this.CallbackOnClickFromCard;
				_cardIconScript.CallbackOnPress = this.CallbackOnPressFromCard;

				//───────────────────────────────
				// アイテムアイコン
				//───────────────────────────────
				_itemIconScript1 = _itemIcon1.GetComponent<MemberItemIcon> ();
				_itemIconScript2 = _itemIcon2.GetComponent<MemberItemIcon> ();
				_itemIconScript3 = _itemIcon3.GetComponent<MemberItemIcon> ();

				// All three item slots share the same handlers, which receive the tapped item's
				// id.
				_itemIconScript1.CallbackItemClick = CallbackFromItem;
				_itemIconScript2.CallbackItemClick = CallbackFromItem;
				_itemIconScript3.CallbackItemClick = CallbackFromItem;

				_itemIconScript1.CallbackItemOnPress = CallbackFromItemOnPress;
				_itemIconScript2.CallbackItemOnPress = CallbackFromItemOnPress;
				_itemIconScript3.CallbackItemOnPress = CallbackFromItemOnPress;

				_itemIconScript1.SetOnClickCallback ();
				_itemIconScript2.SetOnClickCallback ();
				_itemIconScript3.SetOnClickCallback ();

				_itemIconScript1.SetOnPressCallback();
				_itemIconScript2.SetOnPressCallback();
				_itemIconScript3.SetOnPressCallback();

				//───────────────────────────────
				// 進化
				//───────────────────────────────
				_evolutionCardIconScript = _evolutionIconObject.GetComponent<CardIcon> ();

				// 初期設定
				{
					// Starting state: all card overlays hidden, frame style 1 on both card icons,
					// and every item slot in Evolution display mode.
					_cardIconScript.SetActiveAll (false);
					_cardIconScript.SetCardFrame (1);

					_evolutionCardIconScript.SetActiveAll (false);
					_evolutionCardIconScript.SetCardFrame (1);

					_itemIconScript1.SetItemStatusActive (MemberItemIcon.WorkType.Evolution);
					_itemIconScript2.SetItemStatusActive (MemberItemIcon.WorkType.Evolution);
					_itemIconScript3.SetItemStatusActive (MemberItemIcon.WorkType.Evolution);
				}

				_firstFlag = false;
			}

			// The refresh runs only for a new selection number, so a repeated call with the same
			// number leaves the plate unchanged even if cardData differs. _selectNum starts at -1,
			// so a first call with -1 would skip the refresh.
			if (selectNum != _selectNum)
			{
				_selectNum = selectNum;
				// _touchFlag starts true and each unmet requirement clears it. For example, an
				// item that needs 3 while 2 are held makes it false, and so does love below max.
				_touchFlag = true;

				_workCardData = cardData;

				// An evolution target missing from the album gets a question mark for the source
				// card's attribute. Otherwise the mask is hidden.
				if (!_workAlbumData.dictionary.ContainsKey((int)cardData.GetEvolutionId()))
				{
					SetMaskForUnjoinedCard((int)cardData.GetAttribute());
				}
				else
				{
					_hatenaSprite.gameObject.SetActive(false);
				}

				// The frame component is looked up once and reused on later refreshes.
				if (_evolutionFrameScript == null)
				{
					_evolutionFrameScript = _frameObject.GetComponent<EvolutionContentFrame>();
				}

				// メイン画像取得.
				_manager.RequestGetTexture (cardData.GetCardId(), (texture, id) => {
					// The texture callback may arrive after a newer request; comparing the
					// plate's current card with the requested one drops replies meant for another card.
					if (_workCardData == cardData && cardData.GetCardId() == id)	_cardIconScript.SetTexture (texture);
				}, 6);

				// カードの状態.
				if (cardData.love >= cardData.GetLoveMax())
				{
					// Love at or above GetLoveMax shows max status. For example, love 100 with max
					// 100 shows max, and love 99 shows normal.
					_cardIconScript.SetCardStatus (CardIcon.WorkStatus.max);
				}
				else
				{
					_cardIconScript.SetCardStatus (CardIcon.WorkStatus.normal);
				}
				_cardIconScript.SetStatusLabel (cardData.love);

				// Stored on the icon so the icon's press callback can report this serial id.
				_cardIconScript.serialId = cardData.serialId;
				SetEnabelCardIconProtect(cardData.isProtect);

				// 必須アイテム1.
				int num = 0;
				// The held count stays 0 when the item is not in the inventory dictionary. For
				// example, a requirement of 5 that is not owned shows 0 against 5 and clears
				// _touchFlag.
				if (SingletonMonoBehaviour<WorkDataManager>.instance.itemData.dictionary.ContainsKey (cardData.GetEvolveItemId (1)))
				{
					WorkItemData.ItemData itemData = SingletonMonoBehaviour<WorkDataManager>.instance.itemData.dictionary [cardData.GetEvolveItemId (1)];
					num = itemData.num;
				}
				// The reply is applied only when its id equals this card's slot-1 item id. The
				// frame is enabled together with the texture.
				_manager.RequestGetTexture (cardData.GetEvolveItemId (1), (texture, id) => {
					if (cardData.GetEvolveItemId (1) == id) {
						_itemIconScript1.SetItemTexture (texture);
						_itemIconScript1.SetItemFrame (true);
					}
				}, 5);
				_itemIconScript1.SetItemId (cardData.GetEvolveItemId (1));
				_itemIconScript1.SetResourceText (num, cardData.GetEvolveItemNum (1));
				// The comparison is strict, so holding exactly the required number keeps the plate
				// touchable. For example, 5 held with 5 required passes.
				if (num < cardData.GetEvolveItemNum (1)) _touchFlag = false;

				// 必須アイテム2.
				if (cardData.GetEvolveItemId (2) > 0)
				{
					int item2num = 0;
					//　すでに所持しているか確認する。
					if (SingletonMonoBehaviour<WorkDataManager>.instance.itemData.dictionary.ContainsKey (cardData.GetEvolveItemId (2)))
					{
						WorkItemData.ItemData itemData = SingletonMonoBehaviour<WorkDataManager>.instance.itemData.dictionary [cardData.GetEvolveItemId (2)];
						item2num = itemData.num;
						_itemIconScript2.SetItemId (itemData.GetId ());
					}
					
					// Whatever ran above, the slot ends up with the card's required item id. The
					// count text compares the held number with the required number.
					_itemIconScript2.SetItemId (cardData.GetEvolveItemId (2));
					_itemIconScript2.SetResourceText (item2num, cardData.GetEvolveItemNum (2));
					if (item2num< cardData.GetEvolveItemNum (2)) _touchFlag = false;

					// The slot is made active again here because an earlier refresh may have
					// hidden it.
					_itemIcon2.SetActive (true);
					_manager.RequestGetTexture (cardData.GetEvolveItemId (2), (texture, id) => {
						if (cardData.GetEvolveItemId (2) == id) {
							_itemIconScript2.SetItemTexture (texture);
							_itemIconScript2.SetItemFrame (true);
						}
					}, 5);
				}
				else
				{
					_itemIcon2.SetActive (false);
				}

				// 必須アイテム3.
				if (cardData.GetEvolveItemId (3) > 0)
				{
					int item3num = 0;
					//　すでに所持しているか確認する。
					if (SingletonMonoBehaviour<WorkDataManager>.instance.itemData.dictionary.ContainsKey (cardData.GetEvolveItemId (3)))
					{
						WorkItemData.ItemData itemData = SingletonMonoBehaviour<WorkDataManager>.instance.itemData.dictionary [cardData.GetEvolveItemId (3)];
						item3num = itemData.num;
						_itemIconScript3.SetItemId (itemData.GetId ());
					}
					_itemIconScript3.SetItemId (cardData.GetEvolveItemId (3));
					_itemIconScript3.SetResourceText (item3num, cardData.GetEvolveItemNum (3));
					if (item3num < cardData.GetEvolveItemNum (3)) _touchFlag = false;

					_itemIcon3.SetActive (true);
					_manager.RequestGetTexture (cardData.GetEvolveItemId (3), (texture, id) => {
						if (cardData.GetEvolveItemId (3) == id) {
							_itemIconScript3.SetItemTexture (texture);
							_itemIconScript3.SetItemFrame (true);
						}
					}, 5);
				}
				else
				{
					_itemIcon3.SetActive (false);
				}

				// 進化カード.
				MasterCardData.CardData evolutionCardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData ((int)cardData.GetEvolutionId ());
				// First tries a local resource whose path uses the target id padded to six digits.
				// For example, id 1234 gives Card/001234/card/card_001234_s. A null result falls
				// back to the download manager.
				Texture2D evolutionCardTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(string.Format("Card/{0:000000}/card/card_{0:000000}_s", evolutionCardData.id), true, false);
				
				if (evolutionCardTexture != null)
				{
					_evolutionCardIconScript.SetTexture(evolutionCardTexture);
				}
				else
				{
					_manager.RequestGetTexture (evolutionCardData.id, (texture, id) => {
						if (evolutionCardData.id == id) _evolutionCardIconScript.SetTexture (texture);
					}, 0);
				}
				
				// Taps on the evolution icon report the selection only while _touchFlag is true.
				_evolutionCardIconScript.CallbackOnClick = CallbackFromEvolution;

				// 進化確認
				if (cardData.love < cardData.GetLoveMax()) _touchFlag = false;
				// When the plate is not touchable, the evolution icon is grayed and any visible
				// question mark is tinted gray. SetMaskForUnjoinedCard resets that tint to white
				// on the next refresh that shows the mask.
				if (!_touchFlag)
				{
					_evolutionCardIconScript.SetCardIconGray ();
					if (_hatenaSprite.gameObject.activeSelf)
					{
						_hatenaSprite.color = Color.gray;
					}
				}
				// EvolutionContentFrame tints the frame sprite white when true and gray when
				// false.
				_evolutionFrameScript.SetTouchStatus (_touchFlag);
			}
		}

		/// <summary>
		/// CreateEvolutionContentsのチュートリアル用
		/// </summary>
		/// <param name="cardData">Card data.</param>
		/// <param name="selectNum">Select number.</param>
		public void CreateTutorialEvolutionContents(MasterCardData.CardData cardData, int selectNum)
		{
			// Tutorial variant driven by master card data instead of an owned card. It builds the
			// same children once, but wires the card icon to the tutorial handlers.
			if (_firstFlag)
			{
				// カード情報
				_cardIconObject = NGUITools.AddChild(_cardObject, _cardIcon);

				// アイテム情報
				_itemIcon1 = NGUITools.AddChild(_itemObject1, _itemIcon);
				_itemIcon2 = NGUITools.AddChild(_itemObject2, _itemIcon);
				_itemIcon3 = NGUITools.AddChild(_itemObject3, _itemIcon);

				// 進化情報
				_evolutionIconObject = NGUITools.AddChild(_evolutionObject, _cardIcon);


				//───────────────────────────────
				// カードアイコン
				//───────────────────────────────
				_cardIconScript = _cardIconObject.GetComponent<CardIcon> ();
				// In tutorial mode a tap arrives through CallbackOnCardPress and a press goes to
				// CallbackOnPressTutorialFromCard, which reports the stored tutorial card id.
				_cardIconScript.CallbackOnCardPress = this.CallbackOnClickTutorialFromCard;
				_cardIconScript.CallbackOnPress = this.CallbackOnPressTutorialFromCard;

				//───────────────────────────────
				// アイテムアイコン
				//───────────────────────────────
				_itemIconScript1 = _itemIcon1.GetComponent<MemberItemIcon> ();
				_itemIconScript2 = _itemIcon2.GetComponent<MemberItemIcon> ();
				_itemIconScript3 = _itemIcon3.GetComponent<MemberItemIcon> ();

				_itemIconScript1.CallbackItemClick = CallbackFromItem;
				_itemIconScript2.CallbackItemClick = CallbackFromItem;
				_itemIconScript3.CallbackItemClick = CallbackFromItem;

				_itemIconScript1.CallbackItemOnPress = CallbackFromItemOnPress;
				_itemIconScript2.CallbackItemOnPress = CallbackFromItemOnPress;
				_itemIconScript3.CallbackItemOnPress = CallbackFromItemOnPress;

				_itemIconScript1.SetOnClickCallback();
				_itemIconScript2.SetOnClickCallback();
				_itemIconScript3.SetOnClickCallback();

				_itemIconScript1.SetOnPressCallback();
				_itemIconScript2.SetOnPressCallback();
				_itemIconScript3.SetOnPressCallback();

				//───────────────────────────────
				// 進化
				//───────────────────────────────
				_evolutionCardIconScript = _evolutionIconObject.GetComponent<CardIcon> ();

				// 初期設定
				{
					_cardIconScript.SetActiveAll (false);
					// Normal status is only the starting value. Each refresh sets max status
					// further down.
					_cardIconScript.SetCardStatus (CardIcon.WorkStatus.normal);
					_cardIconScript.SetCardFrame (1);

					_evolutionCardIconScript.SetActiveAll (false);
					_evolutionCardIconScript.SetCardFrame (1);

					_itemIconScript1.SetItemStatusActive(MemberItemIcon.WorkType.Evolution);
					_itemIconScript2.SetItemStatusActive(MemberItemIcon.WorkType.Evolution);
					_itemIconScript3.SetItemStatusActive(MemberItemIcon.WorkType.Evolution);
				}

				_firstFlag = false;
			}

			if (selectNum != _selectNum)
			{
				_selectNum = selectNum;
				_touchFlag = true;

				// The question-mark mask is shown on every tutorial refresh, with no album check.
				SetMaskForUnjoinedCard((int)cardData.attribute);

				if (_evolutionFrameScript == null)
				{
					_evolutionFrameScript = _frameObject.GetComponent<EvolutionContentFrame>();
				}

				_cardIconScript.cardId = cardData.id;
				// The master card id also serves as the serial id, and it is kept so the tutorial
				// press callback can report it.
				_cardIconScript.serialId = cardData.id;
				_tutorialCardId = cardData.id;

				// メイン画像取得.
				_manager.RequestGetTexture (cardData.id, (texture, id) => {
					if (cardData.id == id) _cardIconScript.SetTexture (texture);
				}, 0);

				// The tutorial card is always shown at max status.
				_cardIconScript.SetCardStatus (CardIcon.WorkStatus.max);

				// Required items come from the master evolve-item table, keyed by the card's
				// evolution type rather than by the card id.
				MasterCardEvolveItem.CardEvolveItem itemData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardEvolveItem.dictionary [cardData.evolutionType];

				// The held count is taken from the requirement itself, so the display reads, for
				// example, 3 against 3, and this slot never clears _touchFlag. Slots 2 and 3 below
				// do the same.
				int num = itemData.itemNum1;
				_manager.RequestGetTexture (itemData.evolveItem1, (texture, id) => {
					if (itemData.evolveItem1 == id) {
						_itemIconScript1.SetItemTexture (texture);
						_itemIconScript1.SetItemFrame (true);
					}
				}, 5);
				_itemIconScript1.SetItemId (itemData.evolveItem1);
				_itemIconScript1.SetResourceText (num, itemData.itemNum1);
				if (num < itemData.itemNum1) _touchFlag = false;

				if (itemData.evolveItem2 > 0)
				{
					int itemnum2 = itemData.itemNum2;
					_itemIconScript2.SetItemId (itemData.evolveItem2);
					_itemIconScript2.SetResourceText (itemnum2, itemData.itemNum2);
					if (itemnum2 < itemData.itemNum2) _touchFlag = false;

					_itemIcon2.SetActive (true);
					_manager.RequestGetTexture (itemData.evolveItem2, (texture, id) => {
						if (itemData.evolveItem2 == id) {
							_itemIconScript2.SetItemTexture (texture);
							_itemIconScript2.SetItemFrame (true);
						}
					}, 5);
				}
				else
				{
					_itemIcon2.SetActive (false);
				}

				if (itemData.evolveItem3 > 0)
				{
					int itemnum3 = itemData.itemNum3;
					_itemIconScript3.SetItemId (itemData.evolveItem3);
					_itemIconScript3.SetResourceText (itemnum3, itemData.itemNum3);
					if (itemnum3 < itemData.itemNum3) _touchFlag = false;

					_itemIcon3.SetActive (true);
					_manager.RequestGetTexture (itemData.evolveItem3, (texture, id) => {
						if (itemData.evolveItem3 == id) {
							_itemIconScript3.SetItemTexture (texture);
							_itemIconScript3.SetItemFrame (true);
						}
					}, 5);
				}
				else
				{
					_itemIcon3.SetActive (false);
				}

				// 進化カード.
				MasterCardData.CardData evolutionCardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData ((int)cardData.evolutionId);
				// In tutorial mode the evolution texture always comes through the download
				// manager, with no local resource lookup first.
				_manager.RequestGetTexture (evolutionCardData.id, (texture, id) => {
					if (evolutionCardData.id == id) _evolutionCardIconScript.SetTexture (texture);
				}, 0);
				_evolutionCardIconScript.CallbackOnClick = CallbackFromEvolution;

				// 進化確認
				if (!_touchFlag)
				{
					_evolutionCardIconScript.SetCardIconGray ();
					if (_hatenaSprite.gameObject.activeSelf)
					{
						_hatenaSprite.color = Color.gray;
					}
				}
				_evolutionFrameScript.SetTouchStatus (_touchFlag);
			}
		}

		/// <summary>
		/// 選択したフレームを送る処理.
		/// </summary>
		public void CallbackFromFrame()
		{
			// The frame callback forwards the selection without checking _touchFlag, unlike the
			// other tap handlers.
			if (CallbackOnClick != null)
			{
				CallbackOnClick (_selectNum);
			}
		}

		/// <summary>
		/// カードのクリック
		/// </summary>
		/// <param name="cardIndex"></param>
		/// <param name="serialId"></param>
		public void CallbackOnClickFromCard(int cardIndex, int serialId)
		{
			// The card's index and serial id are ignored. Only the plate's selection number is
			// reported, and only while touchable.
			if (CallbackOnClick != null && _touchFlag)
			{
				CallbackOnClick (_selectNum);
			}
		}

		/// <summary>
		/// カードのリッスン
		/// </summary>
		/// <param name="cardIndex"></param>
		/// <param name="serialId"></param>
		public void CallbackOnPressFromCard(int cardIndex, int serialId)
		{
			// A press forwards the card's index and serial id to CallbackCardOnClick whether or
			// not the plate is touchable.
			if (CallbackCardOnClick != null)
			{
				CallbackCardOnClick (cardIndex, serialId);
			}
		}

		/// <summary>
		/// チュートリアル用カードのクリック
		/// </summary>
		/// <param name="cardId"></param>
		public void CallbackOnClickTutorialFromCard(int cardId)
		{
			if (CallbackOnClick != null && _touchFlag)
			{
				CallbackOnClick (_selectNum);
			}
		}

		/// <summary>
		/// チュートリアル用カードのリッスン
		/// </summary>
		/// <param name="cardIndex"></param>
		/// <param name="serialId"></param>
		public void CallbackOnPressTutorialFromCard(int cardIndex, int serialId)
		{
			// The arguments are ignored. The reported id is the one stored by the last tutorial
			// refresh.
			if (CallbackTutorialCardOnClick != null)
			{
				CallbackTutorialCardOnClick (_tutorialCardId);
			}
		}


		/// <summary>
		/// 進化のクリック
		/// </summary>
		/// <param name="index"></param>
		/// <param name="serialId"></param>
		public void CallbackFromEvolution(int index, int serialId)
		{
			// Taps on the evolution icon report the plate's selection, gated the same way as card
			// taps.
			if (CallbackOnClick != null && _touchFlag)
			{
				CallbackOnClick (_selectNum);
			}
		}

		/// <summary>
		/// アイテムクリック
		/// </summary>
		/// <param name="itemId"></param>
		public void CallbackFromItem(int itemId)
		{
			// Tapping any item slot selects the whole plate. The item id is not passed on.
			if (CallbackOnClick != null && _touchFlag)
			{
				CallbackOnClick (_selectNum);
			}
		}

		/// <summary>
		/// アイテムリッスン
		/// </summary>
		/// <param name="itemId"></param>
		public void CallbackFromItemOnPress(int itemId)
		{
			// The long-tap sound plays only when a listener is assigned, and it plays before the
			// item id is forwarded.
			if (CallbackItemClick != null)
			{
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId (SoundDefine.eSeId.Tap_Long, false);
				CallbackItemClick (itemId);
			}
		}

		/// <summary>
		/// 進化先カードがまだ図鑑登録されていない場合に、ハテナ画像を表示する
		/// </summary>
		/// <param name="attribute">Attribute.</param>
		private void SetMaskForUnjoinedCard(int attribute)
		{
			// The sprite name pads the attribute to two digits. For example, attribute 3 gives
			// icon_card_question_03_s.
			_hatenaSprite.gameObject.SetActive(true);
			_hatenaSprite.spriteName = string.Format(HATENA_ICON, attribute);
			// The sprite is first sized to its native pixels, then scaled on x and y by the
			// texture ratio, while z stays 1.
			_hatenaSprite.MakePixelPerfect();
			float scale = ResourcesManager.TextureScaleRatio;
			Vector3 spriteScale = Vector3.one;
			spriteScale.x = scale;
			spriteScale.y = scale;
			_hatenaSprite.transform.localScale = spriteScale;
			// The color is reset to white so a gray tint from an earlier non-touchable refresh
			// does not carry over.
			_hatenaSprite.color = Color.white;
		}

		/// <summary>
		/// シリアルIDを取得
		/// </summary>
		/// <returns></returns>
		public int GetCardSerialId()
		{
			// Returns 0 until the normal path has shown a card, for example when only tutorial
			// content was created.
			if (_workCardData == null)return 0;
			return _workCardData.serialId;
		}

		/// <summary>
		/// 保護フラグ
		/// </summary>
		/// <param name="isProtected"></param>
		public void SetEnabelCardIconProtect(bool isProtected)
		{
			// Needs the card icon built by a Create call; before that, _cardIconScript is null and
			// this throws.
			_cardIconScript.SetProtectFlag(isProtected);
		}

		/// <summary>
		/// NGUI message for a tap on the plate's own collider. It uses the same non-null and
		/// _touchFlag gate as the icon taps.
		/// </summary>
		private void OnClick(){
			if(CallbackOnClick!=null)
				if(_touchFlag) CallbackOnClick (_selectNum);
		}
	}
}
