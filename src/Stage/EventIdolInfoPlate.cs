/*
 * Fills one plate of the recommended idol list with a card's details. SetData resolves the card,
 * or its evolved form when After is requested. It then sets the icons, textures, stats, voice
 * text, leader skill and live skill. Finally it shows extra skill-line sprites and moves the
 * warning according to the rendered height of the skill text. GetPlateHeight turns that same
 * height into the extra space the list adds under the plate, so it is meaningful only after
 * SetData has set the skill text.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class EventIdolInfoPlate : MonoBehaviour
	{
		// スキル詳細発効時のウォーニングの位置はスキル詳細の下の部分5atにあるので、
		// スキル詳細の4行目と5行目の間にくるように間隔を空けている
		public const int THREE_SKILL_EFFECT_HEIGHT = 106;
		/// <summary>
		/// Compared with the skill text label's height: at least 140 counts as four lines, and at
		/// least 106 as three lines.
		/// </summary>
		public const int FOUR_SKILL_EFFECT_HEIGHT = 140;

		/// <summary>
		/// Extra plate heights returned by GetPlateHeight for the three-line and four-line cases.
		/// </summary>
		private const int PLATE_THREE_SIZE = 32;
		private const int PLATE_FOUR_SIZE = 64;

		[System.Serializable]
		public class Status
		{
			public UILabel life;
			public UILabel vocal;
			public UILabel dance;
			public UILabel visual;
			public UILabel leaderSkill;
			public UILabel leaderSkillEffect;
			public UILabel skill;
			public UILabel skillEffect;
			public UISprite skillEffectLine3;
			public UISprite skillEffectLine4;
		}

		public enum eDispType
		{
			Before,
			After,
		}

		[SerializeField]
		private Status _status;

		[SerializeField]
		private UITexture _card;
		[SerializeField]
		private UITexture _petitChara;
		[SerializeField]
		private UISprite _iconAttribute;
		[SerializeField]
		private UISprite _iconRarity;
		[SerializeField]
		private UISprite _petitStage;
		[SerializeField]
		private UILabel _textName;
		[SerializeField]
		private UILabel _textCv;
		[SerializeField]
		private UISprite _warning;

		public void SetData(eDispType type, int cardId)
		{
			MasterCardData masterCardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData;
			MasterCardData.CardData cardData = masterCardData.GetData(cardId);
			// If the evolved card is not found, the base card is shown even when After was asked
			// for.
			if (cardData != null && type == eDispType.After)
			{
				MasterCardData.CardData evolCardData = masterCardData.GetData(cardData.evolutionId);
				if (evolCardData != null)
				{
					cardData = evolCardData;
				}
			}

			MasterCharaData masterCharaData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCharaData;
			MasterCharaData.CharaData charaData = null;
			if (masterCharaData.dictionary.ContainsKey(cardData.charaId))
			{
				charaData = masterCharaData.dictionary[cardData.charaId];
			}

			_iconAttribute.spriteName = string.Format("icon_type_{0:D2}", cardData.attribute);
			_iconRarity.spriteName = string.Format("icon_rarity_{0:D2}", cardData.rarity);
			int stage = 1;
			// Rarity maps to a small stage number: 7 or more gives 4, 5–6 gives 3, 3–4 gives 2,
			// and below that 1. For example, rarity 6 gives "petit_stage_XX_3".
			if (cardData.rarity >= 7)
			{
				stage = 4;
			}
			else if (cardData.rarity >= 5)
			{
				stage = 3;
			}
			else if (cardData.rarity >= 3)
			{
				stage = 2;
			}
			_petitStage.spriteName = string.Format("petit_stage_{0:D2}_{1}", cardData.attribute, stage);
			// D6 pads the id to six digits in both places, so id 1234 loads
			// "Card/001234/card/card_001234_l".
			_card.mainTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(string.Format("Card/{0:D6}/card/card_{0:D6}_l", cardData.id), true, false);
			// MakePixelPerfect sets the widget to the texture's native size before that size is
			// passed through calcTextureSize.
			_card.MakePixelPerfect();
			_card.width = ResourcesManager.calcTextureSize(_card.width);
			_card.height = ResourcesManager.calcTextureSize(_card.height);

			_petitChara.mainTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(string.Format("Card/{0:D6}/petit/petit_{0:D6}", cardData.id), true, false);
			_petitChara.MakePixelPerfect();
			_petitChara.width = ResourcesManager.calcTextureSize(_petitChara.width);
			_petitChara.height = ResourcesManager.calcTextureSize(_petitChara.height);

			MasterCardImagePosition.CardImagePosition masterCardImagePosition = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardImagePosition.Get(cardData.id);
			// When a position record exists, only the chibi's x is overridden; y and z keep their
			// current values.
			if (masterCardImagePosition != null)
			{
				Vector3 v = _petitChara.transform.localPosition;
				v.x = masterCardImagePosition.petitPositionX;
				_petitChara.transform.localPosition = v;
			}

			_textName.text = cardData.name;

			// Each displayed stat is the maximum value plus the bonus value.
			_status.life.text = (cardData.hpMax + cardData.bonusHp).ToString();
			_status.vocal.text = (cardData.vocalMax + cardData.bonusVocal).ToString();
			_status.dance.text = (cardData.danceMax + cardData.bonusDance).ToString();
			_status.visual.text = (cardData.visualMax + cardData.bonusVisual).ToString();

			// CVが無い子は空にしておく
			if (charaData != null && charaData.voice != (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)(string.Empty))
			{
				_textCv.text = charaData != null ? string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Gacha0042), charaData.voice) : string.Empty;
			}
			else
			{
				_textCv.gameObject.SetActive(false);
			}

			MasterLeaderSkillData masterLeaderSkillData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLeaderSkillData;
			// When no leader skill or live skill entry exists, those labels keep their previous
			// text.
			if (masterLeaderSkillData.dictionary.ContainsKey(cardData.leaderSkillId))
			{
				MasterLeaderSkillData.LeaderSkillData data = masterLeaderSkillData.dictionary[cardData.leaderSkillId];
				_status.leaderSkill.text = data != null ? (string)data.name : string.Empty;
				_status.leaderSkillEffect.text = data != null ? (string)data.explain : string.Empty;
			}

			MasterSkillData masterSkillData = SingletonMonoBehaviour<MasterDataManager>.instance.masterSkillData;
			if (masterSkillData.dictionary.ContainsKey(cardData.liveSkillId))
			{
				MasterSkillData.SkillData data = masterSkillData.dictionary[cardData.liveSkillId];
				_status.skill.text = data != null ? (string)data.skillName : string.Empty;
				_status.skillEffect.text = data != null ? (string)data.explain : string.Empty;

				// スキル詳細文の高さで制御
				if(_status.skillEffect.height >= FOUR_SKILL_EFFECT_HEIGHT)
				{
					_status.skillEffectLine3.gameObject.SetActive(true);	// スキル詳細の３行目は設置すべきなので、trueにしておく
					_status.skillEffectLine4.gameObject.SetActive(true);	// スキル詳細の４行目を表示
					
					Vector3 pos = _warning.transform.localPosition;				// Warningの位置を取得
					pos.y = -224f;													// スキル詳細下の動きと連動するために固定で値を指定（-152-３行目移動分-４行目移動分）
					_warning.transform.localPosition = pos;							// Warningの位置をセット
				}
				else if(_status.skillEffect.height >= THREE_SKILL_EFFECT_HEIGHT)
				{
					_status.skillEffectLine3.gameObject.SetActive(true);	// スキル詳細の３行目は設置すべきなので、trueにしておく
					_status.skillEffectLine4.gameObject.SetActive(false);	// スキル詳細の４行目は非表示
					
					Vector3 pos = _warning.transform.localPosition;				// Warningの位置を取得
					pos.y = -188f;													// スキル詳細下の動きと連動するために固定で値を指定（-152-３行目移動分）
					_warning.transform.localPosition = pos;							// Warningの位置をセット
				}
				else
				{
					_status.skillEffectLine3.gameObject.SetActive(false);	// スキル詳細の３行目は非表示
					_status.skillEffectLine4.gameObject.SetActive(false);	// スキル詳細の４行目は非表示
					
					Vector3 pos = _warning.transform.localPosition;				// Warningの位置を取得
					pos.y = -152f;													// スキル詳細下の動きと連動するために固定で値を指定
					_warning.transform.localPosition = pos;							// Warningの位置をセット
				}
			}

		}

		/// <summary>
		/// Returns the extra height for the current skill text. For example, a height of 150 gives
		/// 64, 110 gives 32, and 90 gives 0.
		/// </summary>
		public int GetPlateHeight()
		{
			// スキル詳細発効時のウォーニングの位置はスキル詳細の下の部分5atにあるので、
			// スキル詳細の4行目と5行目の間にくるように間隔を空けている
			if(_status.skillEffect.height >= FOUR_SKILL_EFFECT_HEIGHT)
			{
				return PLATE_FOUR_SIZE;
			}
			else if(_status.skillEffect.height >= THREE_SKILL_EFFECT_HEIGHT)
			{
				return PLATE_THREE_SIZE;
			}

			return 0;
		}
	}
}
