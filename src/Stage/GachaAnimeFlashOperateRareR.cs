/*
 * Rarity R variant of the rare effect: it fixes flashType to EffectR, which the manager receives
 * as "EffectR", and reports rarity R; loading and playback come unchanged from
 * GachaAnimeFlashOperateRareBase.
 */
using UnityEngine;
using System;

namespace Stage
{
    /// <summary>
    /// ガチャレアR演出用FLASHを操作するクラス
    /// </summary>
    public class GachaAnimeFlashOperateRareR : GachaAnimeFlashOperateRareBase
    {
        /// <summary>
        /// 演出種別
        /// </summary>
        public override eFlashType flashType
        {
            get
            {
                return eFlashType.EffectR;
            }
        }

        /// <summary>
        /// レア種別
        /// </summary>
        public override GachaSelectDefine.eGachaRareType gachaRareType
        {
            get
            {
                return GachaSelectDefine.eGachaRareType.R;
            }
        }


        public GachaAnimeFlashOperateRareR(string prefabName, GachaAnime.GachaAnimeData gachaAnimeData, Action<int> actionRareNextStart, GachaAnimeFlashMain flashMain) : base(prefabName, gachaAnimeData, actionRareNextStart, flashMain)
        {
        }
    }
}
