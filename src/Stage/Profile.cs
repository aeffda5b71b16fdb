/*
 * Drives the producer profile screen, either for the player's own account or for another player,
 * as chosen by TempData.profileTemp.IsMyself(). Start sends a profile load request. Its first
 * success initializes the guest setting panel and queues asset bundles. FinishLoad then loads the
 * UI atlases, and InitProfile and ShowProfile build the popups, the leader card and the current
 * page. Arrows and flicks cycle the pages, and the leader or guest edit view is swapped in and out
 * with animations. Friend and profile requests share _isActive, _closePopupTemp and _isReload, and
 * leaving the screen may first upload changed supporter cards.
 */
using UnityEngine;
using System.Collections;
using static Stage.StageSceneDefine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using Cute;

namespace Stage
{
    using static Cute.Toolbox;
    /// <summary>
    /// Inherits view in/out handling from ViewBaseWithInOut. _isViewChange and
    /// _inOutRightAnimation, used throughout, are not declared in this class and come from that
    /// base.
    /// </summary>
    public class Profile : ViewBaseWithInOut
    {

        #region private 定数

        /// <summary>
        /// Sprite name pattern for the rank icon. {0:00} pads the rank to two digits, so
        /// producerRank 3 gives icon_user_rank_03_01 and rank 12 gives icon_user_rank_12_01.
        /// </summary>
        private const string USER_RANK_ICON_L = "icon_user_rank_{0:00}_01";
        /// <summary>
        /// Bundle name for the extra-large card image of selectFriendTemp's card, queued in
        /// AssetBundleLoadBeforeInit. {0} has no padding, so card id 100001 yields
        /// card_100001_xl.unity3d.
        /// </summary>
        private const string CARD_ICON_NAME_XL = "card_{0}_xl.unity3d";

        /// <summary>
        /// Static text that SetDataMyselfInfo formats with the experience still needed for the next
        /// level.
        /// </summary>
        private const StaticText.TextId NEXT_LEVEL_EXP = StaticText.TextId.Profile0026;
        private const StaticText.TextId LEADER_IDOL = StaticText.TextId.Profile0034;

        /// <summary>
        /// Page indicator text that SetPageText formats with the current page and the page count.
        /// </summary>
        private const StaticText.TextId TEXT_PAGES = StaticText.TextId.Common0080;

        /// <summary>
        /// Vertical shift added to the album and commu frames and labels when the master plus row
        /// is shown. SetMasterPlusData applies it at most once per instance, because each
        /// application moves the objects again.
        /// </summary>
        private const float MASTER_PLUS_HEIGHT_OFFSET = -35;

        private const int MAX_PAGE_NUM = 2;
        /// <summary>
        /// Page count used by SetPageText. It matches the three pages in each arrow cycle: info,
        /// status and guest setting.
        /// </summary>
        private const int MAX_PAGE_NUM250 = 3;

        #endregion

        #region private プロパティ

        //  表示中のプロフィールタイプ
        private eProfileType _currentProfileType;

        //  パネル
        [SerializeField] private GameObject _status = null;

        /// <summary>
        /// Info page root, shown only on MYSELF_INFO and FRIEND_INFO. The _status panel is its
        /// counterpart on the status pages.
        /// </summary>
        [SerializeField]
        private GameObject _info = null;

        /// <summary>
        /// Own-profile part of the info page. SetDataMyselfInfo and SetDataFriendInfo each switch
        /// between this and _friendInfo.
        /// </summary>
        [SerializeField]
        private GameObject _myselfInfo = null;

        [SerializeField]
        private GameObject _friendInfo = null;

        //  プロデューサー名
        [SerializeField] private UILabel _labelName = null;
        //  プロデューサー名変更
        [SerializeField]
        private GameObject _buttonEditName = null;

        //  友達申請
        [SerializeField] private UIButton _buttonFriendApply = null;
        //  友達解除
        [SerializeField] private UIButton _buttonFriendRemove = null;
        //  友達申請キャンセル
        [SerializeField] private UIButton _buttonFriendApplyCancel = null;
        //  友達承認待ち
        [SerializeField] private UIButton _buttonFriendApprovalWait = null;
        //  ファン数詳細
        [SerializeField] private UIButton _buttonFanNumDetail = null;

        //  名刺ボタン
        [SerializeField]
        StageButton2D _nameCardButton = null;

        //  名刺テキスト
        [SerializeField]
        UILabel _nameCardLabel = null;

        //  プロフィールテキスト
        [SerializeField]
        UILabel _profileLabel = null;

        //  プロデュースランク名
        [SerializeField] private UILabel _labelRank = null;
        //  プロデュースランクアイコン
        [SerializeField] private UISprite _iconRank = null;

        //  プロデューサーレベル
        [SerializeField] private UILabel _labelLevel = null;
        //  プロデューサー経験値ゲージ
        [SerializeField] private Gauge _gaugeExp = null;
        //  プロデューサー経験値ゲージ表示
        [SerializeField] private UILabel _labelExp = null;
        //  プロデューサーゲームID
        [SerializeField] private UILabel _labelGameId = null;

        //  プロデューサーグループアイコン
        [SerializeField] private UISprite _groupIcon = null;
        //  プロデューサーファン数
        [SerializeField] private UILabel _labelFan = null;
        //  プロデューサーコメント
        [SerializeField] private UILabel _labelComment = null;

        //  プロデューサーファン数　フレンド用
        [SerializeField] private UILabel _labelFanFriend = null;
        //  プロデューサーコメント　フレンド用
        [SerializeField] private UILabel _labelCommentFriend = null;

        //  PRP
        [SerializeField] private UILabel _labelPRP = null;
        //  DEBUT楽曲クリア数
        [SerializeField] private UILabel _labelClearDebut = null;
        //  DEBUT楽曲フルコンボ数
        [SerializeField] private UILabel _labelComboDebut = null;
        //  REGULAR楽曲クリア数
        [SerializeField] private UILabel _labelClearRegular = null;
        //  REGULAR楽曲フルコンボ数
        [SerializeField] private UILabel _labelComboRegular = null;
        //  PRO楽曲クリア数
        [SerializeField] private UILabel _labelClearPro = null;
        //  PRO楽曲フルコンボ数
        [SerializeField] private UILabel _labelComboPro = null;
        //  MASTER楽曲クリア数
        [SerializeField] private UILabel _labelClearMaster = null;
        //  MASTER楽曲フルコンボ数
        [SerializeField] private UILabel _labelComboMaster = null;

        /// <summary>
        /// Master plus clear and full combo counts. They are filled only when
        /// GameDefine.MASTER_PLUS_ENABLE is true.
        /// </summary>
        [SerializeField] private UILabel _labelClearMasterPlus = null;
        [SerializeField] private UILabel _labelComboMasterPlus = null;

        /// <summary>
        /// Master plus header and ribbon, which SetMasterPlusData shows or hides together.
        /// </summary>
        [SerializeField] private GameObject _objMasterPlusText = null;
        [SerializeField] private GameObject _objMasterPlusRibbon = null;

        /// <summary>
        /// Album and commu frames and labels below the score rows. They move down by
        /// MASTER_PLUS_HEIGHT_OFFSET when the master plus row appears.
        /// </summary>
        [SerializeField] private GameObject _objAlbumFrame = null;
        [SerializeField] private GameObject _objCommuFrame = null;

        [SerializeField] private GameObject _objAlbumText = null;
        [SerializeField] private GameObject _objCommuText = null;


        [SerializeField] private UILabel _labelAlbum = null;
        [SerializeField] private UILabel _labelCommu = null;

        /// <summary>
        /// Page indicator label. SetPageText returns without doing anything when it is not
        /// assigned.
        /// </summary>
        [SerializeField]
        private UILabel _pageLabel = null;

        /// <summary>
        /// Prefab and parent for the single leader card icon that CreateLeaderCard instantiates.
        /// </summary>
        [SerializeField]
        GameObject _prefabCardIcon = null;

        [SerializeField]
        GameObject _parentCardIcon = null;

        /// <summary>
        /// Creates, opens and closes every popup on this screen. Its activePopupType drives the
        /// cancel and OS back key handling.
        /// </summary>
        [SerializeField]
        ProfilePopupManager _popupManager = null;

        /// <summary>
        /// Raises the flick events that InitProfile binds to the two arrow handlers.
        /// </summary>
        [SerializeField]
        FlickManager _flickManager = null;

        /// <summary>
        /// Emblem display with its own detail popup; callers check it for null. Its
        /// profilePopupFlag is raised while the message or apply popup is open.
        /// </summary>
        [SerializeField]
        EmblemDetail _emblemDetail = null;

        /// <summary>
        /// Holder for the name card button. It is shown for friends; for the own profile it is
        /// shown only when NameCardDefine.VER_250_ENABLE is false.
        /// </summary>
        [SerializeField]
        GameObject _switchButtonObj = null;

        /// <summary>
        /// Guest setting page, initialized on the first successful profile load. Its
        /// guestSettingData holds the leader and supporter cards edited on this screen and uploaded
        /// on exit.
        /// </summary>
        [SerializeField]
        ProfileGuestSetting _guestSetting = null;

        //編集ボタン
        [SerializeField]
        StageButton2D _buttonLeaderSetting = null;

        //センターアイドル設定の文言
        [SerializeField]
        UILabel _labelLeaderIdol = null;

        /// <summary>
        /// Prefab for the leader or guest edit view. CreateGuestSettingMemberEdit instantiates it
        /// into _guestSettingMemberEdit the first time either setting button is pressed.
        /// </summary>
        [SerializeField]
        GameObject _prefabGuestSettingMemberEdit = null;

        ProfileGuestSettingMemberEdit _guestSettingMemberEdit = null;

        /// <summary>
        /// Provides card thumbnail indexes while loading, is passed to the guest setting and edit
        /// views, and has its lists unloaded in EndView.
        /// </summary>
        [SerializeField]
		MemberCardDownloadManager _memberCardDownloadManager = null;

        /// <summary>
        /// Tutorial prefab. When it is assigned, InitTutorialManager instantiates it as a child on
        /// each tutorial init.
        /// </summary>
        [SerializeField]
        GameObject _tutorialManagerPrefab = null;
        TutorialTextureManager _tutorialManager;
        /// <summary>
        /// Records, per tutorial type, whether that tutorial is on screen. OnPushOsBackKey ignores
        /// the key while any entry is true.
        /// </summary>
        Dictionary<TutorialDefine.eTutorialHelp, bool> _isTutorial = new Dictionary<TutorialDefine.eTutorialHelp, bool>();

        [SerializeField]
        protected GameObject[] _UISpritesObject = null;

        /// <summary>
        /// Leader card icon. CreateLeaderCard creates it once and ChangeLeaderCard updates it in
        /// place.
        /// </summary>
        CardIcon _cardIcon = null;

        /// <summary>
        /// Page to return to when the edit view closes. It is saved when entering
        /// MYSELF_GUEST_EDIT, then restored and reset to NONE on the way back.
        /// </summary>
        private Profile.eProfileType _beforeProfileType;

        /// <summary>
        /// Exposes the lazily created edit view. It is null until the leader or guest setting
        /// button is first pressed.
        /// </summary>
        public ProfileGuestSettingMemberEdit guestSettingMemberEdit
        {
            get { return this._guestSettingMemberEdit; }
        }

        /// <summary>
        /// False until the first ShowProfile. It decides whether a successful profile load runs the
        /// one-time init and asset loading or only refreshes the page.
        /// </summary>
        bool _isInited = false;

        #endregion

        #region private変数

        /// <summary>
        /// Popup that the pending request will close. Button handlers set it before sending, and
        /// the success and result callbacks read it.
        /// </summary>
        Popup _closePopupTemp = null;

        /// <summary>
        /// Set after a friend action succeeds. The next OnPushCancelButton reloads the profile from
        /// the server and clears it.
        /// </summary>
        bool _isReload = false;

        /// <summary>
        /// Keeps SetMasterPlusData from applying the position offset more than once; Start resets
        /// it.
        /// </summary>
        bool _isSetMasterPlus = false;

        /// <summary>
        /// Name and comment as sent to the server. The success callbacks copy these into the work
        /// user data.
        /// </summary>
        string tempName = string.Empty;
        string tempComment = string.Empty;
        #endregion

        /// <summary>
        /// False while a rename, comment or friend request is in flight. Each Start...Api coroutine
        /// sends nothing while it is false, and OnPushOsBackKey ignores the key. The popup close
        /// callbacks set it back to true, as does the friend request failure callback.
        /// </summary>
        bool _isActive = true;

        /// <summary>
        /// Input field of the popup that sent the last request. It is disabled during the request
        /// and re-enabled once the popup has closed.
        /// </summary>
        UIInput _tempUIinput;

        #region 開始

        /// <summary>
        /// Both branches start the same profile load and do not wait for it; its success callback
        /// continues initialization. Only the own profile sets the group icon, shows the emblem
        /// edit and leader setting buttons, and adds MemberManager.
        /// </summary>
        private void Start()
        {
            this._isSetMasterPlus = false;

            this.SetTitleBar();
            this.Init();
            var md = MasterDataManager.instance;
            if (TempData.instance.profileTemp.IsMyself())
            {
                StartCoroutine(StartProfileLoadApi((int)TempData.instance.profileTemp.viewerId));

                //	自分情報はスタティック
                //  グループアイコン読み込み
                var accountData = LocalData.instance.accountData;
                accountData.Load();
                // The group id is formatted to two digits, so groupId 7 gives icon_group_07.
                this._groupIcon.spriteName = string.Format("icon_group_{0:D2}", accountData.groupId);

                // エンブレム編集ボタンを表示
                if (_emblemDetail != null)
                {
                    _emblemDetail.SetActiveGoEmblemButton(true);
                    _emblemDetail.SetActiveOpenDetailButton(false);
                }

                //	センターあいどる設定
                this._buttonLeaderSetting.gameObject.SetActive(true);

                this._labelLeaderIdol.text = md.GetStaticText(LEADER_IDOL);

                this.gameObject.AddComponent<MemberManager>();

            }
            else
            {
                StartCoroutine(StartProfileLoadApi((int)TempData.instance.profileTemp.viewerId));

                // エンブレム編集ボタンを非表示
                if (_emblemDetail != null)
                {
                    _emblemDetail.SetActiveGoEmblemButton(false);
                    _emblemDetail.SetActiveOpenDetailButton(true);
                }

                //	センターあいどる設定
                this._buttonLeaderSetting.gameObject.SetActive(false);
            }


            this._profileLabel.text = md.GetStaticText(StaticText.TextId.Profile0001);
            this._nameCardLabel.text = md.GetStaticText(StaticText.TextId.NameCard0001);
        }
        #endregion

        /// <summary>
        /// Queues every asset bundle the screen needs and starts the scene load; the load-finished
        /// override FinishLoad continues from there. It must run after _guestSetting.Init, because
        /// the friend branch reads guestSettingData for the guest card thumbnails.
        /// </summary>
        private void AssetBundleLoadBeforeInit()
        {
            var sceneMng = SceneManager.instance;

            var emblemdm = EmblemDownloadManager.instance;
            // Emblem loading is prepared first so that the AddLoadEmblem calls below collect into
            // emblemdm.loadAssetNameList, which is handed to the scene loader at the end.
            emblemdm.prepareLoad(EmblemDefine.IconSize.Size_L);

            if (!TempData.instance.profileTemp.IsMyself())
            {
                sceneMng.AddLoadResource("atlas_friend.unity3d");
                var emblemId = TempData.instance.selectFriendTemp.emblemId;
                emblemdm.AddLoadEmblem(emblemId, EmblemDefine.IconSize.Size_L);
                emblemdm.AddLoadEmblem(emblemId, EmblemDefine.IconSize.Size_S);
                // Besides the friend's own emblem at both sizes, a fixed emblem id is queued at
                // small size.
                emblemdm.AddLoadEmblem(1000001, EmblemDefine.IconSize.Size_S);
                //	ゲストかいどるカード
                for (int i = 1; i < 5; i++)
                {
                    // The loop index runs from 1 to 4 and is cast to eAttributeType, so one small
                    // thumbnail is queued per attribute slot. Card id 42 would give
                    // card_000042_s.unity3d.
                    int cardId = (int)this._guestSetting.guestSettingData.GetSupportIdolWorkCardData((GameDefine.eAttributeType)i).GetCardId();
                    string filename = string.Format("card_{0:D6}_s.unity3d", cardId);
                    sceneMng.AddLoadResource(filename);
                }

                // Friends always get the name card holder. SetNameCardButton then disables the
                // button when the friend has no name card id.
                this._switchButtonObj.SetActive(true);
                this.SetNameCardButton();

            }
            else
            {
                //	チュートリアル初期化
                if (IsTutorialView(TutorialDefine.eTutorialHelp.Profile))
                {
                    // Only one tutorial is prepared here. If the profile tutorial is pending,
                    // OnEndInAnimation prepares the guest setting tutorial later, from the first
                    // tutorial's close callback.
                    InitTutorialManager(TutorialTextureView.TutorialId.OtherProfileTop, TutorialDefine.eTutorialHelp.Profile);
                }
                else if (IsTutorialView(TutorialDefine.eTutorialHelp.ProfileGuestSetting))
                {
                    InitTutorialManager(TutorialTextureView.TutorialId.OtherProfileGuestSetting, TutorialDefine.eTutorialHelp.ProfileGuestSetting);
                }
               
                // The own emblem is queued at large size only.
                var worktemp = WorkDataManager.instance.userData.userData;
                emblemdm.AddLoadEmblem(worktemp.emblemId, EmblemDefine.IconSize.Size_L);

                var memberResource = MemberResourceController.Instance;
                var memberTemp = TempData.instance.memberTemp;
                // Card ids already queued, so a card shared by several members is queued only
                // once.
                var cardIdList = new List<int>();

				// Thumbnails are collected only when the download manager is assigned. The cursor
				// animation bundles below are queued either way.
				if (_memberCardDownloadManager != null)
				{
					//	カードのサムネイルを削え
					foreach (var memberKVP in WorkDataManager.instance.cardData.GetAllMemberKeyValuePairList())
					{
						if (!cardIdList.Contains((int)memberKVP.Value.GetCardId()))
						{
							// CalcIndex turns the card id into an index. The thumbnail is queued,
							// and the id recorded, only when memberTemp.CheckIndexList returns
							// false for that index.
							int cIndex = _memberCardDownloadManager.CalcIndex((int)memberKVP.Value.GetCardId(), 0);
							if (!memberTemp.CheckIndexList(cIndex))
							{
								//	差分リソース
								string filename = string.Format("card_{0:D6}_s.unity3d", memberKVP.Value.GetCardId());
								//	サムネイルは追加
								memberResource.AddLoadResourceList(filename);

								cardIdList.Add((int)memberKVP.Value.GetCardId());
							}

							// For a card whose evolution id is 0, the index built from the series
							// id is checked too. The same card id thumbnail is queued when
							// CheckIndexList returns false for it.
							if ((int)memberKVP.Value.GetEvolutionId() == 0)
							{
								//	進化前は時限進化中の可能性
								cIndex = _memberCardDownloadManager.CalcIndex((int)memberKVP.Value.GetSeriesId(), 0);
								if (!memberTemp.CheckIndexList(cIndex))
								{
									//	差分リソース
									string filename = string.Format("card_{0:D6}_s.unity3d", memberKVP.Value.GetCardId());
									//	サムネイルは追加
									memberResource.AddLoadResourceList(filename);

									cardIdList.Add((int)memberKVP.Value.GetCardId());
								}
							}
						}
					}
				}

				//	エモを削え
				memberResource.AddLoadResourceList("anime_fl_cmn_henseicursor_00.unity3d");
				memberResource.AddLoadResourceList("anime_fl_cmn_henseidowncursor_00.unity3d");
				memberResource.AddLoadResourceList("anime_fl_cmn_henseiupcursor_00.unity3d");

				// Registers the whole member resource list in one call, after all the additions
				// above.
				memberResource.RegistLoadResourceList();

                //	1.4.0：名刺画面から戻ってくると、名刺ボタンが消える不具合を修正
                SingletonMonoBehaviour<TempData>.instance.nameCardTempData.CheckEnableV250();

                // With VER_250_ENABLE the own profile hides the name card holder. Otherwise it is
                // shown and bound the same way as for friends.
                if (NameCardDefine.VER_250_ENABLE)
                {
                    _switchButtonObj.SetActive(false);
                }
                else
                {
                    _switchButtonObj.SetActive(true);
                    this.SetNameCardButton();
                }
            }

            sceneMng.AddLoadResource("atlas_detail.unity3d");
            sceneMng.AddLoadResource("atlas_member.unity3d");
            sceneMng.AddLoadResource("atlas_profile.unity3d");
            sceneMng.AddLoadResource("atlas_cardiconcommon.unity3d");
            // The XL card of selectFriendTemp.cardData is queued for both viewers.
            // CreateLeaderCard later shows that same card.
            sceneMng.AddLoadResource(string.Format(CARD_ICON_NAME_XL, TempData.instance.selectFriendTemp.cardData.GetCardId()));

			sceneMng.AddLoadResources(emblemdm.loadAssetNameList);

			// Loading starts only after every name is queued, including the emblem names collected
			// above.
			sceneMng.StartLoad();
        }
        #region チュートリアル
        /// <summary>
        /// Prepares a tutorial without showing it. When the prefab is set, a new manager is
        /// instantiated on each call; otherwise the existing _tutorialManager is used. The guest
        /// setting tutorial passes false as StartLoad's second argument and the others pass true,
        /// and endCallback is handed to StartLoad. The showing flag stays false until OpenTutorial.
        /// </summary>
        private void InitTutorialManager(TutorialTextureView.TutorialId id, TutorialDefine.eTutorialHelp type, System.Action endCallback = null)
        {
            if (_tutorialManagerPrefab != null)
            {
                _tutorialManager = NGUITools.AddChild(base.gameObject, _tutorialManagerPrefab).GetComponent<TutorialTextureManager>();
                _tutorialManager.Create();
            }
            _tutorialManager.Init(id);
            if (type == TutorialDefine.eTutorialHelp.ProfileGuestSetting)
            {
                _tutorialManager.StartLoad(endCallback, false);
            }
            else
            {
                _tutorialManager.StartLoad(endCallback, true);
            }

            SetIsTutorialFlag(type, false);
        }

        /// <summary>
        /// Shows the prepared tutorial, marks it finished and saves local data at once, so
        /// IsTutorialView returns false for it from then on. The showing flag stays true until the
        /// close callback clears it and runs callback. Does nothing when no manager exists.
        /// </summary>
        private void OpenTutorial(TutorialDefine.eTutorialHelp type, System.Action callback = null)
        {
            if (_tutorialManager != null)
            {
                _tutorialManager.FinishLoad();
                _tutorialManager.Open(() =>
                {
                    SetIsTutorialFlag(type, false);
                    if (callback != null)
                    {
                        callback();
                    }
                });
                LocalData.instance.tutorialData.SetTutorialFinish(type, true);
                LocalData.instance.tutorialData.Save();
                
                SetIsTutorialFlag(type, true);
            }
        }

        /// <summary>
        /// チュートリアルを表示するか
        /// </summary>
        protected bool IsTutorialView(TutorialDefine.eTutorialHelp type)
        {
            // IsTutorialFinish returns true once the tutorial has been seen, so this returns true
            // only for tutorials not yet finished.
            return !(bool)LocalData.instance.tutorialData.IsTutorialFinish(type);
        }

        /// <summary>
        /// チュートリアル表示中フラグの設定
        /// </summary>
        private void SetIsTutorialFlag(TutorialDefine.eTutorialHelp type, bool isTutorial)
        {
            // Adds the key on first use, so tutorial types need no registration in advance.
            if (_isTutorial.ContainsKey(type))
            {
                _isTutorial[type] = isTutorial;
            }
            else
            {
                _isTutorial.Add(type, isTutorial);
            }
        }
        #endregion
        /// <summary>
        /// シーン画像ロード終了通知	シーン共通
        /// </summary>
        public override void FinishLoad()
        {
			// Emblem textures are loaded from the finished bundles before the atlases. The friend
			// atlas is added only for other players, matching the bundle queued in
			// AssetBundleLoadBeforeInit. InitProfile runs from the atlas load callback, so the
			// pages are built only after the atlases are loaded.
			SingletonMonoBehaviour<EmblemDownloadManager>.instance.LoadTextureObjects();

            List<string> atlas = new List<string>();
            atlas.Add("Atlas/Profile/Profile");
            atlas.Add("Atlas/Member/Member");
            atlas.Add("Atlas/Detail/Detail");
            atlas.Add("Atlas/CardIconCommon/CardIconCommon");

            if(!TempData.instance.profileTemp.IsMyself())
            {
                atlas.Add("Atlas/Friend/Friend");
            }

            SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlasList(atlas, delegate () {
                InitProfile();
            });
        }

        /// <summary>
        /// Builds the atlas list by the same IsMyself rule as FinishLoad, so the unload receives
        /// exactly the names that were loaded, then continues with the base fade-in handling.
        /// </summary>
        public override void FinishLoadFadeIn()
        {
            List<string> atlas = new List<string>();
            atlas.Add("Atlas/Profile/Profile");
            atlas.Add("Atlas/Member/Member");
            atlas.Add("Atlas/Detail/Detail");
            atlas.Add("Atlas/CardIconCommon/CardIconCommon");

            if(!TempData.instance.profileTemp.IsMyself())
            {
                atlas.Add("Atlas/Friend/Friend");
            }
            SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlasList(atlas);
            base.FinishLoadFadeIn();
        }

        #region プロフィール初期化
        /// <summary>
        /// Runs once the atlases are ready. Switching the GameObject off and on makes Unity run
        /// OnDisable and OnEnable again on this object and its children. A page requested through
        /// profileTemp is taken and reset to NONE, so it applies to this opening only. With NONE,
        /// ShowProfile picks the info page for the current viewer.
        /// </summary>
        private void InitProfile()
        {
            this.gameObject.SetActive(false);
            this.gameObject.SetActive(true);

            this._currentProfileType = eProfileType.NONE;

            //  左フリックしたら
            this._flickManager._onFlickNext += this.OnPushButtonLeftArrow;
            //  右フリックしたら
            this._flickManager._onFlickPrev += this.OnPushButtonRightArrow;

            var temp = TempData.instance;
            if (temp.profileTemp.openProfileType != eProfileType.NONE)
            {
                this._currentProfileType = temp.profileTemp.openProfileType;
                temp.profileTemp.openProfileType = eProfileType.NONE;
            }
            this.ShowProfile();
        }
        #endregion

        /// <summary>
        /// The title bar scene-in animation starts together with the base view start.
        /// </summary>
        public override void StartViewProcess()
        {
            base.StartViewProcess();
            SceneManager.instance.PlayTitleBarSceneInAnimation();
        }

        /// <summary>
        /// 遷移IN終了
        /// </summary>
        public override void OnEndInAnimation()
        {
            base.OnEndInAnimation();
            
            // Tutorials appear only on the own profile, after the view has animated in. If the
            // profile tutorial is pending it opens first, and its close callback prepares and then
            // opens the guest setting tutorial. If only the guest setting tutorial is pending, the
            // one prepared in AssetBundleLoadBeforeInit is opened directly.
            if (TempData.instance.profileTemp.IsMyself())
            {
                if (IsTutorialView(TutorialDefine.eTutorialHelp.Profile))
                {
                    OpenTutorial(TutorialDefine.eTutorialHelp.Profile, () => {
                        if (IsTutorialView(TutorialDefine.eTutorialHelp.ProfileGuestSetting))
                        {
                            InitTutorialManager(TutorialTextureView.TutorialId.OtherProfileGuestSetting, TutorialDefine.eTutorialHelp.ProfileGuestSetting, () =>
                            {
                                OpenTutorial(TutorialDefine.eTutorialHelp.ProfileGuestSetting);
                            });
                        }
                    });
                }
                else if (IsTutorialView(TutorialDefine.eTutorialHelp.ProfileGuestSetting))
                {
                    OpenTutorial(TutorialDefine.eTutorialHelp.ProfileGuestSetting);
                }
            }
        }

        /// <summary>
        /// 表示終了を通知される
        /// </summary>
        private void FirstShowFinish()
        {
            // Hands StartLoadFadeOut to the timer helper with 0.5. It is called only from the
            // first ShowProfile.
            NGUISurpport.Timer(this, 0.5f, SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut);
        }

        /// <summary>
        /// タイトルバースタティックテキスト設定
        /// </summary>
        private void SetTitleBar()
        {
            // The title is the same for both viewers, and the explanation text differs between own
            // and other profiles. It is also called when returning from the edit view.
            SceneManager.instance.SetTitleBarTitle(MasterDataManager.instance.GetStaticText(StaticText.TextId.Profile0001));
            if (TempData.instance.profileTemp.IsMyself())
            {
                SceneManager.instance.SetTitleBarExplain(MasterDataManager.instance.GetStaticText(StaticText.TextId.Profile0002));
            }
            else
            {
                SceneManager.instance.SetTitleBarExplain(MasterDataManager.instance.GetStaticText(StaticText.TextId.Profile0010));
            }
        }

        /// <summary>
        /// 遷移OUT通知
        /// </summary>
        public override void PrepareEndView()
        {
            // _isViewChange turns repeated exit requests into no-ops. For the own profile with
            // changed guest data, the supporter cards are uploaded first and
            // OnFinishUpdateSupportersApi runs from the success callback. Otherwise the exit
            // animation starts immediately.
            if (_isViewChange) return;

            _isViewChange = true;

            if (TempData.instance.profileTemp.IsMyself() && this._guestSetting.guestSettingData.isChangeData())
            {
                StartCoroutine(this.UpdateSupportersApi());
            }
            else
            {
                this.OnFinishUpdateSupportersApi();
            }
        }

        /// <summary>
        /// センター、ゲストさん情報更新
        /// </summary>
        private void OnFinishUpdateSupportersApi()
        {
            // Picks the exit animation. From the edit view, that view animates out and then calls
            // EndView. Otherwise the right-side animation plays with EndView as its out callback,
            // and without that animation EndView runs at once. The header title out animation
            // starts in every case.
            switch (this._currentProfileType)
            {
                case eProfileType.MYSELF_GUEST_EDIT:
                    if (this._guestSettingMemberEdit != null) this._guestSettingMemberEdit.StartViewOutAnimation(this.EndView);
                    break;
                default:
                    if (this._inOutRightAnimation != null)
                    {
                        this._inOutRightAnimation.SetOutCallBack(new EventDelegate(this.EndView));
                        this._inOutRightAnimation.PlayOutAnimation(true);
                    }
                    else
                    {
                        this.EndView();
                    }
                    break;
            }

            SceneManager.instance.PlayHeaderTitleOutAnimation();
        }

        /// <summary>
        /// Cleanup after the base view end. It saves the edit view's sort data if the view was
        /// created, releases the temporary member resources, resets memberTemp and the download
        /// manager's lists, and destroys the EmblemDownloadManager component.
        /// </summary>
        protected override void EndView()
        {
            base.EndView();
            if(this._guestSettingMemberEdit != null)
            {
                this._guestSettingMemberEdit.SaveSortData();
            }
            MemberResourceController.Instance.ReleaseLoadTemporaryList();
            TempData.instance.memberTemp.Reset();
			_memberCardDownloadManager.UnloadDeleteList();
			_memberCardDownloadManager.UnloadInstansDeleteLest();
            Destroy(EmblemDownloadManager.instance);
        }
        

        /// <summary>
        /// Enables the name card button and rebinds its click to OnPushNameCardButton; clearing
        /// onClick first keeps repeated calls from stacking handlers. For another player whose
        /// nameCardId is null or empty, the button is disabled. Returns early when the button is
        /// not assigned.
        /// </summary>
        private void SetNameCardButton()
        {
            if (this._nameCardButton == null)
            {
                return;
            }
            this._nameCardButton.isEnabled = true;

            EventDelegate ed = new EventDelegate(this, "OnPushNameCardButton");
            this._nameCardButton.onClick.Clear();
            this._nameCardButton.onClick.Add(ed);

            if (TempData.instance.profileTemp.IsMyself() == false)
            {
                var id = (string)TempData.instance.selectFriendTemp.nameCardId;
                if (string.IsNullOrEmpty(id))
                {
                    this._nameCardButton.isEnabled = false;
                }
            }
        }

        #region プロフィール取得
        /// <summary>
        ///  プロフィール取得
        /// </summary>
        /// <param name="viewerId"></param>
        private IEnumerator StartProfileLoadApi(int viewerId)
        {
            // Sends the profile request for viewerId and waits for the network coroutine. It runs
            // at start and again for reloads after friend actions or certain result codes. The
            // success callback uses _isInited to tell the first load from a reload.
            ProfileLoadTask task = new ProfileLoadTask();
            task.SetParameter(viewerId);
            yield return StartCoroutine(NetworkManager.Connect(task
                , CallbackSuccessProfileLoadApi
                , CallbackFailureProfileLoadApi
                , CallbackResultProfileLoadApi
            ));
        }

        /// <summary>
        /// 成功
        /// </summary>
        /// <param name="result"></param>
        private void CallbackSuccessProfileLoadApi(NetworkTask.ResultCode result)
        {
            //  初回は初期化とリソース読み込み
            if (!this._isInited)
            {
                // On the first success, the guest setting panel is initialized and its guest
                // button wired before AssetBundleLoadBeforeInit, which reads guestSettingData.
                // Later successes only rebuild the current page with ShowProfile.
                this._guestSetting.Init(TempData.instance.profileTemp.IsMyself(), this._memberCardDownloadManager, this._popupManager, this);
                this._guestSetting.callbackPushGuestSettingButton = this.OnPushGuestSettingButton;
                this.AssetBundleLoadBeforeInit();

            }
            else
            {
                this.ShowProfile();
            }
        }
        /// <summary>
        /// 失敗
        /// </summary>
        /// <param name="error"></param>
        private void CallbackFailureProfileLoadApi(NetworkTask.ResultCode error)
        {
        }
        /// <summary>
        /// リザルト
        /// </summary>
        /// <param name="code"></param>
        private void CallbackResultProfileLoadApi(int code)
        {
            // Any result code from the profile load opens the error popup with a callback that
            // changes to the home view.
            this._popupManager.OpenErrorResultPopup(code, () =>
                {
                    SceneManager.instance.ChangeView(eViewId.Home);
                }
            );
        }
        #endregion

        #region プロデューサー名変更
        /// <summary>
        /// プロデューサー名変更
        /// </summary>
        /// <param name="name"></param>
        private IEnumerator StartProfileRenameApi(string name)
        {
            // Sends only when no other request is in flight. The input field and _isActive stay
            // locked until a callback closes the popup. When _isActive is already false, the
            // coroutine ends without sending.
            if (_isActive)
            {
                if (_tempUIinput != null)
                {
                    _tempUIinput.enabled = false;
                }
                this._isActive = false;
                ProfileRenameTask task = new ProfileRenameTask();
                task.SetParameter(name);
                yield return StartCoroutine(NetworkManager.Connect(task
                    , CallbackSuccessProfileRenameApi
                    , CallbackFailureProfileRenameApi
                    , CallbackResultProfileRenameApi
                ));
            }
        }
        /// <summary>
        /// 成功
        /// </summary>
        /// <param name="result"></param>
        private void CallbackSuccessProfileRenameApi(NetworkTask.ResultCode result)
        {
            //プロフィール情報のnameを更新。
            UpdateName(tempName);
            // Work user data is updated first. The rename popup is then closed with a callback
            // that unlocks input and opens the success popup, and ShowProfile refreshes the labels
            // from the updated data right away.
            _closePopupTemp.SetCallbackFuncAfterClosingPopup(() =>
            {
                if (_tempUIinput != null)
                {
                    _tempUIinput.enabled = true;
                }
                this._isActive = true;
                this._popupManager.Open(FriendListPopupManager.ePopupType.RENAME_SUCCESS);
            });
            _closePopupTemp.Close();
            this.ShowProfile();
        }
        /// <summary>
        /// 失敗
        /// </summary>
        /// <param name="error"></param>
        private void CallbackFailureProfileRenameApi(NetworkTask.ResultCode error)
        {
        }
        /// <summary>
        /// リザルト
        /// </summary>
        /// <param name="code"></param>
        private void CallbackResultProfileRenameApi(int code)
        {
            // For a server result code, the popup closes; after closing, input is unlocked and the
            // error popup for that code is shown. The name in work data is left unchanged.
            _closePopupTemp.SetCallbackFuncAfterClosingPopup(() =>
                {
                    if (_tempUIinput != null)
                    {
                        _tempUIinput.enabled = true;
                    }
                    this._isActive = true;
                    this._popupManager.OpenErrorResultPopup(code, null);
                });
            _closePopupTemp.Close();
        }
        /// <summary>
        /// プロフィール情報のnameを更新
        /// </summary>
        /// <param name="name">更新する名前</param>
        void UpdateName(string name)
        {
            // Changes only local work data. The request has already succeeded when this runs.
            WorkDataManager.instance.userData.userData.userName = name;
        }
        #endregion

        #region 自己紹介コメント編集
        /// <summary>
        /// 自己紹介コメント変更
        /// </summary>
        /// <param name="comment"></param>
        private IEnumerator StartProfileCommentApi(string comment)
        {
            // Same lock pattern as the rename request: _isActive is cleared and the input disabled
            // before sending, and both are restored in the popup close callbacks.
            if (_isActive)
            {
                this._isActive = false;
                if (_tempUIinput != null)
                {
                    _tempUIinput.enabled = false;
                }
                ProfileCommentTask task = new ProfileCommentTask();
                task.SetParameter(comment);
                yield return StartCoroutine(NetworkManager.Connect(task
                    , CallbackSuccessProfileCommentApi
                    , CallbackFailureProfileCommentApi
                    , CallbackResultProfileCommentApi
                ));
            }
        }
        /// <summary>
        /// 成功
        /// </summary>
        /// <param name="result"></param>
        private void CallbackSuccessProfileCommentApi(NetworkTask.ResultCode result)
        {
            // Same order as the rename success: store tempComment, close the popup with the unlock
            // and success-popup callback, then refresh the page.
            UpdateComment(tempComment);
            _closePopupTemp.SetCallbackFuncAfterClosingPopup(() =>
            {
                this._isActive = true;
                if (_tempUIinput != null)
                {
                    _tempUIinput.enabled = true;
                }
                this._popupManager.Open(FriendListPopupManager.ePopupType.EDIT_COMMENT_SUCCESS);
            });
            _closePopupTemp.Close();
            this.ShowProfile();
        }
        /// <summary>
        /// 失敗
        /// </summary>
        /// <param name="error"></param>
        private void CallbackFailureProfileCommentApi(NetworkTask.ResultCode error)
        {
        }
        /// <summary>
        /// リザルト
        /// </summary>
        /// <param name="code"></param>
        private void CallbackResultProfileCommentApi(int code)
        {
            // The comment in work data stays unchanged, and the error popup for the code appears
            // after the edit popup has closed.
            _closePopupTemp.SetCallbackFuncAfterClosingPopup(() =>
            {
                this._isActive = true;
                if (_tempUIinput != null)
                {
                    _tempUIinput.enabled = true;
                }
                this._popupManager.OpenErrorResultPopup(code, null);
            });
            _closePopupTemp.Close();
        }
        /// <summary>
        /// プロフィール情報のcommentを更新
        /// </summary>
        /// <param name="comment"></param>
        void UpdateComment(string comment)
        {
            WorkDataManager.instance.userData.userData.comment = comment;
        }
        #endregion

        #region フレンドへのメッセージ送信
        /// <summary>
        /// フレンドへのメッセージ送信
        /// </summary>
        /// <param name="comment">一言コメント</param>
        /// <param name="popup">実行後に操作するpopup</param>
        private IEnumerator StartFriendCommentSendApi(string comment, Popup popup)
        {
            // Stores the popup to close, then posts the message to selectFriendTemp.viewer_id, the
            // player currently shown.
            if (_isActive)
            {
                if (_tempUIinput != null)
                {
                    _tempUIinput.enabled = false;
                }

                this._isActive = false;
                this._closePopupTemp = popup;
                FriendCommentSendTask task = new FriendCommentSendTask();
                int friend_id = (int)TempData.instance.selectFriendTemp.viewer_id;
                task.SetParameter(friend_id, comment);
                yield return StartCoroutine(NetworkManager.Connect(task
                    , CallbackSuccessCommentSendApi
                    , CallbackFailureCommentSendApi
                    , CallbackResultCommentSendApi
                ));
            }
        }
        /// <summary>
        /// 成功
        /// </summary>
        /// <param name="result"></param>
        private void CallbackSuccessCommentSendApi(NetworkTask.ResultCode result)
        {
            // Completion closes the stored popup, re-enables input and clears the emblem popup
            // flag.
            FriendCommentSendApiComplate(_closePopupTemp);
        }
        /// <summary>
        /// 失敗
        /// </summary>
        /// <param name="error"></param>
        private void CallbackFailureCommentSendApi(NetworkTask.ResultCode error)
        {
        }
        /// <summary>
        /// リザルト
        /// </summary>
        /// <param name="code"></param>
        private void CallbackResultCommentSendApi(int code)
        {
            // After the send popup closes, input is unlocked and the error popup for the code is
            // shown.
            _closePopupTemp.SetCallbackFuncAfterClosingPopup(() =>
            {
                if (_tempUIinput != null)
                {
                    _tempUIinput.enabled = true;
                }
                this._isActive = true;
                this._popupManager.OpenErrorResultPopup(code, null);
            });
            _closePopupTemp.Close();
        }
        #endregion

        #region フレンド削除
        /// <summary>
        /// フレンド削除
        /// </summary>
        /// <param name="popup">実行後に操作するpopup</param>
        private IEnumerator StartFriendDeleteApi(Popup popup)
        {
            // Same guard and popup handling as the other friend actions. The target is
            // selectFriendTemp.viewer_id.
            if (_isActive)
            {
                this._isActive = false;
                this._closePopupTemp = popup;
                FriendDeleteTask task = new FriendDeleteTask();
                int friend_id = (int)TempData.instance.selectFriendTemp.viewer_id;
                task.SetParameter(friend_id);
                yield return StartCoroutine(NetworkManager.Connect(task
                    , CallbackSuccessFriendDeleteApi
                    , CallbackFailureFriendDeleteApi
                    , CallbackResultFriendDeleteApii
                ));
            }
        }
        /// <summary>
        /// 成功
        /// </summary>
        /// <param name="result"></param>
        private void CallbackSuccessFriendDeleteApi(NetworkTask.ResultCode result)
        {
            // On success the popup closes after a delay and a reload is scheduled for the next
            // cancel.
            FriendDeleteApiComplate(_closePopupTemp);
        }
        /// <summary>
        /// 失敗
        /// </summary>
        /// <param name="error"></param>
        private void CallbackFailureFriendDeleteApi(NetworkTask.ResultCode error)
        {
        }
        /// <summary>
        /// リザルト
        /// </summary>
        /// <param name="code"></param>
        private void CallbackResultFriendDeleteApii(int code)
        {
            _closePopupTemp.SetCallbackFuncAfterClosingPopup(() =>
            {
                this._isActive = true;
                this._popupManager.OpenErrorResultPopup(code, null);
            });
            _closePopupTemp.Close();
        }
        #endregion

        #region フレンド申請
        /// <summary>
        /// フレンド申請
        /// </summary>
        /// <param name="requestId">申請先のID</param>
        /// <param name="popup">実行後に操作するpopup</param>
        private IEnumerator StartFriendRequestApi(int requestId, Popup popup)
        {
            // The target id comes from the caller here rather than from selectFriendTemp.
            // OnPushApplyPopupYesButton passes profileTemp.viewerId.
            if (_isActive)
            {
                this._isActive = false;
                this._closePopupTemp = popup;
                FriendRequestTask task = new FriendRequestTask();
                task.SetParameter(requestId);
                yield return StartCoroutine(NetworkManager.Connect(task
                    , CallbackSuccessFriendRequestApi
                    , CallbackFailureFriendRequestApi
                    , CallbackResultFriendRequestApi
                ));
            }
        }
        /// <summary>
        /// 成功
        /// </summary>
        /// <param name="result"></param>
        private void CallbackSuccessFriendRequestApi(NetworkTask.ResultCode result)
        {
            FriendRequestApiComplate(_closePopupTemp);
        }
        /// <summary>
        /// 失敗
        /// </summary>
        /// <param name="error"></param>
        private void CallbackFailureFriendRequestApi(NetworkTask.ResultCode error)
        {
            // A failed request only unlocks _isActive; the apply popup is not closed here.
            this._isActive = true;
        }
        /// <summary>
        /// リザルト
        /// </summary>
        /// <param name="code"></param>
        private void CallbackResultFriendRequestApi(int code)
        {
            _closePopupTemp.SetCallbackFuncAfterClosingPopup(() =>
            {
                this._isActive = true;
                this._popupManager.OpenErrorResultPopup(code, null);
            });
            _closePopupTemp.Close();
        }
        #endregion

        #region フレンド申請キャンセル
        /// <summary>
        /// フレンド申請キャンセル
        /// </summary>
        /// <param name="popup">実行後に操作するpopup</param>
        private IEnumerator StartFriendRequestCancelApi(Popup popup)
        {
            if (_isActive)
            {
                this._isActive = false;
                this._closePopupTemp = popup;
                FriendRequestCancelTask task = new FriendRequestCancelTask();
                int friend_id = (int)TempData.instance.selectFriendTemp.viewer_id;
                task.SetParameter(friend_id);
                yield return StartCoroutine(NetworkManager.Connect(task
                    , CallbackSuccessFriendRequestCancelApi
                    , CallbackFailureFriendRequestCancelApi
                    , CallbackResultFriendRequestCancelApi
                ));
            }
        }
        /// <summary>
        /// 成功
        /// </summary>
        /// <param name="result"></param>
        private void CallbackSuccessFriendRequestCancelApi(NetworkTask.ResultCode result)
        {
            FriendRequestCancelApiComplate(_closePopupTemp);
        }
        /// <summary>
        /// 失敗
        /// </summary>
        /// <param name="error"></param>
        private void CallbackFailureFriendRequestCancelApi(NetworkTask.ResultCode error)
        {
        }
        /// <summary>
        /// リザルト
        /// </summary>
        /// <param name="code"></param>
        private void CallbackResultFriendRequestCancelApi(int code)
        {
            // Code 1461 is handled like success: the cancel completion closes the popup and
            // schedules a reload. Any other code closes the popup and shows the error. For 1453
            // the profile is also reloaded, so the page is rebuilt from fresh server data.
            switch (code)
            {
                case 1461:  //ユーザーIDが存在しません。
                    this.FriendRequestCancelApiComplate(this._closePopupTemp);
                    break;

                default:
                    this._closePopupTemp.SetCallbackFuncAfterClosingPopup(() =>
                        {
                            //意図しないリザルト(承認待ち状態を未承認待ち等にされた場合)
                            if (code == 1453)  //【ポップアップ】フレンド申請キャンセル時にフレンドでなくなっている場合
                            {
                                StartCoroutine(this.StartProfileLoadApi((int)TempData.instance.profileTemp.viewerId));
                            }
                            this._isActive = true;
                            this._popupManager.OpenErrorResultPopup(code, null);
                        }
                    );
                    this._closePopupTemp.Close();
                    break;
            }
        }
        #endregion

        #region フレンド承認
        /// <summary>
        /// フレンド承認
        /// </summary>
        /// <param name="popup">実行後にpopupを操作する為のpopup</param>
        private IEnumerator StartFriendApprovalApi(Popup popup)
        {
            if (_isActive)
            {
                this._isActive = false;
                this._closePopupTemp = popup;
                FriendApprovalTask task = new FriendApprovalTask();
                int friend_id = (int)TempData.instance.selectFriendTemp.viewer_id;
                task.SetParameter(friend_id);
                yield return StartCoroutine(NetworkManager.Connect(task
                    , CallbackSuccessFriendApprovalApi
                    , CallbackFailureFriendApprovalApi
                    , CallbackResultFriendApprovalApi
                ));
            }
        }
        /// <summary>
        /// 成功
        /// </summary>
        /// <param name="result"></param>
        private void CallbackSuccessFriendApprovalApi(NetworkTask.ResultCode result)
        {
            FriendApprovalApiComplate(_closePopupTemp);
        }
        /// <summary>
        /// 失敗
        /// </summary>
        /// <param name="error"></param>
        private void CallbackFailureFriendApprovalApi(NetworkTask.ResultCode error)
        {
        }
        /// <summary>
        /// リザルト
        /// </summary>
        /// <param name="code"></param>
        private void CallbackResultFriendApprovalApi(int code)
        {
            // After the popup closes, the error popup is shown first. For code 1462 the profile is
            // also reloaded, so the page reflects the current request state.
            _closePopupTemp.SetCallbackFuncAfterClosingPopup(() =>
                {
                    this._isActive = true;
                    this._popupManager.OpenErrorResultPopup(code, null);
                    //意図しないリザルト(承認待ち状態を未承認待ち等にされた場合)
                    if (code == 1462)
                    {
                        StartCoroutine(this.StartProfileLoadApi((int)TempData.instance.profileTemp.viewerId));
                    }
                }
            );
            _closePopupTemp.Close();
        }
        #endregion

        #region 友達申請承認キャンセル
        /// <summary>
        /// 友達申請承認キャンセル
        /// </summary>
        /// <param name="popup">実行後に操作するpopup</param>
        private IEnumerator StartFriendApprovalCancelApi(Popup popup)
        {
            // Stores the popup and sends the cancel for selectFriendTemp.viewer_id, but only when
            // _isActive is true.
            if (_isActive)
            {
                this._closePopupTemp = popup;
                FriendApprovalCancelTask task = new FriendApprovalCancelTask();
                int friend_id = (int)TempData.instance.selectFriendTemp.viewer_id;
                task.SetParameter(friend_id);
                yield return StartCoroutine(NetworkManager.Connect(task
                    , CallbackSuccessFriendApprovalCancelApi
                    , CallbackFailureFriendApprovalCancelApi
                    , CallbackResultFriendApprovalCancelApi
                ));
            }
        }
        /// <summary>
        /// 成功
        /// </summary>
        /// <param name="result"></param>
        private void CallbackSuccessFriendApprovalCancelApi(NetworkTask.ResultCode result)
        {
            FriendApprovalCancelApiComplate(_closePopupTemp);
        }
        /// <summary>
        /// 失敗
        /// </summary>
        /// <param name="error"></param>
        private void CallbackFailureFriendApprovalCancelApi(NetworkTask.ResultCode error)
        {
        }
        /// <summary>
        /// リザルト
        /// </summary>
        /// <param name="code"></param>
        private void CallbackResultFriendApprovalCancelApi(int code)
        {
            // Code 1460 is treated as success, like 1461 in the request cancel. Other codes close
            // the popup and show the error.
            switch (code)
            {
                case 1460:  //ユーザーIDが存在しません。
                    this.FriendApprovalCancelApiComplate(this._closePopupTemp);
                    break;

                default:
                    this._closePopupTemp.SetCallbackFuncAfterClosingPopup(() =>
                        {
                            this._isActive = true;
                            this._popupManager.OpenErrorResultPopup(code, null);
                        }
                    );
                    this._closePopupTemp.Close();
                    break;
            }
        }
        #endregion

        #region センター、ゲストさん情報更新
        /// <summary>
        /// センター、ゲストさん情報更新
        /// </summary>
        private IEnumerator UpdateSupportersApi()
        {
            // Packs the supporter serial ids in a fixed order of Cute, Cool, Passion, then All,
            // and sends them with the leader serial id. The array index is the slot order the
            // request receives.
            ProfileUpdateSupportersTask task = new ProfileUpdateSupportersTask();

            int[] supportersSerialIds = new int[4];
            supportersSerialIds[0] = this._guestSetting.guestSettingData.GetSupportSerialId(GameDefine.eAttributeType.Cute);
            supportersSerialIds[1] = this._guestSetting.guestSettingData.GetSupportSerialId(GameDefine.eAttributeType.Cool);
            supportersSerialIds[2] = this._guestSetting.guestSettingData.GetSupportSerialId(GameDefine.eAttributeType.Passion);
            supportersSerialIds[3] = this._guestSetting.guestSettingData.GetSupportSerialId(GameDefine.eAttributeType.All);
            task.SetParameter(this._guestSetting.guestSettingData.leaderSerialId, supportersSerialIds);
            yield return StartCoroutine(NetworkManager.Connect(task
                , this.OnSuccessUpdateSupportersApi
                , this.OnFailureApi
                , this.OnErrorApi
            ));
        }
        
        /// <summary>
        /// SupprotCardSerialID変更
        /// </summary>
        /// <param name="result"></param>
        private void OnSuccessUpdateSupportersApi(NetworkTask.ResultCode result)
        {
            // Copies the uploaded leader and the four supporter serial ids into work user data so
            // it matches the server, then continues the exit through OnFinishUpdateSupportersApi.
            var userData = WorkDataManager.instance.userData.userData;
            userData.leaderSerialId = this._guestSetting.guestSettingData.leaderSerialId;
            userData.SetSupportSerialId(GameDefine.eAttributeType.Cute, this._guestSetting.guestSettingData.GetSupportSerialId(GameDefine.eAttributeType.Cute));
            userData.SetSupportSerialId(GameDefine.eAttributeType.Cool, this._guestSetting.guestSettingData.GetSupportSerialId(GameDefine.eAttributeType.Cool));
            userData.SetSupportSerialId(GameDefine.eAttributeType.Passion, this._guestSetting.guestSettingData.GetSupportSerialId(GameDefine.eAttributeType.Passion));
            userData.SetSupportSerialId(GameDefine.eAttributeType.All, this._guestSetting.guestSettingData.GetSupportSerialId(GameDefine.eAttributeType.All));
            this.OnFinishUpdateSupportersApi();
        }
        
        private void OnFailureApi(NetworkTask.ResultCode result)
        {
        }

        private void OnErrorApi(int errorCode)
        {
        }
        #endregion

        #region ボタンプッシュ系
        /// <summary>
        /// 左矢印ボタン押下
        /// </summary>
        public void OnPushButtonRightArrow()
        {
            // Plays the flick sound and steps forward in a three-page cycle (info, status, guest
            // setting, then back to info) within the own or the friend set. NONE and
            // MYSELF_GUEST_EDIT match no case, so the page stays as it is.
            AudioManager.instance.PlaySeFromId(SoundDefine.eSeId.Flick, false);
            switch (this._currentProfileType)
            {
                case eProfileType.MYSELF_INFO: ChangeProfile(eProfileType.MYSELF_STATUS); break;
                case eProfileType.MYSELF_STATUS: ChangeProfile(eProfileType.MYSELF_GUEST_SETTING); break;
                case eProfileType.MYSELF_GUEST_SETTING: ChangeProfile(eProfileType.MYSELF_INFO); break;
                case eProfileType.FRIEND_INFO: ChangeProfile(eProfileType.FRIEND_STATUS); break;
                case eProfileType.FRIEND_STATUS: ChangeProfile(eProfileType.FRIEND_GUEST_SETTING); break;
                case eProfileType.FRIEND_GUEST_SETTING: ChangeProfile(eProfileType.FRIEND_INFO); break;
            }
        }

        /// <summary>
        /// 右矢印ボタン押下
        /// </summary>
        public void OnPushButtonLeftArrow()
        {
            // Steps the same cycle backwards, so MYSELF_INFO goes to MYSELF_GUEST_SETTING.
            // InitProfile binds the flick manager's next event to this method and its previous
            // event to OnPushButtonRightArrow.
            AudioManager.instance.PlaySeFromId(SoundDefine.eSeId.Flick, false);
            switch (this._currentProfileType)
            {
                case eProfileType.MYSELF_INFO: ChangeProfile(eProfileType.MYSELF_GUEST_SETTING); break;
                case eProfileType.MYSELF_STATUS: ChangeProfile(eProfileType.MYSELF_INFO); break;
                case eProfileType.MYSELF_GUEST_SETTING: ChangeProfile(eProfileType.MYSELF_STATUS); break;
                case eProfileType.FRIEND_INFO: ChangeProfile(eProfileType.FRIEND_GUEST_SETTING); break;
                case eProfileType.FRIEND_STATUS: ChangeProfile(eProfileType.FRIEND_INFO); break;
                case eProfileType.FRIEND_GUEST_SETTING: ChangeProfile(eProfileType.FRIEND_STATUS); break;
            }
        }

        public void OnPushFriendRoomButton()
        {
            // Hands the shown player's data to roomTemp before switching to that player's room.
            // The name comes from the label as currently shown. Card values come from
            // selectFriendTemp.cardData, which ChangeLeaderCard may have replaced.
            var temp = TempData.instance;
            temp.roomTemp.SetOtherData(
                (int)temp.profileTemp.viewerId,
                _labelName.text,
                (int)temp.selectFriendTemp.cardData.GetCardId(),
                (int)temp.selectFriendTemp.producerRank,
                (int)temp.selectFriendTemp.cardData.step,
                (int)temp.selectFriendTemp.cardData.level,
                (int)temp.selectFriendTemp.emblemId,
                (int)temp.selectFriendTemp.emblemRank);
            SceneManager.instance.ChangeView(eViewId.Room_Other);
        }


        private void OnPushNameCardButton()
        {
            // Ignored during a view transition so that a second view change cannot start.
            if (this._isViewChange)
            {
                return;
            }
            this.ChangeView(eViewId.NameCardTop);
        }

        #region 初期化系関数

        /// <summary>
        /// 初回 プロフィール表示
        /// </summary>
        private void ShowProfile()
        {
            // Rebuilds the screen for the current viewer. It creates the popups, coerces the page
            // type to one belonging to this viewer, creates the leader card once and shows the
            // page. Viewing oneself with NONE or a friend page gives MYSELF_INFO, while an own
            // page such as MYSELF_STATUS is kept, so a reload stays on the same page.
            var target = this._currentProfileType;

            // The label-only, edit comment, fan detail, remove, apply and approval creators run on
            // every ShowProfile. The rename, message and message error creators return early once
            // their popup exists.
            CreatePopupLabelOnlyS();
            if (TempData.instance.profileTemp.IsMyself())
            {
                //  ポップアップを作る
                CreateRenamePopup();
                CreateEditCommentPopup();
                CreateFanNumDetailPopup();

                switch (this._currentProfileType)
                {
                    case eProfileType.NONE:
                    case eProfileType.FRIEND_INFO:
                    case eProfileType.FRIEND_STATUS:
                    case eProfileType.FRIEND_GUEST_SETTING:
                        target = eProfileType.MYSELF_INFO;
                        break;
                }

                //	エンブレム
                var workUserData = WorkDataManager.instance.userData.userData;
                // The own emblem is shown with its usability from work data, rank 0 and true as
                // the last argument. SetDataFriendInfo passes the friend's emblem rank and false
                // instead.
                bool isUsable = workUserData.isUsableEmblem((int)workUserData.emblemId);
                this._emblemDetail.ChangeEmblem((int)workUserData.emblemId, isUsable, 0, true);

            }
            else
            {
                //  ポップアップを作る
                CreateCommentPopup();
                CreateCommentPopupError();
                // Only the popups for the current relationship are created. A pending approval
                // needs three: the wait choice plus the approval and approval-cancel
                // confirmations.
                switch (TempData.instance.selectFriendTemp.friendType)
                {
                    case TempData.FriendTempData.eFriendType.Applying:
                        CreateApplyingCancelPopup();
                        break;
                    case TempData.FriendTempData.eFriendType.Friend:
                        CreateRemovePopup();
                        break;
                    case TempData.FriendTempData.eFriendType.Unconnected:
                        CreateApplyPopup();
                        break;
                    case TempData.FriendTempData.eFriendType.ApprovalPending:
                        CreateApprovalWaitPopup();
                        CreateApprovalCancelPopup();
                        CreateApprovalPopup();
                        break;
                }

                switch (this._currentProfileType)
                {
                    case eProfileType.NONE:
                    case eProfileType.MYSELF_INFO:
                    case eProfileType.MYSELF_STATUS:
                    case eProfileType.MYSELF_GUEST_SETTING:
                        target = eProfileType.FRIEND_INFO;
                        break;
                }
            }

            //  リーダーカード作成
            this.CreateLeaderCard();

            //  プロフィール上部を表示
            this.ChangeProfile(target);

            //  初期化の時 一回だけ走る
            if (!this._isInited)
            {
                // _isInited is set once the first page is ready, so FirstShowFinish starts the
                // fade out only that one time.
                this._isInited = true;
                this.FirstShowFinish();
            }
        }
        #endregion

        #region リーダーカード作成・更新
        /// <summary>
        /// Creates the leader card icon once from selectFriendTemp.cardData; later calls return at
        /// once, and ChangeLeaderCard handles updates. The image path pads the id to six digits, so
        /// 42 becomes Card/000042/card/card_000042_xl. The id is stored in profileDetailTemp before
        /// the tap handler, which opens Profile_Detail, is attached.
        /// </summary>
        private void CreateLeaderCard()
        {
            if (this._cardIcon != null)
            {
                return;
            }
            GameObject instance = NGUITools.AddChild(this._parentCardIcon.gameObject, this._prefabCardIcon);
            this._cardIcon = instance.GetComponent<CardIcon>();
            // The master data is looked up by the same card id that is stored in tempCardId on the
            // next line.
            var mcd = MasterDataManager.instance.masterCardData.GetData((int)TempData.instance.selectFriendTemp.cardData.GetCardId());
            var tempCardId = (int)TempData.instance.selectFriendTemp.cardData.GetCardId();
            this._cardIcon.cardId = tempCardId;
            this._cardIcon.SetActiveAll(false);
            this._cardIcon.SetMasterCardData(mcd, "Card/{0:000000}/card/card_{0:000000}_xl");
            this._cardIcon.SetCircleClear();
            this._cardIcon.SetCardFrame(4);      //フレーム種類　切り替え
            this._cardIcon.SetCardStatus(0);     //属性アイコン   切り替え
            this._cardIcon.SetStarRank(TempData.instance.selectFriendTemp.cardData, CardIcon.eCardFrameSize.SIZE_L); //スターランク

            TempData.instance.profileDetailTemp.SetCardId(tempCardId);
            this._cardIcon.CallbackOnClick = OnTapCardIcon;
        }

        /// <summary>
        /// Called after the leader is changed in the edit view. It overwrites
        /// selectFriendTemp.cardData with the guest setting leader card, so the room data, back
        /// handling and later refreshes use the new leader. It then repeats CreateLeaderCard's icon
        /// setup on the existing icon without rebinding the tap handler.
        /// </summary>
        private void ChangeLeaderCard()
        {
            if (this._cardIcon == null)
            {
                this.CreateLeaderCard();
            }

            TempData.instance.selectFriendTemp.cardData = this._guestSetting.guestSettingData.leaderCardData;
            var tempCardId = (int)TempData.instance.selectFriendTemp.cardData.GetCardId();
            var cardData = MasterDataManager.instance.masterCardData.GetData(tempCardId);
            this._cardIcon.cardId = tempCardId;
            this._cardIcon.SetActiveAll(false);
            this._cardIcon.SetMasterCardData(cardData, "Card/{0:000000}/card/card_{0:000000}_xl");
            this._cardIcon.SetCircleClear();
            this._cardIcon.SetCardFrame(4);      //フレーム種類　切り替え
            this._cardIcon.SetCardStatus(0);     //属性アイコン   切り替え
            this._cardIcon.SetStarRank(TempData.instance.selectFriendTemp.cardData, CardIcon.eCardFrameSize.SIZE_L); //スターランク

            TempData.instance.profileDetailTemp.SetCardId(tempCardId);
        }

        /// <summary>
        /// 設定中カードタップ時の動作
        /// </summary>
        /// <param name="index"></param>
        /// <param name="serialId"></param>
        private void OnTapCardIcon(int index, int serialId)
        {
            // The index and serial id passed by the icon are not used. Any tap plays the decide
            // sound and opens Profile_Detail.
            AudioManager.instance.PlaySeFromId(SoundDefine.eSeId.Decide_1, false);
            SceneManager.instance.ChangeView(eViewId.Profile_Detail);
        }
        #endregion

        #region ページ表示

        /// <summary>
        /// ページ表示用のテキストの表示切り替え
        /// </summary>
        /// <param name="page"></param>
        private void SetPageText(int page)
        {
            if (this._pageLabel == null)
            {
                return;
            }

            // The page count is fixed at three, so page 2 formats TEXT_PAGES with 2 and 3.
            int maxPage = MAX_PAGE_NUM250;
            this._pageLabel.text = string.Format(MasterDataManager.instance.GetStaticText(TEXT_PAGES), page, maxPage);
        }
        #endregion

        #region プロフィール表示切り替え

        /// <summary>
        /// プロフィールの表示を切り替え
        /// </summary>
        /// <param name="profileType">表示するプロフィールタイプ</param>
        private void ChangeProfile(eProfileType profileType)
        {
            // Each case switches the panels, fills that page's data, picks the button set and sets
            // the page number; the field is updated after the switch. The group icon appears only
            // on MYSELF_INFO and the emblem only on the info pages. The guest setting page runs
            // ViewInit on each visit. A type with no case, such as MYSELF_GUEST_EDIT, only updates
            // _currentProfileType.
            switch (profileType)
            {
                case eProfileType.MYSELF_INFO:
                    //  パネルのアクティブ切り替え
                    this._info.SetActive(true);
                    this._status.SetActive(false);
                    this._groupIcon.gameObject.SetActive(true);
                    this._emblemDetail.gameObject.SetActive(true);
                    this._guestSetting.SetActive(false);

                    this.SetDataMyselfInfo();

                    this.VisibleMyselfButton();

                    this.SetPageText(1);
                    break;
                case eProfileType.MYSELF_STATUS:
                    this._info.SetActive(false);
                    this._status.SetActive(true);
                    this._groupIcon.gameObject.SetActive(false);
                    this._emblemDetail.gameObject.SetActive(false);
                    this._guestSetting.SetActive(false);

                    this.SetDataMyselfStatus();

                    this.VisibleMyselfButton();

                    this.SetPageText(2);
                    break;
                case eProfileType.MYSELF_GUEST_SETTING:
                    this._info.SetActive(false);
                    this._status.SetActive(false);
                    this._groupIcon.gameObject.SetActive(false);
                    this._emblemDetail.gameObject.SetActive(false);
                    this._guestSetting.SetActive(true);
                    this._guestSetting.ViewInit();

                    this.VisibleMyselfButton();

                    //  自分のプロフィールの場合 プロデューサー名はworkDataのほうから
                    this._labelName.text = WorkDataManager.instance.userData.userData.userName;

                    this.SetPageText(3);

                    break;
                case eProfileType.FRIEND_INFO:
                    //  パネルのアクティブ切り替え
                    this._info.SetActive(true);
                    this._status.SetActive(false);
                    this._groupIcon.gameObject.SetActive(false);
                    this._emblemDetail.gameObject.SetActive(true);
                    this._guestSetting.SetActive(false);

                    this.SetDataFriendInfo();

                    this.VisibleFriendButton();

                    //  ページ表示
                    this.SetPageText(1);
                    break;
                case eProfileType.FRIEND_STATUS:
                    this._info.SetActive(false);
                    this._status.SetActive(true);
                    this._groupIcon.gameObject.SetActive(false);
                    this._emblemDetail.gameObject.SetActive(false);
                    this._guestSetting.SetActive(false);

                    this.SetDataFriendStatus();

                    this.VisibleFriendButton();

                    //  ページ表示
                    this.SetPageText(2);
                    break;
                case eProfileType.FRIEND_GUEST_SETTING:
                    this._info.SetActive(false);
                    this._status.SetActive(false);
                    this._groupIcon.gameObject.SetActive(false);
                    this._emblemDetail.gameObject.SetActive(false);
                    this._guestSetting.SetActive(true);
                    this._guestSetting.ViewInit();

                    this.VisibleFriendButton();

                    //  ページ表示
                    this.SetPageText(3);
                    break;
            }
            this._currentProfileType = profileType;
        }

        /// <summary>
        /// 自分のプロフィールの場合のボタン制御
        /// </summary>
        private void VisibleMyselfButton()
        {
            // Button set for the own profile. The name edit, fan detail, leader setting and guest
            // setting buttons end up shown, and all four relationship buttons are hidden. The
            // leader and guest setting buttons are switched off and then on again, so their final
            // state is shown.
            this._buttonEditName.gameObject.SetActive(true);

            this._buttonFanNumDetail.gameObject.SetActive(true);

            this._buttonFriendApply.gameObject.SetActive(false);
            this._buttonFriendRemove.gameObject.SetActive(false);
            this._buttonFriendApplyCancel.gameObject.SetActive(false);
            this._buttonFriendApprovalWait.gameObject.SetActive(false);
            this._buttonLeaderSetting.gameObject.SetActive(false);
            this._guestSetting.SetActiveGuestSettingButton(false);

            this._buttonLeaderSetting.gameObject.SetActive(true);
            this._guestSetting.SetActiveGuestSettingButton(true);
        }

        #region プロフィール上部情報表示
        /// <summary>
        /// プロフィール上部情報 自分
        /// </summary>
        private void SetDataMyselfInfo()
        {
            // Reads everything from the work user data rather than selectFriendTemp, so a name or
            // comment stored there by a successful request shows at once.
            this._myselfInfo.SetActive(true);
            this._friendInfo.SetActive(false);

            var userData = WorkDataManager.instance.userData.userData;

            //  プロデューサー名
            this._labelName.text = userData.userName;
            //  プロデュースランクアイコン
            NGUISurpport.ChangeSprite(this._iconRank, string.Format(USER_RANK_ICON_L, userData.producerRank), true);
            ResourcesManager.ResizeUISprite(this._iconRank);
            //  プロデュースランク名
            this._labelRank.text = MasterDataManager.instance.masterUserRank.GetUserRankName((int)userData.producerRank);

            //  プロデューサーファン数
            this._labelFan.text = WorkDataManager.instance.charaData.CreateFanCountString((int)userData.fan, false);

            //  レベル
            this._labelLevel.text = userData.level.ToString();
            //  コメント
            this._labelComment.text = userData.comment;

            //  プロフィールID
            this._labelGameId.text = TempData.instance.profileTemp.viewerId.ToString();

            //  次のレベルまでの経験値の表示
            int nextExp = (int)userData.levelTotalExp - (int)userData.levelExp;

            // Remaining experience is levelTotalExp minus levelExp. With 500 and 320 the text
            // shows 180, and the gauge receives 320 and 500.
            this._labelExp.text = string.Format(MasterDataManager.instance.GetStaticText(NEXT_LEVEL_EXP), nextExp);

            //  次のレベルまでの経験値のゲージ
            this._gaugeExp.InitParam((int)userData.levelExp, (int)userData.levelTotalExp);
        }
        /// <summary>
        /// プロフィール上部情報 自分ステータス周り
        /// </summary>
        private void SetDataMyselfStatus()
        {
            // The name comes from work data, but every count is read from selectFriendTemp, the
            // same source SetDataFriendStatus uses.
            this._labelName.text = WorkDataManager.instance.userData.userData.userName;

            //  PRP
            var temp = TempData.instance.selectFriendTemp;
            this._labelPRP.text = temp.prp.ToString();
            //  DEBUT楽曲クリア数
            this._labelClearDebut.text = temp.debutClearNumber.ToString();
            //  DEBUT楽曲フルコンボ数
            this._labelComboDebut.text = temp.debutFullComboNumber.ToString();
            //  REGULAR楽曲クリア数
            this._labelClearRegular.text = temp.regularClearNumber.ToString();
            //  REGULAR楽曲フルコンボ数
            this._labelComboRegular.text = temp.regularFullComboNumber.ToString();
            //  PRO楽曲クリア数
            this._labelClearPro.text = temp.proClearNumber.ToString();
            //  PRO楽曲フルコンボ数
            this._labelComboPro.text = temp.proFullComboNumber.ToString();
            //  MASTER楽曲クリア数
            this._labelClearMaster.text = temp.masterClearNumber.ToString();
            //  MASTER楽曲フルコンボ数
            this._labelComboMaster.text = temp.masterFullComboNumber.ToString();

            //  アルバム
            this._labelAlbum.text = temp.albumNumber.ToString();

            // コミュ
            this._labelCommu.text = temp.storyNumber.ToString();

            // The master plus row is set up only on the first status page visit of this instance.
            SetMasterPlusData();

        }

        /// <summary>
        /// プロフィール上部情報 フレンド
        /// </summary>
        private void SetDataFriendInfo()
        {
            //  パネルを切り分ける
            this._myselfInfo.SetActive(false);
            // Uses the friend panel's own fan and comment labels instead of the shared ones that
            // SetDataMyselfInfo fills, and takes every value from selectFriendTemp.
            this._friendInfo.SetActive(true);

            var temp = TempData.instance.selectFriendTemp;

            //  プロデューサー名
            this._labelName.text = temp.name;
            //  プロデュースランクアイコン
            NGUISurpport.ChangeSprite(this._iconRank, string.Format(USER_RANK_ICON_L, temp.producerRank), true);
            ResourcesManager.ResizeUISprite(this._iconRank);

            //  プロデュースランク名
            this._labelRank.text = MasterDataManager.instance.masterUserRank.GetUserRankName((int)temp.producerRank);

            //  プロデューサーファン数
            this._labelFanFriend.text = WorkDataManager.instance.charaData.CreateFanCountString((int)temp.fan, false);
            //  レベル
            this._labelLevel.text = temp.userLevel.ToString();
            //  コメント
            this._labelCommentFriend.text = temp.userComment;

            if (this._emblemDetail != null)
            {
                this._emblemDetail.gameObject.SetActive(true);
                // A friend's emblem is always passed as usable, together with the friend's emblem
                // rank.
                this._emblemDetail.ChangeEmblem((int)temp.emblemId, true, (int)temp.emblemRank, false);
            }
        }

        /// <summary>
        /// プロフィール上部 フレンド用ステータス
        /// </summary>
        private void SetDataFriendStatus()
        {
            // Same fields and source as SetDataMyselfStatus, except the name label, which keeps
            // the value the info page set.
            var temp = TempData.instance.selectFriendTemp;
            //  PRP
            this._labelPRP.text = temp.prp.ToString();
            //  DEBUT楽曲クリア数
            this._labelClearDebut.text = temp.debutClearNumber.ToString();
            //  DEBUT楽曲フルコンボ数
            this._labelComboDebut.text = temp.debutFullComboNumber.ToString();
            //  REGULAR楽曲クリア数
            this._labelClearRegular.text = temp.regularClearNumber.ToString();
            //  REGULAR楽曲フルコンボ数
            this._labelComboRegular.text = temp.regularFullComboNumber.ToString();
            //  PRO楽曲クリア数
            this._labelClearPro.text = temp.proClearNumber.ToString();
            //  PRO楽曲フルコンボ数
            this._labelComboPro.text = temp.proFullComboNumber.ToString();
            //  MASTER楽曲クリア数
            this._labelClearMaster.text = temp.masterClearNumber.ToString();
            //  MASTER楽曲フルコンボ数
            this._labelComboMaster.text = temp.masterFullComboNumber.ToString();

            // アルバム
            this._labelAlbum.text = temp.albumNumber.ToString();
            // コミュ
            this._labelCommu.text = temp.storyNumber.ToString();
            this.SetMasterPlusData();
        }
        #endregion

        /// <summary>
        /// マスタープラスのデータ表示切り替え
        /// </summary>
        private void SetMasterPlusData()
        {
            // The body runs once per instance, because each offset call shifts the objects again.
            // A frame at y -100 would go to -135 on the first status visit, then to -170 on a
            // second.
            if (_isSetMasterPlus)
                return;

            _isSetMasterPlus = true;
            var temp = TempData.instance.selectFriendTemp;

            TempData.instance.liveTemp.CheckLiveMasterPlusEnabled();

            if (GameDefine.MASTER_PLUS_ENABLE)
            {
                this._objMasterPlusText.SetActive(true);
                this._objMasterPlusRibbon.SetActive(true);

                this._labelClearMasterPlus.text = temp.masterPlusClearNumber.ToString();
                this._labelComboMasterPlus.text = temp.masterPlusFullComboNumber.ToString();

                this.SetMasterPlusOffset(this._objAlbumFrame);
                this.SetMasterPlusOffset(this._objCommuFrame);
                this.SetMasterPlusOffset(this._objAlbumText);
                this.SetMasterPlusOffset(this._objCommuText);

            }
            else
            {
                // When master plus is disabled, the header and ribbon are hidden and the album and
                // commu objects keep their positions.
                this._objMasterPlusText.SetActive(false);
                this._objMasterPlusRibbon.SetActive(false);
            }


        }
        /// <summary>
        /// マスタープラスによるオフセット処理
        /// </summary>
        /// <param name="obj"></param>
        private void SetMasterPlusOffset(GameObject obj)
        {
            // The position is copied, changed and assigned back, because Transform.localPosition
            // returns a Vector3 copy; changing pos alone would not move the object.
            var pos = obj.transform.localPosition;
            pos.y += MASTER_PLUS_HEIGHT_OFFSET;
            obj.transform.localPosition = pos;
        }

        /// <summary>
        /// フレンド用ボタン制御
        /// </summary>
        private void VisibleFriendButton()
        {
            // Hides every own-profile button, then shows exactly one relationship button for each
            // known friendType. Any other value, such as None, leaves the four relationship
            // buttons as they were.
            this._buttonEditName.gameObject.SetActive(false);
            this._buttonFanNumDetail.gameObject.SetActive(false);
            this._buttonLeaderSetting.gameObject.SetActive(false);
            this._guestSetting.SetActiveGuestSettingButton(false);

            switch (TempData.instance.selectFriendTemp.friendType)
            {
                case TempData.FriendTempData.eFriendType.Applying:
                    this._buttonFriendApply.gameObject.SetActive(false);
                    this._buttonFriendRemove.gameObject.SetActive(false);
                    this._buttonFriendApplyCancel.gameObject.SetActive(true);
                    this._buttonFriendApprovalWait.gameObject.SetActive(false);
                    break;
                case TempData.FriendTempData.eFriendType.Friend:
                    this._buttonFriendApply.gameObject.SetActive(false);
                    this._buttonFriendRemove.gameObject.SetActive(true);
                    this._buttonFriendApplyCancel.gameObject.SetActive(false);
                    this._buttonFriendApprovalWait.gameObject.SetActive(false);
                    break;
                case TempData.FriendTempData.eFriendType.Unconnected:
                    this._buttonFriendApply.gameObject.SetActive(true);
                    this._buttonFriendRemove.gameObject.SetActive(false);
                    this._buttonFriendApplyCancel.gameObject.SetActive(false);
                    this._buttonFriendApprovalWait.gameObject.SetActive(false);
                    break;
                case TempData.FriendTempData.eFriendType.ApprovalPending:
                    this._buttonFriendApply.gameObject.SetActive(false);
                    this._buttonFriendRemove.gameObject.SetActive(false);
                    this._buttonFriendApplyCancel.gameObject.SetActive(false);
                    this._buttonFriendApprovalWait.gameObject.SetActive(true);
                    break;
            }
        }
        #endregion

        #region コメント編集ポップアップ
        /// <summary>
        /// コメント編集ボタンプッシュ時記述用、ポップアップ表示
        /// </summary>
        public void OnPushEditCommentButton()
        {
            this._popupManager.Open(FriendListPopupManager.ePopupType.EDIT_COMMENT);
        }

        private void CreateEditCommentPopup()
        {
            // Index 0 of the delegate array is the cancel handler and index 1 the execute handler.
            // The other two-button popups in this file use the same order.
            EventDelegate[] eds = new EventDelegate[2];
            eds[0] = new EventDelegate(this, "OnPushCancelButton");
            eds[1] = new EventDelegate(this, "OnPushEditCommentPopupExecuteButton");
            this._popupManager.CreatePopupEditComment(eds);
        }
        private void OnPushEditCommentPopupExecuteButton(UIInput inputComment, Popup popup)
        {
            this._tempUIinput = inputComment;
            // The text is converted, cut to 60 characters and written back to the input, so a
            // 75-character comment is sent as its first 60. An empty result is still sent, unlike
            // in the rename handler.
            inputComment.value = Cute.Utility.ConvertInputText(inputComment.value);

			if (inputComment.value.Length > 60)
				inputComment.value = inputComment.value.Substring(0, 60);

			tempComment = inputComment.value;
            this._closePopupTemp = popup;
            StartCoroutine(this.StartProfileCommentApi(this.tempComment));
        }
        #endregion

        #region 名前変更ポップアップ
        /// <summary>
        /// プロデューサー名変更ボタンプッシュ時記述用、ポップアップ表示
        /// </summary>
        public void OnPushRenameButton()
        {
			_popupManager.Open(FriendListPopupManager.ePopupType.RENAME);
        }

        private void CreateRenamePopup()
        {
            // The popup is created once, and later ShowProfile calls return here.
            if (this._popupManager.profileRenamePopup != null)
            {
                return;
            }
            EventDelegate[] eds = new EventDelegate[2];
            eds[0] = new EventDelegate(this, "OnPushCancelButton");
            eds[1] = new EventDelegate(this, "OnPushRenamePopupExecuteButton");
            this._popupManager.CreatePopupRename(eds);
        }

        private void OnPushRenamePopupExecuteButton(UIInput inputName, Popup popup)
        {
            // Same conversion, then a cut to 10 characters, so a 13-character name keeps its first
            // 10. The empty check runs after the cut; when nothing is left, no request is sent and
            // the popup stays open.
            this._tempUIinput = inputName;

            inputName.value = Cute.Utility.ConvertInputText(inputName.value);

            if (inputName.value.Length > 10)
            {
                inputName.value = inputName.value.Substring(0, 10);
            }

            //文字・改行が一文字も打たれていない時
            if (inputName.value != string.Empty)
            {
                tempName = inputName.value;
                this._closePopupTemp = popup;
                StartCoroutine(this.StartProfileRenameApi(tempName));
            }
        }
        #endregion

        #region ファン数詳細
        /// <summary>
        /// ファン数詳細ボタンプッシュ時記述用、ポップアップ表示
        /// </summary>
        public void OnPushFanNumDetailButton()
        {
            this._popupManager.Open(FriendListPopupManager.ePopupType.FAN_NUM_DETAIL);
        }
        private void CreateFanNumDetailPopup()
        {
            // Single OK button, which only clears callbacks and closes the popup.
            EventDelegate[] eds = new EventDelegate[1];
            eds[0] = new EventDelegate(this, "OnPushOKButton");
            this._popupManager.CreateFanNumDetail(eds);
        }
        #endregion

        /// <summary>
        /// ゲームIDコピーボタン
        /// </summary>
        public void OnPushCopyGamIdButton()
        {
            // Copies the shown player's viewer id as decimal text, then opens a confirmation
            // popup.
            NativePluginWrapper.SetStringToClipboard(TempData.instance.profileTemp.viewerId.ToString());

            this._popupManager.Open(FriendListPopupManager.ePopupType.COPY_ID_SUCCESS);
        }
        #region フレンドへのメッセージ送信ポップアップ
        /// <summary>
        /// フレンドへのメッセージ送信ボタンプッシュ時記述用、元リストのボタンプレートを受け取りポップアップを表示
        /// </summary>
        /// <param name="friendPlate"></param>
        public void OnPushCommentButton(FriendPlate friendPlate)
        {
            // Refuses while any profile popup or the emblem detail popup is open. The emblem flag
            // raised here is cleared on cancel, on the OS back key or after the send completes,
            // and the input is cleared before each opening.
            if (this._popupManager.IsPopupOpen())
            {
                return;
            }
            if(_emblemDetail != null && _emblemDetail.isPopupActive())
            {
                return;
            }
            if (_emblemDetail != null)
            {
                _emblemDetail.profilePopupFlag = true;
            }
            this._popupManager.friendCommentPopup.ClearComment();
            this._popupManager.Open(FriendListPopupManager.ePopupType.COMMENT);
        }

        protected void CreateCommentPopup()
        {
            if (this._popupManager.friendCommentPopup != null)
            {
                return;
            }
            EventDelegate[] eds = new EventDelegate[2];
            eds[0] = new EventDelegate(this, "OnPushCancelButton");
            eds[1] = new EventDelegate(this, "OnPushCommentPopupSendButton");
            this._popupManager.CreatePopupComment(eds);
        }

        protected void CreateCommentPopupError()
        {
            if (this._popupManager.popupCommentError != null)
            {
                return;
            }
            EventDelegate[] eds = new EventDelegate[1];
            eds[0] = new EventDelegate(this, "OnPushCommentPopupErrorBackButton");
            this._popupManager.CreatePopupCommentError(eds);
        }
        /// <summary>
        /// Cut to 40 characters after conversion. The local tempComment hides the field of the same
        /// name, so the field used by the profile comment edit stays unchanged.
        /// </summary>
        private void OnPushCommentPopupSendButton(UIInput inputText, Popup popup)
        {
            this._tempUIinput = inputText;
            inputText.value = Cute.Utility.ConvertInputText(inputText.value);
            if (inputText.value.Length > 40)
            {
                inputText.value = inputText.value.Substring(0, 40);
            }
            string tempComment = inputText.value;
            StartCoroutine(this.StartFriendCommentSendApi(tempComment, popup));
        }

        /// <summary>
        /// エラーポップアップ
        /// </summary>
        /// <param name="popup"></param>
        private void OnPushCommentPopupErrorBackButton(Popup popup)
        {
            // The message popup reopens from the after-close callback, so it opens after the error
            // popup has closed.
            popup.SetCallbackFuncAfterClosingPopup(() =>
            {
                this._popupManager.Open(FriendListPopupManager.ePopupType.COMMENT);
            });
            popup.Close();
        }

        /// <summary>
        /// フレンドへのメッセージ送信完了時 ポップアップを閉じて送信完了ポップアップを表示
        /// </summary>
        /// <param name="popup"></param>
        private void FriendCommentSendApiComplate(Popup popup)
        {
            // Input and _isActive are restored only after the popup closes, and then the
            // sent-confirmation popup opens.
            popup.SetCallbackFuncAfterClosingPopup(() =>
                {
                    if (_tempUIinput != null)
                    {
                        _tempUIinput.enabled = true;
                    }
                    this._isActive = true;
                    this._popupManager.Open(FriendListPopupManager.ePopupType.COMMENT_SEND);
                }
            );
            popup.Close();

            if (this._emblemDetail != null) { this._emblemDetail.profilePopupFlag = false; }
        }
        #endregion

        #region フレンド解除ポップアップ
        /// <summary>
        /// フレンド外しボタンプッシュ時記述用、ポップアップ表示
        /// </summary>
        public void OnPushFriendRemoveButton()
        {
            this._popupManager.Open(FriendListPopupManager.ePopupType.REMOVE);
        }
        private void CreateRemovePopup()
        {
            EventDelegate[] eds = new EventDelegate[2];
            eds[0] = new EventDelegate(this, "OnPushCancelButton");
            eds[1] = new EventDelegate(this, "OnPushRemovePopupYesButton");
            this._popupManager.CreatePopupRemove(eds);
        }
        private void OnPushRemovePopupYesButton(Popup popup)
        {
            StartCoroutine(this.StartFriendDeleteApi(popup));
        }

        /// <summary>
        /// The after-close callback is set before closing. _isReload makes the next cancel-button
        /// dismissal reload the profile so the buttons match the new relationship. The close itself
        /// is handed to the timer helper with 0.15.
        /// </summary>
        private void FriendDeleteApiComplate(Popup popup)
        {
            popup.SetCallbackFuncAfterClosingPopup(() =>
                {
                    this._isActive = true;
                    this._popupManager.Open(FriendListPopupManager.ePopupType.REMOVE_SUCCESS);
                }
            );
            this._isReload = true;
            NGUISurpport.Timer(this, 0.15f, popup.Close);
        }
        #endregion

        #region 共通ポップアップ

        /// <summary>
        /// Label-only popup whose single button is the shared cancel handler.
        /// </summary>
        protected void CreatePopupLabelOnlyS()
        {
            EventDelegate[] eds = new EventDelegate[1];
            eds[0] = new EventDelegate(this, "OnPushCancelButton");
            this._popupManager.CreatePopupLabelOnlyS(eds);
        }

        /// <summary>
        /// キャンセルボタンを押された時の挙動 また、元リストをもし更新していればreloadを走らすする
        /// </summary>
        public void OnPushCancelButton(Popup popup)
        {
            // Shared cancel and close handler. For the message and apply popups it clears the
            // emblem flag raised when they opened. Removing all after-close callbacks keeps one
            // set by an earlier request from firing on this close. A pending reload is sent before
            // the popup closes and the flag is cleared, so it runs once.
            switch (this._popupManager.activePopupType)
            {
                case FriendListPopupManager.ePopupType.COMMENT:
                case FriendListPopupManager.ePopupType.APPLY:
                    if (this._emblemDetail != null) { this._emblemDetail.profilePopupFlag = false; }
                    break;
            }
            popup.RemoveAllCallbackFunc();
            if (this._isReload)
            {
                StartCoroutine(this.StartProfileLoadApi((int)TempData.instance.profileTemp.viewerId));
                this._isReload = false;
            }
            popup.Close();
        }

        /// <summary>
        /// OKボタンを押された時の挙動
        /// </summary>
        public void OnPushOKButton(Popup popup)
        {
            // Clears the callbacks first so that closing runs none of them.
            popup.RemoveAllCallbackFunc();
            popup.Close();
        }

        /// <summary>
        /// 友達申請キャンセルボタンプッシュ時記述用、ポップアップ表示関数
        /// </summary>
        public void OnPushApplyingCancel()
        {
            this._popupManager.Open(FriendListPopupManager.ePopupType.APPLYING_CANCEL);
        }
        private void CreateApplyingCancelPopup()
        {
            EventDelegate[] eds = new EventDelegate[2];
            eds[0] = new EventDelegate(this, "OnPushCancelButton");
            eds[1] = new EventDelegate(this, "OnPushApplyingCancelPopupYesButton");
            this._popupManager.CreatePopupApplyingCancel(eds);
        }
        private void OnPushApplyingCancelPopupYesButton(Popup popup)
        {
            StartCoroutine(this.StartFriendRequestCancelApi(popup));
        }

        /// <summary>
        /// Same close-and-reload pattern as FriendDeleteApiComplate, with the success popup for a
        /// cancelled request.
        /// </summary>
        private void FriendRequestCancelApiComplate(Popup popup)
        {
            popup.SetCallbackFuncAfterClosingPopup(() =>
                {
                    this._isActive = true;
                    this._popupManager.Open(FriendListPopupManager.ePopupType.APPLYING_CANCEL_SUCCESS);
                }
            );
            this._isReload = true;
            NGUISurpport.Timer(this, 0.15f, popup.Close);
        }

        /// <summary>
        /// 承認待ちボタン
        /// </summary>
        public void OnPushApplovalWait()
        {
            this._popupManager.Open(FriendListPopupManager.ePopupType.APPROVAL_WAIT);
        }

        /// <summary>
        /// This popup offers the two next steps: its first button leads to the approval cancel
        /// popup and its second to the approval popup.
        /// </summary>
        private void CreateApprovalWaitPopup()
        {
            EventDelegate[] eds = new EventDelegate[2];
            eds[0] = new EventDelegate(this, "OnPushApplovalCancel");
            eds[1] = new EventDelegate(this, "OnPushApplovalWaitOK");
            this._popupManager.CreatePopupApprovalWait(eds);
        }
        /// <summary>
        /// ポップアップからのキャンセル
        /// </summary>
        public void OnPushApplovalCancel(Popup popup)
        {
            // The next popup opens from the after-close callback, after this one has closed.
            popup.SetCallbackFuncAfterClosingPopup(() =>
            {
                this._popupManager.Open(FriendListPopupManager.ePopupType.APPROVAL_CANCEL);
            });
            popup.Close();
        }
        /// <summary>
        /// ポップアップからの承認
        /// </summary>
        public void OnPushApplovalWaitOK(Popup popup)
        {
            popup.SetCallbackFuncAfterClosingPopup(() =>
            {
                this._popupManager.Open(FriendListPopupManager.ePopupType.APPROVAL);
            });
            popup.Close();
        }
        private void CreateApprovalPopup()
        {
            EventDelegate[] eds = new EventDelegate[2];
            eds[0] = new EventDelegate(this, "OnPushCancelButton");
            eds[1] = new EventDelegate(this, "OnPushApprovalPopupYesButton");
            this._popupManager.CreatePopupApproval(eds);
        }
        private void OnPushApprovalPopupYesButton(Popup popup)
        {
            StartCoroutine(this.StartFriendApprovalApi(popup));
        }

        private void FriendApprovalApiComplate(Popup popup)
        {
            popup.SetCallbackFuncAfterClosingPopup(() =>
                {
                    this._isActive = true;
                    this._popupManager.Open(FriendListPopupManager.ePopupType.APPROVAL_SUCCESS);
                }
            );
            this._isReload = true;
            NGUISurpport.Timer(this, 0.15f, popup.Close);
        }
        private void CreateApprovalCancelPopup()
        {
            EventDelegate[] eds = new EventDelegate[2];
            eds[0] = new EventDelegate(this, "OnPushCancelButton");
            eds[1] = new EventDelegate(this, "OnPushApprovalCancelPopupYesButton");
            this._popupManager.CreatePopupApprovalCancel(eds);
        }
        private void OnPushApprovalCancelPopupYesButton(Popup popup)
        {
            StartCoroutine(this.StartFriendApprovalCancelApi(popup));
        }

        private void FriendApprovalCancelApiComplate(Popup popup)
        {
            popup.SetCallbackFuncAfterClosingPopup(() =>
                {
                    this._isActive = true;
                    this._popupManager.Open(FriendListPopupManager.ePopupType.APPROVAL_CANCEL_SUCCESS);
                }
            );
            this._isReload = true;
            NGUISurpport.Timer(this, 0.15f, popup.Close);
        }

        /// <summary>
        /// フレンド申請用POPUPの作成
        /// </summary>
        private void CreateApplyPopup()
        {
            EventDelegate[] eds = new EventDelegate[2];
            eds[0] = new EventDelegate(this, "OnPushCancelButton");
            eds[1] = new EventDelegate(this, "OnPushApplyPopupYesButton");
            this._popupManager.CreatePopupApply(eds);
        }
        /// <summary>
        /// 友達申請ボタンプッシュ時記述　POPUP表示
        /// </summary>
        public void OnPushFriendApplyButton()
        {
            if (this._popupManager.IsPopupOpen())
            {
                return;
            }
			if(_emblemDetail != null && _emblemDetail.isPopupActive())
			{
				return;
			}

            if (_emblemDetail != null)
            {
                _emblemDetail.profilePopupFlag = true;
            }
            this._popupManager.Open(FriendListPopupManager.ePopupType.APPLY);
        }

        private void OnPushApplyPopupYesButton(Popup popup)
        {
            // The friend request goes to profileTemp.viewerId, the profile being shown.
            StartCoroutine(this.StartFriendRequestApi((int)TempData.instance.profileTemp.viewerId, popup));
        }

        private void FriendRequestApiComplate(Popup popup)
        {
            popup.SetCallbackFuncAfterClosingPopup(() =>
                {
                    this._isActive = true;
                    this._popupManager.Open(FriendListPopupManager.ePopupType.APPLY_SUCCESS);
                }
            );
            this._isReload = true;
            NGUISurpport.Timer(this, 0.15f, popup.Close);
            // Unlike the other friend completions, this one also clears the emblem flag raised by
            // OnPushFriendApplyButton.
            if (this._emblemDetail != null) { this._emblemDetail.profilePopupFlag = false; }
        }
        #endregion

        #region リーダーカード設定画面表示切り替え
        /// <summary>
        /// リーダーカードを変更ボタンが押下された時の挙動
        /// シーン切り替え関数呼び出し(リーダー選択画面に切り替え)
        /// </summary>
        public void OnPushLeaderSettingButton()
        {
            // _isViewChange stays raised for the whole transition and is cleared by the edit
            // view's in-animation callback. changeType Leader is set before the transition, and
            // the edit view's callbacks reset it to None after a change.
            this._isViewChange = true;
            this.CreateGuestSettingMemberEdit();
            this._guestSetting.guestSettingData.changeType = ProfileGuestSettingData.eChangeType.Leader;
            this.ChangeGuestSettingEditFromProfileTop(true);
        }

        private void OnPushGuestSettingButton()
        {
            // Same path as the leader button, but passes false to the transition and does not set
            // changeType here.
            this._isViewChange = true;
            this.CreateGuestSettingMemberEdit();
            this.ChangeGuestSettingEditFromProfileTop(false);
        }

        /// <summary>
        /// ゲストさん変更画面のオブジェクト生成
        /// </summary>
        private void CreateGuestSettingMemberEdit()
        {
            // The edit view is created and initialized once, then reused. Its two callbacks update
            // either the leader card or the guest info, return to the profile top and reset
            // changeType to None.
            if (this._guestSettingMemberEdit == null)
            {
                GameObject instance = NGUITools.AddChild(this.gameObject, this._prefabGuestSettingMemberEdit);
                this._guestSettingMemberEdit = instance.GetComponent<ProfileGuestSettingMemberEdit>();
                this._guestSettingMemberEdit.Init(this._memberCardDownloadManager, this._popupManager, this._guestSetting.guestSettingData);
                this._guestSettingMemberEdit.callbackChangeLeaderCard = () =>
                {
                    this.ChangeLeaderCard();
                    this.ChangeProfileTopFromGuestSettingEdit();
                    this._guestSetting.guestSettingData.changeType = ProfileGuestSettingData.eChangeType.None;
                };
                this._guestSettingMemberEdit.callbackChangeGuestCard = () =>
                {
                    this._guestSetting.ChangeIdolInfo(true);
                    this.ChangeProfileTopFromGuestSettingEdit();
                    this._guestSetting.guestSettingData.changeType = ProfileGuestSettingData.eChangeType.None;
                };
            }
        }

        /// <summary>
        /// ゲストさん一覧と遷移
        /// </summary>
        private void ChangeProfileTopFromGuestSettingEdit()
        {
            // The footer is disabled for the transition. After the edit view animates out, the
            // title bar is restored and the profile slides back in. Only when that in-animation
            // completes are the flags cleared, the card icons reset, the page restored from
            // _beforeProfileType and the footer re-enabled.
            this._isViewChange = true;
            SceneManager.instance.SetFooterEnabled(false);
            this._guestSettingMemberEdit.StartViewOutAnimation(() =>
                {
                    this.SetTitleBar();
                    this._inOutRightAnimation.SetInCallBack(new EventDelegate(() =>
                    {
                        this._isViewChange = false;
                        this._guestSettingMemberEdit.ResetAllCardIcons();
                        this._currentProfileType = this._beforeProfileType;
                        this._beforeProfileType = eProfileType.NONE;
                        this._guestSetting.guestSettingData.changeType = ProfileGuestSettingData.eChangeType.None;
                        SceneManager.instance.SetFooterEnabled(true);
                        this._guestSettingMemberEdit.tapOnFlag = true;
                    }));
                    this._inOutRightAnimation.PlayInAnimation(true);
                    SceneManager.instance.PlayTitleBarSceneInAnimation();
                });
        }

        /// <summary>
        /// プロフィールトップから遷移
        /// </summary>
        /// <param name="isLeaderCard"></param>
        private void ChangeGuestSettingEditFromProfileTop(bool isLeaderCard)
        {
            // Card icons are downloaded before any animation, then the profile slides out and the
            // edit view slides in. The current page is saved to _beforeProfileType and replaced by
            // MYSELF_GUEST_EDIT only once the edit view's in-animation finishes. isLeaderCard is
            // passed through to StartViewInAnimation.
            SceneManager.instance.SetFooterEnabled(false);
            this._guestSettingMemberEdit.DownloadAndLoadCardIcons(() =>
            {
                this._inOutRightAnimation.SetOutCallBack(new EventDelegate(() =>
                {
                    this._guestSettingMemberEdit.StartViewInAnimation(() =>
                    {
                        this._isViewChange = false;
                        this._beforeProfileType = this._currentProfileType;
                        this._currentProfileType = eProfileType.MYSELF_GUEST_EDIT;
                        SceneManager.instance.SetFooterEnabled(true);
                        this._guestSettingMemberEdit.tapOnFlag = true;
                    }, isLeaderCard);
                }));
                this._inOutRightAnimation.PlayOutAnimation(true);
                SceneManager.instance.PlayTitleBarSceneOutAnimation();
            });
        }
        #endregion

        /// <summary>
        /// 戻るボタンを押下した際の挙動
        /// </summary>
        //  guest ok
        public override void OnClickBackButton()
        {
            // Ignored during a transition, and while the edit view exists with tapOnFlag false.
            if (this._isViewChange)
            {
                return;
            }
            if (this._guestSettingMemberEdit != null && !this._guestSettingMemberEdit.tapOnFlag)
            {
                return;
            }

            // A full garbage collection runs before the screen is left or the edit view is closed.
            System.GC.Collect();

            var temp = TempData.instance;

            switch (this._currentProfileType)
            {
                // From the edit view, back returns to the profile top instead of leaving the
                // screen.
                case eProfileType.MYSELF_GUEST_EDIT:
                    this.ChangeProfileTopFromGuestSettingEdit();
                    break;

                default:

                    switch (temp.profileTemp.retunViewId)
                    {
                        //  フレンド検索シーンから来た場合 友達だったらリストから外しシーン切り替え
                        //  リストから外す事で再検索時はリストに入っていない
                        case eViewId.Friend_Search:
                            temp.friendSearchTempData.isReturnFromProfile = true;
                            // Sets isReturnFromProfile for the search screen. If the shown
                            // player's relationship type is anything but None, the first
                            // friendTempList entry with the same viewer_id is removed.
                            if (temp.selectFriendTemp.friendType != TempData.FriendTempData.eFriendType.None)
                            {
                                int deleteFriendIndex = 0;
                                for (int i = 0; i < temp.friendTempList.Count; i++)
                                {
                                    if (temp.friendTempList[i].viewer_id == temp.selectFriendTemp.viewer_id)
                                    {
                                        deleteFriendIndex = i;
                                        break;
                                    }
                                }
                                temp.friendTempList.RemoveAt(deleteFriendIndex);
                            }
                            break;
                            //  マイルーム遷移時にプロフィール情報遷移で遷移元に返って来た時の挙動
                        case eViewId.Room_Other:
                            // リストに戻らない分としてtempdataを保存
                            temp.roomTemp.SetOtherData(
                                (int)temp.profileTemp.viewerId,
                                this._labelName.text,
                                (int)temp.selectFriendTemp.cardData.GetCardId(),
                                (int)temp.selectFriendTemp.producerRank,
                                (int)temp.selectFriendTemp.cardData.step,
                                (int)temp.selectFriendTemp.cardData.level,
                                (int)temp.selectFriendTemp.emblemId,
                                (int)temp.selectFriendTemp.emblemRank);
                            break;
                    }
                    // Every case except the edit view ends by changing to the view that opened the
                    // profile.
                    SceneManager.instance.ChangeView(temp.profileTemp.retunViewId);
                    break;
            }
        }

        /// <summary>
        /// OSの戻るキーを押下した際の挙動
        /// </summary>
        //  guest ok
        public override void OnPushOsBackKey()
        {
            // Handles the OS back key in priority order. It is ignored during a view transition,
            // while a request is in flight or while any tutorial is shown. Otherwise the cancel
            // sound plays and the topmost profile popup, or else the emblem detail popup, is
            // closed. Only when neither is open does it act like the back button.
            if (this._isViewChange)
            {
                return;
            }

            //  一番上にあるポップアップを一つ消す だけの処理

            if (_isActive == false)
            {
                return;
            }

            if (_isTutorial.Count > 0)
            {
                foreach (var data in _isTutorial)
                {
                    if (data.Value == true)
                        return;
                }
            }

            AudioManager.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1, false);

            if (this._popupManager.IsPopupOpen())
            {
                switch (this._popupManager.activePopupType)
                {
                    case FriendListPopupManager.ePopupType.IDLE_DETAIL_PROFILE:
                    case FriendListPopupManager.ePopupType.GUEST_SETTING_EDIT_CONFIRM:
                        //   キャンセルボタンで挙動を書かなかった物は強制クローズ
                        this._popupManager.ClosePopup();
                        break;
                    case FriendListPopupManager.ePopupType.GUEST_SETTING_EDIT_SORT:
                        //   キャンセルボタンで挙動を書かなかった物は強制クローズ
                        this._popupManager.ClosePopup();
                        // After the sort popup closes, RollbackRadioButtonIndex is called on the
                        // edit view.
                        this._guestSettingMemberEdit.RollbackRadioButtonIndex();
                        break;
                    default:
                        {
                            // Other popups go through OnPushCancelButton, which may also send a
                            // pending reload, and are then closed through the manager as well.
                            var popup = this._popupManager.activePopup;
                            switch (this._popupManager.activePopupType)
                            {
                                case FriendListPopupManager.ePopupType.COMMENT:
                                case FriendListPopupManager.ePopupType.APPLY:
                                    if (this._emblemDetail != null) { this._emblemDetail.profilePopupFlag = false; }
                                    break;
                            }
                            this.OnPushCancelButton(popup);
                            this._popupManager.ClosePopup();
                        }
                        break;
                }
                return;
            }

            //  エンブレム詳細ポップアップが開いている時
            if (this._emblemDetail != null && this._emblemDetail.isPopupActive())
            {
                this._emblemDetail.ClosePopup();
                return;
            }


            // With no popup open, the screen's back handling runs first, then the base OS back
            // handling.
            this.OnClickBackButton();
            base.OnPushOsBackKey();
        }

        #endregion

        /// <summary>
        /// プロフィールの表示タイプ
        /// </summary>
        public enum eProfileType
        {
            /// <summary>
            /// NONE means no page chosen yet. MYSELF_GUEST_EDIT marks the leader or guest edit view
            /// and is outside both arrow cycles. Values 1 to 3 are the own pages and 5 to 7 the
            /// friend pages, in forward arrow order.
            /// </summary>
            NONE = 0,
            MYSELF_INFO = 1,
            MYSELF_STATUS = 2,
            MYSELF_GUEST_SETTING = 3,
            MYSELF_GUEST_EDIT = 4,
            FRIEND_INFO = 5,
            FRIEND_STATUS = 6,
            FRIEND_GUEST_SETTING = 7,
        }
    }
}
