/*
 * Fills the limit-break result panel for one card: icon, attribute and rarity, level, four
 * parameters, star rank, skill, potential levels, and the money-up and drop-up values with the
 * amount gained. SetCardIcon must be called first to create the icon, store the download manager
 * and load the two-argument up text. SetCardData then reads the card from WorkDataManager,
 * compares its current money and drop values with those stored in TempData.limitTemp, and re-lays
 * out the label tables. A tap on the icon is forwarded through CallbackFromCard to the public
 * CallbackOnClick delegate.
 */
using UnityEngine;
using System;
using MELVEFEN;
using MELVEFEN.Main;

namespace Stage
{
	/// <summary>
	/// メンバー限界突破 アクセスポイント描画クラス.
	/// </summary>
	public class MemberLimitResult : ViewBase
	{
		/// <summary>アニメーションタイプ.</summary>
		public enum eFlashType
		{
			StarLesson,		// スターレッスン
			/// <summary>
			/// Max follows the only real entry, so its value equals the number of animation types
			/// (1).
			/// </summary>
			Max 			// 最大値
		}

		/// <summary>アクセスポイントアニメの部品矩形 限界突破画像</summary>
		public enum eStageLimitPlane
		{
			Star_02 = 0,
			Star_03,
			/// <summary>
			/// The trailing max member takes the value 2, the number of entries before it, so it
			/// can serve as a count.
			/// </summary>
			max,
		}

		/// <summary>アクセスポイントアニメの部品矩形 限界突破テキスト</summary>
		public enum eStageLimitStatus
		{
			Star = 0,
			In,
			max,
		}

		/// <summary>文字列STAR</summary>
		private const string STAR_STRING = "star_{0:00}";
		/// <summary>文字列IN</summary>
		private const string IN_STRING = "in_{0:00}";
		/// <summary>VALUE</summary>
		private const string VALUE_STRING = "{0}";
		/// <summary>現在のLvの最大数表記</summary>
		private const string NOW_LEVEL_STRING = "{0}/";
		/// <summary>+</summary>
		private const string PLUS_LEVEL_STRING = "+{0}";
		/// <summary>ANIME</summary>
		private const string ANIME_STL_RESULT = "Anime/StarLesson/pf_fl_sln_resultStarIcon_00";
		/// <summary>+UP表示文言.</summary>
		private string _upText = string.Empty;
		/// <summary>コールバック.</summary>
		public CallbackOnClickFunc CallbackOnClick;
		/// <summary>属性アトラスアイコン.</summary>
		[SerializeField] private UISprite _attributeIcon = null;
		/// <summary>レアリティアトラスアイコン.</summary>
		[SerializeField] private UISprite _rarityIcon = null;
		/// <summary>アイドル名テキスト.</summary>
		[SerializeField] private UILabel _cardName = null;
		/// <summary>現在のレベルテキスト.</summary>
		[SerializeField] private UILabel _nowLevelLabel = null;
		/// <summary>レベル最大数テキスト.</summary>
		[SerializeField] private UILabel _maxLevelLabel = null;
		/// <summary>HPテキスト.</summary>
		[SerializeField] private UILabel _nowHpLabel = null;
		/// <summary>ボーカルテキスト.</summary>
		[SerializeField] private UILabel _nowVocalLabel = null;
		/// <summary>ダンステキスト.</summary>
		[SerializeField] private UILabel _nowDanceLabel = null;
		/// <summary>ビジュアルテキスト.</summary>
		[SerializeField] private UILabel _nowVisualLabel = null;
		/// <summary>レベル上限.</summary>
		[SerializeField] private UILabel _moneyUpLabel = null;
		/// <summary>上限到達時ドロップ率.</summary>
		[SerializeField] private UILabel _dropUpLabel = null;
		/// <summary>スキル名.</summary>
		[SerializeField] private UILabel _skillLabel = null;
		/// <summary>現在のスキルレベルテキスト.</summary>
		[SerializeField] private UILabel _nowSkillLevelLabel = null;
		/// <summary>効果テキスト.</summary>
		[SerializeField] private UILabel _effectLabel = null;
		/// <summary>カードアイコンのプレハブ.</summary>
		[SerializeField] private GameObject _cardIcon = null;
		/// <summary>カードアイコン置き場.</summary>
		[SerializeField] private GameObject _cardObject = null;
		/// <summary>レベルテーブル(位置補正用).</summary>
		[SerializeField] private UITable _lvTable = null;
		/// <summary>HPテーブル(位置補正用).</summary>
		[SerializeField] private UITable _hpTable = null;
		/// <summary>ボーカルテーブル(位置補正用).</summary>
		[SerializeField] private UITable _vocalTable = null;
		/// <summary>ダンステーブル(位置補正用).</summary>
		[SerializeField] private UITable _danceTable = null;
		/// <summary>ビジュアルテーブル(位置補正用).</summary>
		[SerializeField] private UITable _visualTable = null;
		/// <summary>スキルテーブル(位置補正用).</summary>
		[SerializeField] private UITable _skillLevelTable = null;
		/// <summary>編成アイコン.</summary>
		[SerializeField] private GameObject _protectIcon = null;
		/// <summary>View Right.</summary>
		[SerializeField] private ViewInOutAnime _viewRightIn = null;
		/// <summary>ポテンシャルレベルテキスト.</summary>
		[SerializeField]
		private UILabel[] _potentialText = new UILabel[4];
		/// <summary>星アイコン.</summary>
		[SerializeField] private UISprite _starRankIcon = null;
		/// <summary>星ランク.</summary>
		[SerializeField] private UILabel _starRankLabel = null;

		#region 非公開メンバ変数
		/// <summary>カードアイコン.</summary>
		private GameObject _baseCardIcon;
		/// <summary>カードアイコンスクリプト.</summary>
		private CardIcon _cardIconScript;
		/// <summary>カードデータ.</summary>
		private WorkCardData.CardData _cardData;
		/// <summary>カードダウンロードマネージャー.</summary>
		private MemberCardDownloadManager _manager;
		#endregion 非公開メンバ変数

		#region メソッド
		/// <summary>
		/// カードアイコン設置.
		/// </summary>
		/// <param name="manager">The manager.</param>
		public void SetCardIcon(MemberCardDownloadManager manager)
		{
			// The icon prefab is instantiated under the slot; its local position and scale are
			// reset because assigning the parent keeps world coordinates.
			this._baseCardIcon = Instantiate(this._cardIcon);
			this._baseCardIcon.transform.parent = this._cardObject.transform;
			this._baseCardIcon.transform.localPosition = Vector3.zero;
			this._baseCardIcon.transform.localScale = Vector3.one;
			this._cardIconScript = _baseCardIcon.GetComponent<CardIcon>();
			this._cardIconScript.SetActiveAll(false);
			this._cardIconScript.SetCardFrame(3);
			this._manager = manager;
			// This text is later formatted with two arguments, the current percentage and the
			// gained percentage, for both the money and drop labels.
			this._upText = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0120);
		}

		/// <summary>
		/// カードデータの設定.
		/// </summary>
		/// <param name="serialId">シリアルNo.</param>
		/// <param name="plusStep">プラス分.</param>
		public void SetCardData(int serialId, int plusStep)
		{
			// _manager, _cardIconScript and _upText all come from SetCardIcon, so SetCardData
			// fails if it is called before that.
			this._cardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial(serialId);
			int maxLevelBase = this._cardData.GetBaseMaxLevel();
			TempData.LimitTempData tempData = SingletonMonoBehaviour<TempData>.instance.limitTemp;

			this._manager.RequestGetTexture((int)this._cardData.GetCardId(), 
				new Action<Texture2D, int>((texture, id) => {
					// The id check uses the card held when the texture arrives, so a late texture
					// from an earlier SetCardData call is dropped instead of replacing the current
					// card's picture.
					if(this._cardData.GetCardId() == id) {
						this._cardIconScript.SetTexture(texture);
					}
				}),
				2
			);
			// カードアイコン設定.
			this._cardIconScript.CallbackOnClick = this.CallbackFromCard;
			this._cardIconScript.serialId = serialId;
			this._attributeIcon.spriteName = string.Format("icon_type_{0:00}", this._cardData.GetAttribute());
			this._rarityIcon.spriteName = string.Format("icon_rarity_{0:00}", this._cardData.GetRarity());
			this._cardName.text = this._cardData.GetName();
			// The current level and the base maximum go into separate labels, for example level 35
			// with maximum 60 shows "35/" followed by "60", and the level table re-layout at the
			// end keeps them adjacent.
			this._nowLevelLabel.text = string.Format(NOW_LEVEL_STRING, this._cardData.level);
			this._maxLevelLabel.text = string.Format(VALUE_STRING, maxLevelBase);
			this._nowHpLabel.text = string.Format(VALUE_STRING, this._cardData.GetParam(0));
			this._nowVocalLabel.text = string.Format(VALUE_STRING, this._cardData.GetParam(1));
			this._nowDanceLabel.text = string.Format(VALUE_STRING, this._cardData.GetParam(2));
			this._nowVisualLabel.text = string.Format(VALUE_STRING, this._cardData.GetParam(3));
			StageUtil.SetStarIcon(this._cardData.GetRarity(), this._cardData.step, this._cardData.GetMaxStarRank(), this._starRankIcon, this._starRankLabel);
			// This is written after SetStarIcon, which also receives the label, so the plain step
			// number is what the label finally shows.
			this._starRankLabel.text = this._cardData.step.ToString();
			if (this._cardData.liveSkillData != null)
			{
				this._skillLabel.text = this._cardData.liveSkillData.GetSkillName();
				this._effectLabel.text = this._cardData.liveSkillData.GetExplain();
				// The skill level is shown out of a fixed 10, for example level 4 gives "4/10".
				this._nowSkillLevelLabel.text = string.Format("{0}/10", this._cardData.liveSkillData.level);
			}
			else
			{
				// Without live skill data all three skill labels show a placeholder dash string.
				this._skillLabel.text = "---";
				this._effectLabel.text = "---";
				this._nowSkillLevelLabel.text = "---";
			}
			this.SetProtectedIcon(this._cardData.isProtect);
			// ポテンシャル表示設定
			for(int i = 0; i < 4; ++i)
			{
				// All four potential labels are hidden first, so a panel reused for another card
				// shows no stale values and a label reappears only when its level is above 0.
				this._potentialText[i].gameObject.SetActive(false);
			}
			// Potentials are read only when character data is loaded; otherwise every potential
			// label stays hidden.
			if (SingletonMonoBehaviour<WorkDataManager>.instance.charaData.dictionary.Count > 0)
			{
				int charaId = this._cardData.GetCharaId(); 
				WorkCharaData.CharaData charaData = SingletonMonoBehaviour<WorkDataManager>.instance.charaData.dictionary[charaId];
				// Index 0 is vocal, 1 dance, 2 visual and 3 life, each shown only when that level
				// is positive.
				if (charaData.potentialVocalLevel > 0)
				{
					this._potentialText[0].gameObject.SetActive(true);
					this._potentialText[0].text = charaData.potentialVocalLevel.ToString();
				}
				if (charaData.potentialDanceLevel > 0)
				{
					this._potentialText[1].gameObject.SetActive(true);
					this._potentialText[1].text = charaData.potentialDanceLevel.ToString();
				}
				if (charaData.potentialVisualLevel > 0)
				{
					this._potentialText[2].gameObject.SetActive(true);
					this._potentialText[2].text = charaData.potentialVisualLevel.ToString();
				}
				if (charaData.potentialLifeLevel > 0)
				{
					this._potentialText[3].gameObject.SetActive(true);
					this._potentialText[3].text = charaData.potentialLifeLevel.ToString();
				}
			} 
			// 上限根性値取得
			int nowMoneyUp = this._cardData.GetMoneyUp(0);
			int nowDropUp = this._cardData.GetDropUp(0);
			// The gain is the current value minus the value saved in TempData before the limit
			// break. For example, current money-up 150 with a saved 120 gives a gain of 30, and
			// both numbers are then converted with GetPercent.
			int plusMoneyUp = nowMoneyUp - tempData.beforeMoneyUp;
			int plusDropUp = nowDropUp - tempData.beforeDropUp;

			// プラス分もためパーセント値に直す.
			float nowMoneyParcent = StageUtil.GetPercent(nowMoneyUp);
			float nowDropParcent = StageUtil.GetPercent(nowDropUp);
			float plusMoneyParcent = StageUtil.GetPercent(plusMoneyUp);
			float plusDropParcent = StageUtil.GetPercent(plusDropUp);

			// テキスト設定
			this._moneyUpLabel.text = string.Format(this._upText, nowMoneyParcent, plusMoneyParcent);
			this._dropUpLabel.text = string.Format(this._upText, nowDropParcent, plusDropParcent);

			// テーブル再配置
			this.RepositionTables();
		}

		/// <summary>
		/// 編成中か否か.
		/// </summary>
		/// <param name="flag">true: 編成中, false: 非編成中.</param>
		public void SetProtectedIcon(bool flag)
		{
			this._protectIcon.SetActive(flag);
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
		/// コールバック詳細確認から.
		/// </summary>
		/// <param name="cardIndex">カードインデックス.</param>
		/// <param name="serialId">シリアルNo.</param>
		public void CallbackFromCard(int cardIndex, int serialId)
		{
			// 詳細 = (絞込み前のindex, シリアルNo)
			if(CallbackOnClick != null) { CallbackOnClick(cardIndex, serialId); }
		}

		/// <summary>
		/// テーブル再配置.
		/// </summary>
		private void RepositionTables()
		{
			// Every table is relaid after its labels change, because label widths change with the
			// new text and each table arranges its children by size.
			this._lvTable.Reposition();
			this._hpTable.Reposition();
			this._vocalTable.Reposition();
			this._danceTable.Reposition();
			this._visualTable.Reposition();
			this._skillLevelTable.Reposition();
		}

		/// <summary>
		/// 説明アニメーション内のキーに対してコールバックを設定.
		/// </summary>
		/// <param name="motion">モーション情報.</param>
		/// <param name="label_prefix">セットするラベルのプレフィックス.</param>
		private void SetSe(FlMotion motion, string label_prefix)
		{
			// Every motion label that matches the prefix gets a callback on Start that plays the
			// sound whose name the label passes.
			FlashOperate.SetLabelCallBackAllStr(motion, delegate(string seName) {
				this.PlaySe(seName);
			}, FlMotionActionTypes.Start, label_prefix, 3);
		}

		/// <summary>
		/// SE再生.
		/// </summary>
		/// <param name="seName">se名.</param>
		private void PlaySe(string seName)
		{
			// Sounds are played by name from the "se_limit" group without looping.
			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName
			(
				"se_limit", seName, false);
		}

		#endregion メソッド

		#region コールバック
		/// <summary>
		/// 詳細確認コールバック.
		/// </summary>
		public delegate void CallbackOnClickFunc(int cardIndex, int serialId);
		#endregion コールバック
	}

}
