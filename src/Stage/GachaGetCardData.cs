/*
 * Builds the result record for one card drawn from a gacha and picks its presentation rarity. The
 * card's master rarity is converted to a gacha rare type, and only an SSR is refined further: a
 * special-effect entry for the card can make it SSR2 or SSR3; otherwise it becomes SSR4 in gallery
 * mode, or when the checked gacha lists the card with a positive recommend order.
 */
namespace Stage
{
	public class GachaGetCardData : GachaGetDataBase
	{
		public GachaGetCardData(int cardNo, int isNew, int exp, int skillLevel, int step)
		{
			var cardLib = MasterDataManager.instance.masterCardData;
			var cardData = cardLib.GetData ( cardNo );
			// レアリティからガチャ用のレア種別へ変換
			rareType = GachaSelectDefine.Changer.GameToGacha ( (GameDefine.eCardRarity)(int)cardData.rarity );
			// Only SSR cards go through the upgrade checks below; every other rarity keeps the
			// converted value.
			if (rareType == GachaSelectDefine.eGachaRareType.SSR)
			{
				//ガチャ情報、探すデータの変換で使う
				var sceneTemp = TempData.instance.gachaSelectTemp;
				var masterLib = MasterDataManager.instance.masterGachaSpEffect;
				var spEffectList = masterLib.GetListWithCardId ( cardNo );
				for(int i = 0; i < spEffectList.Count; i++)
				{
					var spEffect = spEffectList[i];
					if(spEffect != null && spEffect.cardId == cardNo)
					{
						if(spEffect.gachaEffectType == GameDefine.eGachaEffectType.SSR2)
						{
							rareType = GachaSelectDefine.eGachaRareType.SSR2;
							break;
						}
						else if(spEffect.gachaEffectType == GameDefine.eGachaEffectType.SSR3)
						{
							rareType = GachaSelectDefine.eGachaRareType.SSR3;
							break;
						}
					}
				}
				// Reached with SSR only when no special-effect entry gave SSR2 or SSR3.
				if (rareType == GachaSelectDefine.eGachaRareType.SSR)
				{
					//ギャラリー演出ガチャのとき
					if( TempData.instance.gachaTemp.galleryAnime)
					{
						rareType = GachaSelectDefine.eGachaRareType.SSR4;
					}
					else
					{
						// 無料ガチャは自身の専用が欲しい為、チェック先をかえる
						int targetcheckGachaId = sceneTemp.targetGachaId;
						var gachaData = MasterDataManager.instance.masterGachaData.Get ( targetcheckGachaId );
						if (gachaData != null)
						{
							if (gachaData.type == GameDefine.eGachaType.FREE)
							{
								// このガチャが無料ガチャ1、2のどちらかなので、次のガチャIDが無いなら自分自身がvip
								if (sceneTemp.targetSourceId > 0)
								{
									targetcheckGachaId = sceneTemp.targetSourceId;
								}
							}
							else
							{
								targetcheckGachaId = gachaData.baseId ;
							}
						}
						var gachaAvaLib = MasterDataManager.instance.masterGachaAvailable;
						var gachaAvailableList = gachaAvaLib.GetListWithGachaId ( targetcheckGachaId );
						for(int i = 0;i < gachaAvailableList.Count;++i)
						{
							var ava = gachaAvailableList[ i ];
							// The first entry for this card with a positive recommend order makes
							// it SSR4; entries with an order of zero or below are ignored.
							if (ava.rewardId == cardNo && ava.recommendOrder > 0)
							{
								rareType = GachaSelectDefine.eGachaRareType.SSR4;
								break;
							}
						}
					}
				}
			}

			this.cardNo = cardNo;
			if (isNew > 0)
			{
				this.isNew = true;
			}
			else
			{
				this.isNew = false;
			}
			this.exp = exp;
			this.skillLevel = skillLevel;
			this.step = step;
		}

		override public GameDefine.eRewardType getRewardType
		{
			get
			{
				return GameDefine.eRewardType.Card;
			}
		}
		public GachaSelectDefine.eGachaRareType rareType { get; private set; }
		public int cardNo { get; private set; }
		public bool isNew { get; private set; }
		public int exp;
		public int step;
		/// <summary>
		/// The default of 1 is always replaced, because the constructor body assigns skillLevel
		/// after field initializers run.
		/// </summary>
		public int skillLevel = 1;
	}
}
