using System.Collections.Generic;
using System.Text;

/// <summary>
/// The server's APIs. Each task names its API in its constructor (type = ApiType.Type.X); the
/// path of an API on the application server comes from its name: the first word is the first
/// segment and the other words, joined by underscores, the second (RoomLevelUpComplete gives
/// "room/level_up_complete", Load gives "load").
/// </summary>
public class ApiType
{
	public enum Type
	{
		AddAllAlbum,
		AddCardList,
		AlbumLoad,
		AtaponRanking,
		AtaponResult,
		AtaponTop,
		CaravanExchange,
		CaravanTop,
		DebugAddPresent,
		DebugUserReset,
		DeleteAllAlbum,
		DressShopBuy,
		DressShopList,
		EmblemEdit,
		EventDeck,
		ExchangeShopItem,
		ExchangeShopList,
		FriendApplyingList,
		FriendApproval,
		FriendApprovalCancel,
		FriendApprovalList,
		FriendCommentList,
		FriendCommentSend,
		FriendDelete,
		FriendList,
		FriendRequest,
		FriendRequestCancel,
		FriendSearch,
		FriendSearchFromId,
		FriendTop,
		GachaExe,
		GachaLoad,
		GossipAddUserTips,
		ItemUseRecovery,
		LiveContinue,
		LiveDiscardEnd,
		LiveDiscardStart,
		LiveEnd,
		LiveEndRehearsal,
		LiveFriendList,
		LiveInterrupt,
		LiveList,
		LiveLiveLot,
		LivePreContinueProcess,
		LiveRanking,
		LiveSendLog,
		LiveStart,
		LiveStartRehearsal,
		LiveStartView,
		Load,
		LotteryGetReward,
		LotteryTopLoad,
		ManageUserInfo,
		MedleyEnd,
		MedleyLifeRecover,
		MedleyLiveBreak,
		MedleyLiveLot,
		MedleyNext,
		MedleyRanking,
		MedleySetUnit,
		MedleyStart,
		MedleyTop,
		MemberCardStorageCardList,
		MemberCardStorageChange,
		MemberCardStorageList,
		MemberCardStorageSetting,
		MemberEvolve,
		MemberExceed,
		MemberFavoriteEdit,
		MemberPotentialInit,
		MemberPotentialUp,
		MemberProtect,
		MemberSell,
		MemberTraining,
		MemberTrainingTrainer,
		MemberUnitEdit,
		MemberUnitRename,
		MemoryCacheClear,
		MigrationUpdate,
		MissionLoad,
		MissionRewardExe,
		NameCardAccept,
		NameCardAllApply,
		NameCardApply,
		NameCardDelete,
		NameCardDeny,
		NameCardDistribute,
		NameCardFavorite,
		NameCardFavoriteCancel,
		NameCardLoad,
		NameCardOther,
		NameCardOtherList,
		NameCardRequestList,
		NameCardSetting,
		NameCardUpdate,
		OptionUpdate,
		PanelMissionGetReward,
		PartyEnd,
		PartyMatchingExec,
		PartyResult,
		PartyStart,
		PartyTop,
		PaymentCancel,
		PaymentFinish,
		PaymentItemList,
		PaymentStart,
		PresentHistory,
		PresentLoad,
		PresentReceive,
		PresentReceiveAll,
		ProducerRankRanking,
		ProducerRankRankingInfo,
		ProducerRankTop,
		ProfileComment,
		ProfileLoad,
		ProfileRename,
		ProfileUpdateSupporters,
		RoomBuy,
		RoomBuyMusic,
		RoomBuyStorage,
		RoomChangeLoad,
		RoomDeliveryBoxReceive,
		RoomDeliveryBoxUpdate,
		RoomExtendBox,
		RoomFavoriteEdit,
		RoomGiftReceive,
		RoomGiftUpdate,
		RoomGivePresent,
		RoomIdolPresent,
		RoomLevelUpComplete,
		RoomLevelUpCutTime,
		RoomLevelUpStart,
		RoomLevelUpStop,
		RoomLike,
		RoomLikeHistory,
		RoomLoad,
		RoomMoveItem,
		RoomMySetDelete,
		RoomMySetLoad,
		RoomMySetRename,
		RoomMySetSave,
		RoomMySetUpdate,
		RoomOther,
		RoomReceiveAll,
		RoomSell,
		RoomTicketBoardReceive,
		RoomTicketBoardUpdate,
		RoomUpdate,
		RoomUpdateSetting,
		RoomVisitRandom,
		ScEx,
		ShopExpandBox,
		ShopExtendCardStorage,
		ShopJewel,
		ShopRecoverStamina,
		SignUp,
		StoryStart,
		TourEnd,
		TourRanking,
		TourStart,
		TourTitleRename,
		TourTop,
		Tutorial,
		UpdateBirth,
		UpdateItemList,
		VersionCheck,
	}

	private static readonly Dictionary<Type, string> pathTable = new Dictionary<Type, string>();

	/// <summary>
	/// Path of the API relative to the application server URL, without a leading slash.
	/// </summary>
	public static string GetPath(Type type)
	{
		string path;
		lock (pathTable)
		{
			if (!pathTable.TryGetValue(type, out path))
			{
				path = MakePath(type.ToString());
				pathTable.Add(type, path);
			}
		}
		return path;
	}

	private static string MakePath(string name)
	{
		StringBuilder builder = new StringBuilder();
		int words = 0;
		for (int i = 0; i < name.Length; i++)
		{
			char c = name[i];
			if (char.IsUpper(c) && i > 0)
			{
				words++;
				builder.Append(words == 1 ? '/' : '_');
			}
			builder.Append(char.ToLowerInvariant(c));
		}
		return builder.ToString();
	}
}
