/*
 * Thin wrappers over Unity's Debug logging that format the message with string.Format and log it
 * only in development builds, while the Unless variants log only when the assertion is false.
 * Formatting happens inside the check, so release builds skip its cost, and a placeholder index
 * beyond args throws FormatException.
 */
using UnityEngine;

internal class OmoteLog
{
	public static void Info (string text, params object[] args)
	{
		if (Debug.isDebugBuild) {
			Debug.Log (string.Format (text, args));
		}
	}
	
	public static void Warn (string text, params object[] args)
	{
		if (Debug.isDebugBuild) {
			Debug.LogWarning (string.Format (text, args));
		}
	}
	
	public static void WarnUnless (bool assertion, string text, params object[] args)
	{
		if (Debug.isDebugBuild && !assertion) {
			Debug.LogWarning (string.Format (text, args));
		}
	}
	
	public static void Error (string text, params object[] args)
	{
		if (Debug.isDebugBuild) {
			Debug.LogError (string.Format (text, args));
		}
	}
	
	public static void ErrorUnless (bool assertion, string text, params object[] args)
	{
		if (Debug.isDebugBuild && !assertion) {
			Debug.LogError (string.Format (text, args));
		}
	}
}
