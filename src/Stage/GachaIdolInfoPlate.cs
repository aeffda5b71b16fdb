/*
 * Fills one card detail plate in the draw list from master data: card art, petit image, attribute
 * and rarity icons, stats, voice credit, leader and live skill texts, and a solo icon. SetData
 * resolves the card, or its evolution, and lays out the plate. The skill explanation label's
 * height decides how many extra line sprites are shown and where the warning sprite sits.
 * SetSkillEffectLabel and GetPlateHeight let the list measure a plate before SetData runs: the
 * first fills only the skill text, and the second maps the label height to an extra plate size.
 */
using UnityEngine;
using Stage;

namespace Stage
{
    public class GachaIdolInfoPlate : MonoBehaviour
    {
        /// <summary>
        /// Label height thresholds for a three- or four-line skill explanation; SetData and
        /// GetPlateHeight compare against the same values.
        /// </summary>
        private const int THREE_SKILL_EFFECT_HEIGHT = 106;

        private const int FOUR_SKILL_EFFECT_HEIGHT  = 140;

        /// <summary>
        /// Extra height that GachaIdolList adds below a plate with a three- or four-line
        /// explanation.
        /// </summary>
        private const int PLATE_THREE_SIZE = 32;

        private const int PLATE_FOUR_SIZE  = 64;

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
        //----------------------------------------------------------
        // SerializeField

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

        [SerializeField]
        private UISprite _soloIcon;
        //----------------------------------------------------------
        // private

        public enum eDispType
        {
            Before,
            After,
        }
        //----------------------------------------------------------
        // public
        
        public void SetData(eDispType type, int cardId)
        {
            MasterCardData cardData =
                    SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData;
            MasterCardData.CardData card = null;
            // In After mode the evolution's record replaces the card only when evolutionId is also
            // in the table; otherwise the base card is shown.
            if (cardData.dictionary.ContainsKey(cardId))
            {
                card = cardData.dictionary[cardId];
                if (type == eDispType.After &&
                        cardData.dictionary.ContainsKey(
                                (int)card.evolutionId))
                {
                    card = cardData.dictionary[
                            (int)card.evolutionId];
                }
            }
            
            MasterCharaData charaData =
                    SingletonMonoBehaviour<MasterDataManager>.
                            instance.masterCharaData;
            // chara stays null when the character id is not in the table, which hides the voice
            // label further down.
            MasterCharaData.CharaData chara = null;
            if (charaData.dictionary.ContainsKey(
                    (int)card.charaId))
            {
                chara = charaData.dictionary[
                        (int)card.charaId];
            }
            //-------------------------------
            _iconAttribute.spriteName = string.Format(
                    "icon_type_{0:D2}", card.attribute);
            
            // Sprite names pad the value to two digits, so rarity 5 gives icon_rarity_05, and the
            // attribute icon above follows the same pattern.
            _iconRarity.spriteName = string.Format(
                    "icon_rarity_{0:D2}", card.rarity);
            
            // Rarity maps to a stage level: below 3 gives 1, 3 to 4 gives 2, 5 to 6 gives 3, and 7
            // or more gives 4. For example, rarity 6 with attribute 2 gives petit_stage_02_3.
            int petitStage = 1;
            if ((int)card.rarity >= 7)
                petitStage = 4;
            else if ((int)card.rarity >= 5)
                petitStage = 3;
            else if ((int)card.rarity >= 3)
                petitStage = 2;
            
            _petitStage.spriteName = string.Format(
                    "petit_stage_{0:D2}_{1}", 
                    card.attribute, petitStage);
            
            // The card id is padded to six digits, so id 100001 loads
            // Card/100001/card/card_100001_l.
            _card.mainTexture = SingletonMonoBehaviour<ResourcesManager>.
                    instance.LoadObject<Texture2D>(
                            string.Format(
                                    "Card/{0:D6}/card/card_{0:D6}_l",
                                    card.id));
            // Size is first taken from the texture, then each side is passed through
            // calcTextureSize.
            _card.MakePixelPerfect();
            _card.width = ResourcesManager.calcTextureSize(_card.width);
            _card.height = ResourcesManager.calcTextureSize(_card.height);
            
            _petitChara.mainTexture = SingletonMonoBehaviour<ResourcesManager>.
                    instance.LoadObject<Texture2D>(
                            string.Format(
                                    "Card/{0:D6}/petit/petit_{0:D6}",
                                    card.id));
            _petitChara.MakePixelPerfect();
            _petitChara.width = ResourcesManager.calcTextureSize(_petitChara.width);
            _petitChara.height = ResourcesManager.calcTextureSize(_petitChara.height);
            MasterCardImagePosition.CardImagePosition position =
                    SingletonMonoBehaviour<MasterDataManager>.
                    instance.masterCardImagePosition.
                    Get((int)card.id);
            // Only x comes from the position table; y and z keep their current values, and a card
            // with no entry keeps the current position entirely.
            if (position != null)
            {
                Vector3 petitPos = _petitChara.transform.localPosition;
                petitPos.x = (int)position.petitPositionX;
                _petitChara.transform.localPosition = petitPos;
            }
            //-------------
            _textName.text = card.name;
            
            // Each shown stat is the max value plus its bonus; for example, hp max 5000 with bonus
            // 300 shows 5300.
            _status.life.text = ((int)card.hpMax +
                    (int)card.bonusHp).ToString();
            _status.vocal.text = ((int)card.vocalMax +
                    (int)card.bonusVocal).ToString();
            _status.dance.text = ((int)card.danceMax +
                    (int)card.bonusDance).ToString();
            _status.visual.text = ((int)card.visualMax +
                    (int)card.bonusVisual).ToString();
            
            // The voice line fills a static format text with the voice name. With no character or
            // an empty voice, the label is hidden instead.
            if(chara != null && chara.voice != string.Empty)
            {
                _textCv.text = chara != null ?
                        string.Format(
                                SingletonMonoBehaviour<MasterDataManager>.
                                        instance.GetStaticText(
                                                StaticText.TextId.Gacha0042),
                                chara.voice) : string.Empty;
            }
            else
            {
                _textCv.gameObject.SetActive(false);
            }
            MasterLeaderSkillData leaderSkillData =
                    SingletonMonoBehaviour<MasterDataManager>.
                            instance.masterLeaderSkillData;
            // When the leader skill id is absent, the leader texts keep what they held before,
            // which matters because the list calls SetData on the same plates again.
            if (leaderSkillData.dictionary.ContainsKey(
                    (int)card.leaderSkillId)) 
            {
                MasterLeaderSkillData.LeaderSkillData leaderSkill =
                        leaderSkillData.dictionary[
                                (int)card.leaderSkillId];
                _status.leaderSkill.text = leaderSkill != null ?
                        (string)leaderSkill.name : string.Empty;
                _status.leaderSkillEffect.text = leaderSkill != null ?
                        (string)leaderSkill.explain : string.Empty;
            }
            
            MasterSkillData skillData =
                    SingletonMonoBehaviour<MasterDataManager>.
                            instance.masterSkillData;
            if (skillData.dictionary.ContainsKey(
                    (int)card.liveSkillId)) 
            {
                MasterSkillData.SkillData skill =
                        skillData.dictionary[
                                (int)card.liveSkillId];
                _status.skill.text = skill != null ?
                        (string)skill.skillName : string.Empty;
                _status.skillEffect.text = skill != null ?
                        (string)skill.explain : string.Empty;
                
                // The height is read right after the new text is set. At 140 or more, both extra
                // line sprites show and the warning moves to -224; from 106 to 139, one line
                // sprite shows and the warning moves to -188; below 106, neither shows and the
                // warning moves to -152. Each line step is 36 units.
                if (_status.skillEffect.height >= FOUR_SKILL_EFFECT_HEIGHT)
                {
                    _status.skillEffectLine3.gameObject.SetActive (true);
                    _status.skillEffectLine4.gameObject.SetActive (true);
                    
                    Vector3 pos =_warning.transform.localPosition;
                    pos.y = -224.0f;
                    _warning.transform.localPosition = pos;
                }
                else if(_status.skillEffect.height >= THREE_SKILL_EFFECT_HEIGHT)
                {
                    _status.skillEffectLine3.gameObject.SetActive (true);
                    _status.skillEffectLine4.gameObject.SetActive (false);

                    Vector3 pos =_warning.transform.localPosition;
                    pos.y = -188.0f;
                    _warning.transform.localPosition = pos;
                }
                else
                {
                    _status.skillEffectLine3.gameObject.SetActive (false);
                    _status.skillEffectLine4.gameObject.SetActive (false);

                    Vector3 pos =_warning.transform.localPosition;
                        pos.y = -152.0f;
                    _warning.transform.localPosition = pos;
                }
            }

            // Any positive soloValue shows the solo icon; zero or less hides it.
            if((int)card.soloValue > 0)
            {
                _soloIcon.gameObject.SetActive(true);
            }
            else
            {
                _soloIcon.gameObject.SetActive(false);
            }
        }

        public int GetPlateHeight()
        {
            // Uses the same thresholds as SetData: 140 or taller returns 64, 106 to 139 returns
            // 32, and anything shorter returns 0.
            if (_status.skillEffect.height >= FOUR_SKILL_EFFECT_HEIGHT)
            {
                return PLATE_FOUR_SIZE;
            }
            else if(_status.skillEffect.height >= THREE_SKILL_EFFECT_HEIGHT)
            {
                return PLATE_THREE_SIZE;
            }
            return 0;
        }

        public void SetSkillEffectLabel(int cardId)
        {
            MasterCardData card = 
                    SingletonMonoBehaviour<MasterDataManager>.
                            instance.masterCardData;
            // Unlike SetData, this uses the Get lookups and simply returns for an unknown card; a
            // missing skill clears the text.
            MasterCardData.CardData cardData = card.Get(cardId);
            if(cardData == null)
            {
                return;
            }

            MasterSkillData skill =
                    SingletonMonoBehaviour<MasterDataManager>.
                            instance.masterSkillData;
            MasterSkillData.SkillData skillData = skill.Get((int)cardData.liveSkillId);

            _status.skillEffect.text = skillData != null ?
                   (string)skillData.explain : string.Empty;
        }
    }
}
