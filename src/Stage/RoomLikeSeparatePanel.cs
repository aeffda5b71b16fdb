/*
 * Shows a like count either as a total or for one named room with its numbered icon, switching
 * which child group is visible. Both views write the same count label. The total view moves the
 * adjust object down 3 units, and the per-room view puts it back at 0.
 */
using UnityEngine;

namespace Stage
{
	public class RoomLikeSeparatePanel : MonoBehaviour 
	{
		private const string ICON_NAME_ROOM_NO = "icon_room_";
		private const float ADJUST_POSITIN = -3.0f;
		
		[SerializeField] private UILabel _likeNum;
		[SerializeField] private UILabel _roomName;
		[SerializeField] private UISprite _roomIcon;
		
		[SerializeField] private GameObject _total;
		[SerializeField] private GameObject _separate;
		[SerializeField] private GameObject _adjust;
		
		/// <summary>
		/// 全体のいいね数表示
		/// </summary>
		public void SetTotalPanel(int likeNum)
		{
			_likeNum.text = likeNum.ToString();
			_total.SetActive(true);
			_separate.SetActive(false);
            PanelPositonAdjust(true);
		}
		
		/// <summary>
		/// ルーム別いいね数表示
		/// </summary>
		public void SetSeparetePanel(int likeNum, string roomName, int roomId)
		{
			_likeNum.text = likeNum.ToString();
			_roomName.text = roomName;
			// The room id is padded to two digits, so 7 gives icon_room_07.
			_roomIcon.spriteName = ICON_NAME_ROOM_NO + roomId.ToString("D2");
			_total.SetActive(false);
			_separate.SetActive(true);
            PanelPositonAdjust(false);
		}

        /// <summary>
        /// 表示位置調整
        /// </summary>
        private void PanelPositonAdjust(bool useAdjust)
        {
            Vector3 pos = _adjust.transform.localPosition;
            pos.y = (useAdjust ? ADJUST_POSITIN : 0.0f);
            _adjust.transform.localPosition = pos;
        }
    }
}
