/*
 * Jacket for the sound booth detail view that fixes its centre jacket index at 2.
 */
using UnityEngine;

namespace Stage
{
	/*
	 * ジャケットフラット1つ表示中心にしたジャケット
	 */
	public class RoomSoundBoothDetailJacket : LiveSelectJacket
	{
		private const int CENTER_JACKET_INDEX = 2;                      // 中心にあるジャケットのインデックス
		//---------------------------------------------------------------------------------
		/*
		 * 初期化
		 */
		public override void Init( JacketPosInfo[] JacketPosInfoArray )
		{
			// Assigned after base.Init, so this fixed value is what remains.
			base.Init( JacketPosInfoArray );

			// 中心ジャケットのインデックスを設定
			centerJacketIndex	= CENTER_JACKET_INDEX;
		}
	}
}
