using System;
using System.Globalization;
using LitJson;

/// <summary>
/// Reads a server value as a number or a flag, whichever way the server wrote it: an int, a long,
/// a double (cut towards zero), a string of digits, or a bool (true is 1). A null value reads as
/// 0 or false. Declared outside any namespace so that every caller sees it, with or without
/// <c>using LitJson</c>.
/// </summary>
public static class JsonDataExtensions
{
	public static int ToInt(this JsonData data)
	{
		return (int)ToLong(data);
	}

	public static long ToLong(this JsonData data)
	{
		if (data == null) {
			return 0;
		}
		if (data.IsInt) {
			return (int)data;
		}
		if (data.IsLong) {
			return (long)data;
		}
		if (data.IsDouble) {
			return (long)(double)data;
		}
		if (data.IsBoolean) {
			return (bool)data ? 1 : 0;
		}
		if (data.IsString) {
			string text = ((string)data).Trim();
			long number;
			if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number)) {
				return number;
			}
			double real;
			if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out real)) {
				return (long)real;
			}
			return 0;
		}
		throw new InvalidCastException("JsonData of type " + data.GetJsonType() + " is not a number");
	}

	public static bool ToBoolean(this JsonData data)
	{
		if (data == null) {
			return false;
		}
		if (data.IsBoolean) {
			return (bool)data;
		}
		if (data.IsString) {
			bool flag;
			if (bool.TryParse(((string)data).Trim(), out flag)) {
				return flag;
			}
		}
		return ToLong(data) != 0;
	}
}
