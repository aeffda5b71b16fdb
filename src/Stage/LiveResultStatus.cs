/*
 * Runs the result status screen shown after a live. It counts up experience, money and fans, plays
 * the reward plates, then the bond or supporter points, released rewards, story unlocks and the
 * next button, in a fixed order. AddLoadResource queues every asset the sequence needs from the
 * shared TempData result. FinishLoad then binds textures and calls Init, which wires callbacks on
 * the child panels and popup managers, and StartViewProcess starts the first step. Progress is
 * held in _nowStatus, which ChangeState advances each time a child animation reports back and the
 * 0.3 second DelayAnimation coroutine has run. A tap seen in Update instead hands _nowSkipStatus
 * to SkipAnimation, which forces phases to their end state. Both paths pause on popups, resume
 * from the popup managers' close callbacks and meet at FinishAnime, after which plate paging, info
 * popups and the next button respond.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Stage
{
    /// <summary>
    /// ライブ成功結果経験値ステータス
    /// </summary>
    public class LiveResultStatus : LiveResultViewBase
    {
        /// <summary>アニメーションステータス</summary>
        private enum eAnimeState
        {
            /// <summary>
            /// The finish callbacks and FinishRewardChangeAnimation compare these states with &lt;=
            /// and &gt;=, so declaration order is playback order. Reordering or inserting members
            /// changes which late callbacks are ignored. For example, FinishSlideInAnimation only
            /// advances while _nowStatus &lt;= SlideIn, so once a skip has jumped to ExpTextAnime a
            /// late tween finish does nothing.
            /// </summary>
            Wait = 0,           //待機
            SlideIn,            //ステータス画面スライドイン
            ExpTextAnime,       //経験値テキスト加算
            MoneyTextAnime,     //お金テキスト加算
            FanTextAnime,       //ファンテキスト加算
            RewardAnime,        //アイドル報酬表示
            IdolTextAnime,      //アイドルテキスト加算
            /// <summary>
            /// Also the state held in Party while the bond panel's fan bonus plays, because the
            /// IdleHeartAnime case sets it before PlayFanBonusAnimation.
            /// </summary>
            FriendPointTextAnime,//サポーター絆P加算
            /// <summary>
            /// Entered only when _animeType is Party, from the IdolTextAnime case of ChangeState.
            /// </summary>
            IdleHeartAnime,     //アイドル報酬の絆ゲージ上昇
            ReleasePopup,       //解放内容表示
            /// <summary>
            /// Entered only for Tour results that unlocked atapon stories; one popup is shown per
            /// id in _getAtaponPointStepStoryCsvId.
            /// </summary>
            AtaponStoryPopupAnime,  //アタポンストーリー演出
            AddRoomStoryPopupAnime, //ルームストーリー表示
            ButtonAnime,        //次に遷移用のボタンの表示
            /// <summary>
            /// The state every input handler waits for: icon popups, plate paging and the next
            /// button check for it with ==.
            /// </summary>
            FinishAnime,        //アニメーション終了状態.
            /// <summary>
            /// Set by PrepareEndView; being past FinishAnime, it makes PushIconButton, the arrow
            /// handlers and PushNextButton ignore input during the exit slide.
            /// </summary>
            NextSceneAnime,     //次のシーンへ遷移際のアニメーション
        }
        /// <summary>アニメーションタイプ</summary>
        public enum eAnimeType
        {
            /// <summary>
            /// Set by default in AddLoadResource for any result type other than Medley, Party or
            /// Tour; it shows the supporter panel, skips room stories and exits to the
            /// Live_Result_Heart view.
            /// </summary>
            Normal = 0, //通常
            /// <summary>
            /// Behaves like Normal in every branch of this class; the value is only passed on to
            /// the friend panel through its animeType.
            /// </summary>
            Medley, //メドレー
            /// <summary>
            /// Shows the bond (heart) panel for the player's own party card instead of the
            /// supporter panel, adds the heart phase, released rewards and room stories, and exits
            /// to Party_Top.
            /// </summary>
            Party,  //ペアライブ
            /// <summary>
            /// Keeps the supporter panel but adds released rewards, atapon story popups and room
            /// stories, and exits to Tour_Top.
            /// </summary>
            Tour,   //ツアー
        }

        /// <summary>スキップステート</summary>
        private enum eSkipState
        {
            /// <summary>
            /// Skip steps form their own ladder beside eAnimeState. Each case in SkipAnimation
            /// forces its phase to the end, moves _nowSkipStatus on and, when nothing is blocking,
            /// calls SkipAnimation again, so one tap can pass through several steps. The WaitClose
            /// members have no case there, so a tap while one is current does nothing until
            /// ChangeState, run after the popup closes, replaces it.
            /// </summary>
            ByExpAnime = 0,          //経験値アニメーションによるスキップ処理
            ByRankAnime,            //ランクアニメによるスキップ処理
            ByIdolAnime,            //アイドル報酬アニメによるスキップ処理
            ByIdolHeartAnime,       //アイドル報酬(絆変動)アニメによるスキップ処理
            ByReleasePopup,         //解放内容表示によるスキップ処理
            WaitCloseReleasePopup,  //解放内容クローズ待ち
            ByAtaponStoryPopup,     //アタポンストーリーによるスキップ処理
            WaitCloseAtaponStoryPopup,//アタポンストーリークローズ待ち
            ByAddRoomStoryPopup,    //ルームストーリー開放によるスキップ処理
            WaitCloseAddRoomStoryPopup,//ルームストーリークローズ待ち
            /// <summary>
            /// Terminal skip step. It is reached when the room-story step has nothing to show, or
            /// from FinishClosePopup after the last room story closes.
            /// </summary>
            BySkipFinish,           //スキップ終了前
            /// <summary>
            /// Once set, Update stops calling SkipAnimation. It is set by the BySkipFinish step, by
            /// the ButtonAnime case of ChangeState and by both tutorial exits.
            /// </summary>
            SkipFinish,             //スキップされて終了した状態
        }

        /// <summary>
        /// Duration of the slide-in set in Start and of the reverse slide started in
        /// PrepareEndView.
        /// </summary>
        private const float SLIDE_ANIME_TIME = 0.3f;
        /// <summary>
        /// Pause that DelayAnimation waits before calling ChangeState; every phase end goes through
        /// it, so consecutive phases are separated by 0.3 seconds.
        /// </summary>
        private const float DELAY_ANIME_TIME = 0.3f;

        /// <summary>
        /// Per-item part of the DelayItemRewardAnimation wait. The total is 0.4 + 0.2 × itemCount,
        /// so three trailing items wait 1.0 second before the plate changes.
        /// </summary>
        private const float DELAY_ITEM_REWARD_TIME=0.2f;        //アイテム演出時の演出までの待ち時間
        private const float DELAY_DEFAULT_ITEM_REWARD_TIME = 0.4f;  //アイテム演出時の最初の待ち時間
        /// <summary>
        /// Wait DelayRewardChangeAnimation adds between a plate finishing its slide to the centre
        /// and that plate's reward animation starting.
        /// </summary>
        private const float DELAY_REWARD_CHANGE_ANIME_TIME = 0.6f;    //報酬変更時の待ち時間
        /// <summary>
        /// Texture name bound in FinishLoad for SR and UR card drops. {0:000000} zero-pads the card
        /// id to six digits and is used twice, so id 1234 gives "Card/001234/bg/bg_001234".
        /// </summary>
        private const string IMG_CHARA_BASE_PATH ="Card/{0:000000}/bg/bg_{0:000000}";
        /// <summary>
        /// The second argument is a two-digit title variant. FinishLoad passes 2 for SR and 3
        /// otherwise, the same split AddLoadResource uses for the card_gacha bundle names.
        /// </summary>
        private const string IMG_CARD_TITLE_PATH="Card/{0:000000}/gacha/gacha_{0:000000}_{1:00}_title";
        /// <summary>
        /// Keyed by the card's chara id padded to three digits, matching the chara_gacha bundle
        /// queued in AddLoadResource.
        /// </summary>
        private const string IMG_CARD_NAME_PATH="Chara/{0:000}/gacha/gacha_{0:000}_name";
        /// <summary>
        /// Sizes the plate array and bounds the loops over plates. The rank-reward loops also use
        /// it as a count, reading rewardData[0] and rewardData[1] of the new producer rank.
        /// </summary>
        private const int MAX_REWARD_PLATE_NUM = 2;

        //状態
        private eAnimeState _nowStatus;
        /// <summary>
        /// Tells the next tap which skip step to run. ChangeState and SkipAnimation both write it,
        /// so it only loosely follows _nowStatus.
        /// </summary>
        private eSkipState _nowSkipStatus;

        //カード入手しているかフラグ
        private bool _isExistNewCard;
        //ロード完了しているかフラグ
        private bool _isLoadFinish;
        /// <summary>
        /// Set when the reward sequence itself opens a newly obtained card's info popup. Update
        /// ignores taps while it is set, and FinishClosePopup clears it when a Card_Info popup
        /// closes.
        /// </summary>
        private bool _isNewPopup;

        //最初のスライドアニメをスキップしていないかフラグ
        private bool _firstSlideSkipFlag;
        /// <summary>表示しているプレート番号</summary>
        private int _selectRewardPlateIndex;
        /// <summary>一番大きいプレート番号</summary>
        private int _maxRewardPlateIndex;
        /// <summary>今出しているアタポンストーリー番号</summary>
        private int _nowAtaponStoryCount;
        
        /// <summary>アニメーションタイプ</summary>
        private eAnimeType _animeType;

        //プロデューサーランクアニメの再生状態かどうか.
        private bool _isPlayingRankAnimation;
        //スライドイン演出終了後の座標
        private Vector3 _slideAnimeFinishPosition;
        //チュートリアルクラス
        private LiveResultStatusTutorial _tutorialClass;
        //今何番目のルームストーリーを表示しているか
        private int _nowAddRoomStoryCount;

        /// <summary>ステータスのスライドアニメに使用するトゥイーン.</summary>
        [SerializeField]
        private TweenPosition _slideAnimeTween;
        /// <summary>ユーザー情報</summary>
        [SerializeField]
        private LiveResultStatusUserInfo _liveResultStatusUserInfo;
        /// <summary>報酬リストプレート</summary>
        [SerializeField]
        private LiveResultStatusReward[] _liveResultStatusReward = new LiveResultStatusReward[MAX_REWARD_PLATE_NUM];
        /// <summary>報酬リストプレートのLボタン</summary>
        [SerializeField]
        private StageButton2D _rewardArrowLButton;
        /// <summary>報酬リストプレートのRボタン</summary>
        [SerializeField]
        private StageButton2D _rewardArrowRButton;
        /// <summary>フレンド情報</summary>
        [SerializeField]
        private LiveResultStatusFriend _liveResultStatusFriend;
        /// <summary>サプレート情報</summary>
        [SerializeField]
        private LiveResultStatusHeart _liveResultStatusHeart;
        /// <summary>次に遷移する際に使用するボタンのクラス</summary>
        [SerializeField]
        private LiveResultNextButton _liveResultNextButton;
        /// <summary>ステータス画面の各ポップアップを制御するもの.</summary>
        [SerializeField]
        private LiveResultStatusPopupManager _popupManager;
        /// <summary>
        /// Second popup manager, used for the bond-max popup in Party and the atapon story popups
        /// in Tour. Init passes true or false for the mode, and its OK button reports to
        /// FinishCloseHeartPopup.
        /// </summary>
        [SerializeField]
        private LiveResultHeartPopupManager _heartPopupManager;

        /// <summary>
        /// Prefab instantiated under this object in tutorial_type_2 mode to create _tutorialClass.
        /// </summary>
        [SerializeField]
        private GameObject _tutorialObject;
        /// <summary>
        /// Page dots under the reward plates. They are hidden when there is one plate; otherwise
        /// selectIndex is updated on every plate change.
        /// </summary>
        [SerializeField]
        private LiveSelectPartyIndicators _indicators;
        /// <summary>
        /// Both anchors receive the scene's main camera in Awake.
        /// </summary>
        [SerializeField]
        private UIAnchor _centerAnchor;
        [SerializeField]
        private UIAnchor _downAnchor;
                
        /// <summary>
        /// 起動＆セットアップ
        /// </summary>
        void Awake()
        {
            // Points the anchors at the main camera owned by the SceneManager singleton so they
            // position against the camera that renders this view.
            _centerAnchor.uiCamera = SingletonMonoBehaviour<SceneManager>.instance.mainCamera;
            _downAnchor.uiCamera = SingletonMonoBehaviour<SceneManager>.instance.mainCamera;
        }


        /// <summary>
        /// 起動スタート処理.
        /// </summary>
        void Start()
        {
            // Both flags start false. _isLoadFinish becomes true only in StartViewProcess, so
            // Update and OnPushOsBackKey ignore input until the view is shown.
            _isLoadFinish = false;
            _isNewPopup = false;
            _liveResultNextButton.Init();
            // スライドアニメ
            Vector3 pos = _slideAnimeTween.gameObject.transform.localPosition;

            // NGUI's EventDelegate looks the method up by name, so renaming FinishSlideInAnimation
            // would stop the slide-in from advancing the sequence.
            EventDelegate finishDelegate = new EventDelegate(this, "FinishSlideInAnimation");
            _slideAnimeTween.SetOnFinished(finishDelegate);
            _slideAnimeTween.duration = SLIDE_ANIME_TIME;
            // The position the panel has in the scene becomes the tween's end point, and the panel
            // is moved to the tween's start so PlayForward slides it in. _slideAnimeFinishPosition
            // keeps the end point so the skip path can snap straight to it.
            _slideAnimeTween.to = pos;
            _slideAnimeTween.gameObject.transform.localPosition = _slideAnimeTween.from;

            _slideAnimeFinishPosition = _slideAnimeTween.to;
        }

        #region リソースロード周り
        /// <summary>
        /// このビューで必要なロードをセットする.
        /// </summary>
        public override void AddLoadResource()
        {
            // Reset each time resources are queued and set below when any drop is a card; Init
            // reads it to create the card info popup in advance.
            _isExistNewCard = false;

            // Both result records are read from the TempData singleton; every branch below queues
            // loads based on their contents.
            TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
            TempData.LiveResultTempData resultTemp = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;

            //チュートリアルの場合はサポーター情報が空の為必要なデータを詰めておく.
            if (liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_2)
            {
                // In tutorial_type_2 a supporter entry is built here and stored in liveTemp, so
                // the default branch below, the friend panel and PushIconButton all find a
                // supporter card. The field values are fixed.
                TempData.LiveTempData.SupporterInfo tutorialSupporter = new TempData.LiveTempData.SupporterInfo();
                tutorialSupporter.supporterId = 0;
                tutorialSupporter.supporterName = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.LiveSelect0047);
                tutorialSupporter.supporterRank = 5;
                tutorialSupporter.friendFlag = false;
                tutorialSupporter.addFriendPoint = 10;
                tutorialSupporter.cardData = new WorkCardData.CardData();
                tutorialSupporter.cardData.SetCardId(300028);
                tutorialSupporter.cardData.step = 0;
                tutorialSupporter.cardData.love = 0;
                tutorialSupporter.cardData.level = 45;
                tutorialSupporter.cardData.SetLiveSkillLevel(10);
                tutorialSupporter.emblemId = 1000001;
                liveTemp._selectSupporterInfo = tutorialSupporter;
            }

            // Each drop queues its icon bundle; cards and drops with a rarity add more assets
            // below.
            for (int i = 0; i < resultTemp._dropList.Count; ++i)
            {
                TempData.LiveResultTempData.DropData dropData = resultTemp._dropList[i];

                //アイテムリソース
                SingletonMonoBehaviour<LiveResultSceneManager>.instance.AddLoadData(StageUtil.GetRewardIconAssetBundlePath(dropData.rewardType, dropData.id, dropData.num, true));

                // Card drops also need the large and petit textures created for the plate icons
                // and the card popup.
                if (dropData.rewardType == MasterDataDefineLabel.RewardType.CARD)
                {
                    _isExistNewCard = true;

                    //カード画像 Lサイズとプチサイズ
                    SingletonMonoBehaviour<LiveResultSceneManager>.instance.AddLoadDataWithCreateTexture(LiveResultDownloadManager.eTextureType.Card_Icon_L, dropData.id);
                    SingletonMonoBehaviour<LiveResultSceneManager>.instance.AddLoadDataWithCreateTexture(LiveResultDownloadManager.eTextureType.Card_Icon_Petit, dropData.id);
                }

                // A drop with any rarity other than NONE plays a drop effect, so its animation and
                // sound are queued. Center and Side drop types add a second animation and sound.
                if (dropData.rareType != MasterDataDefineLabel.RarityType.NONE)
                {
                    //drop演出
                    SingletonMonoBehaviour<LiveResultSceneManager>.instance.AddLoadData("anime_fl_lir_cardnew_01.unity3d");
                    SingletonMonoBehaviour<LiveResultSceneManager>.instance.AddLoadData("s/se_caravan.acb");

                    if (dropData.dropType == (int)TempData.LiveResultTempData.eDropType.Center ||
                        dropData.dropType == (int)TempData.LiveResultTempData.eDropType.Side)
                    {
                        SingletonMonoBehaviour<LiveResultSceneManager>.instance.AddLoadData("anime_fl_lir_cardnew_02.unity3d");
                        SingletonMonoBehaviour<LiveResultSceneManager>.instance.AddLoadData("s/se_party.acb");

                        // Cut-in assets are queued only for card drops whose rarity is neither N
                        // nor R. Event rarity loads a per-card animation named after the id; every
                        // other such rarity loads the common animation plus the background, title
                        // and name bundles.
                        if (dropData.rewardType == MasterDataDefineLabel.RewardType.CARD &&
                            dropData.rareType != MasterDataDefineLabel.RarityType.N &&
                            dropData.rareType != MasterDataDefineLabel.RarityType.R)
                        {
                            MasterCardData.CardData card = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData(dropData.id);
                            if (dropData.rareType == MasterDataDefineLabel.RarityType.Event)
                            {
                                SingletonMonoBehaviour<LiveResultSceneManager>.instance.AddLoadData(string.Format("anime_fl_eve_drop_{0:000000}_00.unity3d", dropData.id));
                            }
                            else
                            {
                                SingletonMonoBehaviour<LiveResultSceneManager>.instance.AddLoadData("anime_fl_eve_dropcommonsr_00.unity3d");

                                //キャラ演出
                                SingletonMonoBehaviour<LiveResultSceneManager>.instance.AddLoadData(string.Format("card_bg_{0:D6}.unity3d", card.id));
                                if (dropData.rareType == MasterDataDefineLabel.RarityType.SR)
                                {
                                    // Title variant 2 for SR and 3 for any other rarity reaching
                                    // this branch; FinishLoad binds textures with the same
                                    // numbers.
                                    SingletonMonoBehaviour<LiveResultSceneManager>.instance.AddLoadData(string.Format("card_gacha_{0:000000}_{1:00}_title.unity3d", card.id, 2));
                                }
                                else
                                {
                                    SingletonMonoBehaviour<LiveResultSceneManager>.instance.AddLoadData(string.Format("card_gacha_{0:000000}_{1:00}_title.unity3d", card.id, 3));
                                }
                                SingletonMonoBehaviour<LiveResultSceneManager>.instance.AddLoadData(string.Format("chara_gacha_{0:000}_name.unity3d", card.charaId));
                            }

                            // The voice bundle is queued only when the card comment master reports
                            // a voice for this id.
                            if (SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments.IsVoice(dropData.id))
                            {
                                SingletonMonoBehaviour<LiveResultSceneManager>.instance.AddLoadData(string.Format("v/card_{0}.acb", dropData.id));
                            }
                        }

                    }
                    else if (dropData.rewardType == MasterDataDefineLabel.RewardType.CARD &&
                            dropData.rareType != MasterDataDefineLabel.RarityType.N &&
                            dropData.rareType != MasterDataDefineLabel.RarityType.R)
                    {
                        // The same cut-in set as the Center/Side branch, for drops of other drop
                        // types. Here the event animation name is built from the master card's id.
                        MasterCardData.CardData card = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData(dropData.id);
                        if (dropData.rareType == MasterDataDefineLabel.RarityType.Event)
                        {
                            SingletonMonoBehaviour<LiveResultSceneManager>.instance.AddLoadData(string.Format("anime_fl_eve_drop_{0:000000}_00.unity3d", card.id));
                        }
                        else
                        {
                            SingletonMonoBehaviour<LiveResultSceneManager>.instance.AddLoadData("anime_fl_eve_dropcommonsr_00.unity3d");

                            //キャラ演出
                            SingletonMonoBehaviour<LiveResultSceneManager>.instance.AddLoadData(string.Format("card_bg_{0:D6}.unity3d", card.id));
                            if (dropData.rareType == MasterDataDefineLabel.RarityType.SR)
                            {
                                SingletonMonoBehaviour<LiveResultSceneManager>.instance.AddLoadData(string.Format("card_gacha_{0:000000}_{1:00}_title.unity3d", card.id, 2));
                            }
                            else
                            {
                                SingletonMonoBehaviour<LiveResultSceneManager>.instance.AddLoadData(string.Format("card_gacha_{0:000000}_{1:00}_title.unity3d", card.id, 3));
                            }
                            SingletonMonoBehaviour<LiveResultSceneManager>.instance.AddLoadData(string.Format("chara_gacha_{0:000}_name.unity3d", card.charaId));
                        }


                        if (SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments.IsVoice(dropData.id))
                        {
                            SingletonMonoBehaviour<LiveResultSceneManager>.instance.AddLoadData(string.Format("v/card_{0}.acb", dropData.id));
                        }
                    }
                }              
            }


            //プロデューサーランクの報酬
            if (resultTemp._userUpdateInfo.beforeProducerRank != resultTemp._userUpdateInfo.afterProducerRank)
            {
                // When the producer rank changed, icons are queued for the new rank's first two
                // rewards. A null master entry skips them, and FinishLoad makes the same check
                // before binding.
                MasterUserRank.UserRank userRankData = SingletonMonoBehaviour<MasterDataManager>.instance.masterUserRank.Get(resultTemp._userUpdateInfo.afterProducerRank);
                if (userRankData != null)
                {
                    for (int i = 0; i < MAX_REWARD_PLATE_NUM; ++i)
                    {
                        SingletonMonoBehaviour<LiveResultSceneManager>.instance.AddLoadData(StageUtil.GetRewardIconAssetBundlePath(userRankData.rewardData[i].Type, userRankData.rewardData[i].Id, 0, false));
                    }
                }
            }

            // Defaults to Normal, and the switch below overrides it. FinishLoad and Init read
            // _animeType, so AddLoadResource must run before them.
            _animeType = LiveResultStatus.eAnimeType.Normal;

            //モード別になる物
            switch (resultTemp._resultType)
            {
                case TempData.LiveResultTempData.eLiveResultType.Medley:
                    _animeType = LiveResultStatus.eAnimeType.Medley;
                    break;
                case TempData.LiveResultTempData.eLiveResultType.Party:
                    {
                        _animeType = LiveResultStatus.eAnimeType.Party;

                        //アイドルリソース
                        TempData.LiveTempData.PartyUserInfo myPartyInfo = liveTemp._partyUserList[Cute.Certification.ViewerId];

                        // In Party, the player's own entry in _partyUserList, keyed by viewer id,
                        // supplies the card shown on the bond panel, so its small image and both
                        // icon textures are queued.
                        SingletonMonoBehaviour<LiveResultSceneManager>.instance.AddLoadData(string.Format("card_{0:D6}_s.unity3d", myPartyInfo.cardData.GetCardId()));
                        //カード画像 Lサイズとプチサイズ
                        SingletonMonoBehaviour<LiveResultSceneManager>.instance.AddLoadDataWithCreateTexture(LiveResultDownloadManager.eTextureType.Card_Icon_L, myPartyInfo.cardData.GetCardId());
                        SingletonMonoBehaviour<LiveResultSceneManager>.instance.AddLoadDataWithCreateTexture(LiveResultDownloadManager.eTextureType.Card_Icon_Petit, myPartyInfo.cardData.GetCardId());

                        //追加された報酬の画像DL
                        for (int i = 0; i < resultTemp._openList.Count; ++i)
                        {
                            // Icons for rewards in _openList, which the release popup shows later
                            // in Party and Tour.
                            SingletonMonoBehaviour<LiveResultSceneManager>.instance.AddLoadData(StageUtil.GetRewardIconAssetBundlePath(resultTemp._openList[i].category, resultTemp._openList[i].value, 0, false));
                        }

                        //ルームストーリー
                        MasterStoryDetail masterStory = SingletonMonoBehaviour<MasterDataManager>.instance.masterStoryDetail;
                        // Room story thumbnails are queued by the story's dialogId padded to seven
                        // digits; FinishLoad binds the matching "Story/Thumbnail" names.
                        for (int i = 0; i < resultTemp._getAddRoomStoryId.Count; ++i)
                        {
                            MasterStoryDetail.StoryDetail storyDetail = masterStory.Get(resultTemp._getAddRoomStoryId[i]);
                            SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData(string.Format("story_thumbnail_{0:D7}.unity3d", storyDetail.dialogId));
                        }
                    }
                    break;
                case TempData.LiveResultTempData.eLiveResultType.Tour:
                    {
                        _animeType = LiveResultStatus.eAnimeType.Tour;

                        //追加された報酬の画像DL
                        for (int i = 0; i < resultTemp._openList.Count; ++i)
                        {
                            SingletonMonoBehaviour<LiveResultSceneManager>.instance.AddLoadData(StageUtil.GetRewardIconAssetBundlePath(resultTemp._openList[i].category, resultTemp._openList[i].value, 0, false));
                        }

                        //ルームストーリー
                        MasterStoryDetail masterStory = SingletonMonoBehaviour<MasterDataManager>.instance.masterStoryDetail;
                        for (int i = 0; i < resultTemp._getAddRoomStoryId.Count; ++i)
                        {
                            MasterStoryDetail.StoryDetail storyDetail = masterStory.Get(resultTemp._getAddRoomStoryId[i]);
                            SingletonMonoBehaviour<LiveResultSceneManager>.instance.AddLoadData(string.Format("story_thumbnail_{0:D7}.unity3d", storyDetail.dialogId));
                        }

                        //ストーリー解放
                        for (int i = 0; i < resultTemp._getAtaponPointStepStoryCsvId.Count; ++i)
                        {
                            // Tour also queues thumbnails for the atapon stories unlocked by this
                            // result, one per id.
                            MasterStoryDetail.StoryDetail storyDetail = masterStory.Get(resultTemp._getAtaponPointStepStoryCsvId[i]);
                            SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData(string.Format("story_thumbnail_{0:D7}.unity3d", storyDetail.dialogId));
                        }
                        
                    }
                    break;
                // Normal and Medley show the supporter panel, so the selected supporter's card
                // image and icons are loaded.
                default:
                    {
                        //ソロ時のサポーターについていたり、ルームストーリーがないのはソロライブのみ
                        //アイドルリソース
                        SingletonMonoBehaviour<LiveResultSceneManager>.instance.AddLoadData(string.Format("card_{0:D6}_s.unity3d", liveTemp._selectSupporterInfo.cardData.GetCardId()));
                        //カード画像 Lサイズとプチサイズ
                        SingletonMonoBehaviour<LiveResultSceneManager>.instance.AddLoadDataWithCreateTexture(LiveResultDownloadManager.eTextureType.Card_Icon_L, liveTemp._selectSupporterInfo.cardData.GetCardId());
                        SingletonMonoBehaviour<LiveResultSceneManager>.instance.AddLoadDataWithCreateTexture(LiveResultDownloadManager.eTextureType.Card_Icon_Petit, liveTemp._selectSupporterInfo.cardData.GetCardId());
                    }
                    break;
            }

            //プロデューサーランクアップ演出
            if(resultTemp._userUpdateInfo.afterLevel > resultTemp._userUpdateInfo.beforeLevel)
            {
                //ポップアップを出すだけなのでここでやる.
                SingletonMonoBehaviour<LiveResultSceneManager>.instance.AddLoadData("anime_fl_lir_poptitlelvup_00.unity3d");                
            }

            // The pinya plate animation is needed when a pinya request live is selected or the
            // drop list contains a pinya reward.
            if (liveTemp._pinyaRequestCurrentSelectedLiveId != 0 ||
                LiveUtils.IsExsistPinyaDropReward(resultTemp._dropList))
            {
                //ぴんキテプレートの演出..
                SingletonMonoBehaviour<LiveResultSceneManager>.instance.AddLoadData("anime_fl_lir_cardnew_03.unity3d");                
            }
            
            // These two animations are queued for every result type.
            SingletonMonoBehaviour<LiveResultSceneManager>.instance.AddLoadData("anime_fl_lir_iconnew_00.unity3d");
            SingletonMonoBehaviour<LiveResultSceneManager>.instance.AddLoadData("anime_fl_lir_cardnew_00.unity3d");


            //カード以外(背景.)
            SingletonMonoBehaviour<LiveResultSceneManager>.instance.LoadData();
        }

        /// <summary>
        /// ローディングが終了した際に呼ばれる処理.
        /// </summary>
        public override void FinishLoad()
        {
            // Runs after the queued loads finish and binds downloaded textures by name. These are
            // the rank reward icons, open-list icons, Tour atapon thumbnails, SR/UR cut-in
            // textures and Party/Tour room story thumbnails. It then initialises the view.
            TempData.LiveResultTempData resultTemp = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;

            //リソースを貼りつける必要がある物
            //プロデューサーランク
            if (resultTemp._userUpdateInfo.beforeProducerRank != resultTemp._userUpdateInfo.afterProducerRank)
            {
                // The same lookup as in AddLoadResource, so the icon names passed to
                // GetRewardIconTexturePath match the bundles queued there.
                MasterUserRank.UserRank userRankData = SingletonMonoBehaviour<MasterDataManager>.instance.masterUserRank.Get(resultTemp._userUpdateInfo.afterProducerRank);
                if (userRankData != null)
                {
                    for (int i = 0; i < MAX_REWARD_PLATE_NUM; ++i)
                    {
                        string path = StageUtil.GetRewardIconTexturePath(userRankData.rewardData[i].Type, userRankData.rewardData[i].Id, 0, false);
                        SingletonMonoBehaviour<LiveResultDownloadManager>.instance.SetTextureByName(path);
                    }
                }
            }

            //追加された報酬の画像DL
            for(int i=0;i<resultTemp._openList.Count;++i)
            {
                string path = StageUtil.GetRewardIconTexturePath(resultTemp._openList[i].category, resultTemp._openList[i].value,0,false);
                SingletonMonoBehaviour<LiveResultDownloadManager>.instance.SetTextureByName(path);
            }

            
            // Only Tour queued atapon thumbnails, so only Tour binds them.
            if(_animeType == LiveResultStatus.eAnimeType.Tour ){
                MasterStoryDetail masterStory = SingletonMonoBehaviour<MasterDataManager>.instance.masterStoryDetail;
                for (int i = 0; i < resultTemp._getAtaponPointStepStoryCsvId.Count; ++i) {
                    MasterStoryDetail.StoryDetail storyDetail = masterStory.Get(resultTemp._getAtaponPointStepStoryCsvId[i]);
                    SingletonMonoBehaviour<LiveResultDownloadManager>.instance.SetTextureByName(string.Format("Story/Thumbnail/thumbnail_{0:0000000}", storyDetail.dialogId));
                }
            }
            

            //カード解放時の演出物
            for (int i = 0; i < resultTemp._dropList.Count; ++i)
            {
                TempData.LiveResultTempData.DropData dropData = resultTemp._dropList[i];
                // Only cards have cut-in textures, so other drops are skipped.
                if (dropData.rewardType != MasterDataDefineLabel.RewardType.CARD)
                {
                    continue;
                }

                // Textures are bound for SR and UR only, using the same variant numbers as the
                // bundle names.
                if (dropData.rareType == MasterDataDefineLabel.RarityType.SR ||
                    dropData.rareType == MasterDataDefineLabel.RarityType.UR)
                {                    
                    //キャラのアセットバンドルレア度取得
                    MasterCardData.CardData card = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.dictionary[dropData.id];
                    SingletonMonoBehaviour<LiveResultDownloadManager>.instance.SetTextureByName(string.Format(IMG_CHARA_BASE_PATH, card.id));
                    //タイトルのアセットバンドル
                    if (dropData.rareType == MasterDataDefineLabel.RarityType.SR)
                    {
                        SingletonMonoBehaviour<LiveResultDownloadManager>.instance.SetTextureByName(string.Format(IMG_CARD_TITLE_PATH, card.id,2));
                    }
                    else
                    {
                        SingletonMonoBehaviour<LiveResultDownloadManager>.instance.SetTextureByName(string.Format(IMG_CARD_TITLE_PATH, card.id, 3));
                    }
                    //キャラ名のアセットバンドル
                    SingletonMonoBehaviour<LiveResultDownloadManager>.instance.SetTextureByName(string.Format(IMG_CARD_NAME_PATH, card.charaId));
                }
            }


            //ルームストーリー開放
            if (_animeType == LiveResultStatus.eAnimeType.Party || _animeType == LiveResultStatus.eAnimeType.Tour)
            {
                MasterStoryDetail masterStory = SingletonMonoBehaviour<MasterDataManager>.instance.masterStoryDetail;
                for (int i = 0; i < resultTemp._getAddRoomStoryId.Count; ++i)
                {
                    MasterStoryDetail.StoryDetail storyDetail = masterStory.Get(resultTemp._getAddRoomStoryId[i]);
                    SingletonMonoBehaviour<LiveResultDownloadManager>.instance.SetTextureByName(string.Format("Story/Thumbnail/thumbnail_{0:0000000}", storyDetail.dialogId));
                }
            }


            // Init runs after all textures are bound, since the panels it sets up read them. The
            // scene manager's PreparedSceneStart follows half a second later.
            Init();

            NGUISurpport.Timer(this, 0.5f, SingletonMonoBehaviour<LiveResultSceneManager>.instance.PreparedSceneStart);
        }
        #endregion

        /// <summary>
        /// シーン遷移等で見られたときの場合に呼ばれる.
        /// </summary>
        public override void StartViewProcess()
        {
            // Deactivating and reactivating the object runs Unity's disable and enable callbacks
            // on it and its children before the sequence starts.
            this.gameObject.SetActive(false);
            this.gameObject.SetActive(true);
            // The slide-in starts only from Wait. If the view is shown again later, the sequence
            // is not restarted.
            if (_nowStatus == eAnimeState.Wait)
            {
                ChangeState();
            }
            // Opens the input gate read by Update and OnPushOsBackKey.
            _isLoadFinish = true;
        }
               
        /// <summary>
        /// ビューの初期化処理.
        /// </summary>
        void Init()
        {
            
            // Adds a MemberManager component to this view's object.
            this.gameObject.AddComponent<MemberManager>();

            TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
            //チュートリアルはもっているクラスが違う物で処理が変わる
            if (liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_2)
            {                
                //チュートリアルのクラス作成.
                GameObject tutorialObj = GameObject.Instantiate(_tutorialObject);
                // The tutorial object is parented here with unit scale, then given the user info,
                // first plate and friend panel objects it works with.
                tutorialObj.transform.parent = this.gameObject.transform;
                tutorialObj.transform.localScale = Vector3.one;
                _tutorialClass = tutorialObj.GetComponent<LiveResultStatusTutorial>();
                _tutorialClass.Init();
                _tutorialClass.SetObject(_liveResultStatusUserInfo.gameObject,_liveResultStatusReward[0].gameObject,_liveResultStatusFriend.gameObject);
            }


            // Resets the sequence to its start so StartViewProcess can begin from Wait.
            _nowStatus = eAnimeState.Wait;
            _nowSkipStatus = eSkipState.ByExpAnime;
            _isPlayingRankAnimation = false;
            _firstSlideSkipFlag = true;
            _selectRewardPlateIndex = 0;

            //報酬プレートが開放.
            for (;;)
            {
                //上限分でプレート数を増やす
                if (SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList.Count > LiveResultStatusReward.ONE_PLATE_MAX_ITEM_COUNT * _maxRewardPlateIndex)
                {
                    // _maxRewardPlateIndex is a plate count, not an index. It grows while drops
                    // exceed count × items per plate. With 8 items per plate and 9 drops: 9>0
                    // gives 1, 9>8 gives 2, 9>16 stops at 2. With no drops the loop never runs and
                    // the line below forces 1.
                    _maxRewardPlateIndex++;
                }
                else
                {
                    break;
                }
            }

            //プレート数が0だったら、特に何も表示はされないようだが、強制的に0にしない.
            if (_maxRewardPlateIndex == 0) { _maxRewardPlateIndex = 1; }

            //プレート数が一つだったらインジケータ消す
            if(_maxRewardPlateIndex == 1){
                // With a single plate there is nothing to page, so the dots are hidden; otherwise
                // they start on plate 0.
                _indicators.gameObject.SetActive(false);
            } else {
                _indicators.Init(0);
            }

            //処理カーソルきめ.
            _liveResultStatusUserInfo.Init();
            // Each user info animation end is routed back here: experience, money and fan finishes
            // advance the sequence, and the three rank-up callbacks pause and resume the fan
            // count.
            _liveResultStatusUserInfo.SetData();
            _liveResultStatusUserInfo._expTextAnimeCallBack = () => { FinishExpTextAnimation(); };
            _liveResultStatusUserInfo._moneyTextAnimeCallBack = () => { FinishMoneyTextAnimation(); };
            _liveResultStatusUserInfo._fanTextAnimeCallBack = () => { FinishFanTextAnimation(); };
            _liveResultStatusUserInfo._rankUpAnimeStartCallBack = () => { PlayProducerRankUpAnime(); };
            _liveResultStatusUserInfo._rankUpAnimePopupCallBack = () => { OpenRankUpPopup(); };
            _liveResultStatusUserInfo._rankUpAnimeCallBack = () => { FinishProducerRankUpAnime(); };

            //リストボタンのデータ
            List<TempData.LiveResultTempData.DropData> drops = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList;
            // Number of card drops, given to every plate's SetData.
            int idolRewardNum = 0;  //カードの報酬数
            for(int i=0;i<drops.Count;++i)
            {
                TempData.LiveResultTempData.DropData dropData = drops[i];
                if(dropData.rewardType == MasterDataDefineLabel.RewardType.CARD)
                {
                    idolRewardNum++;
                }
            }

            for (int i = 0; i < MAX_REWARD_PLATE_NUM; ++i)
            {
                if (i < _maxRewardPlateIndex)
                {
                    // Only plates below the plate count are set up. Plate i receives the previous
                    // plate's eventCardIdList and plate 0 receives null, so plate 1 knows what
                    // plate 0 holds.
                    _liveResultStatusReward[i].Init(i,_maxRewardPlateIndex);
                    if (i - 1 >= 0)
                    {
                        _liveResultStatusReward[i].SetData(_liveResultStatusReward[i - 1].eventCardIdList,idolRewardNum);
                    }
                    else
                    {
                        _liveResultStatusReward[i].SetData(null,idolRewardNum);
                    }
                    _liveResultStatusReward[i].SetOnClickCallback(PushIconButton);
                    // A left flick moves to the next plate and a right flick to the previous one,
                    // through the same guarded handlers as the arrow buttons.
                    _liveResultStatusReward[i]._onLeftFlickCallback = () => { PushRightButton(); };
                    _liveResultStatusReward[i]._onRightFlickCallback = () => { PushLeftButton(); };
                    _liveResultStatusReward[i]._idolRewardAnimeCallBack = (index) => { FinishRewardAnimation(index); };
                    _liveResultStatusReward[i]._changeRewardAnimeCallBack = (plateindex) => { FinishRewardChangeAnimation(plateindex); };
                    _liveResultStatusReward[i]._idolTextAnimeCallBack = (plateindex) => { FinishIdolTextAnimation(plateindex); };
                }
                // Every plate in the array is hidden, including unused ones; only the selected
                // plate is shown below.
                _liveResultStatusReward[i].gameObject.SetActive(false);
            }

            _liveResultStatusReward[_selectRewardPlateIndex].gameObject.SetActive(true);


            //LボタンのデリゲートをセットしてOFF
            EventDelegate LargetDelegate = new EventDelegate(this, "PushLeftButton");
            // Both arrows stay hidden until SetRewardArrow runs at the end of the sequence or
            // after a page change.
            _rewardArrowLButton.onClick.Add(LargetDelegate);
            _rewardArrowLButton.gameObject.SetActive(false);

            EventDelegate RargetDelegate = new EventDelegate(this, "PushRightButton");
            _rewardArrowRButton.onClick.Add(RargetDelegate);
            _rewardArrowRButton.gameObject.SetActive(false);


            // Every close of a _popupManager popup comes back through FinishClosePopup, which
            // branches on the popup type.
            _popupManager.Init();
            _popupManager._finishClosePopup = () => { FinishClosePopup(); };

            //パーティライブの場合は絆 ギルドライブはフレンド.
            if (_animeType == LiveResultStatus.eAnimeType.Party)
            {
                //カードの表示.
                _liveResultStatusFriend.gameObject.SetActive(false);
                // Party shows the bond panel for the player's own card; its heart and fan
                // callbacks drive the IdleHeartAnime and fan-bonus steps.
                _liveResultStatusHeart.gameObject.SetActive(true);
                _liveResultStatusHeart.Init();

                TempData.LiveTempData.PartyUserInfo myPartyInfo = liveTemp._partyUserList[Cute.Certification.ViewerId];
                _liveResultStatusHeart.SetData(myPartyInfo.cardSerialId, myPartyInfo.cardData);
                _liveResultStatusHeart._heartTextAnimeCallBack = () => { FinishIdleHeartTextAnimation(); };
                _liveResultStatusHeart._heartMaxAnimeCallBack = () => { OpenHeartMaxPopup(); };
                _liveResultStatusHeart._fanTextAnimeCallBack = () => { FinishIdleFanTextAnimation(); };
                _liveResultStatusHeart.SetOnClickCallback(PushIconButton);

                //ライブ開始時に絆が最大ポップアップをだしているかどうかは各絆を書く際に行う
                if (!_liveResultStatusHeart.heartMaxAnimeFinishFlag || !_liveResultStatusHeart.halfHeartAnimeFinishFlag)
                {
                    // The bond popup is prepared only when the panel reports that the max or half
                    // bond animation is still pending.
                    _heartPopupManager.Init(true);
                    _heartPopupManager.CreateHeartMaxPopup();
                    _heartPopupManager._pushOKButton = () => { FinishCloseHeartPopup(); };
                }

                //カードポップアップを作成しておく
                _popupManager.CreateCardInfoPopup();

            }
            else
            {
                
                // Every other type shows the supporter panel, whose friend point callback drives
                // the FriendPointTextAnime step.
                _liveResultStatusHeart.gameObject.SetActive(false);
                _liveResultStatusFriend.gameObject.SetActive(true);
                _liveResultStatusFriend.Init();
                _liveResultStatusFriend.animeType = _animeType;
                _liveResultStatusFriend.SetData();
                _liveResultStatusFriend._friendPointTextAnimeCallBack = () => { FinishFriendPointTextAnimation(); };
                EventDelegate friendRequestButtonDelegate = new EventDelegate(this, "PushFriendRequestButton");
                _liveResultStatusFriend.SetCallBackFriendRequestButton(friendRequestButtonDelegate);
                _liveResultStatusFriend.SetOnClickCallback(PushIconButton);
                                
            }

            //ストーリー解放ポップアップを作成しておく ギルドの場合はアタポンストーリー流す.
            if (_animeType == LiveResultStatus.eAnimeType.Tour)
            {
                // Tour uses the heart popup manager for atapon stories; its OK button also reports
                // to FinishCloseHeartPopup, which tells the two uses apart by OpenType.
                _heartPopupManager.Init(false);
                _heartPopupManager.CreateAtaponStoryPopup();
                _heartPopupManager._pushOKButton = () => { FinishCloseHeartPopup(); };
            }

            // Pressing the next button calls PushNextButton; the end of its appear animation calls
            // FinishButtonAnimation, which leaves ButtonAnime.
            EventDelegate nextbuttonPushDelegate = new EventDelegate(this, "PushNextButton");
            _liveResultNextButton.SetButtonCallBack(nextbuttonPushDelegate);

            EventDelegate nextbuttonDelegate = new EventDelegate(this, "FinishButtonAnimation");
            _liveResultNextButton.SetAnimationCallBack(nextbuttonDelegate);


            //カード情報が出てきている場合は自動で-入手演出が行われる為、ここで表示しておく。
            //カードが複数出た場合は別の場所で対応
            if (_isExistNewCard)
            {
                // A new card opens its info popup automatically during the reward phase, so the
                // popup is created ahead of time.
                _popupManager.CreateCardInfoPopup();
            }
        }

        //報酬アイコンの矢印表示
        private void SetRewardArrow()
        {

            // This only shows arrows; PushRightButton and PushLeftButton hide them. With two
            // plates, plate 0 shows only R, and plate 1 shows only L.
            if (_selectRewardPlateIndex > 0)
            {
                _rewardArrowLButton.gameObject.SetActive(true);
            }
            if (_selectRewardPlateIndex < _maxRewardPlateIndex - 1)
            {
                _rewardArrowRButton.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// 更新.
        /// </summary>
        void Update()
        {
            // Input gates run in order: not yet shown, any popup open or pending new-card popup, a
            // Party heart popup open, the rank-up animation, and a plate event animation. Any of
            // them blocks skipping.
            if (!_isLoadFinish)
            {
                return;
            }

            if (_popupManager.IsOpen() || _isNewPopup)
            {
                return;
            }
            if (_animeType == LiveResultStatus.eAnimeType.Party && _heartPopupManager.IsOpen())
            {
                return;
            }

            if (_isPlayingRankAnimation)
            {
                return;
            }

            if (_liveResultStatusReward[_selectRewardPlateIndex].isPlayingEventAnime)
            {
                return;
            }

            // A touch release skips the current phase until the sequence is complete.
            if (SingletonMonoBehaviour<TouchManager>.instance.IsUp() && (_nowSkipStatus != eSkipState.SkipFinish))
            {
                SkipAnimation();
            }
        }

        /// <summary>
        /// 状態を更新
        /// </summary>
        private void ChangeState()
        {
            switch (_nowStatus)
            {
                case eAnimeState.Wait:
                    // The tween's finish callback, FinishSlideInAnimation, starts DelayAnimation,
                    // which brings the next call to this method.
                    _nowStatus = eAnimeState.SlideIn;
                    //最初のアニメスキップの場合に進捗度が必要なので手動でコールバックを呼ぶか進捗度を見ないようにしないといけない
                    _slideAnimeTween.PlayForward();
                    break;
                case eAnimeState.SlideIn:
                    // FinishExpTextAnimation may replay this for each level gained before the
                    // sequence moves on.
                    _nowStatus = eAnimeState.ExpTextAnime;
                    _liveResultStatusUserInfo.PlayExpAnimation();
                    break;
                case eAnimeState.ExpTextAnime:
                    // From here a tap skips the money, rank and fan counts as one step.
                    _nowSkipStatus = eSkipState.ByRankAnime;
                    _nowStatus = eAnimeState.MoneyTextAnime;
                    // The fan count follows money. A rank-up can pause it through
                    // PlayProducerRankUpAnime until FinishProducerRankUpAnime resumes it.
                    _liveResultStatusUserInfo.PlayMoneyAnimation();
                    break;
                case eAnimeState.MoneyTextAnime:
                    _nowStatus = eAnimeState.FanTextAnime;
                    _liveResultStatusUserInfo.PlayFanAnimation();
                    break;
                case eAnimeState.FanTextAnime:
                    _nowSkipStatus = eSkipState.ByIdolAnime;
                    _nowStatus = eAnimeState.RewardAnime;
                    // Plate changes during this phase are driven by FinishRewardAnimation, not by
                    // this method.
                    _liveResultStatusReward[_selectRewardPlateIndex].PlayRewardAnimation();
                    break;
                case eAnimeState.RewardAnime:
                    // The next skip step depends on whether the Party heart phase exists.
                    if (_animeType == LiveResultStatus.eAnimeType.Party)
                    {
                        _nowSkipStatus = eSkipState.ByIdolHeartAnime;
                    }
                    else
                    {
                        _nowSkipStatus = eSkipState.ByReleasePopup;
                    }
                    _nowStatus = eAnimeState.IdolTextAnime;
                    //全部のテキストアニメが終わっていないといけない。
                    for (int i = 0; i < MAX_REWARD_PLATE_NUM; ++i)
                    {
                        // The selected plate counts its idol text up. Every other plate in the
                        // array jumps to its final values, since its reward animation has already
                        // run.
                        if (i == _selectRewardPlateIndex)
                        {
                            _liveResultStatusReward[i].PlayIdolTextAnimation();
                        }
                        else
                        {
                            //違うためのプレートに対しては一気に加算
                            //選択していないプレートに関しては演出がおわっている状態.
                            _liveResultStatusReward[i].ForceFinishIdolTextAnimation();
                            _liveResultStatusReward[i].AddIdolText();
                        }

                    }
                    break;
                case eAnimeState.IdolTextAnime:
                    // Party moves to the bond count; every other type moves to the supporter's
                    // friend point count.
                    if (_animeType == LiveResultStatus.eAnimeType.Party)
                    {
                        _nowStatus = eAnimeState.IdleHeartAnime;
                        //報酬分のアイドルテキストアニメが終わったら
                        _liveResultStatusHeart.PlayHeartTextAnimation();
                    }
                    else
                    {
                        _nowStatus = eAnimeState.FriendPointTextAnime;
                        //フレンド時
                        _liveResultStatusFriend.PlayFriendPointAnimation();
                    }
                    break;
                case eAnimeState.IdleHeartAnime:
                    // Party reuses FriendPointTextAnime as the state during the fan bonus.
                    // FinishIdleFanTextAnimation then leads through DelayAnimation to the
                    // FriendPointTextAnime case, like the friend path.
                    _nowStatus = eAnimeState.FriendPointTextAnime;

                    _nowSkipStatus = eSkipState.ByReleasePopup;
                    // The heart panel is resumed before its fan bonus animation starts.
                    _liveResultStatusHeart.Resume(false);
                    _liveResultStatusHeart.PlayFanBonusAnimation();
                    break;
                case eAnimeState.FriendPointTextAnime:
                    // ReleasePopup is the default next state; the tutorial instead ends the
                    // sequence here and hands control to the tutorial object.
                    _nowStatus = eAnimeState.ReleasePopup;
                    _nowSkipStatus = eSkipState.ByAddRoomStoryPopup;
                    if (SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_2)
                    {
                        //チュートリアルは一旦抜ける
                        _nowSkipStatus = eSkipState.SkipFinish;
                        _nowStatus = eAnimeState.FinishAnime;
                        _tutorialClass.StartTutorial();
                    }
                    else if ((_animeType == LiveResultStatus.eAnimeType.Party || _animeType == LiveResultStatus.eAnimeType.Tour) &&
                        SingletonMonoBehaviour<TempData>.instance.liveResultTemp._openList.Count > 0)
                    {
                        // The release popup is opened for Party or Tour with a non-empty open
                        // list. Its close reaches FinishClosePopup, which calls this method again
                        // in the ReleasePopup state.
                        if (_animeType == LiveResultStatus.eAnimeType.Tour)
                        {
                            _nowSkipStatus = eSkipState.ByAtaponStoryPopup;
                        }
                        _popupManager.OpenReleaseRewardPopup();
                    }
                    else
                    {                        
                        // With nothing to release, the ReleasePopup case runs at once in the same
                        // call, with no delay.
                        ChangeState();
                    }
                    break;
                case eAnimeState.ReleasePopup:
                    // Tour shows atapon stories before room stories. Results that are not Party or
                    // Tour, or have no room stories, go straight to the next button.
                    if (_animeType == LiveResultStatus.eAnimeType.Tour && SingletonMonoBehaviour<TempData>.instance.liveResultTemp._getAtaponPointStepStoryCsvId.Count > 0)
                    {
                        _nowStatus = eAnimeState.AtaponStoryPopupAnime;
                        _nowSkipStatus = eSkipState.WaitCloseAtaponStoryPopup;
                        _heartPopupManager.OpenAtaponStoryPopup(_nowAtaponStoryCount);
                    }                    
                    else if (SingletonMonoBehaviour<TempData>.instance.liveResultTemp._getAddRoomStoryId.Count == 0 ||
                        _animeType != LiveResultStatus.eAnimeType.Party && _animeType != LiveResultStatus.eAnimeType.Tour)
                    {
                        _nowStatus = eAnimeState.ButtonAnime;
                        _liveResultNextButton.StartAnimation();
                    }
                    else
                    {
                        //ルームストーリ解放演出
                        _nowStatus = eAnimeState.AddRoomStoryPopupAnime;
                        _nowSkipStatus = eSkipState.ByAddRoomStoryPopup;
                        _popupManager.OpenAddRoomStoryPopup(_nowAddRoomStoryCount);
                    }
                    break;
                case eAnimeState.AtaponStoryPopupAnime:
                    //表示した上でルームストーリーの演出を行う
                    if (SingletonMonoBehaviour<TempData>.instance.liveResultTemp._getAddRoomStoryId.Count == 0)
                    {
                        // Reached after the last atapon popup closes; room stories follow if any
                        // exist.
                        _nowStatus = eAnimeState.ButtonAnime;
                        _liveResultNextButton.StartAnimation();
                    }
                    else
                    {
                        //ルームストーリ解放演出
                        _nowStatus = eAnimeState.AddRoomStoryPopupAnime;
                        _nowSkipStatus = eSkipState.ByAddRoomStoryPopup;
                        _popupManager.OpenAddRoomStoryPopup(_nowAddRoomStoryCount);
                    }
                    break;
                case eAnimeState.AddRoomStoryPopupAnime:
                    // Reached from FinishClosePopup after the last room story popup closes.
                    _nowStatus = eAnimeState.ButtonAnime;
                    _liveResultNextButton.StartAnimation();
                    break;
                case eAnimeState.ButtonAnime:
                    // Completion: skipping stops, arrows appear and the friend request button is
                    // enabled.
                    _nowSkipStatus = eSkipState.SkipFinish;
                    _nowStatus = eAnimeState.FinishAnime;
                    SetRewardArrow();
                    _liveResultStatusFriend.SetEnableFriendButton(true);
                    break;
            }
        }

        /// <summary>
        /// スライドイン演出終了時の処理
        /// </summary>
        private void FinishSlideInAnimation()
        {
            //演出をすべてスキップして、終了状態になっていたら処理しない.
            if (_nowStatus <= eAnimeState.SlideIn)
            {
                //一度キューブレイクを確実に入れる為のDelay処理
                StartCoroutine("DelayAnimation");
            }
        }

        /// <summary>
        /// 経験値アニメの終了時の処理
        /// </summary>
        private void FinishExpTextAnimation()
        {

            // restLevelUpNumber picks one of three paths. Below zero means no level-up remains, so
            // the text is finalised and the sequence moves on. Above zero replays the count for
            // the next level. Zero plays the voice and opens the level-up popup, whose close
            // replays the count.
            if (_liveResultStatusUserInfo.restLevelUpNumber < 0)
            {
                //レベルアップ演出はなし。

                //プレイヤーレベル加算
                _liveResultStatusUserInfo.AddExpText();

                // Skips the advance if a skip has already moved past this phase.
                if (_nowStatus <= eAnimeState.ExpTextAnime)
                {
                    //一度キューブレイクを確実に入れる為のDelay処理
                    StartCoroutine("DelayAnimation");
                }
            }
            else if (_liveResultStatusUserInfo.restLevelUpNumber > 0)
            {
                //連続でレベルアップしている場合
                _liveResultStatusUserInfo.PlayExpAnimation();
            }
            else
            {
                //レベルアップ演出の場合。

                //レベルアップSE再生
                TempData.LiveTempData liveTempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
                WorkCardData.CardData cardData;
                // The voice comes from the player's own party card in Party, otherwise from the
                // first card of the unit.
                if (_animeType == LiveResultStatus.eAnimeType.Party)
                {
                    TempData.LiveTempData.PartyUserInfo myPartyInfo = liveTempData._partyUserList[Cute.Certification.ViewerId];
                    cardData = myPartyInfo.cardData;
                }
                else
                {
                    cardData = liveTempData._unitCardData[0];
                }
                SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceChara(cardData.GetCharaId(),
                                                                        SoundDefine.eCharaVoiceCueId.Live_LvUpProducer, false);

                // FinishClosePopup calls PlayExpAnimation again when this Level_Up popup closes.
                _popupManager.OpenLevelUpPopup(_liveResultStatusUserInfo.nowLevel);
            }
        }

        /// <summary>
        /// お金アニメの再生終了.
        /// </summary>
        private void FinishMoneyTextAnimation()
        {
            //一度キューブレイクを確実に入れる為のDelay処理
            if (_nowStatus <= eAnimeState.MoneyTextAnime)
            {
                // Advances only if the sequence is still at or before the money phase.
                StartCoroutine("DelayAnimation");
            }
        }

        /// <summary>
        /// ファンアニメの再生終了.
        /// </summary>
        private void FinishFanTextAnimation()
        {
            //一度キューブレイクを確実に入れる為のDelay処理
            if (_nowStatus <= eAnimeState.FanTextAnime)
            {
                // Advances only if no skip has moved past the fan phase.
                StartCoroutine("DelayAnimation");
            }
        }

        /// <summary>
        /// プロデューサーランク更新アニメーション再生開始時.
        /// </summary>
        private void PlayProducerRankUpAnime()
        {
            // While this flag is set, Update ignores taps, so the rank-up animation cannot be
            // skipped.
            _isPlayingRankAnimation = true;
            _liveResultStatusUserInfo.PlayProducerRankUpAnimation();
        }

        /// <summary>
        /// ランクアップアニメーションの終了時にポップアップを開く.
        /// </summary>
        private void OpenRankUpPopup()
        {
            // Shows the producer rank reached; its close calls SetRankUpPopupFinish on the user
            // info panel.
            _popupManager.OpenProducerRankUpPopup(SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.afterProducerRank);
        }


        /// <summary>
        /// プロデューサーランク更新終了時の処理.
        /// </summary>
        private void FinishProducerRankUpAnime()
        {
            // Clears the tap block and lets the paused fan count continue.
            _isPlayingRankAnimation = false;
            _liveResultStatusUserInfo.ResumeFanAnimation();
        }

        /// <summary>
        /// アイドル報酬のアニメがカード演出までの演出が終了タイミングで呼ばれる。
        /// 　1種類目：数字の加算が終わったタイミング
        /// 　2種類目：アイテム報酬のTweenが終わったタイミング
        /// 　　カードの新規報酬は1種類目をよんだ後にカード演出が走る為、ここに来ない
        /// </summary>
        /// <param name="index"></param>
        private void FinishRewardAnimation(int index)
        {
            // rewardAnimeFinishFlag decides the mode. When set, the plate has finished: either
            // move on to the next state, or page to the next plate. When clear, a single reward
            // has finished, which either opens the new-card popup or continues the plate's
            // animation.
            if (_liveResultStatusReward[_selectRewardPlateIndex].rewardAnimeFinishFlag)
            {
                //報酬演出が終了
                if (_selectRewardPlateIndex + 1 >= _maxRewardPlateIndex)
                {
                    //最後のプレートが終わったらキューブレイクしても問題なし
                    if (_nowStatus <= eAnimeState.RewardAnime)
                    {
                        StartCoroutine("DelayAnimation");
                    }
                }
                else
                {
                    //プレート数が2以上で、次のプレートがある場合
                    TempData.LiveResultTempData resultTemp = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;
                    // Index of the last drop on the current plate. With 8 items per plate on plate
                    // 0 it is 8 × 1 − 1 = 7.
                    int plateLastIndex = (LiveResultStatusReward.ONE_PLATE_MAX_ITEM_COUNT * (_selectRewardPlateIndex + 1)) - 1;

                    TempData.LiveResultTempData.DropData lastItemData = resultTemp._dropList[plateLastIndex];
                    if(lastItemData.rareType == MasterDataDefineLabel.RarityType.NONE && lastItemData.rewardType == MasterDataDefineLabel.RewardType.ITEM){
                        //次のプレートの先頭がアイテムの場合は、すべてアイテムなので一旦少々ディレイを入れて、スクロール後にパーティクルが上昇するようにすること
                        
                        //先頭から外れるアイテム報酬を調べる.
                        int dropItemNum = 0;
                        // Counts the consecutive item drops with no rarity, walking backward from
                        // that last index; the count sizes the wait before paging.
                        for(int i=plateLastIndex;i>=0;--i){
                            TempData.LiveResultTempData.DropData dropData = resultTemp._dropList[i];
                            if(dropData.rareType == MasterDataDefineLabel.RarityType.NONE && dropData.rewardType == MasterDataDefineLabel.RewardType.ITEM){
                                dropItemNum++;
                            }else{
                                break;
                            }
                        }

                        // Started by name so SkipAnimation can stop it with
                        // StopCoroutine("DelayItemRewardAnimation").
                        StartCoroutine("DelayItemRewardAnimation",dropItemNum);

                    }else{
                        //今のプレートを非選択時のアニメにして、次のプレートを動かす
                        int before = _selectRewardPlateIndex;
                        // Otherwise the page changes at once. The next plate's change callback,
                        // FinishRewardChangeAnimation, then starts its reward animation.
                        _selectRewardPlateIndex++;

                        //アイコン下のインジケータ切り替え
                        _indicators.selectIndex = _selectRewardPlateIndex;
                        
                        _liveResultStatusReward[before].PlayLeftAnimation();
                        _liveResultStatusReward[_selectRewardPlateIndex].PlayRightToCenterAnimation();
                    }
                }
            }
            else
            {
                //報酬演出の表示が終了した最後の報酬演出の場合
                if (_liveResultStatusReward[_selectRewardPlateIndex].rewardList[index].dropData.isNew)
                {
                    //カードの場合はここでカードポップアップを出して、それ以外はもう一回演出をするだけ
                    WorkCardData.CardData data = new WorkCardData.CardData();
                    // A card popup is built from the drop's own stats. _isNewPopup blocks taps
                    // until FinishClosePopup resumes the plate's remaining rewards.
                    data.SetCardId(_liveResultStatusReward[_selectRewardPlateIndex].rewardList[index].dropData.id);
                    data.exp = _liveResultStatusReward[_selectRewardPlateIndex].rewardList[index].dropData.cardExp;
                    data.step = _liveResultStatusReward[_selectRewardPlateIndex].rewardList[index].dropData.cardStep;
                    data.SetLiveSkillLevel(_liveResultStatusReward[_selectRewardPlateIndex].rewardList[index].dropData.cardSkillLevel);
                    data.love = _liveResultStatusReward[_selectRewardPlateIndex].rewardList[index].dropData.cardLove;
                    _isNewPopup = true;
                    _popupManager.OpenCardInfoPopup(data, true);
                }
                else
                {
                    //報酬演出をもう一回再生
                    _liveResultStatusReward[_selectRewardPlateIndex].PlayRewardAnimation();
                }
            }
        }

        /// <summary>
        /// アイテム解放時に飛ばす処理
        /// </summary>
        private IEnumerator DelayItemRewardAnimation(int itemCount)
        {
            // Waits 0.4 + 0.2 × itemCount seconds before paging.
            yield return new WaitForSeconds(DELAY_DEFAULT_ITEM_REWARD_TIME + DELAY_ITEM_REWARD_TIME * itemCount);

            //プレート変更する
            int before = _selectRewardPlateIndex;
            // The same page change as in FinishRewardAnimation; the change callback of the new
            // plate starts its rewards.
            _selectRewardPlateIndex++;
            //アイコン下のインジケータ切り替え
            _indicators.selectIndex = _selectRewardPlateIndex;

            _liveResultStatusReward[before].PlayLeftAnimation();
            _liveResultStatusReward[_selectRewardPlateIndex].PlayRightToCenterAnimation();

        }

        /// <summary>
        /// アイドル報酬プレートのTweenアニメーション成功後
        /// </summary>
        /// <param name="plateIndex"></param>
        private void FinishRewardChangeAnimation(int plateIndex)
        {

            // Both plates report their tween end, so only the plate now selected continues.
            if (plateIndex != _selectRewardPlateIndex)         //非選択側のコールバックは無視
            {
                return;
            }

            //ステートが演出が終わった後のものかどうか
            if (_nowStatus >= eAnimeState.FinishAnime)
            {
                //終わっている
                SetRewardArrow();
            }
            else
            {
                // During the sequence the new plate's rewards start after a 0.6 second wait;
                // SkipAnimation can stop this by name.
                StartCoroutine("DelayRewardChangeAnimation");
            }
        }



        /// <summary>
        /// 取得できるアイドルの報酬のテキストを加算し終わった場合の処理.
        /// </summary>
        private void FinishIdolTextAnimation(int plateIndex)
        {
            // Only the selected plate's text end advances the sequence, because the other plate
            // was finished directly in ChangeState.
            if (plateIndex != _selectRewardPlateIndex)
            {
                return;
            }
            // Writes the final values before advancing, in case the count was cut short.
            _liveResultStatusReward[_selectRewardPlateIndex].AddIdolText();
            if (_nowStatus <= eAnimeState.IdolTextAnime)
            {
                //一度キューブレイクを確実に入れる為のDelay処理
                StartCoroutine("DelayAnimation");
            }

        }

        /// <summary>
        /// フレンド時のテキストを加算し終わった場合の処理.
        /// </summary>
        private void FinishFriendPointTextAnimation()
        {
            // Writes the final friend point text, then advances unless a skip has already passed
            // this phase.
            _liveResultStatusFriend.AddFriendPointText();
            if (_nowStatus <= eAnimeState.FriendPointTextAnime)
            {
                //一度キューブレイクを確実に入れる為のDelay処理
                StartCoroutine("DelayAnimation");
            }
        }

        /// <summary>
        /// アイドル毎の絆上昇アニメ　絆テキストの終了
        /// </summary>
        private void FinishIdleHeartTextAnimation()
        {
            // This advance has no state guard, unlike the other text callbacks.
            _liveResultStatusHeart.AddHeartText();
            StartCoroutine("DelayAnimation");
        }

        /// <summary>
        /// アイドル毎の絆上昇アニメ　ファンテキストの終了
        /// </summary>
        private void FinishIdleFanTextAnimation()
        {
            // Ends the Party fan bonus; DelayAnimation then reaches the FriendPointTextAnime case
            // of ChangeState.
            _liveResultStatusHeart.AddFanText();
            StartCoroutine("DelayAnimation");
        }

        /// <summary>
        /// ボタンの出現アニメの終了.
        /// </summary>
        private void FinishButtonAnimation()
        {
            // Moves the state from ButtonAnime to FinishAnime.
            ChangeState();
        }

        /// <summary>
        /// アニメーションスキップ.
        /// </summary>
        private void SkipAnimation()
        {
            // Unity's StopCoroutine with a name stops only coroutines started by that name, which
            // is how these are started. DelayItemRewardAnimation is stopped only inside the
            // ByIdolAnime step.
            StopCoroutine("DelayAnimation");
            StopCoroutine("DelayRewardChangeAnimation");


            switch (_nowSkipStatus)
            {
                case eSkipState.ByExpAnime:

                    // Only the first skip can land during the slide-in. It disables the tween so
                    // its finish callback cannot fire, snaps to the end position and re-enables
                    // the object.
                    if (_firstSlideSkipFlag)
                    {
                        _firstSlideSkipFlag = false;
                        //イン用アニメ再生中に-入力があった場合はSlideAnimeを解除して、ステートを次にする
                        _nowStatus = eAnimeState.ExpTextAnime;
                        _slideAnimeTween.enabled = false;
                        _slideAnimeTween.gameObject.transform.localPosition = _slideAnimeFinishPosition;
                        _slideAnimeTween.gameObject.SetActive(false);
                        _slideAnimeTween.gameObject.SetActive(true);
                    }

                    // When more levels remain, the count is forced to end and the level-up popup
                    // opens. The skip step stays ByExpAnime, so the next tap after closing it
                    // continues here.
                    if (_liveResultStatusUserInfo.restLevelUpNumber > 0)
                    {
                        //レベルアップ演出中の場合
                        _liveResultStatusUserInfo.ForceFinishExpAnimation();
                        _popupManager.OpenLevelUpPopup(_liveResultStatusUserInfo.nowLevel);
                    }
                    else
                    {
                        //レベルアップ演出でない場合、そのままプロデューサーアニメ＆お金アニメを再生するまで進めて終わり
                        _liveResultStatusUserInfo.ForceFinishExpAnimation();
                        // With no level-up pending the skip moves straight on to the money and
                        // rank step in the same tap.
                        _nowSkipStatus = eSkipState.ByRankAnime;
                        SkipAnimation();
                    }
                    break;
                case eSkipState.ByRankAnime:
                    // The sequence is set to the fan phase and the money count is forced to its
                    // end.
                    _nowStatus = eAnimeState.FanTextAnime;
                    _liveResultStatusUserInfo.ForceFinishMoneyAnimation();
                    if (_liveResultStatusUserInfo.playRankUpAnimationFlag)
                    {
                        // A pending rank-up is played instead of skipped. The skip step stays
                        // ByRankAnime, so the tap after the rank popup finishes the fan count.
                        _liveResultStatusUserInfo.StopAnimeForPlayRankUpAnimation();
                    }
                    else
                    {
                        //ランクアップ演出の再生がない場合は、次にいける
                        _nowSkipStatus = eSkipState.ByIdolAnime;
                        // No rank-up: the fan count is forced and the reward step runs in the same
                        // tap.
                        _liveResultStatusUserInfo.ForceFinishFanAnimation();
                        SkipAnimation();
                    }
                    break;
                case eSkipState.ByIdolAnime:
                    //アイドル報酬アニメをスキップ
                    _nowStatus = eAnimeState.RewardAnime;

                    bool isEffectPlaying = false;
                    // Stops a pending item-delay page change so it cannot change the page after
                    // the skip has placed the plates.
                    StopCoroutine("DelayItemRewardAnimation");
                    //プレート変更アニメ中だったときはアニメを強制終了して正しい場所に.
                    if (_liveResultStatusReward[_selectRewardPlateIndex].isPlayingChangeRewardAnime)
                    {
                        // A plate tween in progress is forced to its end on every plate, so the
                        // plates sit at their final positions.
                        for (int i = 0; i < _maxRewardPlateIndex; ++i)
                        {
                            _liveResultStatusReward[i].ForceFinishTweenAnimation();
                        }
                    }

                    bool playCardReward = false;
                    bool playItemRewardSe = false;

                    // Walks plates from the selected one onward, forcing unfinished rewards to
                    // their end state. The walk stops at the first plate that starts an event
                    // animation or shows a new card, and otherwise pages forward.
                    for (int i = _selectRewardPlateIndex; i < _maxRewardPlateIndex; ++i)
                    {
                        //必要なパーティクルを出現させる
                        if (_liveResultStatusReward[i].plateIndex == _selectRewardPlateIndex)
                        {
                            _liveResultStatusReward[i].SetCenter(true);
                        }

                        List<LiveResultStatusReward.RewardInfo> reward = _liveResultStatusReward[i].rewardList;
                        for (int j = 0; j < reward.Count; ++j)
                        {
                            // Rewards already finished are left as they are; only unfinished ones
                            // are forced and counted for sound.
                            if (!reward[j].isFinishAnimation)
                            {
                                _liveResultStatusReward[i].ForceFinishRewardAnimation(j);

                                // Only IDOL-type rewards choose a sound: cards set the card SE
                                // flag and anything else the item SE flag, and each plays at most
                                // once after the walk.
                                if(reward[j].animeType == LiveResultStatusReward.eRewardAnimeType.IDOL){
                                    if(reward[j].dropData.rewardType == MasterDataDefineLabel.RewardType.CARD){
                                        playCardReward = true;
                                    }else{
                                        playItemRewardSe = true;            
                                    }
                                }

                                // A plate that began an event animation blocks further skipping
                                // through Update, so the walk stops here.
                                if (_liveResultStatusReward[i].isPlayingEventAnime)
                                {
                                    isEffectPlaying = true; ;
                                    break;
                                }
                                else if (reward[j].dropData.isNew)
                                {
                                    //カード入手際の演出は最後の報酬.
                                    _liveResultStatusReward[i].PlayNewIconAnime(j);
                                    //最後の報酬はカード、そこを飛ばしているので次にはいかない.
                                    isEffectPlaying = true;
                                    // A new card stops the walk at its icon animation and info
                                    // popup; FinishClosePopup resumes the plates after it closes.
                                    WorkCardData.CardData data = new WorkCardData.CardData();
                                    data.SetCardId(reward[j].dropData.id);
                                    data.exp = reward[j].dropData.cardExp;
                                    data.step = reward[j].dropData.cardStep;
                                    data.SetLiveSkillLevel(reward[j].dropData.cardSkillLevel);
                                    data.love = reward[j].dropData.cardLove;
                                    _isNewPopup = true;
                                    _popupManager.OpenCardInfoPopup(data, true);
                                    break;
                                }
                            }
                        }

                        //演出中のものがあれば、ここで抜ける.
                        if (isEffectPlaying)
                        {
                            // Leaves the walk with the current plate selected, so the sequence
                            // resumes from there.
                            break;
                        }

                        //演出中ではなく、次のプレートがある場合
                        if (i + 1 < _maxRewardPlateIndex)
                        {
                            //次のプレートを見る
                            _selectRewardPlateIndex ++;
                            //アイコン下のインジケータ切り替え
                            _indicators.selectIndex = _selectRewardPlateIndex;
                            // Selection moves to the next plate and the finished plate leaves the
                            // centre; the next loop turn centres the new one.
                            _liveResultStatusReward[i].SetCenter(false);
                        }
                    }

                    //SEを再生.
                    if(playCardReward){
                        // Each sound plays once no matter how many rewards set its flag.
                        SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Live_Idol, false);
                    }
                    if(playItemRewardSe){
                        SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Live_Item, false);
                    }

                    //演出すべてが終了していたら(ポップアップを表示していないということ.)
                    if (!isEffectPlaying)
                    {
                        // Only when nothing stopped the walk does the skip continue, into the
                        // heart step for Party or the release step otherwise.
                        if (_animeType == LiveResultStatus.eAnimeType.Party)
                        {
                            _nowSkipStatus = eSkipState.ByIdolHeartAnime;
                        }
                        else
                        {
                            _nowSkipStatus = eSkipState.ByReleasePopup;
                        }
                        SkipAnimation();
                    }
                    break;
                case eSkipState.ByIdolHeartAnime:

                    // Both plates' idol text is finalised because the heart phase comes after it.
                    _nowStatus = eAnimeState.IdleHeartAnime;
                    //テキストアニメ終了
                    for (int i = 0; i < MAX_REWARD_PLATE_NUM; ++i)
                    {
                        // Every plate in the array is finalised here, including any unused one.
                        _liveResultStatusReward[i].ForceFinishIdolTextAnimation();
                        _liveResultStatusReward[i].AddIdolText();
                    }
                    // The call returns whether the bond animation could end. If it returns false,
                    // the skip step stays ByIdolHeartAnime and a later tap retries.
                    if (_liveResultStatusHeart.ForceFinishHeartAnimation())
                    {
                        //絆アニメーションが終了しているため、フレンドアニメにしておく
                        _nowStatus = eAnimeState.FriendPointTextAnime;
                        _nowSkipStatus = eSkipState.ByReleasePopup;
                        SkipAnimation();
                    }
                    break;
                case eSkipState.ByReleasePopup:
                    //アタポンストーリー、ルームストーリー開放はスキップ
                    _nowStatus = eAnimeState.ReleasePopup;
                    // Default next skip step, changed below for the tutorial, release popup or
                    // Tour.
                    _nowSkipStatus = eSkipState.ByAddRoomStoryPopup;

                    // Party ends the fan bonus on the bond panel. Other types never ran the heart
                    // step, so their idol text is finalised here.
                    if (_animeType == LiveResultStatus.eAnimeType.Party)
                    {
                        //絆アニメーションを終了させる
                        _liveResultStatusHeart.ForceFinishFanAnimation();
                    }
                    else
                    {
                        //Party以外の時は、アイドルの経験値表示がないので、絆スキップを走らせない為、ここでテキストを強制表示.
                        for (int i = 0; i < MAX_REWARD_PLATE_NUM; ++i)
                        {
                            // Finalises every plate's idol text, as the heart step would have done
                            // in Party.
                            _liveResultStatusReward[i].ForceFinishIdolTextAnimation();
                            _liveResultStatusReward[i].AddIdolText();
                        }
                    }

                    //経験値アニメーションを終了させる.
                    _liveResultStatusFriend.ForceFinishFriendPointAnimation();

                    // The tutorial ends the sequence here, as ChangeState does, and starts the
                    // tutorial.
                    if (SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_2)
                    {
                        //チュートリアルは一旦抜ける
                        _nowStatus = eAnimeState.FinishAnime;
                        _nowSkipStatus = eSkipState.SkipFinish;
                        _tutorialClass.StartTutorial();
                    }
                    else if ((_animeType == LiveResultStatus.eAnimeType.Party || _animeType == LiveResultStatus.eAnimeType.Tour) &&
                        SingletonMonoBehaviour<TempData>.instance.liveResultTemp._openList.Count > 0)
                    {
                        //次のものがある場合
                        _nowSkipStatus = eSkipState.WaitCloseReleasePopup;
                        // While the release popup is open, taps do nothing. Its close calls
                        // ChangeState from ReleasePopup, which continues with atapon or room
                        // stories or the button.
                        _popupManager.OpenReleaseRewardPopup();
                    }
                    else
                    {
                        // With nothing to release, Tour goes on to its atapon step and other types
                        // to the room-story step, in the same tap.
                        if (_animeType == LiveResultStatus.eAnimeType.Tour)
                        {
                            _nowSkipStatus = eSkipState.ByAtaponStoryPopup;
                        }
                        SkipAnimation();
                    }
                    break;
                case eSkipState.ByAtaponStoryPopup:
                    //次の演出にすすむ
                    _nowStatus = eAnimeState.AtaponStoryPopupAnime;
                    // Atapon popups are skipped when there are no unlocked stories or when
                    // _achievementRewardList is not empty.
                    if (SingletonMonoBehaviour<TempData>.instance.liveResultTemp._getAtaponPointStepStoryCsvId.Count == 0 || SingletonMonoBehaviour<TempData>.instance.liveResultTemp._achievementRewardList.Count != 0)
                    {
                        //解放するストーリーがない
                        _nowSkipStatus = eSkipState.ByAddRoomStoryPopup;
                        SkipAnimation();
                    }
                    else
                    {
                        _nowSkipStatus = eSkipState.WaitCloseAtaponStoryPopup;
                        _heartPopupManager.OpenAtaponStoryPopup(_nowAtaponStoryCount);
                    }
                    break;               
                case eSkipState.ByAddRoomStoryPopup:
                    //次の演出にすすむ
                    _nowStatus = eAnimeState.AddRoomStoryPopupAnime;

                    // Results that are not Party or Tour, or have no room stories, finish at once;
                    // otherwise popups are shown one by one and FinishClosePopup counts them.
                    if (SingletonMonoBehaviour<TempData>.instance.liveResultTemp._getAddRoomStoryId.Count == 0 ||
                        //ソロライブの場合はルームストーリーなし
                        _animeType != LiveResultStatus.eAnimeType.Party && _animeType != LiveResultStatus.eAnimeType.Tour)
                    {
                        _nowSkipStatus = eSkipState.BySkipFinish;
                        SkipAnimation();
                    }
                    else
                    {
                        // While the popup is open, taps are ignored. FinishClosePopup opens the
                        // next one by _nowAddRoomStoryCount, or finishes after the last.
                        _nowSkipStatus = eSkipState.WaitCloseAddRoomStoryPopup;
                        //単品でどのストーリーを出しているか見ておく。
                        _popupManager.OpenAddRoomStoryPopup(_nowAddRoomStoryCount);
                    }
                    break;
                case eSkipState.BySkipFinish:
                    //演出をすべてスキップして終了してる
                    _nowStatus = eAnimeState.FinishAnime;
                    // Completes as the ButtonAnime case does, and also forces the next button's
                    // appear animation to its end.
                    _nowSkipStatus = eSkipState.SkipFinish;
                    SetRewardArrow();
                    _liveResultStatusFriend.SetEnableFriendButton(true);
                    // The button animation is forced here because FinishButtonAnimation will not
                    // arrive in time to move the state.
                    _liveResultNextButton.ForceFinishAnimation();
                    break;
                    
            }

        }

        /// <summary>
        /// 絆の限界解放ポップアップを作成して開く.
        /// </summary>
        private void OpenHeartMaxPopup()
        {
            // Uses the player's own party card, the same entry the bond panel was given in Init.
            WorkCardData.CardData cardData = SingletonMonoBehaviour<TempData>.instance.liveTemp._partyUserList[Cute.Certification.ViewerId].cardData;
            _heartPopupManager.OpenHeartMaxPopup(cardData);
        }

        /// <summary>
        /// ポップアップが閉じた時の処理.
        /// </summary>
        private void FinishClosePopup()
        {
            // OpenType tells which popup just closed, and each type resumes the step that opened
            // it.
            if (_popupManager.OpenType() == LiveResultStatusPopupManager.ePopupType.Level_Up)
            {
                //レベルアップの場合はプレイヤー経験値アニメを再生するまで。
                _liveResultStatusUserInfo.PlayExpAnimation();
            }
            else if (_popupManager.OpenType() == LiveResultStatusPopupManager.ePopupType.Release_Reward)
            {
                // Continues the sequence from ReleasePopup: atapon stories, room stories or the
                // next button.
                ChangeState();
            }
            else if (_popupManager.OpenType() == LiveResultStatusPopupManager.ePopupType.Card_Info)
            {
                //報酬演出がのこっていたらすべて終わらせる.
                //終了状態だったら直接いじる.
                _isNewPopup = false;
                // Colliders were disabled when PushIconButton opened this popup in the finished
                // state, so they are re-enabled.
                if (_nowStatus == eAnimeState.FinishAnime)
                {
                    SetButtonCollider(true);
                }

                LiveResultStatusReward selectItemList = _liveResultStatusReward[_selectRewardPlateIndex];
                // Rewards left unfinished on the selected plate resume first. When the popup was
                // opened from an icon after the sequence ended, all rewards are finished and the
                // state is past RewardAnime, so nothing else happens.
                for (int i = 0; i < selectItemList.rewardList.Count; ++i)
                {
                    if (!selectItemList.rewardList[i].isFinishAnimation)
                    {
                        //終了していない演出があったら終了させる.
                        selectItemList.PlayRewardAnimation();
                        return;
                    }

                }

                //演出中でなかったら次のプレートにいく
                if (_selectRewardPlateIndex + 1 >= _maxRewardPlateIndex)
                {
                    //最後のプレートが終わったらキューブレイクしても問題なし
                    if (_nowStatus <= eAnimeState.RewardAnime)
                    {
                        // The last plate is done, so the sequence moves past the reward phase.
                        StartCoroutine("DelayAnimation");
                    }
                }
                else
                {
                    // Pages to the next plate only while still in the reward phase; the new
                    // plate's change callback then starts its rewards.
                    if (_nowStatus <= eAnimeState.RewardAnime)
                    {
                        //今のプレートを非選択時のアニメにして、次のプレートを動かす
                        int before = _selectRewardPlateIndex;
                        _selectRewardPlateIndex ++;
                        
                        //アイコン下のインジケータ切り替え
                        _indicators.selectIndex = _selectRewardPlateIndex;

                        _liveResultStatusReward[before].PlayLeftAnimation();
                        _liveResultStatusReward[_selectRewardPlateIndex].PlayRightToCenterAnimation();
                    }
                }
            }
            else if (_popupManager.OpenType() == LiveResultStatusPopupManager.ePopupType.Friend_Approval)
            {
                // After a friend request popup closes, the request button is disabled.
                _liveResultStatusFriend.SetEnableFriendButton(false);
            }
            else if (_popupManager.OpenType() == LiveResultStatusPopupManager.ePopupType.Producer_Rank_Up)
            {
                // Tells the user info panel the rank popup closed so it can end the rank-up
                // animation.
                _liveResultStatusUserInfo.SetRankUpPopupFinish();
            }
            else if (_popupManager.OpenType() == LiveResultStatusPopupManager.ePopupType.Add_Room_Story)
            {
                //ルームストーリ解放個数カウントを増やして、LISTの個数に達したら. 達しなければインスタンスを作って再度開く.
                _nowAddRoomStoryCount++;
                // Counts closed room story popups. After the last one the state moves from
                // AddRoomStoryPopupAnime to ButtonAnime.
                if (_nowAddRoomStoryCount >= SingletonMonoBehaviour<TempData>.instance.liveResultTemp._getAddRoomStoryId.Count)
                {
                    _nowSkipStatus = eSkipState.BySkipFinish;
                    ChangeState();
                }
                else
                {
                    // Opens the next room story popup one frame later, instead of inside this
                    // close callback.
                    StartCoroutine("WaitOneFrameFinishAddRoomStoryPopup");
                }
            }
        }

        /// <summary>
        /// 絆上昇アニメのポップアップを消したときの処理.
        /// </summary>
        private void FinishCloseHeartPopup()
        {

            // The heart popup manager serves two uses, so OpenType decides between an atapon story
            // and the bond-max popup.
            if (_heartPopupManager.OpenType() == LiveResultHeartPopupManager.ePopupType.Atapon_Story)
            {
                //流すストーリー表示カウントを増やして、LISTの個数に達したら. 達しなければインスタンスを作って再度開く.
                _nowAtaponStoryCount++;
                // After the last atapon story, ChangeState moves from AtaponStoryPopupAnime to the
                // room stories or the button.
                if (_nowAtaponStoryCount >= SingletonMonoBehaviour<TempData>.instance.liveResultTemp._getAtaponPointStepStoryCsvId.Count)
                {
                    _nowSkipStatus = eSkipState.ByAddRoomStoryPopup;
                    ChangeState();
                }
                else
                {
                    StartCoroutine("WaitOneFrameFinishAtaponStoryPopup");
                }
            }
            else
            {
                //テキストアニメが強制終了している可能性があるので強制的に数値をいれておく
                _liveResultStatusHeart.AddHeartText();

                //絆最大のアニメ終了時
                StartCoroutine("DelayAnimation");
            }
        }

        /// <summary>
        /// アタポンストーリー表示後に、1フレーム待ってから次の物を開く
        /// </summary>
        private IEnumerator WaitOneFrameFinishAtaponStoryPopup()
        {
            // Waits one frame, then opens the atapon story at the advanced count.
            yield return null;
            _heartPopupManager.OpenAtaponStoryPopup(_nowAtaponStoryCount);
        }

        /// <summary>
        /// フレンド情報からフレンド申請画面を開く.
        /// </summary>
        private void PushFriendRequestButton()
        {
            // The request popup is not stacked on top of another popup.
            if (_popupManager.IsOpen())
            {
                return;
            }
            _popupManager.OpenFriendRequestPopup();
        }

        /// <summary>
        /// リストしているアイテムのボタン押下時の処理
        /// </summary>
        /// <param name="index"></param>
        private void PushIconButton(int index, bool friendFlag = false)
        {
            //終了状態でポップアップを開く
            if (_nowStatus != eAnimeState.FinishAnime || _popupManager.IsOpen())
            {
                // Icon popups work only after the sequence ends and while no popup is open.
                return;
            }

            // friendFlag marks the bond or supporter card icon rather than a plate reward.
            if (friendFlag)
            {
                //絆報酬.
                if (_animeType == LiveResultStatus.eAnimeType.Party)
                {
                    //パーティライブの場合は自分のカードが出ているので自分のカードから取り出す
                    TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
                    TempData.LiveTempData.PartyUserInfo myPartyInfo = liveTemp._partyUserList[Cute.Certification.ViewerId];
                    WorkCardData cardWork = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;
                    // In Party the card is looked up in the player's own card data by serial id;
                    // an unknown serial opens nothing.
                    if (!cardWork.ContainsSerialId(myPartyInfo.cardSerialId))
                    {
                        //自分のカードではない
                        return;
                    }
                    WorkCardData.CardData cardData = cardWork.GetCardDataWithSerial(myPartyInfo.cardSerialId);
                    if (cardData != null)
                    {
                        // Colliders on the friend button and next button are disabled while the
                        // card popup is open. FinishClosePopup re-enables them.
                        SetButtonCollider(false);
                        _popupManager.OpenCardInfoPopup(cardData, false);
                    }

                }
                else
                {
                    SetButtonCollider(false);
                    // Other types show the supporter's card, which in the tutorial is the one
                    // built in AddLoadResource.
                    _popupManager.OpenCardInfoPopup(SingletonMonoBehaviour<TempData>.instance.liveTemp._selectSupporterInfo.cardData, false);
                }
            }
            else
            {
                //取得している報酬情報のポップアップを表示する
                index += LiveResultStatusReward.ONE_PLATE_MAX_ITEM_COUNT * _selectRewardPlateIndex;

                // The icon index is local to its plate, so it is offset by the plate. With 8 items
                // per plate, icon 3 on plate 1 maps to drop 11.
                TempData.LiveResultTempData.DropData data = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList[index];
                if (data.rewardType == MasterDataDefineLabel.RewardType.CARD)
                {
                    WorkCardData.CardData cardData = new WorkCardData.CardData();
                    cardData.SetCardId(data.id);
                    cardData.exp = data.cardExp;
                    cardData.step = data.cardStep;
                    cardData.SetLiveSkillLevel(data.cardSkillLevel);
                    cardData.love = data.cardLove;

                    SetButtonCollider(false);
                    _popupManager.OpenCardInfoPopup(cardData, false);
                }
                else if (data.rewardType != MasterDataDefineLabel.RewardType.COIN && data.rewardType != MasterDataDefineLabel.RewardType.GOLD)
                {
                    // Coin and gold drops open no popup; other non-card drops show item info by
                    // id.
                    _popupManager.OpenItemInfoPopup(data.id);
                }
            }
        }

        /// <summary>
        /// ボタンのコライダー判定のセット
        /// </summary>
        /// <param name="enable"></param>
        private void SetButtonCollider(bool enable)
        {
            // Toggles the two buttons that could act behind a card info popup.
            _liveResultStatusFriend.SetRequestButtonColliderEnable(enable);
            _liveResultNextButton.SetColliderEnable(enable);
        }


        /// <summary>
        /// Rボタン押下処理
        /// </summary>
        private void PushRightButton()
        {
            // Paging works only after the sequence ends; during it, plate changes are driven by
            // the reward callbacks.
            if (_nowStatus == eAnimeState.FinishAnime)
            {
                // Already on the last plate, or a plate tween is still moving, means no change.
                if (_selectRewardPlateIndex + 1 >= _maxRewardPlateIndex || _liveResultStatusReward[_selectRewardPlateIndex].isPlayingChangeRewardAnime)
                {
                    return;
                }

                //今のプレートを非選択時のアニメにして、次のプレートを動かす
                int before = _selectRewardPlateIndex;
                _selectRewardPlateIndex++;
                //矢印を一時的に消しておく
                _rewardArrowLButton.gameObject.SetActive(false);
                // Both arrows hide during the slide. FinishRewardChangeAnimation calls
                // SetRewardArrow in the finished state to show the right ones again.
                _rewardArrowRButton.gameObject.SetActive(false);
                //アイコン下のインジケータ切り替え
                _indicators.selectIndex = _selectRewardPlateIndex;

                // The current plate slides left and the next one comes in from the right.
                _liveResultStatusReward[before].PlayLeftAnimation();
                _liveResultStatusReward[_selectRewardPlateIndex].PlayRightToCenterAnimation();
            }
        }

        /// <summary>
        /// Lボタン押下処理
        /// </summary>
        private void PushLeftButton()
        {
            // The mirror of PushRightButton for the previous plate.
            if (_nowStatus == eAnimeState.FinishAnime)
            {
                // Plate 0 has no previous plate, and a plate still moving blocks the change.
                if (_selectRewardPlateIndex - 1 < 0 || _liveResultStatusReward[_selectRewardPlateIndex].isPlayingChangeRewardAnime)
                {
                    return;
                }

                int before = _selectRewardPlateIndex;
                _selectRewardPlateIndex--;
                //矢印を一時的に消しておく
                _rewardArrowLButton.gameObject.SetActive(false);
                _rewardArrowRButton.gameObject.SetActive(false);
                //アイコン下のインジケータ切り替え
                _indicators.selectIndex = _selectRewardPlateIndex;

                // The current plate slides right and the previous one comes in from the left.
                _liveResultStatusReward[before].PlayRightAnimation();
                _liveResultStatusReward[_selectRewardPlateIndex].PlayLeftToCenterAnimation();
            }
        }

        /// <summary>
        /// 次遷移用ボタン押下.(ミッション画面はもうない)
        /// </summary>
        private void PushNextButton()
        {
            //終了状態でのみ遷移する
            if (_nowStatus == eAnimeState.FinishAnime)
            {
                //プロデューサーランク到達系はここ
                SingletonMonoBehaviour<AchievementImpl>.instance.CheckAndReleaseAchievementProducerRank();

                // The next view depends on the live type. Party and Tour change the stage scene
                // view; Normal and Medley go to the result scene's heart view.
                if (_animeType == LiveResultStatus.eAnimeType.Party)
                {
                    //パーティライブ
                    SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Party_Top, false);
                }
                else if( _animeType == LiveResultStatus.eAnimeType.Tour ){
                    //ツアー
                    var userData = SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData.tourUserData;

                    // A positive event item id is reset to None before leaving for the tour top.
                    if (userData.eventUseItemId > 0)
                    {
                        userData.eventUseItemId = (int)WorkTourUserData.TourUserData.eSelectEventDefine.None;
                    }

                    // The boolean passed is false here, as in the Party branch.
                    SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Tour_Top, false);
                }
                else
                {
                    //通常
                    SingletonMonoBehaviour<LiveResultSceneManager>.instance.ChangeView(LiveResultSceneManager.eViewId.Live_Result_Heart);
                }
            }
        }

        /// <summary>
        /// 演出後のディレイ時に呼ばれる処理.
        /// </summary>
        private IEnumerator DelayAnimation()
        {
            // Shared by every phase end: it waits DELAY_ANIME_TIME, then advances. SkipAnimation
            // stops it by name so a skip cannot be followed by a stale advance.
            yield return new WaitForSeconds(DELAY_ANIME_TIME);
            ChangeState();
        }
        /// <summary>
        /// プレートが切り替わった後のディレイ時に呼ばれる処理.
        /// </summary>
        private IEnumerator DelayRewardChangeAnimation()
        {
            // Starts the reward animation of whichever plate is selected when the wait ends.
            yield return new WaitForSeconds(DELAY_REWARD_CHANGE_ANIME_TIME);
            _liveResultStatusReward[_selectRewardPlateIndex].PlayRewardAnimation();
        }

        /// <summary>
        /// ルームストーリー表示フラグを見た後に、1フレーム待ってから次の物をみるようにする
        /// </summary>
        private IEnumerator WaitOneFrameFinishAddRoomStoryPopup()
        {
            // Waits one frame, then opens the room story at the advanced count.
            yield return null;
            _popupManager.OpenAddRoomStoryPopup(_nowAddRoomStoryCount);
        }
        
        /// <summary>
        /// 次の画面への遷移アニメーション処理
        /// そしてここはUIのTweenのForwardを見ている為、戦闘に戻る場合はきちんと値を戻す
        /// </summary>
        public override void PrepareEndView()
        {
            // Moving past FinishAnime stops every input handler that checks for FinishAnime.
            _nowStatus = eAnimeState.NextSceneAnime;
            //スライド用のアニメを流して、逆方向に流れる.
            var debug = TweenPosition.Begin(_slideAnimeTween.gameObject, SLIDE_ANIME_TIME, _slideAnimeTween.from);
            // When the panel has slid back to the tween's start, FinishSceneOutAnime ends the
            // view.
            debug.SetOnFinished(FinishSceneOutAnime);
            debug.enabled = true;
            // Begin creates or reuses the TweenPosition on the panel object, and it is enabled and
            // played forward explicitly.
            debug.PlayForward();

            //次に遷移につかうボタンのアニメーションも再生する
            _liveResultNextButton.PlaySceneOutAnimation();
        }

        /// <summary>
        /// Called when the exit slide ends.
        /// </summary>
        private void FinishSceneOutAnime()
        {
            // Reports to the result scene manager that this view has finished its exit animation.
            SingletonMonoBehaviour<LiveResultSceneManager>.instance.EndView();
        }

        /// <summary>
        /// The OS back key only closes an open popup; it never leaves the screen.
        /// </summary>
        public override void OnPushOsBackKey()
        {
            if (!_isLoadFinish)
            {
                return;
            }
            // Ignored before StartViewProcess, like taps in Update.
            if (_popupManager.IsOpen())
            {
                // Closes through the popup manager, so its close callback, FinishClosePopup, runs
                // as for a normal close.
                _popupManager.Close(true);
            }
        }
    }
}
