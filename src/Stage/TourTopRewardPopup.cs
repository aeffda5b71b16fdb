using UnityEngine;

namespace Stage
{
	/// <summary>
	/// イベント（ツアー）次の報酬ポップアップ: the next mile reward and the next audience reward.
	/// </summary>
	public class TourTopRewardPopup : MonoBehaviour
	{
		[SerializeField] private UILabel _pointRestLabel;
		[SerializeField] private UILabel _pointRewardNameLabel;
		[SerializeField] private UITexture _pointRewardIcon;
		[SerializeField] private UILabel _attendanceRestLabel;
		[SerializeField] private UILabel _attendanceRewardNameLabel;
		[SerializeField] private UITexture _attendanceRewardIcon;

		private Texture2D _pointRewardTexture;
		private Texture2D _attendanceRewardTexture;

		private MasterTourPointReward.TourPointReward _pointRewardData;
		private MasterTourAudienceReward.TourAudienceReward _attendanceRewardData;
		private int _eventPoint;
		private int _totalAttendance;

		/// <summary>
		/// The textures of the two rewards; either may be null when there is no next reward.
		/// </summary>
		public void Init(Texture2D pointRewardTexture, Texture2D attendanceRewardTexture)
		{
			_pointRewardTexture = pointRewardTexture;
			_attendanceRewardTexture = attendanceRewardTexture;
		}

		public void SetDataReward(MasterTourPointReward.TourPointReward pointReward, MasterTourAudienceReward.TourAudienceReward attendanceReward, int eventPoint, int totalAttendance)
		{
			_pointRewardData = pointReward;
			_attendanceRewardData = attendanceReward;
			_eventPoint = eventPoint;
			_totalAttendance = totalAttendance;
		}

		/// <summary>
		/// Shows what is left to reach each reward, never below 0. A reward that does not exist
		/// hides its part.
		/// </summary>
		public void SetData()
		{
			if (_pointRewardData != null)
			{
				SetVisible(_pointRestLabel, _pointRewardNameLabel, _pointRewardIcon, true);
				_pointRestLabel.text = Mathf.Max(0, (int)_pointRewardData.needPoint - _eventPoint).ToString();
				_pointRewardNameLabel.text = GetRewardText((int)_pointRewardData.rewardType, (int)_pointRewardData.rewardId, (int)_pointRewardData.rewardValue);
				_pointRewardIcon.mainTexture = _pointRewardTexture;
			}
			else
			{
				SetVisible(_pointRestLabel, _pointRewardNameLabel, _pointRewardIcon, false);
			}

			if (_attendanceRewardData != null)
			{
				SetVisible(_attendanceRestLabel, _attendanceRewardNameLabel, _attendanceRewardIcon, true);
				_attendanceRestLabel.text = Mathf.Max(0, (int)_attendanceRewardData.needAudience - _totalAttendance).ToString();
				_attendanceRewardNameLabel.text = GetRewardText((int)_attendanceRewardData.rewardType, (int)_attendanceRewardData.rewardId, (int)_attendanceRewardData.rewardValue);
				_attendanceRewardIcon.mainTexture = _attendanceRewardTexture;
			}
			else
			{
				SetVisible(_attendanceRestLabel, _attendanceRewardNameLabel, _attendanceRewardIcon, false);
			}
		}

		private void SetVisible(UILabel restLabel, UILabel nameLabel, UITexture icon, bool visible)
		{
			restLabel.gameObject.SetActive(visible);
			nameLabel.gameObject.SetActive(visible);
			icon.gameObject.SetActive(visible);
		}

		private string GetRewardText(int rewardType, int rewardId, int rewardValue)
		{
			MasterDataManager master = SingletonMonoBehaviour<MasterDataManager>.instance;
			switch ((GameDefine.eRewardType)rewardType)
			{
				case GameDefine.eRewardType.Money:
					return string.Format(master.GetStaticText(StaticText.TextId.Present0036), rewardValue);
				case GameDefine.eRewardType.FriendPoint:
					return string.Format(master.GetStaticText(StaticText.TextId.Present0037), rewardValue);
				case GameDefine.eRewardType.ChargeJewel:
				case GameDefine.eRewardType.FreeJewel:
					return string.Format(master.GetStaticText(StaticText.TextId.Present0038), rewardValue);
				case GameDefine.eRewardType.Item:
					string itemText = master.GetStaticText(StaticText.TextId.Present0039) + master.masterItemData.GetAddTextData(rewardId);
					return string.Format(itemText, master.masterItemData.Get(rewardId).name, rewardValue);
				case GameDefine.eRewardType.Card:
					return master.masterCardData.GetData(rewardId).name;
				case GameDefine.eRewardType.RoomItem:
					return master.masterRoomItem.GetDataFromId(rewardId).name;
				case GameDefine.eRewardType.LiveData:
					return MasterDataUtil.GetMusicNameFromLiveId(rewardId);
				default:
					return StageUtil.GetRewardName((GameDefine.eRewardType)rewardType, rewardId);
			}
		}
	}
}
