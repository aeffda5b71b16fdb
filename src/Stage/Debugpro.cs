/*
 * Replaces UnityEngine.Debug for code in the global namespace with a static Debug class of the
 * same name, whose logging, drawing and break methods forward to Unity only when IsEnable allows.
 * Each of these methods carries [Conditional("RENVITRA_ENABLE_LOGGING")], so when that symbol is
 * not defined the compiler drops every call, argument expressions included. When the symbol is
 * defined, IsEnable still gates the forwarding. A rolling buffer of up to 30 strings is kept in
 * _logs and exposed through DebugLog. isDebugBuild has no Conditional attribute and reports
 * Unity's value in every build.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Object = UnityEngine.Object;

// デバックログ
public static class Debug
{
    /// <summary>
    /// Shared, mutable message buffer; DebugLog.logs returns this same list instance, so a change
    /// made through either name is seen through both.
    /// </summary>
    public static List<string> _logs = new List<string>();
    /// <summary>
    /// Because of the Conditional attribute, a call site compiles to nothing unless
    /// RENVITRA_ENABLE_LOGGING is defined for the calling code.
    /// </summary>
    [Conditional("RENVITRA_ENABLE_LOGGING")]
    public static void Break()
    {
        if (IsEnable())
        {
            UnityEngine.Debug.Break();
        }
    }
    [Conditional("RENVITRA_ENABLE_LOGGING")]
    public static void DebugBreak()
    {
        if (IsEnable())
        {
            UnityEngine.Debug.DebugBreak();
        }
    }
    
    /// <summary>
    /// Private and also conditional; it does not consult IsEnable, so buffering is independent of
    /// the forwarding gate.
    /// </summary>
    [Conditional("RENVITRA_ENABLE_LOGGING")]
    private static void AddMessage(string str)
    {
        // Caps the buffer at 30 entries by discarding the oldest first: with 30 stored, adding one
        // removes index 0 and appends, leaving 30. RemoveAt(0) shifts every remaining element down
        // by one.
        if (_logs.Count >= 30)
        {
            _logs.RemoveAt(0);
        }
        _logs.Add(str);
    }

    [Conditional("RENVITRA_ENABLE_LOGGING")]
    public static void Log(object message)
    {
        if (IsEnable())
        {
            UnityEngine.Debug.Log(message);
        }
    }
    [Conditional("RENVITRA_ENABLE_LOGGING")]
    public static void Log(object message, Object context)
    {
        if (IsEnable())
        {
            UnityEngine.Debug.Log(message, context);
        }
    }
    [Conditional("RENVITRA_ENABLE_LOGGING")]
    public static void LogWarning(object message, Object context)
    {
        if (IsEnable())
        {
            UnityEngine.Debug.LogWarning(message, context);
        }
    }

    [Conditional("RENVITRA_ENABLE_LOGGING")]
    public static void LogWarning(object message)
    {
        if (IsEnable())
        {
            UnityEngine.Debug.LogWarning(message);
        }
    }
    [Conditional("RENVITRA_ENABLE_LOGGING")]
    public static void LogError(object message, Object context)
    {
        if (IsEnable())
        {
            UnityEngine.Debug.LogError(message, context);
        }
    }
    [Conditional("RENVITRA_ENABLE_LOGGING")]
    public static void LogError(object message)
    {
        if (IsEnable())
        {
            UnityEngine.Debug.LogError(message);
        }
    }
    [Conditional("RENVITRA_ENABLE_LOGGING")]
    public static void LogException(Exception exception, Object context)
    {
        if (IsEnable())
        {
            UnityEngine.Debug.LogException(exception, context);
        }
    }
    [Conditional("RENVITRA_ENABLE_LOGGING")]
    public static void LogException(Exception exception)
    {
        if (IsEnable())
        {
            UnityEngine.Debug.LogException(exception);
        }
    }
    [Conditional("RENVITRA_ENABLE_LOGGING")]
    public static void ClearDeveloperConsole()
    {
        if (IsEnable())
        {
            UnityEngine.Debug.ClearDeveloperConsole();
        }
    }

    [Conditional("RENVITRA_ENABLE_LOGGING")]
    public static void DrawLine(Vector3 start, Vector3 end)
    {
        if (IsEnable())
        {
            UnityEngine.Debug.DrawLine(start, end);
        }
    }
    [Conditional("RENVITRA_ENABLE_LOGGING")]
    public static void DrawLine(Vector3 start, Vector3 end, Color color)
    {
        if (IsEnable())
        {
            UnityEngine.Debug.DrawLine(start, end, color);
        }
    }
    [Conditional("RENVITRA_ENABLE_LOGGING")]
    public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
    {
        if (IsEnable())
        {
            UnityEngine.Debug.DrawLine(start, end, color, duration);
        }
    }
    [Conditional("RENVITRA_ENABLE_LOGGING")]
    public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest)
    {
        if (IsEnable())
        {
            UnityEngine.Debug.DrawLine(start, end, color, duration, depthTest);
        }
    }
    [Conditional("RENVITRA_ENABLE_LOGGING")]
    public static void DrawRay(Vector3 start, Vector3 dir)
    {
        if (IsEnable())
        {
            UnityEngine.Debug.DrawRay(start, dir);
        }
    }
    [Conditional("RENVITRA_ENABLE_LOGGING")]
    public static void DrawRay(Vector3 start, Vector3 dir, Color color)
    {
        if (IsEnable())
        {
            UnityEngine.Debug.DrawRay(start, dir, color);
        }
    }
    [Conditional("RENVITRA_ENABLE_LOGGING")]
    public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
    {
        if (IsEnable())
        {
            UnityEngine.Debug.DrawRay(start, dir, color, duration);
        }
    }
    [Conditional("RENVITRA_ENABLE_LOGGING")]
    public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest)
    {
        if (IsEnable())
        {
            UnityEngine.Debug.DrawRay(start, dir, color, duration, depthTest);
        }
    }
    [Conditional("RENVITRA_ENABLE_LOGGING")]
    public static void Assert(bool condition)
    {
    }
    [Conditional("RENVITRA_ENABLE_LOGGING")]
    public static void Assert(bool condition, string message)
    {
    }
    [Conditional("RENVITRA_ENABLE_LOGGING")]
    public static void Assert(bool condition, string message, params object[] args)
    {
    }
    
    /// <summary>
    /// Single gate for all forwarding methods; it returns false, so even with the symbol defined
    /// none of them reaches UnityEngine.Debug.
    /// </summary>
    static bool IsEnable()
    {
        return false;
    }
    /// <summary>
    /// Has no Conditional attribute, so it is evaluated in every build and mirrors
    /// UnityEngine.Debug.isDebugBuild.
    /// </summary>
    public static bool isDebugBuild
    {
        get
        {
            return UnityEngine.Debug.isDebugBuild;
        }
    }
}

namespace Stage
{
	public class DebugDefine
	{
		/// <summary>
		/// プレゼントが保留された時に加算する日数
		/// </summary>
		public const int PRESENT_ADD_NUM = 1000;
	}
}

// ログを取得するための口
public class DebugLog
{
    /// <summary>
    /// Returns the live Debug._logs list, not a copy, so callers can read or modify the buffer
    /// directly.
    /// </summary>
    public static List<string> logs
    {
        get
        {
            return Debug._logs;
        }
    }
}
