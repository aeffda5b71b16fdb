/*
 * Unlocks platform achievements from the player's progress. On Awake, the AchievementImpl
 * singleton creates one callback object and registers it with AchievementManager. Sign-in results
 * come back through that callback, which sets mIsSignIn and saves the login state to LocalData.
 * ShowAchievements reuses the sign-in call with a flag, so the achievements UI opens only once
 * sign-in succeeds. Each CheckAndRelease method reads a count from WorkDataManager,
 * MasterDataManager or LocalData and tests it against fixed tiers. Each tier is tested on its own,
 * so one call can release several achievements through ReleaseAchievement, which does nothing
 * unless signed in.
 */
using System;
using Cute;

namespace Stage
{
    public class AchievementImpl : SingletonMonoBehaviour<AchievementImpl>
    {
        /// <summary>
        /// Receives results from AchievementManager; only the sign-in and sign-out callbacks act,
        /// and the release, proceed and load callbacks are left empty.
        /// </summary>
        public class AchievementCallbackImpl : IAchievementCallback
        {
            /// <summary>
            /// Set to false by SignIn and to true by ShowAchievements, then read and cleared by
            /// OnSignIn, so it covers only the next sign-in result.
            /// </summary>
            private bool _bShowAchievementAfterSignIn = false;
            public bool bShowAchievementAfterSignIn
            {
                set { _bShowAchievementAfterSignIn = value; }
            }

            /// <summary>
            /// Both branches save userSnsData, so the stored login state follows the latest result
            /// even when sign-in fails.
            /// </summary>
            public void OnSignIn(bool success)
            {
                if (success)
                {
                    // The nested class holds no reference to its owner, so it reaches the
                    // signed-in flag through the singleton instance.
                    SingletonMonoBehaviour<AchievementImpl>.instance.mIsSignIn = true;

                    if (_bShowAchievementAfterSignIn)
                    {
                        AchievementManager.ShowAchievementsUI();
                    }

                    SingletonMonoBehaviour<LocalData>.instance.userSnsData.isSnsAccountLogin = true;
                    SingletonMonoBehaviour<LocalData>.instance.userSnsData.Save();
                }
                else
                {
                    SingletonMonoBehaviour<LocalData>.instance.userSnsData.isSnsAccountLogin = false;
                    SingletonMonoBehaviour<LocalData>.instance.userSnsData.Save();
                }

                //常に、ログイン後は、何もしない
                _bShowAchievementAfterSignIn = false;
            }

            /// <summary>
            /// Clears the in-memory flag and the saved login state together, so they stay in step.
            /// </summary>
            public void OnSignOut()
            {
                SingletonMonoBehaviour<AchievementImpl>.instance.mIsSignIn = false;
                SingletonMonoBehaviour<LocalData>.instance.userSnsData.isSnsAccountLogin = false;
                SingletonMonoBehaviour<LocalData>.instance.userSnsData.Save();
            }

            public void OnReleaseAchievement(bool success)
            {
            }

            public void OnProceedAchievement(bool success)
            {
            }

            public void OnLoadAchievements(UnityEngine.SocialPlatforms.IAchievement[] achievements)
            {
            }

            public void OnLoadAchievementDescriptions(UnityEngine.SocialPlatforms.IAchievementDescription[] descriptions)
            {
            }
        }

        /// <summary>
        /// Each value is an index into mszAchievementID, so the order and count of values must
        /// match that array: 19 values, 0 to 18, for 19 entries.
        /// </summary>
        public enum eAchievementID
        {
            IDOL1 = 0,
            IDOL2 = 1,
            IDOL3 = 2,

            LIVE1 = 3,
            LIVE2 = 4,
            LIVE3 = 5,

            DIFFICULTY1 = 6,
            DIFFICULTY2 = 7,
            DIFFICULTY3 = 8,

            FULLCOMBO = 9,

            TOPICS1 = 10,
            TOPICS2 = 11,
            TOPICS3 = 12,

            PRP1 = 13,
            PRP2 = 14,
            PRP3 = 15,

            PR1 = 16,
            PR2 = 17,
            PR3 = 18,
        }

        /// <summary>
        /// Becomes true only in OnSignIn on success, and ReleaseAchievement checks it before every
        /// release.
        /// </summary>
        private bool mIsSignIn = false;
        private AchievementCallbackImpl mCallbackImpl = null;

        private readonly string[] mszAchievementID =
        {
            "YOUR_ACHIEVEMENT_ID_00",
            "YOUR_ACHIEVEMENT_ID_01",
            "YOUR_ACHIEVEMENT_ID_02",
            "YOUR_ACHIEVEMENT_ID_03",
            "YOUR_ACHIEVEMENT_ID_04",
            "YOUR_ACHIEVEMENT_ID_05",
            "YOUR_ACHIEVEMENT_ID_06",
            "YOUR_ACHIEVEMENT_ID_07",
            "YOUR_ACHIEVEMENT_ID_08",
            "YOUR_ACHIEVEMENT_ID_09",
            "YOUR_ACHIEVEMENT_ID_10",
            "YOUR_ACHIEVEMENT_ID_11",
            "YOUR_ACHIEVEMENT_ID_12",
            "YOUR_ACHIEVEMENT_ID_13",
            "YOUR_ACHIEVEMENT_ID_14",
            "YOUR_ACHIEVEMENT_ID_15",
            "YOUR_ACHIEVEMENT_ID_16",
            "YOUR_ACHIEVEMENT_ID_17",
            "YOUR_ACHIEVEMENT_ID_18"
        };

        private void Awake()
        {
            Initialize();
        }

        /// <summary>
        /// Calling this again keeps the existing callback object and its pending flag, but it
        /// registers with AchievementManager each time.
        /// </summary>
        public void Initialize()
        {
            if (mCallbackImpl == null)
            {
                mCallbackImpl = new AchievementCallbackImpl();
            }
            AchievementManager.Initialize(mCallbackImpl);
        }

        /// <summary>
        /// Clears the flag first, so a plain sign-in never opens the achievements UI, even if an
        /// earlier ShowAchievements request is still pending.
        /// </summary>
        public void SignIn(System.Action<bool> callback = null)
        {
            if (mCallbackImpl != null)
            {
                mCallbackImpl.bShowAchievementAfterSignIn = false;
            }
            AchievementManager.SignIn(callback);
        }

        /// <summary>
        /// The flag is cleared as soon as sign-out is requested, without waiting for OnSignOut.
        /// </summary>
        public void SignOut(System.Action callback = null)
        {
            AchievementManager.SignOut(callback);
            mIsSignIn = false;
        }

        /// <summary>
        /// Does not open the UI itself; it marks the request and signs in, and OnSignIn opens the
        /// UI when that sign-in succeeds.
        /// </summary>
        public void ShowAchievements(System.Action<bool> callback = null)
        {
            if (mCallbackImpl != null)
            {
                mCallbackImpl.bShowAchievementAfterSignIn = true;
            }
            AchievementManager.SignIn(callback);
        }

        /// <summary>
        /// When not signed in, the release is dropped and nothing keeps it for later; a later check
        /// call releases it again once signed in.
        /// </summary>
        public void ReleaseAchievement(eAchievementID id)
        {
            if (mIsSignIn)
            {
                AchievementManager.ReleaseAchievement(mszAchievementID[(int)id]);
            }
        }

        /// <summary>
        /// Counts distinct characters among owned album cards, and skips cards missing from master
        /// card data. For example, 45 distinct characters release IDOL1 and IDOL2 but not IDOL3.
        /// </summary>
        public void CheckAndReleaseAchievementIdolNum()
        {
            System.Collections.Generic.Dictionary<int, bool> hasCharaDict = new System.Collections.Generic.Dictionary<int, bool>();

            foreach (System.Collections.Generic.KeyValuePair<int, WorkAlbumData.AlbumData> pair in SingletonMonoBehaviour<WorkDataManager>.instance.albumData.dictionary)
            {
                MasterCardData.CardData cardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData(pair.Value.cardId);
                if (cardData != null)
                {
                    if (!hasCharaDict.ContainsKey(cardData.charaId))
                    {
                        hasCharaDict.Add(cardData.charaId, true);
                    }
                }
            }

            var num = hasCharaDict.Count;
            if (num >= 20)
            {
                ReleaseAchievement(eAchievementID.IDOL1);
            }
            if (num >= 40)
            {
                ReleaseAchievement(eAchievementID.IDOL2);
            }
            if (num >= 50)
            {
                ReleaseAchievement(eAchievementID.IDOL3);
            }
        }

        public void CheckAndReleaseAchievementLiveClearNumAndDifficulty()
        {
            var num = SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary.Count;
            int accNumber = 0;
            bool bClear_Regular = false;
            bool bClear_Pro = false;
            bool bClear_Master = false;
            bool bFullCombo = false;
            // Every stored live is visited, whatever its key, so gaps in the ids are harmless.
            foreach (WorkLiveDetailData.LiveDetailData liveDetailData in SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary.Values)
            {
                // A KeyNotFoundException skips only the rest of that live's checks. Clears already
                // added to accNumber stay counted.
                try
                {
                    accNumber += liveDetailData.clearNumber;

                    if (liveDetailData.clearNumber > 0)
                    {
                        // A difficulty counts only for lives cleared at least once; other
                        // difficulty values fall through the switch unrecorded.
                        switch((LiveDefine.eLiveDifficulty)(int)liveDetailData.GetDifficultyType())
                        {
                            case LiveDefine.eLiveDifficulty.Regular:
                                bClear_Regular= true;
                                break;
                            case LiveDefine.eLiveDifficulty.Pro:
                                bClear_Pro = true;
                                break;
                            case LiveDefine.eLiveDifficulty.Master:
                                bClear_Master = true;
                                break;
                        }

                        // A full combo means the best combo reached the note count. For example,
                        // 300 notes with a best combo of 300 qualifies.
                        if (liveDetailData.highCombo >= liveDetailData.notesNumber)
                        {
                            bFullCombo = true;
                        }
                    }
                }
                catch (System.Collections.Generic.KeyNotFoundException)
                {
                }
            }

            // accNumber totals clears across all lives. For example, lives cleared 30 and 25 times
            // give 55, which releases LIVE1 and LIVE2.
            if (accNumber >= 10)
            {
                ReleaseAchievement(eAchievementID.LIVE1);
            }
            if (accNumber >= 50)
            {
                ReleaseAchievement(eAchievementID.LIVE2);
            }
            if (accNumber >= 100)
            {
                ReleaseAchievement(eAchievementID.LIVE3);
            }

            if (bClear_Regular)
            {
                ReleaseAchievement(eAchievementID.DIFFICULTY1);
            }
            if (bClear_Pro)
            {
                ReleaseAchievement(eAchievementID.DIFFICULTY2);
            }
            if (bClear_Master)
            {
                ReleaseAchievement(eAchievementID.DIFFICULTY3);
            }
            if (bFullCombo)
            {
                ReleaseAchievement(eAchievementID.FULLCOMBO);
            }
        }

        public void CheckAndReleaseAchievementRumour()
        {
            int num = 0;

            System.Collections.Generic.Dictionary<int, bool> readCharaDict = new System.Collections.Generic.Dictionary<int, bool>();
            System.Collections.Generic.Dictionary<int, bool> unreadCharaDict = new System.Collections.Generic.Dictionary<int, bool>();

            // Only character-type tips are examined. The tip key is turned into a string to look
            // it up in the checked-gossip dictionary, and tips missing from that dictionary count
            // as neither read nor unread.
            foreach (System.Collections.Generic.KeyValuePair<int, MasterTips.Tips> pair in SingletonMonoBehaviour<MasterDataManager>.instance.masterTips.dictionary)
            {
                if (pair.Value.type == MasterTips.eTipsType.Chara)
                {
                    bool bRead = false;
                    if (SingletonMonoBehaviour<LocalData>.instance.gossipSaveData._checkedGossipDictionary.TryGetValue(pair.Key.ToString(), out bRead))
                    {
                        if (bRead)
                        {
                            // Tips are grouped by their value field, so several tips sharing a
                            // value add one entry.
                            if (!readCharaDict.ContainsKey(pair.Value.value))
                            {
                                readCharaDict.Add(pair.Value.value, true);
                            }
                        }
                        else
                        {
                            if (!unreadCharaDict.ContainsKey(pair.Value.value))
                            {
                                unreadCharaDict.Add(pair.Value.value, true);
                            }
                        }
                    }
                }
            }

            // Read characters are counted, plus unread characters that have no read tip, so a
            // character with one read tip and one unread tip counts once.
            num = readCharaDict.Count;
            foreach (int charaId in unreadCharaDict.Keys)
            {
                if (!readCharaDict.ContainsKey(charaId))
                {
                    num++;
                }
            }
            // For example, 8 read characters plus 3 characters that have only unread tips give 11,
            // which releases TOPICS1 only.
            if (num >= 10)
            {
                ReleaseAchievement(eAchievementID.TOPICS1);
            }
            if (num >= 20)
            {
                ReleaseAchievement(eAchievementID.TOPICS2);
            }
            if (num >= 30)
            {
                ReleaseAchievement(eAchievementID.TOPICS3);
            }
        }

        public void CheckAndReleaseAchievementPrp()
        {
            // totalPrp is read again for each tier. A total of 250 releases PRP1 and PRP2.
            if (SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.totalPrp >=100)
            {
                ReleaseAchievement(eAchievementID.PRP1);
            }
            if (SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.totalPrp >= 200)
            {
                ReleaseAchievement(eAchievementID.PRP2);
            }
            if (SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.totalPrp >= 300)
            {
                ReleaseAchievement(eAchievementID.PRP3);
            }
        }

        public void CheckAndReleaseAchievementProducerRank()
        {
            // A producer rank of 5 passes the 2 and 4 tiers and releases PR1 and PR2.
            int num = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.producerRank;
            if (num >= 2)
            {
                ReleaseAchievement(eAchievementID.PR1);
            }
            if (num >= 4)
            {
                ReleaseAchievement(eAchievementID.PR2);
            }
            if (num >= 6)
            {
                ReleaseAchievement(eAchievementID.PR3);
            }
        }
    }
}
