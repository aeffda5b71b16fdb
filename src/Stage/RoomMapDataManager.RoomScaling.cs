using UnityEngine;

namespace Stage
{
	/// <summary>
	/// ルームのマップ情報：部屋の拡大縮小
	/// </summary>
	public partial class RoomMapDataManager
	{
		//==============================
		// <getter / setter>
		//==============================
		public RoomScaling roomScaling { get { return SingletonMonoBehaviour<RoomResourceManager>.instance.scalingGameObj.GetComponent<RoomScaling>(); } }
		// </getter / setter>
	}
}
