/*
 * Runs a one-page tutorial that shows a tutorial card together with the three items its evolution
 * needs. Init must run first: it hooks the next button, spawns one card icon and three item icons
 * from prefabs, hides the panel and picks the card by attribute. StartTutorial waits 0.6 seconds;
 * FinishDelayTime then looks up the evolve-item record, requests the card and item textures, shows
 * the panel and opens the single page. A press on that page hides this object and raises
 * CallbackOnOff.
 */
using UnityEngine;
namespace Stage
{
	/// <summary>
	/// 進化のチュートリアル
	/// </summary>
	public class EvolutionTutorial : MonoBehaviour {

		#region 定数

		/// <summary>
		/// チュートリアル開始時のディレイ時間
		/// </summary>
		private const float TUTORIAL_START_DELAY_TIME = 0.6f;

		/// <summary>
		/// プレイアブルライブのID
		/// </summary>
		private const int PLAYABLE_LIVE_ID = 1;
		
		/// <summary>
		/// 最大のテキストの数字
		/// </summary>
		private const int MAX_TEXT_NUMBER = 1;
		
		/// <summary>
		/// 説明1のテキストのID
		/// </summary>
		private const StaticText.TextId STATIC_TEXT_EXPLAIN_1 = StaticText.TextId.Idle0100;

		/// <summary>
		/// 数字テキストのID
		/// </summary>
		private const StaticText.TextId STATIC_TEXT_NUMBER = StaticText.TextId.Common0080;
		
		/// <summary>
		/// ボタンのテキストのID
		/// </summary>
		private const StaticText.TextId STATIC_TEXT_BUTTON = StaticText.TextId.Common0007;
		
		#endregion

		/// <summary>
		/// Signature of the callback raised when the page is dismissed.
		/// </summary>
		public delegate void CallbackOnOffFunc();

		/// <summary>
		/// Invoked once, when the single page is dismissed, after this object is deactivated; it
		/// may be left null.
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

		private eTutorialStep _nowState; //現在のステイト

		[SerializeField]
		private GameObject _cardIcon;

		[SerializeField]
		private GameObject _itemIcon;

		[SerializeField] 
		private GameObject _cardIconObject;

		[SerializeField] 
		private GameObject _itemIconObject1;
		[SerializeField] 
		private GameObject _itemIconObject2;
		[SerializeField] 
		private GameObject _itemIconObject3;
		
		private CardIcon _cardIconScript;
		private MemberItemIcon _itemIconScript1;
		private MemberItemIcon _itemIconScript2;
		private MemberItemIcon _itemIconScript3;
		
		private MasterCardData.CardData _cardData;

		private MemberCardDownloadManager _manager;

		[SerializeField]
		private GameObject _evolutionContent;

		public void Init(int type, MemberCardDownloadManager manager)
		{
			_manager = manager;
			
			_nowState = eTutorialStep.Wait;

			EventDelegate nextButtonEvent = new EventDelegate(this, "PushNextButton");
			// NGUI binds this delegate by method name, so renaming PushNextButton breaks the hook.
			// Calling Init again would add a second delegate.
			_nextButton.onClick.Add(nextButtonEvent);

			// There is only one page, so the button is labelled as a close button from the start.
			_nextButtonText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0007);

			_mask.SetActive(false);
			_tutorialObject.SetActive(false);

			GameObject obj = NGUITools.AddChild(_cardIconObject, _cardIcon);
			_cardIconScript = obj.GetComponent<CardIcon>();
			_cardIconScript.SetActiveAll(false);
			
			// All three item icons come from the same prefab, each under its own holder.
			GameObject item1 = NGUITools.AddChild(_itemIconObject1, _itemIcon);
			_itemIconScript1 = item1.GetComponent<MemberItemIcon>();
			
			GameObject item2 = NGUITools.AddChild(_itemIconObject2, _itemIcon);
			_itemIconScript2 = item2.GetComponent<MemberItemIcon>();
			
			GameObject item3 = NGUITools.AddChild(_itemIconObject3, _itemIcon);
			_itemIconScript3 = item3.GetComponent<MemberItemIcon>();
			
			// Only the first two item icons get the passive-skill-level status; the third keeps
			// its default.
			_itemIconScript1.SetItemStatusActive(MemberItemIcon.PsrType.PassivSkillItemLevel);
			_itemIconScript2.SetItemStatusActive(MemberItemIcon.PsrType.PassivSkillItemLevel);

			// The attribute index selects the card; FinishDelayTime reads its evolutionType to
			// find the required items.
			int cardId = MemberDefine.tutorialCardList[(GameDefine.eAttributeType)type];

			_evolutionContent.SetActive(false);
			
			NGUISurpport.SetTextFormat(_nextButtonText, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.Black, TextDefine.eTextType.White_button);
			
			_cardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData(cardId);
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
			// Only records Start here; FinishDelayTime fills and shows the panel after the
			// 0.6-second delay.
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
				_nowState = eTutorialStep.Text_1;
				_mainText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText((StaticText.TextId.Idle0100));

				// Formatted with (1, 1) because the tutorial has a single page.
				_numberText.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_NUMBER), 1, MAX_TEXT_NUMBER);
			}
			//TEXT_1→Finish
			else if(_nowState == eTutorialStep.Text_1)
			{
				// Deactivates before the callback, so the callback sees this object already
				// hidden. After Finish, later calls do nothing.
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
			// The card's evolutionType keys the record that lists the three required items and
			// their counts.
			MasterCardEvolveItem.CardEvolveItem evolveItem =
				SingletonMonoBehaviour<MasterDataManager>.instance.masterCardEvolveItem.dictionary[(int)_cardData.evolutionType];

			//まずはオリジナルの絵をきめて
			_manager.RequestGetTexture(
				(int)_cardData.id, 
				(texture, id) =>
				{
					// Applies the texture only when the callback's id matches this card; textures
					// for any other id are ignored.
					if ((int)_cardData.id == id)
					{
						_cardIconScript.SetTexture(texture);
					}
				},
				(int)CardDataManager.CardImageType.Normal);
			// The pre-evolution card uses the Normal image with a normal frame and the Evolve_Full
			// status.
			_cardIconScript.SetCardStatus(CardIcon.CardStatus.Evolve_Full);
			_cardIconScript.SetCardFrame(CardIcon.CardFrame.Normal);


			_manager.RequestGetTexture(
				(int)evolveItem.evolveItem1,
				(texture, id) =>
				{
					// Each item callback checks its own item id, so a texture for one item cannot
					// land on another icon.
					if ((int)evolveItem.evolveItem1 == id)
					{
						_itemIconScript1.SetItemTexture(texture);
					}
				},
				(int)MemberCardDownloadManager.ItemIconType.DistinctionPsrItemIcon);
			_itemIconScript1.SetItemFrame(true);
			// Passes the required count as both values.
			_itemIconScript1.SetResourceText((int)evolveItem.itemNum1, (int)evolveItem.itemNum1);
			
			_manager.RequestGetTexture(
				(int)evolveItem.evolveItem2,
				(texture, id) =>
				{
					if ((int)evolveItem.evolveItem2 == id)
					{
						_itemIconScript2.SetItemTexture(texture);
					}
				}, 
				(int)MemberCardDownloadManager.ItemIconType.DistinctionPsrItemIcon);
			_itemIconScript2.SetResourceText((int)evolveItem.itemNum2, (int)evolveItem.itemNum2);
			_itemIconScript2.SetItemFrame(true);
			
			_manager.RequestGetTexture(
				(int)evolveItem.evolveItem3,
				(texture, id) =>
				{
					if ((int)evolveItem.evolveItem3 == id)
					{
						_itemIconScript3.SetItemTexture(texture);
					}
				}, 
				(int)MemberCardDownloadManager.ItemIconType.DistinctionPsrItemIcon);
			_itemIconScript3.SetResourceText((int)evolveItem.itemNum3, (int)evolveItem.itemNum3);
			_itemIconScript3.SetItemFrame(true);
			
			// The panel is shown only after all icons are configured; the textures may still
			// arrive later.
			_mask.SetActive(true);
			_tutorialObject.SetActive(true);
	
			_evolutionContent.SetActive(true);
			
			
			// Moves Start to Text_1 and writes the page text and counter.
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
