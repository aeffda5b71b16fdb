namespace Stage
{
	public class LiveDataController
	{
		/// <summary>
		/// A live detail's difficulty type, as LiveDefine.eLiveDifficulty numbers it.
		/// </summary>
		public enum DIFFICULTY_TYPE
		{
			MASTER_PLUS = (int)LiveDefine.eLiveDifficulty.MasterPlus,
		}
	}
}
