/*
 * Drives the SSR rarity reveal in the gacha animation. When the main flash sheet plays, it starts
 * the sheet's rare motion at the base class's start label. When that motion reaches the base end
 * label, it starts the card reveal through In with CallBackEffectFlashIn and hides the all-skip
 * button. Unlike the SR variant, it has no exception motion and no skip-touch handling of its own.
 */
using MELVEFEN.Main;
using System;
namespace Stage
{
	public class GachaAnimeFlashOperateRareSSR : GachaAnimeFlashOperateRareBase
	{
		public override GachaAnimeFlashOperateBase.eFlashType flashType
		{
			get
			{
				return GachaAnimeFlashOperateBase.eFlashType.EffectSSR;
			}
		}

		public override Stage.GachaSelectDefine.eGachaRareType gachaRareType
		{
			get
			{
				return Stage.GachaSelectDefine.eGachaRareType.SSR;
			}
		}

		public GachaAnimeFlashOperateRareSSR(string prefabName, GachaAnime.GachaAnimeData gachaAnimeData, Action<int> actionRareNextStart, GachaAnimeFlashMain flashMain) : base(prefabName, gachaAnimeData, actionRareNextStart, flashMain)
		{
		}

		public override string GetBaseSheetSetInStart(int nowIdx)
		{
			return GachaAnimeFlashOperateRareBase._labelBaseSheetSetInStart;
		}

		public override string GetBaseSheetSetInEnd(int nowIdx)
		{
			return GachaAnimeFlashOperateRareBase._labelBaseSheetSetInEnd;
		}

		/// <summary>
		/// Always sets planes 0, 2 and 3. Planes 5 and 6 get the sign texture only when they exist.
		/// The array still needs at least seven entries, because index 6 is read.
		/// </summary>
		protected override void InOverride(MasterCardData.CardData dataCard, GachaAnimeCharaResourceBase res)
		{
			FlPlane[] planes = this.GetPlanes();
			planes[0].SetOuterResizeTexture(res.GetResource(GachaAnimeCharaResourceBase.Res.CharaBase), null, false, true, 0f, 0f, 0f, 0f, false, 1f, 1f, 0f, 0f);
			planes[2].SetOuterResizeTexture(res.GetResource(GachaAnimeCharaResourceBase.Res.Katagaki), null, false, true, 0f, 0f, 0f, 0f, false, 1f, 1f, 0f, 0f);
			planes[3].SetOuterResizeTexture(res.GetResource(GachaAnimeCharaResourceBase.Res.Name), null, false, true, 0f, 0f, 0f, 0f, false, 1f, 1f, 0f, 0f);
			if (planes[5] != null)
			{
				planes[5].SetOuterResizeTexture(res.GetResource(GachaAnimeCharaResourceBase.Res.Sign), null, false, true, 0f, 0f, 0f, 0f, false, 1f, 1f, 0f, 0f);
			}
			if (planes[6] != null)
			{
				planes[6].SetOuterResizeTexture(res.GetResource(GachaAnimeCharaResourceBase.Res.Sign), null, false, true, 0f, 0f, 0f, 0f, false, 1f, 1f, 0f, 0f);
			}
		}

		protected override void CallbackMainFlashSheetPlayOverride(int nowIdx, GachaAnimeFlashMain.Sheet sheetNext)
		{
			FlMotion myMotionRare = sheetNext.myMotionRare;
			// The action is registered before playback starts, so it is already in place when the
			// motion reaches the end label.
			myMotionRare.SetAction(this.GetBaseSheetSetInEnd(nowIdx), delegate
			{
				this.In(new Action<int>(this.CallBackEffectFlashIn), nowIdx, sheetNext);
				this.gachaAnimeData.allSkipButton.Motion.GameObject.SetActive(false);
			}, FlMotionActionTypes.Start);
			myMotionRare.SetMotionPlay(this.GetBaseSheetSetInStart(nowIdx));
		}
	}
}
