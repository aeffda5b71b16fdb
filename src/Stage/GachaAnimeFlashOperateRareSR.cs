/*
 * Drives the SR rarity reveal in the gacha animation. When the main flash sheet plays, it starts
 * the sheet's rare motion at "in_start". When that motion reaches "in_end", it turns on the SR
 * exception motion, puts the card photo on the exception plane and plays that motion's "in_start".
 * When the exception motion reaches "in_end", it calls In and shows the all-skip button again. The
 * rareState field records which of these phases is running, so a skip touch can jump to the right
 * point.
 */
using MELVEFEN.Main;
using System;
namespace Stage
{
	public class GachaAnimeFlashOperateRareSR : GachaAnimeFlashOperateRareBase
	{
		private const string _labelBaseExSheetSet02InEnd = "in_end";

		private const string _labelBaseExSheetSet02InStart = "in_start";

		/// <summary>
		/// Phase of the current SR reveal. The sheet-play callbacks set it, and the skip-touch
		/// handler reads it.
		/// </summary>
		private GachaAnimeFlashOperateRareSR.RareState rareState;

		public override GachaAnimeFlashOperateBase.eFlashType flashType
		{
			get
			{
				return GachaAnimeFlashOperateBase.eFlashType.EffectSR;
			}
		}

		public override Stage.GachaSelectDefine.eGachaRareType gachaRareType
		{
			get
			{
				return Stage.GachaSelectDefine.eGachaRareType.SR;
			}
		}

		public GachaAnimeFlashOperateRareSR(string prefabName, GachaAnime.GachaAnimeData gachaAnimeData, Action<int> actionRareNextStart, GachaAnimeFlashMain flashMain) : base(prefabName, gachaAnimeData, actionRareNextStart, flashMain)
		{
		}

		public override string GetBaseSheetSetInStart(int nowIdx)
		{
			return "in_start";
		}

		public override string GetBaseSheetSetInEnd(int nowIdx)
		{
			return "in_end";
		}

		/// <summary>
		/// Fills card planes 0, 2 and 3 with the base art, katagaki and name textures; planes 1 and
		/// 4 are left as they are. The planes array must have at least four entries.
		/// </summary>
		protected override void InOverride(MasterCardData.CardData dataCard, GachaAnimeCharaResourceBase res)
		{
			FlPlane[] planes = this.GetPlanes();
			planes[0].SetOuterResizeTexture(res.GetResource(GachaAnimeCharaResourceBase.Res.CharaBase), null, false, true, 0f, 0f, 0f, 0f, false, 1f, 1f, 0f, 0f);
			planes[2].SetOuterResizeTexture(res.GetResource(GachaAnimeCharaResourceBase.Res.Katagaki), null, false, true, 0f, 0f, 0f, 0f, false, 1f, 1f, 0f, 0f);
			planes[3].SetOuterResizeTexture(res.GetResource(GachaAnimeCharaResourceBase.Res.Name), null, false, true, 0f, 0f, 0f, 0f, false, 1f, 1f, 0f, 0f);
		}

		protected override void CallbackMainFlashSheetPlayOverride(int nowIdx, GachaAnimeFlashMain.Sheet sheetNext)
		{
			FlMotion myMotionRare = sheetNext.myMotionRare;
			// Reset first, so that a skip touch arriving before playback starts falls into the
			// default branch and does nothing.
			this.rareState = GachaAnimeFlashOperateRareSR.RareState.None;
			// The callback is attached to the "in_end" label with action type Start, so it runs as
			// the rare motion enters that label, whether it gets there normally or through the
			// skip jump below.
			myMotionRare.SetAction(this.GetBaseSheetSetInEnd(nowIdx), delegate
			{
				FlMotion exceptionMotion = this.flashMain.GetExceptionMotion(GachaAnimeFlashMain.eMotionException.SR);
				FlPlane exceptionPlane = this.flashMain.GetExceptionPlane(GachaAnimeFlashMain.ePlaneException.SR);
				exceptionMotion.GameObject.SetActive(true);
				// The inner callback fires as the exception motion enters its own "in_end". Only
				// then does the card reveal (In) start and the all-skip button come back.
				exceptionMotion.SetAction("in_end", delegate
				{
					this.In(new Action<int>(this.CallBackEffectFlashIn), nowIdx, sheetNext);
					this.gachaAnimeData.allSkipButton.Motion.GameObject.SetActive(true);
					this.rareState = GachaAnimeFlashOperateRareSR.RareState.State3;
				}, FlMotionActionTypes.Start);
				exceptionPlane.SetOuterResizeTexture(sheetNext.myChareRes.GetResource(GachaAnimeCharaResourceBase.Res.Photo), null, false, true, 0f, 0f, 0f, 0f, false, 1f, 1f, 0f, 0f);
				exceptionMotion.SetMotionPlay("in_start");
				this.rareState = GachaAnimeFlashOperateRareSR.RareState.State2;
			}, FlMotionActionTypes.Start);
			myMotionRare.SetMotionPlay(this.GetBaseSheetSetInStart(nowIdx));
			this.rareState = GachaAnimeFlashOperateRareSR.RareState.State1;
			// On a skip, the sheet is marked as skipped, the all-skip button is hidden, and the
			// jump depends on the phase. In State1 both motions go to "in_end". In State2 only the
			// exception motion does. In State3 the reveal is already under way, and with None
			// nothing changes.
			this.SkipTouchCallBack(delegate
			{
				this.gachaAnimeData.skipState = GachaAnime.SkipState.NowSheetSkip;
				this.gachaAnimeData.allSkipButton.Motion.GameObject.SetActive(false);
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter, false);
				switch (this.rareState)
				{
				case GachaAnimeFlashOperateRareSR.RareState.State1:
				{
					myMotionRare.SetMotionPlay(this.GetBaseSheetSetInEnd(nowIdx));
					// The forced Update right after the jump lets the rare motion's "in_end"
					// action run now. That action plays the exception motion's "in_start", and the
					// "in_end" request on the next lines then overrides it.
					myMotionRare.Update(true);
					FlMotion exceptionMotion = this.flashMain.GetExceptionMotion(GachaAnimeFlashMain.eMotionException.SR);
					exceptionMotion.SetMotionPlay("in_end");
					break;
				}
				case GachaAnimeFlashOperateRareSR.RareState.State2:
				{
					FlMotion exceptionMotion = this.flashMain.GetExceptionMotion(GachaAnimeFlashMain.eMotionException.SR);
					exceptionMotion.SetMotionPlay("in_end");
					break;
				}
				case GachaAnimeFlashOperateRareSR.RareState.State3:
					break;
				default:
					return;
				}
			});
		}

		/// <summary>
		/// None means no reveal has started, State1 means the rare motion's "in_start" is playing,
		/// State2 means the exception motion has started, and State3 means In has been called.
		/// </summary>
		private enum RareState
		{
			None,
			State1,
			State2,
			State3
		}
	}
}
