/*
 * Fills the board panel in a friend's room with the visited user's leader card icon, rank sprite,
 * name, liked count and emblem. It reads TempData.roomTemp and WorkDataManager room data, and
 * SetAllData applies all five in one call. OnClickButtonInfo switches the room controller to
 * OtherProfile, stores the current view and the visited viewer id, then changes to the profile
 * view.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	/*
	 * 友達ルームのボードの画像セット
	 */
	public class RoomOtherProfilePanel : MonoBehaviour
	{
		/// <summary>
		/// Shows the count as a bare number.
		/// </summary>
		private const string TEXT_LIKE_COUNT	= "{0}";								// いいねカウント数の文字列
		/// <summary>
		/// Rank 5 gives "icon_user_rank_05_02".
		/// </summary>
		private const string BASE_NAME_RANK_ICON = "icon_user_rank_{0:00}_02";
		/// <summary>
		/// Card 100123 gives "Card/100123/card/card_100123_s"; both placeholders use the same
		/// six-digit, zero-padded id.
		/// </summary>
		private const string CARD_S_SIZE   = "Card/{0:000000}/card/card_{0:000000}_s"; 

		private GameObject _cardIcon;
		[SerializeField] private GameObject _parentCardIcon;
		[SerializeField] private UISprite	_rankIcon;
		[SerializeField] private UILabel	_labelUserName;
		[SerializeField] private UILabel	_labelLikedCount;
		[SerializeField] private EmblemIcon	_emblemIcon;
		[SerializeField] private GameObject _prefabCardIcon;

		/// <summary>
		/// すべてのデータを設定
		/// </summary>
		public void SetAllData()
		{
			SetCardIcon();
			SetRankIcon();
			SetUserName();
			SetLikedCount();
			SetEmblemIcon();
		}
		/// <summary>
		/// プロフィールに移動するボタンを押した時の処理
		/// </summary>
		public void OnClickButtonInfo()
		{
			// Does nothing unless the touch manager currently allows opening the other user's
			// profile.
			if (!RoomSingleton<RoomTouchEventManager>.instance.IsTouchOtherProfile()) {
				return;
			}
			RoomControllerBaseSingleton.instance.state = RoomControllerBase<RoomControllerBaseSingleton>.StateType.OtherProfile;
			// The current view id is read before ChangeView replaces it.
			SingletonMonoBehaviour<TempData>.instance.profileTemp.SetProfile(
					SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId(), (int)SingletonMonoBehaviour<TempData>.instance.roomTemp.otherViwerID);
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Profile_Top,false);
			RoomSingleton<RoomDataManager>.instance.ResetRoomChangeStatus();
		}

		private void SetCardIcon()
		{ 
			_cardIcon = RoomUtil.CreatePrefab(_prefabCardIcon, _parentCardIcon, 0, 0);
			CardIcon cardIcon = _cardIcon.GetComponent<CardIcon>();

			cardIcon.SetActiveAll(false);
			cardIcon.SetCardFrame(1);
			cardIcon.cardId = (int)SingletonMonoBehaviour<TempData>.instance.roomTemp.leaderCardId;
			string resPath = string.Format(CARD_S_SIZE, SingletonMonoBehaviour<TempData>.instance.roomTemp.leaderCardId);

			Texture2D tex2D = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(resPath, true, false);
			cardIcon.SetTexture(tex2D);
			cardIcon.SetCardStatus(0);
			cardIcon.SetStatusLabel((int)SingletonMonoBehaviour<TempData>.instance.roomTemp.leaderCardLevel);
		}

		private void SetRankIcon()
		{ 
			string rankIconname = string.Format(BASE_NAME_RANK_ICON,SingletonMonoBehaviour<TempData>.instance.roomTemp.producerRank);
			_rankIcon.spriteName= rankIconname;
		}

		private void SetUserName()
		{ 
			_labelUserName.text = SingletonMonoBehaviour<TempData>.instance.roomTemp.name; 
		}

		private void SetEmblemIcon()
		{
			// The emblem field is optional; when it is unset the emblem is skipped.
			if (null == _emblemIcon) {
				return;
			}
			TempData.RoomTempData roomTemp = SingletonMonoBehaviour<TempData>.instance.roomTemp;
			_emblemIcon.ChangeEmblem((int)roomTemp.emblemId, true, true, (int)roomTemp.emblemRank);
		}
		/// <summary>
		/// いいね数を設定
		/// </summary>
		public void SetLikedCount()
		{
			int likedCount = 0;
			List<WorkRoomLikedCountList> likedCountList = SingletonMonoBehaviour<WorkDataManager>.instance.roomData.otherRoomLikedCountList;
			if (likedCountList != null) {
				for (int i = 0; i < likedCountList.Count; i++) {
					// Uses the first entry with room_id 0. A null list or no matching entry shows
					// 0.
					if ((int)likedCountList[i].room_id == 0) {
						likedCount = (int)likedCountList[i].liked_count;
						break;
					}
				}
			}
			_labelLikedCount.text = string.Format(TEXT_LIKE_COUNT, likedCount);
		}
		/// <summary>
		/// ライク/リクエストボタンを押した時の処理
		/// </summary>
		public void OnClickLikeTypeSwitch()
		{
			SingletonMonoBehaviour<RoomUIManager>.instance.CreateLikeSeparateOtherPopup();
		}
	}
}
