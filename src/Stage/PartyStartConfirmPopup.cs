using UnityEngine;

namespace Stage
{
	// Party StartConfirm PopupDialog
	public class PartyStartConfirmPopup : MonoBehaviour
	{
		/// <summary>
		/// Difficulty enum value zero-padded to two digits, e.g. 3 gives icon_live_difficulty_03.
		/// </summary>
		private const string DIFFICULTY_RIBBON_PATH					= "icon_live_difficulty_{0:D2}";

		[SerializeField] UILabel _beforeStaminaText;
		[SerializeField] UILabel _afterStaminaText;
		[SerializeField] UISprite _difficultyRibbon;

		private MasterPartyData.PartyData _partyData = null;

		//--------------------------------------------------------------
		public void Init()
		{
			// The party event the player belongs to gives the stamina of each difficulty.
			if (SingletonMonoBehaviour<WorkDataManager>.instance.partyUserData != null)
			{
				int eventId = (int)SingletonMonoBehaviour<WorkDataManager>.instance.partyUserData.partyUserData.eventId;
				_partyData = SingletonMonoBehaviour<MasterDataManager>.instance.masterPartyData.Get(eventId);
			}
		}

		/// <summary>
		/// Shows the stamina the difficulty chosen in the difficulty popup takes. Requires Init to
		/// have found party data; otherwise _partyData is null and this throws.
		/// </summary>
		public void SetData(){
			WorkUserData.UserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;

			//Stamina
			int haveStamina = userData.GetStamina();
			int changeStamina = (int)_partyData.GetStamina(SingletonMonoBehaviour<TempData>.instance.liveTemp._selectDifficulty);
			int afterStamina = haveStamina - changeStamina;

			_beforeStaminaText.text = haveStamina.ToString();
			_afterStaminaText.text = afterStamina.ToString();

			//SetDifficulty
			NGUISurpport.ChangeSprite( _difficultyRibbon,
			                          string.Format (DIFFICULTY_RIBBON_PATH, (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._selectDifficulty), true);
		}
	}
}
