/*
 * Collects every message Unity logs while this component exists: Awake subscribes to
 * Application.logMessageReceived and OnDestroy unsubscribes. Each message is appended to
 * condition, but the Unity stack trace, a .NET stack trace taken inside the callback, and the log
 * type only keep the most recent entry.
 */
using System.Diagnostics;
using UnityEngine;

public class DebugLogGUI : MonoBehaviour
{
	public LogType type;//ログタイプ
	public string condition;//ログ条件
	public string stackTrace;//スタックトレース
    public string systemStackTrace;
	//コンストラクタ
	public DebugLogGUI()
	{
		this.condition = string.Empty;
		this.stackTrace = string.Empty;
        this.systemStackTrace = string.Empty;
	}
	
	private void Awake()
	{
		// Pairing this with the removal in OnDestroy stops a destroyed component from still
		// receiving log callbacks.
		Application.logMessageReceived += LogCallBackHandler;//ログコールバック
	}

	private void OnDestroy()
	{
		Application.logMessageReceived -= LogCallBackHandler;
	}

	private void LogCallBackHandler(string condition, string stackTrace, LogType type)
	{
		// Passing true asks for file and line information; because the trace is taken inside the
		// handler, its frames include the handler itself.
		StackTrace systemStackTrace = new StackTrace(true);					//システムスタックトレース
		string systemStackTraceString = systemStackTrace.ToString();							//システムスタックトレース情報の文字列化

		//ログデータ設定
        SetLogData(condition, stackTrace, systemStackTraceString, type);
	}

	/// <summary>
	/// ログデータ設定
	/// </summary>
	/// <param name="condition"></param>
	/// <param name="stackTrace"></param>
	/// <param name="systemStackTrace"></param>
	/// <param name="type"></param>
	private void SetLogData(string condition, string stackTrace, string systemStackTrace, LogType type)
	{
		//ログ情報蓄積(条件式部分のみ)
		this.condition += condition + "\n";
		// Unlike condition, these three fields are overwritten, so they describe only the last
		// message.
		this.stackTrace = stackTrace;
		this.systemStackTrace = systemStackTrace;
		this.type = type;
	}
}
