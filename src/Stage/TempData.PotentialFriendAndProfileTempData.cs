/*
 * Nested holder classes of the TempData singleton keep state for the potential list, the friend
 * list and messages, friend search, profile views, guest-setting supporters and room visits. Each
 * class is a passive store: public properties read and write private fields. Most of those fields
 * are CodeStage ObscuredInt, ObscuredString or ObscuredBool, which convert implicitly to and from
 * the plain types. No class calls another, and the only outside lookup is
 * Cute.Certification.ViewerId in ProfileTempData. Where a Reset method exists, the constructor
 * calls it, so a new object and a reset one hold the same defaults.
 */
using System.Collections.Generic;
using System;

using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	/// <summary>
	/// 遷移で使用する一時情報格納クラス
	/// </summary>
	public partial class TempData : SingletonMonoBehaviour<TempData>
	{
		//=============================================================================
        // PotentialTempData
        //=============================================================================
        public partial class PotentialTempData
        {
            /// <summary>
            /// Calling Reset here keeps a new object and a reset one identical; the field
            /// initializers further down repeat the same starting values.
            /// </summary>
            public PotentialTempData()
            {
                Reset();
            }

            /// <summary>
            /// Restores the list settings to their defaults. The attribute filter starts at 3,
            /// while the other filters, the sort, the order, the index selectors and the selected
            /// character go back to 0. The search falls back to idol name and the state to None.
            /// The two comparison references and the filtered list are set to null, so readers must
            /// expect a null list after a reset rather than an empty one.
            /// </summary>
            public void Reset()
            {
                _attributeFilterType = 3;
                _voiceFilterType = 0;
                _potentialFilterType = 0;
                _searchType = MemberPotential.eSearchType.IdolName;
                _sortType = 0;
                _orderType = 0;
                _heightIndex = 0;
                _ageIndex = 0;
                _birthIndex = 0;
                _bloodIndex = 0;
                _sizeBIndex = 0;
                _sizeWIndex = 0;
                _sizeHIndex = 0;
                _beforeMemberPotentialData = null;
                _afterMemberPotentialData = null;
                _potentialState = MemberPotential.ePotentialState.None;
                _selectedCharaIndex = 0;
                _filteredPotentialDataList = null;
            }

            public MemberPotential.ePotentialState potentialState {
                get { return _potentialState; }
                set { _potentialState = value; }
            }

            public ObscuredInt selectedCharaIndex {
                get { return _selectedCharaIndex; }
                set { _selectedCharaIndex = value; }
            }

            /// <summary>
            /// The setter stores the caller's list reference without copying it, so later changes
            /// made by the list's owner show through here. The value is null after Reset until
            /// something assigns it.
            /// </summary>
            public List<MemberPotentialManager.MemberPotentialData> filteredPotentialDataList {
                get { return _filteredPotentialDataList; }
                set { _filteredPotentialDataList = value; }
            }

            /// <summary>
            /// Together with afterMemberPotentialData this forms a before/after pair of
            /// MemberPotentialData references, and Reset clears both to null.
            /// </summary>
            public MemberPotentialManager.MemberPotentialData beforeMemberPotentialData {
                get { return _beforeMemberPotentialData; }
                set { _beforeMemberPotentialData = value; }
            }

            public MemberPotentialManager.MemberPotentialData afterMemberPotentialData {
                get { return _afterMemberPotentialData; }
                set { _afterMemberPotentialData = value; }
            }

            public ObscuredInt attributeFilterType {
                get { return _attributeFilterType; }
                set { _attributeFilterType = value; }
            }

            public ObscuredInt voiceFilterType {
                get { return _voiceFilterType; }
                set { _voiceFilterType = value; }
            }

            public ObscuredInt potentialFilterType {
                get { return _potentialFilterType; }
                set { _potentialFilterType = value; }
            }

            public MemberPotential.eSearchType searchType {
                get { return _searchType; }
                set { _searchType = value; }
            }

            public ObscuredInt sortType {
                get { return _sortType; }
                set { _sortType = value; }
            }

            public ObscuredInt orderType {
                get { return _orderType; }
                set { _orderType = value; }
            }

            /// <summary>
            /// The seven index properties from here to sizeHIndex each hold a plain int selection
            /// that starts at 0. No range is checked here, so whoever reads them must check their
            /// range.
            /// </summary>
            public ObscuredInt heightIndex {
                get { return _heightIndex; }
                set { _heightIndex = value; }
            }

            public ObscuredInt ageIndex {
                get { return _ageIndex; }
                set { _ageIndex = value; }
            }

            public ObscuredInt birthIndex {
                get { return _birthIndex; }
                set { _birthIndex = value; }
            }

            public ObscuredInt bloodIndex {
                get { return _bloodIndex; }
                set { _bloodIndex = value; }
            }

            public ObscuredInt sizeBIndex {
                get { return _sizeBIndex; }
                set { _sizeBIndex = value; }
            }

            public ObscuredInt sizeWIndex {
                get { return _sizeWIndex; }
                set { _sizeWIndex = value; }
            }

            public ObscuredInt sizeHIndex {
                get { return _sizeHIndex; }
                set { _sizeHIndex = value; }
            }

            MemberPotential.ePotentialState _potentialState = MemberPotential.ePotentialState.None;
            ObscuredInt _selectedCharaIndex = 0;
            /// <summary>
            /// This matches the value Reset assigns, and it is the only filter that starts at 3
            /// instead of 0.
            /// </summary>
            ObscuredInt _attributeFilterType = 3;
            ObscuredInt _voiceFilterType = 0;
            ObscuredInt _potentialFilterType = 0;
            ObscuredInt _sortType = 0;
            ObscuredInt _orderType = 0;
            ObscuredInt _heightIndex = 0;
            ObscuredInt _ageIndex = 0;
            ObscuredInt _birthIndex = 0;
            ObscuredInt _bloodIndex = 0;
            ObscuredInt _sizeBIndex = 0;
            ObscuredInt _sizeWIndex = 0;
            ObscuredInt _sizeHIndex = 0;
        }

        //=============================================================================
        // FriendTempData
        //=============================================================================
        public class FriendTempData
        {
			/// <summary>
			/// None is an alias of Unconnected, so the two compare equal at value 0, and a switch
			/// cannot list both as separate case labels.
			/// </summary>
			public enum eFriendType {
				Unconnected = 0,	// 未接続
				Friend = 1,			// フォロー中
				Applying = 2,		// 申請中
				ApprovalPending = 3,// 承認待ち
				Myself = 4,            // 自分
				None = Unconnected,
			}

            public FriendTempData()
            {
                Reset();
            }

            /// <summary>
            /// Clears the profile data to zero, empty strings and DateTime.MinValue, and sets the
            /// friend type back to Unconnected. Fields not named here keep their earlier values
            /// across a reset: emblemRank, the four supporter card slots and the public cardData
            /// field.
            /// </summary>
            public void Reset()
            {
                _viewer_id = 0;
                _name = string.Empty;
                _lastLoginTime = DateTime.MinValue;
                _userLevel = 0;
                _userComment = string.Empty;
                _createTime = DateTime.MinValue;
                _fan = 0;
                _producerRank = 0;
                _prp = 0;
                _friendTime = DateTime.MinValue;
                _applyTime = DateTime.MinValue;
				_friendType = TempData.FriendTempData.eFriendType.Unconnected;
                _albumNumber = 0;
                _storyNumber = 0;
                _debutClearNumber = 0;
                _debutFullComboNumber = 0;
                _regularClearNumber = 0;
                _regularFullComboNumber = 0;
                _proClearNumber = 0;
                _proFullComboNumber = 0;
                _masterClearNumber = 0;
                _masterFullComboNumber = 0;
                _masterPlusClearNumber = 0;
                _masterPlusFullComboNumber = 0;
                _emblemId = 0;
                _nameCardId = string.Empty;
            }

			public ObscuredInt viewer_id      { get { return _viewer_id; }      set { _viewer_id = value; } }
            public ObscuredString name          { get { return _name; }           set { _name = value; } }
            public DateTime lastLoginTime       { get { return _lastLoginTime; }  set { _lastLoginTime = value; } }
            public ObscuredInt userLevel        { get { return _userLevel; }      set { _userLevel = value; } }
            /// <summary>
            /// This is exposed as a plain string although its backing field is an ObscuredString,
            /// so the implicit conversion runs on every get and set.
            /// </summary>
            public string userComment           { get { return _userComment;      } set { _userComment = value; } }
            public DateTime createTime          { get { return _createTime; }     set { _createTime = value; } }
            public ObscuredInt fan              { get { return _fan; }            set { _fan = value; } }
            public ObscuredInt producerRank     { get { return _producerRank; }   set { _producerRank = value; } }
            public ObscuredInt prp              { get { return _prp; }            set { _prp = value; } }
            public DateTime friendTime          { get { return _friendTime; }     set { _friendTime = value; } }
            public DateTime applyTime           { get { return _applyTime; }      set { _applyTime = value; } }
			public eFriendType friendType		{ get { return _friendType; }     set { _friendType = value; } }
            public ObscuredInt albumNumber      { get { return _albumNumber; }    set { _albumNumber = value; } }
            public ObscuredInt storyNumber      { get { return _storyNumber; }    set { _storyNumber = value; } }
            public ObscuredInt debutClearNumber { get { return _debutClearNumber; }   set { _debutClearNumber = value; } }
            public ObscuredInt debutFullComboNumber { get { return _debutFullComboNumber; }   set { _debutFullComboNumber = value; } }
            public ObscuredInt regularClearNumber { get { return _regularClearNumber; } set { _regularClearNumber = value; } }
            public ObscuredInt regularFullComboNumber { get { return _regularFullComboNumber; } set { _regularFullComboNumber = value; } }
            public ObscuredInt proClearNumber   { get { return _proClearNumber; }   set { _proClearNumber = value; } }
            public ObscuredInt proFullComboNumber { get { return _proFullComboNumber; } set { _proFullComboNumber = value; } }
            public ObscuredInt masterClearNumber { get { return _masterClearNumber; } set { _masterClearNumber = value; } }
            public ObscuredInt masterFullComboNumber { get { return _masterFullComboNumber; } set { _masterFullComboNumber = value; } }
            public ObscuredInt masterPlusClearNumber { get { return _masterPlusClearNumber; } set { _masterPlusClearNumber = value; } }
            public ObscuredInt masterPlusFullComboNumber { get { return _masterPlusFullComboNumber; } set { _masterPlusFullComboNumber = value; } }
            public ObscuredInt emblemId { get { return _emblemId; } set { _emblemId = value; } }
            public ObscuredInt emblemRank { get { return _emblemRank; } set { _emblemRank = value; } }
            public ObscuredString nameCardId { get { return _nameCardId; } set { _nameCardId = value; } }
            /// <summary>
            /// A public field read and written directly by callers, kept apart from the
            /// per-attribute supporter slots below.
            /// </summary>
            public WorkCardData.CardData cardData;


            /// <summary>
            /// Stores a card in the slot for an attribute by subtracting 1 from the enum value, so
            /// values 1 to 4 map to slots 0 to 3. For example, a value of 2 lands in slot 1. A
            /// value of 0 or above 4 throws IndexOutOfRangeException.
            /// </summary>
            public void SetSupporterCardData(GameDefine.eAttributeType type, WorkCardData.CardData cardData)
            {
                _supporterCardData[(int)type - 1] = cardData;
            }

            /// <summary>
            /// Reads back the slot using the same value-minus-1 rule. A slot that was never set
            /// returns the array's default element.
            /// </summary>
            public WorkCardData.CardData  GetSupporterCardData(GameDefine.eAttributeType type)
            {
                return _supporterCardData[(int)type - 1];
            }

            ObscuredInt _viewer_id = 0;
            ObscuredString _name = string.Empty;
            DateTime _lastLoginTime = DateTime.MinValue;
            ObscuredInt _userLevel = 0;
            ObscuredString _userComment = string.Empty;
            DateTime _createTime = DateTime.MinValue;
            ObscuredInt _fan = 0;
            ObscuredInt _producerRank = 0;
            /// <summary>
            /// Four slots, one for each attribute value from 1 to 4, filled only through
            /// SetSupporterCardData.
            /// </summary>
            WorkCardData.CardData[] _supporterCardData = new WorkCardData.CardData[4];
            ObscuredInt _prp = 0;
            DateTime _friendTime = DateTime.MinValue;
            DateTime _applyTime = DateTime.MinValue;
			eFriendType _friendType = TempData.FriendTempData.eFriendType.Unconnected;
            ObscuredInt _albumNumber = 0;
            ObscuredInt _storyNumber = 0;
            ObscuredInt _debutClearNumber = 0;
            ObscuredInt _debutFullComboNumber = 0;
            ObscuredInt _regularClearNumber = 0;
            ObscuredInt _regularFullComboNumber = 0;
            ObscuredInt _proClearNumber = 0;
            ObscuredInt _proFullComboNumber = 0;
            ObscuredInt _masterClearNumber = 0;
            ObscuredInt _masterFullComboNumber = 0;
            ObscuredInt _masterPlusClearNumber = 0;
            ObscuredInt _masterPlusFullComboNumber = 0;
            ObscuredInt _emblemId = 0;
            ObscuredInt _emblemRank = 0;
            ObscuredString _nameCardId = string.Empty;
        }

        //=============================================================================
        // FriendMessageTempData
        //=============================================================================
        public class FriendMessageTempData
        {
            /// <summary>
            /// Assigns the same values as the field initializers; state is not touched and keeps
            /// its initializer value of 0.
            /// </summary>
            public FriendMessageTempData()
            {
                _mailId = 0;
                _viewerId = 0;
                _sendId = 0;
                _message = string.Empty;
                _createTime = DateTime.MinValue;
                _updateTime = DateTime.MinValue;
                _deleteTime = DateTime.MinValue;
            }

            public ObscuredInt mail_id     { get { return _mailId; }    set { _mailId = value; } }
            public ObscuredInt viewerId    { get { return _viewerId; }    set { _viewerId = value; } }
        	public ObscuredInt sendId      { get { return _sendId; }      set { _sendId = value; } }
        	public ObscuredString message  { get { return _message; }     set { _message = value; } }
            public ObscuredInt state       { get { return _state; }       set { _state = value; } }
        	public DateTime createTime     { get { return _createTime; }  set { _createTime = value; } }
        	public DateTime updateTime     { get { return _updateTime; }  set { _updateTime = value; } }
        	public DateTime deleteTime     { get { return _deleteTime; }  set { _deleteTime = value; } }

            ObscuredInt _mailId = 0;
            ObscuredInt _viewerId = 0;
            ObscuredInt _sendId = 0;
            ObscuredString _message = string.Empty;
            ObscuredInt _state = 0;
            DateTime _createTime = DateTime.MinValue;
            DateTime _updateTime = DateTime.MinValue;
            DateTime _deleteTime = DateTime.MinValue;
        }

        //=============================================================================
        // FriendTopTempData
        //=============================================================================
        public class FriendTopTempData
        {
            /// <summary>
            /// Sets the three counters to 0, which matches their initializers.
            /// </summary>
            public FriendTopTempData()
            {
                _newFriendCount = 0;
                _approvalPendingCount = 0;
                _commentCount = 0;
            }

            public ObscuredInt newFriendCount { get { return _newFriendCount; } set { _newFriendCount = value; } }
            public ObscuredInt approvalPendingCount { get { return _approvalPendingCount; } set { _approvalPendingCount = value; } }
            public ObscuredInt commentCount { get { return _commentCount; } set { _commentCount = value; } }
            ObscuredInt _newFriendCount = 0;
            ObscuredInt _approvalPendingCount = 0;
            ObscuredInt _commentCount = 0;
            /// <summary>
            /// A public plain int rather than an obscured value; the constructor does not set it,
            /// so it starts at the int default of 0.
            /// </summary>
            public int _nameCardCreatedFlag;
        }
		
        //=============================================================================
        // FriendSearchTempData
        //=============================================================================
		/**
		 * フレンド検索のポップアップにまつわる一時データクラス
		 */
		public class FriendSearchTempData {

			/// <summary>
			/// Both flags start false, so a new search popup state counts as neither returning from
			/// a profile nor having its result popup open.
			/// </summary>
			public FriendSearchTempData() {
				_isReturnFromProfile = false;
				_isSearchResultPoupOpen = false;
			}

			/// <summary>
			/// プロフィール画面から戻ってきているか
			/// </summary>
			public ObscuredBool isReturnFromProfile { 
				get { return _isReturnFromProfile; } 
				set { _isReturnFromProfile = value; }
			}

			/// <summary>
			/// 検索結果ポップアップが開いているか
			/// </summary>
			public ObscuredBool isSearchResultPoupOpen { 
				get { return _isSearchResultPoupOpen; } 
				set { _isSearchResultPoupOpen = value; }
			}

			ObscuredBool _isReturnFromProfile = false;
			ObscuredBool _isSearchResultPoupOpen = false;
		}

        //=============================================================================
        // ProfileTempData
        //=============================================================================
        public class ProfileTempData
        {
            public ProfileTempData()
            {
                _viewerId = 0;
                _retunViewId = StageSceneDefine.eViewId.Menu;
            }

            /// <summary>
            /// Records which profile to show and which view to return to. A viewerId of 0, the
            /// default, is replaced by the signed-in viewer: SetProfile(view) stores
            /// Cute.Certification.ViewerId, while SetProfile(view, 12345) stores 12345.
            /// </summary>
            public void SetProfile(StageSceneDefine.eViewId retunViewId, int viewerId = 0)
            {
                if (viewerId == 0) {
                    _viewerId = Cute.Certification.ViewerId;
                } else {
                    _viewerId = viewerId;
                }
                _retunViewId = retunViewId;
            }

            /// <summary>
            /// Compares the stored id with Cute.Certification.ViewerId at call time, not at
            /// SetProfile time. The bool result converts implicitly to ObscuredBool.
            /// </summary>
            public ObscuredBool IsMyself()
            {
                if (_viewerId == Cute.Certification.ViewerId) {
                    return true;
                } else {
                    return false;
                }
            }

            /// <summary>
            /// The private setters leave SetProfile as the only way for outside code to change the
            /// viewer id and the return view.
            /// </summary>
            public ObscuredInt viewerId { get {return _viewerId;} private set{_viewerId = value;} }

            public StageSceneDefine.eViewId retunViewId { get {return _retunViewId;} private set{_retunViewId = value;} }

            /// <summary>
            /// This has no initializer, so it holds the enum's zero value until a caller sets it.
            /// </summary>
            public Profile.eProfileType openProfileType { get {return _openProfileType;} set{_openProfileType = value;} }
            Profile.eProfileType _openProfileType;
            ObscuredInt _viewerId = 0;
            StageSceneDefine.eViewId _retunViewId = StageSceneDefine.eViewId.Menu;
        }

        //=============================================================================
        // ProfileGuestSettingTempData
        //=============================================================================
        public class ProfileGuestSettingTempData
        {
            public ProfileGuestSettingTempData()
            {
            }

            public ObscuredInt leaderSerialId { get{return _leaderSerialId;} set{_leaderSerialId = value;} }
            /// <summary>
            /// Uses the same index rule as the friend supporter slots: attribute value minus 1, so
            /// 1 to 4 map to slots 0 to 3 and any other value throws IndexOutOfRangeException. The
            /// int converts to ObscuredInt on store and back on read.
            /// </summary>
            public void SetSupportSerialId(GameDefine.eAttributeType attribute, int serialId){_supporterSerialId[(int)attribute - 1] = serialId;}
            public int GetSupportSerialId(GameDefine.eAttributeType attribute){return _supporterSerialId[(int)attribute - 1];}
            ObscuredInt _leaderSerialId = 0;
            /// <summary>
            /// Four supporter serial slots, one per attribute value from 1 to 4, all starting at 0.
            /// </summary>
            ObscuredInt[] _supporterSerialId = { 0, 0, 0, 0 };
        }

        //=============================================================================
        // ProfileDetailTempData
        //=============================================================================
        public class ProfileDetailTempData
        {
            public ProfileDetailTempData()
            {
                _cardId = 0;
            }

            /// <summary>
            /// Because the cardId setter is private, this method is the only way for outside code
            /// to change the stored card id.
            /// </summary>
            public void SetCardId(int id){_cardId = id;}

            public ObscuredInt cardId{get{return _cardId;} private set{_cardId = value;}}


            ObscuredInt _cardId = 0;
        }

        public partial class RoomTempData
        {
            /// <summary>
            /// Constant texts for the scene name Room and a key text value.
            /// </summary>
            const string ROOM_SCENE_NAME = "Room";
            const string VALUE_TEXT = "value";
            /// <summary>
            /// Maps an int key to a ParameterString. Nothing in this block creates it, so it stays
            /// null until assigned.
            /// </summary>
            Dictionary<int, ParameterString> _effectArray;

            ObscuredInt _otherViewerID;
            ObscuredString _name;
            ObscuredInt _leaderCardId;
            ObscuredInt _leaderCardLevel;
            ObscuredInt _leaderCardStep;
            ObscuredInt _producerRank;
            ObscuredInt _emblemId;
            ObscuredInt _emblemRank;

            ObscuredInt _likedCount;
            ObscuredBool _todayLikedFlag;

            /// <summary>
            /// A flag paired with the live parameter array below; the array itself stays null until
            /// something assigns it.
            /// </summary>
            ObscuredBool _isSetLiveParameter;
            LiveParameter[] _liveParameterArray;

            /// <summary>
            /// Holds the random-visit flag and the number of the next room to enter, both set by
            /// callers.
            /// </summary>
            ObscuredBool _isRandomVisit;
            ObscuredInt _nextEnterRoomNo;

            eRoomUseNewProcState _roomUseMultiAnimeProcState;
        }
      }
  }
