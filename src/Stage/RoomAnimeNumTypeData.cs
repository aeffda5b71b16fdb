/*
 * Read-only start and end pair; RoomDefine uses it as a character index and a digit count.
 */
namespace Stage
{
	public class RoomAnimeNumTypeData
	{
		private int _start;
		private int _end;

		public RoomAnimeNumTypeData( int start, int end )
		{
			_start	= start;
			_end	= end;
		}

		public int start
		{
			get{ return _start; }
		}

		public int end
		{
			get{ return _end; }
		}
	}
}
