/*
 * Request fields for a medley ranking page: ranking type and page number.
 */
using UnityEngine;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class MedleyRankingTaskParam : BaseParam
	{
		public int	ranking_type;		// ランキングのタイプ
		public int	page ;			// ページ数
	}
}
