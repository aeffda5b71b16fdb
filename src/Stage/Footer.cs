/*
 * Runs a seven-tab bottom bar and the campaign captions on three of its tabs. Start instantiates a
 * highlight animation and a badge prefab under each tab's base object. The click handlers switch
 * the scene view, highlight the chosen tab and play a confirm sound, but only after
 * SetFooterActive(true). SetCampaignText sorts the active master campaigns into member, live and
 * gacha lists, and SetCampaignTextImage caches their textures. Update then rotates each list every
 * 60 frames with a cosine fade and drops expired campaigns every 30 frames. _isInitialized and
 * _isCampaignLoadWait defer campaign setup until Start has run.
 */
namespace Stage
{
    public class Footer : UnityEngine.MonoBehaviour
    {
        //! ボタン一覧
        public enum eButtonType
        {
            None = -1,
            Home,
            Member,
            Story,
            Live,
            Room,
            Gacha,
            Menu,
            Max
        }
        
        //! ボタンの数
        private const int FOOTER_BUTTON_NUM = 7;
        
        //! アニメの資源ファイル
        private const string FOOTER_ANIM_FILE = "Anime/Common/pf_fl_cmn_footer_{0:D2}";
        /// <summary>
        /// Start loads INFO_ANIM_FILE for the Room tab and NEW_ANIM_FILE for every other tab, as
        /// the badge shown at the tab's corner.
        /// </summary>
        private const string INFO_ANIM_FILE = "Anime/Common/pf_fl_cmn_new_00";
        private const string NEW_ANIM_FILE = "Anime/Common/pf_fl_cmn_new_00";
        
        //! キャンペーンテキストの資源ファイル
        private const string TEXTURE_PASS = "Campaign/{0:D5}/campaign_text_{0:D5}";
        
        //! オーダー
        private const int FOOTER_ANIME_SORT_ORDER = 10100;
        /// <summary>
        /// Tab animations draw at 10100 and badges at 10200, so a badge renders above its tab's
        /// highlight. The mask panel's 10205 puts it above both.
        /// </summary>
        private const int BATCH_ANIME_SORT_ORDER = 10200;
        private const int MASK_SORT_ORDER = 10205;
        private const int MASK_DEPTH = 1005;
        
        //! カウント数補正
        private const int ANIM_FRAME = 60;
        /// <summary>
        /// Both counters are in frames, not seconds. ANIM_FRAME is one caption rotation and one
        /// full fade cycle; TERM_CHECK_FRAME is the gap between expiry checks. At 60 frames per
        /// second these are one second and half a second.
        /// </summary>
        private const int TERM_CHECK_FRAME = 30;

        /// <summary>
        /// SetMaskActive gives this object's parent a UIPanel so the mask sorts above the footer.
        /// </summary>
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject _mask;

        /// <summary>
        /// Per-tab parents, indexed by eButtonType; Start reparents each tab's animation and badge
        /// under the matching entry.
        /// </summary>
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject[] _base = new UnityEngine.GameObject[FOOTER_BUTTON_NUM];
        
        /// <summary>
        /// Shown for unselected tabs; SetFooterIcon and SetFooterAllDisable switch these and
        /// _onIcons in opposite directions.
        /// </summary>
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject[] _offIcons = new UnityEngine.GameObject[FOOTER_BUTTON_NUM];
        
        /// <summary>
        /// Shown only for the selected tab.
        /// </summary>
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject[] _onIcons = new UnityEngine.GameObject[FOOTER_BUTTON_NUM];

        /// <summary>
        /// Only the Member, Live and Gacha slots are read, by the three Set...CampaignText methods
        /// and Update's fade.
        /// </summary>
        [UnityEngine.SerializeField]
        private UITexture[] _campaignText = new UITexture[FOOTER_BUTTON_NUM];
        
        /// <summary>
        /// The selected tab. SetFooterIcon records it and SetFooterAllEnable restores it.
        /// </summary>
        private eButtonType _buttonType = eButtonType.None;
        
        /// <summary>
        /// Both arrays stay null until Start fills them, which is why the show and hide methods
        /// check for null.
        /// </summary>
        private MelvefenPlayer[] _footerAnim = new MelvefenPlayer[FOOTER_BUTTON_NUM];
        private MelvefenPlayer[] _footerBatchAnim = new MelvefenPlayer[FOOTER_BUTTON_NUM];
        /// <summary>
        /// Badge state kept apart from the badge objects, so it survives SetFooterAllDisable and is
        /// re-applied by Start and SetFooterAllEnable.
        /// </summary>
        private bool[] _isNew = new bool[FOOTER_BUTTON_NUM];
        
        /// <summary>
        /// Defaults to false, so every click handler returns at once until SetFooterActive(true) is
        /// called.
        /// </summary>
        private bool _isActive;
        /// <summary>
        /// Set when SetCampaignText runs while this object is inactive; Start then replays
        /// SetCampaignText(true) and clears the flag.
        /// </summary>
        private bool _isCampaignLoadWait;

        /// <summary>
        /// Set near the end of Start; before that, SetCampaignText returns without building its
        /// lists.
        /// </summary>
        private bool _isInitialized;

        /// <summary>
        /// Campaigns captioned on the Member tab, rebuilt on each SetCampaignText call and pruned
        /// by Update as they expire.
        /// </summary>
        private System.Collections.Generic.List<MasterCampaign.Campaign> _memberCampaignData =
            new System.Collections.Generic.List<MasterCampaign.Campaign>();
        
        /// <summary>
        /// Campaigns captioned on the Live tab. Besides the live types, several gacha and coin
        /// types are sorted into this list.
        /// </summary>
        private System.Collections.Generic.List<MasterCampaign.Campaign> _liveCampaignData =
            new System.Collections.Generic.List<MasterCampaign.Campaign>();
        
        /// <summary>
        /// Campaigns captioned on the Gacha tab.
        /// </summary>
        private System.Collections.Generic.List<MasterCampaign.Campaign> _gachaCampaignData =
            new System.Collections.Generic.List<MasterCampaign.Campaign>();
        
        /// <summary>
        /// SetCampaignText uses this list's count to choose between a direct texture load and a
        /// queued or async load.
        /// </summary>
        private System.Collections.Generic.List<string> _campaignImageList = new System.Collections.Generic.List<string>();
        /// <summary>
        /// SetCampaignTextImage drops each name listed here from _textureList, passes the list to
        /// RemoveAssetGroup, then clears it.
        /// </summary>
        private System.Collections.Generic.List<string> _unloadCampaignList = new System.Collections.Generic.List<string>();

        /// <summary>
        /// Texture cache keyed by the TEXTURE_PASS path. For imageId 42 the key is
        /// "Campaign/00042/campaign_text_00042", because {0:D5} pads to five digits.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, UnityEngine.Texture2D> _textureList =
            new System.Collections.Generic.Dictionary<string, UnityEngine.Texture2D>();

        /// <summary>
        /// Position of the caption shown for each list; Update wraps it to 0 when it reaches the
        /// list's count.
        /// </summary>
        private int _memberCampaignIndex;
        private int _liveCampaignIndex;
        private int _gachaCampaignIndex;
        
        /// <summary>
        /// _frameCounter drives both the rotation and the fade phase, and _checkFrameCounter drives
        /// the expiry check. Both freeze while all three lists are empty.
        /// </summary>
        private int _frameCounter;
        private int _checkFrameCounter;

        //! Unityコンポーネントの開始処理
        private void Awake()
        {
            // Awake runs before Start. A SetNewIcon call made between the two only sets this flag,
            // because the badge doesn't exist yet, and Start re-applies it.
            for (int i = 0; i < FOOTER_BUTTON_NUM; i++)
            {
                _isNew[i] = false;
            }
        }

        //! Unityコンポーネントの開始処理
        private void Start()
        {
            for (int i = 0; i < FOOTER_BUTTON_NUM; i++)
            {
                // The prefab number is one-based, so Home (0) loads pf_fl_cmn_footer_01 and Menu
                // (6) loads pf_fl_cmn_footer_07.
                string anmFile = string.Format(FOOTER_ANIM_FILE, i + 1);
                // The loaded prefab must carry a MelvefenPlayer, since its sortOffset and
                // transform are used straight after.
                _footerAnim[i] = ((UnityEngine.GameObject)UnityEngine.Object.Instantiate(
                    SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(anmFile))).GetComponent<MelvefenPlayer>();
                _footerAnim[i].sortOffset = FOOTER_ANIME_SORT_ORDER;
                // Unit scale and zero position make the animation overlay the tab's base object
                // exactly.
                _footerAnim[i].transform.SetParent(_base[i].gameObject.transform);
                _footerAnim[i].transform.localScale = UnityEngine.Vector3.one;
                _footerAnim[i].transform.localPosition = UnityEngine.Vector3.zero;
                
                UnityEngine.GameObject obj = null;
                if (i == (int)eButtonType.Room)
                {
                    obj = ((UnityEngine.GameObject)UnityEngine.Object.Instantiate(
                        SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(INFO_ANIM_FILE))); 
                }
                else
                {
                    obj = ((UnityEngine.GameObject)UnityEngine.Object.Instantiate(
                        SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(NEW_ANIM_FILE)));
                }
                
                // The badge prefab gets a new MelvefenPlayer added so its sort offset can be raised
                // above the tab animation (10200 against 10100).
                _footerBatchAnim[i] = obj.AddComponent<MelvefenPlayer>();
                _footerBatchAnim[i].sortOffset = BATCH_ANIME_SORT_ORDER;
                _footerBatchAnim[i].transform.SetParent(_base[i].gameObject.transform);
                _footerBatchAnim[i].transform.localScale = UnityEngine.Vector3.one;
                // The (40, 28) local offset moves the badge up and to the right of the tab's
                // centre.
                _footerBatchAnim[i].transform.localPosition = UnityEngine.Vector3.zero + new UnityEngine.Vector3(40, 28, 0);

                // Only the tab equal to _buttonType starts highlighted. On a fresh start that type
                // is None, unless SetFooterIcon ran first, so no tab is lit. Off icons are left as
                // they are here.
                if ((int)_buttonType == i)
                {
                    _footerAnim[i].gameObject.SetActive(true);
                    _onIcons[i].SetActive(true);
                }
                else
                {
                    _footerAnim[i].gameObject.SetActive(false);
                    _onIcons[i].SetActive(false);
                }
                // Now that the badge exists, this shows or hides it from any flag recorded
                // earlier.
                SetNewIcon((eButtonType)i, _isNew[i]);
            }
            
            // Must be set before the replay below, or SetCampaignText would return at its
            // _isInitialized guard.
            _isInitialized = true;
            if (_isCampaignLoadWait)
            {
                SetCampaignText(true);
                _isCampaignLoadWait = false;
            }

            // Assigned after the loop, so the loop used the type set before Start. From here on,
            // SetFooterAllEnable restores Home until a tab is clicked or SetFooterIcon is called.
            _buttonType = eButtonType.Home;
        }

        //! 更新
        private void Update()
        {
            // With all three lists empty the whole body is skipped, and any caption left hidden
            // stays hidden.
            if (_liveCampaignData.Count > 0 || _memberCampaignData.Count > 0 || _gachaCampaignData.Count > 0)
            {
                _checkFrameCounter++;
                // Every 30 frames, campaigns whose IsActive() is false are removed. The loops walk
                // backwards so a removal doesn't shift entries not yet visited.
                if (_checkFrameCounter >= TERM_CHECK_FRAME)
                {
                    _checkFrameCounter = 0;
                    
                    for (int i = _liveCampaignData.Count - 1; i >= 0; i--)
                    {
                        if (_liveCampaignData[i].IsActive() == false)
                        {
                            _liveCampaignData.Remove(_liveCampaignData[i]);
                            // Redraws at the current index. If the list shrank past it, the
                            // caption hides until the next rotation wraps. For example, a
                            // two-entry list at index 1 loses entry 1; index 1 is now out of
                            // range, so the text hides, and 60 frames later the index wraps to 0.
                            SetLiveCampaignText(_liveCampaignIndex);
                        }
                    }
                    
                    for (int i = _memberCampaignData.Count - 1; i >= 0; i--)
                    {
                        if (_memberCampaignData[i].IsActive() == false)
                        {
                            _memberCampaignData.Remove(_memberCampaignData[i]);
                            SetMemberCampaignText(_memberCampaignIndex);
                        }
                    }

                    for (int i = _gachaCampaignData.Count - 1; i >= 0; i--)
                    {
                        if (_gachaCampaignData[i].IsActive() == false)
                        {
                            _gachaCampaignData.Remove(_gachaCampaignData[i]);
                            SetGachaCampaignText(_gachaCampaignIndex);
                        }
                    }

                }
                
                _frameCounter++;
                // Every 60 frames each non-empty list advances one caption. A three-entry list
                // shows 0, 1, 2, 0 and so on.
                if (_frameCounter >= ANIM_FRAME)
                {
                    _frameCounter = 0;
                    
                    if (_memberCampaignData.Count > 0)
                    {
                        _memberCampaignIndex++;
                        if (_memberCampaignIndex >= _memberCampaignData.Count)
                        {
                            _memberCampaignIndex = 0;
                        }
                        SetMemberCampaignText(_memberCampaignIndex);
                    }
                    
                    if (_liveCampaignData.Count > 0)
                    {
                        _liveCampaignIndex++;
                        if (_liveCampaignIndex >= _liveCampaignData.Count)
                        {
                            _liveCampaignIndex = 0;
                        }
                        SetLiveCampaignText(_liveCampaignIndex);
                    }                    
                    
                    if (_gachaCampaignData.Count > 0)
                    {
                        _gachaCampaignIndex++;
                        if (_gachaCampaignIndex >= _gachaCampaignData.Count)
                        {
                            _gachaCampaignIndex = 0;
                        }
                        SetGachaCampaignText(_gachaCampaignIndex);
                    }                    
                }
                                
                // The phase runs from 0 to 59/60, and alpha = 0.5 - 0.5·cos(2π·phase). At frame 0
                // alpha is 0, at frame 30 it is 1, and it falls back toward 0, so each caption
                // swap happens while the text is invisible.
                float cos = _frameCounter / (float)ANIM_FRAME;
                float alpha = 0.50f - 0.50f * UnityEngine.Mathf.Cos(6.28318548f * cos);
                // Alpha is only set for tabs with campaigns; an empty list's caption is already
                // hidden by its Set...CampaignText call.
                if (_memberCampaignData.Count > 0)
                {
                    _campaignText[(int)eButtonType.Member].alpha = alpha;
                }
                
                if (_liveCampaignData.Count > 0)
                {
                    _campaignText[(int)eButtonType.Live].alpha = alpha;
                }
                
                if (_gachaCampaignData.Count > 0)
                {
                    _campaignText[(int)eButtonType.Gacha].alpha = alpha;
                }
            }
        }

        /// <summary>
        /// フッターアイコンの設定
        /// </summary>
        /// <param name="type"></param>
        public void SetFooterIcon(eButtonType type)
        {
            // The tab matching type gets its on icon and animation, and every other tab gets its
            // off icon. With None, no index matches, so all tabs show off. The null checks let
            // this run before Start.
            for (int i = 0; i < FOOTER_BUTTON_NUM; i++)
            {
                if (i == (int)type)
                {
                    _offIcons[i].SetActive(false);
                    _onIcons[i].SetActive(true);

                    if (_footerAnim[i] != null)
                    {
                        _footerAnim[i].gameObject.SetActive(true);
                    }
                }
                else
                {
                    _offIcons[i].SetActive(true);
                    _onIcons[i].SetActive(false);
                    
                    if (_footerAnim[i] != null)
                    {
                        _footerAnim[i].gameObject.SetActive(false);
                    }
                }
            }

            // Recorded so that SetFooterAllEnable can restore this selection.
            _buttonType = type;
        }

        /// <summary>
        /// NEWのアイコン表示設定
        /// </summary>
        /// <param name="type"></param>
        /// <param name="isNew"></param>
        public void SetNewIcon(eButtonType type, bool isNew)
        {
            // Before Start the badge is null; the flag is still stored so that Start can apply it.
            if (_footerBatchAnim[(int)type] != null)
            {
                _footerBatchAnim[(int)type].gameObject.SetActive(isNew);
            }
            
            _isNew[(int)type] = isNew;
        }

        /// <summary>
        /// フッターを全て無効にする
        /// </summary>
        public void SetFooterAllDisable()
        {
            // Hides every highlight and badge but leaves _buttonType and _isNew unchanged, so
            // SetFooterAllEnable can bring the same state back.
            for (int i = 0; i < FOOTER_BUTTON_NUM; i++)
            {
                _offIcons[i].SetActive(true);
                _onIcons[i].SetActive(false);

                if (_footerAnim[i] != null)
                {
                    _footerAnim[i].gameObject.SetActive(false);
                }
                
                if (_footerBatchAnim[i] != null && _footerBatchAnim[i].gameObject.activeSelf)
                {
                    _footerBatchAnim[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// フッターを全て有効にする
        /// </summary>
        public void SetFooterAllEnable()
        {
            // Restores the selected tab first, then re-shows only the badges whose flag is set.
            // Badges with a false flag were already hidden by SetFooterAllDisable.
            SetFooterIcon(_buttonType);

            for (int i = 0; i < FOOTER_BUTTON_NUM; i++)
            {
                if (_footerBatchAnim[i] != null && _isNew[i])
                {
                    _footerBatchAnim[i].gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// マスクの表示設定
        /// </summary>
        /// <param name="enable"></param>
        public void SetMaskActive(bool enable)
        {
            // Enabling gives the mask's parent a UIPanel, adding one if it is absent, with sort
            // order 10205 and depth 1005. Disabling only hides the mask and leaves the panel as it
            // is.
            if (enable)
            {
                UnityEngine.GameObject obj = _mask.gameObject.transform.parent.gameObject;
                UIPanel panel = obj.GetComponent<UIPanel>();
                if (panel == null)
                {
                    panel = obj.AddComponent<UIPanel>();
                }
                panel.sortingOrder = MASK_SORT_ORDER;
                panel.depth = MASK_DEPTH;
            }

            _mask.SetActive(enable);
        }

        /// <summary>
        /// キャンペーンテキストの設定
        /// </summary>
        public void SetCampaignText(bool isLoad = false)
        {
            // With no campaign master data loaded, nothing changes and nothing is deferred.
            MasterCampaign masterCampaign = SingletonMonoBehaviour<MasterDataManager>.
                instance.masterCampaign;
            if (masterCampaign == null)
            {
                return;
            }

            // This only flags a deferral; if Start has already run, the code below continues
            // anyway.
            if (this.gameObject.activeSelf == false)
            {
                _isCampaignLoadWait = true;
            }

            if (_isInitialized == false)
            {
                return;
            }

            // The lists are rebuilt, but the rotation indices are kept. A shorter new list can
            // leave an index out of range, and that caption stays hidden until Update wraps it.
            _memberCampaignData.Clear();
            _liveCampaignData.Clear();
            _gachaCampaignData.Clear();
            
            var campaignList = new System.Collections.Generic.List<string>();
            var campaignImageList = new System.Collections.Generic.List<string>();
            
            // Each campaign type from 0 up to, but not including, ALL is asked for its active
            // campaign, and each result is sorted into one of the three lists.
            for (int i = 0; i < (int)MasterCampaign.eCampaignType.ALL; i++)
            {
                MasterCampaign.Campaign campaign = masterCampaign.GetActiveCampaignData((MasterCampaign.eCampaignType)i);
                if (campaign != null)
                {
                    string fileName = string.Format("campaign_text_{0:D5}.unity3d", campaign.imageId);
                    // Deduplicates by image file name. When two types share an imageId, only the
                    // lower type value is kept.
                    if (campaignList.Contains(fileName))
                    {
                        continue;
                    }

                    campaignList.Add(string.Format("campaign_text_{0:D5}.unity3d", campaign.imageId));
                    switch (i)
                    {
                        case (int)MasterCampaign.eCampaignType.LiveMember:
                        case (int)MasterCampaign.eCampaignType.LiveMember_Recruit:
                        case (int)MasterCampaign.eCampaignType.LiveMemberGuerrila:
                            _memberCampaignData.Add(campaign);
                            break;
                        
                        // LiveScore and LivePerformance share one slot: whichever is met first is
                        // added, and the other is skipped once either type is in the live list.
                        case (int)MasterCampaign.eCampaignType.LiveScore:
                        case (int)MasterCampaign.eCampaignType.LivePerformance:
                            bool isFind = false;
                            for (int j = 0; j < _liveCampaignData.Count; j++)
                            {
                                if (_liveCampaignData[j].type == (int)MasterCampaign.eCampaignType.LiveScore ||
                                    _liveCampaignData[j].type == (int)MasterCampaign.eCampaignType.LivePerformance)
                                {
                                    isFind = true;
                                    break;
                                }
                            }

                            if (isFind == false)
                            {
                                _liveCampaignData.Add(campaign);
                            }
                            
                            break;
                        
                        // These types, gacha and coin ones included, are captioned on the Live
                        // tab, not the Gacha tab.
                        case (int)MasterCampaign.eCampaignType.Gacha_Challenge:
                        case (int)MasterCampaign.eCampaignType.Gacha_Halloween:
                        case (int)MasterCampaign.eCampaignType.Gacha_Xmas:
                        case (int)MasterCampaign.eCampaignType.ExchangeCoin:
                        case (int)MasterCampaign.eCampaignType.LiveGuerrila:
                            _liveCampaignData.Add(campaign);
                            break;
                        
                        case (int)MasterCampaign.eCampaignType.Gacha_PickUp:
                        case (int)MasterCampaign.eCampaignType.Gacha_Flash:
                        case (int)MasterCampaign.eCampaignType.Gacha_Ten_Coin:
                            _gachaCampaignData.Add(campaign);
                            break;
                    }
                }
            }

            // ゲリラライブのキャンペーンが別だから別にチェック
            var scheduleData = SingletonMonoBehaviour<WorkDataManager>.instance.scheduleData;
            // When a guerrilla schedule is active, the LiveGuerrila campaign is added again. This
            // add skips the image-name check used in the loop above.
            var scheduleActive = scheduleData.GetActiveSchedule(WorkScheduleData.eScheduleType.Guerrilla);
            if (scheduleActive != null)
            {
                var campaign =
                    masterCampaign.GetActiveCampaignData(MasterCampaign.eCampaignType.LiveGuerrila);
                if (campaign != null)
                {
                    campaignList.Add(string.Format("campaign_text_{0:D5}.unity3d", campaign.imageId));
                    _liveCampaignData.Add(campaign);
                }
            }

            // If _campaignImageList is empty, or no new images are listed, textures load
            // synchronously through SetCampaignTextImage. Otherwise an active object either starts
            // an async group load that calls back into SetCampaignTextImage (when isLoad is true,
            // as from Start) or queues the images with SceneManager, and an inactive object
            // defers.
            if (_campaignImageList.Count > 0)
            {
                // 新規にロード必要なものを入れる
                if (campaignImageList.Count > 0)
                {
                    if (this.gameObject.activeSelf)
                    {
                        if (isLoad)
                        {
                            StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.
                                instance.LoadAssetGroupAsync(campaignImageList, SetCampaignTextImage,true,false));
                        }
                        else
                        {
                            for (int i = 0; i < campaignImageList.Count; i++)
                            {
                                SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(campaignImageList[i]);
                            }
                        }
                    }
                    else
                    {
                        _isCampaignLoadWait = true;
                    }
                }
                else
                {
                    SetCampaignTextImage();
                }
            }
            else
            {
                SetCampaignTextImage();
            }
        }

        /// <summary>
        /// Joins the entries, each followed by a comma, so "a" and "b" give "a,b,".
        /// </summary>
        private void DebugText(System.Collections.Generic.List<string> strList)
        {
            if (strList.Count > 0)
            {
                string str = string.Empty;
                for (int i = 0; i < strList.Count; i++)
                {
                    str += strList[i] + ",";
                }
            }
        }
        
        /// <summary>
        /// Loads each listed campaign's texture into _textureList once per path, then redraws all
        /// three captions at their current indices, then releases the groups named in
        /// _unloadCampaignList.
        /// </summary>
        public void SetCampaignTextImage()
        {
            for (int i = 0; i < _memberCampaignData.Count; i++)
            {
                string fileName = string.Format(TEXTURE_PASS, _memberCampaignData[i].imageId);
                if (_textureList.ContainsKey(fileName) == false)
                {
                    var tex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<UnityEngine.Texture2D>(fileName);
                    _textureList.Add(fileName, tex);
                }
            }
            
            for (int i = 0; i < _liveCampaignData.Count; i++)
            {
                string fileName = string.Format(TEXTURE_PASS, _liveCampaignData[i].imageId);
                if (_textureList.ContainsKey(fileName) == false)
                {
                    var tex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<UnityEngine.Texture2D>(fileName);
                    _textureList.Add(fileName, tex);
                }
            }
            
            for (int i = 0; i < _gachaCampaignData.Count; i++)
            {
                string fileName = string.Format(TEXTURE_PASS, _gachaCampaignData[i].imageId);
                if (_textureList.ContainsKey(fileName) == false)
                {
                    var tex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<UnityEngine.Texture2D>(fileName);
                    _textureList.Add(fileName, tex);
                }
            }
            
            // Runs after the loads so each caption finds its texture in the cache.
            SetMemberCampaignText(_memberCampaignIndex);
            SetLiveCampaignText(_liveCampaignIndex);
            SetGachaCampaignText(_gachaCampaignIndex);
            
            // Runs after the redraw, so the captions are already set before these cache entries
            // are removed.
            for (int i = 0; i < _unloadCampaignList.Count; i++)
            {
                if (_textureList.ContainsKey(_unloadCampaignList[i]))
                {
                    _textureList.Remove(_unloadCampaignList[i]);
                }
            }
            SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetGroup(_unloadCampaignList);
            _unloadCampaignList.Clear();
        }
        
        /// <summary>
        /// キャンペーン（メンバー）の設定
        /// </summary>
        public void SetMemberCampaignText(int index)
        {
            // An index outside the list, including any index on an empty list, clears and hides
            // the caption. So does a path missing from _textureList. Update calls this on every
            // rotation and expiry.
            UITexture text = _campaignText[(int)eButtonType.Member];

            if (index < 0 || _memberCampaignData.Count <= index)
            {
                text.mainTexture = null;
                text.gameObject.SetActive(false);
                return;
            }
            
            string fileName = string.Format(TEXTURE_PASS, _memberCampaignData[index].imageId);
            if (_textureList.ContainsKey(fileName))
            {
                text.mainTexture = _textureList[fileName];
                // Width and height are taken from the cached texture through
                // ResourcesManager.calcTextureSize rather than set fixed.
                text.width = ResourcesManager.calcTextureSize(_textureList[fileName].width);
                text.height = ResourcesManager.calcTextureSize(_textureList[fileName].height);
                text.gameObject.SetActive(true);
            }
            else
            {
                text.mainTexture = null;
                text.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// キャンペーン（ライブ）の設定
        /// </summary>
        public void SetLiveCampaignText(int index)
        {
            // Same rules as SetMemberCampaignText, applied to the Live caption and
            // _liveCampaignData.
            UITexture text = _campaignText[(int)eButtonType.Live];

            if (index < 0 || _liveCampaignData.Count <= index)
            {
                text.mainTexture = null;
                text.gameObject.SetActive(false);
                return;
            }

            string fileName = string.Format(TEXTURE_PASS, _liveCampaignData[index].imageId);
            if (_textureList.ContainsKey(fileName))
            {
                text.mainTexture = _textureList[fileName];
                text.width = ResourcesManager.calcTextureSize(_textureList[fileName].width);
                text.height = ResourcesManager.calcTextureSize(_textureList[fileName].height);
                text.gameObject.SetActive(true);
            }
            else
            {
                text.mainTexture = null;
                text.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// キャンペーン（ガチャ）の設定
        /// </summary>
        public void SetGachaCampaignText(int index)
        {
            // Same rules again, for the Gacha caption and _gachaCampaignData.
            UITexture text = _campaignText[(int)eButtonType.Gacha];

            if (index < 0 || _gachaCampaignData.Count <= index)
            {
                text.mainTexture = null;
                text.gameObject.SetActive(false);
                return;
            }

            string fileName = string.Format(TEXTURE_PASS, _gachaCampaignData[index].imageId);
            if (_textureList.ContainsKey(fileName))
            {
                text.mainTexture = _textureList[fileName];
                text.width = ResourcesManager.calcTextureSize(_textureList[fileName].width);
                text.height = ResourcesManager.calcTextureSize(_textureList[fileName].height);
                text.gameObject.SetActive(true);
            }
            else
            {
                text.mainTexture = null;
                text.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Only gates the click handlers; it doesn't change anything that is shown.
        /// </summary>
        public void SetFooterActive(bool isActive)
        {
            _isActive = isActive;
        }

        /// <summary>
        /// Each handler returns while the footer is inactive. Otherwise it changes the scene view,
        /// then highlights its own tab, then plays the Decide_1 sound.
        /// </summary>
        public void OnClickHomeButton()
        {
            if (!_isActive)
            {
                return;
            }

            SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Home);
            SetFooterIcon(eButtonType.Home);

            SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Decide_1);
        }

        public void OnClickMemberButton()
        {
            if (!_isActive)
            {
                return;
            }
            
            SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Member_Top);
            SetFooterIcon(eButtonType.Member);
            
            SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Decide_1);
        }

        public void OnClickStoryButton()
        {
            if (!_isActive)
            {
                return;
            }
            
            SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Story_Select);
            SetFooterIcon(eButtonType.Story);
            
            SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Decide_1);
        }

        public void OnClickLiveButton()
        {
            if (!_isActive)
            {
                return;
            }
            
            // When the current view is already one of the live-select views,
            // LiveSelectSceneManager switches back to its own Live_Select view instead of the
            // scene-wide view being changed.
            if (SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId () == StageSceneDefine.eViewId.Live_Select ||
                SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId () == StageSceneDefine.eViewId.Live_Select_Guest_Select ||
                SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId () == StageSceneDefine.eViewId.Live_Select_Party_Select ||
                SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId () == StageSceneDefine.eViewId.Live_Select_Member_Edit)
            {
                SingletonMonoBehaviour<LiveSelectSceneManager>.instance.ChangeView (LiveSelectSceneManager.eViewId.Live_Select);
            }
            else
            {
                SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Live_Select);
            }
            
            // The Live tab is highlighted whichever branch above ran.
            SetFooterIcon(eButtonType.Live);
            
            SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Decide_1);
        }

        public void OnClickRoomButton()
        {
            if (!_isActive)
            {
                return;
            }
            
            SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Room_Mine);
            SetFooterIcon(eButtonType.Room);
            
            SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Decide_1);
        }

        public void OnClickGachaButton()
        {
            if (!_isActive)
            {
                return;
            }
            
            SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Gacha_Select);
            SetFooterIcon(eButtonType.Gacha);
            
            SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Decide_1);
        }

        public void OnClickMenuButton()
        {
            if (!_isActive)
            {
                return;
            }
            
            SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Menu_Top);
            SetFooterIcon(eButtonType.Menu);
            
            SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Decide_1);
        }
    }
}
