/*
 * Walks the player through picking a guest on the guest selection screen, in one explanation step.
 * Init wires the next button, formats the labels and builds a hidden touch-icon animation.
 * SetGuestData puts one fixed guest into the temp supporter list. SetObject stores the guest
 * plate, remembers its parent and blocks taps on it. StartTutorial waits 0.6 seconds, then
 * FinishDelayTime shows the mask, moves the plate under this object, pins the icon to it and shows
 * the text. The next press returns the plate, shows the icon, re-enables taps and hides this
 * object. Init and SetObject must run before StartTutorial.
 */
using UnityEngine;

namespace Stage
{
	public class LiveSelectGuestTutorial : MonoBehaviour
	{
		#region 定数
		// アニメを描画する距離
		const int ANIME_SORT_ORDER = 900;

		// チュートリアルが始まるまでの時間
		const float TUTORIAL_START_DELAY_TIME = 0.6f;

		// 文章
		const string EXPLAIN_TEXT_1 = "次は、LIVEに参加してもらうゲストメンバーを選択しましょう。\n" +
			                          "ゲストメンバーのセンター効果がLIVEで発揮されます。";
		const string NUMBER_TEXT	 = "{0}/1";
		const int MAX_TEXT_NUMBER = 1;

		// テキストID
		const StaticText.TextId STATIC_TEXT_EXPLAIN_1 = StaticText.TextId.LiveSelect0033;
		const StaticText.TextId STATIC_TEXT_NUMBER = StaticText.TextId.Common0080;
		const StaticText.TextId STATIC_TEXT_BUTTON = StaticText.TextId.Common0007;

		// アニメパス
		const string TOUCH_ANIME = "Anime/Tutorial/pf_fl_tutorial_touchIcon_00";

		// アニメの初期位置
		Vector3 TOUCH_ANIME_POSITION = new Vector3( 227.0f, -38.0f, 0.0f );
		#endregion

		// チュートリアルの段階
		enum eTutorialStep : int
		{
			/// <summary>
			/// ChangeState only acts in Start and Text_1, so a press while in Wait or Finish does
			/// nothing.
			/// </summary>
			Wait = 0,
			Start,
			Text_1,
			Finish
		}

		// 現在のチュートリアルの段階
		eTutorialStep _nowState = eTutorialStep.Wait;

		// マスク
		[SerializeField]
		private GameObject _mask = null;

		// チュートリアル画面
		[SerializeField]
		private GameObject _tutorialObject = null;

		// 次へ進むボタン
		[SerializeField]
		private StageButton2D _nextButton = null;

		// テキスト
		[SerializeField]
		private UILabel _mainText = null;
		[SerializeField]
		private UILabel _numberText = null;
		[SerializeField]
		private UILabel _nextButtonText = null;

		// プレートのクラス
		private LiveSelectGuestSelectPlate _plateClass = null;

		// プレートのオブジェクト
		private GameObject _plateObject = null;
		private GameObject _plateParent = null;

		// アニメのオブジェクト
		private MelvefenPlayer _tutorialTouchIcon = null;

		// 初期化
		public void Init()
		{
			// チュートリアルのステップを設定
			_nowState = eTutorialStep.Wait;

			// コールバックを作る
			EventDelegate eventDelegate = new EventDelegate( this, "PushNextButton" );
			// The delegate finds PushNextButton by its name string, so the method name and this
			// string must stay the same.
			_nextButton.onClick.Add( eventDelegate );

			// テキストを格納
			_nextButtonText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( STATIC_TEXT_BUTTON );
			NGUISurpport.SetTextFormat( _nextButtonText, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.Black, TextDefine.eTextType.White_button );
			NGUISurpport.SetTextFormat( _mainText, TextDefine.eFontSize.Size_24, TextDefine.eFontColor.Black, TextDefine.eTextType.Normal );

			// アニメのオブジェクトを作る
			GameObject obj = Instantiate( SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject( TOUCH_ANIME, true, false ) ) as GameObject;
			_tutorialTouchIcon = obj.GetComponent<MelvefenPlayer>();
			// A MelvefenPlayer is added only when the prefab has none, and only that added one is
			// set to loop; a prefab's own player keeps its setting.
			if( _tutorialTouchIcon == null )
			{
				_tutorialTouchIcon = obj.AddComponent<MelvefenPlayer>();
				_tutorialTouchIcon.isOneShot = false;
			}

			// タッチアニメを初期化
			_tutorialTouchIcon.Init("MOT_root");

			// 描画順を手前に設定
			_tutorialTouchIcon.sortOffset = ANIME_SORT_ORDER;

			// 最初はいらない子なので非表示に
			_tutorialTouchIcon.gameObject.SetActive( false );

			// マスクとチュートリアル画面を非表示に
			_mask.SetActive( false );
			// Everything stays hidden until FinishDelayTime runs after StartTutorial.
			_tutorialObject.SetActive( false );
		}

		/**
		 * チュートリアルで固定してほしいゲストデータ
		 */
		public void SetGuestData()
		{
			// ゲストカードの情報をセットしておく
			SingletonMonoBehaviour<TempData>.instance.liveTemp._supporterList.Clear();
			// The list is cleared first, so this fixed guest is the only supporter offered.
			TempData.LiveTempData.SupporterInfo supporterInfo = new TempData.LiveTempData.SupporterInfo();

			// The guest is built from constants instead of server data: its name comes from static
			// text and its card from a fixed card id.
			supporterInfo.supporterId = 0;
			supporterInfo.supporterName = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.LiveSelect0047 );
			supporterInfo.supporterRank = 5;
			supporterInfo.friendFlag = false;
			supporterInfo.addFriendPoint = 10;

			// カード情報
			supporterInfo.cardData = new WorkCardData.CardData();
			supporterInfo.cardData.SetCardId( 300028 );

			supporterInfo.cardData.step = 0;
			supporterInfo.cardData.love = 0;
			supporterInfo.cardData.level = 45;
			supporterInfo.cardData.SetLiveSkillLevel( 10 );

			supporterInfo.emblemId = 1000001;

			// プレイヤーデータリストに突っ込む
			SingletonMonoBehaviour<TempData>.instance.liveTemp._supporterList.Add( supporterInfo );
		}

		/**
		 * スタート時点で情報をセットしておく
		 */
		public void SetObject( GameObject plateObject, LiveSelectGuestSelectPlate plateClass )
		{
			_plateObject = plateObject;
			// The original parent is kept so ChangeState can put the plate back after the tutorial
			// borrows it. The plate must have a parent, or this throws.
			_plateParent = _plateObject.transform.parent.gameObject;
			_plateClass = plateClass;

			// プレートのクリックを無効に
			_plateClass.SetPushEnable( false );
		}

		/**
		 * チュートリアルを始める
		 */
		public void StartTutorial()
		{
			// チュートリアルのステップを変更
			_nowState = eTutorialStep.Start;

			// ちょっとして処理を始める
			NGUISurpport.Timer( this, TUTORIAL_START_DELAY_TIME, FinishDelayTime );
		}

		/**
		 * チュートリアルの状態を変更
		 */
		private void ChangeState()
		{
			// テキスト表示に変更
			if( _nowState == eTutorialStep.Start )
			{
				// メインボタンの説明テキストを格納
				_nowState = eTutorialStep.Text_1;
				_mainText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( STATIC_TEXT_EXPLAIN_1 );
				// The arguments are the step number 1 and MAX_TEXT_NUMBER (1), for a one-page
				// explanation.
				_numberText.text = string.Format( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Common0080 ), 1, MAX_TEXT_NUMBER ); 
			}
			// 一つ目の説明終了
			else if( _nowState == eTutorialStep.Text_1 )
			{
				// プレートを親オブジェクトに移動
				_plateObject.transform.parent = _plateParent.transform;

				// 描画順をぶんどるためにもう一回セットしなおす
				_plateObject.SetActive( false );
				// Turning the plate off and on again after the reparent makes it re-enable under
				// the restored parent, so it draws in that parent's order again.
				_plateObject.SetActive( true );

				// アニメを表示する
				_tutorialTouchIcon.gameObject.SetActive( true );

				// プレートのクリックを有効に
				_plateClass.SetPushEnable( true );

				// チュートリアルのオブジェクトをけす
				gameObject.SetActive( false );

				// チュートリアルのステップを変更
				_nowState = eTutorialStep.Finish;
			}
		}

		/**
		 * 少し時間がたってからの処理
		 */
		private void FinishDelayTime()
		{
			// マスクを表示
			_mask.SetActive( true );
			// The state is Start here, so the ChangeState call at the end moves to Text_1 and
			// fills the text.
			_tutorialObject.SetActive( true );

			// プレートを自分に移動
			_plateObject.transform.parent = this.gameObject.transform;

			// 描画順をぶんどるためにもう一回セットしなおす
			_plateObject.SetActive( false );
			// Same off/on toggle as in ChangeState, here to bring the plate to the front under
			// this object, above the mask.
			_plateObject.SetActive( true );

			// アニメを表示
			_tutorialTouchIcon.transform.parent = _plateObject.transform;
			// Setting a parent keeps world scale and position, so local scale and offset are set
			// again to pin the icon to the plate's corner.
			_tutorialTouchIcon.transform.localScale = Vector3.one;
			_tutorialTouchIcon.transform.localPosition = TOUCH_ANIME_POSITION;

			// チュートリアルの段階を先に進める
			ChangeState();
		}

		/**
		 * ボタンが押された時の処理
		 */
		private void PushNextButton()
		{
			// Each press moves one step. After Finish, further presses do nothing.
			ChangeState();
		}
	}
}
