/*
 * Holds compile-time string constants that name each UI atlas and give its resource path.
 * UIAtlasManager.Start registers most of the name/path pairs, so a name resolves to its path
 * there, and the path then serves as the key for loading, lookup and unloading. CommonPreAtlasPath
 * is also compared directly by the loader and the manager, alone or with "_half" appended, to
 * choose the built-in common atlas handling.
 */
using UnityEngine;
using Stage;

namespace Stage
{
	/// <summary>
	/// Only constants are declared; because every path is built from const strings, each
	/// concatenation is evaluated at compile time and can be used wherever a constant is required.
	/// </summary>
	public class AtlasDefine
	{
		public const string CommonPreAtlasName = "CommonPre";
		/// <summary>
		/// Written as a literal rather than composed from the name; the loader and manager test
		/// equality against this exact value and against it plus "_half", e.g.
		/// "Atlas/CommonPre/CommonPre_half".
		/// </summary>
		public const string CommonPreAtlasPath = "Atlas/CommonPre/CommonPre";

		public const string CommonAtlasName = "CommonAtlas1";
		/// <summary>
		/// The folder differs from the name: the path is "Atlas/CommonNew/CommonAtlas1".
		/// </summary>
		public const string CommonAtlasPath = "Atlas/CommonNew/" + CommonAtlasName;
		
		public const string StoryAtlasName = "Story";
		/// <summary>
		/// Most paths follow this folder-then-file pattern, e.g. "Atlas/Story/Story".
		/// </summary>
		public const string StoryAtlasPath = "Atlas/" + StoryAtlasName + "/" + StoryAtlasName;

		public const string HomeAtlasName = "Home";
		public const string HomeAtlasPath = "Atlas/" + HomeAtlasName + "/" + HomeAtlasName;

		public const string TutorialAtlasName = "Tutorial";
		public const string TutorialAtlasPath = "Atlas/" + TutorialAtlasName + "/" + TutorialAtlasName;

		public const string LiveSelectAtlasName = "LiveSelect";
		/// <summary>
		/// Scene atlases sit one level deeper, e.g. "Atlas/Scene/LiveSelect/LiveSelect"; the
		/// loader's display name keeps only the first and last segments of such paths.
		/// </summary>
		public const string LiveSelectAtlasPath = "Atlas/Scene/" + LiveSelectAtlasName + "/" + LiveSelectAtlasName;

		public const string LiveCommonAtlasName = "LiveCommon";
		public const string LiveCommonAtlasPath = "Atlas/Scene/" + LiveCommonAtlasName + "/" + LiveCommonAtlasName;

		public const string LiveResultAtlasName = "LiveResult";
		public const string LiveResultAtlasPath = "Atlas/Scene/" + LiveResultAtlasName + "/" + LiveResultAtlasName;

		public const string DetailAtlasName = "Detail";
		public const string DetailAtlasPath = "Atlas/" + DetailAtlasName + "/" + DetailAtlasName;

		public const string ProducerRankAtlasName = "ProducerRank";
		public const string ProducerRankAtlasPath = "Atlas/" + ProducerRankAtlasName + "/" + ProducerRankAtlasName;

		public const string FriendAtlasName = "Friend";
		public const string FriendAtlasPath = "Atlas/" + FriendAtlasName + "/" + FriendAtlasName;

		public const string ProfileAtlasName = "Profile";
		public const string ProfileAtlasPath = "Atlas/" + ProfileAtlasName + "/" + ProfileAtlasName;

		public const string CardIconCommonAtlasName = "CardIconCommon";
		public const string CardIconCommonAtlasPath = "Atlas/" + CardIconCommonAtlasName + "/" + CardIconCommonAtlasName;

		public const string MemberAtlasName = "Member";
		public const string MemberAtlasPath = "Atlas/" + MemberAtlasName + "/" + MemberAtlasName;

		public const string MemberCardStorageAtlasName = "MemberCardStorage";
		public const string MemberCardStorageAtlasPath = "Atlas/" + MemberCardStorageAtlasName + "/" + MemberCardStorageAtlasName;

		public const string SupportAtlasName = "Support";
		public const string SupportAtlasPath = "Atlas/" + SupportAtlasName + "/" + SupportAtlasName;

		/// <summary>
		/// These two hold the same strings as MemberAtlasPath and DetailAtlasPath, so they key the
		/// same registry and loaded-atlas entries.
		/// </summary>
		public const string IdolAtlasMemberPath = "Atlas/Member/Member";
		public const string IdolAtlasDetailPath = "Atlas/Detail/Detail";

		public const string MenuAtlasName = "Menu";
		public const string MenuAtlasPath = "Atlas/" + MenuAtlasName + "/" + MenuAtlasName;
		
		public const string ItemAtlasName = "Item";
		public const string ItemAtlasPath = "Atlas/" + ItemAtlasName + "/" + ItemAtlasName;
		
		public const string GossipAtlasName = "Gossip";
		public const string GossipAtlasPath = "Atlas/" + GossipAtlasName + "/" + GossipAtlasName;
		
		public const string AlbumAtlasName = "Album";
		public const string AlbumAtlasPath = "Atlas/" + AlbumAtlasName + "/" + AlbumAtlasName;
		
		public const string PresentAtlasName = "Present";
		public const string PresentAtlasPath = "Atlas/" + PresentAtlasName + "/" + PresentAtlasName;

		public const string ShopAtlasName = "Shop";
		public const string ShopAtlasPath = "Atlas/" + ShopAtlasName + "/" + ShopAtlasName;
		
		public const string LiveUIAtlasName = "LiveUI";
		/// <summary>
		/// Only two segments below Atlas: "Atlas/Live/LiveUI", with no folder repeated from the
		/// name.
		/// </summary>
		public const string LiveUIAtlasPath = "Atlas/Live/" + LiveUIAtlasName;
		
		public const string RoomCommonName = "RoomCommon";
		/// <summary>
		/// Resolves to "Atlas/Room/Common/RoomCommon".
		/// </summary>
		public const string RoomCommonPath = "Atlas/Room/Common/" + RoomCommonName;
		
		public const string GachaCommonName = "common_gacha_select";
		/// <summary>
		/// GachaCommonName holds "common_gacha_select", so this path is
		/// "Atlas/Gacha/common/common_gacha_select", while GachaSelectPath below is
		/// "Atlas/Gacha/GachaCommon"; the registry pairs each name with its own path.
		/// </summary>
		public const string GachaCommonPath = "Atlas/Gacha/common/" + GachaCommonName;
		
		public const string GachaSelectName = "GachaCommon";
		public const string GachaSelectPath = "Atlas/Gacha/" + GachaSelectName;
		
		public const string AtaponAtlasName = "AtaponCommon";
		public const string AtaponAtlasPath = "Atlas/Atapon/" + AtaponAtlasName;
		
		public const string CaravanAtlasName = "CaravanCommon";
		public const string CaravanAtlasPath = "Atlas/Caravan/" + CaravanAtlasName;

		public const string MedleyAtlasName = "MedleyCommon";
		public const string MedleyAtlasPath = "Atlas/Medley/" + MedleyAtlasName;

		public const string PartyAtlasName = "PartyCommon";
		public const string PartyAtlasPath = "Atlas/Party/" + PartyAtlasName;
		
		public const string EventCommonAtlasName = "EventCommon";
		public const string EventCommonAtlasPath = "Atlas/EventCommon/" + EventCommonAtlasName;
		
		public const string MissionCommonAtlasName = "MissionCommon";
		public const string MissionCommonAtlasPath = "Atlas/Mission/" + MissionCommonAtlasName;
		
		public const string EmblemAtlasName = "Emblem";
		public const string EmblemAtlasPath = "Atlas/Emblem/" + EmblemAtlasName;
		
		public const string GalleryAtlasName = "Gallery";
		public const string GalleryAtlasPath = "Atlas/Gallery/" + GalleryAtlasName;
		
		public const string TourAtlasName = "Tour";
		/// <summary>
		/// The bundle registered for this path is "atlas_tourcommon.unity3d", though the name is
		/// plain "Tour".
		/// </summary>
		public const string TourAtlasPath = "Atlas/Tour/" + TourAtlasName;
		
		public const string NameCardAtlasName = "NameCardCommon";
		public const string NameCardAtlasPath = "Atlas/NameCard/" + NameCardAtlasName;
		
		public const string AnniversaryAtlasName = "Anniversary";
		public const string AnniversaryAtlasPath = "Atlas/Anniversary/" + AnniversaryAtlasName;
		
		public const string DressSelectAtlasName = "DressSelect";
		public const string DressSelectAtlasPath = "Atlas/DressSelect/" + DressSelectAtlasName;
		
		public const string LotteryAtlasName = "Lottery";
		/// <summary>
		/// Nested under a Campaign folder: "Atlas/Campaign/Lottery/Lottery".
		/// </summary>
		public const string LotteryAtlasPath = "Atlas/Campaign/Lottery/" + LotteryAtlasName;
		
		public const string DressShopAtlasName = "DressShop";
		public const string DressShopAtlasPath = "Atlas/DressShop/" + DressShopAtlasName;
	}
}
