/*
 * Holds a read limit of 32 bytes for the SpineFormat namespace.
 */
namespace Stage
{
	namespace SpineFormat
	{
		public static class Value
		{
			public const int    MAX_READ_BYTE                   =  32;
		}			
	}
}
