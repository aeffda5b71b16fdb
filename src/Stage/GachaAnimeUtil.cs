/*
 * Static helpers for the gacha animation. They turn card data rarity into gacha rarity, map gacha
 * rarities to Flash effect types and back, bind SE and voice playback to labels on Flash motions,
 * and choose the view that follows the animation from the tutorial step in LocalData and the gacha
 * state in TempData. Most methods read manager singletons, so those instances must exist when they
 * run.
 */
using UnityEngine;
using MELVEFEN.Main;

namespace Stage
{
	public static class GachaAnimeUtil
	{
		/// <summary>
		/// カードIDからガチャレア取得
		/// </summary>
		/// <returns>The gacha rare.</returns>
		/// <param name="cardId">Card identifier.</param>
		public static GachaSelectDefine.eGachaRareType CardIdToGachaRareType(int cardId)
		{
			//Rare
			MasterCardData md_card = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData;
			// The card data is used without a null check, so cardId must exist in master card
			// data; its rarity is cast through int to eCardRarity before Changer.GameToGacha
			// converts it.
			MasterCardData.CardData md_cardData = md_card.GetData(cardId);
			GameDefine.eCardRarity rarity = (GameDefine.eCardRarity)(int)md_cardData.rarity;
			return GachaSelectDefine.Changer.GameToGacha(rarity);
		}

		/// <summary>
		/// SE 再生
		/// </summary>
		/// <param name="motion">Motion.</param>
		/// <param name="label_prefix">Label prefix.</param>
		public static void SetSe(FlMotion motion, string label_prefix)
		{
			//Se
			FlashOperate.SetLabelCallBackAllStr(motion, (seName) => { PlaySe(seName); }, FlMotionActionTypes.Start, label_prefix, 3);
		}

		/// <summary>
		/// ボイス再生
		/// </summary>
		/// <param name="motion">Motion.</param>
		/// <param name="label">Label.</param>
		/// <param name="cardNo">Card no.</param>
		public static void SetVoice(FlMotion motion, string label, int cardNo)
		{
			// Any voice already playing stops when the action is bound, not when the label fires.
			SingletonMonoBehaviour<AudioManager>.instance.StopVoice();

			MasterCardComments mcc = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments;

			// A card without voice still gets a start action on the label, a no-op, in place of
			// the voice call.
			if (mcc.IsVoice(cardNo)==false)
			{
				motion.SetAction(label, () => { }, FlMotionActionTypes.Start);
				return;
			}

			// The lambda captures cardNo; PlayVoice checks voice availability and the card's isNew
			// flag again when the label starts.
			motion.SetAction(label, () => { PlayVoice (cardNo); }, FlMotionActionTypes.Start);
		}

		/// <summary>
		/// 指定したラベルのアクションをリセット
		/// </summary>
		/// <param name="motion">Motion.</param>
		/// <param name="label">Label.</param>
		/// <param name="cardNo">Card no.</param>
		public static void RessetVoice(FlMotion motion, string label, int cardNo)
		{
			// Stops the current voice and sets a no-op start action on the label.
			SingletonMonoBehaviour<AudioManager>.instance.StopVoice();

			motion.SetAction(label, () => { }, FlMotionActionTypes.Start);
		}

		/// <summary>
		/// SE再生
		/// </summary>
		/// <param name="seName">Se name.</param>
		public static void PlaySe(string seName)
		{
			// Names are looked up in the se_gacha group; SetSe passes the strings it gets from
			// label callbacks.
			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName("se_gacha", seName, false);
		}

		/// <summary>
		/// ボイス再生
		/// </summary>
		/// <param name="cardNo">Card no.</param>
		public static void PlayVoice(int cardNo)
		{

			MasterCardComments mcc = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments;

			if (mcc.IsVoice(cardNo)==false)
			{
				return;
			}

			//レベルアップして取得していた時はボイスの再生を止めるように
			GachaGetCardData gachaGetCardData = SingletonMonoBehaviour<TempData>.instance.gachaTemp.GetFindGachaGetCardData(cardNo);
			// Plays only for a card found in the gacha result data and marked new, so a card
			// obtained but not new stays silent.
			if (gachaGetCardData == null)
			{
				return;
			}
			if (gachaGetCardData.isNew == false)
			{
				return;
			}

			SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceCard(cardNo, SoundDefine.eCardVoiceCueId.Home_Comment2, false);
		}

		/// <summary>
		/// GachaSelectDefineからGachaFlashにレアを変換
		/// </summary>
		/// <returns>The rare type to flash type.</returns>
		/// <param name="gachaRareType">Gacha rare type.</param>
		public static GachaAnimeFlashOperateBase.eFlashType GetRareTypeToFlashType(GachaSelectDefine.eGachaRareType gachaRareType)
		{
			// One-to-one mapping, so any other value, such as None, gives eFlashType.None. Create
			// uses the result as a key into the operator dictionary.
			switch (gachaRareType)
			{
				case GachaSelectDefine.eGachaRareType.N://ノーマル
					return GachaAnimeFlashOperateBase.eFlashType.EffectNormal;

				case GachaSelectDefine.eGachaRareType.R:
					return GachaAnimeFlashOperateBase.eFlashType.EffectR;

				case GachaSelectDefine.eGachaRareType.SR:
					return GachaAnimeFlashOperateBase.eFlashType.EffectSR;

				case GachaSelectDefine.eGachaRareType.SSR:
					return GachaAnimeFlashOperateBase.eFlashType.EffectSSR;

				case GachaSelectDefine.eGachaRareType.SSR2:
					return GachaAnimeFlashOperateBase.eFlashType.EffectSSR2;

				case GachaSelectDefine.eGachaRareType.SSR3:
					return GachaAnimeFlashOperateBase.eFlashType.EffectSSR3;

				case GachaSelectDefine.eGachaRareType.SSR4:
					return GachaAnimeFlashOperateBase.eFlashType.EffectSSR4;

				default:
					return GachaAnimeFlashOperateBase.eFlashType.None;
			}
		}

		/// <summary>
		/// GachaFlashからGachaSelectDefineレアを変換
		/// </summary>
		/// <returns>The type to rare type.</returns>
		/// <param name="flashType">Effect gacha flash.</param>
        public static GachaSelectDefine.eGachaRareType GetFlashTypeToRareType(GachaAnimeFlashOperateBase.eFlashType flashType)
		{
			// Inverse of GetRareTypeToFlashType: EffectSSR2 gives SSR2, and SSR2 maps back to
			// EffectSSR2.
			switch (flashType)
			{
				case GachaAnimeFlashOperateBase.eFlashType.EffectNormal://ノーマル
					return GachaSelectDefine.eGachaRareType.N;

				case GachaAnimeFlashOperateBase.eFlashType.EffectR:
					return GachaSelectDefine.eGachaRareType.R;

				case GachaAnimeFlashOperateBase.eFlashType.EffectSR:
					return GachaSelectDefine.eGachaRareType.SR;

				case GachaAnimeFlashOperateBase.eFlashType.EffectSSR:
					return GachaSelectDefine.eGachaRareType.SSR;

				case GachaAnimeFlashOperateBase.eFlashType.EffectSSR2:
					return GachaSelectDefine.eGachaRareType.SSR2;

				case GachaAnimeFlashOperateBase.eFlashType.EffectSSR3:
					return GachaSelectDefine.eGachaRareType.SSR3;

				case GachaAnimeFlashOperateBase.eFlashType.EffectSSR4:
					return GachaSelectDefine.eGachaRareType.SSR4;

				default:
					return GachaSelectDefine.eGachaRareType.None;
			}
		}

		public static bool IsNotCard()
		{
			// True when the last gacha left an empty gachaGetDataCardList.
			return (SingletonMonoBehaviour<TempData>.instance.gachaTemp.gachaGetDataCardList.Count == 0);
		}

        public static void SetNextTutorial()
        {
            // Changes the step only during the tutorial; it writes GachaResult and saves local
            // data at once.
            if (IsTutorialRun() == true)
            {
                SingletonMonoBehaviour<LocalData>.instance.tutorialData.step = TutorialDefine.eTutorialStep.GachaResult;
                SingletonMonoBehaviour<LocalData>.instance.tutorialData.Save();
            }
        }
        /// <summary>
        /// チュートリアル中か.
        /// </summary>
        /// <returns><c>true</c>, if tutorial run was ised, <c>false</c> otherwise.</returns>
        public static bool IsTutorialRun()
        {
            // Any step other than Finish counts as the tutorial running.
            bool ret = (SingletonMonoBehaviour<LocalData>.instance.tutorialData.step != TutorialDefine.eTutorialStep.Finish);
            return ret;
        }

        /// <summary>
        /// アイドルギャラリーからかどうか.
        /// </summary>
        /// <returns><c>true</c>, if gallery anime was ised, <c>false</c> otherwise.</returns>
        public static bool IsGalleryAnime()
        {
            bool ret = false;

            TempData.GachaTempData gachaTemp = SingletonMonoBehaviour<TempData>.instance.gachaTemp;
            if (gachaTemp.galleryAnime)
            {
                ret = true;
            }
            return ret;
        }

        public static void ChangeNextView()
        {
            // Checks run in order: the tutorial wins over gallery playback, which wins over the
            // isUseScT flag. The tutorial advances its step before changing view; with isUseScT
            // false the result view follows, otherwise the selection view.
            if (IsTutorialRun() == true)
            {
                SetNextTutorial();
                SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Tutorial);
            }
            else if (IsGalleryAnime() == true)
            {
                SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.IdolGalleryDetail);
            }
            else if (SingletonMonoBehaviour<TempData>.instance.gachaSelectTemp.isUseScT == false)
            {
                SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Gacha_Result);
            }
            else
            {
                SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Gacha_Select);
            }
        }
    }
}
