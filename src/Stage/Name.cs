/*
 * Holds the extension string for the SpineFormat namespace, written without a leading dot.
 */
namespace Stage
{
	namespace SpineFormat
	{
		public static class Name
		{
			public const string EXTENSION                 = "cysp";
		}
	}
}
