/*
 * Nested classes of LocalData each keep one group of player-local settings in memory and copy them
 * to and from the Cute.Toolbox.SavedataManager key/value store. They hold the values in CodeStage
 * anti-cheat obscured types. Each Load reads every key with a fallback, so a key that was never
 * written gives the class's starting state. The one-time-story and jewel-shop Load methods build
 * their dictionaries from master data taken from MasterDataManager, so master data has to be ready
 * before those calls. Some Save methods end with SavedataManager.Save() and others only set
 * values, leaving that final call to later code.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//ローカルに持つUserData群 ClearDataなどの初期化対象外

namespace Stage
{
    public partial class LocalData : SingletonMonoBehaviour<LocalData>
    {
        public partial class MemberSortOrderData
        {
            /// <summary>
            /// Writes every member-list sort setting in one pass, then calls SavedataManager.Save()
            /// once at the end so all the keys are committed together rather than one at a time.
            /// The event-edit settings are not written here; they go through EventSave.
            /// </summary>
            public void Save()
            {
                // Values are stored as strings built by each field's ToString rather than as ints.
                // Whatever reads these keys back has to parse that same text form.
                Cute.Toolbox.SavedataManager.SetString(MEMBER_TRAINER_ORDER_KEY, _trainerOrder.ToString() );
                Cute.Toolbox.SavedataManager.SetString(MEMBER_TRAINING_BASE_ORDER_KEY, _trainingBaseOrder.ToString());
                Cute.Toolbox.SavedataManager.SetString(MEMBER_TRAINER_ATTRIBUTE_SORT_KEY, _sortTrainerAttribute.ToString());
                Cute.Toolbox.SavedataManager.SetString(MEMBER_TRAINER_PARAMETER_SORT_KEY, _sortTrainerParameter.ToString());
                Cute.Toolbox.SavedataManager.SetString(MEMBER_TRAINING_BASE_ATTRIBUTE_SORT_KEY, _sortTrainingBaseAttribute.ToString());
                Cute.Toolbox.SavedataManager.SetString(MEMBER_TRAINING_BASE_PARAMETER_SORT_KEY, _sortTrainingBaseParameter.ToString());
                Cute.Toolbox.SavedataManager.SetString(MEMBER_LIMIT_BASE_ORDER_KEY, _limitBaseOrder.ToString());
                Cute.Toolbox.SavedataManager.SetString(MEMBER_LIMIT_BASE_ATTRIBUTE_SORT_KEY, _sortLimitBaseAttribute.ToString());
                Cute.Toolbox.SavedataManager.SetString(MEMBER_LIMIT_BASE_PARAMETER_SORT_KEY, _sortLimitBaseParameter.ToString());
                Cute.Toolbox.SavedataManager.SetString(MEMBER_SELL_ORDER_KEY, _sellOrder.ToString());
                Cute.Toolbox.SavedataManager.SetString(MEMBER_SELL_ATTRIBUTE_SORT_KEY, _sortSellAttribute.ToString());
                Cute.Toolbox.SavedataManager.SetString(MEMBER_SELL_PARAMETER_SORT_KEY, _sortSellParameter.ToString());
                Cute.Toolbox.SavedataManager.SetString(MEMBER_LIST_ORDER_KEY, _memberListOrder.ToString());
                Cute.Toolbox.SavedataManager.SetString(MEMBER_LIST_ATTRIBUTE_SORT_KEY, _sortMemberListAttribute.ToString());
                Cute.Toolbox.SavedataManager.SetString(MEMBER_LIST_PARAMETER_SORT_KEY, _sortMemberListParameter.ToString());
                Cute.Toolbox.SavedataManager.SetString(MEMBER_POTENTIAL_ORDER_KEY, _memberPotentialOrder.ToString());
                Cute.Toolbox.SavedataManager.SetString(MEMBER_POTENTIAL_ATTRIBUTE_SORT_KEY, _sortMemberPotentialAttribute.ToString());
                Cute.Toolbox.SavedataManager.SetString(MEMBER_POTENTIAL_PARAMETER_SORT_KEY, _sortMemberPotentialParameter.ToString());
                Cute.Toolbox.SavedataManager.SetString(MEMBER_POTENTIAL_RELEASE_AVAILABLE_KEY, _sortMemberPotentialReleaseAvailable.ToString());
                Cute.Toolbox.SavedataManager.SetString(MEMBER_POTENTIAL_VOICE_KEY, _sortMemberPotentialVoice.ToString());
                Cute.Toolbox.SavedataManager.SetString(MEMBER_POTENTIAL_SELECT_BIRTH_KEY, _sortMemberPotentialBirth.ToString());
                Cute.Toolbox.SavedataManager.SetString(MEMBER_POTENTIAL_SELECT_AGE_KEY, _sortMemberPotentialAge.ToString() );
                Cute.Toolbox.SavedataManager.SetString(MEMBER_POTENTIAL_SELECT_HEIGHT_KEY, _sortMemberPotentialHeight.ToString() );
                Cute.Toolbox.SavedataManager.SetString(MEMBER_POTENTIAL_SELECT_BLOOD_KEY, _sortMemberPotentialBlood.ToString() );
                Cute.Toolbox.SavedataManager.SetString(MEMBER_POTENTIAL_SELECT_B_KEY, _sortMemberPotentialB.ToString() );
                Cute.Toolbox.SavedataManager.SetString(MEMBER_POTENTIAL_SELECT_W_KEY, _sortMemberPotentialW.ToString() );
                Cute.Toolbox.SavedataManager.SetString(MEMBER_POTENTIAL_SELECT_H_KEY, _sortMemberPotentialH.ToString() );
                Cute.Toolbox.SavedataManager.SetString(MEMBER_EDIT_ORDER_KEY, _memberEditOrder.ToString());
                Cute.Toolbox.SavedataManager.SetString(MEMBER_EDIT_ATTRIBUTE_SORT_KEY, _sortMemberEditAttribute.ToString());
                Cute.Toolbox.SavedataManager.SetString(MEMBER_EDIT_PARAMETER_SORT_KEY, _sortMemberEditParameter.ToString());
                Cute.Toolbox.SavedataManager.SetString(MEMBER_CARD_STORAGE_LIST_ORDER_KEY, _memberCardStorageListOrder.ToString());
                Cute.Toolbox.SavedataManager.SetString(MEMBER_CARD_STORAGE_LIST_ATTRIBUTE_SORT_KEY, _sortMemberCardStorageListAttribute.ToString());
                Cute.Toolbox.SavedataManager.SetString(MEMBER_CARD_STORAGE_LIST_PARAMETER_SORT_KEY, _sortMemberCardStorageListParameter.ToString());
                Cute.Toolbox.SavedataManager.SetString(MEMBER_CARD_STORAGE_ENTER_LIST_ORDER_KEY, _memberCardStorageEnterListOrder.ToString());
                Cute.Toolbox.SavedataManager.SetString(MEMBER_CARD_STORAGE_ENTER_LIST_ATTRIBUTE_SORT_KEY, _sortMemberCardStorageEnterListAttribute.ToString());
                Cute.Toolbox.SavedataManager.SetString(MEMBER_CARD_STORAGE_ENTER_LIST_PARAMETER_SORT_KEY, _sortMemberCardStorageEnterListParameter.ToString());
                Cute.Toolbox.SavedataManager.SetString(MEMBER_CARD_STORAGE_EXIT_LIST_ORDER_KEY, _memberCardStorageExitListOrder.ToString());
                Cute.Toolbox.SavedataManager.SetString(MEMBER_CARD_STORAGE_EXIT_LIST_ATTRIBUTE_SORT_KEY, _sortMemberCardStorageExitListAttribute.ToString());
                Cute.Toolbox.SavedataManager.SetString(MEMBER_CARD_STORAGE_EXIT_LIST_PARAMETER_SORT_KEY, _sortMemberCardStorageExitListParameter.ToString());
                Cute.Toolbox.SavedataManager.SetString(PROFILE_GUEST_EDIT_ORDER_KEY, _profileGuestEditOrder.ToString());
                Cute.Toolbox.SavedataManager.SetString(PROFILE_GUEST_EDIT_ATTRIBUTE_SORT_KEY, _sortProfileGuestEditAttribute.ToString());
                Cute.Toolbox.SavedataManager.SetString(PROFILE_GUEST_EDIT_PARAMETER_SORT_KEY, _sortProfileGuestEditParameter.ToString());
                // This single commit follows all the SetString calls. Settings changed in memory
                // but never followed by Save or EventSave stay unsaved.
                Cute.Toolbox.SavedataManager.Save();
            }

            /// <summary>
            /// Saves only the three event-edit sort keys and commits them. Calling Save alone
            /// leaves these keys untouched, and calling EventSave alone leaves the member-list keys
            /// untouched.
            /// </summary>
            public void EventSave()
            {
                Cute.Toolbox.SavedataManager.SetString(EVENT_EDIT_ORDER_KEY, _eventEditOrder.ToString());
                Cute.Toolbox.SavedataManager.SetString(EVENT_EDIT_ATTRIBUTE_SORT_KEY, _sortEventEditAttribute.ToString());
                Cute.Toolbox.SavedataManager.SetString(EVENT_EDIT_PARAMETER_SORT_KEY, _sortEventEditParameter.ToString());
                Cute.Toolbox.SavedataManager.Save();
            }
        }

        //シナリオ選択画面でのソート用
        public class StorySelectIdolSortOrderData
        {
            /// <summary>
            /// Fixed key names for the story-select idol sort. Each property has one key, and Load
            /// and Save must use the same key for the same field.
            /// </summary>
            private const string STORY_SELECT_IDOL_SORT_ATTRIBUTE_KEY = "STORY_SELECT_IDOL_SORT_ATTRIBUTE";
            private const string STORY_SELECT_IDOL_SORT_NAME_KEY = "STORY_SELECT_IDOL_SORT_NAME";
            private const string STORY_SELECT_IDOL_SORT_DISP_ORDER_KEY = "STORY_SELECT_IDOL_SORT_DISP_ORDER";
            private const string STORY_SELECT_IDOL_ORDER_KEY = "STORY_SELECT_IDOL_ORDER";
            private const string STORY_SELECT_IDOL_IS_OPENED_KEY = "STORY_SELECT_IDOL_IS_OPENED";

            /// <summary>
            /// Values of idolIsOpened: the all tab stores 1 and the other tab 0.
            /// </summary>
            public static class IdolIsOpenedKind
            {
                /// <summary>
                /// The stored value that Load falls back to for idolIsOpened when nothing has been
                /// saved yet.
                /// </summary>
                public const int ON = 1;
            }

            /// <summary>
            /// The attribute, name, display-order and order fields all start at 0, which is the
            /// same fallback Load uses. A new object and a first Load with no saved data therefore
            /// agree.
            /// </summary>
            private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _idolSortAttribute = 0;
            private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _idolSortName = 0;
            private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _idolSortDispOrder = 0;
            private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _idolOrder = 0;
            /// <summary>
            /// Starts at 1, the same as IdolIsOpenedKind.ON and the Load fallback.
            /// </summary>
            private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _idolIsOpened = 1;

            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt idolSortAttribute { get { return _idolSortAttribute; } set { _idolSortAttribute = value; } }
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt idolSortName { get { return _idolSortName; } set { _idolSortName = value; } }
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt idolSortDispOrder { get { return _idolSortDispOrder; } set { _idolSortDispOrder = value; } }
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt idolOrder { get { return _idolOrder; } set { _idolOrder = value; } }
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt idolIsOpened { get { return _idolIsOpened; } set { _idolIsOpened = value; } }

            /// <summary>
            /// Overwrites all five fields from storage. Each missing key yields 0, except the
            /// opened flag, which yields 1.
            /// </summary>
            public void Load()
            {
                _idolSortAttribute = Cute.Toolbox.SavedataManager.GetInt(STORY_SELECT_IDOL_SORT_ATTRIBUTE_KEY, 0);
                _idolSortDispOrder = Cute.Toolbox.SavedataManager.GetInt(STORY_SELECT_IDOL_SORT_DISP_ORDER_KEY, 0);
                _idolSortName = Cute.Toolbox.SavedataManager.GetInt(STORY_SELECT_IDOL_SORT_NAME_KEY, 0);
                _idolOrder = Cute.Toolbox.SavedataManager.GetInt(STORY_SELECT_IDOL_ORDER_KEY, 0);
                _idolIsOpened = Cute.Toolbox.SavedataManager.GetInt(STORY_SELECT_IDOL_IS_OPENED_KEY, 1);
            }

            /// <summary>
            /// Writes the five fields as ints under their keys. Unlike MemberSortOrderData.Save,
            /// this method does not call SavedataManager.Save afterwards.
            /// </summary>
            public void Save()
            {
                Cute.Toolbox.SavedataManager.SetInt(STORY_SELECT_IDOL_SORT_ATTRIBUTE_KEY, _idolSortAttribute);
                Cute.Toolbox.SavedataManager.SetInt(STORY_SELECT_IDOL_SORT_DISP_ORDER_KEY, _idolSortDispOrder);
                Cute.Toolbox.SavedataManager.SetInt(STORY_SELECT_IDOL_SORT_NAME_KEY, _idolSortName);
                Cute.Toolbox.SavedataManager.SetInt(STORY_SELECT_IDOL_ORDER_KEY, _idolOrder);
                Cute.Toolbox.SavedataManager.SetInt(STORY_SELECT_IDOL_IS_OPENED_KEY, _idolIsOpened);
            }
        }

        //一回だけ表示するストーリーの情報保持
        public class OneTimeStoryLocalUserData
        {
            /// <summary>
            /// NONE is 0 and ALREADY is 1 by enum order. These ints are what Save writes and what
            /// Load compares the stored value against.
            /// </summary>
            private enum eOnetimeStoryStatus
            {
                NONE, //未表示
                ALREADY, //表示済み
            }

            /// <summary>
            /// Per-story key pattern. For example, onetime id 12 gives the key
            /// COMPULSION_PLAY_FLAG_12.
            /// </summary>
            private const string COMPULSION_PLAY_FLAG = "COMPULSION_PLAY_FLAG_{0}";

            /// <summary>
            /// Maps onetime story id to its played flag. Only ids present here are tracked; Load
            /// adds them from master data.
            /// </summary>
            private Dictionary<int, CodeStage.AntiCheat.ObscuredTypes.ObscuredBool> _compulsionDictionary = new Dictionary<int, CodeStage.AntiCheat.ObscuredTypes.ObscuredBool>();

            public Dictionary<int, CodeStage.AntiCheat.ObscuredTypes.ObscuredBool> compulsionDictionary { get { return _compulsionDictionary; } }

            //OnetimeStoryIDからプレイ済みか、今プレイするべきかチェック
            public bool isAlreadyPlay( int onetimeId )
            {
                // A registered id returns its stored flag, so false means the story has not been
                // shown yet and should be played now.
                if( _compulsionDictionary.ContainsKey( onetimeId ) )
                {
                    return (bool)_compulsionDictionary[onetimeId];
                }

                //未登録なので今は出す必要がないのでプレイ済み扱いで
                return true;
            }

            //OnetimeStoryIDのプレイ済みフラグをオンにする
            public void SetPlayId( int onetimeId )
            {
                // Ids that Load did not register are ignored. Load must therefore run before
                // SetPlayId for the mark to stick, and marking never adds new entries.
                if( _compulsionDictionary.ContainsKey( onetimeId ) )
                {
                    _compulsionDictionary[onetimeId] = true;
                }
            }

            /// <summary>
            /// Writes one key per dictionary entry: 1 for played, 0 for not played. This method
            /// does not call SavedataManager.Save, so committing is left to the caller.
            /// </summary>
            public void Save()
            {
                foreach( var info in _compulsionDictionary )
                {
                    // Reading the obscured bool in an if condition uses its implicit conversion to
                    // bool.
                    if( info.Value )
                    {
                        //プレイ済みに
                        Cute.Toolbox.SavedataManager.SetInt( string.Format( COMPULSION_PLAY_FLAG, info.Key ), (int)eOnetimeStoryStatus.ALREADY );
                    }
                    else
                    {
                        //未プレイ
                        Cute.Toolbox.SavedataManager.SetInt( string.Format( COMPULSION_PLAY_FLAG, info.Key ), (int)eOnetimeStoryStatus.NONE );
                    }
                }
            }

            /// <summary>
            /// Only the one-time stories that master data reports as current are refreshed. The
            /// dictionary is not cleared, so entries added by earlier loads for stories that are no
            /// longer current stay in it.
            /// </summary>
            public void Load()
            {
                //現在予定されているワンタイムストーリー
                List<MasterOnetimeStory.OnetimeStory> onetimeStory = SingletonMonoBehaviour<MasterDataManager>.instance.masterOnetimeStory.GetNowOnetimeStory();

                // For each current story, the saved status defaults to NONE when no key exists.
                // Only a stored 1 (ALREADY) becomes true; 0, a missing key or any other number
                // becomes false.
                for( int i = 0; i < onetimeStory.Count; i++ )
                {
                    //すでに表示しているか？
                    if( Cute.Toolbox.SavedataManager.GetInt( string.Format( COMPULSION_PLAY_FLAG, onetimeStory[i].id ), (int)eOnetimeStoryStatus.NONE ) == (int)eOnetimeStoryStatus.ALREADY )
                    {
                        // The existing entry is updated in place rather than added again, because
                        // Dictionary.Add would throw on an id that is already present from an
                        // earlier Load.
                        if( _compulsionDictionary.ContainsKey( (int)onetimeStory[i].id ) )
                        {
                            _compulsionDictionary[(int)onetimeStory[i].id] = true;
                        }
                        else
                        {
                            _compulsionDictionary.Add( (int)onetimeStory[i].id, true );
                        }
                    }
                    else
                    {
                        // Same update-or-add step for the not-yet-played case, so repeated Load
                        // calls never throw on duplicate ids.
                        if( _compulsionDictionary.ContainsKey( (int)onetimeStory[i].id ) )
                        {
                            _compulsionDictionary[(int)onetimeStory[i].id] = false;
                        }
                        else
                        {
                            _compulsionDictionary.Add( (int)onetimeStory[i].id, false );
                        }
                    }
                }
            }
        }

        //プロデューサーランク情報保持
        public class ProducerRankLocalData
        {
            /// <summary>
            /// Keys for the release-popup flag and the stored anime watch time.
            /// </summary>
            private const string IS_OPEN_RELEASE_POPUP = "PRODUCERRANK_IS_OPEN_RELEASE_POPUP";
            private const string LAST_ANIME_WATCH_TIME = "PRODUCERRANK_LAST_ANIME_TIME";

            /// <summary>
            /// Converts a bool to 1 or 0 so the flag can be stored with SetInt.
            /// </summary>
            private Func<bool,int> fnBToI = new Func<bool, int>( (bool bValue ) => { return bValue ? 1 : 0; } );

            private CodeStage.AntiCheat.ObscuredTypes.ObscuredBool _isOpenReleasePopup = false;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool isOpenReleasePopup { get { return _isOpenReleasePopup; } set { _isOpenReleasePopup = value; } }

            private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _lastAnimeWatchTime = 0;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt lastAnimeWatchTime { get { return _lastAnimeWatchTime; } set { _lastAnimeWatchTime= value; } }
            
            /// <summary>
            /// Stores the popup flag as 1 or 0 and the watch time as an int. This method does not
            /// commit with SavedataManager.Save.
            /// </summary>
            public void Save()
            {
                Cute.Toolbox.SavedataManager.SetInt( IS_OPEN_RELEASE_POPUP, fnBToI( _isOpenReleasePopup ) );
                Cute.Toolbox.SavedataManager.SetInt( LAST_ANIME_WATCH_TIME, (int)_lastAnimeWatchTime );
            }

            public void Load()
            {
                // Only a stored value of exactly 1 reads back as true. A missing key (default 0)
                // or any other number gives false, matching what fnBToI writes.
                _isOpenReleasePopup = Cute.Toolbox.SavedataManager.GetInt( IS_OPEN_RELEASE_POPUP, 0 ) == 1;
                _lastAnimeWatchTime = Cute.Toolbox.SavedataManager.GetInt( LAST_ANIME_WATCH_TIME, 0 );
            }
        }

        //ジュエルショップ情報保持
        public class JewelShopData
        {
            /// <summary>
            /// As with the one-time story status, NONE is 0 and ALREADY is 1. Those ints are what
            /// is written per shop id.
            /// </summary>
            private enum eJewelShopTutorialStatus
            {
                NONE, //未説明
                ALREADY, //説明済み
            }

            /// <summary>
            /// Per-shop key pattern. For example, shop id 3 gives JEWEL_SHOP_TUTORIAL_ID_3.
            /// </summary>
            private const string KEY_JEWEL_SHOP_TUTORIAL = "JEWEL_SHOP_TUTORIAL_ID_{0}";

            private Dictionary<int, CodeStage.AntiCheat.ObscuredTypes.ObscuredBool> _jewelShopTutorial = new Dictionary<int, CodeStage.AntiCheat.ObscuredTypes.ObscuredBool>();

            /// <summary>
            /// Marks the tutorial as done for a shop. Unlike OneTimeStoryLocalUserData.SetPlayId,
            /// an unknown id is added as a new entry rather than ignored. An entry that is already
            /// true is left unchanged.
            /// </summary>
            public void SetJewelShopTutorialFinish( int shopId )
            {
                if( _jewelShopTutorial.ContainsKey( shopId ) )
                {
                    if( !_jewelShopTutorial[shopId] )
                    {
                        _jewelShopTutorial[shopId] = true;
                    }
                }
                else
                {
                    _jewelShopTutorial.Add( shopId, true );
                }
            }

            /// <summary>
            /// Shops with no entry report false, so a shop id missing from the dictionary counts as
            /// not yet explained.
            /// </summary>
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool IsJewelShopTutorial( int shopId )
            {
                if( !_jewelShopTutorial.ContainsKey( shopId ) ) return false;

                return _jewelShopTutorial[shopId];
            }

            /// <summary>
            /// Writes 1 or 0 for every tracked shop and then commits with SavedataManager.Save().
            /// </summary>
            public void Save()
            {
                foreach( var info in _jewelShopTutorial )
                {
                    if( info.Value )
                    {
                        Cute.Toolbox.SavedataManager.SetInt( string.Format( KEY_JEWEL_SHOP_TUTORIAL, info.Key ), (int)eJewelShopTutorialStatus.ALREADY );
                    }
                    else
                    {
                        Cute.Toolbox.SavedataManager.SetInt( string.Format( KEY_JEWEL_SHOP_TUTORIAL, info.Key ), (int)eJewelShopTutorialStatus.NONE );
                    }
                }
                Cute.Toolbox.SavedataManager.Save();
            }

            /// <summary>
            /// Rebuilds the flags from scratch for every shop in master data. Any entry added by
            /// SetJewelShopTutorialFinish for an id that is not in master data is dropped by the
            /// Clear below.
            /// </summary>
            public void Load()
            {
                MasterJewelShop masterJewelShop = SingletonMonoBehaviour<MasterDataManager>.instance.masterJewelShop;

                // The master dictionary's values are copied into a list first; the loop below then
                // walks that list by index.
                List<MasterJewelShop.JewelShop> jewelShopList = new List<MasterJewelShop.JewelShop>();
                foreach( KeyValuePair<int, MasterJewelShop.JewelShop> pair in masterJewelShop.dictionary )
                {
                    jewelShopList.Add( pair.Value );
                }
                // Clearing first means flags from a previous Load or from unsaved in-memory
                // changes are replaced by what storage holds.
                _jewelShopTutorial.Clear();
                int id = 0;
                string key = "";
                for( int i = 0; i < jewelShopList.Count; i++ )
                {
                    id = (int)jewelShopList[i].id;
                    key = string.Format( KEY_JEWEL_SHOP_TUTORIAL, id );
                    // Skips an id that is already present after the int cast, so two master rows
                    // mapping to the same int do not make Add throw.
                    if( !_jewelShopTutorial.ContainsKey( id ) )
                    {
                        // A missing key defaults to NONE. Only a stored 1 marks the tutorial as
                        // done.
                        if( Cute.Toolbox.SavedataManager.GetInt( key, (int)eJewelShopTutorialStatus.NONE ) == (int)eJewelShopTutorialStatus.ALREADY )
                        {
                            _jewelShopTutorial.Add( id, true );
                        }
                        else
                        {
                            _jewelShopTutorial.Add( id, false );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// プレゼントフィルターの条件を端末に保存する
        /// </summary>
        public class PresentFilterData
        {
            /// <summary>
            /// The format number written on every Save. Load trusts the stored filter values only
            /// when the stored number equals this.
            /// </summary>
            private const int VERSION = 1;
            /// <summary>
            /// Number of per-idol enable flags. The array length, the Save loop and the Load loop
            /// all use this value.
            /// </summary>
            private const int FILTER_ENABLE_COUNT = 9;

            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt version = 0;

            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt filterType = 0;
            /// <summary>
            /// These starting values are the same ones Load restores when the stored version does
            /// not match.
            /// </summary>
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt limitType = 2;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt filterCategory = 4;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool[] isFilterEnable = new CodeStage.AntiCheat.ObscuredTypes.ObscuredBool[FILTER_ENABLE_COUNT];

            public void Save()
            {
                // The version is written first, on every Save, so the next Load will accept the
                // keys written below.
                Cute.Toolbox.SavedataManager.SetInt( "PRESENT_FILTER_VERSION", VERSION );

                Cute.Toolbox.SavedataManager.SetInt( "PRESENT_FILTER_TYPE", filterType );
                Cute.Toolbox.SavedataManager.SetInt( "PRESENT_FILTER_LIMIT_TYPE", limitType );
                Cute.Toolbox.SavedataManager.SetInt( "PRESENT_FILTER_CATEGORY", filterCategory );
                for( int i = 0; i < FILTER_ENABLE_COUNT; ++i )
                {
                    Cute.Toolbox.SavedataManager.SetBool( string.Format( "PRESENT_FILTER_IDOL_{0:D2}", i ), isFilterEnable[i] );
                }

                Cute.Toolbox.SavedataManager.Save();
            }

            public void Load()
            {
                // A missing version key reads as 0. That never equals VERSION, so a device that
                // has never saved takes the reset branch.
                var version = Cute.Toolbox.SavedataManager.GetInt( "PRESENT_FILTER_VERSION", 0 );
                if( version == VERSION )
                {
                    filterType = Cute.Toolbox.SavedataManager.GetInt( "PRESENT_FILTER_TYPE", 0 );
                    // The 0 fallbacks here differ from the reset values of 2 and 4. They are only
                    // used when a version key exists but an individual key is missing.
                    limitType = Cute.Toolbox.SavedataManager.GetInt( "PRESENT_FILTER_LIMIT_TYPE", 0 );
                    filterCategory = Cute.Toolbox.SavedataManager.GetInt( "PRESENT_FILTER_CATEGORY", 0 );
                    for( int i = 0; i < FILTER_ENABLE_COUNT; ++i )
                    {
                        isFilterEnable[i] = Cute.Toolbox.SavedataManager.GetBool( string.Format( "PRESENT_FILTER_IDOL_{0:D2}", i ), false );
                    }
                }
                else
                {
                    // Resets to the same values as the field initializers.
                    filterType = 0;
                    limitType = 2;
                    filterCategory = 4;
                    for( int i = 0; i < FILTER_ENABLE_COUNT; ++i )
                    {
                        // Every idol flag is enabled on reset. A newly built array holds false in
                        // every slot, so Load must run to get this state.
                        isFilterEnable[i] = true;
                    }
                }
            }

            /// <summary>
            /// 絞り込み種別
            /// </summary>
            public enum FilterType
            {
                NORMAL = 0,
                IDOL = 1,
            }
        }


        //名刺情報保持
        public class NameCardSaveData
        {
            /// <summary>
            /// The stored text used when no name card time has been saved. Load parses it to -1,
            /// the same value that the getter treats as not loaded.
            /// </summary>
            public readonly string DEFAULT_TIME = "-1";
            private readonly string NAME_CARD_SAVE_KEY = "NAME_CARD_SAVE";

            /// <summary>
            /// -1 means no time is known yet. The getter uses it to decide whether to read storage.
            /// </summary>
            private CodeStage.AntiCheat.ObscuredTypes.ObscuredLong _nameCardTopViewTime = -1;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredLong nameCardTopViewTime
            {
                get
                {
                    // Loads lazily on first access. If nothing was ever saved, Load sets -1 again,
                    // so every later get reads storage again until a real time is saved.
                    if( _nameCardTopViewTime == -1 )
                    {
                        Load();
                    }

                    return _nameCardTopViewTime;
                }
            }

            /// <summary>
            /// Updates the in-memory time and writes it straight away. Passing -1 puts the getter
            /// back into its reload-on-read state.
            /// </summary>
            public void SaveNameCardTopViewTime( long time )
            {
                _nameCardTopViewTime = time;
                Save();
            }

            public void Save()
            {
                Cute.Toolbox.SavedataManager.SetString( NAME_CARD_SAVE_KEY, _nameCardTopViewTime.ToString() );
            }

            public void Load()
            {
                // The stored text is parsed with long.Parse, which throws FormatException if the
                // stored string is not a whole number.
                _nameCardTopViewTime = long.Parse( Cute.Toolbox.SavedataManager.GetString( NAME_CARD_SAVE_KEY, DEFAULT_TIME ));
            }
        }

		/// <summary>
		/// アナウンスデータ
		/// </summary>
		public class AnnounceData
        {
            /// <summary>
            /// Number of announce slots. The two arrays and both loops depend on this count.
            /// </summary>
            private const int ANNOUNCE_MAX = 5;

            /// <summary>
            /// ホームで最後に表示したアナウンスID
            /// </summary>
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt announceIdHome = 0;
            /// <summary>
            /// ホームに張出中のアナウンス最終表示時刻
            /// </summary>
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt announceTimeHome = 0;


            /// <summary>
            /// アナウンスID
            /// </summary>
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt[] announceNo = new CodeStage.AntiCheat.ObscuredTypes.ObscuredInt[ANNOUNCE_MAX];
            /// <summary>
            /// 最終表示時刻
            /// </summary>
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt[] announceTime = new CodeStage.AntiCheat.ObscuredTypes.ObscuredInt[ANNOUNCE_MAX];

            public void Save()
            {
                Cute.Toolbox.SavedataManager.SetInt( "ANNOUNCE_ID_HOME", announceIdHome );
                Cute.Toolbox.SavedataManager.SetInt( "ANNOUNCE_TIME_HOME", announceTimeHome );
                for( int i = 0; i < ANNOUNCE_MAX; ++i )
                {
                    // Keys use a two-digit index. For example, slot 4 gives ANNOUNCE_NO_04 and
                    // ANNOUNCE_TIME_04. announceNo[i] and announceTime[i] are saved as a pair for
                    // the same slot.
                    var announceNoIndex   = string.Format( "ANNOUNCE_NO_{0:D2}", i );
                    var announceTimeIndex = string.Format( "ANNOUNCE_TIME_{0:D2}", i );
                    Cute.Toolbox.SavedataManager.SetInt( announceNoIndex, announceNo[i] );
                    Cute.Toolbox.SavedataManager.SetInt( announceTimeIndex, announceTime[i] );
                }

                Cute.Toolbox.SavedataManager.Save();
            }

            public void Load()
            {
                // Every key falls back to 0, so on a fresh install the home id, the home time and
                // all five slots read as 0.
                announceIdHome   = Cute.Toolbox.SavedataManager.GetInt( "ANNOUNCE_ID_HOME", 0 );
                announceTimeHome = Cute.Toolbox.SavedataManager.GetInt( "ANNOUNCE_TIME_HOME", 0 );
                for( int i = 0; i < ANNOUNCE_MAX; ++i )
                {
                    var announceNoIndex   = string.Format( "ANNOUNCE_NO_{0:D2}", i );
                    var announceTimeIndex = string.Format( "ANNOUNCE_TIME_{0:D2}", i );
                    announceNo[i]   = Cute.Toolbox.SavedataManager.GetInt( announceNoIndex, 0 );
                    announceTime[i] = Cute.Toolbox.SavedataManager.GetInt( announceTimeIndex, 0 );                
                }
            }
        }

        /// <summary>
        /// プレゼントの絞り込み種別 (PresentFilterData.FilterType)
        /// </summary>
        public static class PresentFilterType
        {
            /// <summary>
            /// Same value as FilterType.IDOL. An int field such as PresentFilterData.filterType can
            /// be compared with it without casting the enum.
            /// </summary>
            public const int Idol = 1;
        }
    }
}
