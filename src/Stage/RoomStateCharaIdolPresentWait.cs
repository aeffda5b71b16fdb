/*
 * Holds the character in the looping idol-present wait animation with the present icon shown. Each
 * frame it checks the receive data currently being processed. As soon as any entry reports IsTerm
 * false for the current time, it hides the icon, resets that data and forces the character back to
 * AI waiting.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// アイドルプレゼント.
	/// </summary>
	public class RoomStateCharaIdolPresentWait : RoomStateCharaBase
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public RoomStateCharaIdolPresentWait(RoomCharacter ins) : base(ins)
		{
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		public override void Init()
		{
			charaIns.UpdateDepth();
			
			//アイドルなら「アイドルプレゼント待機ループ」モーション再生
			charaIns.spine.PlayAnimeEx("anime_9009_000_00_3", true);
			
			//アイコン表示
			RoomIdolPresentIcon icom = charaIns.idolPresentIcon;
			// x and y come from a fixed offset, while z copies the character's own.
			icom.transform.localPosition = new Vector3(
				RoomCharacter.IDOL_PRESENT_ICON_POS.x,
				RoomCharacter.IDOL_PRESENT_ICON_POS.y,
				charaIns.transform.localPosition.z
			);
			icom.gameObject.SetActive(true);
		}

		/// <summary>
		/// 更新.
		/// </summary>
		public override void Update()
		{
			RoomIdolPresent idolPresent = charaIns.idolPresent;
			List<RoomIdolPresent.Data> nowDataList = idolPresent.GetNowProcessingReceiveDataList();
			// Null means nothing is being processed, so the state stays.
			if (nowDataList == null) {
				return;
			}
			long nowTime = idolPresent.GetNowTime();
			for (int i = 0; i < nowDataList.Count; ++i) {
				RoomIdolPresent.Data data = nowDataList[i];
				if (!data.IsTerm(nowTime)) {
					RoomIdolPresentIcon icom = charaIns.idolPresentIcon;
					icom.gameObject.SetActive(false);
					idolPresent.ResetNowProcessingReceiveData();
					charaIns.ForceWaitAI();
					// One entry is enough; the loop stops after forcing the wait.
					break;
				}
			}
		}
	}
}
