/*
 * Plays the present-giving animation and sound chosen by the present type, and shows a matching
 * effect at the character if one is available. Update holds the state until both the animation and
 * the effect are done, then moves to the end-wait state. The plain Init uses the Normal type.
 */
using System;

namespace Stage
{
	/// <summary>
	/// モード５のプレゼントを渡すステート.
	/// </summary>
	public class RoomStateCharaGivePresent : RoomStateCharaBase
	{
		RoomEffect _roomEffect;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public RoomStateCharaGivePresent(RoomCharacter ins) : base(ins)
		{
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		public override void Init()
		{
			Init(RoomDefine.eGivePresentType.Normal);
		}		
		
		/// <summary>
		/// 初期化.
		/// </summary>
		public override void Init(object obj)
		{
			string animeName = null;
			string seName = null;
			// obj must be a boxed eGivePresentType, or the cast throws.
			RoomDefine.eGivePresentType type = (RoomDefine.eGivePresentType)obj;
			switch (type) {
			case RoomDefine.eGivePresentType.Normal:
				animeName = "anime_9007_000_00_3";
				seName = "se_chara_9007_000_00_3";
				break;
			case RoomDefine.eGivePresentType.Goot:
				animeName = "anime_9007_001_00_3";
				seName = "se_chara_9007_001_00_3";
				break;
			case RoomDefine.eGivePresentType.Great:
				animeName = "anime_9007_002_00_3";
				seName = "se_chara_9007_002_00_3";
				break;
			}

			charaIns.spine.PlayAnime(animeName, false);
			RoomUtil.PlayRoomSeCommon(seName);

			_roomEffect = RoomSingleton<RoomEffectManager>.instance.GetEffectData(
				(int)RoomDefine.eLink.GivePresentEffect, 7500
			);
			// The effect is optional; without one, only the animation is waited on.
			if (_roomEffect == null) {
				return;
			}
			_roomEffect.gameObject.SetActive(true);
			_roomEffect.transform.localPosition = charaIns.transform.localPosition;
			// The effect animation name is the type value minus one as two digits; for example, a
			// value of 2 gives "01".
			int aiNo = (int)type - 1;
			_roomEffect.spineAnimation.PlayAnime(String.Format("{0:D2}", aiNo), false);
		}
		
		/// <summary>
		/// 後処理.
		/// </summary>
		public override void After()
		{
		}

		/// <summary>
		/// 更新.
		/// </summary>
		public override void Update()
		{
			if (charaIns.spine.isPlayAnime) {
				return;
			}
			// IsUse staying true holds the state until the effect finishes.
			if (_roomEffect != null && _roomEffect.IsUse()) {
				return;
			}
			ChangeState(RoomObjectBase.eState.CharaGivePresentEndWait);
		}
	}
}
