// 育成
namespace Stage
{
    /// <summary>
    /// Keeps one TrainingData struct that every Calc method resets or overwrites. Because
    /// TrainingData is a struct, each method returns a copy of it.
    /// </summary>
    public class MemberTrainingManager : MemberSingleton<MemberTrainingManager>
    {
        //データ構造
        private MemberTrainingManager.TrainingData _trainingData = new MemberTrainingManager.TrainingData();

        /// <summary>
        /// afterLevel and afterExp are the card's level and exp after training, and getExp is the
        /// exp gained. beforeLevelExp is the exp threshold of the level reached, and
        /// skillLevelUpRate is the summed skill-up rate. maxRarity is the highest trainer rarity,
        /// and levelMax is set when the base max level is reached.
        /// </summary>
        public struct TrainingData
        {
            public int afterLevel;
            public int afterExp;
            public int getExp;
            public int beforeLevelExp;
            public float skillLevelUpRate;
            public int maxRarity;
            public bool levelMax;
            public bool skillFlag;
        }

        public MemberTrainingManager() { }

        public void Init()
        {
            // Sets every field to zero or false.
            this.ResetTrainingData();
        }

        public void Create()
        {
        }

        /// <summary>
        /// Returns a copy, so changing the result does not change the manager's data.
        /// </summary>
        public MemberTrainingManager.TrainingData trainingData
        {
            get
            {
                return _trainingData;
            }
        }

        public void ResetTrainingData()
        {
            _trainingData.getExp = 0;
            _trainingData.afterExp = 0;
            _trainingData.afterLevel = 0;
            _trainingData.beforeLevelExp = 0;
            _trainingData.skillLevelUpRate = 0;
            _trainingData.maxRarity = 0;
            _trainingData.levelMax = false;
            _trainingData.skillFlag = false;
        }

        /// <summary>
        /// カードのレベル等の情報を、経験値「強化に使用するカードのExp」の値に基づき、計算した結果を返す
        /// </summary>
        /// <param name="cardData"></param>
        /// <param name="trainerSerials"></param>
        /// <returns></returns>
        public TrainingData CalcTrainingAfterData(WorkCardData.CardData cardData, int[] trainerSerials)
        {
            // Resets first so nothing carries over from an earlier calculation. CalcAfterLevel
            // later writes the level fields into the same struct.
            this.ResetTrainingData();
            _trainingData.afterExp = cardData.exp;
            // Here skillFlag depends only on the base card's skill level being under 10.
            // CalcTrainingTrainerAfterData also requires the rate to be under 100.
            if (cardData.liveSkillData != null && cardData.liveSkillData.level < 10)
            {
                _trainingData.skillFlag = true;
            }

            float addExp = 0f;

            for (int i = 0; i < trainerSerials.Length; i++)
            {
                // A serial of 0 or less is treated as an empty slot. Any positive serial must
                // resolve to a card, because the result is used without a null check.
                if (trainerSerials[i] > 0)
                {
                    WorkCardData.CardData trainerCardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial(trainerSerials[i]);

                    float getExp = 0f;
                    // Example with base exp 100: a trainer with exp 300 (at least 200) gives
                    // ceil(150) = 150, and one with exp 150 gives 100. The same attribute then
                    // raises these to 180 and 120.
                    if (trainerCardData.exp >= trainerCardData.GetBaseExp() * 2)
                    {
                        getExp = UnityEngine.Mathf.Ceil(trainerCardData.exp * 0.5f);
                    }
                    else
                    {
                        getExp = trainerCardData.GetBaseExp();
                    }
                    if (cardData.GetAttribute() == trainerCardData.GetAttribute())
                    {//属性が同じ
                        getExp *= 1.2f;
                    }
                    addExp += getExp;

                    int rarity = trainerCardData.GetRarity();
                    if (_trainingData.maxRarity < rarity) _trainingData.maxRarity = rarity;

                    _trainingData.skillLevelUpRate += CalcSkillLevelRate(cardData, trainerCardData);

                    // Caps the running rate once its ceiling reaches 100, so 99.2 becomes 100.
                    // Every later trainer adds to it and it is capped again.
                    if (UnityEngine.Mathf.CeilToInt(_trainingData.skillLevelUpRate) >= 100) _trainingData.skillLevelUpRate = 100f;

                }
            }

            int _addExp = 0;
            int ceilExp = UnityEngine.Mathf.CeilToInt(addExp);

            // Rounds the summed float up unless its fraction is below about 0.001. For example,
            // 120.4 gives 121, while 10.0005 has a gap of 0.9995 and gives 10.
            if (ceilExp - addExp <= 0.999f)
            {
                _addExp = ceilExp;
            }
            else
            {
                _addExp = UnityEngine.Mathf.FloorToInt(addExp);
            }

            // _addExp is already whole, so CeilToInt leaves it unchanged.
            _trainingData.afterExp += (UnityEngine.Mathf.CeilToInt(_addExp));
            _trainingData.getExp += UnityEngine.Mathf.CeilToInt(_addExp);

            this.CalcAfterLevel(cardData, _trainingData.afterExp);

            return _trainingData;
        }

        /// <summary>
        /// カードのレベル等の情報を、
        /// 引数で渡された、確定額の総和の経験値、レベルアップ確率で計算した結果を返す
        /// </summary>
        /// <param name="cardData"></param>
        /// <param name="totalExp"></param>
        /// <param name="totalRate"></param>
        /// <returns></returns>
        public TrainingData CalcTrainingTrainerAfterData(WorkCardData.CardData cardData, int totalExp, float totalRate)
        {
            // Uses totals the caller has already summed, for example from GetExp. The rate is
            // stored as given, without the cap that CalcTrainingAfterData applies.
            this.ResetTrainingData();
            _trainingData.afterExp = cardData.exp + totalExp;
            _trainingData.getExp = totalExp;
            _trainingData.skillLevelUpRate = totalRate;
            this.CalcAfterLevel(cardData, _trainingData.afterExp);
            // The skill flag needs a skill, a skill level under 10 and a rate under 100.
            if (cardData.liveSkillData != null && cardData.liveSkillData.level < 10 && _trainingData.skillLevelUpRate < 100)
            {
                _trainingData.skillFlag = true;
            }
            else
            {
                _trainingData.skillFlag = false;
            }

            return _trainingData;
        }

        /// <summary>
        /// 引数で渡された経験値を、レベルアップ計算を行って、
        /// 計算した結果を返す
        /// </summary>
        /// <param name="cardData"></param>
        /// <param name="totalExp"></param>
        /// <returns></returns>
        public TrainingData CalcAfterLevel(WorkCardData.CardData cardData, int totalExp)
        {
            int nextLevelExp = 0;

            int level = cardData.level;
            int beforeLevelExp = 0;
            // Starting from the card's level, each step checks the exp needed for the next level
            // and stops at the base max level. Example: level 5 with thresholds of 100 for level 6
            // and 200 for level 7, and totalExp 150, ends at level 6 with beforeLevelExp 100.
            while (level < cardData.GetBaseMaxLevel())
            {
                nextLevelExp = this.CalcNextLevelExp((int)cardData.GetRarity(), level + 1);
                if (totalExp >= nextLevelExp)
                {
                    level++;
                    beforeLevelExp = nextLevelExp;
                }
                else
                {
                    break;
                }
            }

            _trainingData.afterLevel = level;
            _trainingData.beforeLevelExp = beforeLevelExp;

            // A card already at or above the base max level skips the loop and is reported as
            // levelMax.
            if (level >= cardData.GetBaseMaxLevel())
            {
                _trainingData.levelMax = true;
            }
            else
            {
                _trainingData.levelMax = false;
            }

            // If no level was gained, beforeLevelExp stays 0 and is replaced with the threshold of
            // the card's current level.
            if (_trainingData.beforeLevelExp == 0)
            {
                _trainingData.beforeLevelExp = this.CalcNextLevelExp((int)cardData.GetRarity(), cardData.level);
            }

            return _trainingData;
        }

        /// <summary>
        /// カードのレベルを次に上げるのに必要な経験値を返す
        /// level：現在のレベル
        /// </summary>
        public int CalcNextLevelExp(int level)
        {
            // Raises level × 12967 / 16516 to the power 2.6508875, then rounds by adding 0.5 and
            // flooring. For level 1 the power is about 0.53, which gives 1.
            return (int)UnityEngine.Mathf.Floor(UnityEngine.Mathf.Pow(level * 12967f / 16516f, 2.6508875f) + 0.5f); //浮動小数点数が不正確なのでintにする
        }


        public int CalcNextLevelExp(int rarity, int level)
        {
            // Passes the arguments to StageUtil in the order level, then rarity.
            return StageUtil.GetExpOfLevel(level, rarity);
        }

        /// <summary>
        /// スキルレベルがアップする確率を返す
        /// </summary>
        /// <param name="baseCardData"></param>
        /// <param name="trainerCardData"></param>
        /// <returns></returns>
        public float CalcSkillLevelRate(WorkCardData.CardData baseCardData, WorkCardData.CardData trainerCardData)
        {
            float ret = 0;

            // The base card's liveSkillData is read only after its skill id is above Non. The
            // trainer's liveSkillData is read whenever its skill id is, so it must exist then.
            if (baseCardData.GetLiveSkillId() > (int)MemberLiveInfo.eLiveSkillId.Non
                && trainerCardData.GetLiveSkillId() > (int)MemberLiveInfo.eLiveSkillId.Non
                && baseCardData.liveSkillData.level < 10)
            {
                GameDefine.eCardRaritySimple baseRarity = StageUtil.GetSimpleRarityFromRarity((GameDefine.eCardRarity)(int)baseCardData.GetRarity(), false);
                GameDefine.eCardRaritySimple trainerCardRarity = StageUtil.GetSimpleRarityFromRarity((GameDefine.eCardRarity)(int)trainerCardData.GetRarity(), false);

                // Equal simple rarities give key 8. A trainer one step higher gives 10, and one
                // step lower gives 6. A key missing from the master table makes the probability 0.
                int rarityDifference = 8 + 2 * (trainerCardRarity - baseRarity);
                float probability = GetSkillUpValue((int)GameDefine.eMasterLevelUpEffect.SKILL, rarityDifference);
                // Scales the probability by (trainer skill level + 1) / (base skill level + 1).
                // For example, trainer level 3 and base level 1 double it.
                ret = ((trainerCardData.liveSkillData.level + 1) / (float)(baseCardData.liveSkillData.level + 1)) * probability;

                if (baseCardData.GetAttribute() == trainerCardData.GetAttribute())
                {
                    ret *= 1.2f;
                }
            }

            return ret;
        }

        /// <summary>
        /// 合成カードを合成するのに必要なカードの枚数を返す
        /// </summary>
        public int CalcNumNeededToLevelUp(WorkCardData.CardData baseCardData, int itemId, int maxNum, float totalRate)
        {
            int ret = 0;

            // Chooses the skill or growth value from effect slot 1 first, then from slot 2. The
            // probability type comes from slot 2 when slot 2 qualifies, so if both slots qualify
            // the value is from slot 1 and the type from slot 2.
            if (baseCardData.GetLiveSkillId() > (int)MemberLiveInfo.eLiveSkillId.Non
                && baseCardData.liveSkillData.level < 10)
            {
                // The itemId must exist in master item data or the Dictionary indexer throws.
                MasterItemData.ItemData itemData = SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData.dictionary[itemId];
                int addAbilityLv = 0;
                if (itemData.effectType1 == (int)GameDefine.eMasterLevelUpEffect.SKILL
                    || itemData.effectType1 == (int)GameDefine.eMasterLevelUpEffect.GROWTH)
                {
                    addAbilityLv = itemData.effectValue1;
                }
                else if (itemData.effectType2 == (int)GameDefine.eMasterLevelUpEffect.SKILL
                            || itemData.effectType2 == (int)GameDefine.eMasterLevelUpEffect.GROWTH)
                {
                    addAbilityLv = itemData.effectValue2;
                }
                else
                {
                    return 0;
                }

                GameDefine.eCardRaritySimple baseRarity = StageUtil.GetSimpleRarityFromRarity((GameDefine.eCardRarity)(int)baseCardData.GetRarity(), false);
                GameDefine.eCardRaritySimple itemCardRarity = StageUtil.GetSimpleRarityFromRarity((GameDefine.eCardRarity)addAbilityLv, true);

                int rarityDifference = 8 + 2 * (itemCardRarity - baseRarity);
                float probability = GetSkillUpValue((itemData.effectType2 == (int)GameDefine.eMasterLevelUpEffect.SKILL || itemData.effectType2 == (int)GameDefine.eMasterLevelUpEffect.GROWTH) ? itemData.effectType2 : itemData.effectType1, rarityDifference);
                // Inverts CalcSkillLevelRateByNormalTrainer, where each item adds 2 × prob /
                // (level + 1). Example: totalRate 100, skill level 4 and prob 25 need ceil(100 × 5
                // / 50) = 10 items, which is then capped at maxNum.
                ret = UnityEngine.Mathf.CeilToInt(totalRate * (baseCardData.liveSkillData.level + 1) / (2 * probability));

                //合成に必要なアイテムの数が、合成できるアイテムの数を上回っていた場合、
                //合成できるアイテムの数くらいしか必要ないのはあたりまえ
                if (ret > maxNum)
                {
                    ret = maxNum;
                }
            }

            return ret;
        }

        public float CalcSkillLevelRateByNormalTrainer(WorkCardData.CardData baseCardData, int itemId, int itemNum)
        {
            float ret = 0f;

            if (baseCardData.GetLiveSkillId() > (int)MemberLiveInfo.eLiveSkillId.Non
                && baseCardData.liveSkillData.level < 10)
            {
                MasterItemData.ItemData itemData = SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData.dictionary[itemId];
                int addAbilityLv = 0;
                if (itemData.effectType1 == (int)GameDefine.eMasterLevelUpEffect.SKILL
                    || itemData.effectType1 == (int)GameDefine.eMasterLevelUpEffect.GROWTH)
                {
                    addAbilityLv = itemData.effectValue1;
                }
                else if (itemData.effectType2 == (int)GameDefine.eMasterLevelUpEffect.SKILL
                            || itemData.effectType2 == (int)GameDefine.eMasterLevelUpEffect.GROWTH)
                {
                    addAbilityLv = itemData.effectValue2;
                }
                else
                {
                    return 0f;
                }
                GameDefine.eCardRaritySimple baseRarity = StageUtil.GetSimpleRarityFromRarity((GameDefine.eCardRarity)(int)baseCardData.GetRarity(), false);
                GameDefine.eCardRaritySimple itemCardRarity = StageUtil.GetSimpleRarityFromRarity((GameDefine.eCardRarity)addAbilityLv, true);

                int rarityDifference = 8 + 2 * (itemCardRarity - baseRarity);
                float probability = GetSkillUpValue((itemData.effectType2 == (int)GameDefine.eMasterLevelUpEffect.SKILL || itemData.effectType2 == (int)GameDefine.eMasterLevelUpEffect.GROWTH) ? itemData.effectType2 : itemData.effectType1, rarityDifference);
                // Example: 3 items, base skill level 4 and prob 25 give 6 / 5 × 25 = 30.
                ret = (2f * itemNum) / (baseCardData.liveSkillData.level + 1) * probability;
            }

            return ret;
        }

        /// <summary>
        /// レベルアップ確率を返す
        /// </summary>
        private float GetSkillUpValue(int type, int rarityDifference)
        {
            // SKILL reads masterSkillLevelup and GROWTH reads masterSkillLevelupItem, dividing the
            // stored prob by 1000. For example, 500 gives 0.5. Any other type, or a missing key,
            // gives 0.
            float ret = 0f;
            if (type == (int)GameDefine.eMasterLevelUpEffect.SKILL)
            {
                MasterSkillLevelup md = SingletonMonoBehaviour<MasterDataManager>.instance.masterSkillLevelup;
                if (md.dictionary.ContainsKey(rarityDifference))
                {
                    ret = md.dictionary[rarityDifference].prob / 1000f;
                }
            }
            else if (type == (int)GameDefine.eMasterLevelUpEffect.GROWTH)
            {
                MasterSkillLevelupItem md = SingletonMonoBehaviour<MasterDataManager>.instance.masterSkillLevelupItem;
                if (md.dictionary.ContainsKey(rarityDifference))
                {
                    ret = md.dictionary[rarityDifference].prob / 1000f;
                }
            }

            return ret;
        }

        /// <summary>
        /// 引数にレベルアップ確率を入れ、上限までの確率を返す
        /// </summary>
        public float GetSkillUpLimitRate(float skillUpRate)
        {
            // Only clamps values above 100. Smaller values, including negatives, are returned
            // unchanged.
            if (skillUpRate > 100) skillUpRate = 100;
            return skillUpRate;
        }

        /// <summary>
        /// 確定額の計算処理
        /// </summary>
        /// <param name="serialId">基本カードのシリアルID</param>
        /// <param name="trainerSerialId">消費カードのシリアルID</param>
        /// <returns>確定額算出結果</returns>
        public int GetExp(int serialId, int trainerSerialId)
        {
            WorkCardData.CardData cardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial(serialId);
            WorkCardData.CardData trainerCardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial(trainerSerialId);
            int trainerCardBaseExp = trainerCardData.GetBaseExp();
            int exp_fix = 0;
            // Half the trainer's exp is used only when its truncated value exceeds base exp, so
            // exp 200 with base 100 stays at 100. With exp 301, half is 150.5, stored as 1505
            // tenths, and ceil gives 151.
            if ((int)(trainerCardData.exp * 0.5f) > trainerCardBaseExp)
            {
                exp_fix = UnityEngine.Mathf.RoundToInt(trainerCardData.exp * 0.5f * 10);
                trainerCardBaseExp = UnityEngine.Mathf.CeilToInt(exp_fix * 0.1f);
            }
            if (cardData.GetAttribute() == trainerCardData.GetAttribute())
            {//属性が同じ
                // The same attribute multiplies by 1.2 in tenths and then rounds up. For example,
                // 151 becomes 1812 tenths, which gives 182.
                exp_fix = UnityEngine.Mathf.RoundToInt(trainerCardBaseExp * 1.2f * 10);
                trainerCardBaseExp = UnityEngine.Mathf.CeilToInt(exp_fix * 0.1f);
            }

            return trainerCardBaseExp;
        }
    }

}
