/*
 * Declares an abstract base class with only a protected constructor and a nested struct that pairs
 * a minimum and maximum rank.
 */
using Sqlite3Plugin;
using CodeStage.AntiCheat.ObscuredTypes;
using Stage;


namespace Stage
{
	public abstract class MasterRankDisp
	{
		protected MasterRankDisp(){
		}

		public struct RankMinMax
		{
			public int rankMin;
			public int rankMax;
		}
	}
}
