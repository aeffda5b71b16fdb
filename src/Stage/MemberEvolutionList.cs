/*
 * Shows a scrolling list of card plates for the evolution screen, filtered by one of three tabs
 * whose lists come from MemberEvolutionManager. CreateEvolutionList must run first: it stores the
 * download manager and builds either a one-plate tutorial list or the normal list. For the normal
 * list it falls back from the evolvable list to the love-max list, then to the full list, whenever
 * a list has no non-null cards. The WrapScrollManager calls InitPlate or InitTutorialPlate for
 * each clone and PlateSetData or PlateTutorialSetData to fill it, while _plate maps each clone to
 * its EvolutionContent. Plate taps come back through the Callback* methods and go to the public
 * delegates, and tab taps in OnClickTypeButton swap _workCardList and rebuild the scroll view.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Stage
{
	/// <summary>
	/// スクロール表示クラス 衣装強化一覧
	/// </summary>
	public class MemberEvolutionList : ViewBase
	{
		/// <summary>画面状態</summary>
		public enum eEvolutionStatus
		{
			/// <summary>
			/// The values double as indices into _switchButtons in SetSwitchTypeImageOn/Off, so the
			/// serialized buttons must be ordered All, Evolution, LoveMax; they also pick the
			/// empty-list text in SetNoIdolText.
			/// </summary>
			All_List = 0,			// 全て
			Evolution_List = 1,		// 進化出来るアイドル
			LoveMax_List = 2,		// 絆ピッタリのアイドル
		}

		/// <summary>
		/// Sprite names written to StageButton2D.normalSprite: the ON set marks the selected tab
		/// and the OFF set the others, with left, center and right matching All, Evolution and
		/// LoveMax.
		/// </summary>
		private const string TAB_LEFT_ON = "tab_02_01_on";
		private const string TAB_CENTER_ON = "tab_02_02_on";
		private const string TAB_RIGHT_ON = "tab_02_03_on";
		private const string TAB_LEFT_OFF = "tab_02_01_off";
		private const string TAB_CENTER_OFF = "tab_02_02_off";
		private const string TAB_RIGHT_OFF = "tab_02_03_off";

		/// <summary>
		/// Seconds during which OnClickTypeButton ignores further tab taps after one is accepted.
		/// </summary>
		private const float TOUCH_WAIT_TIME = 0.3f;

		/// <summary>
		/// Local position given to any tab label whose text has six or more characters, in both
		/// SetSwitchTypeImageOn and SetSwitchTypeImageOff.
		/// </summary>
		private const float MODIFIED_POSITION_X = -2f;
		private const float MODIFIED_POSITION_Y = 0f;

		#region declaration delegate

		/// <summary>
		/// The delegates below are set by the owner of this list; each Callback* method checks its
		/// delegate for null, so an unset delegate simply drops the tap.
		/// </summary>
		public delegate void CallbackFunc( WorkCardData.CardData cardData );
		/// <summary>差し替えたコールバックの関数</summary>
		public CallbackFunc CallbackOnClick;

		public delegate void CallbackTutorialFunc( MasterCardData.CardData cardData );
		/// <summary>差し替えたコールバックの関数</summary>
		public CallbackTutorialFunc CallbackTutorialOnClick;

		public delegate void CallbackCardOnClickFunc( int cardIndex, int serialId );
		/// <summary>差し替えたコールバックの関数</summary>
		public CallbackCardOnClickFunc CallbackCardOnClick;

		public delegate void CallbackTutorialCardOnClickFunc( int cardId, int love );
		/// <summary>差し替えたコールバックの関数</summary>
		public CallbackTutorialCardOnClickFunc CallbackTutorialCardOnClick;

		public delegate void CallbackItemOnClickFunc( int itemId );
		/// <summary>差し替えたコールバックの関数</summary>
		public CallbackItemOnClickFunc CallbackItemClick;
		#endregion

		#region serialized private members

		[SerializeField] private WrapScrollManager _scrollManager;
		[SerializeField] private ViewInOutAnime _viewRightIn = null;   //右側の詳細と入れ替え

		[SerializeField] private UILabel _numberText;					// 所持数表示
		[SerializeField] private GameObject _noEvolutionTextObject;
		/// <summary>
		/// Indexed by eEvolutionStatus value, and also matched by GameObject name in
		/// OnClickTypeButton against "AllButton", "EvolutionButton" and "LoveMaxButton".
		/// </summary>
		[SerializeField] private GameObject[] _switchButtons;			// 種類切替ボタン

		#endregion

		#region private members

		/// <summary>
		/// Cards of the current tab; entries may be null and are skipped by CheckCardListCount and
		/// GetCardListIndex. The tutorial branch never sets it.
		/// </summary>
		private List<WorkCardData.CardData> _workCardList;				// 表示用アイドルデータリスト
		/// <summary>
		/// Filled by the Init*Plate methods with Dictionary.Add, which throws if the same clone is
		/// added twice, and emptied by CallbackPlateClear.
		/// </summary>
		private Dictionary<GameObject, EvolutionContent> _plate = new Dictionary<GameObject, EvolutionContent>();
		/// <summary>
		/// _status is the list being shown and drives SetNoIdolText; _switchNum is the tab
		/// currently drawn ON, so the next tab change knows which one to turn OFF. Both start at
		/// Evolution_List to match ResetSwitchButton.
		/// </summary>
		private int _status = (int)eEvolutionStatus.Evolution_List;		// 表示状態
		private int _switchNum = (int)eEvolutionStatus.Evolution_List;	// 表示状態
		private MemberCardDownloadManager _manager = null;  //ダウンローダーの参照
		private MasterCardData.CardData _tutorialCardData = null;

		/// <summary>
		/// Set to false for TOUCH_WAIT_TIME after an accepted tab tap; SetTouchOn sets it back.
		/// </summary>
		private bool _touchFlag = true;
		private WorkUserData.UserData _userData = null;
		private UILabel _noIdolLabel = null;
		/// <summary>
		/// Non-null card count of the current list, or 1 in tutorial mode; used as the scroll item
		/// count and in the "count/max" label.
		/// </summary>
		private int _cardCount = 0;
		#endregion

		/// <summary>
		/// ワープスクロールマネージャを返す.
		/// </summary>
		public WrapScrollManager scrollManager
		{
			get { return this._scrollManager; }
		}


		/// <summary>
		/// スクロールリストを作成する
		/// </summary>
		public void CreateEvolutionList( MemberCardDownloadManager manager )
		{
			// Kept so PlateSetData and PlateTutorialSetData can hand it to every plate they fill.
			this._manager = manager;

			TempData.EvolutionTutorialTempData temp = SingletonMonoBehaviour<TempData>.instance.evolutionTutorialTemp;

			// The label text is set once for the current _status, then the object is hidden until
			// a list turns out empty.
			_noIdolLabel = _noEvolutionTextObject.GetComponent<UILabel>();
			_noEvolutionTextObject.SetActive( true );
			SetNoIdolText();
			_noEvolutionTextObject.SetActive( false );

			_userData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
			_cardCount = 0;

			// チュートリアル用画面
			if( temp.tutorialFlag == true )
			{
				// Tutorial mode shows one plate for the card in TempData, and PlateTutorialSetData
				// fills it from _tutorialCardData.
				this._cardCount = 1;
				this._tutorialCardData = temp.cardData;

				this._scrollManager.CreateList( this._cardCount,
			                                this.InitTutorialPlate,
			    							this.PlateTutorialSetData
			                                );
				_numberText.text = _cardCount.ToString() + "/" + _userData.cardMaxNum.ToString();

			}
			else
			{
				// アイドル一覧を取得
				this._workCardList = MemberSingleton<MemberEvolutionManager>.instance.GetEvolutionCardList();

				// 各ボタンをリセット
				ResetSwitchButton();
			
				// Fallback chain: if the evolvable list has no non-null cards, try the love-max
				// list, then the full list, lighting the matching tab. Example: evolvable 0 and
				// love-max 3 gives LoveMax_List, center tab OFF, right tab ON, count 3.
				this._cardCount = CheckCardListCount();
				if( this._cardCount == 0 )
				{
					// 絆ピッタリ
					this._workCardList = MemberSingleton<MemberEvolutionManager>.instance.GetLoveMaxCardList();
					this._cardCount = CheckCardListCount();
					if( this._cardCount == 0 )
					{
						// 全て
						this._status = (int)eEvolutionStatus.All_List;
						this._switchNum = (int)eEvolutionStatus.All_List;
						this._workCardList = MemberSingleton<MemberEvolutionManager>.instance.GetEvolutionAllCardList();
						this._cardCount = CheckCardListCount();
						SetSwitchTypeImageOff( (int)eEvolutionStatus.Evolution_List );
						SetSwitchTypeImageOn( (int)eEvolutionStatus.All_List );
					}
					else
					{
						//絆ピッタリ
						this._status = (int)eEvolutionStatus.LoveMax_List;
						this._switchNum = (int)eEvolutionStatus.LoveMax_List;
						SetSwitchTypeImageOff( (int)eEvolutionStatus.Evolution_List );
						SetSwitchTypeImageOn( (int)eEvolutionStatus.LoveMax_List );
					}
				}
				
				this._scrollManager.CreateList( this._cardCount,
			                                this.InitPlate,
			    							this.PlateSetData
			                                );

				// Only the normal branch registers this, letting the scroll manager empty _plate
				// through CallbackPlateClear.
				this._scrollManager.SetCallbackClear( this.CallbackPlateClear );

				// Shows the non-null count over the user's card limit, e.g. 3 cards and a limit of
				// 200 read "3/200".
				_numberText.text = _cardCount.ToString() + "/" + _userData.cardMaxNum.ToString();
			}

			// Runs for both branches; the text is refreshed because the fallback may have changed
			// _status since it was first set.
			if( _cardCount == 0 )
			{
				_noEvolutionTextObject.SetActive( true );
				SetNoIdolText();
			}
		}

		/// <summary>
		/// プレートの初期化
		/// </summary>
		/// <param name="clone">Clone.</param>
		protected virtual void InitPlate( GameObject clone )
		{
			// Wires the plate's taps back into this list; InitTutorialPlate differs only in using
			// the tutorial selection and card callbacks.
			EvolutionContent script = clone.GetComponent<EvolutionContent>();
				script.CallbackOnClick = new EvolutionContent.CallbackFunc( CallbackFromContent );
			script.CallbackCardOnClick = new EvolutionContent.CallbackCardOnClickFunc( CallbackOnClickFromCard );
			script.CallbackItemClick = new EvolutionContent.CallbackItemOnClickFunc( CallbackFromItem );
			this._plate.Add( clone, script );
		}

		/// <summary>
		/// プレートの初期化
		/// </summary>
		/// <param name="clone">Clone.</param>
		protected virtual void InitTutorialPlate( GameObject clone )
		{
			EvolutionContent script = clone.GetComponent<EvolutionContent>();
			script.CallbackOnClick = new EvolutionContent.CallbackFunc( CallbackTutorialFromContent );
			script.CallbackTutorialCardOnClick = new EvolutionContent.CallbackTutorialCardOnClickFunc( CallbackTutorialOnClickFromCard );
			script.CallbackItemClick = new EvolutionContent.CallbackItemOnClickFunc( CallbackFromItem );
			this._plate.Add( clone, script );
		}

		/// <summary>
		/// プレートにデータを代入
		/// </summary>
		/// <param name="plateObj">Plate.</param>
		/// <param name="dataIndex">Data index.</param>
		protected virtual void PlateSetData( GameObject plateObj, int dataIndex )
		{
			// The indexer throws KeyNotFoundException if this clone never went through InitPlate.
			this._plate[plateObj].SetCardDownloadManager( _manager );
			// The scroll data index counts only non-null entries, so it is mapped to the position
			// of that entry in the current list.
			int listIndex = GetCardListIndex( dataIndex );
			this._plate[plateObj].CreateEvolutionContents( _workCardList[listIndex], listIndex );
		}

		/// <summary>
		/// プレートにデータを代入
		/// </summary>
		/// <param name="plateObj">Plate.</param>
		/// <param name="dataIndex">Data index.</param>
		protected virtual void PlateTutorialSetData( GameObject plateObj, int dataIndex )
		{
			this._plate[plateObj].SetCardDownloadManager( _manager );
			// dataIndex is passed straight through because the tutorial list has exactly one
			// entry.
			this._plate[plateObj].CreateTutorialEvolutionContents( this._tutorialCardData, dataIndex );
		}

		/// <summary>
		/// アイドル保護アイコン切替
		/// </summary>
		public void ChangeIdolProtectIcon( int serialId, bool isProtected )
		{
			// Only plates currently in _plate are searched, and only the first plate with a
			// matching serial ID is updated; with no match nothing changes.
			foreach( KeyValuePair<GameObject, EvolutionContent> plate in this._plate )
			{
				// シリアルIdを検索
				if( plate.Value.GetCardSerialId() == serialId )
				{
					// 保護アイコン切り替え
					plate.Value.SetEnabelCardIconProtect( isProtected );
					break;
				}
			}
		}

		/// <summary>
		/// CALLBACK：アイドルの選択
		/// </summary>
		/// <param name="index">Card index.</param>
		public void CallbackFromContent( int index )
		{
			// ボタン周りのコールバック
			if( this.CallbackOnClick != null )
			{
				// index is the list index given to the plate in PlateSetData, so the same card is
				// read back from _workCardList.
				this.CallbackOnClick( _workCardList[ index ] );
			}
		}

		public void CallbackTutorialFromContent( int index )
		{
			// ボタン周りのコールバック
			if( this.CallbackTutorialOnClick != null )
			{
				// The plate index is ignored; the single tutorial card is always passed.
				this.CallbackTutorialOnClick( _tutorialCardData );
			}
		}

		/// <summary>
		/// CALLBACK：カード情報タップ
		/// </summary>
		/// <param name="cardIndex">カードリスト内index.</param>
		/// <param name="serialId">カードシリアルID.</param>
		public void CallbackOnClickFromCard( int cardIndex, int serialId )
		{
			if( this.CallbackCardOnClick != null )
			{
				int card_index = cardIndex;
				int serial_id = serialId;
				this.CallbackCardOnClick( card_index, serial_id );
			}
		}
		public void CallbackTutorialOnClickFromCard( int cardId )
		{
			if( this.CallbackTutorialCardOnClick != null )
			{
				// The love value passed on is the max love of the tutorial card's rarity from the
				// rarity master; a rarity missing from that dictionary throws
				// KeyNotFoundException.
				TempData.EvolutionTutorialTempData temp = SingletonMonoBehaviour<TempData>.instance.evolutionTutorialTemp;
				MasterCardRarity.CardRarity list = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardRarity.dictionary[
					(int)temp.cardData.rarity
				];
				this.CallbackTutorialCardOnClick( cardId, (int)list.maxLove );
			}
		}

		/// <summary>
		/// RightサークルIn/Out制御クラスを返す.
		/// </summary>
		public ViewInOutAnime GetViewRightAnime()
		{
			return this._viewRightIn;
		}

		/// <summary>
		/// CALLBACK：アイテムの選択
		/// </summary>
		/// <param name="itemId">Item id.</param>
		public void CallbackFromItem( int itemId )
		{
			if( this.CallbackItemClick != null )
			{
				this.CallbackItemClick( itemId );
			}
		}

		/// <summary>
		/// 種類切替ボタンをリセット
		/// </summary>
		public void ResetSwitchButton()
		{
			// Restores the default look with only the Evolution tab ON; _status and _switchNum are
			// left as they are.
			this.SetSwitchTypeImageOff( (int)eEvolutionStatus.All_List );
			this.SetSwitchTypeImageOn( (int)eEvolutionStatus.Evolution_List );
			this.SetSwitchTypeImageOff( (int)eEvolutionStatus.LoveMax_List );
		}

		/// <summary>
		/// ボタン制御：全て, 進化出来る人達, 絆ピッタリ人達
		/// </summary>
		public void OnClickTypeButton( GameObject button )
		{
			// Returns early with no buttons or while the tap lock is on; past this point the lock
			// is set even if the tapped tab is already selected.
			if( this._switchButtons.Length == 0 )
			{
				return;
			}
			if( this._touchFlag == false )
			{
				return;
			}

			// タップを一時的に制限する
			this._touchFlag = false;
			NGUISurpport.Timer( this, MemberEvolutionList.TOUCH_WAIT_TIME, this.SetTouchOn );

			bool changeFlag = false;
			// The tapped button is matched by name; tapping the current tab leaves changeFlag
			// false, so nothing is rebuilt.
			for( int i = 0; i < this._switchButtons.Length; i++ )
			{
				if( button.name == _switchButtons[i].name )
				{
					switch( _switchButtons[i].name )
					{
						case "AllButton":
							if( this._status != (int)eEvolutionStatus.All_List )
							{

								// 全て
								this._status = (int)eEvolutionStatus.All_List;
								this._workCardList = MemberSingleton<MemberEvolutionManager>.instance.GetEvolutionAllCardList();

								SetSwitchTypeImageOn( (int)eEvolutionStatus.All_List );
								// Turns OFF the tab that was lit before, then records the new one
								// in _switchNum.
								SetSwitchTypeImageOff( _switchNum );
								_switchNum = (int)eEvolutionStatus.All_List;
								changeFlag = true;
							}
							break;
						case "EvolutionButton":
							if( this._status != (int)eEvolutionStatus.Evolution_List )
							{
								// 進化状態
								this._status = (int)eEvolutionStatus.Evolution_List;
								this._workCardList = MemberSingleton<MemberEvolutionManager>.instance.GetEvolutionCardList();

								SetSwitchTypeImageOn( (int)eEvolutionStatus.Evolution_List );
								SetSwitchTypeImageOff( _switchNum );
								_switchNum = (int)eEvolutionStatus.Evolution_List;
								changeFlag = true;
							}
							break;
						case "LoveMaxButton":
							if( this._status != (int)eEvolutionStatus.LoveMax_List )
							{
								// 絆ピッタリ
								this._status = (int)eEvolutionStatus.LoveMax_List;
								this._workCardList = MemberSingleton<MemberEvolutionManager>.instance.GetLoveMaxCardList();

								SetSwitchTypeImageOn( (int)eEvolutionStatus.LoveMax_List );
								SetSwitchTypeImageOff( _switchNum );
								_switchNum = (int)eEvolutionStatus.LoveMax_List;
								changeFlag = true;
							}
							break;
						default:break;
					}
				}
			}

			if( changeFlag == true )
			{
				// After a switch, the non-null cards are recounted, the empty text is shown or
				// hidden, the count label is updated and the scroll view is rebuilt.
				this._cardCount = CheckCardListCount();
				if( this._cardCount == 0 )
				{
					this._noEvolutionTextObject.SetActive( true );
					SetNoIdolText();
				}
				else
				{
					this._noEvolutionTextObject.SetActive( false );
				}

				this._numberText.text = _cardCount.ToString() + "/" + _userData.cardMaxNum.ToString();

				// Rebuilds with zero items and passes RecreateScrollView as the callback, which
				// rebuilds again with _cardCount when it is positive.
				this._scrollManager.RecreateScrollView( 0, true, this.RecreateScrollView, false );
			}
		}

		/// <summary>
		/// スクロールビューを再作成
		/// </summary>
		public void RecreateScrollView()
		{
			// With an empty list the scroll view stays at zero items and only the empty-list text
			// shows.
			if( this._cardCount > 0 )
			{
				this._scrollManager.RecreateScrollView( this._cardCount, true, null, false );
			}
		}

		public void CallbackPlateClear()
		{
			this._plate.Clear();
		}

		/// <summary>
		/// 種類切り替えボタン、の画像ON/OFF
		/// </summary>
		/// <param name="switchNum">On/Offしたい画像</param>
		private void SetSwitchTypeImageOn( int switchNum )
		{
			// Values outside 0–2 are ignored. Besides the sprite, every child label, inactive ones
			// included, gets the selected text style.
			if( switchNum >= 0 && switchNum <= 2 )
			{
				StageButton2D stageButtons;
				stageButtons = this._switchButtons[ switchNum ].GetComponent<StageButton2D>();

				// 画像切替
				if( switchNum == (int)eEvolutionStatus.All_List )
				{
					stageButtons.normalSprite = TAB_LEFT_ON;
				}
				else
				if( switchNum == (int)eEvolutionStatus.Evolution_List )
				{
					stageButtons.normalSprite = TAB_CENTER_ON;
				}
				else
				{
					stageButtons.normalSprite = TAB_RIGHT_ON;
				}

				// ボタン内のテキスト
				UILabel[] labels = stageButtons.GetComponentsInChildren<UILabel>( true );
				int cnt = labels.Length;
				for( int i = 0; i < cnt; i++ )
				{
					NGUISurpport.SetTextFormat( labels[i], TextDefine.eFontSize.Size_18, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Tab );

					// Labels with six or more characters are moved to the MODIFIED_POSITION values
					// and their scale is reset to one.
					if( labels[i].text.Length >= 6 )
					{
						Vector3 pos = labels[i].transform.localPosition;
						pos.x = MODIFIED_POSITION_X;
						pos.y = MODIFIED_POSITION_Y;
						labels[i].transform.localPosition = pos;
						labels[i].transform.localScale = Vector3.one;
					}
				}
			}
		}

		/// <summary>
		/// 種類切り替えボタン、の画像ON/OFF
		/// </summary>
		/// <param name="switchNum">On/Offしたい画像</param>
		private void SetSwitchTypeImageOff( int switchNum )
		{
			// Mirrors SetSwitchTypeImageOn but applies the OFF sprites and the unselected text
			// style.
			if( switchNum >= 0 && switchNum <= 2 )
			{
				StageButton2D stageButtons;
				stageButtons = this._switchButtons[ switchNum ].GetComponent<StageButton2D>();

				// 画像切替
				if( switchNum == (int)eEvolutionStatus.All_List )
				{
					stageButtons.normalSprite = TAB_LEFT_OFF;
				}
				else
				if( switchNum == (int)eEvolutionStatus.Evolution_List )
				{
					stageButtons.normalSprite = TAB_CENTER_OFF;
				}
				else
				{
					stageButtons.normalSprite = TAB_RIGHT_OFF;
				}

				// ボタン内のテキスト
				UILabel[] labels = stageButtons.GetComponentsInChildren<UILabel>( true );
				int cnt = labels.Length;
				for( int i = 0; i < cnt; i++ )
				{
					NGUISurpport.SetTextFormat( labels[i], TextDefine.eFontSize.Size_18, TextDefine.eFontColor.Black, TextDefine.eTextType.White_Tab );

					if( labels[i].text.Length >= 6 )
					{
						Vector3 pos = labels[i].transform.localPosition;
						pos.x = MODIFIED_POSITION_X;
						pos.y = MODIFIED_POSITION_Y;
						labels[i].transform.localPosition = pos;
						labels[i].transform.localScale = Vector3.one;
					}
				}
			}
		}

		private void SetNoIdolText()
		{
			// A _status outside the three enum values leaves the label text unchanged.
			switch( _status )
			{
				// 全て
				case (int)eEvolutionStatus.All_List:
					_noIdolLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Idle0123 );		// 未取得labelのセット
					break;
				// 進化出来る
				case (int)eEvolutionStatus.Evolution_List:
					_noIdolLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Idle0122 );		// 未取得labelのセット
					break;
				// 絆ピッタリ
				case (int)eEvolutionStatus.LoveMax_List:
					_noIdolLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Idle0047 );		// 未取得labelのセット
					break;
			}
		}

		/// <summary>
		/// 非nullのn番目のリスト内index
		/// </summary>
		private int GetCardListIndex( int dataIndex )
		{
			// Maps the n-th non-null entry to its real list index. Example: [A, null, B, C] with
			// dataIndex 1 skips the null and returns 2. If there are not enough non-null entries,
			// dataIndex is returned unchanged.
			int cnt = 0;
			for( int i = 0; i < this._workCardList.Count; i++ )
			{
				if( this._workCardList[i] != null )
				{
					if( cnt == dataIndex )
					{
						return i;
					}
					cnt++;
				}
			}
			return dataIndex;
		}

		/// <summary>
		/// リストのカウントチェック
		/// </summary>
		private int CheckCardListCount()
		{
			// Counts non-null entries only; [A, null, B] gives 2 and an empty list gives 0.
			int cnt = 0;
			for( int i = 0; i < this._workCardList.Count; i++ )
			{
				if( this._workCardList[i] != null )
				{
					cnt++;
				}
			}
			return cnt;
		}

		/// <summary>
		/// Timer callback from OnClickTypeButton that lifts the tap lock.
		/// </summary>
		private void SetTouchOn()
		{
			_touchFlag = true;
		}
	}
}
