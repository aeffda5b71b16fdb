/*
 * Flash operator for the gacha result effect. It uses the base class's plain constructor and
 * reports the ResultEffect flash type.
 */
using MELVEFEN.Main;
namespace Stage
{
	public class GachaAnimeFlashOperateResult : GachaAnimeFlashOperateBase
	{
		public override GachaAnimeFlashOperateBase.eFlashType flashType
		{
			get
			{
				return GachaAnimeFlashOperateBase.eFlashType.ResultEffect;
			}
		}

		public GachaAnimeFlashOperateResult(string prefabName, GachaAnime.GachaAnimeData gachaAnimeData) : base(prefabName, gachaAnimeData)
		{
		}
	}
}
