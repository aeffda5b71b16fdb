/*
 * Builds and drives the room screen's popups, buttons, badge and arrow animations, side bar and
 * room-name controls for the room UI singleton. InitPopup maps each popup type onto one of five
 * shared popup containers, creating each container once and clearing its children and callbacks on
 * every use. CreatePopupContents builds two content prefabs once, registering the container
 * through InitPopup first when it is missing. Button callbacks are kept per type in dictionaries,
 * and only the first registration for a type takes effect. The side bar holds a hidden flag that
 * SideBarSlide flips before the tween, arrow sprites and NEW badge read it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using Cute;

namespace Stage
{
	public partial class RoomUIManager : SingletonMonoBehaviour<RoomUIManager>
	{
		// =====================================================
		// ポップアップ関連

		/// <summary>
		/// ポップアップの中身作成処理
		/// </summary>
		/// <param name="type">作成するポップアップの種類</param>
		/// <returns>「true」成功、「false」失敗</returns>
		public bool CreatePopupContents(ePopupType type)
		{
			// Becomes true only when the content is built on this call; a second call for the same
			// type finds the cached field set and returns false.
			bool bIsSetPopup = false;

			switch(type) {
				//サウンドブース詳細
				case ePopupType.SOUND_BOOTH_DETAIL:
					// Content is built once and cached in the field, so later calls reuse the
					// object already parented under the popup.
					if(null == _popupSoundBoothDetail) {
						//詳細
						_popupSoundBoothDetail = CreateInnerDataOfPopup(_prefabPopupSoundBoothDetail, 0.0f, 0.0f).GetComponent<RoomPopupSoundBoothDetail>();

						// The host popup must exist before AddChild; InitPopup creates it lazily
						// for this type.
						if(null == _popupTitleL) {
							InitPopup(type);
						}
						_popupTitleL.AddChild(39, _popupSoundBoothDetail.gameObject, 0.0f, 0.0f);
						// Hiding every child right after adding leaves the new content inactive
						// along with any other content already in the popup.
						_popupTitleL.SetActiveALLChildren(false);

						bIsSetPopup = true;
					}
					break;

				//サウンドブース音楽購入決定
				case ePopupType.SOUND_BOOTH_BUY_MUSIC:
					if(null == _popupBuyMusicConfirm) {
						//詳細
						_popupBuyMusicConfirm = CreateInnerDataOfPopup(_prefabPopupBuyMusic, 0.0f, 0.0f).GetComponent<RoomPopupBuyMusicConfirm>();

						// The small titled popup is shared by many types, so it is created only if
						// no earlier type has made it.
						if(null == _popupTitleS) {
							InitPopup(type);
						}
						_popupTitleS.AddChild(41, _popupBuyMusicConfirm.gameObject, 0.0f, 0.0f);
						_popupTitleS.SetActiveALLChildren(false);
						bIsSetPopup = true;
					}
					break;

				//ここは、中身を設定しなくてポップアップ自体で内容が決まっている場合
				default:
					break;
			}

			// Types other than the two above carry fixed content in the popup prefab itself and
			// always return false here.
			return bIsSetPopup;
		}


		/// <summary>
		/// ポップアップのボタンイベントデリゲートセット
		/// </summary>
		/// <param name="popupType">対象ポップアップ</param>
		/// <param name="eventDelegateList">デリゲート情報</param>
		public void SetCallbackFuncForPopupButton(ePopupType popupType, List<EventDelegate> eventDelegateList)
		{
			// The first list registered for a popup type wins; later calls for the same type are
			// ignored rather than replacing it.
			if(!_popupButtonEventDelegateDatas.ContainsKey(popupType)) {
				_popupButtonEventDelegateDatas.Add(popupType, eventDelegateList);
			}
		}

		/// <summary>
		/// ポップアップ開閉アニメーション終了時のコールバック設定
		/// </summary>
		/// <param name="popupType">ポップアップ種類</param>
		/// <param name="timing">コールバック処理のタイミング</param>
		/// <param name="callback">コールバック処理</param>
		public void SetCallbackFuncOfPopupForTimingAction(ePopup popupType, Popup.eCallbackTiming timing, Action callback)
		{
			// Maps the popup kind onto its container field; any kind not listed falls back to the
			// large titled popup. The chosen container is expected to have been created by
			// InitPopup already.
			Popup popup;
			switch(popupType) {
				case ePopup.TITLE_L:
					popup = _popupTitleL;
					break;
				case ePopup.TITLE_S:
					popup = _popupTitleS;
					break;
				case ePopup.TITLE_S_SUB:
					popup = _popupTitleSSub;
					break;
				case ePopup.NO_TITLE_L:
					popup = _popupNoTitleL;
					break;
				case ePopup.NO_TITLE_S:
					popup = _popupNoTitleS;
					break;
				default:
					popup = _popupTitleL;
					break;
			}
			// The caller's action is wrapped in a new lambda, so it runs whenever the popup fires
			// this timing.
			popup.SetCallbackFuncForTimingAction(timing, () => {
				callback();
			});
		}

		/// <summary>
		/// ポップアップのボタンの有効無効設定
		/// </summary>
		/// <param name="popupType">ポップアップ種類</param>
		/// <param name="enableFlag">有効無効フラグ</param>
		public void SetEnablePopupButton(ePopup popupType, bool enableFlag)
		{
			// Uses the same kind-to-container mapping as the timing callback setter, including the
			// fallback to the large titled popup.
			Popup popup;
			switch(popupType) {
				case ePopup.TITLE_L:
					popup = _popupTitleL;
					break;
				case ePopup.TITLE_S:
					popup = _popupTitleS;
					break;
				case ePopup.TITLE_S_SUB:
					popup = _popupTitleSSub;
					break;
				case ePopup.NO_TITLE_L:
					popup = _popupNoTitleL;
					break;
				case ePopup.NO_TITLE_S:
					popup = _popupNoTitleS;
					break;
				default:
					popup = _popupTitleL;
					break;
			}

			// All three button slots get the same flag, so a popup cannot have one button enabled
			// and another disabled through this method.
			popup.SetEnabledButton(Popup.eButtonIndex.FIRST, enableFlag);
			popup.SetEnabledButton(Popup.eButtonIndex.SECOND, enableFlag);
			popup.SetEnabledButton(Popup.eButtonIndex.THIRD, enableFlag);
		}

		//チュートリアル：ルーム追加
		private bool IsTutorialViewAddRoom()
		{
			// True only while the add-room tutorial is showing and the player already owns at
			// least two rooms, for example a maxRoomNo of 2 passes and 1 fails.
			return IsTutorialView(TutorialDefine.eTutorialHelp.RoomAddRoom)
				&& SingletonMonoBehaviour<WorkDataManager>.instance.favoriteData.maxRoomNo >= 2;
		}

		private Popup CreatePopup(GameObject prefab)
		{
			// The container starts inactive so it stays hidden until it is opened, and it is
			// parented under the shared popup root.
			GameObject popupObject = UnityEngine.Object.Instantiate(prefab);
			popupObject.SetActive(false);
			popupObject.transform.SetParent(_roomPopupGameObject.transform);
			// SetParent keeps the world transform by default, which can change the local scale, so
			// it is reset to one after parenting.
			popupObject.transform.localScale = Vector3.one;
			return popupObject.GetComponent<Popup>();
		}

		/// <summary>
		/// ポップアップ子であるポップアップの中身作成
		/// </summary>
		private GameObject CreateInnerDataOfPopup(GameObject prefab, float posX = 0, float posY = 0)
		{
			// Unlike CreatePopup, content is active and has no parent here; the caller parents it,
			// as CreatePopupContents does through AddChild.
			GameObject popupObject = UnityEngine.Object.Instantiate(prefab);

			popupObject.SetActive(true);
			popupObject.transform.localScale = Vector3.one;

			// Only x and y are overwritten, so the prefab's own z offset is kept.
			Vector3 pos = popupObject.transform.localPosition;

			pos.x = posX;
			pos.y = posY;

			popupObject.transform.localPosition = pos;

			return popupObject;
		}

		private void InitPopup(ePopupType popupType)
		{
			// Types not listed in any case create and reset nothing.
			switch(popupType) {
				// タイトル大
				case ePopupType.STOREHOUSE:
				case ePopupType.SHOP:
				case ePopupType.LIKE_LOG:
				case ePopupType.ROOM_EFFECT:
				case ePopupType.VISIT_FRIEND:
				case ePopupType.SOUND_BOOTH_TOP:
				case ePopupType.SOUND_BOOTH_DETAIL:
				case ePopupType.GIVE_PRESENT:
				case ePopupType.GIVE_PRESENT_CONF:
				case ePopupType.ALL_RECEIPT:
				case ePopupType.MYSET_LIST:
					// Every large-titled type shares one container and does not set depth or sort
					// order here, so it keeps whatever values it was created with.
					if(null == _popupTitleL) {
						_popupTitleL = CreatePopup(_prefabPopupTitleL);
					}
					// Clearing children and callbacks on each open keeps content and handlers from
					// a previous popup type out of the new one.
					_popupTitleL.SetActiveALLChildren(false);
					_popupTitleL.RemoveAllCallbackFunc();
					// Only the sound booth detail in the tutorial view turns the mask off; no case
					// in this method turns it back on.
					if(SceneManager.instance.GetCurrentViewId() == StageSceneDefine.eViewId.Room_Tutorial
						&& popupType == ePopupType.SOUND_BOOTH_DETAIL) {
						_popupTitleL.SetMaskActive(false);
					}
					break;

				// タイトル小
				case ePopupType.VISIT_RANDOM:
				case ePopupType.ROOM_CHANGE:
				case ePopupType.ROOM_CHANGE_IMPOSSIBLE:
				case ePopupType.BUY_SET_CONFIRM:
				case ePopupType.BUY_STORE_CONFIRM_OLD:
				case ePopupType.BUY_STORE_CONFIRM:
				case ePopupType.SELL_CONFIRM:
				case ePopupType.STORE_CONFIRM:
				case ePopupType.LEVELUP_CANCEL_CONFIRM:
				case ePopupType.LEVELUP_SHORTENING:
				case ePopupType.LEVELUP_SHORTENING_EX:
				case ePopupType.STOREHOUSE_EXPAND:
				case ePopupType.STOREHOUSE_NO_JEWEL:
				case ePopupType.SOUND_BOOTH_MUSIC_DOWNLOAD:
				case ePopupType.SOUND_BOOTH_BUY_MUSIC:
				case ePopupType.SOUND_BOOTH_BUY_MUSIC_CONCLUDE_LIVE:
				case ePopupType.ROOM_RENAME:
				case ePopupType.MYSET_CONFIRM_CLEAR:
				case ePopupType.MYSET_CONFIRM_SAVE:
				case ePopupType.MYSET_CONFIRM_OVER_WRITE:
				case ePopupType.MYSET_CONFIRM_LOAD:
				case ePopupType.MYSET_CONFIRM_STORE_OVERFLOW:
				case ePopupType.MYSET_RENAME:
					// Depth and sort order are applied only when this call creates the container.
					if(null == _popupTitleS) {
						_popupTitleS = CreatePopup(_prefabPopupTitleS);
						_popupTitleS.SetDepth(POPUP_DEPTH_TYPE1);
						_popupTitleS.SetSortOrder(POPUP_SORTORDER_TYPE1);
					}
					_popupTitleS.SetActiveALLChildren(false);
					_popupTitleS.RemoveAllCallbackFunc();
					break;

				// タイトル小（レベルアップ専用）
				case ePopupType.LEVELUP_CONFIRM:
					// This case shares the large titled container, so its depth 1100 and sort
					// order 10500 apply only if it is the first caller to create that container;
					// otherwise the earlier values stay.
					if(null == _popupTitleL) {
						_popupTitleL = CreatePopup(_prefabPopupTitleL);
						_popupTitleL.SetDepth(1100);
						_popupTitleL.SetSortOrder(10500);
					}
					_popupTitleL.SetActiveALLChildren(false);
					_popupTitleL.RemoveAllCallbackFunc();
					break;

				// タイトル小（売却専用の最終確認用）
				case ePopupType.SELL_WARNING:
					// A separate container made from the small titled prefab lets the final sell
					// warning stack over a small titled popup that is already open.
					if(null == _popupTitleSSub) {
						_popupTitleSSub = CreatePopup(_prefabPopupTitleS);
					}
					// Depth 1300 and sort order 13000 are reapplied on every call, unlike the
					// first-creation-only cases.
					_popupTitleSSub.SetDepth(1300);
					_popupTitleSSub.SetSortOrder(13000);
					_popupTitleSSub.SetActiveALLChildren(false);
					_popupTitleSSub.RemoveAllCallbackFunc();
					break;

				// タイトルなし小
				case ePopupType.BUY_SET_CONCLUDE:
				case ePopupType.BUY_SET_REPEAT_CONCLUDE:
				case ePopupType.BUY_STORE_CONCLUDE:
				case ePopupType.SELL_CONCLUDE:
				case ePopupType.STORE_CONCLUDE:
				case ePopupType.LEVELUP_CANCEL_CONCLUDE:
				case ePopupType.STOREHOUSE_MAX:
				case ePopupType.STOREHOUSE_CONCLUDE:
				case ePopupType.LIKE_REWARD:
				case ePopupType.LIKED_REWARD:
				case ePopupType.SOUND_BOOTH_BUY_MUSIC_CONCLUDE:
				case ePopupType.GIVE_HEART:
				case ePopupType.ALL_RECEIVE:
				case ePopupType.LIKE_SEPARATE:
				case ePopupType.LIKE_SEPARATE_OTHER:
				case ePopupType.CHANGE_ROOM_NAME_CONFIRM:
				case ePopupType.CHANGE_ROOM_MAIN_SET_CONFIRM:
				case ePopupType.CHANGE_ROOM_NAME_MAIN_CONFIRM:
				case ePopupType.WARNING_OVERFLOW_STORE_HOUSE:
				case ePopupType.ITEM_RECEIVE:
				case ePopupType.ALL_RECEIPT_RESULT:
				case ePopupType.MYSET_RESULT_LOAD:
				case ePopupType.MYSET_RESULT_LOAD_WARNING:
				case ePopupType.MYSET_RESULT_SAVE:
				case ePopupType.MYSET_RESULT_DELETE:
				case ePopupType.MYSET_RESULT_CANT_REPLACE:
				case ePopupType.MYSET_RESULT_CANT_REPLACE_ITEM_MAX:
				case ePopupType.MYSET_CHANGE_NAME_CONFIRM:
					if(null == _popupNoTitleS) {
						_popupNoTitleS = CreatePopup(_prefabPopupNoTitleS);
					}
					// Depth and sort order are set on every call here, not only when the container
					// is first created.
					_popupNoTitleS.SetDepth(POPUP_DEPTH_TYPE1);	// 全ポップアップタイトル大、小と共通デプス
					_popupNoTitleS.SetSortOrder(POPUP_SORTORDER_TYPE1);
					_popupNoTitleS.SetActiveALLChildren(false);
					_popupNoTitleS.RemoveAllCallbackFunc();
					break;

				// タイトルなし大（その場で見える情報確認用）
				case ePopupType.INFO_SHOP:
				case ePopupType.INFO_STOREHOUSE:
				case ePopupType.INFO_EFFECT:
				case ePopupType.INFO_ROOM_ITEM_BUTTON:
				case ePopupType.INFO_GIVE_PRESENT:
					if(null == _popupNoTitleL) {
						_popupNoTitleL = CreatePopup(_prefabPopupNoTitleL);
						_popupNoTitleL.SetDepth(POPUP_DEPTH_TYPE1);	// 全ポップアップタイトル大、小と共通デプス
						_popupNoTitleL.SetSortOrder(POPUP_SORTORDER_TYPE1);
					}
					_popupNoTitleL.SetActiveALLChildren(false);
					_popupNoTitleL.RemoveAllCallbackFunc();
					break;

				// タイトル小（レベルアップ失敗用）
				case ePopupType.LEVELUP_ERROR:
					// Shares the small titled container and its first-creation-only depth and sort
					// order with the small titled cases above.
					if(null == _popupTitleS) {
						_popupTitleS = CreatePopup(_prefabPopupTitleS);
						_popupTitleS.SetDepth(POPUP_DEPTH_TYPE1);
						_popupTitleS.SetSortOrder(POPUP_SORTORDER_TYPE1);
					}
					_popupTitleS.SetActiveALLChildren(false);
					_popupTitleS.RemoveAllCallbackFunc();
					break;
			}
		}

		// =====================================================
		// 各ボタン有効化関連
		public void SetCallbackFuncForButton(eButtonType buttonType, EventDelegate eventDelegate)
		{
			// Only the first delegate for a button type is stored and attached; later calls for
			// that type do nothing.
			if(!_buttonEventDelegateDatas.ContainsKey(buttonType)) {
				_buttonEventDelegateDatas.Add(buttonType, eventDelegate);

				switch(buttonType) {
					case eButtonType.FULL_DISP:			_fullDispButton.onClick.Add(eventDelegate); break;
					case eButtonType.VIEW_MODE_SWITCH:	_viewModeSwitchButton.onClick.Add(eventDelegate); break;
					case eButtonType.STOREHOUSE:		_storehouseButton.onClick.Add(eventDelegate); break;
					case eButtonType.SHOP:				_shopButton.onClick.Add(eventDelegate); break;
					// Like log, friend visit, random visit and room change each appear once in the
					// own-room layout and once in the other-room layout, so one delegate is
					// attached to both buttons.
					case eButtonType.LIKE_LOG:			_likeLogButton.onClick.Add(eventDelegate);
														_likeLogOtherButton.onClick.Add(eventDelegate); break;
					case eButtonType.ROOM_EFFECT:		_roomEffectButton.onClick.Add(eventDelegate); break;
					case eButtonType.ALL_RECEIPT:		_allReceiptButton.onClick.Add(eventDelegate); break;
					case eButtonType.MY_SET:			_mySetButton.onClick.Add(eventDelegate); break;
					case eButtonType.LIKE:				_likeButton.onClick.Add(eventDelegate); break;
					case eButtonType.MY_ROOM:			_myRoomButton.onClick.Add(eventDelegate); break;
					case eButtonType.VISIT_FRIEND:		_visitFriendsButton.onClick.Add(eventDelegate);
														_visitFriendsButtonMy.onClick.Add(eventDelegate); break;
					case eButtonType.VISIT_RANDOM:		_visitRandomButton.onClick.Add(eventDelegate);
														_visitRandomButtonMy.onClick.Add(eventDelegate); break;
					case eButtonType.ROOM_CHANGE:		_roomChangeButtonMy.onClick.Add(eventDelegate);
														_roomChangeButtonOther.onClick.Add(eventDelegate); break;
					case eButtonType.GIVE_PRESENT_WARE_HOUSE: _givePresentWareHouseButton.onClick.Add(eventDelegate); break;
					case eButtonType.SIDE_BAR_TAB:		_sideBarButton.onClick.Add(eventDelegate); break;
					case eButtonType.ROOM_RENAME:		_roomRenameButton.onClick.Add(eventDelegate); break;
					case eButtonType.ALL_RECEIVE:		_allReceiveButton.onClick.Add(eventDelegate); break;
					// LIKE_SEPARATE is stored in the dictionary but not attached to any button;
					// types without a case are stored the same way.
					case eButtonType.LIKE_SEPARATE:		break;
				}
			}
		}

		/// <summary>
		/// ルーム画面ボタンの有効無効設定
		/// </summary>
		/// <param name="viewId">ルーム画面種類</param>
		/// <param name="activeFlag">有効無効フラグ</param>
		public void SetActiveRoomButton(StageSceneDefine.eViewId viewId, bool activeFlag)
		{
			// Full display and view mode switch follow the flag in every view.
			_fullDispButton.gameObject.SetActive(activeFlag);
			_viewModeSwitchButton.gameObject.SetActive(activeFlag);

			RoomDefine.eControlMode controlMode = RoomControllerBaseSingleton.instance.controlMode;

			//部屋名
			if(controlMode != RoomDefine.eControlMode.View) {
				// The name label is chosen from the scene manager's current view, not from the
				// viewId argument, and is left untouched in View control mode.
				if(SceneManager.instance.GetCurrentViewId() == StageSceneDefine.eViewId.Room_Mine) {
					_roomRenameLabel.gameObject.SetActive(activeFlag);
				} else {
					_otherRoomNameLabel.gameObject.SetActive(activeFlag);
				}
			}

			if(viewId == StageSceneDefine.eViewId.Room_Mine) {
				//自分の部屋

				//リノームレベルミニのとき
				if(controlMode == RoomDefine.eControlMode.View){
					// In View control mode in the own room only shop and storehouse are toggled,
					// and the early return skips the like log, receive, room buttons and side bar.
					_shopButton.gameObject.SetActive(activeFlag);
					_storehouseButton.gameObject.SetActive(activeFlag);
					return;
				}

				_likeLogButton.gameObject.SetActive(activeFlag);
				_allReceiveButton.gameObject.SetActive(activeFlag);

				for(int i=0; i<_myRoomButtons.Length; i++) {
					_myRoomButtons[i].SetActive(activeFlag);
				}
				_sideBarTween.gameObject.SetActive(activeFlag);
			} else if(viewId == StageSceneDefine.eViewId.Room_Other) {
				//他人の部屋
				for(int i=0; i<_othersRoomButtons.Length; i++) {
					// View ids other than own and other rooms touch only the buttons set above.
					_othersRoomButtons[i].SetActive(activeFlag);
				}
			}
		}

		/// <summary>
		/// 画面左下ルームボタンの有効無効設定（単体で使用不可）
		/// </summary>
		/// <param name="buttonType">ボタン種類</param>
		/// <param name="enable">有効無効フラグ</param>
		public void SetEnableRoomButton(eButtonType buttonType, bool enable)
		{
			// Turning off the BoxCollider stops taps while the button stays visible with its
			// normal look; types not listed are ignored.
			switch(buttonType) {
				case eButtonType.FULL_DISP:		_fullDispButton.GetComponent<BoxCollider>().enabled = enable; break;
				case eButtonType.VIEW_MODE_SWITCH: _viewModeSwitchButton.GetComponent<BoxCollider>().enabled = enable; break;
				case eButtonType.ROOM_EFFECT:	_roomEffectButton.GetComponent<BoxCollider>().enabled = enable; break;
				case eButtonType.ALL_RECEIPT:	_allReceiptButton.GetComponent<BoxCollider>().enabled = enable; break;
				case eButtonType.MY_SET:		_mySetButton.GetComponent<BoxCollider>().enabled = enable; break;
				case eButtonType.SHOP:			_shopButton.GetComponent<BoxCollider>().enabled = enable; break;
				case eButtonType.LIKE_LOG:		_likeLogButton.GetComponent<BoxCollider>().enabled = enable;
												_likeLogOtherButton.GetComponent<BoxCollider>().enabled = enable; break;
				case eButtonType.VISIT_FRIEND:	_visitFriendsButton.GetComponent<BoxCollider>().enabled = enable;
												_visitFriendsButtonMy.GetComponent<BoxCollider>().enabled = enable; break;
				case eButtonType.VISIT_RANDOM:	_visitRandomButton.GetComponent<BoxCollider>().enabled = enable;
												_visitRandomButtonMy.GetComponent<BoxCollider>().enabled = enable; break;
				case eButtonType.ROOM_CHANGE:	_roomChangeButtonMy.GetComponent<BoxCollider>().enabled = enable;
												_roomChangeButtonOther.GetComponent<BoxCollider>().enabled = enable; break;
			}
		}

		//　=====================================================
		// アニメーション系

		public void InitBadgeAnimation()
		{
			// An existing animation object is reused and only reinitialised.
			_likeCountAnime = _likeCountAnime ?? new RoomFlashAnimation();
			// Attaches the balloon animation to the like log button so the badge follows it.
			_likeCountAnime.Init("Anime/Common/pf_fl_cmn_fukidashi_00", _likeLogButton.gameObject, 10100, 26.0f, 41.0f);
			_likeCountAnime.SetAnimeName(0, "in");
		}

		/// <summary>
		/// バッジアニメーションの再生
		/// </summary>
		public void PlayBadgeAnimation()
		{
			WorkRoomData roomData = SingletonMonoBehaviour<WorkDataManager>.instance.roomData;

			// 押された数が 0 なら、バッジアニメーションを非アクティブにして終了
			if(roomData.likeInfo.liked_count == 0) {
				_likeCountAnime.Stop();
				return;
			}

			string labelString;

			// Counts are capped for display, for example 42 shows "42" and 150 shows "99+".
			if(roomData.likeInfo.liked_count > 99) {
				// 100 以上なら 99＋で表示
				labelString = "99+";
			} else {
				labelString = roomData.likeInfo.liked_count.ToString();
			}

			_likeCountAnime.SetText(labelString, "MOT_root/OBJ_dum_num_00/MOT_dum_num_00/TXT_txt_num00");
			_likeCountAnime.Play(0, null);
			StageUtil.SetFlashFukidashiBalloonType(GameDefine.eFlashTypeFukidashiBalloon.Num, _likeCountAnime.GetRoot());
		}

		/// <summary>
		/// チュートリアルアローの演出
		/// </summary>
		public void InitArrowAnimation()
		{
			// Like the badge, an existing arrow animation object is reused and only reinitialised.
			_arrowAnime = _arrowAnime ?? new RoomFlashAnimation();
			_arrowAnime.Init(ARROW_ANIME_FILE, _roomUIGameObject, 13000, 0.0f, 0.0f);
			_arrowAnime.SetAnimeName(0, "in");
		}

		/// <summary>
		/// チュートリアルアローのアニメーションを開始する
		/// </summary>
		/// <param name="type">表示するアニメーションの種類</param>
		public void PlayArrowAnimation(RoomDefine.eTutorialArrowType type)
		{
			// The current arrow type is remembered in a field, and the position is looked up by
			// the enum's integer value in RoomDefine's arrow position table.
			_tutorialArrowType = type;
			_arrowAnime.Play(0, RoomDefine.TUTORIAL_ANIME_ARROW_POS[(int)type], null);
		}

		/// <summary>
		/// チュートリアルアローのアニメーションを終了する
		/// </summary>
		public void StopArrowAnimation()
		{
			// Resetting the type to NONE alongside stopping keeps the remembered arrow type
			// consistent with what is on screen.
			_tutorialArrowType = RoomDefine.eTutorialArrowType.NONE;
			_arrowAnime.Stop();
		}

		//  =====================================================
		// その他

		public void ChangeViewModeButton(bool viewMode)
		{
			// Both the normal and pressed sprites are swapped so the pressed look matches the
			// current mode.
			if(viewMode) {
				_viewModeSwitchButton.normalSprite = "button_glass_04";
				_viewModeSwitchButton.pressedSprite = "button_glass_04_black";
			} else {
				_viewModeSwitchButton.normalSprite = "button_glass_03";
				_viewModeSwitchButton.pressedSprite = "button_glass_03_black";
			}
		}
		/// <summary>
		/// ルーム機能ボタンの有効化
		/// </summary>
		/// <param name="flag">有効化無効化</param>
		private void SetEnableRoomButton(bool flag)
		{
			int j;
			// Enables or disables the buttons for the current view, tinting sprites gray when
			// disabled.
			if(SceneManager.instance.GetCurrentViewId() == StageSceneDefine.eViewId.Room_Mine) {
				for(int i=0; i<_myRoomButtons.Length; i++) {
					StageButton2D[] buttons = _myRoomButtons[i].GetComponentsInChildren<StageButton2D>();
					for(j=0; j<buttons.Length; j++) {
						buttons[j].isEnabled = flag;
					}

					UISprite[] sprites = _myRoomButtons[i].GetComponentsInChildren<UISprite>();
					for(j=0; j<sprites.Length; j++) {
						sprites[j].color = flag ? Color.white : Define.gray;
					}
				}
			} else if(SceneManager.instance.GetCurrentViewId() == StageSceneDefine.eViewId.Room_Other) {
				for(int i=0; i<_othersRoomButtons.Length; i++) {
					StageButton2D[] buttons = _othersRoomButtons[i].GetComponentsInChildren<StageButton2D>();
					for(j=0; j<buttons.Length; j++) {
						buttons[j].isEnabled = flag;
					}
					UISprite[] sprites = _othersRoomButtons[i].GetComponentsInChildren<UISprite>();
					for(j=0; j<sprites.Length; j++) {
						sprites[j].color = flag ? Color.white : Define.gray;
					}
				}
			}
		}
		/// <summary>
		/// ボタン位置リセット(ネーム変更用)
		/// </summary>
		void ResetButtonPosition()
		{
			// Restores each icon and label to the position stored in its matching field.
			shopButtonIcon.transform.localPosition		= shopButtonIconPos;
			shopButtonText.transform.localPosition		= shopButtonTextPos;
			effectButtonIcon.transform.localPosition	= effectButtonIconPos;
			effectButtonText.transform.localPosition	= effectButtonTextPos;
			storeHouseButtonIcon.transform.localPosition = storeHouseButtonIconPos;
			storeHouseButtonText.transform.localPosition = storeHouseButtonTextPos;
			likeLogButtonIcon.transform.localPosition	= likeLogButtonIconPos;
			likeLogButtonText.transform.localPosition	= likeLogButtonTextPos;

			//ボタン自体もリセット
			_shopButton.ResetChildImagePos();
			_roomEffectButton.ResetChildImagePos();
			_storehouseButton.ResetChildImagePos();
			_likeLogButton.ResetChildImagePos();
			_allReceiptButton.MoveBackChildImage();
			_mySetButton.MoveBackChildImage();
			_givePresentWareHouseButton.MoveBackChildImage();
			_roomChangeButtonMy.MoveBackChildImage();
			_visitFriendsButtonMy.MoveBackChildImage();
			_visitFriendsButton.MoveBackChildImage();
			_visitRandomButtonMy.MoveBackChildImage();
			_visitRandomButton.MoveBackChildImage();
			_roomRenameButton.MoveBackChildImage();
			_likeLogOtherButton.MoveBackChildImage();
			_myRoomButton.MoveBackChildImage();
			_likeButton.MoveBackChildImage();
		}
		/// <summary>
		/// サイドバー初期化
		/// </summary>
		public void SideBarInit()
		{
			// At quality Level_1 the plate is drawn at double scale with halved pixel size, so its
			// shown size stays about the same; an odd width loses one pixel, for example 301
			// becomes 150 and shows as 300.
			if(QualityManager.GetAssetQualityLevel() == QualityManager.AssetQualityLevel.Level_1) {
				_sideBarPlate.transform.localScale = new Vector3(2.0f, 2.0f, 1.0f);
				_sideBarPlate.height		/= 2;
				_sideBarPlate.width			/= 2;
			}
			// The tween is rewound before its current local position is taken as the start point.
			_sideBarTween.ResetToBeginning();
			if(_sideBarPlate != null) {
				// Slide distance is the shown plate width plus the adjust constant; a width of 400
				// at scale 1 and a width of 200 at scale 2 both give 400 plus the adjust, and the
				// end point is that far to the left of the start.
				float posXDifference = (_sideBarPlate.width * _sideBarPlate.transform.localScale.x) + SIDE_BAR_SLIDE_ADJUST;
				_sideBarPosXStart = _sideBarTween.transform.localPosition;
				_sideBarPosXEnd = _sideBarPosXStart;
				_sideBarPosXEnd.x -= posXDifference;
			}
		}
		/// <summary>
		/// サイドバーのスライド確認
		/// </summary>
		public void SideBarSlide()
		{
			// The flag is flipped first because the tween, arrow sprites and NEW icon check all
			// read the new value.
			_isSideBarHide = !_isSideBarHide;
			MoveSlideBar();
			SetSlideBarTex();
			SideBarNewIconCheck();
		}
		/// <summary>
		/// サイドバー(ルーム効果)のNEWアイコン確認
		/// </summary>
		private void SideBarNewIconCheck()
		{
			// Does nothing until the side bar NEW animation exists.
			if(_sideBarNewAnime == null) {
				return;
			}
			bool flag = false;
			// The side bar NEW badge is wanted only in the own room, while the bar's hidden flag
			// is set and the shop NEW animation is active.
			if(_isSideBarHide && SceneManager.instance.GetCurrentViewId() == StageSceneDefine.eViewId.Room_Mine) {
				if(_shopNewAnime != null && _shopNewAnime.IsActive()) {
					flag = true;
				}
			}

			// The animation is started or stopped only when its state differs from the wanted one,
			// so a running badge is not restarted.
			if(flag != _sideBarNewAnime.IsActive()) {
				if(flag == true) {
					_sideBarNewAnime.Play(0, null);
					StageUtil.SetFlashFukidashiBalloonType(GameDefine.eFlashTypeFukidashiBalloon.NewReverse, _sideBarNewAnime.GetRoot());
				} else {
					_sideBarNewAnime.Stop();
				}
			}
		}
		/// <summary>
		/// サイドバースライド(中身の移動)
		/// </summary>
		private void MoveSlideBar()
		{
			// Rewinding before swapping the from and to points makes each toggle play the full
			// slide from its start.
			_sideBarTween.ResetToBeginning();
			// When the hidden flag is set the tween runs from the end point back to the start
			// point; otherwise it runs from start to end.
			if(_isSideBarHide) {
				_sideBarTween.from = _sideBarPosXEnd;
				_sideBarTween.to = _sideBarPosXStart;
			} else {
				_sideBarTween.from = _sideBarPosXStart;
				_sideBarTween.to = _sideBarPosXEnd;
			}
			_sideBarTween.PlayForward();
		}
		/// <summary>
		/// サイドバー(中身外から中見)のテクスチャ表示
		/// </summary>
		private void SetSlideBarTex()
		{
			// Normal and pressed sprites are set to the same arrow, so pressing shows no separate
			// image.
			if(_isSideBarHide) {
				_sideBarButton.normalSprite		= SIDE_BAR_TEX_ARROW_L;
				_sideBarButton.pressedSprite 	= SIDE_BAR_TEX_ARROW_L;
			} else {
				_sideBarButton.normalSprite		= SIDE_BAR_TEX_ARROW_R;
				_sideBarButton.pressedSprite	= SIDE_BAR_TEX_ARROW_R;
			}
		}
		/// <summary>
		/// 部屋名前初期化
		/// 持ち主かどうかで表示、非表示の切り分け
		/// </summary>
		private void InitRoomName()
		{
			//ルーム名
			if(SceneManager.instance.GetCurrentViewId() == StageSceneDefine.eViewId.Room_Mine) {
				// The room number icon name uses two digits, so room 3 gives the prefix followed
				// by "03".
				_roomRenameButton.gameObject.SetActive(true);
				_mainRoomLabel.gameObject.SetActive(_roomDataManager.IsMainRoom());	//名前変更併用操作
				_roomNumIcon.spriteName = ICON_NAME_ROOM_NO + _roomDataManager.roomId.ToString("D2");

			} else {
				//他のプレイヤー
				_roomRenameButton.gameObject.SetActive(false);
				_otherMainRoomLabel.gameObject.SetActive(_roomDataManager.IsMainRoom());	//名前変更併用操作
				_otherRoomNumIcon.spriteName = ICON_NAME_ROOM_NO + _roomDataManager.roomId.ToString("D2");
			}
		}

		/// <summary>
		/// ルーム名変更ポップアップ生成
		/// </summary>
		public void CreateRenamePopup()
		{
			// ポップアップ生成
			this.OpenPopup(ePopupType.ROOM_RENAME);
		}

		/// <summary>
		/// ルーム名変更入力確認
		/// </summary>
		/// <returns></returns>
		public bool CheckRoomRenameInput()
		{
			//入力文字を制限する
			UIInput input = _popupRename.renameInput;
			// The text is converted first and then cut to at most 10 characters, so a 12-character
			// entry keeps its first 10.
			input.value = Cute.Utility.ConvertInputText(input.value);
			if(input.value.Length > 10) {
				input.value = input.value.Substring(0, 10);
			}

			// 名前が未入力なら入力されないように
			if(input.value != string.Empty) {
				// The stored name is taken from the label's text rather than from the input value.
				_inputRename = input.label.text;
				_mainRoomFlag = _popupRename.IsMainSetting();
				return true;
			}
			return false;
		}

		/// <summary>
		/// 新しいルーム名を取得
		/// </summary>
		/// <returns>現在入力中のルーム名</returns>
		public string GetRoomRename()
		{
			// The Unity object check is false when the field is null or destroyed, and then an
			// empty string is returned.
			if(_popupRename.renameInput) {
				string name = _popupRename.renameInput.label.text;
				// A name equal to the current room's name counts as no change and also yields an
				// empty string.
				if(name != _roomDataManager.GetRoomName(_roomDataManager.roomId)) {
					return name;
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// メインルーム設定フラグを取得
		/// </summary>
		/// <returns>メインルームの設定を行うか(true:設定 false:未設定)</returns>
		public bool GetRoomMainFlag()
		{
			// Reads the popup's setting live rather than the flag stored by CheckRoomRenameInput,
			// so it reflects any change made after that check.
			return _popupRename.IsMainSetting();
		}
	}
}
