/*
 * Fills one profile plate for a user from the like log or the friends list, and sends taps on it
 * to that user's room or profile. Init sets the button label, builds the emblem icon and hides the
 * plate. SetLikedUserInfo or SetFriendUserInfo then store the user info and run the private
 * setters, which read that info and the last info-type fields to decide what to show. The card
 * icon and the friend-point texture are built once and reused across refreshes.
 */
using UnityEngine;
using System;

namespace Stage
{
	public class RoomLikeLogProfilePlate : MonoBehaviour 
	{
		private const string TEXT_LEVEL = "{0}";
		private const string BASE_NAME_RANK_ICON = "icon_user_rank_{0:00}_02";
		private const string CARD_S_SIZE = "Card/{0:000000}/card/card_{0:000000}_s";
		private const string FRIEND_POINT_ICON = "Item/item_99999_s";

		private const string LIKED_TEXT_NAME = "text_plate_116";
		private const string LIKE_TEXT_NAME = "text_plate_117";
		private const string LIKED_SPRITE = "text_room_like";
		private const string LIKED_ROOM_SPRITE = "icon_star_02_0{0:000000}";
		private const string LIKED_COUNT = "{0:000000}/{0:000000}";
		private const string ICON_NAME_ROOM_NO = "icon_room_";

		private const int FRIEND_ICON_SIZE_X = 32;

		private GameObject _cardIcon = null;
		/// <summary>
		/// The leader card id whose texture is currently loaded; the texture is reloaded only when
		/// this id changes.
		/// </summary>
		private int _prevCardId = 0;

		private	RoomPopupLikeLog.eInfoType 				_prevInfoType;
		private	RoomPopupFriendsList.eInfoType			_prevInfoTypeFriends;
		private WorkRoomLikedUserInfo 					_likedUserInfo = new WorkRoomLikedUserInfo();
		/// <summary>
		/// Set once the friend-point texture has been loaded and scaled, so later refreshes only
		/// toggle its visibility.
		/// </summary>
		private bool 									_setFriendPointFlag = false;
		private EmblemIcon 								_emblemIcon = null;

		[SerializeField] private GameObject				_newIcon;
		[SerializeField] private GameObject				_parentCardIcon;
		[SerializeField] private UISprite				_rankIcon;
		[SerializeField] private UILabel				_labelUserName;
		[SerializeField] private UILabel				_labelUserLevel;
		[SerializeField] private UILabel				_labelLikeTime;
		[SerializeField] private UILabel				_labelComment;
		[SerializeField] private UITexture				_textureFriendPoint;
		[SerializeField] private UISprite				_roomNoIcon;
		[SerializeField] private UILabel				_labelLikedPoint;
		[SerializeField] private UILabel				_labelButton;
		[SerializeField] private UISprite				_spriteLikePlateText;
		[SerializeField] private GameObject				_emblemParent;

		[SerializeField] private GameObject				_prefabCardIcon;
		[SerializeField] private GameObject				_prefabEmblemIcon;

		[SerializeField] private UILabel				_labelLikeRoomNum;

		//変更前と同じプロフィールが送られた時のため
		private int _prevRealIndex = -1;

		public void Init()
		{
			_labelButton.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0006);
			CreateEmblemIcon();
			gameObject.SetActive(false);
		}

		public void SetLikedUserInfo(WorkRoomLikedUserInfo likedUserInfo, int realIndex, RoomPopupLikeLog.eInfoType infoType)
		{
			gameObject.SetActive(true);

			//プロフィールの変更があったか
			if (_prevInfoType == infoType && _prevRealIndex == realIndex)
			{
				// The same list type and the same index mean the plate already shows this user, so
				// nothing is rebuilt. The initial -1 index lets the first call with a real index
				// through.
				return;
			}

			// The type has to be stored before the setters run, because they branch on it.
			_prevInfoType = infoType;

			_likedUserInfo = likedUserInfo;
			SetUserName();
			SetUserLevel();
			SetLikeTime();
			SetComment();
			SetLikedIcon();

			// In the friend case this hides the room-number icon, which SetLikedIcon shows only
			// for the other info types.
			SetActiveAddFriendPoint();

			SetRankIcon();
			SetCardIcon();
			SetEmblemIcon();

			//保持
			_prevRealIndex = realIndex;
		}

		//「いいねしてもらったユーザー」の「フレンド — マイルーム開放してもいいよと言った人」の情報受けわたし用
		public void SetFriendUserInfo(WorkRoomLikedUserInfo likedUserInfo, int realIndex, RoomPopupFriendsList.eInfoType infoType)
		{
			// There is no same-profile check here, so every call rebuilds the plate. _prevInfoType
			// keeps whatever the last like-log call stored. SetLikedIcon and
			// SetActiveAddFriendPoint treat the plate as a friend entry when either type field is
			// FRIEND. Storing realIndex here also feeds the early-return check in
			// SetLikedUserInfo.
			gameObject.SetActive(true);

			_prevInfoTypeFriends = infoType;

			_likedUserInfo = likedUserInfo;
			SetUserName();
			SetUserLevel();
			SetLikeTime();
			SetComment();
			SetLikedIcon();

			SetActiveAddFriendPoint();

			SetRankIcon();
			SetCardIcon();
			SetEmblemIcon();

			//保持
			_prevRealIndex = realIndex;
		}

		public void ObClickRoomButton()
		{
			//誰のルームかを保存
			SingletonMonoBehaviour<TempData>.instance.roomTemp.SetOtherData((int)_likedUserInfo.viewer_id,
			                                                                (string)_likedUserInfo.name,
			                                                                (int)_likedUserInfo.leader_card_id,
			                                                                (int)_likedUserInfo.producer_rank,
			                                                                (int)_likedUserInfo.card_star_rank,
			                                                                (int)_likedUserInfo.card_level,
																			(int)_likedUserInfo.emblem_id,
																			(int)_likedUserInfo.emblem_rank
																			);

			// Only the path from the viewer's own room goes straight to the other-room view. Both
			// branches reset the room change status after switching.
			var currentView = SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId();
			if (currentView == StageSceneDefine.eViewId.Room_Mine)
			{
				//マイルームならそのまま変更
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Room_Other);
				RoomSingleton<RoomDataManager>.instance.ResetRoomChangeStatus();
			}
			else
			{
				//マイルーム以外なら、一構造噛ませて、recv_otheroom_topに直接アクセスしないように
				SingletonMonoBehaviour<WorkDataManager>.instance.roomData.blankSceneViewId = 202;
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Room_Blank);
				RoomSingleton<RoomDataManager>.instance.ResetRoomChangeStatus();
			}
		}

		public void SetNewIcon(bool flag)
		{
			_newIcon.SetActive(flag);
		}

		//プロフィールシーンに飛ぶ
		public void OnClickRoomPlate()
		{
			SingletonMonoBehaviour<TempData>.instance.profileTemp.SetProfile(SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId(), (int)_likedUserInfo.viewer_id);
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Profile_Top);
			RoomSingleton<RoomDataManager>.instance.ResetRoomChangeStatus();
		}

		//ユーザー名
		private void SetUserName()
		{
			_labelUserName.text = (string)_likedUserInfo.name;
		}

		//レベル
		private void SetUserLevel()
		{
			// TEXT_LEVEL is a bare placeholder, so the label shows only the number, for example
			// 42.
			_labelUserLevel.text = string.Format(TEXT_LEVEL, (int)_likedUserInfo.level);
		}

		//いいね時刻
		private void SetLikeTime()
		{
			// Only LIKED and LIKE entries show a time and swap the heading sprite. Any other
			// stored value hides the time label.
			if (_prevInfoType == RoomPopupLikeLog.eInfoType.LIKED || _prevInfoType == RoomPopupLikeLog.eInfoType.LIKE)
			{
				_labelLikeTime.gameObject.SetActive(true);
				_labelLikeTime.text = TimeUtil.ToUserTime((string)_likedUserInfo.like_time);

				if (_prevInfoType == RoomPopupLikeLog.eInfoType.LIKED)
				{
					_spriteLikePlateText.spriteName = LIKED_TEXT_NAME;
					ResourcesManager.ResizeUISprite(_spriteLikePlateText);
				}
				else if (_prevInfoType == RoomPopupLikeLog.eInfoType.LIKE)
				{
					_spriteLikePlateText.spriteName = LIKE_TEXT_NAME;
					ResourcesManager.ResizeUISprite(_spriteLikePlateText);
				}
			}
			else
			{
				_labelLikeTime.gameObject.SetActive(false);
			}
		}

		//コメント
		private void SetComment()
		{
			string comment = (string)_likedUserInfo.comment;
			
			// Comments longer than 16 characters are cut to their first 15 plus "...", so a
			// 20-character comment shows 15 characters and then "...". A comment of exactly 16
			// characters is shown whole.
			if (comment.Length > 16)
			{
				System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"(.{15}).*");
				_labelComment.text = regex.Replace(comment, @"$1...");
			}
			else
			{
				_labelComment.text = comment;
			}
		}

		//ルーム番号(オブジェが無かったのでスプライトでお茶を濁す)
		//いいね回数
		private void SetLikedIcon()
		{
			// Friend entries show the liked-rooms text only when like_flag is set, filling it from
			// room_liked_num and room_max_num. Other entries show the room-number sprite instead;
			// for example, room_id 5 gives icon_room_05.
			if (_prevInfoType == RoomPopupLikeLog.eInfoType.FRIEND || _prevInfoTypeFriends == RoomPopupFriendsList.eInfoType.FRIEND)
			{
				if ((bool)_likedUserInfo.like_flag)
				{
					_labelLikeRoomNum.gameObject.SetActive(true);
					_labelLikeRoomNum.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0146), _likedUserInfo.room_liked_num.ToString(), _likedUserInfo.room_max_num.ToString());
				}
				else
				{
					_labelLikeRoomNum.gameObject.SetActive(false);
				}
			}
			else
			{
                _roomNoIcon.spriteName = ICON_NAME_ROOM_NO + _likedUserInfo.room_id.ToString("D2");
                _roomNoIcon.gameObject.SetActive(true);
                _labelLikeRoomNum.gameObject.SetActive(false);
			}
		}

		//ファンポイント
		private void SetActiveAddFriendPoint()
		{
			//「フレンド」の場合はポイントの加算を行わないので非表示
			if (_prevInfoType == RoomPopupLikeLog.eInfoType.FRIEND || _prevInfoTypeFriends == RoomPopupFriendsList.eInfoType.FRIEND)
			{
				_textureFriendPoint.gameObject.SetActive(false);
				
				_roomNoIcon.gameObject.SetActive(false);
			}
			else
			{
				if (!_setFriendPointFlag)
				{
					// Loading, pixel-perfecting and scaling happen only on the first non-friend
					// refresh. Visibility is still set from viewer_add_point_flag on every refresh
					// below.
					var texInfo = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(FRIEND_POINT_ICON);
					_textureFriendPoint.mainTexture = texInfo;
					_textureFriendPoint.MakePixelPerfect();
					_textureFriendPoint.color = Color.white;
					
					//サイズを32pixに変更
					float scale = FRIEND_ICON_SIZE_X / _textureFriendPoint.localSize.x;
					
					Vector3 scaleVec = _textureFriendPoint.gameObject.transform.localScale;
					scaleVec.x = scale;
					scaleVec.y = scale;
					_textureFriendPoint.gameObject.transform.localScale = scaleVec;
					
					//オブジェの子供はスケールを1に戻す
					GameObject[] children = _textureFriendPoint.GetChildren(true);
					
					Vector3 scaleVecChild;
					// Children get the inverse scale so their combined scale stays at 1. For
					// example, a 64-pixel-wide texture gives scale 0.5, so the child scale is 2.
					float childScale = 1.0f / scale;
					for (int i = 0; i < children.Length; i++)
					{
						scaleVecChild = children[i].transform.localScale;
						scaleVecChild.x = childScale;
						scaleVecChild.y = childScale;
						children[i].transform.localScale = scaleVecChild;
					}
					
					_setFriendPointFlag = true;
				}
				
				_labelLikedPoint.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0008);
				_textureFriendPoint.gameObject.SetActive((bool)_likedUserInfo.viewer_add_point_flag);
			}
		}

		//ランクアイコン
		private void SetRankIcon()
		{
			// The producer rank is zero-padded to two digits, so rank 3 gives
			// icon_user_rank_03_02.
			string spriteName = string.Format(BASE_NAME_RANK_ICON, (int)_likedUserInfo.producer_rank);
			_rankIcon.spriteName = spriteName;
		}

		//リーダーカードアイコン
		private void SetCardIcon()
		{
			CardIcon cardIcon = null;

			//カードアイコンを作る
			if (_cardIcon == null)
			{
				// The card icon is instantiated once with all overlays hidden and the small frame,
				// then reused for later users.
				_cardIcon = RoomUtil.CreatePrefab(_prefabCardIcon, _parentCardIcon);
				cardIcon = _cardIcon.GetComponent<CardIcon>();
				cardIcon.SetActiveAll(false);
				cardIcon.SetCardFrame((int)CardIcon.eCardFrameSize.SIZE_S);
			}
			else
			{
				cardIcon = _cardIcon.GetComponent<CardIcon>();
			}

			//最後に表示したカードと違うカードならテクスチャーを変える
			if (_prevCardId != (int)_likedUserInfo.leader_card_id)
			{
				//パス作成
				string pass = string.Format(CARD_S_SIZE, (int)_likedUserInfo.leader_card_id);

				//画像を取得してアイコンに設定
				var texInfo = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(pass);
				// The path pads the id to six digits in both places, so id 12 loads
				// Card/000012/card/card_000012_s. When the id has not changed, this block is
				// skipped and the same texture is not loaded again.
				cardIcon.SetTexture(texInfo);

				_prevCardId = (int)_likedUserInfo.leader_card_id;
			}

			//値設定
			cardIcon.cardId = (int)_likedUserInfo.leader_card_id;
			// Status, level and star rank are set on every call, even when the texture is kept.
			cardIcon.SetCardStatus((int)CardStatus.STATUS_COMMU_CLOSE);
			cardIcon.SetStatusLabel((int)_likedUserInfo.card_level);
			cardIcon.SetStarRank((int)_likedUserInfo.card_star_rank, CardIcon.eCardFrameSize.SIZE_XS);
		}

		private void CreateEmblemIcon()
		{
			// This guard keeps repeated Init calls to a single emblem icon.
			if (_emblemIcon != null) return;

			_emblemIcon = EmblemIcon.AddChild(_emblemParent, _prefabEmblemIcon);
		}

		private void SetEmblemIcon()
		{
			// Does nothing until Init has built the emblem icon.
			if (_emblemIcon == null) return;

			_emblemIcon.ChangeEmblem((int)_likedUserInfo.emblem_id, true, true, (int)_likedUserInfo.emblem_rank);
		}
	}
}
