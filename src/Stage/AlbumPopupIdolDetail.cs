/*
 * Drives an album popup that shows one card's details: artwork, stats, skills, character profile
 * and a comment that may have a voice. CreateDetailFrame must run first, since it stores the
 * download manager, clones the card icon and caches the sprites and scripts that the other methods
 * read. Start then scales the stage sprite. Each SetCardData call fills every widget from master
 * data, downloads textures through the download manager when none are passed in, and records
 * whether the card has a voice. Tab presses switch between the status and profile panels, and
 * button presses open the heart-anime popup, go to the idol story view or, through the card icon,
 * change to the album detail view.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	public class AlbumPopupIdolDetail : MonoBehaviour
	{
		/// <summary>
		/// Type of CallbackBackKeyFlag, which SetBackKeyFlag invokes with the flag it receives from
		/// the heart-anime popup.
		/// </summary>
		public delegate void CallbackBackFunc(bool flag);

		/// <summary>
		/// Values match the _status field: 0 while the status panel is shown and 1 while the
		/// profile panel is shown.
		/// </summary>
		public enum eDetailStatus
		{
			Status,
			Profile
		}

		/// <summary>
		/// Profile heading sprite names. SetFrameType fills the two-digit slot with the attribute
		/// number, so attribute 2 gives "text_profile_02_001". The suffixes do not follow the
		/// declaration order: size uses 005 and birth uses 006.
		/// </summary>
		private const string KANA_TEXT = "text_profile_{0:00}_001";

		private const string HEIGHT_TEXT = "text_profile_{0:00}_002";

		private const string AGE_TEXT = "text_profile_{0:00}_003";

		private const string WEIGHT_TEXT = "text_profile_{0:00}_004";

		private const string BIRTH_TEXT = "text_profile_{0:00}_006";

		private const string BLOOD_TEXT = "text_profile_{0:00}_008";

		private const string DOMINANT_TEXT = "text_profile_{0:00}_009";

		private const string SIZE_TEXT = "text_profile_{0:00}_005";

		private const string STAR_TEXT = "text_profile_{0:00}_007";

		private const string FROM_TEXT = "text_profile_{0:00}_010";

		private const string HOBBY_TEXT = "text_profile_{0:00}_011";

		private const string CV_TEXT = "text_profile_{0:00}_012";

		/// <summary>
		/// Plate sprites that SetFrameType assigns for attributes 1, 2 and 3 in that order.
		/// </summary>
		private const string CUTE_FRAME = "plate_06_s";

		private const string COOL_FRAME = "plate_07_s";

		private const string PASSION_FRAME = "plate_08_s";

		/// <summary>
		/// Filled with a two-digit rarity, so rarity 5 gives "icon_rarity_05".
		/// </summary>
		private const string RARITY_ICON = "icon_rarity_{0:00}";

		private const string ATTRIBUTE_ICON = "icon_type_{0:00}";

		/// <summary>
		/// "{0:00000}" pads to at least five digits, so card 123 becomes "card_00123_l.unity3d",
		/// while a six-digit id such as 100001 stays as it is.
		/// </summary>
		private const string CARD_XL_ASSET = "card_{0:00000}_l.unity3d";

		/// <summary>
		/// Same value that SetCardData passes to StageUtil.LineHeadWrap for the comment text.
		/// </summary>
		private const int CHARA_COMMENT_LINE_MAX_CHAR = 18;

		/// <summary>
		/// Local y of the character texture, divided by ResourcesManager.TextureScaleRatio in
		/// SetCardData.
		/// </summary>
		private const float PETIT_POSITION_Y = -47f;

		/// <summary>
		/// Label text length at or above which SetSwitchTypeImageOn and SetSwitchTypeImageOff move
		/// the label's x position to 0.
		/// </summary>
		private const int LIMIT_TEXT_FIX_LENGTH = 6;

		/// <summary>
		/// Prefab cloned once by CreateDetailFrame under _cardObject; the clone's CardIcon
		/// component is kept in _cardIconScript.
		/// </summary>
		[SerializeField]
		private GameObject _cardIcon;

		[SerializeField]
		private UITexture _characterTexture;

		/// <summary>
		/// Its UISprite is cached in _petitStageSprite, and SetCardData gives it a new sprite per
		/// attribute and rarity.
		/// </summary>
		[SerializeField]
		private GameObject _petitStageObject;

		[SerializeField]
		private UISprite _attributeIcon;

		[SerializeField]
		private UISprite _rarityIcon;

		[SerializeField]
		private UILabel _charaNameLabel;

		[SerializeField]
		private UILabel _hpLabel;

		[SerializeField]
		private UILabel _vocalLabel;

		[SerializeField]
		private UILabel _danceLabel;

		[SerializeField]
		private UILabel _visualLabel;

		[SerializeField]
		private UILabel _centerSkillLabel;

		[SerializeField]
		private UILabel _centerSkillEffectLabel;

		[SerializeField]
		private UILabel _skillLabel;

		[SerializeField]
		private UILabel _skillEffectLabel;

		[SerializeField]
		private UILabel _kanaLabel;

		[SerializeField]
		private UILabel _heightLabel;

		[SerializeField]
		private UILabel _ageLabel;

		[SerializeField]
		private UILabel _weightLabel;

		[SerializeField]
		private UILabel _birthLabel;

		[SerializeField]
		private UILabel _bloodLabel;

		[SerializeField]
		private UILabel _dominantLabel;

		[SerializeField]
		private UILabel _sizeLabel;

		[SerializeField]
		private UILabel _starLabel;

		[SerializeField]
		private UILabel _fromLabel;

		[SerializeField]
		private UILabel _hobbyLabel;

		[SerializeField]
		private UILabel _cvLabel;

		[SerializeField]
		private UILabel _commentLabel;

		/// <summary>
		/// Plates behind the profile rows. SetFrameType sets all twelve of them to the attribute's
		/// plate.
		/// </summary>
		[SerializeField]
		private UISprite _kanaFrame;

		[SerializeField]
		private UISprite _heightFrame;

		[SerializeField]
		private UISprite _agetFrame;

		[SerializeField]
		private UISprite _weightFrame;

		[SerializeField]
		private UISprite _birthFrame;

		[SerializeField]
		private UISprite _bloodFrame;

		[SerializeField]
		private UISprite _dominatFrame;

		[SerializeField]
		private UISprite _sizeFrame;

		[SerializeField]
		private UISprite _starFrame;

		[SerializeField]
		private UISprite _fromFrame;

		[SerializeField]
		private UISprite _hobbyFrame;

		/// <summary>
		/// Hidden together with _cvLabel when the character's voice string is empty.
		/// </summary>
		[SerializeField]
		private UISprite _cvFrame;

		/// <summary>
		/// Heading sprites for the profile rows, renamed by SetFrameType for each attribute.
		/// </summary>
		[SerializeField]
		private UISprite _kanaText;

		[SerializeField]
		private UISprite _heightText;

		[SerializeField]
		private UISprite _ageText;

		[SerializeField]
		private UISprite _weightText;

		[SerializeField]
		private UISprite _birthText;

		[SerializeField]
		private UISprite _bloodText;

		[SerializeField]
		private UISprite _dominatText;

		[SerializeField]
		private UISprite _sizeText;

		[SerializeField]
		private UISprite _starText;

		[SerializeField]
		private UISprite _fromText;

		[SerializeField]
		private UISprite _hobbyText;

		[SerializeField]
		private UISprite _cvText;

		/// <summary>
		/// One of these two panels is active at a time. OnClickTypeButton swaps them, and
		/// CreateDetailFrame starts with the status panel showing.
		/// </summary>
		[SerializeField]
		private GameObject _statusPanel;

		[SerializeField]
		private GameObject _profilePanel;

		/// <summary>
		/// Tab buttons matched by GameObject name in OnClickTypeButton. Index 0 gets the tab_02_01
		/// sprites and every other index gets the tab_02_03 sprites.
		/// </summary>
		[SerializeField]
		private GameObject[] _switchButtons;

		[SerializeField]
		private GameObject _cardObject;

		[SerializeField]
		private StageButton2D _sinaiButton;

		[SerializeField]
		private GameObject _voiceIconObject;

		/// <summary>
		/// Its MemberDetailCommentFrame receives the voice click handler when the card's comment
		/// has a voice.
		/// </summary>
		[SerializeField]
		private GameObject _commentFrame;

		private CardIcon _cardIconScript;

		/// <summary>
		/// 0 means the status tab and 1 the profile tab, as in eDetailStatus. It starts at 0 to
		/// match the panels that CreateDetailFrame activates.
		/// </summary>
		private int _status;

		/// <summary>
		/// Index in _switchButtons of the tab drawn as on. It starts at 0, so the tab at index 0 is
		/// taken to be selected at first.
		/// </summary>
		private int _switchNum;

		private IconDownloadManager _downloadManager;

		private UISprite _petitStageSprite;

		/// <summary>
		/// Set by SetCardData when the card's comment has a voice. PlayVoiceData plays nothing
		/// while it is false.
		/// </summary>
		private bool _voiceFlag;

		private int _cardId;

		private MemberDetailCommentFrame _commonFrameScript;

		private MasterCardData.CardData _cardData;

		/// <summary>
		/// Optional extra handler set through SetScriptAndDelegate. OnButtonPressed writes the
		/// popup into its first parameter before registering it.
		/// </summary>
		private EventDelegate _eventDelegate;

		[SerializeField]
		private Popup _instanceSelectplayHeartAnimePopupDialog;

		/// <summary>
		/// Its _enableOutAnimation is cleared before this popup leaves for the story view or the
		/// detail view.
		/// </summary>
		[SerializeField]
		private AlbumList _albumList;

		[SerializeField]
		private Popup _popup;

		/// <summary>
		/// Asset names passed to the resource manager by RequestXLCard. CreateDetailFrame adds its
		/// single entry so that index 0 exists.
		/// </summary>
		private List<string> _list = new List<string>();

		/// <summary>
		/// Set by the owner and raised through SetBackKeyFlag.
		/// </summary>
		public AlbumPopupIdolDetail.CallbackBackFunc CallbackBackKeyFlag;

		/// <summary>
		/// Must run once before SetCardData, RequestXLCard or Start, because it fills
		/// _downloadManager, _cardIconScript, _petitStageSprite, _commonFrameScript and the first
		/// _list entry, which those methods read.
		/// </summary>
		public void CreateDetailFrame(IconDownloadManager downloadManager)
		{
			this._downloadManager = downloadManager;
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this._cardIcon);
			// Setting transform.parent keeps the world transform, so the scale and local position
			// are reset right after to fit the clone into _cardObject.
			gameObject.transform.parent = this._cardObject.transform;
			gameObject.transform.localScale = Vector3.one;
			gameObject.transform.localPosition = Vector3.zero;
			this._cardIconScript = gameObject.GetComponent<CardIcon>();
			// The clone starts with all its parts hidden and frame 3. SetCardData supplies the
			// texture and the click handler later.
			this._cardIconScript.SetActiveAll(false);
			this._cardIconScript.SetCardFrame(3);
			this._petitStageSprite = this._petitStageObject.GetComponent<UISprite>();
			this._commonFrameScript = this._commentFrame.GetComponent<MemberDetailCommentFrame>();
			this._statusPanel.SetActive(true);
			this._profilePanel.SetActive(false);
			this._list.Add("card_100001_l.unity3d");
			this._sinaiButton.isEnabled = true;
		}

		/// <summary>
		/// Overwrites the one list entry, so each call asks only for the latest card's asset. For
		/// example, cardId 100001 gives "card_100001_l.unity3d". The coroutine ends when the
		/// resource manager's download coroutine ends.
		/// </summary>
		public IEnumerator RequestXLCard(int cardId)
		{
			this._list[0] = string.Format("card_{0:00000}_l.unity3d", cardId);
			yield return base.StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset(this._list, null, true, false));
			yield break;
		}

		/// <summary>
		/// Needs _petitStageSprite, which CreateDetailFrame sets. Sizes the sprite to its pixel
		/// size, then scales x and y by ResourcesManager.TextureScaleRatio and leaves z at 1.
		/// </summary>
		private void Start()
		{
			this._petitStageSprite.MakePixelPerfect();
			float textureScaleRatio = ResourcesManager.TextureScaleRatio;
			Vector3 one = Vector3.one;
			one.x = textureScaleRatio;
			one.y = textureScaleRatio;
			this._petitStageSprite.transform.localScale = one;
		}

		/// <summary>
		/// Fills every widget for one card. The texture arguments let a caller that already holds
		/// the large icon or the petit texture skip the downloads. The optional callback runs last,
		/// after all labels and sounds are set.
		/// </summary>
		public void SetCardData(MasterCardData.CardData cardData, Action callback = null, Texture2D charaTexture = null, Texture2D charaPetitTexture = null)
		{
			this._cardData = cardData;
			this._cardId = (int)this._cardData.id;
			// Stores the id in the shared TempData album detail state.
			SingletonMonoBehaviour<TempData>.instance.albumDetailTemp.cardId = this._cardData.id;
			if (charaTexture == null)
			{
				// Asynchronous download. The callback compares the id with the card shown now, so
				// a texture that arrives after a later SetCardData call is dropped instead of
				// replacing the newer card's image.
				this._downloadManager.RequestGetTexture((int)this._cardData.id, IconDownloadManager.DownloadType.CardIconL, delegate(Texture2D texture, int id)
				{
					if ((int)this._cardData.id == id)
					{
						this._cardIconScript.SetTexture(texture);
					}
				}, (int)2u);
			}
			else
			{
				this._cardIconScript.SetTexture(charaTexture);
			}
			// A click on the card icon goes to CallbackOnClick, which changes to the album detail
			// view.
			this._cardIconScript.CallbackOnClick = new CardIcon.DelegataFunc(this.CallbackOnClick);
			if (charaPetitTexture == null)
			{
				this._downloadManager.RequestGetTexture((int)this._cardData.id, IconDownloadManager.DownloadType.Petit, delegate(Texture2D texture, int id)
				{
					if ((int)this._cardData.id == id)
					{
						this._characterTexture.mainTexture = texture;
						this._characterTexture.MakePixelPerfect();
					}
				}, (int)4u);
			}
			else
			{
				this._characterTexture.mainTexture = charaPetitTexture;
				this._characterTexture.MakePixelPerfect();
			}
			// y is always -47 divided by TextureScaleRatio. x comes from the master image position
			// data when an entry exists; otherwise the current x is kept. With petitPositionX 30
			// and a ratio of 2, the position becomes (15, -23.5).
			Vector3 localPosition = this._characterTexture.gameObject.transform.localPosition;
			MasterCardImagePosition.CardImagePosition cardImagePosition = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardImagePosition.Get((int)cardData.id);
			if (cardImagePosition != null)
			{
				localPosition.x = (float)cardImagePosition.petitPositionX / ResourcesManager.TextureScaleRatio;
				localPosition.y = -47f / ResourcesManager.TextureScaleRatio;
				this._characterTexture.gameObject.transform.localPosition = localPosition;
			}
			else
			{
				localPosition.y = -47f / ResourcesManager.TextureScaleRatio;
				this._characterTexture.gameObject.transform.localPosition = localPosition;
			}
			// Pairs of rarities share a stage level: 1–2 give 1, 3–4 give 2, 5–6 give 3 and 7–8
			// give 4, and any other rarity keeps 0. Attribute 3 with rarity 6 gives
			// "petit_stage_03_3".
			int num = 0;
			switch (this._cardData.rarity)
			{
			case 1:
			case 2:
				num = 1;
				break;
			case 3:
			case 4:
				num = 2;
				break;
			case 5:
			case 6:
				num = 3;
				break;
			case 7:
			case 8:
				num = 4;
				break;
			}
			string spriteName = string.Format("petit_stage_{0:00}_{1}", this._cardData.attribute, num);
			this._petitStageSprite.spriteName = spriteName;
			// Applies the same sizing and scaling as Start again, after the sprite name has
			// changed.
			this._petitStageSprite.MakePixelPerfect();
			float textureScaleRatio = ResourcesManager.TextureScaleRatio;
			Vector3 one = Vector3.one;
			one.x = textureScaleRatio;
			one.y = textureScaleRatio;
			this._petitStageSprite.transform.localScale = one;
			this._charaNameLabel.text = this._cardData.name;
			// The stat labels show the card's minimum values.
			this._hpLabel.text = this._cardData.hpMin.ToString();
			this._vocalLabel.text = this._cardData.vocalMin.ToString();
			this._danceLabel.text = this._cardData.danceMin.ToString();
			this._visualLabel.text = this._cardData.visualMin.ToString();
			// TryGetValue leaves the out variable null when the id is missing, and both skill
			// labels then show "---".
			MasterLeaderSkillData.LeaderSkillData leaderSkillData = null;
			SingletonMonoBehaviour<MasterDataManager>.instance.masterLeaderSkillData.dictionary.TryGetValue((int)this._cardData.leaderSkillId, out leaderSkillData);
			this._centerSkillLabel.text = ((leaderSkillData == null) ? "---" : (string)leaderSkillData.name);
			this._centerSkillEffectLabel.text = ((leaderSkillData == null) ? "---" : (string)leaderSkillData.explain);
			MasterSkillData.SkillData skillData = null;
			SingletonMonoBehaviour<MasterDataManager>.instance.masterSkillData.dictionary.TryGetValue((int)cardData.liveSkillId, out skillData);
			this._skillLabel.text = ((skillData == null) ? "---" : (string)skillData.skillName);
			this._skillEffectLabel.text = ((skillData == null) ? "---" : (string)skillData.explain);
			// With no character data, most rows show "---", the birthday shows "-月-日", blood type
			// shows "-型" and sizes show "--/--/--".
			MasterCharaData.CharaData charaData = null;
			SingletonMonoBehaviour<MasterDataManager>.instance.masterCharaData.dictionary.TryGetValue((int)this._cardData.charaId, out charaData);
			this._kanaLabel.text = ((charaData == null) ? "---" : (string)charaData.nameKana);
			this._heightLabel.text = ((charaData == null) ? "---" : charaData.height_text.ToString());
			this._ageLabel.text = ((charaData == null) ? "---" : charaData.age_text.ToString());
			this._weightLabel.text = ((charaData == null) ? "---" : charaData.weight_text.ToString());
			this._birthLabel.text = ((charaData == null) ? "-月" : charaData.birth_month_text) + ((charaData == null) ? "-日" : charaData.birth_day_text);
			this._bloodLabel.text = ((charaData == null) ? "-型" : charaData.blood_type_text);
			this._dominantLabel.text = ((charaData == null) ? "---" : charaData.hand_text);
			this._sizeLabel.text = ((charaData == null) ? "--" : charaData.body_size_1_text) + "/" + ((charaData == null) ? "--" : charaData.body_size_2_text) + "/" + ((charaData == null) ? "--" : charaData.body_size_3_text);
			this._starLabel.text = ((charaData == null) ? "---" : charaData.constellation_text);
			this._fromLabel.text = ((charaData == null) ? "---" : charaData.home_town_text);
			this._hobbyLabel.text = ((charaData == null) ? "---" : (string)charaData.favorite);
			// The CV row is hidden only when the character exists and has an empty voice. With no
			// character data the row stays visible and shows "---".
			if (charaData != null && charaData.voice == string.Empty)
			{
				this._cvFrame.gameObject.SetActive(false);
				this._cvLabel.gameObject.SetActive(false);
			}
			else
			{
				this._cvFrame.gameObject.SetActive(true);
				this._cvLabel.gameObject.SetActive(true);
				this._cvLabel.text = ((charaData == null) ? "---" : (string)charaData.voice);
			}
			// An attribute other than 1–3 leaves the frame plates as the previous card set them,
			// but the icon and heading sprites are still renamed.
			this.SetFrameType((int)this._cardData.attribute);
			this._rarityIcon.spriteName = string.Format("icon_rarity_{0:00}", this._cardData.rarity);
			// Looks up the card's comment entry by key, with fixed arguments 5 and 1. When there
			// is none, the comment text is cleared, the voice icon hidden and _voiceFlag reset.
			ulong key = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments.GetKey((int)cardData.id, 5, 1);
			MasterCardComments.CardComments cardComments = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments.Get(key);
			if (cardComments != null)
			{
				this._commentLabel.text = StageUtil.LineHeadWrap(StageUtil.GetCardCommentWithInsert(key), 18);
				// The voice clip is loaded here so that a later click on the comment frame can
				// play it. The click handler is attached only for comments with a voice. A handler
				// attached for an earlier card stays in place, and PlayVoiceData then plays
				// nothing because _voiceFlag is false.
				if (cardComments.isVoice)
				{
					this._voiceIconObject.SetActive(true);
					SingletonMonoBehaviour<AudioManager>.instance.LoadCardVoice((int)cardData.id);
					this._voiceFlag = true;
					this._commonFrameScript.CallbackClick = new MemberDetailCommentFrame.CallbackFunc(this.OnClickVoice);
				}
				else
				{
					this._voiceIconObject.SetActive(false);
					this._voiceFlag = false;
				}
			}
			else
			{
				this._commentLabel.text = string.Empty;
				this._voiceIconObject.SetActive(false);
				this._voiceFlag = false;
			}
			// Plays the Tap_Long sound effect each time a card is shown.
			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Tap_Long, false);
			if (callback != null)
			{
				callback();
			}
		}

		/// <summary>
		/// Gives the profile plates and heading sprites the look of attribute 1, 2 or 3. Two-digit
		/// formatting turns 1 into "01", so attribute 1 uses "plate_06_s", "icon_type_01" and
		/// "text_profile_01_001" through "text_profile_01_012".
		/// </summary>
		private void SetFrameType(int attributeType)
		{
			switch (attributeType)
			{
			case 1:
				this._kanaFrame.spriteName = "plate_06_s";
				this._heightFrame.spriteName = "plate_06_s";
				this._agetFrame.spriteName = "plate_06_s";
				this._weightFrame.spriteName = "plate_06_s";
				this._birthFrame.spriteName = "plate_06_s";
				this._bloodFrame.spriteName = "plate_06_s";
				this._dominatFrame.spriteName = "plate_06_s";
				this._sizeFrame.spriteName = "plate_06_s";
				this._starFrame.spriteName = "plate_06_s";
				this._fromFrame.spriteName = "plate_06_s";
				this._hobbyFrame.spriteName = "plate_06_s";
				this._cvFrame.spriteName = "plate_06_s";
				break;
			case 2:
				this._kanaFrame.spriteName = "plate_07_s";
				this._heightFrame.spriteName = "plate_07_s";
				this._agetFrame.spriteName = "plate_07_s";
				this._weightFrame.spriteName = "plate_07_s";
				this._birthFrame.spriteName = "plate_07_s";
				this._bloodFrame.spriteName = "plate_07_s";
				this._dominatFrame.spriteName = "plate_07_s";
				this._sizeFrame.spriteName = "plate_07_s";
				this._starFrame.spriteName = "plate_07_s";
				this._fromFrame.spriteName = "plate_07_s";
				this._hobbyFrame.spriteName = "plate_07_s";
				this._cvFrame.spriteName = "plate_07_s";
				break;
			case 3:
				this._kanaFrame.spriteName = "plate_08_s";
				this._heightFrame.spriteName = "plate_08_s";
				this._agetFrame.spriteName = "plate_08_s";
				this._weightFrame.spriteName = "plate_08_s";
				this._birthFrame.spriteName = "plate_08_s";
				this._bloodFrame.spriteName = "plate_08_s";
				this._dominatFrame.spriteName = "plate_08_s";
				this._sizeFrame.spriteName = "plate_08_s";
				this._starFrame.spriteName = "plate_08_s";
				this._fromFrame.spriteName = "plate_08_s";
				this._hobbyFrame.spriteName = "plate_08_s";
				this._cvFrame.spriteName = "plate_08_s";
				break;
			}
			// The icon and headings change for any attribute value, unlike the plates above.
			this._attributeIcon.spriteName = string.Format("icon_type_{0:00}", attributeType);
			this._kanaText.spriteName = string.Format("text_profile_{0:00}_001", attributeType);
			this._heightText.spriteName = string.Format("text_profile_{0:00}_002", attributeType);
			this._ageText.spriteName = string.Format("text_profile_{0:00}_003", attributeType);
			this._weightText.spriteName = string.Format("text_profile_{0:00}_004", attributeType);
			this._birthText.spriteName = string.Format("text_profile_{0:00}_006", attributeType);
			this._bloodText.spriteName = string.Format("text_profile_{0:00}_008", attributeType);
			this._dominatText.spriteName = string.Format("text_profile_{0:00}_009", attributeType);
			this._sizeText.spriteName = string.Format("text_profile_{0:00}_005", attributeType);
			this._starText.spriteName = string.Format("text_profile_{0:00}_007", attributeType);
			this._fromText.spriteName = string.Format("text_profile_{0:00}_010", attributeType);
			this._hobbyText.spriteName = string.Format("text_profile_{0:00}_011", attributeType);
			this._cvText.spriteName = string.Format("text_profile_{0:00}_012", attributeType);
		}

		/// <summary>
		/// Finds the pressed button among _switchButtons by name. It acts only for "StatusButton"
		/// or "ProfileButton" when that panel is not already shown, so pressing the active tab does
		/// nothing. An empty array returns at once.
		/// </summary>
		public void OnClickTypeButton(GameObject button)
		{
			if (this._switchButtons.Length == 0)
			{
				return;
			}
			for (int i = 0; i < this._switchButtons.Length; i++)
			{
				if (button.name == this._switchButtons[i].name)
				{
					string name = this._switchButtons[i].name;
					if (name != null)
					{
						if (name == "StatusButton")
						{
							if (this._status == 1)
							{
								this._statusPanel.SetActive(true);
								this._profilePanel.SetActive(false);
								this._status = 0;
								// Turns the pressed tab on, turns the previous tab off, then
								// records the new index in _switchNum.
								this.SetSwitchTypeImageOn(i);
								this.SetSwitchTypeImageOff(this._switchNum);
								this._switchNum = i;
							}
						}
						else if (name == "ProfileButton" && this._status == 0)
						{
							this._statusPanel.SetActive(false);
							this._profilePanel.SetActive(true);
							this._status = 1;
							this.SetSwitchTypeImageOn(i);
							this.SetSwitchTypeImageOff(this._switchNum);
							this._switchNum = i;
						}
					}
				}
			}
		}

		/// <summary>
		/// Sets the tab's on sprite and restyles all its labels, inactive ones included, with white
		/// pink-tab text. Labels of 6 or more characters are moved to x 0.
		/// </summary>
		private void SetSwitchTypeImageOn(int switchNum)
		{
			StageButton2D component = this._switchButtons[switchNum].GetComponent<StageButton2D>();
			if (switchNum == 0)
			{
				component.normalSprite = "tab_02_01_on";
			}
			else
			{
				component.normalSprite = "tab_02_03_on";
			}
			UILabel[] componentsInChildren = component.GetComponentsInChildren<UILabel>(true);
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				NGUISurpport.SetTextFormat(componentsInChildren[i], TextDefine.eFontSize.Size_18, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Tab);
				if (componentsInChildren[i].text.Length >= 6)
				{
					Vector3 localPosition = componentsInChildren[i].transform.localPosition;
					localPosition.x = 0f;
					componentsInChildren[i].transform.localPosition = localPosition;
				}
			}
		}

		/// <summary>
		/// Mirror of SetSwitchTypeImageOn, using the off sprites and black white-tab text.
		/// </summary>
		private void SetSwitchTypeImageOff(int switchNum)
		{
			StageButton2D component = this._switchButtons[switchNum].GetComponent<StageButton2D>();
			if (switchNum == 0)
			{
				component.normalSprite = "tab_02_01_off";
			}
			else
			{
				component.normalSprite = "tab_02_03_off";
			}
			UILabel[] componentsInChildren = component.GetComponentsInChildren<UILabel>(true);
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				NGUISurpport.SetTextFormat(componentsInChildren[i], TextDefine.eFontSize.Size_18, TextDefine.eFontColor.Black, TextDefine.eTextType.White_Tab);
				if (componentsInChildren[i].text.Length >= 6)
				{
					Vector3 localPosition = componentsInChildren[i].transform.localPosition;
					localPosition.x = 0f;
					componentsInChildren[i].transform.localPosition = localPosition;
				}
			}
		}

		/// <summary>
		/// Routes by button name. Names other than "ButtonSinai" and "ButtonCommu" are ignored.
		/// </summary>
		public void OnButtonPressed(GameObject button)
		{
			string name = button.name;
			if (name != null)
			{
				if (!(name == "ButtonSinai"))
				{
					if (name == "ButtonCommu")
					{
						// Turns off the album list's out animation before changing to this
						// character's story selection view.
						this._albumList._enableOutAnimation = false;
						Story.Manager.Instance.ChangeIdolStorySelectView((int)this._cardData.charaId);
					}
				}
				else
				{
					// Stops any voice that is playing before the popup opens.
					if (SingletonMonoBehaviour<AudioManager>.instance.isPlayingVoice())
					{
						SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
					}
					this._instanceSelectplayHeartAnimePopupDialog.GetComponent<SelectPlayHeartAnimePopupDialog>().Init(this._cardData);
					this._instanceSelectplayHeartAnimePopupDialog.buttonType = Popup.eButtonType.CLOSE;
					this._instanceSelectplayHeartAnimePopupDialog.height = 515f;
					// The default handler closes the popup from its first button. When
					// SetScriptAndDelegate has supplied a delegate, that delegate gets the popup
					// as its first parameter and is registered on the same button, so it needs at
					// least one parameter.
					EventDelegate eventDelegate = new EventDelegate(this._instanceSelectplayHeartAnimePopupDialog, "Close");
					this._instanceSelectplayHeartAnimePopupDialog.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventDelegate);
					if (this._eventDelegate != null)
					{
						this._eventDelegate.parameters[0].value = this._instanceSelectplayHeartAnimePopupDialog;
						this._instanceSelectplayHeartAnimePopupDialog.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, this._eventDelegate);
					}
					// SetIcon and the back key relay are attached after Open.
					this._instanceSelectplayHeartAnimePopupDialog.Open();
					this._instanceSelectplayHeartAnimePopupDialog.GetComponent<SelectPlayHeartAnimePopupDialog>().SetIcon(this._cardData);
					this._instanceSelectplayHeartAnimePopupDialog.GetComponent<SelectPlayHeartAnimePopupDialog>().CallbackBackKeyFlag = new SelectPlayHeartAnimePopupDialog.CallbackBackFunc(this.SetBackKeyFlag);
				}
			}
		}

		/// <summary>
		/// Handles a click on the card icon. Turns off the album list's out animation, sets the
		/// return flag in TempData, plays Decide_1 and changes to the Album_Detail view.
		/// </summary>
		public void CallbackOnClick(int cardIndex, int serialId)
		{
			this._albumList._enableOutAnimation = false;
			SingletonMonoBehaviour<TempData>.instance.albumDetailTemp.returnFlag = true;
			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Decide_1, false);
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Album_Detail, false);
		}

		public void OnClickVoice()
		{
			this.PlayVoiceData();
		}

		/// <summary>
		/// Stops any voice that is playing, then plays the profile cue for _cardId only when the
		/// current card's comment has a voice.
		/// </summary>
		public void PlayVoiceData()
		{
			if (SingletonMonoBehaviour<AudioManager>.instance.isPlayingVoice())
			{
				SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
			}
			if (this._voiceFlag)
			{
				SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceCard(this._cardId, SoundDefine.eCardVoiceCueId.Profile, false);
			}
		}

		/// <summary>
		/// Passes the popup's back key flag on to the CallbackBackKeyFlag subscriber. Does nothing
		/// when there is no subscriber.
		/// </summary>
		public void SetBackKeyFlag(bool flag)
		{
			if (this.CallbackBackKeyFlag != null)
			{
				this.CallbackBackKeyFlag(flag);
			}
		}

		/// <summary>
		/// Stored here and used on the next ButtonSinai press.
		/// </summary>
		public void SetScriptAndDelegate(EventDelegate eventDelegate)
		{
			this._eventDelegate = eventDelegate;
		}
	}
}
