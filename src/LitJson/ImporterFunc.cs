/*
 * Declares delegates that turn an input into an output value, one generic and one object-typed.
 */
namespace LitJson
{
	public delegate TValue ImporterFunc<TJson, TValue> (TJson input);
	internal delegate object ImporterFunc (object input);
}
