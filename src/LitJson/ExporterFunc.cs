/*
 * Declares delegates that write an object through a JsonWriter, one generic and one untyped.
 */
namespace LitJson
{
	public delegate void ExporterFunc<T> (T obj, JsonWriter writer);
	internal delegate void ExporterFunc (object obj, JsonWriter writer);
}
