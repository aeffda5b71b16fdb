/*
 * Friend list row that shows a friend's card, producer rank icon, name, level and emblem, together
 * with the message that friend sent and how long ago it was sent. SetData fills in the profile
 * part and SetMessageData fills in the message part. The owner attaches the comment button's
 * handlers through SetCallBackFuncForCommentButton.
 */
using UnityEngine;

namespace Stage
{
	public class FriendCommentPlate : FriendPlate
	{
		//コメント
		[SerializeField]
		UILabel _userCommentMessageLabel;
		//送信日時
		[SerializeField]
		UILabel _sendTimeLabel;

		//------
		[SerializeField]
		StageButton2D _commentButton;


		public void SetCallBackFuncForCommentButton(EventDelegate callBackDelegate)
		{
			// This adds a handler rather than replacing one, so calling it again on the same plate
			// keeps the earlier handler attached too.
			_commentButton.onClick.Add(callBackDelegate);
		}

		//コメントとコメントを送った日時をセットする
		public void SetMessageData(TempData.FriendMessageTempData friendMessageData)
		{
			_userCommentMessageLabel.text = friendMessageData.message;
			ViewElapsedTimeOnLabel(friendMessageData.createTime, _sendTimeLabel);
		}

		public override void SetData(TempData.FriendTempData friendData, FriendListBase.eSortType sortType = FriendListBase.eSortType.NONE, int index = 0)
		{
			_tempFriendData = friendData;
			_index = index;

			CreateCard((int)friendData.cardData.GetCardId(), (int)friendData.cardData.level, (int)friendData.cardData.step);
			const string USER_RANK_ICON = "icon_user_rank_{0:00}_02";
			{
				int _rank = (int)friendData.producerRank;
				// The {0:00} pads the rank to two digits, so rank 5 gives the sprite name
				// icon_user_rank_05_02.
				NGUISurpport.ChangeSprite(_userRankIcon, string.Format(USER_RANK_ICON, _rank), true);
			}
			
			//-------
			_userNameLabel.text = friendData.name;
			_userLevelLabel.text = friendData.userLevel.ToString();
			CreateEmblem((int)friendData.emblemId, (int)friendData.emblemRank);
			
		}
	}

}
