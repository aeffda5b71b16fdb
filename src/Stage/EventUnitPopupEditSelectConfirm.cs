namespace Stage
{
	/// <summary>
	/// イベントユニット編成の確認ポップアップ. The member edit confirm popup, where the slot's party
	/// position decides whether the leader skill is compared.
	/// </summary>
	public class EventUnitPopupEditSelectConfirm : MemberPopupEditSelectConfirm
	{
		/// <summary>
		/// The confirm popup compares the cards' own leader skills, so it is built the same way
		/// whichever leader skill display the event screen uses.
		/// </summary>
		public void CreateEditConfirmPopup(MemberCardDownloadManager manager, GameDefine.eLeaderSkillDisplay leaderSkillDisplay)
		{
			CreateEditConfirmPopup(manager);
		}

		/// <summary>
		/// The leader panel is offered only for the centre slot, which holds the unit's leader, as
		/// the member edit passes isCenter.
		/// </summary>
		public void SetEditConfirmPopup(WorkCardData.CardData baseCardData, WorkCardData.CardData selectedCardData, bool leaderFlag, EventDefine.ePartyPositionType positionType)
		{
			SetEditConfirmPopup(baseCardData, selectedCardData, leaderFlag && positionType == EventDefine.ePartyPositionType.Center);
		}
	}
}
