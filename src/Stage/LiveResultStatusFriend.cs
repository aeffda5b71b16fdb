/*
 * Fills the supporter card panel on the live result screen with the card icon, friend or guest
 * ribbon, name, rank, level and emblem, and counts the friend points up from their old total to
 * the new one. Init must run first to set the button label and create the emblem. SetData then
 * reads the selected supporter and the result's point values from TempData, and
 * PlayFriendPointAnimation starts the count-up, which Update copies into the label. A natural
 * finish stops the count-up sound, shows the final total and raises _friendPointTextAnimeCallBack.
 * For Medley and Tour results the panel is hidden, and finishing only raises that callback.
 */
using System;
using UnityEngine;

namespace Stage
{
	public class LiveResultStatusFriend : MonoBehaviour
	{
		private const string ADD_TEXT = "[2D2D2D]([-][3DA1FF]+{0}[-][2D2D2D])[-]";

		private const string CARD_ICON_PATH = "Card/{0}/card/card_{0}_s";

		private const string RANK_ICON_NAME = "icon_user_rank_{0:00}_02";

		private const string FRIEND_RIBBON_NAME = "icon_ribbon_top_12";

		private const string GUEST_RIBBBON_NAME = "icon_ribbon_top_11";

		private const StaticText.TextId STATIC_TEXT_REQUEST_BUTTON_TEXT = StaticText.TextId.LiveResult0017;

		private const StaticText.TextId STATIC_TEXT_FRIEND_POINT = StaticText.TextId.LiveResult0049;

		private const StaticText.TextId STATIC_TEXT_ADD = StaticText.TextId.LiveResult0047;

		[SerializeField]
		private UITexture _cardIcon;

		[SerializeField]
		private UISprite _ribbonIcon;

		[SerializeField]
		private UILabel _userNameText;

		[SerializeField]
		private UISprite _userRankIcon;

		[SerializeField]
		private UILabel _cardLevelText;

		[SerializeField]
		private UILabel _friendPointText;

		[SerializeField]
		private LiveResultTextAnime _friendPointTextAnime;

		[SerializeField]
		private StageButton2D _friendRequestButton;

		[SerializeField]
		private BoxCollider _friendRequestButtonCollider;

		[SerializeField]
		private UILabel _friendRequestButtonText;

		[SerializeField]
		private GameObject _parentEmblemIcon;

		[SerializeField]
		private GameObject _prefabEmblemIcon;

		private EmblemIcon _emblemIcon;

		/// <summary>
		/// Lets AddFriendPointText append the gained-points suffix once. Init and
		/// FinishFriendPointAnimation set it again, so a second call before either of them appends
		/// nothing.
		/// </summary>
		private bool _friendPointTextAddFlag;

		/// <summary>
		/// Holds the last value written to the label, so Update formats the text only on frames
		/// where the count-up value has changed.
		/// </summary>
		private int _nowFriendPointValue;

		private bool _friendPointAnimeFlag;

		private string _friendPointStr;

		private TempData.LiveTempData.SupporterInfo _supporterInfo;

		/// <summary>
		/// Stays -1 until the count-up sound starts. It keeps the id from PlaySeFromId so that
		/// finishing can stop that same sound.
		/// </summary>
		private int _friendPointSeId = -1;

		private LiveResultStatus.eAnimeType _animeType;

		public LiveResultStatus.eAnimeType animeType
		{
			set
			{
				_animeType = value;
			}
		}

		public void Init()
		{
			_friendPointTextAddFlag = true;
			_friendPointAnimeFlag = false;
			_friendRequestButtonText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.LiveResult0017);
			CreateEmblem();
		}

		private void Update()
		{
			if (_friendPointAnimeFlag && _nowFriendPointValue != _friendPointTextAnime.nowValue)
			{
				_nowFriendPointValue = _friendPointTextAnime.nowValue;
				_friendPointText.text = string.Format(_friendPointStr, _nowFriendPointValue);
			}
		}

		public void SetData()
		{
			// Medley and Tour hide the panel before any supporter data is read. The play,
			// force-finish and finish methods test the same two types, so they never use the
			// fields left unset here.
			if (_animeType == LiveResultStatus.eAnimeType.Medley || _animeType == LiveResultStatus.eAnimeType.Tour)
			{
				base.gameObject.SetActive(false);
				return;
			}
			_supporterInfo = SingletonMonoBehaviour<TempData>.instance.liveTemp._selectSupporterInfo;
			// The card id fills both slots of the path, so card 100 loads
			// "Card/100/card/card_100_s".
			_cardIcon.mainTexture = (Texture2D)SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(string.Format("Card/{0}/card/card_{0}_s", _supporterInfo.cardData.GetCardId()), true, false);
			LiveResultStatusTouch component = _cardIcon.gameObject.GetComponent<LiveResultStatusTouch>();
			component.SetClickCallback(OnClick);
			// The request button starts disabled. SetEnableFriendButton can turn it on later, but
			// only for a supporter who is not already a friend.
			_friendRequestButton.isEnabled = false;
			if (_supporterInfo.friendFlag)
			{
				NGUISurpport.ChangeSprite(_ribbonIcon, "icon_ribbon_top_12", true);
			}
			else
			{
				NGUISurpport.ChangeSprite(_ribbonIcon, "icon_ribbon_top_11", true);
			}
			_userNameText.text = _supporterInfo.supporterName;
			// {0:00} pads the rank to two digits, so rank 5 gives "icon_user_rank_05_02".
			NGUISurpport.ChangeSprite(_userRankIcon, string.Format("icon_user_rank_{0:00}_02", _supporterInfo.supporterRank), true);
			_cardLevelText.text = _supporterInfo.cardData.level.ToString();
			ChangeEmblem(_supporterInfo.emblemId, _supporterInfo.emblemRank);
			_friendPointStr = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.LiveResult0049);
			_friendPointTextAnime.Init();
			// Update formats the label from nowValue, because the label needs the friend-point
			// text around the number.
			_friendPointTextAnime.setTextFlag = false;
			// The start is the new total minus the points gained. With friendPt 1200 and
			// addFriendPt 50, the count runs from 1150 to 1200.
			_friendPointTextAnime.startValue = (int)SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.friendPt - (int)SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.addFriendPt;
			_friendPointTextAnime.finishValue = (int)SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.friendPt;
			_friendPointTextAnime._callBackFinishAnimation = delegate
			{
				FinishFriendPointAnimation();
			};
			_friendPointText.text = string.Format(_friendPointStr, _friendPointTextAnime.startValue);
		}

		public void PlayFriendPointAnimation()
		{
			if (_animeType == LiveResultStatus.eAnimeType.Medley || _animeType == LiveResultStatus.eAnimeType.Tour)
			{
				FinishFriendPointAnimation();
				return;
			}
			_friendPointSeId = SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Count_Up, false);
			_friendPointAnimeFlag = true;
			// Seeds the last-shown value with the start so Update rewrites the label only once the
			// count-up moves away from the value already shown.
			_nowFriendPointValue = _friendPointTextAnime.startValue;
			_friendPointTextAnime.StartAnime();
		}

		public void ForceFinishFriendPointAnimation()
		{
			if (_animeType == LiveResultStatus.eAnimeType.Medley || _animeType == LiveResultStatus.eAnimeType.Tour)
			{
				FinishFriendPointAnimation();
			}
			else
			{
				// Clears the flag before FinishAnime so Update stops copying values into the
				// label.
				_friendPointAnimeFlag = false;
				_friendPointTextAnime.FinishAnime();
			}
		}

		public void SetEnableFriendButton(bool enable)
		{
			// For a supporter who is already a friend, the button keeps the disabled state SetData
			// gave it, whatever value is passed.
			if (!_supporterInfo.friendFlag)
			{
				_friendRequestButton.isEnabled = enable;
			}
		}

		public void SetCallBackFriendRequestButton(EventDelegate eventDelegate)
		{
			// Adds to the click list rather than replacing it, so each call stacks one more
			// delegate.
			_friendRequestButton.onClick.Add(eventDelegate);
		}

		public void SetRequestButtonColliderEnable(bool enable)
		{
			_friendRequestButtonCollider.enabled = enable;
		}

		public void AddFriendPointText()
		{
			if (_friendPointTextAddFlag)
			{
				_friendPointTextAddFlag = false;
				// Appends to whatever the label shows at that moment, normally the final total,
				// and formats the added points with the LiveResult0047 text.
				_friendPointText.text += string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.LiveResult0047), SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.addFriendPt);
			}
		}

		public delegate void OnEventNotification();

		public OnEventNotification _friendPointTextAnimeCallBack;

		public OnEventNotification _pushFriendRequestButton;

		private Action<int, bool> _onClickCallback;

		public void SetOnClickCallback(Action<int, bool> onClickCallback)
		{
			_onClickCallback = onClickCallback;
		}

		private void OnClick()
		{
			if (_onClickCallback != null)
			{
				// The card-icon touch always reports 0 and true to the registered handler.
				_onClickCallback(0, true);
			}
		}

		private void FinishFriendPointAnimation()
		{
			if (_animeType == LiveResultStatus.eAnimeType.Medley || _animeType == LiveResultStatus.eAnimeType.Tour)
			{
				if (_friendPointTextAnimeCallBack != null)
				{
					_friendPointTextAnimeCallBack();
				}
				return;
			}
			SingletonMonoBehaviour<AudioManager>.instance.StopSe(_friendPointSeId);
			_friendPointAnimeFlag = false;
			_friendPointText.text = string.Format(_friendPointStr, _friendPointTextAnime.finishValue);
			// Re-arms the suffix so AddFriendPointText can append the gained points after the
			// count-up ends.
			_friendPointTextAddFlag = true;
			if (_friendPointTextAnimeCallBack != null)
			{
				_friendPointTextAnimeCallBack();
			}
		}

		private void CreateEmblem()
		{
			// Creates the emblem only once, so calling Init again reuses the existing icon.
			if (!(_emblemIcon != null))
			{
				_emblemIcon = EmblemIcon.AddChild(_parentEmblemIcon, _prefabEmblemIcon);
			}
		}

		public void ChangeEmblem(int emblemId, int emblemRank)
		{
			// Does nothing until CreateEmblem has run, which means Init must come before SetData
			// for the emblem to show.
			if (!(_emblemIcon == null))
			{
				_emblemIcon.ChangeEmblem(emblemId, true, true, emblemRank);
			}
		}
	}
}
