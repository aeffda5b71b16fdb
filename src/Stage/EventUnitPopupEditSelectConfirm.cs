namespace Stage
{
	/// <summary>
	/// イベントユニット編成の確認ポップアップ. The member edit confirm popup, where the slot's party
	/// position decides whether the leader skill is compared.
	/// </summary>
	public class EventUnitPopupEditSelectConfirm : MemberPopupEditSelectConfirm
	{
		private GameDefine.eLeaderSkillDisplay _leaderSkillDisplay;

		/// <summary>
		/// With the Special display the popup shows a card's special leader skill in place of
		/// its own, as the idol detail does for the event.
		/// </summary>
		public void CreateEditConfirmPopup(MemberCardDownloadManager manager, GameDefine.eLeaderSkillDisplay leaderSkillDisplay)
		{
			_leaderSkillDisplay = leaderSkillDisplay;
			CreateEditConfirmPopup(manager);
		}

		/// <summary>
		/// The leader panel is offered only for the centre slot, which holds the unit's leader, as
		/// the member edit passes isCenter.
		/// </summary>
		public void SetEditConfirmPopup(WorkCardData.CardData baseCardData, WorkCardData.CardData selectedCardData, bool leaderFlag, EventDefine.ePartyPositionType positionType)
		{
			SetEditConfirmPopup(baseCardData, selectedCardData, leaderFlag && positionType == EventDefine.ePartyPositionType.Center);
			if (_leaderSkillDisplay == GameDefine.eLeaderSkillDisplay.Special)
			{
				SetSpecialLeaderSkill(baseCardData, _baseLeaderSkillLabel, _baseLeaderEffectLabel);
				SetSpecialLeaderSkill(selectedCardData, _selectedLeaderSkillLabel, _selectedLeaderEffectLabel);
			}
		}

		/// <summary>
		/// A card whose leader skill has a special one shows that (the base slot may be empty).
		/// </summary>
		private static void SetSpecialLeaderSkill(WorkCardData.CardData cardData, UILabel nameLabel, UILabel effectLabel)
		{
			if (cardData == null || cardData.leaderSkillData == null || cardData.leaderSkillData.GetSpecialId() == 0)
			{
				return;
			}
			nameLabel.text = cardData.specialLeaderSkillData.GetName();
			effectLabel.text = cardData.specialLeaderSkillData.GetExplain();
		}
	}
}
