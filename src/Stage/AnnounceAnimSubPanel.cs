using UnityEngine;
using MELVEFEN.Main;
using MELVEFEN.Main.Utility;

namespace Stage
{
	/// <summary>
	/// アナウンスアニメーションサブパネルクラス.
	/// </summary>
	public class AnnounceAnimSubPanel : AnnounceAnimBase
	{
	}
}
