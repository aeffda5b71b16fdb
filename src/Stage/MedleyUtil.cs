/*
 * Plays a random voice line from a voiced card in the current live unit, then runs an optional
 * action. Cards are gathered from TempData's unit card data and kept only when the master card
 * comments report a voice. One of them is drawn at random, and its voice is loaded before playing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Stage
{
	/// <summary>
	/// メドレー用ユーティリティ
	/// </summary>
	public class MedleyUtil : MonoBehaviour
	{
		/// <summary>
		/// ランダム（手持ち）でメンバーボイス
		/// </summary>
		public static bool PlayRndVoiceWithAction(bool bIsStartVoice, Action action = null)
		{
                bool bPlay = false;

                // このタイミングで抽選してから鳴らす

            List<int> cardId = new List<int>();

            TempData.LiveTempData data = SingletonMonoBehaviour<TempData>.instance.liveTemp;
                int num = data._unitCardData.Length;
                for (int i = 0; i < num; i++)
                {
                    WorkCardData.CardData card = data._unitCardData[i];
                    int nCardId = (int)card.GetCardId();
                    if (SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments.IsVoice(nCardId))
                    {
                        cardId.Add(nCardId);
                    }
                }
                
                // With no voiced card nothing plays and false is returned, but the action still
                // runs.
                if (cardId.Count > 0)
                {
                    // 終了ボイスか開始ボイスを抽選
                    Func<SoundDefine.eCardVoiceCueId> funcSelectVoice = () =>
                    {
                        if (bIsStartVoice)
                        {// [開始|通常ボイス終了後開始]
                            // Random.Range with integers excludes the upper bound, so it draws 1
                            // or 2 and each cue has an even chance.
                            return (UnityEngine.Random.Range(1, 3) == 1 ? SoundDefine.eCardVoiceCueId.STANDBY : SoundDefine.eCardVoiceCueId.START_NORMAL );
                        }
                        else
                        {// [終了|通常ボイス終了後終了]
                            return (UnityEngine.Random.Range(1, 3) == 1 ? SoundDefine.eCardVoiceCueId.END : SoundDefine.eCardVoiceCueId.END_NORMAL);
                        }
                        
                    };

                    // The exclusive upper bound keeps the index inside the list. A card appearing
                    // twice in the unit is twice as likely to be drawn.
                    int iRand = UnityEngine.Random.Range(0, cardId.Count);
                    int nCardVoiceId = cardId[iRand];
                    SoundDefine.eCardVoiceCueId eCardPlayVoiceId = funcSelectVoice();
                    // 抽選結果読み込んで再生
                    SingletonMonoBehaviour<AudioManager>.instance.LoadCardVoice(nCardVoiceId);
                    bPlay = SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceCard(nCardVoiceId, eCardPlayVoiceId, false);
                }

			// The action runs once the play call returns, whether or not a voice played.
			if (action != null)
			{
				action.Invoke();
			}

			return bPlay;
		}
	}
}
