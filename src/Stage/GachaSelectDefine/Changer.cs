/*
 * Collapses the eight card rarities into four draw rarity groups; each base rarity shares a group
 * with its Plus form, so Rare_Plus gives R.
 */
using UnityEngine;

namespace Stage.GachaSelectDefine
{
    public static class Changer
    {
        public static eGachaRareType GameToGacha(
            GameDefine.eCardRarity rarity)
        {
            switch(rarity)
            {
            case GameDefine.eCardRarity.Normal:
                return eGachaRareType.N;
            case GameDefine.eCardRarity.Normal_Plus:
                return eGachaRareType.N;
            case GameDefine.eCardRarity.Rare:
                return eGachaRareType.R;
            case GameDefine.eCardRarity.Rare_Plus:
                return eGachaRareType.R;
            case GameDefine.eCardRarity.SRare:
                return eGachaRareType.SR;
            case GameDefine.eCardRarity.SRare_Plus:
                return eGachaRareType.SR;
            case GameDefine.eCardRarity.SSRare:
                return eGachaRareType.SSR;
            case GameDefine.eCardRarity.SSRare_Plus:
                return eGachaRareType.SSR;
            }
            // Any rarity value not listed falls through to None.
            return eGachaRareType.None;
        }
    }
}
