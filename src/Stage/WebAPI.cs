namespace Stage
{
	public class WebAPI
	{
		/// <summary>Result codes of the name card requests.</summary>
		public enum ResponseResult
		{
			EServerMaintenance,
			EBlockedVersion,
			EForcedUpdate,
			ELaboratorRequestReportNameCard,
			ENameCardReferralNotFoundPcId,
			ENameCardIllegal,
			ENameCardInvalid,
			ENameCardUserNoExist,
			ENameCardBan,
			ENameCardSignout,
			ENameCardNotExist,
			ENameCardParamError,
			ENameCardPointShort,
			ENameCardOutOfPeriod,
			ENameCardLockedNameCardExists,
			ENameCardPcIdMismatch,
			ENameCardPlatformMismatch,
			ENameCardLimitNameCard,
			ENameCardResource,
		}

		/// <summary>
		/// Card picture a screen asks for; given as the size of
		/// MemberCardDownloadManager.SetDownloadAndLoadTexture, so constants. No size is shown
		/// for these screens: they take the default size (0).
		/// </summary>
		public static class RequestCGCategory
		{
			public const int STAR_LESSON = 0;
			public const int UPGRADE = 0;
		}
	}
}
