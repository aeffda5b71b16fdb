/*
 * Drives the bulk-sell screen for idol cards. It loads asset bundles and UI atlases, builds a
 * scrolling card list, and lets the player pick up to MemberPopupSellConfirm.MAX_CONFIRM cards,
 * which are kept in pick order. The selection lives in _selectedSerialList, _selectedIndexList and
 * _selectedNum. Each change rewrites the circled numbers, recomputes the total price and top
 * rarity in SetAfterData, and masks the other cards once the cap is reached. A sale runs from the
 * confirm popup to OnClickSellDecideButton, then the StartLoad coroutine sending MemberSellTask,
 * then the result popup, whose closing clears the selection and re-sorts.
 */
using UnityEngine;
using System.Collections;

namespace Stage
{
	/// <summary>
	/// 売却用メンバークラス
	/// </summary>
	public class MemberSell : MemberBase
	{
		/// <summary>
		/// Prefab instantiated in InitViewing under _frameList; the clone is kept in _cardList and
		/// its MemberCardListLongThin in _memberCardList.
		/// </summary>
		public GameObject CardList;
		private MemberCardListLongThin _memberCardList;
		private GameObject _cardList;

		private Popup _sortPopup;

		// 一括売却ポップアップ
		[SerializeField]
		private int _xNum;
		[SerializeField]
		private StageButton2D _clearButton;
		[SerializeField]
		private StageButton2D _sellButton;
		[SerializeField]
		private UILabel _getMoneyLabel;
		[SerializeField]
		private UILabel _selectedIdolLabel;
		[SerializeField]
		private GameObject _frameList;
		private MemberPopupSellConfirm _sellConfirmScript;
		private MemberSellTask _sellTask;
		private MemberPopupSellResult _sellResultScript;
		/// <summary>
		/// Parallel fixed-size arrays: slots 0 to _selectedNum-1 hold the picked cards in pick
		/// order, and every slot past that must stay 0, because SetAfterData and SetCircleNum scan
		/// the whole array and treat 0 as empty.
		/// </summary>
		private int[] _selectedIndexList = new int[MemberPopupSellConfirm.MAX_CONFIRM];
		private int[] _selectedSerialList = new int[MemberPopupSellConfirm.MAX_CONFIRM];

		[SerializeField]
		private GameObject _sellConfirmPopup;
		[SerializeField]
		private GameObject _sellResultPopup;
		private MemberPopupSort _baseMemberSortScript;
		private RadioButton _baseAttributeRadioButton;
		private RadioButton _baseParameterRadioButton;
		private Popup _confirmPopup;

		/// <summary>
		/// Count of filled selection slots, from 0 to MAX_CONFIRM; at MAX_CONFIRM the unselected
		/// cards are masked.
		/// </summary>
		private int _selectedNum;
		/// <summary>
		/// Highest rarity among the selected cards, recomputed by SetAfterData and compared with
		/// CONFIRM_CHECKBOX_RARITY when the confirm popup opens.
		/// </summary>
		private int _maxRarity;
		/// <summary>
		/// Sum of the selected cards' base prices, shown in _getMoneyLabel and passed to the
		/// confirm and result popups.
		/// </summary>
		private int _money;
		/// <summary>
		/// User money captured when the confirm popup opens, so that the result popup can show the
		/// before and after amounts.
		/// </summary>
		private int _beforeMoney;
		private const int CONFIRM_CHECKBOX_RARITY = 3;

		/// <summary>
		/// Set once a sale is confirmed and cleared by SellClearList; while it is set, closing a
		/// popup clears the selection and re-sorts the list.
		/// </summary>
		private bool _confirmFlag;

		[SerializeField]
		private GameObject _viewRightObject;
		[SerializeField]
		private ViewInOutAnime _viewRightIn;
		[SerializeField]
		private ViewInOutAnime _viewLeftIn;

		/// <summary>
		/// The same list is loaded in FinishLoad and unloaded in FinishLoadFadeIn.
		/// </summary>
		private System.Collections.Generic.List<string> _atlasList = new System.Collections.Generic.List<string>();

		/// <summary>
		/// Queues three asset bundles with the resource controller, registers the queue, then
		/// starts the scene load.
		/// </summary>
		private void Start()
		{
			// ゴリ押しエフェクトを描画
			_viewRightIn.Init();
			_viewLeftIn.Init();
			_protectFlag = true;

			// イベントアイドルの解放
			this.CheckEventUnitOpen();

			MemberResourceController member_resource = MemberResourceController.Instance;
			member_resource.AddLoadResourceList("atlas_detail.unity3d", false);
			member_resource.AddLoadResourceList("atlas_cardiconcommon.unity3d", false);
			member_resource.AddLoadResourceList("atlas_member.unity3d", false);
			member_resource.RegistLoadResourceList();
			
			SceneManager.instance.StartLoad();
		}

		/// <summary>
		/// Loads the UI atlases. In the completion callback it builds the sort popup and the card
		/// list view, then fades the load screen out half a second after InitViewing reports
		/// completion.
		/// </summary>
		override public void FinishLoad()
		{
			this._atlasList.Add("Atlas/Member/Member");
			this._atlasList.Add("Atlas/Detail/Detail");
			this._atlasList.Add("Atlas/CardIconCommon/CardIconCommon");

			UIAtlasManager.instance.LoadUIAtlasList
			(
				this._atlasList,
				() =>
				{
					SetMemberSortPopup(this._viewRightObject);
					// Turning the object off and on in a row makes Unity run OnDisable and
					// OnEnable on it and its children before the view is built.
					gameObject.SetActive(false);
					gameObject.SetActive(true);

					InitViewing(() =>
					{
						NGUISurpport.Timer(this, 0.5f, () =>
						{
							SceneManager.instance.StartLoadFadeOut();
						});
					});
					return;
				}
			);
		}

		override public void StartViewProcess()
        {
			// Relies on InitViewing having built the sort popup, since that is where
			// _baseParameterRadioButton is assigned through setInnerDataOfPopup.
			MemberListManager.instance.SetSortLabel(_baseSortLabel, _baseParameterRadioButton.selectIndex);

			this._viewRightIn.PlayInAnimation();
			this._viewLeftIn.PlayInAnimation();
			SceneManager.instance.PlayTitleBarSceneInAnimation();

			_memberCardList.wrapScrollManager.ResetPlatePosition();

			LocalData.MemberSortOrderData sortOrderData = LocalData.instance.memberSortOrderLocalUserData;
			SetBaseOrderLabel(sortOrderData.sellOrder);
		}

		// ------------------
		// 編集アイドル一覧
		// ------------------

		public void InitViewing(System.Action callback)
		{
			// Must run before StartViewProcess and before any tap handler, because it creates the
			// card list, the confirm and sort popups and the radio buttons that later handlers
			// read.
			gameObject.SetActive(true);

			LocalData.MemberSortOrderData sortOrderData = LocalData.instance.memberSortOrderLocalUserData;

			_sellConfirmScript = _sellConfirmPopup.GetComponent<MemberPopupSellConfirm>();
			_sellResultScript = _sellResultPopup.GetComponent<MemberPopupSellResult>();

			// カード一覧の生成
			_cardList = GameObject.Instantiate(CardList);
			_cardList.transform.parent = _frameList.transform;
			_cardList.transform.localPosition = Vector3.zero;
			_cardList.transform.localScale = Vector3.one;

			// Puts the shared list manager in SELL mode and resets its settings before the card
			// list is created from it.
			MemberListManager.instance.listType = (int)MemberListManager.ListType.SELL;
			MemberListManager.instance.SetResetSetting();

			_memberCardList = _cardList.GetComponent<MemberCardListLongThin>();
			// Presses open the detail popup through CallbackOnClickPress, while CallbackSerial,
			// set below, handles selection taps.
			_memberCardList.CallbackOnPress = CallbackOnClickPress;
			_memberCardList.SetCardDownLoadManager(_downloadManager);
			_memberCardList.editFlag = true;
			_memberCardList.CreateCardDataList(_xNum, MemberCardListType.BaseMemberCardListType.NORMAL);
			_memberCardList.numFlag = true;

			this._sellConfirmScript.CreateConfirmPopup();

			// コールバック処理
			_memberCardList.CallbackSerial = CallbackMemberList;
			// ポップアップ作成
			CreatePopup();

			// キャラ一覧のタイトルを統一
			SceneManager.instance.SetTitleBarTitle(MasterDataManager.instance.GetStaticText(StaticText.TextId.Idle0006));
			// 説明文
			SceneManager.instance.SetTitleBarExplain(MasterDataManager.instance.GetStaticText(StaticText.TextId.Idle0095));

			// ポップアップ作成
			CreateSortPopup();
			// テキスト類のリセット
			ResetSellText();
			// 下ボタン
			SetButtonsEnable(false);

			// The right view's out-animation calls FinishSceneOutAnime by name, which releases the
			// loaded resources.
			EventDelegate downLoadDelegate = new EventDelegate(this, "FinishSceneOutAnime");
			_viewRightIn.SetOutCallBack(downLoadDelegate);

			SetBaseOrderLabel(sortOrderData.sellOrder);
			MemberListManager.instance.SetSortLabel(_baseSortLabel, sortOrderData.sortSellParameter);

			// ソート
			_memberCardList.SortList(sortOrderData.sortSellAttribute,
									 sortOrderData.sortSellParameter,
									 sortOrderData.sellOrder);

			// Locking a selected card removes it from the selection. Unlocking only re-runs the
			// mask check.
			_memberPopupIdolScript.CallbackProtect =
			(serialId, flag) => // ロックボタンを押したとき
			{
				// カードが選択中だった場合、選択中リストの削除。
				_memberCardList.SetProtectIcon(serialId, flag);
				bool select_flag = _memberCardList.IsSelectedFlag(serialId);
				if(select_flag && flag)
				{
					//対象カードを削除する必要がある
					int[] prev_selected_serial_list = new int[_selectedSerialList.Length];
					int[] prev_selected_index_list = new int[_selectedIndexList.Length];
					// Copies both arrays aside and zeroes them so the compaction below can write
					// from slot 0.
					for(int i=0; i<_selectedSerialList.Length; ++i)
					{
						prev_selected_serial_list[i] = _selectedSerialList[i];
						_selectedSerialList[i] = 0;
						prev_selected_index_list[i] = _selectedIndexList[i];
						_selectedIndexList[i] = 0;
					}
					//ソートされてしまおう
					int c1=0;
					int c2=0;
					// Copies every entry except serialId, with c1 reading the old arrays and c2
					// writing. For example, old serials [5,9,7,0] with serialId 9 become
					// [5,7,0,0]. Trailing zeros are copied as well, keeping unused slots at 0.
					for(int i=0; i<_selectedSerialList.Length; ++i)
					{
						if (prev_selected_serial_list[c1] == serialId)
						{
							++c1;
							continue;
						}
						_selectedSerialList[c2] = prev_selected_serial_list[c1];
						_selectedIndexList[c2] = prev_selected_index_list[c1];
						++c1;
						++c2;
					}
					// Masks are cleared while the count is still at the cap, before the decrement;
					// CheckMaskMemberCardList then re-applies them only if the count is still at
					// the cap.
					if (_selectedNum == MemberPopupSellConfirm.MAX_CONFIRM)
					{
						_memberCardList.SetMaskClear();
					}
					_memberCardList.SetCircleNum(_selectedSerialList);
					--_selectedNum;
					SetAfterData();
					CheckMaskMemberCardList();
					SetButtonsEnable(_selectedNum > 0);
				}
				else if (flag == false)
				{
					CheckMaskMemberCardList();
				}
			};

			// callback may be null.
			if(callback != null) callback();
		}

        private void SetButtonsEnable(bool enabled)
        {
			// Clear and sell are only enabled while at least one card is selected.
			_clearButton.isEnabled = enabled;
			_sellButton.isEnabled = enabled;
        }

		// アイドル選択時の処理のコールバック
		public void CallbackMemberList(int cardIndex, int serialdId)
		{
			// A negative card index is ignored entirely.
			if( cardIndex >= 0 )
			{
				bool already = false;
				int cancel_card_index = 0;

				// Only filled slots are searched; a match means this tap deselects that card.
				for( int i = 0; i < _selectedNum; i++)
				{
					if( serialdId == _selectedSerialList[i] )
					{
						cancel_card_index = i;
						already = true;
						break;
					}
				}

				if( already == true )
				{
					// 配列の要素を詰める
					for(int i = cancel_card_index; i < _selectedNum ; i++)
					{
						// Shifts later entries one slot left and zeroes the last filled slot. For
						// example, serials [5,9,7] with 9 removed become [5,7,0].
						if(i == _selectedNum-1)
						{
							_selectedIndexList[i] = 0;
							_selectedSerialList[i] = 0;
						}
						else
						{
							_selectedIndexList[i] = _selectedIndexList[i+1];
							_selectedSerialList[i] = _selectedSerialList[i+1];
						}
					}

					// マスクの解除 //先に消しておいてあげないと
					if(_selectedNum == MemberPopupSellConfirm.MAX_CONFIRM) 
					{
						// Compares against the count before the decrement below; after it, a full
						// list would no longer be detected.
						_memberCardList.SetMaskClear();
					}

					_selectedNum--;

					// 丸数字表示
					_memberCardList.SetCircleNum(_selectedSerialList);
				}
				else
				{
					// Appends at slot _selectedNum so that the circled numbers follow pick order.
					_selectedIndexList[_selectedNum] = cardIndex;
					_selectedSerialList[_selectedNum] = serialdId;
					_selectedNum++;
				}

				// マスクを消したときに灰色になるのを防ぐため、マスク処理の前に置く
				SetAfterData();

				for (int i = 0; i < _selectedNum; i++)
				{
					// 丸数字表示
					_memberCardList.SetCircleNum(_selectedSerialList);
				}

				// マスクにかかっているかを判定
				// マスクにかけるカードと解除するカードを、一回全部解除してからマスクをかける
				// 消したカードをIndexでなくserialidで判定してるから（カード変化前に外れたカードのチェックを外せない）
				CheckMaskMemberCardList();

				this.SetButtonsEnable(_selectedNum > 0);
			}
		}

		/// <summary>
		/// Masks only when the selection is full, passing the selected serials. Below the cap it
		/// leaves the mask alone, so callers clear it themselves when dropping from the cap.
		/// </summary>
		private void CheckMaskMemberCardList()
		{
			// 20以外では、マスクの処理を行わない
			if(_selectedNum == MemberPopupSellConfirm.MAX_CONFIRM) 
			{
				_memberCardList.SetMaskAll(_selectedSerialList);
			}
		}

		/// <summary>
		/// ポップアップ用のチェックボックスコールバック
		/// </summary>
		/// <param name="flag"></param>
		public void ConfirmCheckCallback(bool flag)
		{
			// Enables or disables the confirm popup's sell button to match the checkbox state.
			_confirmPopup.SetEnabledButton(Popup.eButtonIndex.SECOND, flag);
		}

		/// <summary>
		/// 並び替えボタン
		/// </summary>
		public void OnClickBaseSortButton()
		{
			// _tapOnFlag blocks repeated taps; SetTapOn allows them again after ORDER_TAP_WAIT.
			if(_tapOnFlag)
			{
				_tapOnFlag = false;
				// Rebuilds the popup content on each open, which re-reads the saved sort state
				// into fresh radio buttons.
				CreateSortPopup();

				_sortPopup.SetEnabledButton(Popup.eButtonIndex.SECOND, true);
				_sortPopup.Open();
				_popup = _sortPopup;

				NGUISurpport.Timer(this, ORDER_TAP_WAIT, () =>
					{
						SetTapOn();
					}
				);
			}
		}

		/// <summary>
		/// 順番ボタン
		/// </summary>
		public void OnClickBaseOrderButton()
		{
			LocalData.MemberSortOrderData sortOrderData = LocalData.instance.memberSortOrderLocalUserData;

			if(_tapOnFlag)
			{
				_tapOnFlag = false;
				// Toggles between Down and Up, and any value other than Down becomes Down. The
				// change goes into the local sort data, which PrepareEndView saves.
				if(sortOrderData.sellOrder == (int)LocalData.MemberSortOrderData.SortOrder.Down)
				{
					sortOrderData.sellOrder = (int)LocalData.MemberSortOrderData.SortOrder.Up;
				}
				else
				{
					sortOrderData.sellOrder = (int)LocalData.MemberSortOrderData.SortOrder.Down;
				}

				SetBaseOrderLabel(sortOrderData.sellOrder);

				// ソート
				_memberCardList.SortList(sortOrderData.sortSellAttribute,
										sortOrderData.sortSellParameter,
										sortOrderData.sellOrder);


				NGUISurpport.Timer(this, ORDER_TAP_WAIT, () =>
					{
						SetTapOn();
					}
				);
			}
		}

		/// <summary>
		/// 順番ラベルのセット
		/// </summary>
		private void SetBaseOrderLabel(int order)
		{
			// Any order other than Down gets the second label text.
			if(order == (int)LocalData.MemberSortOrderData.SortOrder.Down)
			{
				_baseOrderLabel.text = MasterDataManager.instance.GetStaticText(StaticText.TextId.Common0040);
			}
			else
			{
				_baseOrderLabel.text = MasterDataManager.instance.GetStaticText(StaticText.TextId.Common0039);
			}
		}


		// ------------------
		// ボタン
		// ------------------

		/// <summary>
		/// クリアボタン
		/// </summary>
		public void OnClickClearButton()
		{
			// 配列の全削除
			for(int i = 0; i < _selectedNum ; i++ )
			{
				// Slots past _selectedNum are already 0, so only the filled ones need zeroing.
				_selectedIndexList[i] = 0;
				_selectedSerialList[i] = 0;
			}
			_selectedNum = 0;

			_memberCardList.SetCircleNum(_selectedSerialList);

			_memberCardList.SetMaskClear();

			ResetSellText();
			SetButtonsEnable(false);
		}

		/// <summary>
		/// 売却ボタン
		/// </summary>
		public void OnClickSellConfirmButton()
		{
			if(_tapOnFlag)
			{
				_tapOnFlag = false;
				// Passes the whole serial array, empty 0 slots included, along with the total
				// price.
				_sellConfirmScript.SetConfirmPopup(_selectedSerialList, _money);
				_sellConfirmScript.SetMaxRarity(_maxRarity);
				
				// Uses the same _popupTitleL Popup as the sort popup, so its height, content and
				// button callbacks are replaced here on each open.
				_confirmPopup = _popupTitleL.GetComponent<Popup>();
				_confirmPopup.height = 628f;
				_confirmPopup.buttonType = Popup.eButtonType.OK_CANCEL;
				GameObject obj =
				this.setInnerDataOfPopup(
					_confirmPopup,
					_sellConfirmPopup,
					0.0f,
					0.0f,
					false
				);
				var script = obj.GetComponent<MemberPopupSellConfirm>();
				script.CallbackCheckButton = ConfirmCheckCallback;
				EventDelegate cancelButtonCallback = new EventDelegate( this, "OnClickCancelButton" );
				// Each button callback gets the popup as its first parameter, matching the Popup
				// argument of the handler it names.
				cancelButtonCallback.parameters[0].value = _confirmPopup;
				_confirmPopup.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, cancelButtonCallback );
				EventDelegate sellDecideButtonCallback = new EventDelegate( this, "OnClickSellDecideButton" );
				sellDecideButtonCallback.parameters[0].value = _confirmPopup;
				_confirmPopup.SetCallbackFuncForButton( Popup.eButtonIndex.SECOND, sellDecideButtonCallback );
				_confirmPopup.Open();
				// At or above the rarity threshold the sell button starts disabled until
				// ConfirmCheckCallback turns it on.
				if(_maxRarity >= CONFIRM_CHECKBOX_RARITY){
					_confirmPopup.SetEnabledButton(Popup.eButtonIndex.SECOND, false);
				}else{
					_confirmPopup.SetEnabledButton(Popup.eButtonIndex.SECOND, true);
				}
				_popup = _confirmPopup;

				NGUISurpport.Timer(this, ORDER_TAP_WAIT, () =>
													{
														SetTapOn();
													}
											);

				WorkUserData.UserData myInfo = WorkDataManager.instance.userData.userData;
				// Captured at confirm time so the result popup can compare it with the money after
				// the sale.
				_beforeMoney = myInfo.money;
			}
		}

		public void ResultSellPopup()
		{
			WorkUserData.UserData myInfo = WorkDataManager.instance.userData.userData;

			// Passes the current money, the amount before selling and the sold total.
			_sellResultScript.SetMoneyText(myInfo.money, _beforeMoney, _money);

			Popup popup =
				this._popupNoTitleS.GetComponent<Popup>();
			popup.height = 328f;
			popup.buttonType = Popup.eButtonType.OK;
			this.setInnerDataOfPopup(
				popup,
				_sellResultPopup,
				0.0f,
				0.0f,
				false
			);
			EventDelegate closeButtonCallback = new EventDelegate( this, "OnClickCloseButton" );
			closeButtonCallback.parameters[0].value = popup;
			popup.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, closeButtonCallback );
			popup.Open();

			_popup = popup;
		}

		// ゴリ押し
		private GameObject setInnerDataOfPopup(
			Popup popup,
			GameObject basePopup,
			float posX,
			float posY,
			bool sortFlag
		)
		{
			// Removes the previous content, since the same Popup is shared by several contents.
			popup.RemoveChild();

			// The instance, not basePopup, carries the live script, which is why callers use the
			// returned object.
			GameObject obj = GameObject.Instantiate(basePopup);
			obj.SetActive(true);

			Vector3 pos = obj.transform.localPosition;
			pos.x = posX;
			pos.y = posY;
			obj.transform.localPosition = pos;

			// For the sort popup only, keeps the radio buttons in fields and initialises them from
			// the saved sort data; OnClickSortDecideButton and StartViewProcess read them later.
			if(sortFlag)
			{
				_baseMemberSortScript = obj.GetComponent<MemberPopupSort>();
				_baseMemberSortScript.sortType = (int)MemberPopupSort.SortType.SELL;
				_baseMemberSortScript.CreatePopupColumn();
				_baseParameterRadioButton = _baseMemberSortScript.GetParameterRadioButton();
				_baseAttributeRadioButton = _baseMemberSortScript.GetAttributeRadioButton();

				// ソート状態をセット
				LocalData.MemberSortOrderData sortOrderData = LocalData.instance.memberSortOrderLocalUserData;
				_baseAttributeRadioButton.Init(sortOrderData.sortSellAttribute);
				_baseParameterRadioButton.Init(sortOrderData.sortSellParameter);
			}

			popup.AddChild(obj, 0.0f, 0.0f );

			return obj;
		}
		
		public void CreateSortPopup()
		{
			_sortPopup = _popupTitleL.GetComponent<Popup>();
			_sortPopup.height = 600f;
			_sortPopup.buttonType = Popup.eButtonType.DECIDE_CANCEL;

			this.setInnerDataOfPopup(
				_sortPopup,
				_baseMemberSortPopup,
				0.0f,
				0.0f,
				true
			);
			EventDelegate cancelButtonCallback = new EventDelegate( this, "OnClickCancelButton" );
			cancelButtonCallback.parameters[0].value = _sortPopup;
			_sortPopup.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, cancelButtonCallback );
			EventDelegate sortDecideButtonCallback = new EventDelegate( this, "OnClickSortDecideButton" );
			sortDecideButtonCallback.parameters[0].value = _sortPopup;
			_sortPopup.SetCallbackFuncForButton( Popup.eButtonIndex.SECOND, sortDecideButtonCallback );

			StageButton2D sortButton = _sortButton.GetComponent<StageButton2D>();
			// Wires the sort and order buttons to the handlers above.
			EventDelegate.Add(sortButton.onClick, OnClickBaseSortButton);

			StageButton2D orderButton = _orderButton.GetComponent<StageButton2D>();
			EventDelegate.Add(orderButton.onClick, OnClickBaseOrderButton);
		}

		/// <summary>
		/// ソートポップアップの決定ボタン
		/// </summary>
		/// <param name="popup">Popup.</param>
		public void OnClickSortDecideButton( Popup popup )
		{
			// Clears _popup so the back key no longer targets the closed popup.
			popup.Close();
			_popup = null;

			LocalData.MemberSortOrderData sortOrderData = LocalData.instance.memberSortOrderLocalUserData;

			// ソート属性が変更されている場合、選択中のカードをリセット
			if(sortOrderData.sortSellAttribute != _baseAttributeRadioButton.selectIndex)
			{
				// 配列の全削除
				for(int i = 0; i < _selectedNum ; i++ )
				{
					_selectedIndexList[i] = 0;
					_selectedSerialList[i] = 0;
				}
				_selectedNum = 0;

				_memberCardList.SetCircleNum(_selectedSerialList);

				_memberCardList.SetMaskClear();

				ResetSellText();
				this.SetButtonsEnable(false);
			}


			MemberListManager.instance.SetSortLabel(_baseSortLabel, _baseParameterRadioButton.selectIndex);
			// ソート
			_memberCardList.SortList( _baseAttributeRadioButton.selectIndex,
									  _baseParameterRadioButton.selectIndex,
			                          sortOrderData.sellOrder);

			// Stored after the comparison above, so that it compared against the previous
			// attribute; PrepareEndView saves the data.
			sortOrderData.sortSellAttribute = _baseAttributeRadioButton.selectIndex;
			sortOrderData.sortSellParameter = _baseParameterRadioButton.selectIndex;
		}

		public override void OnClickCloseButton( Popup popup )
		{
			if (SingletonMonoBehaviour<AudioManager>.instance.isPlayingVoice())
			{
				SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
			}

			// After a completed sale, closing the result popup clears the selection and re-sorts.
			if(_confirmFlag) SellClearList();

			popup.Close();
			if (_detailPopupOnFlag)
			{
				_detailPopupOnFlag = false;
			}

			_popup = null;
		}

		public void OnClickCancelButton( Popup popup )
		{
			popup.Close();
			_popup = null;
		}

		private void OnClickSellDecideButton( Popup popup )
		{
			popup.Close();
						
			// popupを閉じるとpopupに決定ボタンの情報が入って行かない
			// OnClickConfirmButtonが二重で呼び出されないように
			_popup = null;

			// Makes the next popup close, or the back key, run SellClearList.
			_confirmFlag = true;
			base.StartCoroutine(StartLoad());
		}
	
		// 変更後データを代入する
		private void SetAfterData()
		{
			// 選択データ
			string max_idol = "/" + MemberPopupSellConfirm.MAX_CONFIRM.ToString();
			// For example, with 3 picks the label reads 3, a slash, then the cap.
			_selectedIdolLabel.text = _selectedNum.ToString() + max_idol;

			// お金
			_money = 0;
			_maxRarity = 0;
			// Scans every slot and skips zeros. For example, two cards with base prices 100 and
			// 250 and rarities 2 and 3 give _money 350 and _maxRarity 3.
			for(int i = 0; i < _selectedSerialList.Length; i++)
			{
				if( _selectedSerialList[i] > 0 )
				{
					WorkCardData.CardData selectCardData = WorkDataManager.instance.cardData.GetCardDataWithSerial(_selectedSerialList[i]);
					_money += selectCardData.GetBasePrice();

					// 確認画面でアレを出すかで使う
					if(_maxRarity < selectCardData.GetRarity())
					{
						_maxRarity = selectCardData.GetRarity();
					}
				}
			}
			_getMoneyLabel.text = _money.ToString();
		}

		// 売却テキストのリセット
		private void ResetSellText()
		{
			// Matches the format SetAfterData writes, with zero cards selected.
			_selectedIdolLabel.text = "0/" + MemberPopupSellConfirm.MAX_CONFIRM;
			_getMoneyLabel.text = "0";
		}

		#region _sellTask
		/// <summary>
		/// Sends the selected serials, 0 slots included, through the network manager; on success
		/// CallbackSuccess opens the result popup.
		/// </summary>
		private IEnumerator StartLoad()
		{
			_sellTask = new MemberSellTask();
			_sellTask.SetParameter(_selectedSerialList);

			yield return StartCoroutine(
				Cute.Toolbox.NetworkManager.Connect( _sellTask
													,CallbackSuccess
													,CallbackLoad
			                                        )
			);
		}

		// 成功のコールバック
		private void CallbackSuccess(Cute.NetworkTask.ResultCode resultCode)
		{
			// Disables buttons and clears masks, but the selection itself is only cleared when the
			// result popup closes, through SellClearList.
			SetButtonsEnable(false);
			ResultSellPopup();

			_memberCardList.SetMaskClear();
		}

		// 失敗のコールバック
		private void CallbackLoad(Cute.NetworkTask.ResultCode error)
		{
		}
		#endregion

		override public void OnClickBackButton()
		{
			ChangeViewMemberTop();
		}

		override public void PrepareEndView()
		{
			// Saves the sort settings changed by the sort and order buttons before the out
			// animations play.
			LocalData.MemberSortOrderData sortOrderData = LocalData.instance.memberSortOrderLocalUserData;
			sortOrderData.Save();

			_viewRightIn.PlayOutAnimation();
			_viewLeftIn.PlayOutAnimation();
			SceneManager.instance.PlayTitleBarSceneOutAnimation();
		}

		override public void FinishLoadFadeIn()
		{
			// Unloads the same atlas list that FinishLoad loaded.
			UIAtlasManager.instance.UnLoadUIAtlasList(this._atlasList);

			base.FinishLoadFadeIn();
		}

		private void FinishSceneOutAnime()
		{
			this.ReleaseUnloadResourceList();
		}

		/// <summary>
		/// 売却ポップアップで決定した時のクリア処理
		/// </summary>
		private void SellClearList()
		{
			// 配列の全削除
			for(int i = 0; i < _selectedNum ; i++ )
			{
				_selectedIndexList[i] = 0;
				_selectedSerialList[i] = 0;
			}
			// Unlike OnClickClearButton it neither clears masks nor disables buttons, since
			// CallbackSuccess has already done both.
			_selectedNum = 0;

			_memberCardList.SetCircleNum(_selectedSerialList);

			ResetSellText();
			
			// 売却後の再ソート
			LocalData.MemberSortOrderData sortOrderData = LocalData.instance.memberSortOrderLocalUserData;
			_memberCardList.SortList( sortOrderData.sortSellAttribute,
									  sortOrderData.sortSellParameter,
			                          sortOrderData.sellOrder);

			// Reset last so that later popup closes no longer clear the list.
			_confirmFlag = false;
		}

		/// <summary>
		/// Osのバックボタン別関数化
		/// </summary>
		override public void OnPushOsBackKey()
		{
			// Ignored while taps are locked. With a detail popup open, the base close handler
			// runs. Any other popup is closed directly, clearing the selection first if a sale
			// completed. With no popup open, the screen goes back.
			if(_tapOnFlag == true)
			{
				base.OnPushOsBackKey();

				if (_popup != null)
				{
					if (_detailPopupOnFlag)
					{
						base.OnClickCloseButton(_popup);
					}
					else
					{
						// ポップアップを強制的に閉じる時
						if(_confirmFlag)
						{
							SellClearList();
						}

						_popup.Close();
						_popup = null;
					}
				}
				else
				{
					OnClickBackButton();
				}
			}
		}

		// 押された時の処理
		public override void CallbackOnClickPress(int cardIndex, int serialId)
		{
			if (_popupOnOffFlag)
			{
				if (_tapOnFlag)
				{
					// Locks taps before opening the detail popup, and tells CallbackSetFlag false
					// when it is set.
					_tapOnFlag = false;

					if(this.CallbackSetFlag != null)
					{
						CallbackSetFlag(false);
					}

					SetDetailPopup(cardIndex, serialId);
				}
			}
		}

		override public void SetDetailPopup(int cardIndex, int serialId)
		{
			// Scrolling is off while the detail popup is open; this after-close callback turns it
			// back on.
			_detailPopup.SetCallbackFuncAfterClosingPopup( 
				() =>
				{
					//スクロール有効にする
					SetEnabledScrollView(this._memberCardList, true);
				}
			);

			//スクロール一時無効化
			this._memberCardList.defaultEnabledScrollView = this._memberCardList.scrollView.enabled;
			// Keeps the scroll view's current enabled state before disabling it.
			SetEnabledScrollView(this._memberCardList, false);

			base.SetDetailPopup(cardIndex, serialId);
		}
	}
}
