/*
 * Numbers the binary formats from zero, so Max equals their count, two.
 */
namespace Stage
{
	namespace SpineFormat
	{
		public enum BinaryFormat
		{
			Base		= 0,
			Anime		,

			Max			,
		}
	}
}
