/*
 * Static helpers for tour lives: one plays a random start or in-progress voice for a card that has
 * voice data, and the other builds condition text lines from a tour live detail's paired type and
 * value arrays.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
    public class TourUtil : MonoBehaviour
    {
        /// <summary>
        /// 配信中の各カードごとのボイスを再生する
        /// </summary>
        /// <param name="bIsStartVoice">開始前の配信ボイスを再生するかを指定する</param>
        /// <param name="cardIdList">カードリストを指定する</param>
        /// <param name="action">再生後に実行するアクション</param>
        /// <returns>配信ボイスが再生されたかを返す</returns>
        public static bool PlayRndVoiceWithAction(bool bIsStartVoice, List<int> cardIdList, Action action = null)
        {
            bool isSuccess = false;

            // Keeps only cards that the master comment data marks as voiced; if none qualify,
            // nothing plays and false is returned, but the action still runs.
            List<int> voiceList = new List<int>();
            for (int i = 0, max = cardIdList.Count; i < max; i++)
            {
                int cardId = cardIdList[i];
                if (SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments.IsVoice(cardId))
                {
                    voiceList.Add(cardId);
                }
            }

            if (voiceList.Count > 0)
            {
                // 配信開始ボイスかそれ以外かで候補を切り替え、ランダムで選択
                Func<SoundDefine.eCardVoiceCueId> GetVoiceId = new Func<SoundDefine.eCardVoiceCueId>(() =>
                {
                    if (bIsStartVoice)
                    {
                        // Integer Random.Range excludes its upper bound, so Range(1, 3) yields 1
                        // or 2, giving an even pick between the two cues.
                        return UnityEngine.Random.Range(1, 3) == 1 ? SoundDefine.eCardVoiceCueId.Voice_SP_0001 : SoundDefine.eCardVoiceCueId.Voice_SP_0002;
                    }
                    else
                    {
                        return UnityEngine.Random.Range(1, 3) == 1 ? SoundDefine.eCardVoiceCueId.Voice_SP_0006 : SoundDefine.eCardVoiceCueId.Voice_SP_0007;
                    }
                });

                int index = UnityEngine.Random.Range(0, voiceList.Count);
                int cardId = voiceList[index];

                SoundDefine.eCardVoiceCueId voiceCueId = GetVoiceId.Invoke();
                SingletonMonoBehaviour<AudioManager>.instance.LoadCardVoice(cardId);
                isSuccess = SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceCard(cardId, voiceCueId);
                // The chosen card id is stored in TempData whether or not playback succeeded.
                SingletonMonoBehaviour<TempData>.instance.liveTemp._liveStartVoiceCardId = (ObscuredInt)cardId;
            }

            if (action != null)
            {
                action.Invoke();
            }

            return isSuccess;
        }

        /// <summary>
        /// 配信条件文字列リストを取得
        /// </summary>
        public static List<string> GetTourConditionStringList(int tourLiveDetailId, bool isMelvefen = false)
        {
            List<string> textList = new List<string>();

            MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
            MasterTourLiveDetail.TourLiveDetail tourLiveDetail = masterDataManager.masterTourLiveDetail.Get(tourLiveDetailId);

            if (tourLiveDetail == null)
            {
                return textList;
            }

            int[] conditionTypeArray = tourLiveDetail.GetConditionTypeArray();
            int[] conditionValueArray = tourLiveDetail.GetConditionValueArray();
            MasterString masterStirng = masterDataManager.masterString;
            // Reads exactly the first three slots of each array and skips None slots, so the list
            // holds zero to three lines.
            for (int i = 0; i < 3; i++)
            {
                EventDefine.eTourConditionType conditionType = (EventDefine.eTourConditionType)conditionTypeArray[i];
                int conditionValue = conditionValueArray[i];

                if (conditionType == EventDefine.eTourConditionType.None) continue;

                // 体力だけ特殊な計算らしい…
                if (conditionType == EventDefine.eTourConditionType.Hp)
                {
                    // Hp values are scaled by 0.1 and truncated toward zero; 255 becomes 25.
                    conditionValue = (int)(conditionValue * 0.1f);
                }

                int textId = 0;
                // isMelvefen selects the alternate text-id table; a condition type missing from
                // the chosen dictionary throws KeyNotFoundException.
                if (isMelvefen)
                {
                    textId = EventDefine.TOUR_CONDITION_FL_TEXT_ID_DIC[conditionType];
                }
                else
                {
                    textId = EventDefine.TOUR_CONDITION_TEXT_ID_DIC[conditionType];
                }

                // The base text's {0} receives the condition value, scaled first when the
                // condition is Hp.
                string baseText = masterStirng.GetText(MasterString.eCategory.EventTour, textId);
                string text = string.Format(baseText, conditionValue);
                textList.Add(text);
            }

            return textList;
        }
    }
}
