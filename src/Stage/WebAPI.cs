namespace Stage
{
	public class WebAPI
	{
		/// <summary>
		/// Result codes of the name card requests: server result codes, as
		/// SkipCuteServerCheckResultCode names them (1 is success and never an error).
		/// </summary>
		public enum ResponseResult
		{
			EServerMaintenance = 101,	// guess: RC_MAINTENANCE, by its name
			EBlockedVersion = 204,	// guess: RC_VERSION_ERROR, by its name
			EForcedUpdate = 214,	// guess: RC_RESOURCE_VERSION_ERROR, by its name
			// guess: the code shows no number for the name card codes below, and the server's
			// name card codes (3251-3269) do not match them by name; they keep numbers in order
			// that no server code uses.
			ELaboratorRequestReportNameCard = 3,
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
