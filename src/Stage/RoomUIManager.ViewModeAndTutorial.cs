/*
 * Manages the room screen's UI state: switching between normal and view mode, edge in/out
 * animations, one-time help tutorials, the room announcement, the like button's look, and a stack
 * of open popups. Tutorials and the announcement share one lazily created TutorialTextureManager,
 * and each coroutine waits only until the texture load has finished and the page has been opened.
 * A finished tutorial starts the next one from the callback passed to Open, in a fixed order: the
 * version-update page, then add-room, then the announcement. Popups are kept in _openPopupList,
 * and only the last entry is ever closed.
 */
using System.Linq;
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


namespace Stage
{
/// <summary>
///  ルームUIの管理
/// </summary>
public partial class RoomUIManager : SingletonMonoBehaviour<RoomUIManager>
{
    #region ビューモードUI
    /// <summary>
    /// Passing true enters view mode: the normal room controls, header and footer are hidden, and
    /// the view-mode bar is shown. The shop and storehouse buttons are not hidden. They are moved
    /// between the view-mode bar and the side bar and restyled for whichever bar now holds them.
    /// </summary>
    public void SetViewModeUI(bool enable)
    {
        // The flag is inverted because every control except the view-mode bar is shown only
        // outside view mode.
        bool isViewModeEnable = !enable;

        _roomUIBottomLeft.gameObject.SetActive(isViewModeEnable);

        SceneManager.instance.SetHeaderActive(isViewModeEnable);
        SceneManager.instance.SetFooterActive(isViewModeEnable);

        _likeLogButton.gameObject.SetActive(isViewModeEnable);
        _roomEffectButton.gameObject.SetActive(isViewModeEnable);
        _givePresentWareHouseButton.gameObject.SetActive(isViewModeEnable);
        _sideBarTween.gameObject.SetActive(isViewModeEnable);
        _profilePlateObject.SetActive(isViewModeEnable);

        _allReceiveButton.gameObject.SetActive(isViewModeEnable);

        _viewModeButtonUI.SetActive(enable);

        _allReceiptButton.gameObject.SetActive(isViewModeEnable);
        _mySetButton.gameObject.SetActive(isViewModeEnable);

        Transform viewBarTransform = _viewModeButtonUI.transform;
        Transform sideBarTransform = _sideBarTween.transform;
        UISprite shopIcon = shopButtonIcon.GetComponent<UISprite>();
        UISprite shopText = shopButtonText.GetComponent<UISprite>();
        UISprite storehouseText = storeHouseButtonText.GetComponent<UISprite>();
        if (enable)
        {
            // Changing the parent first means the localPosition values set below are measured from
            // the new bar. For example, the storehouse button sits 102 units above the shop button
            // inside the view-mode bar.
            _shopButton.transform.parent = viewBarTransform;
            _storehouseButton.transform.parent = viewBarTransform;
            _shopButton.normalSprite = "button_white_dot_01";
            _storehouseButton.normalSprite = "button_white_dot_01";
            _shopButton.pressedSprite = "button_white_dot_01_black";
            _storehouseButton.pressedSprite = "button_white_dot_01_black";
            shopIcon.spriteName = "icon_button_012";
            shopText.spriteName = "text_button_004";
            storehouseText.spriteName = "text_button_048";
            _shopButton.transform.localPosition = new Vector3(0, 0, 0);
            _storehouseButton.transform.localPosition = new Vector3(0, 102, 0);
            storeHouseButtonIcon.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
            // These four position fields are only stored here. No transform in this method is
            // moved to them.
            shopButtonIconPos = new Vector3(0, 18, 0);
            shopButtonTextPos = new Vector3(0, -17.4f, 0);
            storeHouseButtonIconPos = new Vector3(0, 20f, 0);
            storeHouseButtonTextPos = new Vector3(0, -17.4f, 0);
        }
        else
        {
            _shopButton.transform.parent = sideBarTransform;
            _storehouseButton.transform.parent = sideBarTransform;
            _shopButton.normalSprite = "button_white_star_12";
            _storehouseButton.normalSprite = "button_white_star_12";
            _shopButton.pressedSprite = "button_white_star_12_black";
            _storehouseButton.pressedSprite = "button_white_star_12_black";
            shopIcon.spriteName = "icon_button_089";
            shopText.spriteName = "text_button_044";
            storehouseText.spriteName = "text_button_047";
            _shopButton.transform.localPosition = new Vector3(132, -59, 0f);
            _storehouseButton.transform.localPosition = new Vector3(301, -59, 0f);
            storeHouseButtonIcon.transform.localScale = Vector3.one;
            shopButtonIconPos = new Vector3(0, SIDE_BAR_NEW_ICON_POS_Y, 0);
            shopButtonTextPos = new Vector3(0, -24, 0);
            storeHouseButtonIconPos = new Vector3(0, 11.5f, 0);
            storeHouseButtonTextPos = new Vector3(0, -24.3f, 0);
        }
        // The sprite names have just changed, so every affected sprite is resized here to match
        // its new image.
        var _shopUISprite = _shopButton.GetComponent<UISprite>();
        var _storehouseUISprite = _storehouseButton.GetComponent<UISprite>();
        ResourcesManager.ResizeUISprite(_shopUISprite);
        ResourcesManager.ResizeUISprite(_storehouseUISprite);
        ResourcesManager.ResizeUISprite(storehouseText);
        ResourcesManager.ResizeUISprite(shopIcon);
        ResourcesManager.ResizeUISprite(shopText);
        // This runs last, after the parents, sprites and stored positions have all been updated.
        ResetButtonPosition();
    }
    #endregion

    #region 表示演出
    /// <summary>
    ///  Inアニメーション再生
    /// </summary>
    public void PlayInAnimation()
    {
        // The right and left edge objects are always animated together, so both sides enter at the
        // same time.
        _rightInObject.PlayInAnimation();
        _leftInObject.PlayInAnimation();
    }

    /// <summary>
    ///  Outアニメーション再生
    /// </summary>
    public void PlayOutAnimation()
    {
        _rightInObject.PlayOutAnimation();
        _leftInObject.PlayOutAnimation();
    }
    #endregion

    #region チュートリアルビュー
    /// <summary>
    /// 表示するチュートリアルか
    /// </summary>
    public bool IsTutorialView(TutorialDefine.eTutorialHelp type)
    {
        // Only the room help types listed here can return true. Each of them counts as showable
        // while the local tutorial data says it is not finished. Any other type is reported as not
        // showable.
        switch (type)
        {
            case TutorialDefine.eTutorialHelp.RoomGivePresent:
            case TutorialDefine.eTutorialHelp.RoomViewModeNew:
            case TutorialDefine.eTutorialHelp.RoomVersionUpdate198:
            case TutorialDefine.eTutorialHelp.RoomAddRoom:
            case TutorialDefine.eTutorialHelp.RoomTop:
            case TutorialDefine.eTutorialHelp.RoomShop:
            case TutorialDefine.eTutorialHelp.RoomStoreHouse:
            case TutorialDefine.eTutorialHelp.RoomLikeHistory:
            case TutorialDefine.eTutorialHelp.RoomEffect:
            case TutorialDefine.eTutorialHelp.RoomAllReceipt:
            case TutorialDefine.eTutorialHelp.RoomMyset:
                {
                    return !SingletonMonoBehaviour<LocalData>.instance.tutorialData.IsTutorialFinish(type);
                };
            default:
                return false;
        }
    }

    /// <summary>
    /// ルームのチュートリアル完了
    /// </summary>
    void FinishTutorial(TutorialDefine.eTutorialHelp type)
    {
        // Any type outside the room set returns without touching saved data.
        switch (type)
        {
            case TutorialDefine.eTutorialHelp.RoomGivePresent:
            case TutorialDefine.eTutorialHelp.RoomViewModeNew:
            case TutorialDefine.eTutorialHelp.RoomVersionUpdate198:
            case TutorialDefine.eTutorialHelp.RoomAddRoom:
            case TutorialDefine.eTutorialHelp.RoomTop:
            case TutorialDefine.eTutorialHelp.RoomShop:
            case TutorialDefine.eTutorialHelp.RoomStoreHouse:
            case TutorialDefine.eTutorialHelp.RoomLikeHistory:
            case TutorialDefine.eTutorialHelp.RoomEffect:
            case TutorialDefine.eTutorialHelp.RoomAllReceipt:
            case TutorialDefine.eTutorialHelp.RoomMyset:
                break;
            default:
                return;
        }

        // Checking IsTutorialView first means the finished flag is set and saved only when it was
        // still unset, so repeat calls do not write to storage again.
        if (IsTutorialView(type))
        {
            SingletonMonoBehaviour<LocalData>.instance.tutorialData.SetTutorialFinish(type, true);
            SingletonMonoBehaviour<LocalData>.instance.tutorialData.Save();
        }
    }


    /// <summary>
    /// チュートリアルスタート
    /// </summary>
    public IEnumerator StartTutorial(TutorialDefine.eTutorialHelp type)
    {
        // If the requested help has already been seen, nothing is shown for it. Control passes
        // straight to the next item in the chain, and this coroutine waits for that one before
        // ending.
        if (!IsTutorialView(type))
        {
            // The order of these checks sets the priority: the version-update page comes first,
            // add-room second, and the announcement last.
            if (IsTutorialView(TutorialDefine.eTutorialHelp.RoomVersionUpdate198))
            {
                yield return StartCoroutine(StartTutorial(TutorialDefine.eTutorialHelp.RoomVersionUpdate198));
            }
            else if (IsTutorialViewAddRoom())
            {
                yield return StartCoroutine(StartTutorial(TutorialDefine.eTutorialHelp.RoomAddRoom));
            }
            else
            {
                yield return StartCoroutine(StartAnnouncementInfo());
            }
            yield break;
        }

        // The manager is created on first use and kept. StartAnnouncementInfo reuses the same
        // instance, and IsTutorialManagerCreate reports whether it exists.
        if (_tutorialManager == null)
        {
            _tutorialManager = RoomUtil.CreatePrefab(_prefabTutorialManager, _roomPopupGameObject, 0.0f, 0.0f).GetComponent<TutorialTextureManager>();
            _tutorialManager.Create();
            _tutorialManager.SetSortOrder(15000);
        }
        TutorialTextureView.TutorialId tutorialTextureId;
        // This maps a help type to the page that displays it. For some types, such as RoomShop,
        // the page ID differs in name from the help type.
        switch (type)
        {
            case TutorialDefine.eTutorialHelp.RoomShop:
                tutorialTextureId = TutorialTextureView.TutorialId.RoomShopVer198;
                break;
            case TutorialDefine.eTutorialHelp.RoomStoreHouse:
                tutorialTextureId = TutorialTextureView.TutorialId.RoomStoreHouseVer198;
                break;
            case TutorialDefine.eTutorialHelp.RoomTop:
                tutorialTextureId = TutorialTextureView.TutorialId.RoomTopVer198;
                break;
            case TutorialDefine.eTutorialHelp.RoomEffect:
                tutorialTextureId = TutorialTextureView.TutorialId.RoomEffect;
                break;
            case TutorialDefine.eTutorialHelp.RoomLikeHistory:
                tutorialTextureId = TutorialTextureView.TutorialId.RoomLikeHistoryVer198;
                break;
            case TutorialDefine.eTutorialHelp.RoomViewModeNew:
                tutorialTextureId = TutorialTextureView.TutorialId.RoomViewMode;
                break;
            case TutorialDefine.eTutorialHelp.RoomGivePresent:
                tutorialTextureId = TutorialTextureView.TutorialId.RoomGivePresent;
                break;
            case TutorialDefine.eTutorialHelp.RoomVersionUpdate198:
                tutorialTextureId = TutorialTextureView.TutorialId.RoomVersionUpdate198;
                break;
            case TutorialDefine.eTutorialHelp.RoomAddRoom:
                tutorialTextureId = TutorialTextureView.TutorialId.RoomAddRoom;
                break;
            case TutorialDefine.eTutorialHelp.RoomAllReceipt:
                tutorialTextureId = TutorialTextureView.TutorialId.RoomAllReceipt;
                break;
            case TutorialDefine.eTutorialHelp.RoomMyset:
                tutorialTextureId = TutorialTextureView.TutorialId.RoomMyset;
                break;

            // Every type that passes IsTutorialView has a case above, so this exit is reached only
            // if the two lists diverge.
            default:
                yield break;
        }

        _tutorialManager.Init(tutorialTextureId);

        var isEnd = false;

        // Open is called only after loading completes. Trace for RoomShop: the Open callback marks
        // RoomShop finished. If RoomVersionUpdate198 is unfinished, it is started next. Its own
        // callback marks it finished, so on the following pass the chain moves on to add-room or
        // the announcement.
        _tutorialManager.StartLoad(() =>
        {
            _tutorialManager.Open(() =>
            {
                FinishTutorial(type);
                if (IsTutorialView(TutorialDefine.eTutorialHelp.RoomVersionUpdate198))
                {
                    StartCoroutine(StartTutorial(TutorialDefine.eTutorialHelp.RoomVersionUpdate198));
                }
                else if (IsTutorialViewAddRoom())
                {
                    StartCoroutine(StartTutorial(TutorialDefine.eTutorialHelp.RoomAddRoom));
                }
                else
                {
                    StartCoroutine(StartAnnouncementInfo());
                }
            }, null, null);

            // isEnd is set right after Open is called, so this coroutine ends without waiting for
            // the Open callback.
            isEnd = true;
        }, false);

        // Yielding 0 waits one frame between checks of the flag that the load callback sets.
        while (!isEnd)
        {
            yield return 0;
        }
    }

    /// <summary>
    /// Returns true once either StartTutorial or StartAnnouncementInfo has created the shared
    /// manager.
    /// </summary>
    public bool IsTutorialManagerCreate()
    {
        return _tutorialManager != null;
    }
    #endregion

    #region お知らせ
    /// <summary>
    /// Shows the room announcement at most once per announcement ID, and only on the player's own
    /// room view. Each way out deactivates the room mask. The early exits do so immediately; the
    /// shown case does so in the Open callback.
    /// </summary>
    public IEnumerator StartAnnouncementInfo()
    {
        if (SceneManager.instance.GetCurrentViewId() != StageSceneDefine.eViewId.Room_Mine)
        {
            SingletonMonoBehaviour<RoomResourceManager>.instance.roomMask.SetActive(false);
            yield break;
        }
        //IDを見て表示する
        var masterDataMgr = SingletonMonoBehaviour<MasterDataManager>.instance;
        // The result is only checked for null here. A null result ends the chain without showing
        // anything.
        var announcementList = masterDataMgr.masterIndividualTutorial.GetListWithId(20099);
        if (announcementList == null)
        {
            SingletonMonoBehaviour<RoomResourceManager>.instance.roomMask.SetActive(false);
            yield break;
        }
        // Example: with a saved ID of 3 and a current announcement of ID 5 inside its term, the
        // page is shown. Once the Open callback stores 5, later calls skip it.
        int nowSaveId = (int)SingletonMonoBehaviour<LocalData>.instance.roomSaveData.roomAnnouncementInfoID;
        var announcement = masterDataMgr.masterRoomItemAnnouncement.GetItem();
        // CheckMissionReward runs on this exit and after the announcement is shown. It does not
        // run on the two earlier exits.
        if (announcement == null || nowSaveId >= (int)announcement.id || !TimeUtil.IsTermTime(announcement.startTime, announcement.endTime, 0L))
        {
            SingletonMonoBehaviour<RoomResourceManager>.instance.roomMask.SetActive(false);
            RoomController.instance.CheckMissionReward();
            yield break;
        }
        // Creation and sort order match StartTutorial, so whichever coroutine runs first builds
        // the manager.
        if (_tutorialManager == null)
        {
            _tutorialManager = RoomUtil.CreatePrefab(_prefabTutorialManager, _roomPopupGameObject, 0.0f, 0.0f).GetComponent<TutorialTextureManager>();
            _tutorialManager.Create();
            _tutorialManager.SetSortOrder(15000);
        }

        TutorialTextureView.TutorialId tutorialTextureId = TutorialTextureView.TutorialId.RoomAnnouncement;
        _tutorialManager.Init(tutorialTextureId);

        var isEnd = false;

        _tutorialManager.StartLoad(() =>
        {
            _tutorialManager.Open(() =>
            {
                // The ID is saved in the Open callback rather than before opening, so it is
                // recorded only once the Open callback runs.
                SingletonMonoBehaviour<LocalData>.instance.roomSaveData.roomAnnouncementInfoID = announcement.id;
                SingletonMonoBehaviour<LocalData>.instance.roomSaveData.Save();
                RoomController.instance.CheckMissionReward();
                SingletonMonoBehaviour<RoomResourceManager>.instance.roomMask.SetActive(false);
            }, null, null);

            // As in StartTutorial, the coroutine ends once Open has been called, not when the
            // callback runs.
            isEnd = true;
        }, false);

        while (!isEnd)
        {
            yield return 0;
        }
    }
    #endregion

    /// <summary>
    /// With true, the button is enabled and drawn in white with the like sprites. With false, it is
    /// disabled and drawn in gray with the liked sprites. Each sprite is resized after its name
    /// changes.
    /// </summary>
    public void SetEnableLikeButton(bool flag)
    {
        _likeButton.isEnabled = flag;
        var _sprite = _likeButton.gameObject.GetComponent<UISprite>();
        if (flag)
        {
            _likeButtonIcon.spriteName = ICON_NAME_LIKE;
            _likeButtonIcon.color = Define.white;
            ResourcesManager.ResizeUISprite(_likeButtonIcon);
            _likeButtonText.spriteName = TEXT_NAME_LIKE;
            _likeButtonText.color = Define.white;
            ResourcesManager.ResizeUISprite(_likeButtonText);

            _sprite.color = Define.white;
        }
        else
        {
            _likeButtonIcon.spriteName = ICON_NAME_LIKED;
            _likeButtonIcon.color = Define.gray;
            ResourcesManager.ResizeUISprite(_likeButtonIcon);
            _likeButtonText.spriteName = TEXT_NAME_LIKED;
            _likeButtonText.color = Define.gray;
            ResourcesManager.ResizeUISprite(_likeButtonText);

            _sprite.color = Define.gray;
        }
    }

    /// <summary>
    /// Stopping _shopNewAnime is what makes IsShopButtonIconNew return false afterwards.
    /// </summary>
    public void SetDisableShopButtonIconNew()
    {
        _shopNewAnime.Stop();
    }

    /// <summary>
    /// Reports whether _shopNewAnime is currently active.
    /// </summary>
    public bool IsShopButtonIconNew()
    {
        return _shopNewAnime.IsActive();
    }

    /// <summary>
    /// Closes only the most recently opened popup. Returns false when the list is empty or when
    /// that popup refuses to close, and leaves the list unchanged in both cases.
    /// </summary>
    public bool ClosePopup()
    {
        if (_openPopupList.Count <= 0)
        {
            return false;
        }

        var idx = _openPopupList.Count - 1;

        if (!_openPopupList[idx].IsCanClose())
        {
            return false;
        }

        // If the popup being closed is the rename popup's root, its second button is re-enabled
        // and the link is cleared, so the rename popup no longer points to a closed popup.
        if (_popupRename != null && _popupRename.rootPopup != null && _popupRename.rootPopup == _openPopupList[idx])
        {
            _popupRename.rootPopup.SetEnabledButton(Popup.eButtonIndex.SECOND, true);
            _popupRename.rootPopup = null;
        }

        // Close is called before the entry is removed, and the list shrinks by exactly one entry.
        _openPopupList[idx].Close();
        _openPopupList.RemoveAt(idx);

        return true;
    }

    /// <summary>
    /// Removes the top entry without asking IsCanClose and without calling Close. The object is
    /// only deactivated when it no longer appears lower in the list, so a popup pushed twice stays
    /// visible for its remaining entry.
    /// </summary>
    public bool ClosePopupMoment()
    {
        if (_openPopupList.Count <= 0)
        {
            return false;
        }

        var idx = _openPopupList.Count - 1;

        var popup = _openPopupList[idx];
        _openPopupList.RemoveAt(idx);

        if (_openPopupList.IndexOf(popup) < 0)
        {
            popup.gameObject.SetActive(false);
        }

        return true;
    }

    /// <summary>
    /// An empty list counts as closable. Otherwise the answer is whatever the top popup reports,
    /// matching the check ClosePopup makes.
    /// </summary>
    public bool IsCanClose()
    {
        if (_openPopupList.Count <= 0)
        {
            return true;
        }

        var idx = _openPopupList.Count - 1;

        return _openPopupList[idx].IsCanClose();
    }
}
}
