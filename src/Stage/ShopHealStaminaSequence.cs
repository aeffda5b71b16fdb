/*
 * Drives the stamina-recovery flow as a chain of modal popups: Open picks the first popup from
 * current stamina, recovery items and jewel count, and each button handler closes its popup and
 * stores the next step in _callbackNextPopup. Update polls the closing popup every frame and, once
 * it is inactive, either runs that stored step or finishes the sequence and fires the caller's
 * completion callback. Three popup shells built once in Init are reused, and OpenPopup swaps in
 * new inner content, labels and button delegates for each popup type. Jewel recovery goes through
 * a network task whose callbacks reuse the same close-then-continue path, and static state lets
 * CloseAll and ProcessBackKey act on the sequence opened last.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cute;

namespace Stage
{
	public class ShopHealStaminaSequence : MonoBehaviour
	{
		/// <summary>
		/// Nested sequence opened when jewels are short; its completion callback returns here to
		/// the jewel-recovery check.
		/// </summary>
		[SerializeField]
		private ShopBuyJewelSeqence _shopBuyJewelSequence;

		/// <summary>
		/// The prefabs below are only templates: CreatePopup* and setInnerDataOfPopup instantiate
		/// copies, and the fields are never shown directly.
		/// </summary>
		[SerializeField]
		private GameObject _basePopupTitleS;

		[SerializeField]
		private GameObject _basePopupNoTitleS;

		[SerializeField]
		private GameObject _basePopupTitleL;

		[SerializeField]
		private GameObject _popupSelectItemOrJewelForHealStamina;

		[SerializeField]
		private GameObject _popupUseJewelForHealStamina;

		[SerializeField]
		private GameObject _popupBuyJewelForHealStamina;

		[SerializeField]
		private GameObject _popupResultHealStaminaByJewel;

		[SerializeField]
		private GameObject _popupResultHealStaminaByItem;

		[SerializeField]
		private GameObject _popupNotificationStaminaMax;

		[SerializeField]
		private GameObject _popupUseItemForHealStamina;

		/// <summary>
		/// Instantiated shells, built once by Init and reused for every popup of their size; each
		/// stays null when its prefab field is unassigned.
		/// </summary>
		private GameObject _popupTitleS = null;

		private GameObject _popupNoTitleS = null;

		private GameObject _popupTitleL = null;

		/// <summary>
		/// When true, Update watches _waitingPopupTarget and advances the flow once that popup is
		/// no longer active.
		/// </summary>
		private bool _waitingPopupClose = false;

		private Popup _waitingPopupTarget = null;

		private Action _callbackOnFinish = null;

		/// <summary>
		/// Step to run after the watched popup closes; null means the sequence finishes instead.
		/// </summary>
		private Action _callbackNextPopup = null;

		private Action _callBackOpenPopup = null;

		private Popup _currentPopup = null;

		/// <summary>
		/// Default heights for the jewel confirm and jewel purchase popups, overridable through the
		/// write-only properties below.
		/// </summary>
		private int _useJewelPopupHeight = 426;

		private int _buyJewelPopupHeight = 466;

		/// <summary>
		/// Stamina and jewel counts captured just before the recovery request, used by the result
		/// popups to show before and after values.
		/// </summary>
		private int _beforeStamina = 0;

		private int _beforeJewelNum = 0;

		/// <summary>
		/// Static so CloseAll and ProcessBackKey can reach the sequence opened last without holding
		/// a reference; cleared again in FinishSequence.
		/// </summary>
		private static ShopHealStaminaSequence _currentSequence = null;

		/// <summary>
		/// Shared by every instance, so IsActive reports whether any sequence is running, not a
		/// particular one.
		/// </summary>
		private static bool bActive = false;

		/// <summary>
		/// Delegate run by the back key or CloseAll; each OpenPopup case sets it to the first
		/// (cancel or close) delegate, and handlers null it once they start closing so a second
		/// press does nothing.
		/// </summary>
		private EventDelegate _delegateBackKey = null;

		/// <summary>
		/// Kept false from the start of OpenPopup until the popup's after-opening callback, so
		/// ProcessBackKey ignores back presses during the opening transition.
		/// </summary>
		private static bool _enableDelegateBackKey = false;

		/// <summary>
		/// Set only for the item popup in the two FINISH modes; calling it cancels that popup,
		/// which ends the whole sequence.
		/// </summary>
		private Action _actionDirectCloseFromUseItem = null;

		private bool _isInit = false;

		/// <summary>
		/// Inner content object most recently attached by setInnerDataOfPopup; SetStringToTextLabel
		/// looks up its labels under this object.
		/// </summary>
		private GameObject _currentPopupInnerData = null;

		private eMode _mode = eMode.NORMAL;

		/// <summary>
		/// Set by the first instance to run Start; later instances leave it unchanged.
		/// </summary>
		public static ShopHealStaminaSequence instance;

		public static bool IsActive()
		{
			return bActive;
		}

		public Action callBackOpenPopup
		{
			get
			{
				return _callBackOpenPopup;
			}
			set
			{
				_callBackOpenPopup = value;
			}
		}

		public int useJewelPopupHeight
		{
			set
			{
				_useJewelPopupHeight = value;
			}
		}

		public int buyJewelPopupHeight
		{
			set
			{
				_buyJewelPopupHeight = value;
			}
		}

		public int beforeStamina
		{
			set
			{
				_beforeStamina = value;
			}
		}

		public int beforeJewelNum
		{
			set
			{
				_beforeJewelNum = value;
			}
		}

		/* Unity events functions. */

		private void Start()
		{
			// Only the first instance claims the static reference.
			if (instance == null)
			{
				instance = this;
			}
			// Init is guarded by _isInit, so calling it here is harmless if a caller already
			// initialised the component before Start.
			Init();
		}

		/* Additional interfaces. */

		public void Init()
		{
			// Repeated calls return early, so the popup shells are instantiated only once per
			// component.
			if (_isInit)
				return;

			_isInit = true;
			_waitingPopupClose = false;

			transform.localScale = Vector3.one;

			// Shells must exist before any OpenPopup call; an unassigned prefab leaves its shell
			// null and any popup type using it then fails.
			CreatePopupTitleS();
			CreatePopupNoTitleS();
			CreatePopupTitleL();

			bActive = false;
			_callbackOnFinish = null;

			transform.localScale = Vector3.one;

			_delegateBackKey = null;
		}

		private void Update()
		{
			// Nothing happens while no popup is being waited on, or after FinishSequence has
			// cleared bActive.
			if (bActive && _waitingPopupClose)
			{
				// Popup.Close is not treated as finished until the popup reports inactive, so the
				// next popup never opens while the previous one is still closing.
				if (!_waitingPopupTarget.IsActive())
				{
					if (_callbackNextPopup == null)
					{
						_waitingPopupTarget = null;
						_waitingPopupClose = false;
						// No follow-up step means the flow is over: this runs the completion
						// callback and releases the static references.
						FinishSequence();
					}
					else
					{
						// The step runs before the wait fields are cleared, so it must only open a
						// popup; any wait it set up synchronously would be wiped by the next three
						// lines.
						_callbackNextPopup();
						_callbackNextPopup = null;
						_waitingPopupTarget = null;
						_waitingPopupClose = false;
					}
				}
			}
		}

		public void Open(eMode mode = eMode.NORMAL, Action callbackFunc = null)
		{
			// Registering here lets CloseAll and ProcessBackKey target this sequence even when
			// another instance is the static instance.
			_currentSequence = this;
			_delegateBackKey = null;

			// シーケンスを開く
			_mode = mode;
			_callbackOnFinish = callbackFunc;
			// bActive goes true before OpenTopMenu so Update can track the first popup once a
			// handler starts waiting on it.
			bActive = true;

			// TOPメニューオープン
			OpenTopMenu();
		}

		/// <summary>
		/// Runs the current cancel or close delegate directly, without the _enableDelegateBackKey
		/// check that ProcessBackKey applies, so it also works during an opening transition.
		/// </summary>
		public static void CloseAll()
		{
			if (_currentSequence != null && _currentSequence._delegateBackKey != null)
			{
				_currentSequence._delegateBackKey.Execute();
			}
		}

		/// <summary>
		/// Invoked only from Update once the last popup has closed with no follow-up step.
		/// </summary>
		private void FinishSequence()
		{
			if (_callbackOnFinish != null)
			{
				// The callback runs while bActive is still true; a sequence reopened from inside
				// it would have its new callback and active flag cleared by the lines that follow.
				_callbackOnFinish();
			}
			_callbackOnFinish = null;
			bActive = false;

			_currentSequence = null;
			_delegateBackKey = null;
		}

		// ポップアップを生成＆開く
		public void OpenPopup(ePopupType type, params EventDelegate[] delefate)
		{
			Popup popup = null;
			// Both resets happen before the switch so back-key handling stays off until the new
			// popup finishes opening, and the direct-close action exists only while the item popup
			// is current.
			_enableDelegateBackKey = false;
			_actionDirectCloseFromUseItem = null;

			// ポップアップの内容を設定します
			switch (type)
			{
				// スタミナ回復：アイテム使用と宝晶石使用選択
				case ePopupType.SELECT_ITEM_OR_JEWEL_FOR_HEAL_STAMINA:
					{
						popup = _popupTitleS.GetComponent<Popup>();
	
						popup.height = 270;
						popup.buttonType = Popup.eButtonType.ITEM_JEWEL_CANCEL;
	
						// Inner content must be attached before any SetStringToTextLabel call,
						// because labels are found under the newly attached content.
						setInnerDataOfPopup(popup, _popupSelectItemOrJewelForHealStamina, 0, 0);
	
						// Each delegate's first parameter is filled with the popup so its handler
						// receives the Popup it must close; this case reads three delegates, so
						// callers must pass at least three.
						delefate[0].parameters[0].value = popup;
						popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, delefate[0]);
						delefate[1].parameters[0].value = popup;
						popup.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, delefate[1]);
						delefate[2].parameters[0].value = popup;
						popup.SetCallbackFuncForButton(Popup.eButtonIndex.THIRD, delefate[2]);
	
						SetStringToTextLabel("TitleLabel", MasterDataManager.instance.GetStaticText(StaticText.TextId.Shop0003));
						SetStringToTextLabel("ConstLabel1", MasterDataManager.instance.GetStaticText(StaticText.TextId.Shop0022));
	
						// The first delegate is the cancel handler, so the back key acts like
						// pressing cancel.
						_delegateBackKey = delefate[0];
	
						popup.SetCallbackFuncAfterOpningPopup(() =>
						{
							_enableDelegateBackKey = true;
						});
						popup.Open();
					}
					break;

				// スタミナ回復：宝晶石使用
				case ePopupType.USE_JEWEL_FOR_HEAL_STAMINA:
					{				
						popup = _popupTitleS.GetComponent<Popup>();
			
						popup.height = _useJewelPopupHeight;
						popup.buttonType = Popup.eButtonType.OK_CANCEL;
			
						setInnerDataOfPopup(popup, _popupUseJewelForHealStamina, 0, 0);
			
						// This case reads two delegates: cancel first, then the recovery request.
						delefate[0].parameters[0].value = popup;
						popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, delefate[0]);
						delefate[1].parameters[0].value = popup;
						popup.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, delefate[1]);
			
						// 個数が表示
						int jewel_num = (int)(WorkDataManager.instance.userData.userData.GetJewelCount());
						int stamina = WorkDataManager.instance.userData.userData.GetStamina();
						int stamina_max = (int)(WorkDataManager.instance.userData.userData.staminaMax);
			
						SetStringToTextLabel("ConstLabel1", string.Format(MasterDataManager.instance.GetStaticText(StaticText.TextId.Shop0007), Shop.NEED_JEWEL_NUM_FOR_HEAL_STAMINA));
						SetStringToTextLabel("VariableLabel1", string.Format("{0}", jewel_num.ToString()));
						// Shows the jewels left after paying; holding 100 with a cost of 50 shows
						// 50.
						SetStringToTextLabel("VariableLabel2", string.Format(MasterDataManager.instance.GetStaticText(StaticText.TextId.Common0143), (jewel_num - Shop.NEED_JEWEL_NUM_FOR_HEAL_STAMINA).ToString()));
						SetStringToTextLabel("VariableLabel3", string.Format("{0}", (stamina)));
						// Formats stamina plus staminaMax next to staminaMax; with stamina 30 and
						// a maximum of 100 the values passed are 130 and 100.
						SetStringToTextLabel("VariableLabel4", string.Format(MasterDataManager.instance.GetStaticText(StaticText.TextId.Common0078), (stamina_max + stamina), stamina_max));
			
						SetStringToTextLabel("TitleLabel", MasterDataManager.instance.GetStaticText(StaticText.TextId.Shop0003));
						SetStringToTextLabel("ConstLabel2", MasterDataManager.instance.GetStaticText(StaticText.TextId.Shop0008));
						SetStringToTextLabel("ConstLabel3", MasterDataManager.instance.GetStaticText(StaticText.TextId.Shop0021));
			
						_delegateBackKey = delefate[0];
			
						popup.SetCallbackFuncAfterOpningPopup(() =>
						{
							_enableDelegateBackKey = true;
						});
			
						popup.Open();
					}
					break;

				// スタミナ回復：宝晶石購入
				case ePopupType.BUY_JEWEL_FOR_HEAL_STAMINA:
					{
						popup = _popupTitleS.GetComponent<Popup>();
			
						// Uses the purchase height rather than the confirm height, though it
						// shares the titled shell with the confirm popup.
						popup.height = _buyJewelPopupHeight;
						popup.buttonType = Popup.eButtonType.PURCHASE_CANCEL;
			
						setInnerDataOfPopup(popup, _popupBuyJewelForHealStamina, 0, 0);
			
						delefate[0].parameters[0].value = popup;
						popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, delefate[0]);
						delefate[1].parameters[0].value = popup;
						popup.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, delefate[1]);
			
						// 個数が表示
						int jewel_num = (int)(WorkDataManager.instance.userData.userData.GetJewelCount());
						int stamina = WorkDataManager.instance.userData.userData.GetStamina();
						int stamina_max = (int)(WorkDataManager.instance.userData.userData.staminaMax);
			
						SetStringToTextLabel("ConstLabel1", string.Format(MasterDataManager.instance.GetStaticText(StaticText.TextId.Shop0007), Shop.NEED_JEWEL_NUM_FOR_HEAL_STAMINA));
						SetStringToTextLabel("VariableLabel1", string.Format(MasterDataManager.instance.GetStaticText(StaticText.TextId.Common0077), jewel_num.ToString()));
						SetStringToTextLabel("VariableLabel3", string.Format("{0}", (stamina)));
						SetStringToTextLabel("VariableLabel4", string.Format(MasterDataManager.instance.GetStaticText(StaticText.TextId.Common0078), (stamina_max + stamina), stamina_max));
			
						SetStringToTextLabel("TitleLabel", MasterDataManager.instance.GetStaticText(StaticText.TextId.Shop0003));
						SetStringToTextLabel("ConstLabel2", MasterDataManager.instance.GetStaticText(StaticText.TextId.Shop0008));
						SetStringToTextLabel("ConstLabel3", MasterDataManager.instance.GetStaticText(StaticText.TextId.Shop0021));
						SetStringToTextLabel("ConstLabel4", MasterDataManager.instance.GetStaticText(StaticText.TextId.Common0010));
			
						_delegateBackKey = delefate[0];
			
						popup.SetCallbackFuncAfterOpningPopup(() =>
						{
							_enableDelegateBackKey = true;
						});
			
						popup.Open();
					}
					break;

				// スタミナ回復結果 結果宝晶石
				case ePopupType.RESULT_HEAL_STAMINA_BY_JEWEL:
					{
						popup = _popupTitleS.GetComponent<Popup>();
			
						popup.height = 348;
						popup.buttonType = Popup.eButtonType.CLOSE;
			
						setInnerDataOfPopup(popup, _popupResultHealStaminaByJewel, 0, 0);
			
						delefate[0].parameters[0].value = popup;
						popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, delefate[0]);
			
						// 個数が表示
						int jewel_num = (int)(WorkDataManager.instance.userData.userData.GetJewelCount());
						int stamina = WorkDataManager.instance.userData.userData.GetStamina();
						int stamina_max = (int)(WorkDataManager.instance.userData.userData.staminaMax);
			
						// Before values come from the snapshot taken in OnHealStaminaByJewel,
						// after values from current user data.
						SetStringToTextLabel("VariableLabel1", string.Format("{0}", _beforeJewelNum.ToString()));
						SetStringToTextLabel("VariableLabel2", string.Format(MasterDataManager.instance.GetStaticText(StaticText.TextId.Common0143), jewel_num.ToString()));
						SetStringToTextLabel("VariableLabel3", string.Format("{0}", _beforeStamina));
						// Passes current stamina and the gain; recovering from 20 to 80 passes 80
						// and 60.
						SetStringToTextLabel("VariableLabel4", string.Format(MasterDataManager.instance.GetStaticText(StaticText.TextId.Common0078), stamina, stamina - _beforeStamina));
			
						SetStringToTextLabel("TitleLabel", MasterDataManager.instance.GetStaticText(StaticText.TextId.Shop0003));
						SetStringToTextLabel("ConstLabel1", MasterDataManager.instance.GetStaticText(StaticText.TextId.Common0045));
			
						_delegateBackKey = delefate[0];
			
						popup.SetCallbackFuncAfterOpningPopup(() =>
						{
							_enableDelegateBackKey = true;
						});
			
						popup.Open();
					}
					break;

				// スタミナ回復：アイテム使用
				case ePopupType.USE_ITEM_FOR_HEAL_STAMINA:
					{
						// The item list uses the large shell, whose sorting order of 10900 sits
						// below the 11100 of the small shells, so result popups opened from the
						// item list draw above it.
						popup = _popupTitleL.GetComponent<Popup>();
			
						popup.height = 590;
						popup.buttonType = Popup.eButtonType.CANCEL;
						// This case attaches its own content instead of calling
						// setInnerDataOfPopup, so _currentPopupInnerData is not updated here.
						popup.RemoveChild();
			
						// アイテムポップアップ
						GameObject originTargetItemList = GameObject.Instantiate(_popupUseItemForHealStamina);
						originTargetItemList.SetActive(true);
			
						// Only x and y are zeroed so the content is centred while its z position
						// is kept.
						Vector3 cell_scale = originTargetItemList.transform.localPosition;
						cell_scale.x = 0;
						cell_scale.y = 0;
						originTargetItemList.transform.localPosition = cell_scale;
			
						popup.AddChild(originTargetItemList, 0.0f, 0.0f);
			
						GameObject targetItemList = originTargetItemList.transform.Find("ItemList").gameObject;
						// These orders, 10990 and 10995, place the list and its scroll view above
						// the large shell (10900) and below the small shells (11100).
						targetItemList.GetComponent<UIPanel>().sortingOrder = 10990;
						targetItemList.GetComponent<UIPanel>().depth = 1130;
			
						targetItemList = originTargetItemList.transform.Find("ItemList/ScrollView").gameObject;
						targetItemList.GetComponent<UIPanel>().sortingOrder = 10995;
						targetItemList.GetComponent<UIPanel>().depth = 1140;
			
						targetItemList = originTargetItemList.transform.Find("ItemList/Background").gameObject;
						// The list's own background is hidden, leaving the popup frame as the
						// visible backdrop.
						targetItemList.SetActive(false);
			
						ShopPopupUseItem useItem = originTargetItemList.GetComponent<ShopPopupUseItem>();
			
						// ボタン割り当て
						delefate[0].parameters[0].value = popup;
						popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, delefate[0]);
						
						
						SetStringToTextLabel("TitleLabel", MasterDataManager.instance.GetStaticText(StaticText.TextId.Item0011));
			
						_delegateBackKey = delefate[0];
			
						// The FINISH modes give the item component an action that cancels this
						// popup, so finishing with items ends the whole sequence; the second mode
						// also passes true to useItem.Init.
						switch (_mode)
						{
							case eMode.FINISH_DIRECT_USE_ITEM:
								_actionDirectCloseFromUseItem = () =>
								{
									OnClickCancelButton(popup);
								};
								popup.SetCallbackFuncAfterOpningPopup(() =>
								{
									// useItem.Init runs only after the opening transition,
									// together with re-enabling the back key.
									useItem.Init(_actionDirectCloseFromUseItem);
									_enableDelegateBackKey = true;
								});
								break;
							case eMode.FINISH_DIRECT_USE_ITEM_AND_DISABLE_CONTINUITY:
								_actionDirectCloseFromUseItem = () =>
								{
									OnClickCancelButton(popup);
								};
								popup.SetCallbackFuncAfterOpningPopup(() =>
								{
									useItem.Init(_actionDirectCloseFromUseItem, true);
									_enableDelegateBackKey = true;
								});
								break;
							default:
								popup.SetCallbackFuncAfterOpningPopup(() =>
								{
									useItem.Init();
									_enableDelegateBackKey = true;
								});
								break;
						}
			
						popup.Open();
			
						// Stored so ProcessBackKey's direct-close path and later closes act on
						// this popup.
						_currentPopup = popup;
					}
					break;

				// スタミナ回復結果 アイテム
				case ePopupType.RESULT_HEAL_STAMINA_BY_ITEM:
					{
						popup = _popupTitleS.GetComponent<Popup>();
			
						popup.height = 348;
						popup.buttonType = Popup.eButtonType.USEREPEAT_CLOSE;
			
						setInnerDataOfPopup(popup, _popupResultHealStaminaByItem, 0, 0);
			
						delefate[0].parameters[0].value = popup;
						popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, delefate[0]);
						delefate[1].parameters[0].value = popup;
						popup.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, delefate[1]);
			
						// 個数が表示
						int item_num = 1;
						int stamina = WorkDataManager.instance.userData.userData.GetStamina();
						int stamina_max = (int)(WorkDataManager.instance.userData.userData.staminaMax);
			
						SetStringToTextLabel("VariableLabel1", string.Format("{0}", (item_num + 1).ToString()));
						SetStringToTextLabel("VariableLabel2", string.Format(MasterDataManager.instance.GetStaticText(StaticText.TextId.Common0143), item_num.ToString()));
						SetStringToTextLabel("VariableLabel3", string.Format("{0}", _beforeStamina));
						SetStringToTextLabel("VariableLabel4", string.Format(MasterDataManager.instance.GetStaticText(StaticText.TextId.Common0078), stamina, stamina - _beforeStamina));
			
						SetStringToTextLabel("TitleLabel", MasterDataManager.instance.GetStaticText(StaticText.TextId.Item0011));
			
						_delegateBackKey = delefate[0];
			
						popup.SetCallbackFuncAfterOpningPopup(() =>
						{
							_enableDelegateBackKey = true;
						});
			
						popup.Open();
					}
					break;

				//Maxアイテムを使用した結果
				case ePopupType.RESULT_HEAL_STAMINA_BY_ITEM_MAX:
					{
						popup = _popupTitleS.GetComponent<Popup>();

						popup.height = 348;
						popup.buttonType = Popup.eButtonType.CLOSE;

						setInnerDataOfPopup(popup, _popupResultHealStaminaByItem, 0, 0);

						delefate[0].parameters[0].value = popup;
						popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, delefate[0]);

						// 個数が表示
						int item_num = 1;
						int stamina = WorkDataManager.instance.userData.userData.GetStamina();
						int stamina_max = (int)(WorkDataManager.instance.userData.userData.staminaMax);

						SetStringToTextLabel("VariableLabel1", string.Format("{0}", (item_num + 1).ToString()));
						SetStringToTextLabel("VariableLabel2", string.Format(MasterDataManager.instance.GetStaticText(StaticText.TextId.Common0143), item_num.ToString()));
						SetStringToTextLabel("VariableLabel3", string.Format("{0}", _beforeStamina));
						SetStringToTextLabel("VariableLabel4", string.Format(MasterDataManager.instance.GetStaticText(StaticText.TextId.Common0078), stamina, stamina - _beforeStamina));

						SetStringToTextLabel("TitleLabel", MasterDataManager.instance.GetStaticText(StaticText.TextId.Item0011));

						_delegateBackKey = delefate[0];

						popup.SetCallbackFuncAfterOpningPopup(() =>
						{
							_enableDelegateBackKey = true;
						});

						popup.Open();
					}
					break;

				// スタミナ最大のためこれ以上スタミナを回復できない通知
				case ePopupType.NOTIFICATION_STAMINA_MAX:
					{
						// The only case using the untitled shell.
						popup = _popupNoTitleS.GetComponent<Popup>();
			
						popup.height = 282;
						popup.buttonType = Popup.eButtonType.CLOSE;
			
						setInnerDataOfPopup(popup, _popupNotificationStaminaMax, 0, 0);
			
						delefate[0].parameters[0].value = popup;
						popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, delefate[0]);
			
						_delegateBackKey = delefate[0];
			
						popup.SetCallbackFuncAfterOpningPopup(() =>
						{
							_enableDelegateBackKey = true;
						});
			
						// Labels here are written after Open; they still land on the content
						// attached by setInnerDataOfPopup above.
						popup.Open();
			
						SetStringToTextLabel("TitleLabel", MasterDataManager.instance.GetStaticText(StaticText.TextId.Shop0023));
						SetStringToTextLabel("ConstLabel", MasterDataManager.instance.GetStaticText(StaticText.TextId.Shop0024));
					}
					break;
			}

			// ボタン有効化
			if (popup != null)
			{
				popup.SetEnabledButton(Popup.eButtonIndex.FIRST, true);
				popup.SetEnabledButton(Popup.eButtonIndex.SECOND, true);
				popup.SetEnabledButton(Popup.eButtonIndex.THIRD, true);
			}

			// Notifies the caller after every OpenPopup call, whatever the popup type.
			if (_callBackOpenPopup != null)
			{
				_callBackOpenPopup();
			}
		}

		// TOPメニューを開く
		private void OpenTopMenu()
		{
			// Decision order: full stamina shows the notice; otherwise, with no qualifying item,
			// goes straight to jewel recovery; otherwise asks the player to choose.
			if (IsStaminaMax() == true)
			{
				// スタミナMAX
				OpenPopupStaminaMax();
			}
			else
			{
				// 選択をさせる
				if (IsStaminaItemExist() == false)
				{
					// スタミナ回復アイテムがないので宝晶石での回復へ
					OpenPopupHealStaminaByJewel();
				}
				else
				{
					// スタミナ回復アイテムと宝晶石どちらで回復するかを選択
					// イベント設定
					EventDelegate cancelCallback = new EventDelegate(this, "OnClickCancelButton");
					EventDelegate useJewelCallback = new EventDelegate(this, "OnClickUseJewelForHealStamina");
					EventDelegate useItemCallback = new EventDelegate(this, "OnClickUseItemForHealStamina");
									
					// Delegate order must match the buttons: cancel on the first, jewel on the
					// second, item on the third.
					OpenPopup(ShopHealStaminaSequence.ePopupType.SELECT_ITEM_OR_JEWEL_FOR_HEAL_STAMINA, cancelCallback, useJewelCallback, useItemCallback);
				}
			}
		}

		// スタミナ回復：結晶石使用を開く
		private void OpenPopupHealStaminaByJewel()
		{
			// Enough jewels leads to the recovery confirm; otherwise the purchase prompt opens
			// instead.
			if (IsJewelExistForHealStamina() == true)
			{
				// 回復依頼
				EventDelegate cancelCallback = new EventDelegate(this, "OnClickCancelButton");
				EventDelegate healByJewelCallback = new EventDelegate(this, "OnHealStaminaByJewel");
				OpenPopup(ShopHealStaminaSequence.ePopupType.USE_JEWEL_FOR_HEAL_STAMINA, cancelCallback, healByJewelCallback);
			}
			else
			{
				// 宝晶石が足りないので購入を設定
				EventDelegate cancelCallback = new EventDelegate(this, "OnClickCancelButton");
				EventDelegate buyJewelCallback = new EventDelegate(this, "OnBuyJewelFromHealStamina");
				OpenPopup(ShopHealStaminaSequence.ePopupType.BUY_JEWEL_FOR_HEAL_STAMINA, cancelCallback, buyJewelCallback);
			}
		}

		// 宝晶石購入を開く
		private void OpenPopupBuyJewelFromHealStamina()
		{
			// Passing OpenPopupHealStaminaByJewel as the completion callback re-runs the jewel
			// check after buying, so a successful purchase leads to the confirm popup.
			_shopBuyJewelSequence.Open(OpenPopupHealStaminaByJewel); 
		}

		private void OnClickUseJewelForHealStamina(Popup pu)
		{
			// 宝結晶を使う選択したので宝結晶利用と即時回復へ
			_waitingPopupClose = true;
			_waitingPopupTarget = pu;
			// Stamina is checked again at click time, so a full stamina state reached meanwhile
			// shows the notice instead.
			if (IsStaminaMax() == false)
			{
				_callbackNextPopup = OpenPopupHealStaminaByJewel;
			}
			else
			{
				_callbackNextPopup = OpenPopupStaminaMax;
			}
			// Close only starts the transition; Update runs the stored step when the popup is
			// inactive.
			pu.Close();

			_delegateBackKey = null;
		}

		private void OnClickUseItemForHealStamina(Popup pu)
		{
			// アイテムを使う選択したのでアイテム利用へ
			_waitingPopupClose = true;
			_waitingPopupTarget = pu;
			if (IsStaminaMax() == false)
			{
				_callbackNextPopup = OpenUseItemForHealStaminaFromSelectFunc;
			}
			else
			{
				_callbackNextPopup = OpenPopupStaminaMax;
			}
			pu.Close();
			
			_delegateBackKey = null;
		}

		private void OpenUseItemForHealStaminaFromSelectFunc()
		{
			EventDelegate cancelCallback = new EventDelegate(this, "OnClickCancelButton");
			OpenPopup(ShopHealStaminaSequence.ePopupType.USE_ITEM_FOR_HEAL_STAMINA, cancelCallback);
		}

		// 宝晶石スタミナ回復依頼
		private void OnHealStaminaByJewel(Popup pu)
		{
			// Rechecks stamina right before sending the request; a full stamina state closes the
			// popup and shows the notice without contacting the server.
			if (IsStaminaMax() == true)
			{
				_waitingPopupClose = true;
				_waitingPopupTarget = pu;
				_callbackNextPopup = OpenPopupStaminaMax;
				pu.Close();
				
				_delegateBackKey = null;
			}
			else
			{
				// 回復前の富所持状況を確保
				beforeJewelNum = (int)(WorkDataManager.instance.userData.userData.GetJewelCount());
				beforeStamina = WorkDataManager.instance.userData.userData.GetStamina();

				//apiを叩き、宝晶石使用によるスタミナ回復を実行します
				ShopRecoverStaminaTask task = new ShopRecoverStaminaTask();
				// The request runs as a coroutine; exactly one of the three callbacks is expected
				// to continue the flow.
				StartCoroutine(
					Cute.Toolbox.NetworkManager.Connect(task, CallbackSuccessRecoverStaminaByJewelApi, CallbackFailShopApi, CallbackErrorShopApi)
				);

				// ボタン無効化
				pu.SetEnabledButton(Popup.eButtonIndex.FIRST, false);
				pu.SetEnabledButton(Popup.eButtonIndex.SECOND, false);

				// The network callbacks close this popup through _currentPopup, since they receive
				// no popup themselves.
				_currentPopup = pu;
				
				_delegateBackKey = null;
			}
		}

		// スタミナ回復結果
		private void OpenPopupResultHealStaminaByJewel()
		{
			EventDelegate cancelCallback = new EventDelegate(this, "OnClickCancelButton");
			OpenPopup(ShopHealStaminaSequence.ePopupType.RESULT_HEAL_STAMINA_BY_JEWEL, cancelCallback);
		}

		// 宝晶石購入
		private void OnBuyJewelFromHealStamina(Popup pu)
		{
			_waitingPopupClose = true;
			_waitingPopupTarget = pu;
			// The purchase sequence opens only after this popup has fully closed.
			_callbackNextPopup = OpenPopupBuyJewelFromHealStamina;
			pu.Close();
			
			_delegateBackKey = null;
		}

		private void OpenPopupStaminaMax()
		{
			// スタミナ最大通知
			EventDelegate cancelCallback = new EventDelegate(this, "OnClickCancelButton");
			OpenPopup(ShopHealStaminaSequence.ePopupType.NOTIFICATION_STAMINA_MAX, cancelCallback);
		}

		// ポップアップ生成
		private void CreatePopupTitleS()
		{
			// Without a prefab the shell stays null; OpenPopup cases using it would then fail on
			// GetComponent.
			if (_basePopupTitleS == null)
			{
				return;
			}

			GameObject popup = GameObject.Instantiate(_basePopupTitleS);
			// Created inactive and parented under this component, so it stays hidden until
			// Popup.Open and follows this object's transform.
			popup.SetActive(false);
			popup.transform.SetParent(transform);
			popup.transform.localScale = Vector3.one;
			// Sorting order 11100 and depth 1120 put the small shells above the large shell and
			// the item list panels.
			popup.GetComponent<UIPanel>().sortingOrder = 11100;
			popup.GetComponent<UIPanel>().depth = 1120;

			_popupTitleS = popup;
		}

		private void CreatePopupNoTitleS()
		{
			if (_basePopupNoTitleS == null)
			{
				return;
			}

			GameObject popup = GameObject.Instantiate(_basePopupNoTitleS);
			popup.SetActive(false);
			popup.transform.SetParent(transform);
			popup.transform.localScale = Vector3.one;
			popup.GetComponent<UIPanel>().sortingOrder = 11100;
			popup.GetComponent<UIPanel>().depth = 1120;

			_popupNoTitleS = popup;
		}

		private void CreatePopupTitleL()
		{
			if (_basePopupTitleL == null)
			{
				return;
			}

			GameObject popup = GameObject.Instantiate(_basePopupTitleL);
			popup.SetActive(false);
			popup.transform.SetParent(transform);
			popup.transform.localScale = Vector3.one;
			// Lower than the small shells' 11100 so small popups draw over the large one.
			popup.GetComponent<UIPanel>().sortingOrder = 10900;
			popup.GetComponent<UIPanel>().depth = 1110;

			_popupTitleL = popup;
		}

		// 入れ子オブジェクトを設定
		private void setInnerDataOfPopup(Popup popup, GameObject instance, float posX, float posY)
		{
			// Existing content is removed first so each shell holds only the current popup's inner
			// object.
			popup.RemoveChild();

			GameObject originTargetButton = GameObject.Instantiate(instance);
			originTargetButton.SetActive(true);
			// posX and posY replace the local x and y while z is kept; every caller passes 0 and
			// 0.
			Vector3 cell_scale = originTargetButton.transform.localPosition;
			cell_scale.x = posX;
			cell_scale.y = posY;
			originTargetButton.transform.localPosition = cell_scale;

			popup.AddChild(originTargetButton, 0.0f, 0.0f);
			_currentPopupInnerData = originTargetButton;
		}

		// ラベルのテキスト設定
		private void SetStringToTextLabel(string labelId, string text)
		{
			// labelId is a child path under the current inner content; Transform.Find returns null
			// for a missing child, so a wrong id throws on the .gameObject access.
			GameObject TargetTextLabelGameObject = _currentPopupInnerData.transform.Find(labelId).gameObject;
			UILabel TargetLabelText = TargetTextLabelGameObject.GetComponent<UILabel>();
			TargetLabelText.text = text;
		}

		// API通信系

		// 宝紙石使用によるスタミナ回復成功
		private void CallbackSuccessRecoverStaminaByJewelApi(NetworkTask.ResultCode result)
		{
			// Success closes the confirm popup and chooses the next step from the jewel count once
			// Update sees it closed.
			_waitingPopupClose = true;
			_waitingPopupTarget = _currentPopup;
			// An unchanged jewel count is taken to mean no recovery happened, and the stamina-full
			// notice is shown instead of the result; with 100 jewels before and 100 after, the
			// notice opens.
			if ((int)WorkDataManager.instance.userData.userData.GetJewelCount() == _beforeJewelNum)
			{
				_callbackNextPopup = OpenPopupStaminaMax;
			}
			else
			{
				_callbackNextPopup = OpenPopupResultHealStaminaByJewel;
			}

			// Refreshes the displayed user data and plays the recovery sound before the popup
			// starts closing.
			SingletonMonoBehaviour<SceneManager>.instance.UpdateDispUserData();
			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Recover, false);

			_currentPopup.Close();
		}

		/// <summary>
		/// Closes the pending request popup and routes the next step to OpenNetworkErrorDialogFunc
		/// once it has closed.
		/// </summary>
		private void CallbackFailShopApi(NetworkTask.ResultCode error)
		{
			_waitingPopupClose = true;
			_waitingPopupTarget = _currentPopup;
			_callbackNextPopup = OpenNetworkErrorDialogFunc;
			_currentPopup.Close();
		}

		/// <summary>
		/// Same close-then-continue path as the failure callback, routed to
		/// OpenNetworkErrorDialogWithErrorCodeFunc.
		/// </summary>
		private void CallbackErrorShopApi(int errorCode)
		{
			_waitingPopupClose = true;
			_waitingPopupTarget = _currentPopup;
			_callbackNextPopup = OpenNetworkErrorDialogWithErrorCodeFunc;
			_currentPopup.Close();
		}

		// エラー表示
		private void OpenNetworkErrorDialogFunc()
		{
		}

		private void OpenNetworkErrorDialogWithErrorCodeFunc()
		{
		}

		/// <summary>
		/// Clearing _callbackNextPopup makes Update finish the sequence after this popup closes, so
		/// cancel on any popup ends the whole flow.
		/// </summary>
		private void OnClickCancelButton(Popup popup)
		{
			_waitingPopupClose = true;
			_waitingPopupTarget = popup;
			_callbackNextPopup = null;
			popup.Close();
			
			_delegateBackKey = null;
		}

		private bool IsStaminaMax()
		{
			// Uses >= so stamina above the maximum also counts as full.
			return (WorkDataManager.instance.userData.userData.GetStamina() >= (int)(WorkDataManager.instance.userData.userData.staminaMax));
		}

		private bool IsStaminaItemExist()
		{
			WorkItemData itemData = WorkDataManager.instance.itemData;
			
			// An item qualifies when its category equals 1 and its first effect type differs from
			// 6; the first match returns true, and an empty dictionary gives false.
			int category = 1;
			int subCategory = 6;
			foreach (KeyValuePair<int, WorkItemData.ItemData> item in itemData.dictionary)
			{
				if ((int)item.Value.GetCategory() == category &&
					(int)item.Value.GetEffectType1() != subCategory)
				{
					return true;
				}
			}

			return false;
		}

		private bool IsJewelExistForHealStamina()
		{
			// Holding exactly the required number of jewels is enough.
			return ((int)(WorkDataManager.instance.userData.userData.GetJewelCount()) >= Shop.NEED_JEWEL_NUM_FOR_HEAL_STAMINA);
		}

		/// <summary>
		/// Static entry point for the device back key; the cancel sound plays on every call, even
		/// when nothing is closed.
		/// </summary>
		public static void ProcessBackKey()
		{

			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1, false);

			// Other dialogs are checked first, in a fixed order, and only the first one found is
			// closed; the sequence's own popup is handled only when none of them is open.
			ErrorDialog errorDialog = GameObject.FindObjectOfType<ErrorDialog>();
			if (errorDialog)
			{
				errorDialog.ClosePopup();
				return;
			}

			UIUseItemDialog useItemDialog = GameObject.FindObjectOfType<UIUseItemDialog>();
			if (useItemDialog)
			{
				useItemDialog.CloseDialog();
				return;
			}

			UIResultItemDialog resultItemDialog = GameObject.FindObjectOfType<UIResultItemDialog>();
			if (resultItemDialog)
			{
				// With no current sequence the result dialog is left open, but the method still
				// returns.
				if (_currentSequence != null)
				{
					switch (_currentSequence._mode)
					{
						case eMode.FINISH_DIRECT_USE_ITEM:
						case eMode.FINISH_DIRECT_USE_ITEM_AND_DISABLE_CONTINUITY:
							// In the FINISH modes, closing the result dialog also cancels the item
							// popup, ending the sequence in one back press.
							if (_currentSequence._actionDirectCloseFromUseItem != null)
							{
								resultItemDialog.CloseDialog();
								
								_currentSequence._actionDirectCloseFromUseItem();
							}
							else
							{
								resultItemDialog.CloseDialog();
							}
							break;
						default:
							resultItemDialog.CloseDialog();
							break;
					}
				}
				return;
			}

			UIDetailItemDialog detailItemDialog = GameObject.FindObjectOfType<UIDetailItemDialog>();
			if (detailItemDialog)
			{
				detailItemDialog.CloseDialog();
				return;
			}
			
			// Acts only after the current popup has finished opening and before a handler has
			// cleared the delegate.
			if(_currentSequence != null && _currentSequence._delegateBackKey != null && _enableDelegateBackKey)
			{
				_currentSequence._delegateBackKey.Execute();
			}
		}

		// スタミナ回復モード
		public enum eMode
		{
			/// <summary>
			/// Read by OpenPopup when building the item popup and by ProcessBackKey when a result
			/// dialog is open; NORMAL gives useItem.Init no close action.
			/// </summary>
			NORMAL,                                 // 何もしない
			FINISH_DIRECT_USE_ITEM,                 // アイテム使用選択したら確認ダイアログの キャンセル 時点でシーケンスを閉じる
			FINISH_DIRECT_USE_ITEM_AND_DISABLE_CONTINUITY, // アイテム使用選択したら確認ダイアログ、結果ダイアログは即時にシーケンスを閉じる
		};

		// ポップアップの種類
		public enum ePopupType
		{
			/// <summary>
			/// NONE has no case in OpenPopup: it opens nothing, enables no buttons and only fires
			/// callBackOpenPopup.
			/// </summary>
			NONE,
			SELECT_ITEM_OR_JEWEL_FOR_HEAL_STAMINA,

			USE_JEWEL_FOR_HEAL_STAMINA,
			BUY_JEWEL_FOR_HEAL_STAMINA,
			RESULT_HEAL_STAMINA_BY_JEWEL,

			/// <summary>
			/// The only type built on the large shell; the others use the small shells.
			/// </summary>
			USE_ITEM_FOR_HEAL_STAMINA,
			RESULT_HEAL_STAMINA_BY_ITEM,
			RESULT_HEAL_STAMINA_BY_ITEM_MAX,

			NOTIFICATION_STAMINA_MAX,
		};
	}
}
