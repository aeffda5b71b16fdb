/*
 * Starts the idol all-present sequence. It hides the present icon and plays the one-shot present
 * animation. If an effect is obtained, it places the effect at the character, plays its "00"
 * animation and plays the sound. Update is empty, so this state never leaves by itself.
 */
using System;

namespace Stage
{
	/// <summary>
	/// アイドルプレゼント全URE.
	/// </summary>
	public class RoomStateCharaIdolPresentRun : RoomStateCharaBase
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public RoomStateCharaIdolPresentRun(RoomCharacter ins) : base(ins)
		{
		}
		
		/// <summary>
		/// 初期化.
		/// </summary>
		public override void Init()
		{
			charaIns.idolPresentIcon.gameObject.SetActive(false);
			charaIns.spine.PlayAnimeEx("anime_9010_000_00_3", false);
			RoomEffect effect = null;
			effect = RoomSingleton<RoomEffectManager>.instance.GetEffectData(
				(int)RoomDefine.eLink.IdolAllPresentEffect, 7500
			);
			// Without an effect, the sound is skipped as well.
			if (effect == null) {
				return;
			}
			effect.gameObject.SetActive(true);
			effect.transform.localPosition = charaIns.transform.localPosition;
			effect.spineAnimation.PlayAnime(String.Format("{0:D2}", 0), false);
			RoomUtil.PlayRoomSeCommon("se_idol_present_00");
		}

		/// <summary>
		/// 更新.
		/// </summary>
		public override void Update()
		{
		}
	}
}
