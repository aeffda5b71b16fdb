/*
 * Rarity N variant of the rare effect: it fixes flashType to EffectNormal, so the manager receives
 * the name "EffectNormal", and reports rarity N, leaving all loading and playback to
 * GachaAnimeFlashOperateRareBase.
 */
using UnityEngine;
using System;

namespace Stage
{
    /// <summary>
    /// ガチャレアN演出用FLASHを操作するクラス
    /// </summary>
    public class GachaAnimeFlashOperateRareN : GachaAnimeFlashOperateRareBase
    {
        /// <summary>
        /// 演出種別
        /// </summary>
        public override eFlashType flashType
        {
            get
            {
                return eFlashType.EffectNormal;
            }
        }

        /// <summary>
        /// レア種別
        /// </summary>
        public override GachaSelectDefine.eGachaRareType gachaRareType
        {
            get
            {
                return GachaSelectDefine.eGachaRareType.N;
            }
        }


        public GachaAnimeFlashOperateRareN(string prefabName, GachaAnime.GachaAnimeData gachaAnimeData, Action<int> actionRareNextStart, GachaAnimeFlashMain flashMain) : base(prefabName, gachaAnimeData, actionRareNextStart, flashMain)
        {
        }
    }
}
