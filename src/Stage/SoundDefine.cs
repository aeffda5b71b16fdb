/*
 * Static lookup tables that turn sound identifiers into playback data. BGM and SE ids resolve to a
 * SoundData holding an ACB name, a cue name and a cue id, and card and character voice ids resolve
 * to a VoiceData pair of type and index. GetBgmData and GetSeData first turn any out-of-range id
 * into None, then read _bgmDataList by key or _seDataList by position, so the SE enum order must
 * stay in step with the array. The voice getters fall back to the None row when a key is missing.
 * GetLiveSkillVoice and GetLiveClearVoice pick a random live voice id, which a caller then passes
 * to GetCardVoiceData.
 */
using System.Collections.Generic;

namespace Stage {

    /// <summary>
    /// Holds no instance state: every member is static, a const or a nested type, and the tables
    /// are filled by static field initializers before any member of the class is first used.
    /// </summary>
    public class SoundDefine
    {
        /// <summary>
        /// Resolves a BGM id to its SoundData by Dictionary lookup after range clamping. Example:
        /// Home_Night (value 5) yields ACB name bgm_studio_night, an empty cue name and cue id 0,
        /// while Live_Main yields the same data as None. The returned struct is a copy, so changing
        /// its fields does not alter the table.
        /// </summary>
        public static SoundDefine.SoundData GetBgmData(SoundDefine.eBgmId bgmId)
        {
            // Enum values compare by their underlying int, so this catches negative casts and
            // anything from Max (25) upward, e.g. (eBgmId)40. Values 0 through 24 pass, and every
            // one of them has a key in _bgmDataList.
            if (bgmId < eBgmId.None || bgmId >= eBgmId.Max)
            {
                // Redirecting instead of throwing means a bad id silently receives the None row,
                // with empty names and cue id -1.
                bgmId = eBgmId.None;
            }

            // Uses the indexer rather than TryGetValue, so it relies on every in-range eBgmId
            // having a row. A member added below Max without a row would throw
            // KeyNotFoundException here.
            return _bgmDataList[bgmId];
        }

        /// <summary>
        /// Resolves an SE id by using its integer value as an index into _seDataList, so an id is
        /// tied to its row purely by position. Example: Tap has value 10 and gets row 10, which is
        /// SE_COMMON_DL, se_common_tap, cue id 9.
        /// </summary>
        public static SoundData GetSeData(eSeId seId)
        {
            // Max is 158, equal to the array length, so values 0 to 157 are accepted. Room_Sell_SE
            // (159), CANCEL (160) and any negative cast fail this test.
            if (seId < eSeId.None || seId >= eSeId.Max)
            {
                // Rejected ids get row 0, the None row with empty names and cue id -1, instead of
                // causing an IndexOutOfRangeException.
                seId = eSeId.None;
            }

            // The cast is needed because arrays are indexed by int. If a member is inserted before
            // Max without a matching element at the same position, every later id reads its
            // neighbour's row, and the last id below Max indexes past the end.
            return _seDataList[(int)seId];
        }

        /// <summary>
        /// Identifies a voice line by a numeric type and an index within that type, as listed in
        /// _cardVoiceDataList and _charaVoiceDataList. The numbers are plain data here and nothing
        /// checks them. Both tables use (0, 0) for their None row and start each type's index at 1.
        /// </summary>
        public struct VoiceData
        {
            public VoiceData(int type, int index)
            {
                this._type = type;
                this._index = index;
            }

            /// <summary>
            /// The same _type value names different groups in the two tables. For example, 2 marks
            /// the Room rows in the card table but the Live rows in the chara table.
            /// </summary>
            public int _type;

            /// <summary>
            /// Position within its type, counted from 1. For example, Home_Reaction1 in the card
            /// table is (1, 7) because it follows the six Home_Comment rows of type 1.
            /// </summary>
            public int _index;
        }

        /// <summary>
        /// Addressing data for one BGM or SE: an ACB name plus a cue name and cue id. The fields
        /// are public and mutable on a value type, so the copies the getters return are independent
        /// of the tables. Every BGM row leaves the cue name empty, and every SE row except None
        /// fills both names.
        /// </summary>
        public struct SoundData
        {
            public SoundData(string acbName, string cueName, int cueId)
            {
                this._acbName = acbName;
                this._cueName = cueName;
                this._cueId = cueId;
            }

            /// <summary>
            /// May be a composite format pattern rather than a final name. The live SE rows hold
            /// se_live_{0:D2}, which string.Format with 7 would turn into se_live_07, but the code
            /// here stores it unformatted.
            /// </summary>
            public string _acbName;

            /// <summary>
            /// In SE rows this can differ from the enum member name. For example,
            /// Live_Slide_Perfect holds se_live_slide_node and Live_Ct_Long_Loop holds
            /// se_live_long_loop.
            /// </summary>
            public string _cueName;

            /// <summary>
            /// -1 appears exactly in the rows whose two names are both empty. Every other BGM row
            /// uses 0.
            /// </summary>
            public int _cueId;
        }

        /// <summary>
        /// Values run from None (0) to PinyaRequest (24), with Max (25) as an end marker. Each
        /// value below Max is a key of _bgmDataList, and GetBgmData maps anything else to None.
        /// </summary>
        public enum eBgmId
        {
            None,
            Title,
            Home,
            Home_Day,
            Home_Sunset,
            Home_Night,
            Live_Select,
            Live_Main,
            Live_Result,
            Room,
            Room_Day,
            Room_Sunset,
            Room_Night,
            Story_Select,
            Story_Anim,
            Gacha,
            Gacha_Anim,
            Member,
            Member_Training_Anim,
            Member_Limit_Anim,
            Member_Evolution_Anim,
            Tutorial_Story,
            Anniversary,
            Lottery,
            PinyaRequest,
            /// <summary>
            /// Must stay after the last real id, because GetBgmData rejects this value and
            /// everything above it, and it has no row of its own.
            /// </summary>
            Max
        }

        /// <summary>
        /// Each member's integer value is its row index in _seDataList: None is 0 and
        /// Live_Select_Random_Jacket_2 is 157. Reordering members, or inserting one before Max,
        /// needs the array rows moved to match.
        /// </summary>
        public enum eSeId
        {
            /// <summary>
            /// Row 0 is the fallback row that GetSeData returns for every rejected id.
            /// </summary>
            None,
            Cancel_1,
            Decide_1,
            Decide_2,
            Expand_Box,
            Flick,
            Purchase,
            Recover,
            Room_Item_Level_Up,
            Room_Item_Move,
            Tap,
            Tap_Long,
            /// <summary>
            /// Row 12 holds se_title_start with cue id 25, while Title_Start (37) names the same
            /// cue with cue id 0.
            /// </summary>
            Title,
            Dif_Select,
            Idol_New,
            Live_Start,
            Love_Max,
            Lv_Up,
            Reward,
            Fan_Up,
            Count_Up,
            Idol_Come,
            Chara_Change,
            /// <summary>
            /// Rows 1 to 22 carry cue ids between 0 and 27. From this member (23) to the end of the
            /// table, every row has cue id 0.
            /// </summary>
            Common_Enter,
            Common_Push,
            Common_Back,
            Common_Cancel,
            Common_Beep,
            Common_Tap,
            Common_Stamina,
            Common_Reward,
            Common_Gaugeup,
            Common_Slide,
            Common_Loveup,
            Common_Menuin,
            Common_Come,
            Common_Message,
            Title_Start,
            Title_Login_1,
            Title_Login_2,
            Title_Login_3,
            Title_Login_4,
            Home_Idolchange,
            Live_Select_Slide,
            Live_Select_Dselect,
            Live_Select_Enter,
            Live_Result_Start_1,
            Live_Result_Start_2,
            Live_Result_Countup,
            Live_Result_Fanup,
            Live_Result_Mark,
            Live_Result_Record,
            Live_Result_Lvup,
            Live_Result_Rankup_1,
            Live_Result_Rankup_2,
            Live_Result_Rankup_3,
            Live_Result_Rankup_4,
            Live_Idol,
            Live_Idolnew,
            Live_Item,
            Live_Reward,
            Room_Take,
            Room_Set,
            Room_Buy,
            Room_Lvup,
            Room_Photo,
            Room_Move,
            Room_House,
            Room_Reverse,
            Room_Boxopen,
            Shop_Buy,
            Lovemax_1,
            Lovemax_2,
            Lovemax_3,
            Lovemax_4,
            Lovemax_Flower,
            panel_open_1,
            panel_open_2,
            panel_open_3,
            panel_complete_1,
            panel_complete_2,
            Commu_Flower,
            Commu_Piko,
            Commu_Cut_1,
            Commu_Cut_2,
            Commu_Cut_3,
            Commu_Clap_1,
            Commu_Clap_2,
            Commu_Step,
            Commu_Door_1,
            Commu_Door_2,
            Commu_Run,
            Commu_Wow_1,
            Commu_Wow_2,
            Commu_Gaya_1,
            Commu_Gaya_2,
            Evolution_1,
            Evolution_2,
            Evolution_3,
            Evolution_4,
            Evolution_5,
            Evolution_6,
            Atapon_Result_1,
            Atapon_Result_2,
            Atapon_Result_3,
            Atapon_Result_4,
            Atapon_Result_5,
            Gacha_Main_1,
            Gacha_Main_2,
            Gacha_Main_3,
            Gacha_Main_4,
            Gacha_Main_5,
            Gacha_Main_6,
            Gacha_Main_7,
            Gacha_Main_8,
            Gacha_Main_9,
            Gacha_Main_10,
            Gacha_Main_11,
            Gacha_Main_12,
            Gacha_Main_13,
            Gacha_Main_14,
            Gacha_Main_15,
            Gacha_Main_16,
            Gacha_Main_17,
            Gacha_Main_18,
            Gacha_Main_19,
            Gacha_Main_20,
            Gacha_Result_Nr,
            Gacha_Result_New,
            Gacha_Result_Sr,
            Gacha_Result_Ssr,
            Gacha_Result_Item,
            Limit_Main1,
            Limit_Main2,
            Limit_Result,
            /// <summary>
            /// Rows 135 to 148 use the format pattern se_live_{0:D2} as their ACB name. The
            /// exceptions are Live_Common_Enter and Live_Common_Cancel (145, 146), which use the
            /// fixed name se_live_common.
            /// </summary>
            Live_Tap_Perfect,
            Live_Tap_Great,
            Live_Tap_Nice,
            Live_Flic_Perfect,
            Live_Flic_Great,
            Live_Flic_Nice,
            Live_Ct_Long_Loop,
            Live_Clap,
            Live_Fullcombo,
            Live_Wow,
            Live_Common_Enter,
            Live_Common_Cancel,
            Live_Slide_Perfect,
            Live_Slide_Loop,
            Training_Main,
            Training_Lvup,
            Training_Lvmax,
            Training_Success_1,
            Training_Success_2,
            Room_Like,
            TourAreaSelect,
            Live_Select_Random_Jacket_1,
            Live_Select_Random_Jacket_2,
            /// <summary>
            /// Equals 158, the length of _seDataList. GetSeData accepts only values below it.
            /// </summary>
            Max,
            /// <summary>
            /// Declared after Max, so it has value 159 and no row, and GetSeData turns it and
            /// CANCEL (160) into None. Moving either above Max would raise Max and require a
            /// matching row in the array.
            /// </summary>
            Room_Sell_SE,
            CANCEL,
        }

        /// <summary>
        /// Keys of _cardVoiceDataList. The list ends with aliases that reuse earlier values rather
        /// than adding new ones, so they look up existing rows.
        /// </summary>
        public enum eCardVoiceCueId
        {
            /// <summary>
            /// Starting at -1 makes Home_Comment1 equal 0 and Max equal 38. The None row (0, 0) is
            /// the fallback for GetCardVoiceData.
            /// </summary>
            None = -1,
            Home_Comment1,
            Home_Comment2,
            Home_Comment3,
            Home_Comment4,
            Home_Comment5,
            Home_Comment6,
            Home_Reaction1,
            Home_Reaction2,
            Home_Reaction3,
            Home_Reaction4,
            Home_Reaction5,
            Home_Reaction6,
            Room_Comment1,
            Room_Comment2,
            Room_Comment3,
            Room_Comment4,
            Room_Comment5,
            Room_Comment6,
            Room_Reaction1,
            Room_Reaction2,
            Room_Reaction3,
            Room_Reaction4,
            Room_Reaction5,
            Room_Reaction6,
            /// <summary>
            /// Shinaido_Up is the only card row of type 3. Shinaido_Max1 to Shinaido_Max3 form type
            /// 4, and Profile alone is type 5.
            /// </summary>
            Shinaido_Up,
            Shinaido_Max1,
            Shinaido_Max2,
            Shinaido_Max3,
            Profile,
            /// <summary>
            /// Live_Start1 through Live_Clear2 (values 29 to 35) share type 6, with indexes 1 to 7.
            /// GetLiveSkillVoice and GetLiveClearVoice return ids from this run.
            /// </summary>
            Live_Start1,
            Live_Start2,
            Live_Skill1,
            Live_Skill2,
            Live_Skill3,
            Live_Clear1,
            Live_Clear2,
            /// <summary>
            /// CaravanDrop1 and CaravanDrop2 are type 8, with indexes 1 and 2.
            /// </summary>
            CaravanDrop1,
            CaravanDrop2,
            /// <summary>
            /// Value 38 is not a key in the table, so GetCardVoiceData returns the None row for it.
            /// </summary>
            Max,
            /// <summary>
            /// Aliases share the value of the member they name, so lookups return that member's
            /// row. For example, Voice_SP_0006 gives Live_Clear1's (6, 6). Because several names
            /// share one value, Enum.ToString may return any of them.
            /// </summary>
            Voice_SP_0001 = Live_Start1,
            Voice_SP_0002 = Live_Start2,
            Voice_SP_0006 = Live_Clear1,
            Voice_SP_0007 = Live_Clear2,
            /// <summary>
            /// A second set of aliases for the same four live values. For example, STANDBY equals
            /// Voice_SP_0001 and Live_Start1 (29).
            /// </summary>
            STANDBY = Live_Start1,
            START_NORMAL = Live_Start2,
            END = Live_Clear1,
            END_NORMAL = Live_Clear2,
            /// <summary>
            /// These are plain numbers inside the enum. Live_SkillCount (2) equals Home_Comment3
            /// and Live_ClearCount (1) equals Home_Comment2, so passed as keys they return those
            /// Home rows, (1, 3) and (1, 2).
            /// </summary>
            Live_SkillCount = 2,
            Live_ClearCount = 1
        }

        /// <summary>
        /// Keys of _charaVoiceDataList. None is -1, Home_Morning is 0 and Max is 36, and every
        /// value from None to Etc_CallTitle_Unison (35) has a row.
        /// </summary>
        public enum eCharaVoiceCueId
        {
            None = -1,
            /// <summary>
            /// Home ids form type 1 (indexes 1 to 9), Live ids type 2 (1 to 8), Room ids type 3 (1
            /// to 6) and Etc ids type 4 (1 to 13).
            /// </summary>
            Home_Morning,
            Home_Noon,
            Home_Night,
            Home_UserSupport1,
            Home_UserSupport2,
            Home_UserSupport3,
            Home_UserSupport4,
            Home_UserSupport5,
            Home_Leaving,
            Live_GameOver,
            Live_FullCombo,
            Live_ScoreS,
            Live_ScoreA,
            Live_ScoreB,
            Live_ScoreC,
            Live_ScoreD,
            Live_LvUpProducer,
            Room_RelaxActive,
            Room_RelaxPassive,
            Room_Love,
            Room_VisualUp,
            Room_Spirit,
            Room_Freedom,
            Etc_Name1,
            Etc_Name2,
            Etc_CallProducer,
            Etc_Lesson,
            Etc_StarLesson,
            Etc_Success1,
            Etc_Success2,
            Etc_Success3,
            Etc_Failed1,
            Etc_Failed2,
            Etc_Failed3,
            Etc_CallTitle,
            Etc_CallTitle_Unison,
            /// <summary>
            /// Max is not a key, so GetCharaVoiceData gives the None row for it.
            /// </summary>
            Max
        }

        /// <summary>
        /// Picks one of the three skill voice ids from the remainder when a random number in 0 to
        /// 999 is divided by 3. Remainder 0 occurs 334 times in that range, while 1 and 2 occur 333
        /// times each, so Live_Skill1 is slightly more likely. Example: 500 % 3 = 2 gives
        /// Live_Skill3. The result is an id, not voice data.
        /// </summary>
        public static SoundDefine.eCardVoiceCueId GetLiveSkillVoice()
        {
            // UnityEngine.Random.Range with int arguments excludes the upper bound, so num lies in
            // 0 to 999 and is never negative.
            int num = UnityEngine.Random.Range(0, 1000);
            switch (num % 3)
            {
                case 0:
                    return SoundDefine.eCardVoiceCueId.Live_Skill1;
                case 1:
                    return SoundDefine.eCardVoiceCueId.Live_Skill2;
                case 2:
                    return SoundDefine.eCardVoiceCueId.Live_Skill3;
                default:
                    return SoundDefine.eCardVoiceCueId.Live_Skill1;
            }
        }

        /// <summary>
        /// Same scheme with two choices: even numbers give Live_Clear1 and odd numbers give
        /// Live_Clear2, 500 of each over 0 to 999. Example: 7 % 2 = 1 gives Live_Clear2.
        /// </summary>
        public static SoundDefine.eCardVoiceCueId GetLiveClearVoice()
        {
            // Draws its own number, independent of GetLiveSkillVoice, so consecutive calls can
            // return the same id.
            int num = UnityEngine.Random.Range(0, 1000);
            switch (num % 2)
            {
                case 0:
                    return SoundDefine.eCardVoiceCueId.Live_Clear1;
                case 1:
                    return SoundDefine.eCardVoiceCueId.Live_Clear2;
                default:
                    return SoundDefine.eCardVoiceCueId.Live_Clear1;
            }
        }

        /// <summary>
        /// Looks up the id in _cardVoiceDataList and falls back to the None row (0, 0) for any
        /// value without a key, such as Max or an arbitrary cast. Example: Live_Skill2 (32) yields
        /// (6, 4).
        /// </summary>
        public static SoundDefine.VoiceData GetCardVoiceData(SoundDefine.eCardVoiceCueId eId)
        {
            if (SoundDefine._cardVoiceDataList.ContainsKey(eId))
            {
                return SoundDefine._cardVoiceDataList[eId];
            }

            // The fallback needs the None key to be present; without it this indexer would throw
            // KeyNotFoundException.
            return SoundDefine._cardVoiceDataList[eCardVoiceCueId.None];
        }

        /// <summary>
        /// Same pattern over _charaVoiceDataList. Example: Etc_Failed2 (32) yields (4, 10), while
        /// Max (36) or (eCharaVoiceCueId)100 yields the None row (0, 0).
        /// </summary>
        public static SoundDefine.VoiceData GetCharaVoiceData(SoundDefine.eCharaVoiceCueId eId)
        {
            if (SoundDefine._charaVoiceDataList.ContainsKey(eId))
            {
                return SoundDefine._charaVoiceDataList[eId];
            }

            return SoundDefine._charaVoiceDataList[eCharaVoiceCueId.None];
        }

        /// <summary>
        /// ACB name for eight SE rows: Cancel_1, Decide_1, Flick, Title, Common_Enter,
        /// Common_Cancel, Common_Slide and Title_Start.
        /// </summary>
        public const string SE_COMMON_PRE = "se_common_pre";

        /// <summary>
        /// ACB name for every row from 1 to 80 that does not use SE_COMMON_PRE, and also for
        /// Room_Like and both random-jacket rows.
        /// </summary>
        public const string SE_COMMON_DL = "se_common_dl";

        public const string SE_LIVE = "se_live";

        /// <summary>
        /// ACB name for Gacha_Main_1 to Gacha_Main_20 and the five Gacha_Result rows (107 to 131).
        /// </summary>
        public const string SE_GACHA = "se_gacha";

        /// <summary>
        /// ACB name for the five Training rows (149 to 153).
        /// </summary>
        public const string SE_TRAINING = "se_training";

        /// <summary>
        /// ACB name for Evolution_1 to Evolution_6 (rows 96 to 101).
        /// </summary>
        public const string SE_EVOLUTION = "se_evolution";

        /// <summary>
        /// ACB name for Limit_Main1, Limit_Main2 and Limit_Result (rows 132 to 134).
        /// </summary>
        public const string SE_LIMIT = "se_limit";

        /// <summary>
        /// ACB name for Atapon_Result_1 to Atapon_Result_5 (rows 102 to 106).
        /// </summary>
        public const string SE_ATAPON_RESULT = "se_atapon_result";

        /// <summary>
        /// ACB name for the Commu rows, Commu_Flower to Commu_Gaya_2 (81 to 95).
        /// </summary>
        public const string SE_COMMU = "se_commu";

        /// <summary>
        /// ACB name of the Title BGM row. The other BGM rows spell their ACB names inline.
        /// </summary>
        public const string BGM_TITLE = "bgm_title_4";

        public const string BGM_CHARA_TITLE = "chara_title";

        /// <summary>
        /// ACB name used only by the TourAreaSelect row (155), whose cue is se_tour_area_select_1.
        /// </summary>
        public const string SE_TOUR = "se_tour";

        public const string SE_LOTTERY = "se_anm_lottery";

        /// <summary>
        /// One row for each card voice id from None to CaravanDrop2, 39 in all. readonly fixes only
        /// the field's reference: entries can still be added, removed or replaced at runtime, and
        /// GetCardVoiceData reads whatever is present.
        /// </summary>
        public static readonly Dictionary<SoundDefine.eCardVoiceCueId, SoundDefine.VoiceData> _cardVoiceDataList = new Dictionary<SoundDefine.eCardVoiceCueId, SoundDefine.VoiceData>
        {
            {
                SoundDefine.eCardVoiceCueId.None,
                new SoundDefine.VoiceData(0, 0)
            },
            {
                SoundDefine.eCardVoiceCueId.Home_Comment1,
                new SoundDefine.VoiceData(1, 1)
            },
            {
                SoundDefine.eCardVoiceCueId.Home_Comment2,
                new SoundDefine.VoiceData(1, 2)
            },
            {
                SoundDefine.eCardVoiceCueId.Home_Comment3,
                new SoundDefine.VoiceData(1, 3)
            },
            {
                SoundDefine.eCardVoiceCueId.Home_Comment4,
                new SoundDefine.VoiceData(1, 4)
            },
            {
                SoundDefine.eCardVoiceCueId.Home_Comment5,
                new SoundDefine.VoiceData(1, 5)
            },
            {
                SoundDefine.eCardVoiceCueId.Home_Comment6,
                new SoundDefine.VoiceData(1, 6)
            },
            {
                SoundDefine.eCardVoiceCueId.Home_Reaction1,
                new SoundDefine.VoiceData(1, 7)
            },
            {
                SoundDefine.eCardVoiceCueId.Home_Reaction2,
                new SoundDefine.VoiceData(1, 8)
            },
            {
                SoundDefine.eCardVoiceCueId.Home_Reaction3,
                new SoundDefine.VoiceData(1, 9)
            },
            {
                SoundDefine.eCardVoiceCueId.Home_Reaction4,
                new SoundDefine.VoiceData(1, 10)
            },
            {
                SoundDefine.eCardVoiceCueId.Home_Reaction5,
                new SoundDefine.VoiceData(1, 11)
            },
            {
                SoundDefine.eCardVoiceCueId.Home_Reaction6,
                new SoundDefine.VoiceData(1, 12)
            },
            {
                SoundDefine.eCardVoiceCueId.Room_Comment1,
                new SoundDefine.VoiceData(2, 1)
            },
            {
                SoundDefine.eCardVoiceCueId.Room_Comment2,
                new SoundDefine.VoiceData(2, 2)
            },
            {
                SoundDefine.eCardVoiceCueId.Room_Comment3,
                new SoundDefine.VoiceData(2, 3)
            },
            {
                SoundDefine.eCardVoiceCueId.Room_Comment4,
                new SoundDefine.VoiceData(2, 4)
            },
            {
                SoundDefine.eCardVoiceCueId.Room_Comment5,
                new SoundDefine.VoiceData(2, 5)
            },
            {
                SoundDefine.eCardVoiceCueId.Room_Comment6,
                new SoundDefine.VoiceData(2, 6)
            },
            {
                SoundDefine.eCardVoiceCueId.Room_Reaction1,
                new SoundDefine.VoiceData(2, 7)
            },
            {
                SoundDefine.eCardVoiceCueId.Room_Reaction2,
                new SoundDefine.VoiceData(2, 8)
            },
            {
                SoundDefine.eCardVoiceCueId.Room_Reaction3,
                new SoundDefine.VoiceData(2, 9)
            },
            {
                SoundDefine.eCardVoiceCueId.Room_Reaction4,
                new SoundDefine.VoiceData(2, 10)
            },
            {
                SoundDefine.eCardVoiceCueId.Room_Reaction5,
                new SoundDefine.VoiceData(2, 11)
            },
            {
                SoundDefine.eCardVoiceCueId.Room_Reaction6,
                new SoundDefine.VoiceData(2, 12)
            },
            {
                SoundDefine.eCardVoiceCueId.Shinaido_Up,
                new SoundDefine.VoiceData(3, 1)
            },
            {
                SoundDefine.eCardVoiceCueId.Shinaido_Max1,
                new SoundDefine.VoiceData(4, 1)
            },
            {
                SoundDefine.eCardVoiceCueId.Shinaido_Max2,
                new SoundDefine.VoiceData(4, 2)
            },
            {
                SoundDefine.eCardVoiceCueId.Shinaido_Max3,
                new SoundDefine.VoiceData(4, 3)
            },
            {
                SoundDefine.eCardVoiceCueId.Profile,
                new SoundDefine.VoiceData(5, 1)
            },
            {
                SoundDefine.eCardVoiceCueId.Live_Start1,
                new SoundDefine.VoiceData(6, 1)
            },
            {
                SoundDefine.eCardVoiceCueId.Live_Start2,
                new SoundDefine.VoiceData(6, 2)
            },
            {
                SoundDefine.eCardVoiceCueId.Live_Skill1,
                new SoundDefine.VoiceData(6, 3)
            },
            {
                SoundDefine.eCardVoiceCueId.Live_Skill2,
                new SoundDefine.VoiceData(6, 4)
            },
            {
                SoundDefine.eCardVoiceCueId.Live_Skill3,
                new SoundDefine.VoiceData(6, 5)
            },
            {
                SoundDefine.eCardVoiceCueId.Live_Clear1,
                new SoundDefine.VoiceData(6, 6)
            },
            {
                SoundDefine.eCardVoiceCueId.Live_Clear2,
                new SoundDefine.VoiceData(6, 7)
            },
            {
                SoundDefine.eCardVoiceCueId.CaravanDrop1,
                new SoundDefine.VoiceData(8, 1)
            },
            {
                SoundDefine.eCardVoiceCueId.CaravanDrop2,
                new SoundDefine.VoiceData(8, 2)
            }
        };

        /// <summary>
        /// One row for each chara voice id from None to Etc_CallTitle_Unison, 37 in all. Within
        /// each type the indexes run without gaps from 1 in enum order; for example, Room_Freedom
        /// is (3, 6).
        /// </summary>
        public static readonly Dictionary<SoundDefine.eCharaVoiceCueId, SoundDefine.VoiceData> _charaVoiceDataList = new Dictionary<SoundDefine.eCharaVoiceCueId, SoundDefine.VoiceData>
        {
            {
                SoundDefine.eCharaVoiceCueId.None,
                new SoundDefine.VoiceData(0, 0)
            },
            {
                SoundDefine.eCharaVoiceCueId.Home_Morning,
                new SoundDefine.VoiceData(1, 1)
            },
            {
                SoundDefine.eCharaVoiceCueId.Home_Noon,
                new SoundDefine.VoiceData(1, 2)
            },
            {
                SoundDefine.eCharaVoiceCueId.Home_Night,
                new SoundDefine.VoiceData(1, 3)
            },
            {
                SoundDefine.eCharaVoiceCueId.Home_UserSupport1,
                new SoundDefine.VoiceData(1, 4)
            },
            {
                SoundDefine.eCharaVoiceCueId.Home_UserSupport2,
                new SoundDefine.VoiceData(1, 5)
            },
            {
                SoundDefine.eCharaVoiceCueId.Home_UserSupport3,
                new SoundDefine.VoiceData(1, 6)
            },
            {
                SoundDefine.eCharaVoiceCueId.Home_UserSupport4,
                new SoundDefine.VoiceData(1, 7)
            },
            {
                SoundDefine.eCharaVoiceCueId.Home_UserSupport5,
                new SoundDefine.VoiceData(1, 8)
            },
            {
                SoundDefine.eCharaVoiceCueId.Home_Leaving,
                new SoundDefine.VoiceData(1, 9)
            },
            {
                SoundDefine.eCharaVoiceCueId.Live_GameOver,
                new SoundDefine.VoiceData(2, 1)
            },
            {
                SoundDefine.eCharaVoiceCueId.Live_FullCombo,
                new SoundDefine.VoiceData(2, 2)
            },
            {
                SoundDefine.eCharaVoiceCueId.Live_ScoreS,
                new SoundDefine.VoiceData(2, 3)
            },
            {
                SoundDefine.eCharaVoiceCueId.Live_ScoreA,
                new SoundDefine.VoiceData(2, 4)
            },
            {
                SoundDefine.eCharaVoiceCueId.Live_ScoreB,
                new SoundDefine.VoiceData(2, 5)
            },
            {
                SoundDefine.eCharaVoiceCueId.Live_ScoreC,
                new SoundDefine.VoiceData(2, 6)
            },
            {
                SoundDefine.eCharaVoiceCueId.Live_ScoreD,
                new SoundDefine.VoiceData(2, 7)
            },
            {
                SoundDefine.eCharaVoiceCueId.Live_LvUpProducer,
                new SoundDefine.VoiceData(2, 8)
            },
            {
                SoundDefine.eCharaVoiceCueId.Room_RelaxActive,
                new SoundDefine.VoiceData(3, 1)
            },
            {
                SoundDefine.eCharaVoiceCueId.Room_RelaxPassive,
                new SoundDefine.VoiceData(3, 2)
            },
            {
                SoundDefine.eCharaVoiceCueId.Room_Love,
                new SoundDefine.VoiceData(3, 3)
            },
            {
                SoundDefine.eCharaVoiceCueId.Room_VisualUp,
                new SoundDefine.VoiceData(3, 4)
            },
            {
                SoundDefine.eCharaVoiceCueId.Room_Spirit,
                new SoundDefine.VoiceData(3, 5)
            },
            {
                SoundDefine.eCharaVoiceCueId.Room_Freedom,
                new SoundDefine.VoiceData(3, 6)
            },
            {
                SoundDefine.eCharaVoiceCueId.Etc_Name1,
                new SoundDefine.VoiceData(4, 1)
            },
            {
                SoundDefine.eCharaVoiceCueId.Etc_Name2,
                new SoundDefine.VoiceData(4, 2)
            },
            {
                SoundDefine.eCharaVoiceCueId.Etc_CallProducer,
                new SoundDefine.VoiceData(4, 3)
            },
            {
                SoundDefine.eCharaVoiceCueId.Etc_Lesson,
                new SoundDefine.VoiceData(4, 4)
            },
            {
                SoundDefine.eCharaVoiceCueId.Etc_StarLesson,
                new SoundDefine.VoiceData(4, 5)
            },
            {
                SoundDefine.eCharaVoiceCueId.Etc_Success1,
                new SoundDefine.VoiceData(4, 6)
            },
            {
                SoundDefine.eCharaVoiceCueId.Etc_Success2,
                new SoundDefine.VoiceData(4, 7)
            },
            {
                SoundDefine.eCharaVoiceCueId.Etc_Success3,
                new SoundDefine.VoiceData(4, 8)
            },
            {
                SoundDefine.eCharaVoiceCueId.Etc_Failed1,
                new SoundDefine.VoiceData(4, 9)
            },
            {
                SoundDefine.eCharaVoiceCueId.Etc_Failed2,
                new SoundDefine.VoiceData(4, 10)
            },
            {
                SoundDefine.eCharaVoiceCueId.Etc_Failed3,
                new SoundDefine.VoiceData(4, 11)
            },
            {
                SoundDefine.eCharaVoiceCueId.Etc_CallTitle,
                new SoundDefine.VoiceData(4, 12)
            },
            {
                SoundDefine.eCharaVoiceCueId.Etc_CallTitle_Unison,
                new SoundDefine.VoiceData(4, 13)
            }
        };

        /// <summary>
        /// Keyed by eBgmId, with one row for each of the 25 values below Max, which GetBgmData
        /// depends on. Home and Home_Day hold identical rows, as do Room and Room_Day. Live_Select,
        /// Live_Main and Story_Anim hold the same empty data as None, so their contents cannot be
        /// told apart from None.
        /// </summary>
        public static readonly Dictionary<SoundDefine.eBgmId, SoundDefine.SoundData> _bgmDataList = new Dictionary<SoundDefine.eBgmId, SoundDefine.SoundData>
        {
        {
                SoundDefine.eBgmId.None,
                new SoundDefine.SoundData(string.Empty, string.Empty, -1)
            },
            {
                SoundDefine.eBgmId.Title,
                new SoundDefine.SoundData(SoundDefine.BGM_TITLE, string.Empty, 0)
            },
            {
                SoundDefine.eBgmId.Home,
                new SoundDefine.SoundData("bgm_studio_day", string.Empty, 0)
            },
            {
                SoundDefine.eBgmId.Home_Day,
                new SoundDefine.SoundData("bgm_studio_day", string.Empty, 0)
            },
            {
                SoundDefine.eBgmId.Home_Sunset,
                new SoundDefine.SoundData("bgm_studio_sunset", string.Empty, 0)
            },
            {
                SoundDefine.eBgmId.Home_Night,
                new SoundDefine.SoundData("bgm_studio_night", string.Empty, 0)
            },
            {
                SoundDefine.eBgmId.Live_Select,
                new SoundDefine.SoundData(string.Empty, string.Empty, -1)
            },
            {
                SoundDefine.eBgmId.Live_Main,
                new SoundDefine.SoundData(string.Empty, string.Empty, -1)
            },
            {
                SoundDefine.eBgmId.Live_Result,
                new SoundDefine.SoundData("bgm_live_result", string.Empty, 0)
            },
            {
                SoundDefine.eBgmId.Room,
                new SoundDefine.SoundData("bgm_room_day", string.Empty, 0)
            },
            {
                SoundDefine.eBgmId.Room_Day,
                new SoundDefine.SoundData("bgm_room_day", string.Empty, 0)
            },
            {
                SoundDefine.eBgmId.Room_Sunset,
                new SoundDefine.SoundData("bgm_room_sunset", string.Empty, 0)
            },
            {
                SoundDefine.eBgmId.Room_Night,
                new SoundDefine.SoundData("bgm_room_night", string.Empty, 0)
            },
            {
                SoundDefine.eBgmId.Story_Select,
                new SoundDefine.SoundData("bgm_commu_menu", string.Empty, 0)
            },
            {
                SoundDefine.eBgmId.Story_Anim,
                new SoundDefine.SoundData(string.Empty, string.Empty, -1)
            },
            {
                SoundDefine.eBgmId.Gacha,
                new SoundDefine.SoundData("bgm_gacha_menu", string.Empty, 0)
            },
            {
                SoundDefine.eBgmId.Gacha_Anim,
                new SoundDefine.SoundData("bgm_gacha_stage", string.Empty, 0)
            },
            {
                SoundDefine.eBgmId.Member,
                new SoundDefine.SoundData("bgm_idol_menu", string.Empty, 0)
            },
            {
                SoundDefine.eBgmId.Member_Training_Anim,
                new SoundDefine.SoundData("bgm_training_anim", string.Empty, 0)
            },
            {
                SoundDefine.eBgmId.Member_Limit_Anim,
                new SoundDefine.SoundData("bgm_limit_anim", string.Empty, 0)
            },
            {
                SoundDefine.eBgmId.Member_Evolution_Anim,
                new SoundDefine.SoundData("bgm_evolution_anim", string.Empty, 0)
            },
            {
                SoundDefine.eBgmId.Tutorial_Story,
                new SoundDefine.SoundData("bgm_commu_regular", string.Empty, 0)
            },
            {
                SoundDefine.eBgmId.Anniversary,
                new SoundDefine.SoundData("bgm_event_anniversary", string.Empty, 0)
            },
            {
                SoundDefine.eBgmId.Lottery,
                new SoundDefine.SoundData("bgm_lottery", string.Empty, 0)
            },
            {
                SoundDefine.eBgmId.PinyaRequest,
                new SoundDefine.SoundData("bgm_live_pinya", string.Empty, 0)
            }
        };

        /// <summary>
        /// Indexed by (int)eSeId, so row order is the contract: row n belongs to the member with
        /// value n, and the length of 158 must equal eSeId.Max. Several members share a cue name;
        /// for example, Decide_1, Expand_Box, Purchase and Common_Enter all use se_common_enter,
        /// with different ACB names or cue ids. readonly does not stop elements from being
        /// overwritten.
        /// </summary>
        public static readonly SoundDefine.SoundData[] _seDataList = new SoundDefine.SoundData[]
        {
            new SoundDefine.SoundData(string.Empty, string.Empty, -1),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_PRE, "se_common_cancel", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_PRE, "se_common_enter", 1),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_live_select_enter", 2),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_common_enter", 3),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_PRE, "se_common_slide", 4),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_common_enter", 5),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_common_stamina", 6),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_room_lvup", 7),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_room_move", 8),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_common_tap", 9),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_common_tap", 10),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_PRE, "se_title_start", 25),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_live_select_dselect", 12),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_live_idolnew", 13),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_live_select_enter", 14),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_love", 15),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_live_result_lvup", 16),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_live_reward", 17),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_live_result_countup", 18),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_live_result_countup", 19),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_live_idol", 20),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_home_idolchange", 27),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_PRE, "se_common_enter", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_common_push", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_common_back", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_PRE, "se_common_cancel", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_common_beep", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_common_tap", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_common_stamina", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_common_reward", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_common_gaugeup", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_PRE, "se_common_slide", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_common_loveup", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_common_menuin", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_common_come", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_common_massage", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_PRE, "se_title_start", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_title_login_1", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_title_login_2", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_title_login_3", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_title_login_4", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_home_idolchange", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_live_select_slide", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_live_select_dselect", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_live_select_enter", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_live_result_start_1", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_live_result_start_2", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_live_result_countup", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_live_result_fanup", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_live_result_mark", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_live_result_record", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_live_result_lvup", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_live_result_rankup_1", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_live_result_rankup_2", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_live_result_rankup_3", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_live_result_rankup_4", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_live_idol", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_live_idolnew", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_live_item", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_live_reward", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_room_take", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_room_set", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_room_buy", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_room_lvup", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_room_photo", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_room_move", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_room_house", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_room_reverse", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_room_boxopen_3", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_shop_buy", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_lovemax_1", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_lovemax_2", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_lovemax_3", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_lovemax_4", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_lovemax_flower", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_panel_open_1", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_panel_open_2", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_panel_open_3", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_panel_complete_1", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_panel_complete_2", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMU, "se_commu_flower", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMU, "se_commu_piko", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMU, "se_commu_cut_1", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMU, "se_commu_cut_2", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMU, "se_commu_cut_3", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMU, "se_commu_clap_1", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMU, "se_commu_clap_2", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMU, "se_commu_step", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMU, "se_commu_door_1", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMU, "se_commu_door_2", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMU, "se_commu_run", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMU, "se_commu_wow_1", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMU, "se_commu_wow_2", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMU, "se_commu_gaya_1", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMU, "se_commu_gaya_2", 0),
            new SoundDefine.SoundData(SoundDefine.SE_EVOLUTION, "se_evolution_1", 0),
            new SoundDefine.SoundData(SoundDefine.SE_EVOLUTION, "se_evolution_2", 0),
            new SoundDefine.SoundData(SoundDefine.SE_EVOLUTION, "se_evolution_3", 0),
            new SoundDefine.SoundData(SoundDefine.SE_EVOLUTION, "se_evolution_4", 0),
            new SoundDefine.SoundData(SoundDefine.SE_EVOLUTION, "se_evolution_5", 0),
            new SoundDefine.SoundData(SoundDefine.SE_EVOLUTION, "se_evolution_6", 0),
            new SoundDefine.SoundData(SoundDefine.SE_ATAPON_RESULT, "se_atapon_result_1", 0),
            new SoundDefine.SoundData(SoundDefine.SE_ATAPON_RESULT, "se_atapon_result_2", 0),
            new SoundDefine.SoundData(SoundDefine.SE_ATAPON_RESULT, "se_atapon_result_3", 0),
            new SoundDefine.SoundData(SoundDefine.SE_ATAPON_RESULT, "se_atapon_result_4", 0),
            new SoundDefine.SoundData(SoundDefine.SE_ATAPON_RESULT, "se_atapon_result_5", 0),
            new SoundDefine.SoundData(SoundDefine.SE_GACHA, "se_gacha_main_1", 0),
            new SoundDefine.SoundData(SoundDefine.SE_GACHA, "se_gacha_main_2", 0),
            new SoundDefine.SoundData(SoundDefine.SE_GACHA, "se_gacha_main_3", 0),
            new SoundDefine.SoundData(SoundDefine.SE_GACHA, "se_gacha_main_4", 0),
            new SoundDefine.SoundData(SoundDefine.SE_GACHA, "se_gacha_main_5", 0),
            new SoundDefine.SoundData(SoundDefine.SE_GACHA, "se_gacha_main_6", 0),
            new SoundDefine.SoundData(SoundDefine.SE_GACHA, "se_gacha_main_7", 0),
            new SoundDefine.SoundData(SoundDefine.SE_GACHA, "se_gacha_main_8", 0),
            new SoundDefine.SoundData(SoundDefine.SE_GACHA, "se_gacha_main_9", 0),
            new SoundDefine.SoundData(SoundDefine.SE_GACHA, "se_gacha_main_10", 0),
            new SoundDefine.SoundData(SoundDefine.SE_GACHA, "se_gacha_main_11", 0),
            new SoundDefine.SoundData(SoundDefine.SE_GACHA, "se_gacha_main_12", 0),
            new SoundDefine.SoundData(SoundDefine.SE_GACHA, "se_gacha_main_13", 0),
            new SoundDefine.SoundData(SoundDefine.SE_GACHA, "se_gacha_main_14", 0),
            new SoundDefine.SoundData(SoundDefine.SE_GACHA, "se_gacha_main_15", 0),
            new SoundDefine.SoundData(SoundDefine.SE_GACHA, "se_gacha_main_16", 0),
            new SoundDefine.SoundData(SoundDefine.SE_GACHA, "se_gacha_main_17", 0),
            new SoundDefine.SoundData(SoundDefine.SE_GACHA, "se_gacha_main_18", 0),
            new SoundDefine.SoundData(SoundDefine.SE_GACHA, "se_gacha_main_19", 0),
            new SoundDefine.SoundData(SoundDefine.SE_GACHA, "se_gacha_main_20", 0),
            new SoundDefine.SoundData(SoundDefine.SE_GACHA, "se_gacha_result_nr", 0),
            new SoundDefine.SoundData(SoundDefine.SE_GACHA, "se_gacha_result_new", 0),
            new SoundDefine.SoundData(SoundDefine.SE_GACHA, "se_gacha_result_sr", 0),
            new SoundDefine.SoundData(SoundDefine.SE_GACHA, "se_gacha_result_ssr", 0),
            new SoundDefine.SoundData(SoundDefine.SE_GACHA, "se_gacha_result_item", 0),
            new SoundDefine.SoundData(SoundDefine.SE_LIMIT, "se_limit_main1", 0),
            new SoundDefine.SoundData(SoundDefine.SE_LIMIT, "se_limit_main2", 0),
            new SoundDefine.SoundData(SoundDefine.SE_LIMIT, "se_limit_result", 0),
            new SoundDefine.SoundData("se_live_{0:D2}", "se_live_tap_perfect", 0),
            new SoundDefine.SoundData("se_live_{0:D2}", "se_live_tap_great", 0),
            new SoundDefine.SoundData("se_live_{0:D2}", "se_live_tap_nice", 0),
            new SoundDefine.SoundData("se_live_{0:D2}", "se_live_flic_perfect", 0),
            new SoundDefine.SoundData("se_live_{0:D2}", "se_live_flic_great", 0),
            new SoundDefine.SoundData("se_live_{0:D2}", "se_live_flic_nice", 0),
            new SoundDefine.SoundData("se_live_{0:D2}", "se_live_long_loop", 0),
            new SoundDefine.SoundData("se_live_{0:D2}", "se_live_clap", 0),
            new SoundDefine.SoundData("se_live_{0:D2}", "se_live_fullcombo", 0),
            new SoundDefine.SoundData("se_live_{0:D2}", "se_live_wow", 0),
            new SoundDefine.SoundData("se_live_common", "se_common_enter", 0),
            new SoundDefine.SoundData("se_live_common", "se_common_cancel", 0),
            new SoundDefine.SoundData("se_live_{0:D2}", "se_live_slide_node", 0),
            new SoundDefine.SoundData("se_live_{0:D2}", "se_live_slide_loop", 0),
            new SoundDefine.SoundData(SoundDefine.SE_TRAINING, "se_training_main", 0),
            new SoundDefine.SoundData(SoundDefine.SE_TRAINING, "se_training_lvup", 0),
            new SoundDefine.SoundData(SoundDefine.SE_TRAINING, "se_training_lvmax", 0),
            new SoundDefine.SoundData(SoundDefine.SE_TRAINING, "se_training_success_1", 0),
            new SoundDefine.SoundData(SoundDefine.SE_TRAINING, "se_training_success_2", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_room_like", 0),
            new SoundDefine.SoundData(SoundDefine.SE_TOUR, "se_tour_area_select_1", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_live_select_random_jacket_1", 0),
            new SoundDefine.SoundData(SoundDefine.SE_COMMON_DL, "se_live_select_random_jacket_2", 0)
        };
    }
}
