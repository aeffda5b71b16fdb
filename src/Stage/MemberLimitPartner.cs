/*
 * Shows one card and how its limit-break step, money-up and drop-up values would change, next to a
 * short card list. CreateTrainerCardList must run first: it stores the download manager, builds
 * the base card icon and the list, and loads the level text used as a format string. SetBaseCard
 * then loads the chosen card's data and texture, fills the before and after panels with current
 * values, and re-sorts the list around that card. SetStarSprite later recomputes only the after
 * panel for a given number of extra steps, capped at the card's maximum star rank.
 */
using UnityEngine;
using System;


namespace Stage
{
	/// <summary>
	/// メンバー限界突破 アクセスポイント描画クラス.
	/// </summary>
	public class MemberLimitPartner : ViewBase
	{
		/// <summary>星アイコンパス カードID星未所持時Path</summary>
		private const string EMPTY_STAR_PATH = "icon_star_02_00";
		/// <summary>星アイコンパス</summary>
		private const string STAR_PATH = "icon_star_02_{0:00}";
		/// <summary>LV表示文言.</summary>
		private string _lvString = string.Empty;
		/// <summary>リスト.</summary>
		public GameObject CardList;
		/// <summary>ベースカード.</summary>
		public GameObject BaseCard;
		/// <summary>X Num (Test用変数).</summary>
		[SerializeField] private int _xNum;
		/// <summary>ベースカードの挿入箇所.</summary>
		[SerializeField] private GameObject _cardBase = null;
		/// <summary>カードリストの挿入箇所.</summary>
		[SerializeField] private GameObject _listBase = null;
		/// <summary>星アトラスアイコン Before .</summary>
		[SerializeField] private UISprite _beforeStarIcon = null;
		/// <summary>星アトラスアイコン After .</summary>
		[SerializeField] private UISprite _afterStarIcon = null;
		/// <summary>星アトラスアイコン Before ランク .</summary>
		[SerializeField] private UILabel _beforeStarRank = null;
		/// <summary>星アトラスアイコン After ランク .</summary>
		[SerializeField] private UILabel _afterStarRank = null;
		/// <summary>レベル上限 Before</summary>
		[SerializeField] private UILabel _beforeMoneyLabel = null;
		/// <summary>レベル上限 After</summary>
		[SerializeField] private UILabel _afterMoneyLabel = null;
		/// <summary>上限到達時ドロップ率 Before</summary>
		[SerializeField] private UILabel _beforeDropLabel = null;
		/// <summary>上限到達時ドロップ率 After</summary>
		[SerializeField] private UILabel _afterDropLabel = null;
		/// <summary>View Right.</summary>
		[SerializeField] private ViewInOutAnime _viewRightIn = null;
		/// <summary>View Left.</summary>
		[SerializeField] private ViewInOutAnime _viewLeftIn = null;

		#region 非公開メンバ変数
		/// <summary>メンバーカードリスト.</summary>
		private MemberCardListShort _memberCardList;
		/// <summary>カードリスト.</summary>
		private GameObject _cardList;
		/// <summary>ベースカード.</summary>
		private GameObject _baseCard;
		/// <summary>現在の突破段階.</summary>
		private int _nowLimitNum;
		/// <summary>カードアイコンスクリプト.</summary>
		private CardIcon _cardIconScript;
		/// <summary>カードデータ.</summary>
		private WorkCardData.CardData _cardData;
		/// <summary>ダウンロードマネージャー.</summary>
		private MemberCardDownloadManager _manager;
		#endregion 非公開メンバ変数

		#region プロパティ
		/// <summary>メンバーカードリストのプロパティ.</summary>
		public MemberCardListShort memberCardList { get { return this._memberCardList; } }
		#endregion プロパティ

		#region メソッド
		/// <summary>
		/// カードリスト初期化.
		/// </summary>
		/// <param name="manager">カードダウンロードマネージャー.</param>
		public void CreateTrainerCardList(MemberCardDownloadManager manager)
		{
			// マネージャー保存
			this._manager = manager;
			// ベースカード生成
			this._baseCard = Instantiate(this.BaseCard);
			// Setting the parent keeps world coordinates, so scale and position are reset to seat
			// the icon at the slot's origin.
			this._baseCard.transform.parent = this._cardBase.transform;
			this._baseCard.transform.localScale = UnityEngine.Vector3.one;
			this._baseCard.transform.localPosition = UnityEngine.Vector3.zero;
			// カードアイコンスクリプト取得
			this._cardIconScript = this._baseCard.GetComponent<CardIcon>();
			// The icon starts with all parts hidden, is made touchable and plays a touch sound,
			// and its Status child is hidden too, so the base card shows only its picture and
			// frame.
			this._cardIconScript.SetActiveAll(false);
			this._cardIconScript.SetTouchStateOn();
			this._cardIconScript.touchSeFlag = true;
			// カード内のパーツ消去
			GameObject FrameObject = this._baseCard.transform.FindChild("Status").gameObject;
			FrameObject.SetActive(false);
			// カードリスト生成
			this._cardList = Instantiate(this.CardList);
			this._cardList.transform.parent = this._listBase.transform;
			this._cardList.transform.localScale = UnityEngine.Vector3.one;
			this._cardList.transform.localPosition = UnityEngine.Vector3.zero;
			// カードリストのスクリプト取得
			this._memberCardList = this._cardList.GetComponent<MemberCardListShort>();
			// ソートマネージャー初期化
			MemberSingleton<MemberListManager>.instance.listType = 5;
			MemberSingleton<MemberListManager>.instance.SetResetSetting();
			// カードリストスクリプト初期設定
			this._memberCardList.SetCardDownLoadManager(manager);

			this._memberCardList.CreateCardDataList(this._xNum, 0);
			// This text is used below as a one-argument format string ({0}) for every money and
			// drop label, so it must be loaded before SetBaseCard or SetStarSprite runs.
			this._lvString = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0121);
		}
		
		/// <summary>
		/// ベースカードに表示するアイドルの設定.
		/// </summary>
		/// <param name="serialId">シリアルNo.</param>
		public void SetBaseCard(int serialId)
		{
			// Depends on CreateTrainerCardList having stored _manager and _cardIconScript and
			// loaded _lvString. Calling it again replaces _cardData, which the texture callback
			// below reads when it fires.
			this._cardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial(serialId);
			this._manager.RequestGetTexture((int)this._cardData.GetCardId(), 
				new Action<Texture2D, int>((texture, id) => {
					// The callback compares against the card held at the time it fires, so a
					// texture that arrives after SetBaseCard has switched to another card is
					// ignored rather than drawn over the new one.
					if(this._cardData.GetCardId() == id) {
						this._cardIconScript.SetTexture(texture);
					}
				}),
				7
			);

			// 星Rank取得
			this._nowLimitNum = (int)this._cardData.step;
			// _nowLimitNum keeps the current step for SetStarSprite. Both panels first show the
			// same current values, using GetMoneyUp(0) and GetDropUp(0), and the after panel is
			// then rewritten by SetStarSprite(0) below.
			int moneyValue = this._cardData.GetMoneyUp(0);
			int dropValue = this._cardData.GetDropUp(0);
			float moneyParcent = StageUtil.GetPercent(moneyValue);
			float dropParcent = StageUtil.GetPercent(dropValue);
			this._beforeStarRank.text = this._cardData.step.ToString();
			this._afterStarRank.text = this._cardData.step.ToString();
			this._beforeMoneyLabel.text = string.Format(this._lvString, moneyParcent);
			this._afterMoneyLabel.text = string.Format(this._lvString, moneyParcent);
			this._beforeDropLabel.text = string.Format(this._lvString, dropParcent);
			this._afterDropLabel.text = string.Format(this._lvString, dropParcent);

			// スターアイコンの設定
			StageUtil.SetStarIcon(this._cardData.GetRarity(), this._cardData.step, this._cardData.GetMaxStarRank(), this._beforeStarIcon, this._beforeStarRank);
			StageUtil.SetStarIcon(this._cardData.GetRarity(), this._cardData.step, this._cardData.GetMaxStarRank(), this._afterStarIcon, this._afterStarRank);

			// カードフレーム SSR
			this._cardIconScript.SetCardFrame(2);
			this._cardIconScript.serialId = (int)this._cardData.serialId;
			// UIWidget
			UIWidget cardFront = this._baseCard.GetComponent<UIWidget>();
			cardFront.depth = 500;
			// スター設定.
			this.SetStarSprite(0);

			// ソート初期化
			MemberSingleton<MemberListManager>.instance.listType = 6;
			// The sort type changes and the selected serial is recorded before SortList, so the
			// re-sort of the short list runs with this card as the selection.
			MemberSingleton<MemberListManager>.instance.selectSerialId = serialId;
			// 並び替え行う.
			this._memberCardList.editFlag = true;
			this._memberCardList.numFlag = true;
			this._memberCardList.SortList(3, 7, 1, 0);

		}

		/// <summary>
		/// スター再設定.
		/// </summary>
		/// <param name="selectedNum">Selected number.</param>
		public void SetStarSprite(int selectedNum)
		{
			// The target step is the current step plus the number selected, capped only at the
			// top. For example, step 3 with 2 selected gives 5; with a maximum rank of 4 it
			// becomes 4, and the money and drop labels show the values for step 4.
			int reLimitNum = this._nowLimitNum + selectedNum;
			if (reLimitNum > this._cardData.GetMaxStarRank()) {
				// 星の段階 = 最大突破段階を超えていたら、最大突破段階にする.
				reLimitNum = this._cardData.GetMaxStarRank();
			}
			int moneyValue = this._cardData.GetMoneyUp(reLimitNum);
			int dropValue = this._cardData.GetDropUp(reLimitNum);
			float moneyParcent = StageUtil.GetPercent(moneyValue);
			float dropParcent = StageUtil.GetPercent(dropValue);
			this._afterStarRank.text = reLimitNum.ToString();
			this._afterMoneyLabel.text = string.Format(this._lvString, moneyParcent);
			this._afterDropLabel.text = string.Format(this._lvString, dropParcent);
			// Only the after icon and rank are refreshed here; the before panel keeps the values
			// SetBaseCard wrote.
			StageUtil.SetStarRank(this._cardData.GetCardId(), reLimitNum, this._afterStarIcon, this._afterStarRank);

		}

		/// <summary>
		/// ビュー右アニメーション取得.
		/// </summary>
		/// <returns>ビュー右アニメーション.</returns>
		public ViewInOutAnime GetViewRightAnime()
		{
			return this._viewRightIn;
		}

		/// <summary>
		/// ビュー左アニメーション取得.
		/// </summary>
		/// <returns>ビュー左アニメーション.</returns>
		public ViewInOutAnime GetViewLeftAnime()
		{
			return this._viewLeftIn;
		}

		/// <summary>
		/// フレームのスクリプト取得.
		/// </summary>
		/// <returns>フレームスクリプト.</returns>
		public MemberCardListShort FrameScript()
		{
			return this._memberCardList;
		}

		/// <summary>
		/// ベースカード取得.
		/// </summary>
		/// <returns>ベースカード.</returns>
		public CardIcon BaseCardIcon()
		{
			return this._cardIconScript;
		}
		#endregion メソッド
	}
	
}
