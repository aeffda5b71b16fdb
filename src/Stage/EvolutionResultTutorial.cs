/*
 * Runs a two-page tutorial that shows what a tutorial card becomes after evolution. Init must run
 * first: it hooks the next button, loads label format strings, spawns the card and love icons and
 * hides the content. StartTutorial then waits 0.6 seconds before FinishDelayTime reveals the
 * panel, fills in the evolved card's name, icons, dearness, level and stat gains, and shows page
 * one. Each next-button press goes through ChangeState, which walks Start, Text_1, Text_2 and
 * Finish; leaving page two hides this object and raises CallbackOnOff.
 */
using UnityEngine;
namespace Stage
{
	/// <summary>
	/// 進化のチュートリアル
	/// </summary>
	public class EvolutionResultTutorial : MonoBehaviour {

		#region 定数

		/// <summary>
		/// 通常ボタンのパス
		/// </summary>
		private const string NEXT_BUTTON_NORMAL_PATH = "button_white_star_02";

		/// <summary>
		/// Paired with the white normal sprite; set as the button's disabled sprite in Init.
		/// </summary>
		private const string NEXT_BUTTON_NORMAL_PUSH_PATH = "button_white_star_02_black";

		/// <summary>
		/// 決定ボタンのパス
		/// </summary>
		private const string NEXT_BUTTON_DECIDE_PATH = "button_red_star_03";

		/// <summary>
		/// Paired with the red decide sprite; set as the disabled sprite once the button becomes
		/// the close button on page two.
		/// </summary>
		private const string NEXT_BUTTON_DECIDE_PUSH_PATH = "button_red_star_03_black";
		
		/// <summary>
		/// チュートリアル開始時のディレイ時間
		/// </summary>
		private const float TUTORIAL_START_DELAY_TIME = 0.6f;
		
		/// <summary>
		/// 最大のテキストの数字
		/// </summary>
		private const int MAX_TEXT_NUMBER = 2;

		/// <summary>
		/// 説明1のテキストのID
		/// </summary>
		private const StaticText.TextId STATIC_TEXT_EXPLAIN_1 = StaticText.TextId.Idle0105;
		
		/// <summary>
		/// 説明2のテキストのID
		/// </summary>
		private const StaticText.TextId STATIC_TEXT_EXPLAIN_2 = StaticText.TextId.Idle0106;

		/// <summary>
		/// 数字テキストのID
		/// </summary>
		private const StaticText.TextId STATIC_TEXT_NUMBER = StaticText.TextId.Common0080;
		
		/// <summary>
		/// 次へボタンのテキストのID
		/// </summary>
		private const StaticText.TextId STATIC_TEXT_BUTTON_NEXT = StaticText.TextId.Common0092;
		
		/// <summary>
		/// とじるボタンのテキストのID
		/// </summary>
		private const StaticText.TextId STATIC_TEXT_BUTTON_CLOSE = StaticText.TextId.Common0007;

		/// <summary>
		/// Format for the current dearness label, e.g. 10 renders as "10/", so the max dearness
		/// label can follow it.
		/// </summary>
		private const string _nowDefaultString = "{0}/";
		/// <summary>
		/// Format for the max dearness label; prints the number alone.
		/// </summary>
		private const string _defaultString = "{0}";

		/// <summary>
		/// キャラコメントのテキストをどの位置で折り返すか
		/// </summary>
		private const int CHARA_COMMENT_LINE_MAX_CHAR = 32;

		#endregion

		/// <summary>
		/// Signature of the callback raised when the last page is dismissed.
		/// </summary>
		public delegate void CallbackOnOffFunc();

		/// <summary>
		/// Invoked once, when a press on page two ends the tutorial, after this object is
		/// deactivated; it may be left null.
		/// </summary>
		public CallbackOnOffFunc CallbackOnOff;

		/// <summary>
		/// 現在の状態
		/// </summary>
		enum eTutorialStep
		{
			Wait = 0,          //待機状態 一番最初
			Start,             //チュートリアル開始時
			Text_1,            //一枚目の確認
			Text_2,            //二枚目の確認
			Finish,            //終了
		};

		[SerializeField]
		private GameObject _mask;   //マスクオブジェクト

		[SerializeField]
		private GameObject _tutorialObject; //チュートリアル用オブジェクト

		[SerializeField]
		private StageButton2D _nextButton; //次へボタン

		[SerializeField]
		private UILabel _mainText; //メインテキスト

		[SerializeField]
		private UILabel _numberText; //数字テキスト

		[SerializeField]
		private UILabel _nextButtonText; //次へボタンテキスト

		/// <summary>
		/// Page counter shown in _numberText: 0 after Init, 1 on page one, 2 on page two.
		/// </summary>
		private int _nowTextStep;  //現在のステップ
		private eTutorialStep _nowState; //現在のステイト

		[SerializeField]
		private GameObject _cardIcon;

		[SerializeField]
		private GameObject _cardIconObject;

		private CardIcon _cardIconScript;

		private MasterCardData.CardData _cardData;

		private MemberCardDownloadManager _manager;

		[SerializeField]
		private GameObject _evolutionContent;

		[SerializeField]
		private UISprite _attributeIcon;

		[SerializeField]
		private UISprite _rarityIcon;

		[SerializeField]
		private UILabel _characterLabel;

		[SerializeField]
		private UILabel _nowDearnessLabel;

		[SerializeField]
		private UILabel _maxDearnessLabel;

		[SerializeField]
		private UILabel _levelLabel;

		[SerializeField]
		private UILabel _hpLabel;

		[SerializeField]
		private UILabel _vocalLabel;

		[SerializeField]
		private UILabel _danceLabel;

		[SerializeField]
		private UILabel _visualLabel;

		[SerializeField]
		private UILabel _commentLabel;

		[SerializeField]
		private GameObject _loveIconPrefab;

		[SerializeField]
		private GameObject _loveSpriteObject;

		private LoveIcon _loveIconScript;

		[SerializeField]
		private GameObject _evolutionFrame;

		private string _statusString = string.Empty;
		private string _lvString = string.Empty;

		/// <summary>
		/// Attribute index cast to GameDefine.eAttributeType to choose the tutorial card in Init.
		/// </summary>
		private int _type;

		public void Init(int type, MemberCardDownloadManager manager)
		{
			_manager = manager;
			_type = type;
			_nowState = eTutorialStep.Wait;
			_nowTextStep = 0;

			// NGUI binds this delegate by method name, so renaming PushNextButton breaks the hook.
			// Each Init call adds another delegate, so Init should run only once or a single press
			// would advance several steps.
			EventDelegate nextButtonEvent = new EventDelegate(this, "PushNextButton");
			_nextButton.onClick.Add(nextButtonEvent);

			MasterDataManager instance = SingletonMonoBehaviour<MasterDataManager>.instance;
			
			// Format strings reused in FinishDelayTime: the status one takes a value and a gain,
			// the level one takes a start level, a max and a gain.
			_statusString = instance.GetStaticText(StaticText.TextId.Idle0116);
			_lvString = instance.GetStaticText(StaticText.TextId.Idle0117);

			_nextButtonText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0092);
			_nextButtonText.color = Define.black;

			// Page one starts with the white button; ChangeState switches it to the red sprites on
			// page two.
			_nextButton.normalSprite = NEXT_BUTTON_NORMAL_PATH;
			_nextButton.disabledSprite = NEXT_BUTTON_NORMAL_PUSH_PATH;
				
			// Spawns the card icon prefab under its holder and keeps its CardIcon; the holder
			// stays hidden until FinishDelayTime.
			GameObject cardIconInstance = NGUITools.AddChild(_cardIconObject, _cardIcon);
			_cardIconScript = cardIconInstance.GetComponent<CardIcon>();
			_cardIconScript.SetActiveAll(false);

			_cardIconObject.SetActive(false);
			_mask.SetActive(false);
			_tutorialObject.SetActive(false);
			_evolutionContent.SetActive(false);
			
			GameObject obj = NGUITools.AddChild(_loveSpriteObject, _loveIconPrefab);
			_loveIconScript = obj.GetComponent<LoveIcon>();

			// Picks the pre-evolution card by attribute; FinishDelayTime reads its evolutionId to
			// find the evolved card.
			int cardId = MemberDefine.tutorialCardList[(GameDefine.eAttributeType)_type];
			_cardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData(cardId);
			_evolutionFrame.SetActive(false);
		}

		/// <summary>
		/// Does nothing; the argument is ignored.
		/// </summary>
		public void SetObject(StageButton2D decideButton = null)
		{
		}

		/// <summary>
		/// チュートリアル開始
		/// </summary>
		public void StartTutorial()
		{
			_nowState = eTutorialStep.Start;
			// Only records the Start state here; FinishDelayTime fills and shows the panel after
			// the 0.6-second delay, then calls ChangeState.
			NGUISurpport.Timer(this, TUTORIAL_START_DELAY_TIME, FinishDelayTime);
		}

		/// <summary>
		/// ステータスの変更と同時にテキストを切り替える処理
		/// </summary>
		private void ChangeState()
		{
			//START→TEXT_1
			if (_nowState == eTutorialStep.Start)
			{
				// Counter goes 0 to 1, so the number label is formatted with (1, 2).
				_nowTextStep++;
				_nowState = eTutorialStep.Text_1;
				_mainText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText((StaticText.TextId.Idle0105));

				_numberText.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_NUMBER), _nowTextStep, MAX_TEXT_NUMBER);

				NGUISurpport.SetTextFormat(_nextButtonText, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.Black, TextDefine.eTextType.White_button);
			}
			//TEXT_1→TEXT_2
			else if (_nowState == eTutorialStep.Text_1)
			{
				// Counter goes 1 to 2, so the number label is formatted with (2, 2).
				_nowTextStep++;
				_nowState = eTutorialStep.Text_2;
				_mainText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_EXPLAIN_2);
				// Page two is the last, so the button turns into a red close button with white
				// text.
				_nextButtonText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_BUTTON_CLOSE);
				_nextButtonText.color = Define.white;
				_nextButton.normalSprite = NEXT_BUTTON_DECIDE_PATH;
				_nextButton.disabledSprite = NEXT_BUTTON_DECIDE_PUSH_PATH;

				_numberText.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_NUMBER), _nowTextStep, MAX_TEXT_NUMBER);
				NGUISurpport.SetTextFormat(_nextButtonText, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Button);
			}
			//TEXT_2→Finish
			else if(_nowState == eTutorialStep.Text_2)
			{
				// Deactivates before the callback, so the callback sees this object already
				// hidden. After Finish, no branch matches and later calls do nothing.
				this.gameObject.SetActive(false);
				_nowState = eTutorialStep.Finish;

				if (CallbackOnOff != null)
				{
					CallbackOnOff();
				}
			}
		}

		private void FinishDelayTime()
		{
			// Reveals the panel first; the labels below are filled in the same call, before any
			// frame is drawn.
			_cardIconObject.SetActive(true);
			_mask.SetActive(true);
			_tutorialObject.SetActive(true);
			_evolutionContent.SetActive(true);
			_evolutionFrame.SetActive(true);
			
			// The pre-evolution stats stored here are the baselines for the stat gains shown
			// below.
			TempData.EvolutionTempData tempData = SingletonMonoBehaviour<TempData>.instance.evolutionTemp;
			MasterCardData.CardData evolutionCard =
				SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData((int)_cardData.evolutionId);
			MasterCardRarity.CardRarity evolutionCardRarity =
				SingletonMonoBehaviour<MasterDataManager>.instance.masterCardRarity.dictionary[(int)evolutionCard.rarity];
			
			//イメージ絵をテクスチャで取得する。

			_manager.RequestGetTexture(
				(int)_cardData.evolutionId,
				(texture, id) =>
				{
					// Applies the texture only when the callback's id matches the evolved card;
					// textures for any other id are ignored.
					if ((int)_cardData.evolutionId == id)
					{
						_cardIconScript.SetTexture(texture);
					}
				},
				(int)CardDataManager.CardImageType.Full);
			// The frame is set at once, while the texture arrives later through the callback.
			_cardIconScript.SetCardFrame(CardIcon.CardFrame.Evolution);
			
			MasterCardData.CardData beforeCard = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData((int)_cardData.id);
			MasterCardRarity.CardRarity beforeCardRarity = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardRarity.dictionary[(int)beforeCard.rarity];
			_characterLabel.text = evolutionCard.name;
			// Current dearness uses the pre-evolution rarity's maxLove and the max label uses the
			// evolved rarity's maxLove, e.g. "10/" beside "20".
			_nowDearnessLabel.text = string.Format(_nowDefaultString, beforeCardRarity.maxLove);
			_maxDearnessLabel.text = string.Format(_defaultString, evolutionCardRarity.maxLove);
			// {0:00} zero-pads, so attribute 2 gives "icon_type_02" and rarity 3 gives
			// "icon_rarity_03".
			_attributeIcon.spriteName = string.Format("icon_type_{0:00}", evolutionCard.attribute);
			_rarityIcon.spriteName = string.Format("icon_rarity_{0:00}", evolutionCard.rarity);
			// Level-cap gain, e.g. an evolved baseMaxLevel of 60 against a pre-evolution 40 gives
			// 20; the label shows level 1, the new cap and that gain.
			int maxLv = (int)evolutionCardRarity.baseMaxLevel - (int)beforeCardRarity.baseMaxLevel;
			_levelLabel.text = string.Format(_lvString, 1, evolutionCardRarity.baseMaxLevel, maxLv);
			// Each gain is the evolved card's minimum stat minus the stored pre-evolution stat,
			// e.g. 3000 - 2800 = 200; a negative result is printed as is.
			int hpAdd = (int) evolutionCard.hpMin - (int)tempData.beforeHp;
			_hpLabel.text = string.Format(_statusString, evolutionCard.hpMin, hpAdd);
			int vocalAdd = (int)evolutionCard.vocalMin - (int)tempData.beforeVocal;
			_vocalLabel.text = string.Format(_statusString, evolutionCard.vocalMin, vocalAdd);
			int danceAdd = (int)evolutionCard.danceMin - (int)tempData.beforeDance;
			_danceLabel.text = string.Format(_statusString, evolutionCard.danceMin, danceAdd);
			int visualAdd = (int)evolutionCard.visualMin - (int)tempData.beforeVisual;
			_visualLabel.text = string.Format(_statusString, evolutionCard.visualMin, visualAdd);
			ulong commentKey = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments.GetKey((int)evolutionCard.id,5, 1);
			// Wraps the evolved card's comment at 32 characters per line so it fits the label.
			_commentLabel.text = StageUtil.LineHeadWrap(StageUtil.GetCardCommentWithInsert(commentKey), CHARA_COMMENT_LINE_MAX_CHAR);
			// Draws the love icons from the pre-evolution and evolved max dearness.
			_loveIconScript.SetLoveSpriteIcon((int)beforeCardRarity.maxLove, (int)evolutionCardRarity.maxLove);
			// The panel is filled, so this moves Start to Text_1 and shows page one.
			ChangeState();
		}
		
		
		
		/// <summary>
		/// Buttonが押された場合チュートリアルステイトを次に移行する
		/// </summary>
		private void PushNextButton()
		{
			// The button's only action; whether anything happens depends on _nowState in
			// ChangeState.
			ChangeState();
		}
	}
}
