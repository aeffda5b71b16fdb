/*
 * Fills one idol card plate. It resolves the card, or its evolved form when After is requested,
 * from card master data. It then sets the attribute, rarity and stage sprites, the large card and
 * chibi textures, the name, the four stats, the voice text, and the leader and live skills. Unlike
 * the list's plate type, it does not adjust any layout for the skill text's height.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class EventRewardIdolInfoPlate : MonoBehaviour
	{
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
		
		public void SetData(eDispType type, int cardId)
		{
			MasterCardData masterCardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData;
			MasterCardData.CardData cardData = masterCardData.GetData(cardId);
			// The evolved card is used only if it exists; otherwise the base card stays.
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
			// Example: rarity 5 or 6 gives stage 3, rarity 1 or 2 gives stage 1.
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
			// D6 pads the id, so id 1234 yields "Card/001234/card/card_001234_l".
			_card.mainTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(string.Format("Card/{0:D6}/card/card_{0:D6}_l", cardData.id), true, false);
			_card.MakePixelPerfect();
			// MakePixelPerfect first sets the native texture size, and each dimension is then
			// passed through calcTextureSize.
			_card.width = ResourcesManager.calcTextureSize(_card.width);
			_card.height = ResourcesManager.calcTextureSize(_card.height);
			
			_petitChara.mainTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(string.Format("Card/{0:D6}/petit/petit_{0:D6}", cardData.id), true, false);
			_petitChara.MakePixelPerfect();
			_petitChara.width = ResourcesManager.calcTextureSize(_petitChara.width);
			_petitChara.height = ResourcesManager.calcTextureSize(_petitChara.height);
			
			MasterCardImagePosition.CardImagePosition masterCardImagePosition = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardImagePosition.Get(cardData.id);
			// Only x is taken from the position record; the other axes keep their current values.
			if (masterCardImagePosition != null)
			{
				Vector3 v = _petitChara.transform.localPosition;
				v.x = masterCardImagePosition.petitPositionX;
				_petitChara.transform.localPosition = v;
			}
			
			_textName.text = cardData.name;
			
			// Displayed stats are the maximum value plus the bonus value.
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
			// Missing leader skill or live skill entries leave those labels with their previous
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
			}
			
			
		}
	}
}
