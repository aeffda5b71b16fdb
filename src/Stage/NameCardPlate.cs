/*
 * Drives one name card's display. It fills labels and sprites from strings passed in and from
 * master data, loads background, character and sign textures by card id, and places the card art,
 * sign and status frame at given offsets. Init must run first: it fetches the singleton managers,
 * sets the fixed title texts, takes the box colliders used in edit mode, and creates the card icon
 * child that SetCardData reconfigures. SetBgCardFrame keeps state between calls: the previous
 * rarity and a first-load flag in shared temp data decide whether a passed position is kept or
 * reset to the origin. The _isOverSr flag it sets also makes SetEditFrame keep the card mask
 * hidden.
 */
using UnityEngine;

namespace Stage {
	public class NameCardPlate : MonoBehaviour {
		/// <summary>
		/// The frame x and the card icon x mirror each other: a left frame at 0 puts the icon at
		/// 170, and a right frame at 320 puts it at -170.
		/// </summary>
		private const float FRAME_POS_LEFT = 0f;
		private const float FRAME_POS_RIGHT = 320f;
		private const float CARD_POS_LEFT = 170f;
		private const float CARD_POS_RIGHT = -170f;
		/// <summary>
		/// Width threshold, compared after texture-size rounding, at or above which character art
		/// gets the wider clip region.
		/// </summary>
		private const float CHARA_OVER_WIDTH = 1000f;

		[SerializeField] private UIPanel _panel = null;
		[SerializeField] private UITexture _bgFrame = null;
		[SerializeField] private UITexture _cardFrame = null;
		[SerializeField] private UITexture _cardSign = null;
		[SerializeField] private UISprite _editFrame = null;
		[SerializeField] private UISprite _signMask = null;

		[SerializeField]
		[Tooltip("ステータスフレーム位置制御用")]
		private GameObject _statusFrameObj = null;

		[SerializeField]
		[Tooltip("プレイヤーランク")]
		private UISprite _pRankSprite = null;

		[SerializeField]
		[Tooltip("アイコン数値")]
		private UILabel _pRankLabel = null;

		[SerializeField,Tooltip("ネームカードID")] private GameObject _nameCardIdObj = null;
		[SerializeField,Tooltip("ネームカードID：数値")] private UILabel _nameCardLabel = null;
		[SerializeField,Tooltip("称号１")] private EmblemIcon _emblem1 = null;
		[SerializeField,Tooltip("称号２")] private EmblemIcon _emblem2 = null;
		[SerializeField,Tooltip("プレイヤー名")] private UILabel _pName = null;
		[SerializeField,Tooltip("P.Lvオブジェクト")] private GameObject _pLvObj = null;
		[SerializeField,Tooltip("P.Lv：タイトル")] private UILabel _pLvTitleLabel = null;
		[SerializeField,Tooltip("P.Lv：数値")] private UILabel _pLvLabel = null;
		[SerializeField,Tooltip("P.Rpオブジェクト")] private GameObject _prpObj = null;
		[SerializeField,Tooltip("P.Rp：タイトル")] private UILabel _prpTitleLabel = null;
		[SerializeField,Tooltip("P.Rp：数値")] private UILabel _prpLabel = null;
		[SerializeField,Tooltip("ファンオブジェクト")] private GameObject _fanObj = null;
		[SerializeField,Tooltip("ファン：タイトル")] private UILabel _fanTitleLabel = null;
		[SerializeField,Tooltip("ファン：数値")] private UILabel _fanLabel = null;
		[SerializeField,Tooltip("コメントオブジェクト")] private GameObject _commentObj = null;
		[SerializeField,Tooltip("コメント")] private UILabel _commentLabel = null;
		[SerializeField,Tooltip("ゲームIDオブジェクト")] private GameObject _gameIdObj = null;
		[SerializeField,Tooltip("ゲームID：タイトル")] private UILabel _idTitleLabel = null;
		[SerializeField,Tooltip("ゲームID：数値")] private UILabel _idLabel = null;
		[SerializeField,Tooltip("デッキカードアイコン親")] private GameObject _parentCardIcon = null;
		[SerializeField,Tooltip("デッキカードアイコンPrefab")] private GameObject _prefabCardIcon = null;

		[SerializeField,Tooltip("固定テキスト")] private UILabel _taldatorLabel = null;

		[SerializeField,Tooltip("ネームカードプレビューボタン")] private StageButton2D _previewButton = null;
		[SerializeField,Tooltip("編集モード枠")] private UISprite _cardMask = null;
		MasterDataManager _masterDataManager;
		WorkDataManager _workDataManager;
		TempData _tempData;
		CardIcon _cardIcon = null;
		BoxCollider _cardFrameCollider;
		BoxCollider _signFrameCollider;
		[SerializeField] UIDragObject _uiDragObject = null;
		[SerializeField] UIPanel _normalRarePanel = null; // 通常キャラ用カード背景
		/// <summary>
		/// These three rows share x -304 and step 26 units down in y. They are the slots
		/// ChangePrpPlvPos and ChangePrpPos move the P.Rp and P.Lv blocks between.
		/// </summary>
		Vector3 TOP_POS = new Vector3(-304f, -6f, 0f);
		Vector3 CENTER_POS = new Vector3(-304f, -32f, 0f);
		Vector3 BOTTOM_POS = new Vector3(-304f, -58f, 0f);
		/// <summary>
		/// Clip regions given as center x, center y, width and height for the normal-rarity panel.
		/// Only the width differs, 1100 against 1800.
		/// </summary>
		readonly Vector4 PANEL_SIZE_NORMAL = new Vector4(0f, 0f, 1100f, 604f);
		readonly Vector4 PANEL_SIZE_BIG = new Vector4(0f, 0f, 1800f, 604f);
		/// <summary>
		/// SetBgCardFrame sets this true on the rarity 5 or higher branch and false on the
		/// character-art branch. SetEditFrame reads it.
		/// </summary>
		private bool _isOverSr;

		/// <summary>
		/// Rarity of the card from the previous SetBgCardFrame call, starting at Normal. It detects
		/// a switch from a card at or below Rare_Plus to one of rarity 5 or higher.
		/// </summary>
		private GameDefine.eCardRarity _beforeRarity = GameDefine.eCardRarity.Normal;

		/// <summary>
		/// 初期化
		/// </summary>
		public void Init() {
			_masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			_workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;
			_tempData = SingletonMonoBehaviour<TempData>.instance;
			_tempData.nameCardTempData.CheckEnableV250();

			// 固定テキストの設定
			_pLvTitleLabel.text = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0037);
			_prpTitleLabel.text = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0036);
			_fanTitleLabel.text = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0040);
			_idTitleLabel.text = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0041);
			_taldatorLabel.text = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0144);

			// 編集用コライダーの初期化
			InitFrameCollider();

			// カードアイコンの初期化
			InitCardIcon();

			// Stays hidden until SetPreviewButtonEnable(true) is called.
			_previewButton.gameObject.SetActive(false);
		}

		private void InitFrameCollider() {
			SetEditFrame(false);
			// SetCardFrameEdit and SetSignFrameEdit use these references, so they can only be
			// called after Init. Both colliders start disabled.
			_cardFrameCollider = _cardFrame.GetComponent<BoxCollider>();
			_signFrameCollider = _cardSign.GetComponent<BoxCollider>();
			_cardFrameCollider.enabled = false;
			_signFrameCollider.enabled = false;
		}

		private void InitCardIcon() {
			// This single icon instance is what SetCardData reconfigures on every call.
			GameObject o = NGUITools.AddChild(_parentCardIcon.gameObject, _prefabCardIcon);
			_cardIcon = o.GetComponent<CardIcon>();
			_cardIcon.SetActiveAll(false);
			_cardIcon.SetPushEnable(false); // カード押したら開く処理を外す（タッチ抜きを防止する為）
		}

		/// <summary>
		/// 背景（フレーム等含む）テクスチャのセット
		/// </summary>
		/// <param name="bgId"></param>
		public void SetBgFrame( int bgId ) {
			Texture2D t = SingletonMonoBehaviour<NameCardBgDownloadManager>.instance.LoadTexture( bgId, NameCardDefine.IconSize.L );
			// If no texture is returned, the previously shown background stays.
			if( t != null ) {
				_bgFrame.mainTexture = t;
			}
		}

		/// <summary>
		/// ステータスフレームの左右振り分け
		/// </summary>
		/// <param name="posId"></param>
		public void SetStatusFramePosition(int posId){
			Vector3 v = new Vector3();
			Vector3 vPCard = new Vector3();
			// Any posId other than Left or Right falls to the default branch, which matches Left.
			NameCardDefine.eFramePos e = (NameCardDefine.eFramePos)posId;
			switch(e){
			case NameCardDefine.eFramePos.Left :
				v.x = FRAME_POS_LEFT;
				vPCard.x = CARD_POS_LEFT;
				break;
			case NameCardDefine.eFramePos.Right :
				v.x = FRAME_POS_RIGHT;
				vPCard.x = CARD_POS_RIGHT;
				break;
			default:
				v.x = FRAME_POS_LEFT;
				vPCard.x = CARD_POS_LEFT;
				break;
			}
			// The status frame and the card icon parent move together, so they always end up on
			// opposite sides.
			_statusFrameObj.transform.localPosition = v;
			_parentCardIcon.gameObject.transform.localPosition = vPCard;
		}

		/// <summary>
		/// 称号データの設定
		/// </summary>
		/// <param name="emblemId1">称号ID</param>
		public void SetEmblemData(int emblemId1, int emblemId2 = 0, int emblemRank1 = 0, int emblemRank2 = 0) {
			// If either emblem reference is missing, neither slot is updated.
			if(_emblem1 == null || _emblem2 == null) {
				return;
			}

			// An id of 0 or less hides the slot. With the default arguments, passing only one id
			// hides the second emblem.
			if(emblemId1 > 0) {
				_emblem1.gameObject.SetActive(true);
				_emblem1.ChangeEmblem(emblemId1, true, true, emblemRank1);
			} else {
				_emblem1.gameObject.SetActive(false);
			}

			if(emblemId2 > 0) {
				_emblem2.gameObject.SetActive(true);
				_emblem2.ChangeEmblem(emblemId2, true, true, emblemRank2);
			} else {
				_emblem2.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// プレイヤー：名前のセット
		/// </summary>
		/// <param name="name"></param>
		public void SetPName(string name) {
			_pName.text = name;
		}

		public void SetUserRank(int rank, string rankName) {
			// The rank is zero-padded to two digits, so rank 7 gives "icon_user_rank_07_02".
			NGUISurpport.ChangeSprite(_pRankSprite, string.Format("icon_user_rank_{0:00}_02", rank), true);
			// Runs after ChangeSprite, so it acts on the newly assigned sprite.
			ResourcesManager.ResizeUISprite(_pRankSprite);
			_pRankLabel.text = rankName;
		}

		/// <summary>
		/// プレイヤーデータのセット
		/// </summary>
		/// <param name="pLv"></param>
		/// <param name="prp"></param>
		/// <param name="fan"></param>
		public void SetDetailData(string pLv, string prp, string fan) {
			_pLvLabel.text = pLv;
			_prpLabel.text = prp;
			_fanLabel.text = fan;
		}

		/// <summary>
		/// コメントのセット
		/// </summary>
		/// <param name="comment"></param>
		public void SetComment(string comment) {
			_commentLabel.text = comment;
		}

		/// <summary>
		/// ネームカードIDのセット
		/// </summary>
		/// <param name="nameCardId"></param>
		public void SetNameCardId(string nameCardId) {
			_nameCardLabel.text = nameCardId;
		}

		/// <summary>
		/// ゲームIDのセット
		/// </summary>
		/// <param name="gameId"></param>
		public void SetGameId(string gameId) {
			_idLabel.text = gameId;
		}

		public void SetCardData(int cardId) {
			MasterCardData.CardData cardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData(cardId);
			_cardIcon.cardId = cardId;
			_cardIcon.SetActiveAll(false);
			// The pattern pads the id to six digits. For example, card 42 maps to
			// "Card/000042/card/card_000042_xl".
			_cardIcon.SetMasterCardData(cardData, "Card/{0:000000}/card/card_{0:000000}_xl");
			_cardIcon.SetCircleClear();
			_cardIcon.SetCardFrame(4);
			_cardIcon.SetCardStatus(0);
		}

		public void SetBgCardFrame(int cardId, int posX, int posY, bool editBg = false) {
			// The texture is cleared first. If the card is not found, the frame shows nothing and
			// its position is left untouched.
			_cardFrame.mainTexture = null;
			// For example, card 1234 gives "Card/001234/bg/bg_001234".
			string str = string.Format("Card/{0:D6}/bg/bg_{0:D6}", cardId);
			Texture2D tex = null;
			MasterCardData.CardData cardData = _masterDataManager.masterCardData.Get( cardId );
			if( cardData != null ) {
				// Rarity 5 or higher loads the full card background. Lower rarities load character
				// art only when VER_250_ENABLE is set; otherwise the texture stays null, but
				// rarity, flag and position are still recorded below.
				if( (int)cardData.rarity >= 5) {
					// SR以上のキャラのなら
					tex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(str, true);
					_cardFrame.mainTexture = tex;
					_cardFrame.width = ResourcesManager.calcTextureSize(tex.width);
					_cardFrame.height = ResourcesManager.calcTextureSize(tex.height);
					// The high-rarity background is drawn at three quarters scale, while character
					// art below uses scale one.
					_cardFrame.transform.localScale = new Vector3(0.75f, 0.75f);

					// コンテンツのドラッグ範囲フレーム
					_uiDragObject.panelRegion = null;
					_normalRarePanel.gameObject.SetActive( false );
					_cardMask.gameObject.SetActive( false );
					_isOverSr = true;

					// The position is reset only when this is not the first load, the feature is
					// on, and the previous card was at or below Rare_Plus. An offset saved under
					// the lower-rarity layout is therefore not reused here.
					if( !_tempData.nameCardTempData._isNameCardFirstLoad && NameCardDefine.VER_250_ENABLE && (int)_beforeRarity <= (int)GameDefine.eCardRarity.Rare_Plus ) {
						// 前SRまでの場合
						posX = 0;
						posY = 0;
					}

				} else if( NameCardDefine.VER_250_ENABLE ) {
					// SRまでの下記条件に当てはまっているキャラの場合
					str = string.Format("Chara/{0:D3}/normal/chara_{0:D3}_{1:D2}_base", cardData.charaId, cardData.pose );
					tex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(str, true);
					_cardFrame.mainTexture = tex;
					_cardFrame.width = ResourcesManager.calcTextureSize(tex.width);
					_cardFrame.height = ResourcesManager.calcTextureSize(tex.height);
					_cardFrame.transform.localScale = Vector3.one;
					_uiDragObject.panelRegion = _normalRarePanel;
					_normalRarePanel.gameObject.SetActive( true );
					_isOverSr = false;

					// 編集モード枠もサイズを変えてあげる
					_cardMask.width = ResourcesManager.calcTextureSize( tex.width );
					_cardMask.height = ResourcesManager.calcTextureSize( tex.height );

					// A rounded width of 1000 or more selects the 1800-wide clip region; anything
					// narrower gets 1100.
					if( _cardFrame.width >= CHARA_OVER_WIDTH ) {
						_normalRarePanel.baseClipRegion =  PANEL_SIZE_BIG;
					} else {
						_normalRarePanel.baseClipRegion =  PANEL_SIZE_NORMAL;
					}

					// 前SR以上だった場合は位置をリセットしてあげる
					// ただ1度だけしか位置補正したくないので、Panelを開くたびにinstance作り直して欲しい
					if( !_tempData.nameCardTempData._isNameCardFirstLoad ) {
						posX = 0;
						posY = 0;
					}

					// The mask shows only when the caller asks for background editing.
					_cardMask.gameObject.SetActive( editBg );
				}
				// Cleared after any found card on either branch. Only the first call after the
				// flag is set keeps the passed position without conditions.
				_tempData.nameCardTempData._isNameCardFirstLoad = false;
				// Saved so the next call can compare against it.
				_beforeRarity = ( GameDefine.eCardRarity )(int)cardData.rarity;
				// Uses posX and posY, which may have been zeroed by one of the resets above.
				Vector3 v = new Vector3((float)posX, (float)posY, 0);
				_cardFrame.gameObject.transform.localPosition = v;
			}
		}

		/// <summary>
		/// スタンプのセット
		/// </summary>
		/// <param name="cardId"></param>
		/// <param name="posX"></param>
		/// <param name="posY"></param>
		/// <param name="isMyself"></param>
		public void SetCardSign( int cardId, int posX, int posY, bool isMyself ) {
			int id = 0;
			MasterCardData.CardData cardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.Get( cardId );
			if( cardData == null ) {
				return;
			}

			//ローカルのデータは、専用の作成処理から得た処理結果をそのまま描画する為
			//例外処理作らず、その処理結果で処理出来る様にします
			id = _workDataManager.nameCardData.GetCardSignId( cardData, isMyself );

			// For example, id 1234 gives "Card/001234/gacha/gacha_001234_03_sign".
			string str = string.Format("Card/{0:D6}/gacha/gacha_{0:D6}_03_sign", id);
			// Unlike SetBgFrame, the result is assigned without a null check.
			Texture2D tex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(str, true);
			_cardSign.mainTexture = tex;
			Vector3 v = new Vector3((float)posX, (float)posY, 0);
			_cardSign.gameObject.transform.localPosition = v;
		}

		/// <summary>
		/// カードフレーム位置の取得
		/// </summary>
		/// <returns></returns>
		public Vector3 GetCardFramePosition() {
			// Only x and y are copied and z stays 0. This matches the posX and posY pair that
			// SetBgCardFrame takes back.
			Vector3 v = new Vector3();
			v.x = _cardFrame.transform.localPosition.x;
			v.y = _cardFrame.transform.localPosition.y;
			return v;
		}

		/// <summary>
		/// スタンプ位置の取得
		/// </summary>
		/// <returns></returns>
		public Vector3 GetSignFramePosition() {
			// Same shape as GetCardFramePosition. It matches the posX and posY that SetCardSign
			// writes.
			Vector3 v = new Vector3();
			v.x = _cardSign.transform.localPosition.x;
			v.y = _cardSign.transform.localPosition.y;
			return v;
		}

		/// <summary>
		/// カードフレーム編集モードのセット
		/// </summary>
		public void SetCardFrameEdit(bool enable){
			// This needs the collider fetched in Init.
			_cardFrameCollider.enabled = enable;
		}

		/// <summary>
		/// 署名フレーム編集モードのセット
		/// </summary>
		public void SetSignFrameEdit(bool enable){
			_signFrameCollider.enabled = enable;
		}

		/// <summary>
		/// カードフレーム表示の切り替え
		/// </summary>
		/// <param name="visible"></param>
		public void SetCardFrameVisible(bool visible) {
			_cardFrame.gameObject.SetActive(visible);
		}

		/// <summary>
		/// 署名フレーム表示の切り替え
		/// </summary>
		/// <param name="visible"></param>
		public void SetSignFrameVisible(bool visible) {
			_cardSign.gameObject.SetActive(visible);
		}

		/// <summary>
		/// プレイヤーランク表示の切り替え
		/// </summary>
		/// <param name="visible"></param>
		public void SetPrankVisible(bool visible) {
			_pRankSprite.gameObject.SetActive(visible);
		}
		/// <summary>
		/// P.Lv表示の切り替え
		/// </summary>
		/// <param name="visible"></param>
		public void SetPlvVisible(bool visible) {
			_pLvObj.SetActive(visible);
		}

		/// <summary>
		/// P.rp表示の切り替え
		/// </summary>
		/// <param name="visible"></param>
		public void SetPrpVisible(bool visible) {
			_prpObj.SetActive(visible);
		}

		/// <summary>
		/// ファン表示の切り替え
		/// </summary>
		/// <param name="visible"></param>
		public void SetFanVisible(bool visible) {
			_fanObj.SetActive(visible);
		}

		/// <summary>
		/// コメント表示の切り替え
		/// </summary>
		/// <param name="visible"></param>
		public void SetCommentVisible(bool visible) {
			_commentObj.SetActive(visible);
		}

		/// <summary>
		/// ゲームID表示の切り替え
		/// </summary>
		/// <param name="visible"></param>
		public void SetVIdVisible(bool visible) {
			_gameIdObj.SetActive(visible);
		}

		/// <summary>
		/// カードNo(ネームカードID)表示の切り替え
		/// </summary>
		/// <param name="visible"></param>
		public void SetNameCardIdVisible(bool visible) {
			_nameCardIdObj.SetActive(visible);
		}

		/// <summary>
		/// デッキカードアイコンの表示切り替え
		/// </summary>
		/// <param name="visible"></param>
		public void SetCardIconVisible(bool visible) {
			_parentCardIcon.gameObject.SetActive(visible);
		}

		/// <summary>
		/// 編集モードフレームのセット
		/// </summary>
		/// <param name="visible">編集モード</param>
		public void SetEditFrame(bool visible){
			// All three masks follow the visible flag, except the card mask, which stays hidden
			// while a rarity 5 or higher card is shown.
			_editFrame.gameObject.SetActive(visible);
			_signMask.gameObject.SetActive(visible);
			_cardMask.gameObject.SetActive(visible);
			if( _isOverSr ) {
				_cardMask.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// パネル丸ごとの高さのセット
		/// </summary>
		/// <param name="height"></param>
		public void SetHeight(int height){
			Vector3 v = new Vector3( 0, (float)height, 0 );
			transform.localPosition = v;
		}

		public void SetPopupVer() {
			// Raises the draw depth and sorting order so the plate renders for popup use.
			_panel.depth = 1101;
			_panel.sortingOrder = 10501;
		}

		public void ChangePrpPlvPos( bool visible ) {
			// True puts P.Rp at the top slot and P.Lv at the center. False puts P.Rp at the center
			// and P.Lv at the bottom.
			if( visible ) {
				// 2つ表示で上下に寄せる
				_prpObj.transform.localPosition = TOP_POS;
				_pLvObj.transform.localPosition = CENTER_POS;
			}else  {
				// 製作過程から変更無しの設定
				_prpObj.transform.localPosition = CENTER_POS;
				_pLvObj.transform.localPosition = BOTTOM_POS;
			}
		}

		// 上下中央に寄せる設定
		public void ChangePrpPos( NameCardDefine.eContentsPos pos ) {
			// Any other enum value leaves the P.Rp position unchanged.
			switch( pos ) {
			case NameCardDefine.eContentsPos.Top:
				_prpObj.transform.localPosition = TOP_POS;
				break;
			case NameCardDefine.eContentsPos.Center:
				_prpObj.transform.localPosition = CENTER_POS;
				break;
			case NameCardDefine.eContentsPos.Bottom:
				_prpObj.transform.localPosition = BOTTOM_POS;
				break;
			default: break;
			}
		}

		/// <summary>
		/// ネームカードプレビューボタンの有効無効
		/// </summary>
		/// <param name="enable"><c>true</c>：有効、<c>false</c>：無効</param>
		public void SetPreviewButtonEnable(bool enable) {
			_previewButton.gameObject.SetActive(enable);
		}

		/// <summary>
		/// ネームカードプレビューボタンにデリゲートを追加する
		/// </summary>
		/// <param name="ed">デリゲートに登録するメソッド</param>
		public void SetPreviewButtonData(EventDelegate ed) {
			// Each call adds another delegate, and nothing here removes earlier ones.
			_previewButton.onClick.Add(ed);
			return;
		}

		/// <summary>
		/// 名刺のサイズの取得
		/// </summary>
		/// <returns></returns>
		public Vector2 GetCardSize(){
			Vector2 v = new Vector2( 0f, 0f );
			// Without a background frame, the size returned is (0, 0).
			if( _bgFrame != null ){
				v.x = _bgFrame.width;
				v.y = _bgFrame.height;
			}
			return v;
		}
	}
}
