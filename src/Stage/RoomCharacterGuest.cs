/*
 * Drives a guest character in the room. Create binds the SpineAnimation on the same GameObject,
 * swaps in the guest's sprites, builds per-type speech candidates in InitVoice and hands walking
 * to a RoomCharacterMoveGuest. The AI callbacks overridden here then play random wait animations
 * or route to PlayVoice. PlayVoice takes a line from voice cues, from random card comments or from
 * neither. GetVoiceAnime picks the matching animation through a chain of fallbacks that ends on
 * the default wait animation, with _addCharacterData.master supplying the counts and ids each step
 * reads.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ゲストキャラクター
/// </summary>
namespace Stage
{
    public class RoomCharacterGuest : RoomCharacter
    {
        /// <summary>
        /// Selects which candidate list PlayVoice draws from and which animation families
        /// GetVoiceAnime uses: AI maps to 8004 and 8002, Touch to 8005 and 8003.
        /// </summary>
        public enum VoiceType
        {
            Touch,
            AI
        }

        /// <summary>
        /// SE格納開始場所(スプリット化した際に変更する可能性があるので定数化)
        /// </summary>
        private const int ANIME_SPLIT_INDEX_SE = 2;

        /// <summary>
        /// Guest definition handed to Create: guestId picks the sprites, loadVoiceId the voice
        /// split, and master holds the animation and comment counts read throughout.
        /// </summary>
        private RoomAddCharacterData _addCharacterData;

        /// <summary>
        /// Voice cue names per VoiceType, created only when master.isVoiceLoad is set; InitVoice
        /// also treats it as its already-built marker.
        /// </summary>
        private Dictionary<VoiceType, List<string>> _voiceNameListDictionary;
        /// <summary>
        /// One-based card comment numbers per VoiceType, filled only when comments exist and no
        /// voice cues were loaded; otherwise it stays null and PlayVoice skips it.
        /// </summary>
        private Dictionary<VoiceType, List<int>> _randomCommentListDictionary;

        /// <summary>
        /// Registers a handler for each state this guest can enter and starts in StartWait, whose
        /// handler is a RoomStateEmpty; PlayVoice later switches among Voice and WaitAI from this
        /// set.
        /// </summary>
        protected override void EntryStateExec()
        {
            EntryState(eState.StartWait, new RoomStateEmpty());
            EntryState(eState.CommonLoadStart, new RoomStateCharaCommonLoadStart(this));
            EntryState(eState.WaitAI, new RoomStateCharaWaitAI(this));
            EntryState(eState.Wait, new RoomStateCharaWait(this));
            EntryState(eState.Walk, new RoomStateCharaWalk(this));
            EntryState(eState.EscapeWalk, new RoomStateCharaEscapeWalk(this));
            EntryState(eState.Animation, new RoomStateCharaAnimation(this));
            EntryState(eState.Voice, new RoomStateCharaVoice(this));
            EntryState(eState.Touch, new RoomStateCharaTouch(this));
            EntryState(eState.AnimeList, new RoomStateCharaAnimeList(this));
            EntryState(eState.MoveHand, new RoomStateCharaMoveHand(this));

            ChangeState(eState.StartWait);
        }

        /// <summary>
        /// Does nothing: guests are set up only through the two-argument overload, so calling this
        /// one leaves spine, move and the speech lists unset.
        /// </summary>
        public override void Create(int charaIndex, RoomCharacterData characterData, int spineSize, int aiType)
        {
        }

        public void Create(int charaIndex, RoomAddCharacterData addCharacterData)
        {
            this.charaIndex = charaIndex;
            // Guests have no RoomCharacterData; their data lives in _addCharacterData.
            this.characterData = null;
            this._addCharacterData = addCharacterData;
            this.aiType = RoomDefine.eAiType.Normal;
            this.spineSize = 0;

            spine = gameObject.GetComponent<SpineAnimation>();
            // Initialised with no StageSpineResourceManager; the guest's sprites come from
            // ChangeSpriteGuestCharacter with guestId instead.
            spine.Init((StageSpineResourceManager)null);
            spine.ChangeSpriteGuestCharacter(this._addCharacterData.guestId);
            spine.SetAnimeEventDelegate(SetEventDelegate);

            // InitVoice scans spine.GetAnimations, so it has to run after the spine above is
            // fetched and given its sprites.
            InitVoice();

            // animeWalkMax becomes the guest move's random bound, so each walk reroll picks a
            // variant from 0 to animeWalkMax - 1.
            move = new RoomCharacterMoveGuest(spine, this.aiType, this.spineSize, (int)_addCharacterData.master.animeWalkMax);

            // Starts the looping anime_9000_000_00_3, the same animation PlayVoice queues to loop
            // after a line.
            spine.PlayAnime("anime_9000_000_00_3", true);
        }

        /// <summary>
        /// キャラの待機状態化毎フレーム処理
        /// </summary>
        protected override void CheckCommonWaitChange()
        {
            // Runs every frame while waiting; the early return keeps SetMode from being called
            // again once aiRnadom is already in RunGuest.
            if (aiRnadom.mode == RoomCharacterAiRandom.Mode.RunGuest)
            {
                return;
            }

            aiRnadom.SetMode(RoomCharacterAiRandom.Mode.RunGuest);
        }

        /// <summary>
        /// 同一キャラLoadAssetBundleで使用すると２重ロードしますので使用しない
        /// </summary>
        public override void LoadAnimation(int animeId)
        {

        }

        /// <summary>
        /// 同一キャラLoadAssetBundleで使用すると２重ロードしますので使用しない
        /// </summary>
        public override bool SearchAnimePos(bool posCheck = true, int searchConst = 8)
        {
            // Always reports no position found.
            return false;
        }

        public override void RunAIEventVoice()
        {
            //チュートリアル受付視聴中はボイスしない
            if (!RoomControllerBaseSingleton.instance.IsChangeItemAnimeEnable())
            {
                // While IsChangeItemAnimeEnable is false the AI voice event is cancelled through
                // VoiceCancelToWaitAI instead of played.
                VoiceCancelToWaitAI();
                return;
            }

            //タイトル確認中はしゃべらない
            if (SingletonMonoBehaviour<RoomUIManager>.instance.popupTitleL != null && SingletonMonoBehaviour<RoomUIManager>.instance.popupTitleL.IsActive())
            {
                VoiceCancelToWaitAI();
                return;
            }

            // Only AI voices pass these two checks; RunAIEventTouch calls PlayVoice directly.
            PlayVoice(VoiceType.AI);
        }

        public override void RunAIEventTouch()
        {
            PlayVoice(VoiceType.Touch);
        }

        /// <summary>
        /// 何もしない
        /// </summary>
        public override void ChangeGiveHeartUIMode(bool enable)
        {
        }

        /// <summary>
        /// 何もしない
        /// </summary>
        public override bool RunCharaMove()
        {
            return false;
        }

        protected override void SetAIAnimation(ref AIParam aiParam)
        {
            // Only waitTime is copied into _aiParam; aiParam otherwise supplies just the target
            // state.
            _aiParam.waitTime = aiParam.waitTime;
            // For a guest this rerolls the walk variant the next RoomCharacterMoveGuest.Play uses.
            move.ChangeAnimeTypeRandom();

            // 待機アニメを再生する
            spine.PlayAnime(string.Format("anime_8000_{0:000}_00_3", UnityEngine.Random.Range(0, (int)_addCharacterData.master.animeWaitMax)), false);

            // The wait animation above is chosen with an int Random.Range that excludes the
            // maximum: animeWaitMax 3 gives anime_8000_000 to _002, and animeWaitMax 0 or 1 gives
            // _000.
            ChangeState(aiParam.state);
        }

        protected override void SetAIMoveHand(ref AIParam aiParam)
        {
            _aiParam.waitTime = aiParam.waitTime;

            // Plays the default wait animation rather than a hand animation, then enters
            // aiParam.state.
            spine.PlayAnimeEx(GetWaitAnimeDefault(), false);

            ChangeState(aiParam.state);
        }

        private string GetWaitAnimeDefault()
        {
            // Index 000 of the wait family; GetVoiceAnime returns it when no other candidate
            // exists in the skeleton.
            return string.Format("anime_8000_{0:000}_00_3", 0);
        }

        private void InitVoice()
        {
            // Returns early once voice lists exist; only this dictionary is tested.
            if (_voiceNameListDictionary != null)
            {
                return;
            }

            MasterRoomGuestCharacter.RoomGuestCharacter roomGuestCharacterMaster = _addCharacterData.master;
            Dictionary<string, Spine.Animation> animations = spine.GetAnimations();
            HashSet<int> animeAiIndexList = new HashSet<int>();
            HashSet<int> animeTouchIndexList = new HashSet<int>();
            // Collects the numbers of AI (anime_8004_) and Touch (anime_8005_) voice animations in
            // the skeleton: splitting anime_8004_003_00_3 on '_' puts 003 at index 2, parsed as 3.
            // A non-numeric token there makes int.Parse throw.
            foreach (string animeKey in animations.Keys)
            {
                if (animeKey.StartsWith("anime_8004_"))
                {
                    string[] animeParam = animeKey.Split(new char[] { '_' });
                    animeAiIndexList.Add(int.Parse(animeParam[2]));
                }
                else if(animeKey.StartsWith("anime_8005_"))
                {
                    string[] animeParam = animeKey.Split(new char[] { '_' });
                    animeTouchIndexList.Add(int.Parse(animeParam[2]));
                }
            }

            bool isEnableVoice = false;

            if ((bool)roomGuestCharacterMaster.isVoiceLoad)
            {
                //ボイス付き
                _voiceNameListDictionary = new Dictionary<VoiceType, List<string>>()
                {
                    { VoiceType.AI, new List<string>() },
                    { VoiceType.Touch, new List<string>() }
                };

                // GetCreateAcbCueNameList reads the cues back by a folder name built from the same
                // three values, e.g. cardCommentId 12 and loadVoiceId 3 give charasplit_012_5_03.
                SingletonMonoBehaviour<AudioManager>.instance.LoadCharaVoiceSplit(
                    (int)roomGuestCharacterMaster.cardCommentId,
                    5,
                    this._addCharacterData.loadVoiceId);
                string voiceFolder = string.Format(
                    "charasplit_{0:D3}_{1}_{2:D2}",
                    roomGuestCharacterMaster.cardCommentId,
                    5,
                    this._addCharacterData.loadVoiceId);
                List<string> addNameList = SingletonMonoBehaviour<AudioManager>.instance.GetCreateAcbCueNameList(voiceFolder);

                // A null cue list leaves isEnableVoice false, so the comment fallback below can
                // still fill _randomCommentListDictionary while the voice lists stay empty.
                if (addNameList != null)
                {
                    for (int i = 0; i < addNameList.Count; i++)
                    {
                        string cueName = addNameList[i];
                        string[] cueNameParam = cueName.Split(new char[] { '_' });
                        // The cue's number sits at token ANIME_SPLIT_INDEX_SE + 1 = 3 after
                        // splitting on '_', and is matched against the animation numbers collected
                        // above.
                        int animeIndex = int.Parse(cueNameParam[ANIME_SPLIT_INDEX_SE + 1]);
                        bool hasAnimation = false;

                        // A cue joins each type whose voice animation shares its number, and both
                        // types when neither does: with only anime_8004_002 present, cue 2 is
                        // AI-only and cue 5 is in both lists.
                        if (animeAiIndexList.Contains(animeIndex))
                        {
                            _voiceNameListDictionary[VoiceType.AI].Add(cueName);
                            hasAnimation = true;
                        }
                        if (animeTouchIndexList.Contains(animeIndex))
                        {
                            _voiceNameListDictionary[VoiceType.Touch].Add(cueName);
                            hasAnimation = true;
                        }

                        //アニメーションがない場合は表示でのみ存在するということなので
                        //会話に利用する
                        if (hasAnimation == false)
                        {
                            _voiceNameListDictionary[VoiceType.AI].Add(cueName);
                            _voiceNameListDictionary[VoiceType.Touch].Add(cueName);
                        }
                    }

                    isEnableVoice = true;
                }
            }

            if ((int)roomGuestCharacterMaster.cardCommentNum >= 1
                && isEnableVoice == false)
            {
                //ボイス無し
                _randomCommentListDictionary = new Dictionary<VoiceType, List<int>>()
                {
                    { VoiceType.AI, new List<int>() },
                    { VoiceType.Touch, new List<int>() }
                };

                // Comment numbers run from 1 to cardCommentNum and are sorted like the cues: with
                // cardCommentNum 3 and only anime_8005_002 present, AI gets [1, 3] and Touch gets
                // [1, 2, 3].
                for (int i = 0; i < (int)roomGuestCharacterMaster.cardCommentNum; i++)
                {
                    int randomCommentNo = i + 1;
                    bool hasAnimation = false;
                    if (animeAiIndexList.Contains(randomCommentNo))
                    {
                        _randomCommentListDictionary[VoiceType.AI].Add(randomCommentNo);
                        hasAnimation = true;
                    }
                    if (animeTouchIndexList.Contains(randomCommentNo))
                    {
                        _randomCommentListDictionary[VoiceType.Touch].Add(randomCommentNo);
                        hasAnimation = true;
                    }

                    //アニメーションがない場合は表示でのみ存在するということなので
                    //会話に利用する
                    if (hasAnimation == false)
                    {
                        _randomCommentListDictionary[VoiceType.AI].Add(randomCommentNo);
                        _randomCommentListDictionary[VoiceType.Touch].Add(randomCommentNo);
                    }
                }
                isEnableVoice = true;
            }
        }

        /// <summary>
        /// Chooses a line by priority: no comments at all, then voice cues when loaded and
        /// non-empty for this type, then random card comments. Each path that speaks sets a
        /// 5-second wait, plays the voice animation, queues the looping idle and enters Voice; a
        /// path yielding no index or text returns the event to WaitAI instead.
        /// </summary>
        private void PlayVoice(VoiceType voiceType)
        {
            string commentStr = string.Empty;
            int voiceIndex = -1;
            MasterRoomGuestCharacter.RoomGuestCharacter roomGuestCharacterMaster = _addCharacterData.master;
            // cardCommentNum 0 wins even when isVoiceLoad is set; voiceIndex -1 makes
            // GetVoiceAnime pick a random animation, and no balloon is shown.
            if ((int)roomGuestCharacterMaster.cardCommentNum == 0)
            {
                //---------------------
                //コメント・ボイスがない場合
                //---------------------

                //吹き出しを非表示にして待機アニメに戻す
                //ボイスが無いときは5秒待機アニメしているはずなので
                //5秒待機してから他のアニメ処理する
                _aiParam.waitTime = 5.0f;
                spine.PlayAnime(GetVoiceAnime(-1, voiceType), false);
                spine.EntryAnime("anime_9000_000_00_3", true, 0f);
                ChangeState(eState.Voice);

                //30分放置対応を行うため、Stateの退避＆会話時のみMainStateへ復帰させる
                RoomSingleton<RoomCharacterManager>.instance.StartOldTalkEvent();
                return;
            }
            else if ((bool)roomGuestCharacterMaster.isVoiceLoad && _voiceNameListDictionary[voiceType].Count >= 1)
            {
                //ボイスファイルsplitにより、発言する
                oldVoiceKey = RoomSingleton<RoomVoiceManager>.instance.PlayVoiceGuest(
                    this.charaIndex,
                    (int)roomGuestCharacterMaster.cardCommentId,
                    5,
                    this._addCharacterData.loadVoiceId,
                    _voiceNameListDictionary[voiceType],
                    out commentStr,
                    out voiceIndex);

                //ボイスの再生が出来なかった場合
                if(oldVoiceKey == 0)
                {
                    // A returned key of 0 means playback failed; the event type is reset to
                    // WaitAIEvent before entering WaitAI.
                    _aiEventParam.eventType = eAIEvent.WaitAIEvent;
                    ChangeState(eState.WaitAI);
                    return;
                }
            }
            else if (_randomCommentListDictionary != null && _randomCommentListDictionary[voiceType].Count >= 1)
            {
                //ランダムなゲストコメントを読み込こむ
                MasterCardComments masterCardComments = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments;
                // Uniform pick from the list: for AI list [1, 3], Range(0, 2) returning 1 selects
                // comment 3, which is fetched with cardCommentId and that number.
                int randomCommentIndex = UnityEngine.Random.Range(0, _randomCommentListDictionary[voiceType].Count);
                voiceIndex = _randomCommentListDictionary[voiceType][randomCommentIndex];

                MasterCardComments.CardComments cardComment = masterCardComments.Get(
                    (int)roomGuestCharacterMaster.cardCommentId,
                    5,
                    (byte)voiceIndex);
                commentStr = (string)cardComment.comment;
            }

            //コメントが存在しない場合は会話を行わない
            if (voiceIndex == -1 || string.IsNullOrEmpty(commentStr))
            {
                // Reached when no branch set voiceIndex, such as empty voice lists with no comment
                // list, or when the chosen entry has empty text.
                _aiEventParam.eventType = eAIEvent.WaitAIEvent;
                ChangeState(eState.WaitAI);
                return;
            }

            {
                _aiParam.waitTime = 5.0f;

                //アニメ
                spine.PlayAnime(GetVoiceAnime(voiceIndex, voiceType), false);
                spine.EntryAnime("anime_9000_000_00_3", true, 0f);   //待機用セット

                // The balloon is shown, set to the CP type, placed at BALLOON_POS and given the
                // text, then takes its depth from RoomBalloonManager.GetDepth.
                charaBalloon.gameObject.SetActive(true);
                //吹き出し(台詞用)セットアップ
                charaBalloon.SetBalloonType(RoomCharacterBalloon.eBalloonType.CP, null);
                charaBalloon.transform.localPosition = RoomDefine.BALLOON_POS;
                charaBalloon.SetText(commentStr);
                charaBalloon.SetDepth(RoomSingleton<RoomBalloonManager>.instance.GetDepth());

                //ステート変更
                ChangeState(eState.Voice);

                //30分放置対応を行うため、Stateの退避＆会話時のみMainStateへ復帰させる
                RoomSingleton<RoomCharacterManager>.instance.StartOldTalkEvent();
            }
        }

        /// <summary>
        /// GUESTはカードコメント番号で発言内容が違うので
        /// ボイス再生のために使用するアニメもランダム処理を挟む
        /// </summary>
        /// <param name="voiceIndex">ボイスの番号</param>
        /// <param name="voiceType">ボイスのタイプ</param>
        private string GetVoiceAnime(int voiceIndex, VoiceType voiceType)
        {
            // Returns the first animation the skeleton contains from: the paired voice animation
            // for voiceIndex, a random pick across the type's common family and the shared 8001
            // family, a random wait animation, and finally wait 000.
            MasterRoomGuestCharacter.RoomGuestCharacter roomGuestCharacterMaster = _addCharacterData.master;
            Dictionary<string, Spine.Animation> animations = spine.GetAnimations();
            string animeName = null;

            string voiceTypeAnimFormat = null;
            int voiceSpecificAnimMax = 0;
            string voiceCommonAnimFormat = null;

            switch (voiceType)
            {
                case VoiceType.Touch:
                    voiceTypeAnimFormat = "anime_8005_{0:000}_00_3";
                    voiceSpecificAnimMax = (int)roomGuestCharacterMaster.voiceAnimeTouchMax;
                    voiceCommonAnimFormat = "anime_8003_{0:000}_00_3";
                    break;
                case VoiceType.AI:
                default:
                    voiceTypeAnimFormat = "anime_8004_{0:000}_00_3";
                    voiceSpecificAnimMax = (int)roomGuestCharacterMaster.voiceAnimeAiMax;
                    voiceCommonAnimFormat = "anime_8002_{0:000}_00_3";
                    break;
            }

            //ボイスが存在する場合は対に当たる表情を再生する
            if(0 <= voiceIndex)
            {
                animeName = string.Format(voiceTypeAnimFormat, voiceIndex);
                if (animations.ContainsKey(animeName))
                {
                    return animeName;
                }
            }

            //ボイスを持っていない場合は凝視状態になることがないように
            //存在するアニメーションからランダムに選択して再生する
            int maxRange = voiceSpecificAnimMax + (int)roomGuestCharacterMaster.voiceAnimeCommonMax;
            // The roll spans voiceSpecificAnimMax + voiceAnimeCommonMax: with AI max 2 and common
            // max 3, Range(0, 5) gives 1 → anime_8002_001_00_3 and 4 → anime_8001_002_00_3.
            int randValue = UnityEngine.Random.Range(0, maxRange);
            if (randValue < voiceSpecificAnimMax)
            {
                animeName = string.Format(voiceCommonAnimFormat, randValue);
            }
            else
            {
                animeName = string.Format("anime_8001_{0:000}_00_3", randValue - voiceSpecificAnimMax);
            }
            if (animations.ContainsKey(animeName))
            {
                return animeName;
            }

            // A missing rolled name falls back to a random wait animation, then to the default
            // one.
            randValue = UnityEngine.Random.Range(0, (int)roomGuestCharacterMaster.animeWaitMax);
            animeName = string.Format("anime_8000_{0:000}_00_3", randValue);
            if (animations.ContainsKey(animeName))
            {
                return animeName;
            }

            return GetWaitAnimeDefault();
        }
    }
}
