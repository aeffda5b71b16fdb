/*
 * Builds one supporter entry in a live's guest-selection list. Init places a card icon and an
 * emblem under the plate and caches the selected live. SetData then fills the labels, raises the
 * card's stat scales by the live type and the room's per-attribute percentages, and picks which
 * stat the card icon shows from the stored sort type. The plate shows either a leader-skill panel
 * or a parameter panel, and the display-type and fade methods switch or fade between them. Init
 * must run before any method that touches the card icon or emblem, and SetSortType before SetData
 * for the icon label to match.
 */
using UnityEngine;
using System;

namespace Stage
{
	public class LiveSelectGuestSelectPlate : MonoBehaviour
	{
		/// <summary>
		/// Sprite name pattern for the rank icon, where {0:00} pads the rank to two digits, so rank
		/// 7 gives icon_user_rank_07_02. SetData builds the same string inline.
		/// </summary>
		private const string USER_ICON = "icon_user_rank_{0:00}_02";

		private const string CARD_NAME = "Card/{0}/card/card_{0}_s";

		private const StaticText.TextId STATIC_TEXT_CARD_LEVEL = StaticText.TextId.LiveSelect0023;

		private const StaticText.TextId STATIC_TEXT_PARAMETER = StaticText.TextId.LiveSelect0057;

		/// <summary>
		/// Selects which of the two info panels is visible, either _leaderSkillInfo or
		/// _parameterInfo.
		/// </summary>
		public enum eDisplayType
		{
			leaderSkill = 0,
			parameter = 1
		}

		/// <summary>
		/// Reset to 0 by Init and copied into the card icon's cardIndex by SetData.
		/// </summary>
		private int _index;

		[SerializeField]
		private UILabel _hpText;

		[SerializeField]
		private UILabel _vocalText;

		[SerializeField]
		private UILabel _danceText;

		[SerializeField]
		private UILabel _visualText;

		[SerializeField]
		private UILabel _friendPointText;

		[SerializeField]
		private UILabel _userNameText;

		[SerializeField]
		private UILabel _totalParameterText;

		[SerializeField]
		private UILabel _leaderSkillExplainText;

		[SerializeField]
		private UISprite _userRankIcon;

		[SerializeField]
		private UISprite _friendIcon;

		[SerializeField]
		private UIWidget _leaderSkillInfo;

		[SerializeField]
		private UIWidget _parameterInfo;

		[SerializeField]
		private StageButton2D _mainPlate;

		[SerializeField]
		private GameObject _cardIconObject;

		[SerializeField]
		private GameObject _prefabEmblemIcon;

		[SerializeField]
		private GameObject _parentEmblemIcon;

		/// <summary>
		/// Looked up once in Init. SetData compares its type against the card attribute to decide
		/// the flat stat bonus.
		/// </summary>
		private WorkLiveData.LiveData _selectLiveData;

		private LiveSelectGuestSelectPlate.eDisplayType _displayType;

		/// <summary>
		/// Local offset at which Init places the instantiated card icon inside the plate.
		/// </summary>
		private Vector3 CARD_ICON_POSITION = new Vector3(-356f, 2f, 0f);

		/// <summary>
		/// Width limit for the leader-skill label at font size 20. Wider text is re-laid out at
		/// size 18 with one unit tighter spacing.
		/// </summary>
		private float CENTER_SKILL_WIDTH_MAX = 565f;

		private CardIcon _cardIcon;

		private LiveCharacterParam _characterParam = default(LiveCharacterParam);

		/// <summary>
		/// Chooses the stat the card icon label shows. Values 0 to 4 are handled, and any other
		/// value leaves the icon status as it was.
		/// </summary>
		private int _sortType;

		/// <summary>
		/// Set when the application loses focus. ReActivePlate clears it.
		/// </summary>
		private bool _isSuspended;

		private EmblemIcon _emblemIcon;

		public int index
		{
			get
			{
				return this._index;
			}
			set
			{
				this._index = value;
			}
		}

		public LiveSelectGuestSelectPlate.eDisplayType displayType
		{
			get
			{
				return this._displayType;
			}
			set
			{
				this._displayType = value;
			}
		}

		/// <summary>
		/// Must run once before SetData, SetPushEnable or the card icon callback setters, since the
		/// card icon is created only here.
		/// </summary>
		public void Init()
		{
			this._index = 0;
			// Instantiates the card icon prefab as a child of this plate. The CardIcon component
			// is taken from that copy.
			GameObject gameObject = NGUITools.AddChild(base.gameObject, this._cardIconObject);
			this._cardIcon = gameObject.GetComponent<CardIcon>();
			gameObject.transform.localPosition = this.CARD_ICON_POSITION;
			// The icon starts with all parts hidden and star rank hidden, with serialId fixed at 1
			// for every plate.
			this._cardIcon.SetActiveAll(false);
			this._cardIcon.serialId = 1;
			this._cardIcon.touchSeFlag = true;
			this._cardIcon.isAutoBlink = false;
			this._cardIcon.HideStarRankIcon();
			base.gameObject.transform.localScale = Vector3.one;
			// Takes the live whose id is in the live temp data. A plate set up here keeps that
			// live's bonus rules for every later SetData.
			this._selectLiveData = SingletonMonoBehaviour<WorkDataManager>.instance.liveData.dicitionary[(int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveId];
			// CreateEmblem returns early if an emblem already exists, so calling Init again does
			// not add a second emblem.
			this.CreateEmblem();
		}

		public void SetCallBackFunc(EventDelegate callBackDelegate)
		{
			this._mainPlate.onClick.Add(callBackDelegate);
		}

		/// <summary>
		/// Flips between the two modes. Each branch stores the new mode before showing its panel at
		/// full alpha.
		/// </summary>
		public void ChangeDisplayType()
		{
			if (this._displayType == LiveSelectGuestSelectPlate.eDisplayType.leaderSkill)
			{
				this._displayType = LiveSelectGuestSelectPlate.eDisplayType.parameter;
				this.ChangeDisplayParameter();
			}
			else if (this._displayType == LiveSelectGuestSelectPlate.eDisplayType.parameter)
			{
				this._displayType = LiveSelectGuestSelectPlate.eDisplayType.leaderSkill;
				this.ChangeDisplayLeaderSkill();
			}
		}

		/// <summary>
		/// Changes only the leader-skill panel's alpha. The deactivate-then-activate pair leaves
		/// that panel active even if it was hidden, so after a fade both panels may be showing
		/// until SetDisplayType picks one.
		/// </summary>
		public void FadeLeaderSkillDisplay(float alpha)
		{
			Color color = this._leaderSkillInfo.color;
			color.a = alpha;
			this._leaderSkillInfo.color = color;
			this._leaderSkillInfo.gameObject.SetActive(false);
			this._leaderSkillInfo.gameObject.SetActive(true);
		}

		public void FadeParameterDisplay(float alpha)
		{
			Color color = this._parameterInfo.color;
			color.a = alpha;
			this._parameterInfo.color = color;
			this._parameterInfo.gameObject.SetActive(false);
			this._parameterInfo.gameObject.SetActive(true);
		}

		/// <summary>
		/// Turns off both the button component and the BoxCollider so touches stop reaching the
		/// plate, and does the same for the card icon. The plate object needs a BoxCollider.
		/// </summary>
		public void SetPushEnable(bool enabled)
		{
			this._mainPlate.enabled = enabled;
			this._mainPlate.GetComponent<BoxCollider>().enabled = enabled;
			this._cardIcon.SetPushEnable(enabled);
		}

		/// <summary>
		/// Unlike ChangeDisplayType, this sets a given mode and resets that panel to full alpha.
		/// </summary>
		public void SetDisplayType(LiveSelectGuestSelectPlate.eDisplayType displayType)
		{
			this._displayType = displayType;
			if (displayType == LiveSelectGuestSelectPlate.eDisplayType.leaderSkill)
			{
				this.ChangeDisplayLeaderSkill();
			}
			else
			{
				if (displayType == LiveSelectGuestSelectPlate.eDisplayType.parameter)
				{
					this.ChangeDisplayParameter();
				}
			}
		}

		public void SetSortType(int sortType)
		{
			this._sortType = sortType;
		}

		/// <summary>
		/// Adapts the icon's two-argument callback to one argument by dropping serialId, which Init
		/// fixes at 1.
		/// </summary>
		public void SetCardIconCallbackOnClick(Action<int> callback)
		{
			this._cardIcon.CallbackOnClick = delegate(int index, int serialId)
			{
				callback(index);
			};
		}

		public void SetCardIconCallbackOnPress(Action<int> callback)
		{
			this._cardIcon.CallbackOnPress = delegate(int index, int serialId)
			{
				callback(index);
			};
		}

		/// <summary>
		/// Fills every label and the card icon from one supporter. The stat boosts below add to
		/// _characterParam after SetParam loads the card.
		/// </summary>
		public void SetData(TempData.LiveTempData.SupporterInfo data, Texture2D texture)
		{
			WorkCardData.CardData cardData = data.cardData;
			this._friendPointText.text = data.addFriendPoint.ToString();
			this._userNameText.text = data.supporterName;
			if (cardData.leaderSkillData != null)
			{
				this._leaderSkillExplainText.text = cardData.leaderSkillData.GetExplain();
			}
			else
			{
				this._leaderSkillExplainText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0064);
			}
			NGUISurpport.SetTextFormat(this._leaderSkillExplainText, TextDefine.eFontSize.Size_20, TextDefine.eFontColor.Black, TextDefine.eTextType.Normal);
			this._leaderSkillExplainText.spacingX = 0;
			// The width is measured after formatting at size 20. Only text that overflows at that
			// size is shrunk.
			if (this._leaderSkillExplainText.localSize.x > this.CENTER_SKILL_WIDTH_MAX)
			{
				NGUISurpport.SetTextFormat(this._leaderSkillExplainText, TextDefine.eFontSize.Size_18, TextDefine.eFontColor.Black, TextDefine.eTextType.Normal);
				this._leaderSkillExplainText.spacingX = -1;
			}
			this._characterParam.SetParam(cardData);
			// When the card's attribute equals the live's type, or the live's type is 4, each of
			// the three scales grows by 30.
			if (this._characterParam.attribute == (int)this._selectLiveData.GetType() || (int)this._selectLiveData.GetType() == 4)
			{
				this._characterParam.vocalScale += 30f;
				this._characterParam.danceScale += 30f;
				this._characterParam.visualScalel += 30f;
			}
			TempData.RoomTempData roomTemp = SingletonMonoBehaviour<TempData>.instance.roomTemp;
			// The room's per-attribute percentages are added on top, indexed by the card's
			// attribute.
			this._characterParam.vocalScale += roomTemp.liveParameterArray[this._characterParam.attribute].percentVocal;
			this._characterParam.danceScale += roomTemp.liveParameterArray[this._characterParam.attribute].percentDance;
			this._characterParam.visualScalel += roomTemp.liveParameterArray[this._characterParam.attribute].percentVisual;
			// The stats are read after all scale changes, so they include both boosts.
			int hp = this._characterParam.hp;
			int vocal = this._characterParam.vocal;
			int dance = this._characterParam.dance;
			int visual = this._characterParam.visual;
			// Each bonus is the boosted stat minus its base. For example, a vocal of 5200 on a
			// base of 4000 gives 1200.
			int vocalBonus = vocal - this._characterParam.baseVocal;
			int danceBonus = dance - this._characterParam.baseDance;
			int visualBonus = visual - this._characterParam.baseVisual;
			MasterDataManager instance = SingletonMonoBehaviour<MasterDataManager>.instance;
			this._hpText.text = hp.ToString();
			// The static text receives the stat as format argument 0 and its bonus as argument 1.
			this._vocalText.text = string.Format(instance.GetStaticText(StaticText.TextId.LiveSelect0057), vocal, vocalBonus);
			this._danceText.text = string.Format(instance.GetStaticText(StaticText.TextId.LiveSelect0057), dance, danceBonus);
			this._visualText.text = string.Format(instance.GetStaticText(StaticText.TextId.LiveSelect0057), visual, visualBonus);
			this._totalParameterText.text = (vocal + dance + visual).ToString();
			// Maps sort type to icon status and label: 4 gives status 4 with hp, 1 gives 5 with
			// vocal, 2 gives 6 with dance, 3 gives 7 with visual, and 0 gives 8 with the sum of
			// the three.
			if (this._sortType == 4)
			{
				this._cardIcon.SetCardStatus(4);
				this._cardIcon.SetStatusLabel(hp);
			}
			else
			{
				if (this._sortType == 1)
				{
					this._cardIcon.SetCardStatus(5);
					this._cardIcon.SetStatusLabel(vocal);
				}
				else
				{
					if (this._sortType == 2)
					{
						this._cardIcon.SetCardStatus(6);
						this._cardIcon.SetStatusLabel(dance);
					}
					else
					{
						if (this._sortType == 3)
						{
							this._cardIcon.SetCardStatus(7);
							this._cardIcon.SetStatusLabel(visual);
						}
						else
						{
							if (this._sortType == 0)
							{
								this._cardIcon.SetCardStatus(8);
								this._cardIcon.SetStatusLabel(vocal + dance + visual);
							}
						}
					}
				}
			}
			NGUISurpport.ChangeSprite(this._userRankIcon, string.Format("icon_user_rank_{0:00}_02", data.supporterRank), true);
			if (data.friendFlag)
			{
				this._friendIcon.enabled = true;
			}
			else
			{
				this._friendIcon.enabled = false;
			}
			this._cardIcon.SetTexture(texture);
			this._cardIcon.cardIndex = this._index;
			this.ChangeEmblem((int)data.emblemId, (int)data.emblemRank);
			// Deactivating and reactivating the plate after filling makes its children re-enable
			// with the new content.
			base.gameObject.SetActive(false);
			base.gameObject.SetActive(true);
		}

		/// <summary>
		/// Resets the alpha to 1 so a partial fade does not carry over, then shows only the
		/// parameter panel.
		/// </summary>
		private void ChangeDisplayParameter()
		{
			Color color = this._parameterInfo.color;
			color.a = 1f;
			this._parameterInfo.color = color;
			this._leaderSkillInfo.gameObject.SetActive(false);
			this._parameterInfo.gameObject.SetActive(true);
		}

		/// <summary>
		/// Mirror of ChangeDisplayParameter, showing only the leader-skill panel at full alpha.
		/// </summary>
		private void ChangeDisplayLeaderSkill()
		{
			Color color = this._leaderSkillInfo.color;
			color.a = 1f;
			this._leaderSkillInfo.color = color;
			this._leaderSkillInfo.gameObject.SetActive(true);
			this._parameterInfo.gameObject.SetActive(false);
		}

		/// <summary>
		/// Unity focus message. Only losing focus is recorded, and regaining focus changes nothing
		/// here.
		/// </summary>
		private void OnApplicationFocus(bool focusStatus)
		{
			if (!focusStatus)
			{
				this._isSuspended = true;
			}
		}

		/// <summary>
		/// Refreshes the plate once after a focus loss. The flag is cleared only when the plate
		/// itself is active, so an inactive plate keeps the flag until a later call.
		/// </summary>
		public void ReActivePlate()
		{
			if (this._isSuspended && base.gameObject.activeSelf)
			{
				base.gameObject.SetActive(false);
				base.gameObject.SetActive(true);
				this._isSuspended = false;
			}
		}

		private void CreateEmblem()
		{
			if (this._emblemIcon != null)
			{
				return;
			}
			this._emblemIcon = EmblemIcon.AddChild(this._parentEmblemIcon, this._prefabEmblemIcon);
		}

		/// <summary>
		/// Does nothing before CreateEmblem has made the emblem. Otherwise the id and rank go
		/// straight to the emblem icon.
		/// </summary>
		public void ChangeEmblem(int emblemId, int emblemRank)
		{
			if (this._emblemIcon == null)
			{
				return;
			}
			this._emblemIcon.ChangeEmblem(emblemId, true, true, emblemRank);
		}
	}
}
