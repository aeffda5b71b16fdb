/*
 * Tracks which room-scene asset bundles and sound files are loaded, in two stages. Callers first
 * queue (type, id, level) requests per download type. LoadExec then commits the queue into
 * reference-counted entries and downloads only entries not already held. PreLoadExec builds the
 * queue for a whole room from room, work and temp data, then calls LoadExec. Remove calls only
 * lower reference counts, and UnLoadExec later releases entries whose count reached zero. While
 * _isRunning is set, queuing, decrements and UnLoadExec do nothing; GetAssetBundleName turns each
 * entry into the file name handed to ResourcesManager.
 */
using System;
using System.Collections.Generic;

namespace Stage
{
	public class RoomResourceDownloadManager : SingletonMonoBehaviour<RoomResourceDownloadManager>
	{
		/// <summary>
		/// A committed entry. reference counts how many committed requests share this id and level;
		/// id or level is -1 when a type does not use it.
		/// </summary>
		public struct DOWNLOAD_PARAM
		{
			public int id;

			public int level;

			public int reference;
		}

		/// <summary>
		/// A pending request queued by AddDownLoadResource. It is not reference counted until
		/// LoadExec folds it into the committed list.
		/// </summary>
		public struct NOW_DOWNLOAD_PARAM
		{
			public int id;

			public int level;
		}

		/// <summary>
		/// Each value before MAX selects a file name pattern in GetAssetBundleName. The values are
		/// used as dictionary keys for both the pending queue and the committed lists.
		/// </summary>
		public enum eDownloadType
		{
			COMMON,
			CARD,
			ITEM,
			ROOM_ITEM,
			ROOM_ITEM_EFFECT,
			CHARACTER,
			CHARACTER_VOICE,
			CHARACTER_VOICE_SINGLE,
			CHARACTER_VOICE_SPLIT,
			CARD_VOICE,
			DELIVERY_BOX,
			MUSIC_JACKET,
			MUSIC_IQUALIZER,
			BG,
			BG_ANIME,
			BG_ANIME_SE,
			MUSIC,
			MUSIC_SCORE,
			SE,
			SE_SPLIT_COMMON,
			SE_SPLIT_ANIME,
			FL_ICON_BOX,
			FL_ICON_PRESENT,
			FL_LEVEL_UP,
			FL_SOUND_NEW,
			FL_ICON_TICKET,
			SPINE_ANIMATION,
			TUTORIAL_TEXTURE,
			TUTORIAL_TOUCH_ICON,
			ITEM_THUMBNAIL,
			GIFT,
			CHARA_BASE,
			CARD_SE,
			FL_LIVE_RESULT_HEART_MAX_FLOWER,
			FL_LIVE_RESULT_HEART_MAX_HEART,
			FL_LIVE_RESULT_HEART_MAX_MAIN,
			FL_LIVE_RESULT_HEART_MAX_TITLE,
			GUEST_CHARACTER,
			/// <summary>
			/// MAX is 38, the number of real types; UnLoadAllExec loops over exactly that range.
			/// </summary>
			MAX
		}

		private enum eTutorialLiveDataId
		{
			EVO_REVO_GENERATION = 5004,
			HAPPYx2_DAYS = 5005,
			OVER = 5008
		}

		private const int ITEM_ID_FRIEND_POINT = 99999;

		/// <summary>
		/// Indexed by the id of a COMMON request, so COMMON ids must be 0 or 1; PreLoadExec queues
		/// both.
		/// </summary>
		private string[] COMMON_ASSET = new string[2]
		{
			"atlas_room_common.unity3d",
			"room_spine_common.unity3d"
		};

		/// <summary>
		/// Queued as ROOM_ITEM_EFFECT ids, giving names such as room_spine_effect_0001.unity3d.
		/// </summary>
		private int[] SPINE_EFFECT_ASSET_ID = new int[3] { 1, 2, 3 };

		/// <summary>
		/// Cast to int for MUSIC_JACKET ids, so 5004 becomes jacket_5004.unity3d.
		/// </summary>
		private eTutorialLiveDataId[] TUTORIAL_JACKET_ID = new eTutorialLiveDataId[3]
		{
			eTutorialLiveDataId.EVO_REVO_GENERATION,
			eTutorialLiveDataId.HAPPYx2_DAYS,
			eTutorialLiveDataId.OVER
		};

		/// <summary>
		/// Set from the start of LoadExec until its download finishes. During that window the add,
		/// remove and unload paths return early, so the queue and counts cannot change mid-commit.
		/// </summary>
		private bool _isRunning;

		private MasterDataManager _masterDataManager;

		private MasterRoomItemDetail _masterRoomItemDetail;

		private MasterRoomItemAnime _masterRoomItemAnime;

		/// <summary>
		/// Committed entries per type, each with a reference count. Entries stay here after their
		/// count drops to zero, until UnLoadExec removes them.
		/// </summary>
		private Dictionary<eDownloadType, List<DOWNLOAD_PARAM>> _downloadListDictionary = new Dictionary<eDownloadType, List<DOWNLOAD_PARAM>>();
		/// <summary>
		/// Pending requests per type. Duplicates are allowed, and each duplicate adds one reference
		/// when committed. The whole queue is cleared only when LoadExec completes.
		/// </summary>
		private Dictionary<eDownloadType, List<NOW_DOWNLOAD_PARAM>> _nowDownloadListDictionary = new Dictionary<eDownloadType, List<NOW_DOWNLOAD_PARAM>>();

		/// <summary>
		/// Maps a GIFT request id to its precomputed file name. Keys are assigned in insertion
		/// order (0, 1, 2, ...), and nothing here removes them.
		/// </summary>
		private Dictionary<int, string> _giftFileNameTable = new Dictionary<int, string>();

		public Dictionary<eDownloadType, List<DOWNLOAD_PARAM>> downloadListDictionary
		{
			get
			{
				return _downloadListDictionary;
			}
		}

		public Dictionary<eDownloadType, List<NOW_DOWNLOAD_PARAM>> nowDownloadListDictionary
		{
			get
			{
				return _nowDownloadListDictionary;
			}
		}

		public bool isRunning
		{
			get
			{
				return _isRunning;
			}
		}

		/// <summary>
		/// The master tables are cached only when a MasterDataManager instance exists; otherwise
		/// these fields stay null.
		/// </summary>
		private void Awake()
		{
			if (!SingletonMonoBehaviour<MasterDataManager>.IsInstanceEmpty())
			{
				_masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
				_masterRoomItemDetail = _masterDataManager.masterRoomItemDetail;
				_masterRoomItemAnime = _masterDataManager.masterRoomItemAnime;
			}
		}

		/// <summary>
		/// Builds the complete request queue for entering a room view, then commits it with
		/// LoadExec. When the load finishes, the scene load starts.
		/// </summary>
		public void PreLoadExec()
		{
			RoomDataManager roomInfo = RoomSingleton<RoomDataManager>.instance;
			WorkRoomData roomData = SingletonMonoBehaviour<WorkDataManager>.instance.roomData;
			for (int i = 0; i < COMMON_ASSET.Length; i++)
			{
				AddDownLoadResource(eDownloadType.COMMON, i);
			}
			// The time zone must be set before the room item calls below, because BgTheme items
			// choose their background parameters and build level from it.
			RoomSingleton<RoomDataManager>.instance.timeZone = TimeUtil.GetTimeZone(true);
			// The background, wall and floor are queued at the default level 1.
			AddDownLoadRoomItemResource(roomInfo.bgData._itemID);
			AddDownLoadRoomItemResource(roomInfo.wallData._itemID);
			AddDownLoadRoomItemResource(roomInfo.floorData._itemID);
			// Queues room_spine_anim_spcate9100.unity3d unconditionally.
			AddDownLoadResource(eDownloadType.SPINE_ANIMATION, 9100);
			// When SE loading is allowed, only one SE variant is queued: the common split file
			// when the new SE system is on, or the single combined file otherwise.
			if (RoomUtil.IsSeLoad())
			{
				if (roomData.isSeNew)
				{
					AddDownLoadResource(eDownloadType.SE_SPLIT_COMMON);
				}
				else
				{
					AddDownLoadResource(eDownloadType.SE);
				}
			}
			// Decides whether a legacy item effect plays a comment. Effect 56 succeeds with a
			// chance of effectValue percent (for example, 30 passes when Random.Range(0, 100)
			// returns 0 to 29), and every other effect fails.
			Func<int, int, bool> commentPlayCheck = delegate(int effectId, int effectValue)
			{
				switch (effectId)
				{
				case 56:
					return UnityEngine.Random.Range(0, 100) < effectValue;
				default:
					return false;
				}
			};
			// Returns commentPlayNum distinct numbers from 1..commentMax in ascending order, or
			// null when commentId is -1. For example, max 5 and playNum 2 start from [1,2,3,4,5],
			// and three random removals leave something like [2,4]. When playNum is at least max,
			// the full list is returned.
			Func<int, int, int, List<int>> playNumList = delegate(int commentId, int commentMax, int commentPlayNum)
			{
				if (commentId != -1)
				{
					List<int> list = new List<int>();
					for (int j = 0; j < commentMax; j++)
					{
						list.Add(j + 1);
					}
					while (list.Count > commentPlayNum)
					{
						list.RemoveAt(UnityEngine.Random.Range(0, list.Count));
					}
					return list;
				}
				return null;
			};
			// characterCount starts with the placed cards. It grows with desk items and added
			// characters, and later with each producer that gets a comment, so it can be checked
			// against the cap of 7.
			int characterCount = roomInfo.cardIDList.Count;
			Dictionary<int, RoomWorkTempItemSetData> setData = RoomSingleton<RoomDataManager>.instance.setData;
			RoomWorkTempItemSetData[] setDataArray = new RoomWorkTempItemSetData[setData.Count];
			setData.Values.CopyTo(setDataArray, 0);
			List<int> producerIndexList = new List<int>();
			HashSet<int> producerIndexSet = new HashSet<int>();
			HashSet<int> itemIdSet = new HashSet<int>();
			// This first pass only counts. It collects the distinct item ids for the add-character
			// manager and records the array indices of Producer items, which are kept as a set for
			// lookups and as a list for random removal by position.
			for (int j = 0; j < setDataArray.Length; j++)
			{
				RoomWorkTempItemSetData itemSetData = setDataArray[j];
				int itemID = itemSetData._itemID;
				RoomDefine.eItemFuncType funcType = RoomUtil.MasterToFuncType(itemSetData._masterItem);
				if (!itemIdSet.Contains(itemID))
				{
					itemIdSet.Add(itemID);
				}
				if (funcType == RoomDefine.eItemFuncType.ChihiroDesk)
				{
					characterCount++;
				}
				else if (funcType == RoomDefine.eItemFuncType.Producer)
				{
					producerIndexSet.Add(j);
					producerIndexList.Add(j);
				}
			}
			RoomAddCharacterManager roomAddCharacterManager = null;
			// Added characters exist only in the Room_Mine and Room_Other views. Their count is
			// included before the cap so that producers are trimmed to make room for them.
			if (IsAddCharacterEnable())
			{
				roomAddCharacterManager = RoomSingleton<RoomCharacterManager>.instance.addCharacterManager;
				roomAddCharacterManager.Init(itemIdSet);
				if (roomAddCharacterManager.IsAddCharacter())
				{
					characterCount += roomAddCharacterManager.GetAddCharacterCount();
				}
			}
			// Randomly drops producers until characters plus producers fit in 7. For example, 5
			// cards, 1 desk and 3 producers give 9, so overCount is 2 and one producer survives.
			if (characterCount + producerIndexSet.Count > 7)
			{
				int overCount = characterCount + producerIndexSet.Count - 7;
				for (int k = 0; k < overCount; k++)
				{
					int removeIndex = UnityEngine.Random.Range(0, producerIndexSet.Count);
					int removeItem = producerIndexList[removeIndex];
					producerIndexSet.Remove(removeItem);
					producerIndexList.RemoveAt(removeIndex);
				}
			}
			// Every placed item is queued at its own level; only the surviving producers go on to
			// the voice logic.
			for (int j = 0; j < setDataArray.Length; j++)
			{
				RoomWorkTempItemSetData itemSetData = setDataArray[j];
				AddDownLoadRoomItemResource(itemSetData._itemID, itemSetData._level);
				if (!producerIndexSet.Contains(j))
				{
					continue;
				}
				// Skips further producers once the count reaches 7, because each producer that
				// gets a comment below adds one to characterCount.
				if (characterCount >= 7)
				{
					continue;
				}
				MasterRoomItemExtension masterRoomItemExtension = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItemExtension;
				// Extension voice text data takes precedence. When it is absent, the item's own
				// effect fields decide through commentPlayCheck, and version stays Vesion1.
				MasterRoomItemExtension.RoomItemExtensionVoiceText itemMain = ((masterRoomItemExtension != null) ? masterRoomItemExtension.GetItemMain<MasterRoomItemExtension.RoomItemExtensionVoiceText>(itemSetData._itemID) : null);
				List<int> playList = null;
				int commentId = -1;
				MasterRoomItemExtension.RoomItemExtensionVoiceText.eVersion version = MasterRoomItemExtension.RoomItemExtensionVoiceText.eVersion.Vesion1;
				if (itemMain != null)
				{
					// Version 1 plays a random subset of comments; version 2 plays one random
					// comment number in 1..cardCommentMax. commentId is taken from the extension
					// even when the probability roll applies no playList.
					if (UnityEngine.Random.Range(0, 100) < itemMain.probability)
					{
						version = (MasterRoomItemExtension.RoomItemExtensionVoiceText.eVersion)(int)itemMain.version;
						switch (version)
						{
						case MasterRoomItemExtension.RoomItemExtensionVoiceText.eVersion.Vesion1:
							playList = playNumList(itemMain.cardCommentID, itemMain.cardCommentMax, itemMain.cardCommentPlayNum);
							break;
						case MasterRoomItemExtension.RoomItemExtensionVoiceText.eVersion.Vesion2:
							if (itemMain.cardCommentID != -1)
							{
								playList = new List<int>();
								playList.Add(UnityEngine.Random.Range(1, itemMain.cardCommentMax + 1));
							}
							break;
						}
						commentId = itemMain.cardCommentID;
					}
				}
				else if (commentPlayCheck(itemSetData._masterItem.effectID1, itemSetData._masterDetail.effectValue1) || commentPlayCheck(itemSetData._masterItem.effectID2, itemSetData._masterDetail.effectValue2) || commentPlayCheck(itemSetData._masterItem.effectID3, itemSetData._masterDetail.effectValue3))
				{
					// This legacy path uses the same subset selection as version 1, so its voices
					// are queued as CHARACTER_VOICE_SINGLE.
					playList = playNumList(itemSetData._masterItem.cardCommentID, itemSetData._masterItem.cardCommentMax, itemSetData._masterItem.cardCommentPlayNum);
					commentId = itemSetData._masterItem.cardCommentID;
				}
				// A producer that speaks records its chosen comment numbers for the room and
				// counts as one more character. For an unhandled version value, the recorded list
				// is null and no voice is queued.
				if (commentId != -1)
				{
					roomInfo.voiceItemDic[itemSetData._itemID] = playList;
					characterCount++;
					switch (version)
					{
					case MasterRoomItemExtension.RoomItemExtensionVoiceText.eVersion.Vesion1:
						for (int l = 0; l < playList.Count; l++)
						{
							AddDownLoadResource(eDownloadType.CHARACTER_VOICE_SINGLE, commentId, playList[l]);
						}
						break;
					case MasterRoomItemExtension.RoomItemExtensionVoiceText.eVersion.Vesion2:
						for (int m = 0; m < playList.Count; m++)
						{
							AddDownLoadResource(eDownloadType.CHARACTER_VOICE_SPLIT, commentId, playList[m]);
						}
						break;
					}
				}
			}
			MasterCardComments masterCardComments = _masterDataManager.masterCardComments;
			List<RoomCharacterData> cardIDList = roomInfo.cardIDList;
			// Entries whose card id is not positive are skipped entirely, so no spine or voice is
			// queued for them.
			for (int j = 0, count = cardIDList.Count; j < count; j++)
			{
				int cardId = cardIDList[j].GetCardId();
				if (cardId <= 0)
				{
					continue;
				}
				AddDownLoadResource(eDownloadType.CHARACTER, cardId);
				ulong key = masterCardComments.GetKey(cardId, 2, 1);
				MasterCardComments.CardComments cardComments = masterCardComments.Get(key);
				// When the card's own comment entry has voice, both the card voice and the
				// character voice are queued. Otherwise only the character voice is checked, and
				// it is queued when that character has any voice.
				if (cardComments.isVoice && RoomUtil.IsVoiceLoad())
				{
					AddDownLoadResource(eDownloadType.CARD_VOICE, cardId);
					AddDownLoadResource(eDownloadType.CHARACTER_VOICE, cardIDList[j].GetCharaId());
					continue;
				}
				bool isVoice = masterCardComments.IsVoice(cardIDList[j].GetCharaId());
				if (isVoice && RoomUtil.IsVoiceLoad())
				{
					AddDownLoadResource(eDownloadType.CHARACTER_VOICE, cardIDList[j].GetCharaId());
				}
			}
			// roomAddCharacterManager is non-null here because IsAddCharacterEnable is evaluated
			// first, and it was assigned under the same condition above.
			if (IsAddCharacterEnable() && roomAddCharacterManager.IsAddCharacter())
			{
				for (int j = 0; j < roomAddCharacterManager.GetAddCharacterCount(); j++)
				{
					RoomAddCharacterData data = roomAddCharacterManager.GetData(j);
					MasterRoomGuestCharacter.RoomGuestCharacter master = data.master;
					AddDownLoadResource(eDownloadType.GUEST_CHARACTER, master.guestId);
					if ((bool)master.isVoiceLoad && RoomUtil.IsVoiceLoad())
					{
						AddDownLoadResource(eDownloadType.CHARACTER_VOICE_SPLIT, master.cardCommentId, data.loadVoiceId);
					}
				}
			}
			// Queues effects 1 to 3; effect 4 is added only with the present icon below.
			for (int j = 0; j < SPINE_EFFECT_ASSET_ID.Length; j++)
			{
				AddDownLoadResource(eDownloadType.ROOM_ITEM_EFFECT, SPINE_EFFECT_ASSET_ID[j]);
			}
			// This value equals ITEM_ID_FRIEND_POINT and gives item_99999_s.unity3d.
			AddDownLoadResource(eDownloadType.ITEM, 99999);
			// In the player's own room, each liked user's leader card and small emblem are queued.
			// Emblems go through EmblemDownloadManager, whose asset names LoadExec merges into the
			// same download.
			if (SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId() == StageSceneDefine.eViewId.Room_Mine)
			{
				List<WorkRoomLikedUserInfo> likedUserInfoList = roomData.likedUserInfoList;
				EmblemDownloadManager emblemDownloadManager = SingletonMonoBehaviour<EmblemDownloadManager>.instance;
				emblemDownloadManager.prepareLoad(EmblemDefine.IconSize.Size_S);
				if (likedUserInfoList != null && likedUserInfoList.Count != 0)
				{
					int likedIndex = 0;
					int likedCount = likedUserInfoList.Count;
					while (likedIndex < likedCount)
					{
						AddDownLoadResource(eDownloadType.CARD, likedUserInfoList[likedIndex].leader_card_id);
						emblemDownloadManager.AddLoadEmblem(likedUserInfoList[likedIndex].emblem_id, EmblemDefine.IconSize.Size_S);
						likedIndex++;
					}
				}
				AddDownLoadResource(eDownloadType.FL_SOUND_NEW);
				AddDownLoadResource(eDownloadType.FL_ICON_TICKET);
				AddDownLoadResource(eDownloadType.FL_ICON_BOX);
				AddDownLoadResource(eDownloadType.FL_LEVEL_UP);
				AddDownLoadResource(eDownloadType.DELIVERY_BOX, 0);
				AddDownLoadResource(eDownloadType.MUSIC_IQUALIZER, 0);
				AddDownLoadResource(eDownloadType.TUTORIAL_TOUCH_ICON, 0);
				// The present icon and effect 4 are queued only while a present can be received.
				if (roomInfo.roomIdolPresent.IsReceivePossibility(false))
				{
					AddDownLoadResource(eDownloadType.FL_ICON_PRESENT);
					AddDownLoadResource(eDownloadType.ROOM_ITEM_EFFECT, 4);
				}
			}
			// When visiting another room, the owner's leader card and emblem come from TempData
			// instead.
			if (SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId() == StageSceneDefine.eViewId.Room_Other)
			{
				AddDownLoadResource(eDownloadType.CARD, SingletonMonoBehaviour<TempData>.instance.roomTemp.leaderCardId);
				EmblemDownloadManager emblemDownloadManager = SingletonMonoBehaviour<EmblemDownloadManager>.instance;
				emblemDownloadManager.prepareLoad(EmblemDefine.IconSize.Size_S);
				emblemDownloadManager.AddLoadEmblem(SingletonMonoBehaviour<TempData>.instance.roomTemp.emblemId, EmblemDefine.IconSize.Size_S);
			}
			if (SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId() == StageSceneDefine.eViewId.Room_Tutorial)
			{
				for (int j = 0; j < TUTORIAL_JACKET_ID.Length; j++)
				{
					AddDownLoadResource(eDownloadType.MUSIC_JACKET, (int)TUTORIAL_JACKET_ID[j]);
				}
				AddDownLoadResource(eDownloadType.DELIVERY_BOX, 0);
				HashSet<int> textureIndexSet = new HashSet<int>();
				// Negative indices are skipped and repeats are queued once. For example, index 3
				// gives tutorial_individual_tutorial_20001_03.unity3d.
				for (int j = 0; j < RoomDefine.TUTORIAL_TEXTURE_INDEX_TABLE.Length; j++)
				{
					int textureIndex = RoomDefine.TUTORIAL_TEXTURE_INDEX_TABLE[j];
					if (textureIndex >= 0 && !textureIndexSet.Contains(textureIndex))
					{
						textureIndexSet.Add(textureIndex);
						AddDownLoadResource(eDownloadType.TUTORIAL_TEXTURE, 20001, textureIndex);
					}
				}
			}
			// Commits everything queued above in one download; SceneManager.StartLoad runs only
			// after that download completes.
			LoadExec(delegate
			{
				SingletonMonoBehaviour<SceneManager>.instance.StartLoad();
			});
		}

		/// <summary>
		/// Queues everything one placed room item needs. The id is first resolved through
		/// RoomUtil's change-item lookup, and Transparent items queue nothing. Calls made while a
		/// load is running are ignored.
		/// </summary>
		public void AddDownLoadRoomItemResource(int id, int level = 1)
		{
			if (_isRunning)
			{
				return;
			}
			WorkRoomData roomData = SingletonMonoBehaviour<WorkDataManager>.instance.roomData;
			MasterRoomItem.RoomItem roomItemConsiderationChangeItem = RoomUtil.GetRoomItemConsiderationChangeItem(id);
			RoomDefine.eItemFuncType funcType = RoomUtil.MasterToFuncType(roomItemConsiderationChangeItem);
			if (funcType != RoomDefine.eItemFuncType.Transparent)
			{
				// The detail row for this id and level leads to the animation row. Without a
				// detail row there is no animation, so only the item bundle is queued.
				MasterRoomItemDetail.RoomItemDetail dataFromIdLevel = _masterRoomItemDetail.GetDataFromIdLevel(roomItemConsiderationChangeItem.id, level);
				MasterRoomItemAnime.RoomItemAnime roomItemAnime = ((dataFromIdLevel != null) ? _masterRoomItemAnime.GetDataFromAnimeId(dataFromIdLevel.animeId, 0) : null);
				RoomDefine.eItemType type = roomItemConsiderationChangeItem.type;
				// A BgTheme item picks the background parameter for the current time zone. Its
				// ROOM_ITEM build bundle uses level 1, 2 or 3 for day, evening or night, or is
				// skipped when IsHideBuild is true (build id 0).
				if (type == RoomDefine.eItemType.BgTheme)
				{
					switch (RoomSingleton<RoomDataManager>.instance.timeZone)
					{
					case TimeUtil.eTimeZone.DayTime:
						AddDownloadResourceBg(roomItemConsiderationChangeItem.id, roomItemConsiderationChangeItem.bgParam1, (int)RoomSingleton<RoomDataManager>.instance.timeZone, roomItemConsiderationChangeItem.IsHideBuild() ? 0 : 1);
						break;
					case TimeUtil.eTimeZone.Evening:
						AddDownloadResourceBg(roomItemConsiderationChangeItem.id, roomItemConsiderationChangeItem.bgParam2, (int)RoomSingleton<RoomDataManager>.instance.timeZone, roomItemConsiderationChangeItem.IsHideBuild() ? 0 : 2);
						break;
					case TimeUtil.eTimeZone.Night:
						AddDownloadResourceBg(roomItemConsiderationChangeItem.id, roomItemConsiderationChangeItem.bgParam3, (int)RoomSingleton<RoomDataManager>.instance.timeZone, roomItemConsiderationChangeItem.IsHideBuild() ? 0 : 3);
						break;
					}
				}
				else
				{
					AddDownLoadResource(eDownloadType.ROOM_ITEM, roomItemConsiderationChangeItem.id, level);
					if (roomItemAnime != null)
					{
						if (RoomUtil.IsSpineAnimationLoad(roomItemAnime.playAnimeId))
						{
							AddDownLoadResource(eDownloadType.SPINE_ANIMATION, roomItemAnime.playAnimeId);
						}
						// The per-item SE split file is needed only under the new SE system and
						// when the animation has a sound type.
						if (roomData.isSeNew && roomItemAnime.seType > 0)
						{
							AddDownLoadResource(eDownloadType.SE_SPLIT_ANIME, roomItemAnime.seLoadNo);
						}
					}
				}
			}
		}

		/// <summary>
		/// Mirrors AddDownLoadRoomItemResource, but lowers reference counts instead of queuing. It
		/// differs in one way: spine animation counts are lowered only when isSpineNewSystem is
		/// set.
		/// </summary>
		public void RemoveDownLoadRoomItemResource(int id, int level)
		{
			if (_isRunning)
			{
				return;
			}
			MasterRoomItem.RoomItem roomItemConsiderationChangeItem = RoomUtil.GetRoomItemConsiderationChangeItem(id);
			RoomDefine.eItemFuncType funcType = RoomUtil.MasterToFuncType(roomItemConsiderationChangeItem);
			if (funcType != RoomDefine.eItemFuncType.Transparent)
			{
				MasterRoomItemDetail.RoomItemDetail dataFromIdLevel = _masterRoomItemDetail.GetDataFromIdLevel(roomItemConsiderationChangeItem.id, level);
				MasterRoomItemAnime.RoomItemAnime roomItemAnime = ((dataFromIdLevel != null) ? _masterRoomItemAnime.GetDataFromAnimeId(dataFromIdLevel.animeId, 0) : null);
				WorkRoomData roomData = SingletonMonoBehaviour<WorkDataManager>.instance.roomData;
				RoomDefine.eItemType type = roomItemConsiderationChangeItem.type;
				if (type == RoomDefine.eItemType.BgTheme)
				{
					switch (RoomSingleton<RoomDataManager>.instance.timeZone)
					{
					case TimeUtil.eTimeZone.DayTime:
						RemoveDownloadResourceBg(roomItemConsiderationChangeItem.id, roomItemConsiderationChangeItem.bgParam1, (int)RoomSingleton<RoomDataManager>.instance.timeZone, roomItemConsiderationChangeItem.IsHideBuild() ? 0 : 1);
						break;
					case TimeUtil.eTimeZone.Evening:
						RemoveDownloadResourceBg(roomItemConsiderationChangeItem.id, roomItemConsiderationChangeItem.bgParam2, (int)RoomSingleton<RoomDataManager>.instance.timeZone, roomItemConsiderationChangeItem.IsHideBuild() ? 0 : 2);
						break;
					case TimeUtil.eTimeZone.Night:
						RemoveDownloadResourceBg(roomItemConsiderationChangeItem.id, roomItemConsiderationChangeItem.bgParam3, (int)RoomSingleton<RoomDataManager>.instance.timeZone, roomItemConsiderationChangeItem.IsHideBuild() ? 0 : 3);
						break;
					}
				}
				else
				{
					RemoveDownLoadResource(eDownloadType.ROOM_ITEM, roomItemConsiderationChangeItem.id, level);
					if (roomItemAnime != null)
					{
						if (roomData.isSpineNewSystem && RoomUtil.IsSpineAnimationLoad(roomItemAnime.playAnimeId))
						{
							RemoveDownLoadResource(eDownloadType.SPINE_ANIMATION, roomItemAnime.playAnimeId);
						}
						if (roomData.isSeNew && roomItemAnime.seType > 0)
						{
							RemoveDownLoadResource(eDownloadType.SE_SPLIT_ANIME, roomItemAnime.seLoadNo);
						}
					}
				}
			}
		}

		/// <summary>
		/// True whenever any type key exists in the pending queue. Because the queue is cleared
		/// only when LoadExec completes, this covers both queued requests and a load in progress.
		/// </summary>
		public bool IsDownloadResource()
		{
			return _nowDownloadListDictionary.Count == 0 ? false : true;
		}

		/// <summary>
		/// Appends a pending request; nothing is downloaded until LoadExec. The same id and level
		/// may be queued repeatedly, and each copy becomes one extra reference.
		/// </summary>
		public void AddDownLoadResource(eDownloadType downloadType, int id = -1, int level = -1)
		{
			if (!_isRunning)
			{
				if (!_nowDownloadListDictionary.ContainsKey(downloadType))
				{
					_nowDownloadListDictionary.Add(downloadType, new List<NOW_DOWNLOAD_PARAM>());
				}
				NOW_DOWNLOAD_PARAM item = default(NOW_DOWNLOAD_PARAM);
				item.id = id;
				item.level = level;
				_nowDownloadListDictionary[downloadType].Add(item);
			}
		}

		/// <summary>
		/// Gift images are stored by name instead of id. The file name is built from the reward
		/// type and stored under the next table index, and that index is queued as the GIFT id. For
		/// example, a Card reward 123 added as the third gift is stored at key 2 as
		/// card_000123_s.unity3d. Unlisted reward types store an empty name.
		/// </summary>
		public void AddDownLoadResourceGift(GameDefine.eRewardType rewardType, int rewardId, string imageName)
		{
			string fileName = string.Empty;
			switch (rewardType)
			{
			case GameDefine.eRewardType.Money:
			case GameDefine.eRewardType.FriendPoint:
			case GameDefine.eRewardType.FreeJewel:
			case GameDefine.eRewardType.Item:
				fileName = imageName + ".unity3d";
				break;
			case GameDefine.eRewardType.Card:
				fileName = $"card_{rewardId:D6}_s.unity3d";
				break;
			case GameDefine.eRewardType.RoomItem:
				fileName = $"room_icon_{rewardId:D6}.unity3d";
				break;
			case GameDefine.eRewardType.LiveDetail:
			case GameDefine.eRewardType.LiveData:
				fileName = $"jacket_{rewardId:D4}.unity3d";
				break;
			}
			int count = _giftFileNameTable.Count;
			_giftFileNameTable.Add(count, fileName);
			AddDownLoadResource(eDownloadType.GIFT, count, 1);
		}

		/// <summary>
		/// Affects only committed entries, not pending ones. It lowers the count of the first entry
		/// matching id and level, never below zero. The entry stays in the list; UnLoadExec
		/// releases it once the count is zero.
		/// </summary>
		public void RemoveDownLoadResource(eDownloadType downloadType, int id = -1, int level = -1)
		{
			if (_isRunning || !_downloadListDictionary.ContainsKey(downloadType))
			{
				return;
			}
			List<DOWNLOAD_PARAM> list = _downloadListDictionary[downloadType];
			int count = list.Count;
			for (int i = 0; i < count; i++)
			{
				if (list[i].id == id && list[i].level == level)
				{
					DOWNLOAD_PARAM param = default(DOWNLOAD_PARAM);
					param.id = id;
					param.level = level;
					param.reference = list[i].reference;
					if (param.reference > 0)
					{
						param.reference--;
					}
					// DOWNLOAD_PARAM is a struct, so the updated copy has to be written back into
					// the list for the change to stick.
					_downloadListDictionary[downloadType][i] = param;
					break;
				}
			}
		}

		/// <summary>
		/// Commits the pending queue. Each request either adds a reference to a matching committed
		/// entry or creates a new entry with count 1 and adds its bundle name to the download.
		/// Emblem names are appended, and the callback runs after the download, or immediately when
		/// nothing needs downloading.
		/// </summary>
		public void LoadExec(Action callback = null)
		{
			if (_isRunning)
			{
				return;
			}
			_isRunning = true;
			List<string> list = new List<string>();
			foreach (eDownloadType key in _nowDownloadListDictionary.Keys)
			{
				if (!_downloadListDictionary.ContainsKey(key))
				{
					_downloadListDictionary.Add(key, new List<DOWNLOAD_PARAM>());
				}
				List<DOWNLOAD_PARAM> downloadList = _downloadListDictionary[key];
				List<NOW_DOWNLOAD_PARAM> nowDownloadList = _nowDownloadListDictionary[key];
				int nowIndex = 0;
				int count = nowDownloadList.Count;
				while (nowIndex < count)
				{
					bool found = false;
					int foundIndex = 0;
					int i = 0;
					// This is a linear search by id and level. Requests committed earlier in this
					// same pass are already in downloadList, so a duplicate in the queue finds
					// them: two identical requests give one download and a count of 2.
					for (int downloadCount = downloadList.Count; i < downloadCount; i++)
					{
						if (nowDownloadList[nowIndex].id == downloadList[i].id && nowDownloadList[nowIndex].level == downloadList[i].level)
						{
							foundIndex = i;
							found = true;
							break;
						}
					}
					DOWNLOAD_PARAM param = default(DOWNLOAD_PARAM);
					param.id = nowDownloadList[nowIndex].id;
					param.level = nowDownloadList[nowIndex].level;
					if (found)
					{
						param.reference = downloadList[foundIndex].reference;
						param.reference++;
						_downloadListDictionary[key][foundIndex] = param;
					}
					else
					{
						// Only bundles not already held are added to the download list; the rest
						// just gain a reference.
						list.Add(GetAssetBundleName(key, nowDownloadList[nowIndex].id, nowDownloadList[nowIndex].level));
						param.reference = 1;
						_downloadListDictionary[key].Add(param);
					}
					nowIndex++;
				}
			}
			EmblemDownloadManager emblemDownloadManager = SingletonMonoBehaviour<EmblemDownloadManager>.instance;
			if (emblemDownloadManager.loadAssetNameList.Count > 0)
			{
				list.AddRange(emblemDownloadManager.loadAssetNameList);
			}
			// With nothing new to fetch, the queue is cleared and the callback runs synchronously,
			// before LoadExec returns.
			if (list.Count == 0)
			{
				_nowDownloadListDictionary.Clear();
				_isRunning = false;
				if (callback != null)
				{
					callback();
				}
			}
			else
			{
				// The queue is cleared and _isRunning reset only inside the completion delegate.
				// Until then, further add, remove and unload calls are ignored.
				StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset(list, delegate
				{
					_nowDownloadListDictionary.Clear();
					SingletonMonoBehaviour<EmblemDownloadManager>.instance.LoadTextureObjects();
					_isRunning = false;
					if (callback != null)
					{
						callback();
					}
				}, true, false));
			}
		}

		/// <summary>
		/// Releases every committed entry whose count is zero or below, in one RemoveAssetGroup
		/// call, and drops types left with no entries.
		/// </summary>
		public void UnLoadExec()
		{
			if (_isRunning)
			{
				return;
			}
			List<string> list = new List<string>();
			// The keys are copied first because types are removed from the dictionary inside the
			// loop, which would break enumeration of the live key collection.
			Dictionary<eDownloadType, List<DOWNLOAD_PARAM>>.KeyCollection keys = _downloadListDictionary.Keys;
			eDownloadType[] keyArray = new eDownloadType[keys.Count];
			keys.CopyTo(keyArray, 0);
			for (int i = 0; i < keyArray.Length; i++)
			{
				eDownloadType downloadType = keyArray[i];
				List<DOWNLOAD_PARAM> downloadList = _downloadListDictionary[downloadType];
				for (int j = 0; j < downloadList.Count; j++)
				{
					DOWNLOAD_PARAM param = downloadList[j];
					if (param.reference <= 0)
					{
						list.Add(GetAssetBundleName(downloadType, param.id, param.level));
						downloadList.RemoveAt(j);
						// Stepping back after RemoveAt keeps the entry that slid into index j from
						// being skipped.
						j--;
					}
				}
				if (downloadList.Count == 0)
				{
					_downloadListDictionary.Remove(downloadType);
				}
			}
			SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetGroup(list);
		}

		/// <summary>
		/// Runs UnLoadResource for every type from COMMON through GUEST_CHARACTER, since 38 equals
		/// MAX. It does not check _isRunning.
		/// </summary>
		public void UnLoadAllExec()
		{
			for (int i = 0; i < 38; i++)
			{
				UnLoadResource((eDownloadType)i);
			}
		}

		/// <summary>
		/// Removes each committed asset of this type whatever its reference count. Only RemoveAsset
		/// is called; the entries and counts in the committed lists are left as they are.
		/// </summary>
		public void UnLoadResource(eDownloadType downloadType)
		{
			if (_downloadListDictionary.ContainsKey(downloadType))
			{
				List<DOWNLOAD_PARAM> list = _downloadListDictionary[downloadType];
				if (list.Count != 0)
				{
					for (int i = 0; i < list.Count; i++)
					{
						SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAsset(GetAssetBundleName(downloadType, list[i].id, list[i].level));
					}
				}
			}
		}

		/// <summary>
		/// Maps an entry to its bundle or sound file name. For example, ROOM_ITEM 1234 at level 2
		/// gives room_spine_item_001234_02.unity3d, and CHARACTER_VOICE_SINGLE 12 at level 3 gives
		/// v/chara_012_5_3.acb. MAX and any undefined value give an empty string.
		/// </summary>
		public string GetAssetBundleName(eDownloadType type, int id = -1, int level = -1)
		{
			switch (type)
			{
			default:
				return string.Empty;
			// This is an array index, so an id outside 0..1 throws.
			case eDownloadType.COMMON:
				return COMMON_ASSET[id];
			case eDownloadType.CARD:
				return $"card_{id:D6}_s.unity3d";
			case eDownloadType.ITEM:
				return $"item_{id:D5}_s.unity3d";
			case eDownloadType.ROOM_ITEM:
				return $"room_spine_item_{id:000000}_{level:00}.unity3d";
			case eDownloadType.ROOM_ITEM_EFFECT:
				return $"room_spine_effect_{id:0000}.unity3d";
			case eDownloadType.CHARACTER:
				return $"card_spine_{id:000000}.unity3d";
			case eDownloadType.CHARACTER_VOICE:
				return $"v/chara_{id:000}.acb";
			case eDownloadType.CHARACTER_VOICE_SINGLE:
				return $"v/chara_{id:000}_{5}_{level}.acb";
			case eDownloadType.CHARACTER_VOICE_SPLIT:
				return $"v/charasplit_{id:D3}_{5}_{level:D2}.acb";
			case eDownloadType.CARD_VOICE:
				return $"v/card_{id:000000}.acb";
			case eDownloadType.DELIVERY_BOX:
				return $"anime_fl_rom_deliveryboxgacha_{id:00}.unity3d";
			case eDownloadType.MUSIC_JACKET:
				return $"jacket_{id:D4}.unity3d";
			case eDownloadType.MUSIC_IQUALIZER:
				return "anime_fl_rom_equalizer_00.unity3d";
			case eDownloadType.BG:
				return $"bg_{id:D4}.unity3d";
			case eDownloadType.BG_ANIME:
				return $"anime_fl_room_bg_anime_{id:D4}.unity3d";
			case eDownloadType.BG_ANIME_SE:
				return $"r/se_room_bg_{id:D4}.acb";
			case eDownloadType.MUSIC:
				return $"l/song_{id:D4}.acb";
			case eDownloadType.MUSIC_SCORE:
				return $"musicscores_m{id:D3}.bdb";
			case eDownloadType.SE:
				return "r/se_roomitem.acb";
			case eDownloadType.SE_SPLIT_COMMON:
				return "r/se_roomitem_common.acb";
			case eDownloadType.SE_SPLIT_ANIME:
				return $"r/se_roomitem_{id:D6}.acb";
			case eDownloadType.FL_ICON_BOX:
				return "anime_fl_rom_iconbox_00.unity3d";
			case eDownloadType.FL_ICON_PRESENT:
				return "anime_fl_rom_iconpresent_00.unity3d";
			case eDownloadType.FL_LEVEL_UP:
				return "anime_fl_rom_iconlvup_00.unity3d";
			case eDownloadType.FL_SOUND_NEW:
				return "anime_fl_rom_iconnew_00.unity3d";
			case eDownloadType.FL_ICON_TICKET:
				return "anime_fl_rom_iconticket_00.unity3d";
			case eDownloadType.SPINE_ANIMATION:
				return $"room_spine_anim_spcate{id:0000}.unity3d";
			case eDownloadType.TUTORIAL_TEXTURE:
				return $"tutorial_individual_tutorial_{id:00000}_{level:00}.unity3d";
			case eDownloadType.TUTORIAL_TOUCH_ICON:
				return $"anime_fl_tutorial_touchicon_{id:00}.unity3d";
			case eDownloadType.ITEM_THUMBNAIL:
				return $"room_thumbnail_{id:D6}_{level}.unity3d";
			// Looks up the name stored by AddDownLoadResourceGift, so the id must be a key already
			// in the table.
			case eDownloadType.GIFT:
				return _giftFileNameTable[id];
			case eDownloadType.CHARA_BASE:
				return $"chara_{id:D3}_{level:D2}_base.unity3d";
			case eDownloadType.CARD_SE:
				return $"v/card_{id}.acb";
			case eDownloadType.FL_LIVE_RESULT_HEART_MAX_FLOWER:
				return "anime_fl_sinaidomax_flowerpetal_00.unity3d";
			case eDownloadType.FL_LIVE_RESULT_HEART_MAX_HEART:
				return "anime_fl_sinaidomax_heart_00.unity3d";
			case eDownloadType.FL_LIVE_RESULT_HEART_MAX_MAIN:
				return "anime_fl_sinaidomax_main_00.unity3d";
			case eDownloadType.FL_LIVE_RESULT_HEART_MAX_TITLE:
				return "anime_fl_lir_poptitleshinaidomax_00.unity3d";
			case eDownloadType.GUEST_CHARACTER:
				return $"room_spine_guest_chara_{id:000000}.unity3d";
			}
		}

		/// <summary>
		/// Guest characters are only added in the player's own room or another player's room; every
		/// other view returns false.
		/// </summary>
		private bool IsAddCharacterEnable()
		{
			switch (SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId())
			{
			default:
				return false;
			case StageSceneDefine.eViewId.Room_Mine:
			case StageSceneDefine.eViewId.Room_Other:
				return true;
			}
		}

		/// <summary>
		/// An animated background queues its animation, plus an SE file when extension data exists.
		/// The SE file is chosen by bgId, which callers pass as the time zone value. A static
		/// background queues a BG bundle. A positive buildId also queues the item's ROOM_ITEM
		/// bundle at that level.
		/// </summary>
		private void AddDownloadResourceBg(int roomItemid, MasterRoomItem.RoomBgParam bgParam, int bgId, int buildId = 0)
		{
			if (bgParam.IsAnime())
			{
				AddDownLoadResource(eDownloadType.BG_ANIME, bgParam.Id, 1);
				MasterRoomItemExtension.MasterRoomItemExtensionSubBgAnimeSe subBgAnimeSe = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItemExtension.GetSubBgAnimeSe(roomItemid, 0);
				if (subBgAnimeSe != null)
				{
					int bgAcbId = subBgAnimeSe.GetBgAcbId((MasterRoomItemExtension.MasterRoomItemExtensionSubBgAnimeSe.eAcbId)bgId);
					AddDownLoadResource(eDownloadType.BG_ANIME_SE, bgAcbId, 1);
				}
			}
			else
			{
				AddDownLoadResource(eDownloadType.BG, bgParam.Id, 1);
			}
			if (buildId > 0)
			{
				AddDownLoadResource(eDownloadType.ROOM_ITEM, roomItemid, buildId);
			}
		}

		/// <summary>
		/// The counterpart of AddDownloadResourceBg: it lowers the reference counts of the same
		/// entries that method queues for these arguments.
		/// </summary>
		private void RemoveDownloadResourceBg(int roomItemid, MasterRoomItem.RoomBgParam bgParam, int bgId, int buildId = 0)
		{
			if (bgParam.IsAnime())
			{
				RemoveDownLoadResource(eDownloadType.BG_ANIME, bgParam.Id, 1);
				MasterRoomItemExtension.MasterRoomItemExtensionSubBgAnimeSe subBgAnimeSe = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItemExtension.GetSubBgAnimeSe(roomItemid, 0);
				if (subBgAnimeSe != null)
				{
					int bgAcbId = subBgAnimeSe.GetBgAcbId((MasterRoomItemExtension.MasterRoomItemExtensionSubBgAnimeSe.eAcbId)bgId);
					RemoveDownLoadResource(eDownloadType.BG_ANIME_SE, bgAcbId, 1);
				}
			}
			else
			{
				RemoveDownLoadResource(eDownloadType.BG, bgParam.Id, 1);
			}
			if (buildId > 0)
			{
				RemoveDownLoadResource(eDownloadType.ROOM_ITEM, roomItemid, buildId);
			}
		}
	}
}
