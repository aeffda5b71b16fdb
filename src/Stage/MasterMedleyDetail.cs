/*
 * Declares an empty public class in the Stage namespace with no members.
 */
using Sqlite3Plugin;
using Stage;
using CodeStage.AntiCheat.ObscuredTypes;


namespace Stage
{
	public class MasterMedleyDetail
	{
	}
}
