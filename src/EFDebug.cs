using System.Diagnostics;

using Debug = UnityEngine.Debug;

public class EFDebug
{
	public const bool LOG =
#if LOG_DISABLE
		false;
#else
	true;
	#endif
	private const bool LOG_WARNING =
	#if LOG_DISABLE || LOG_WARNING_DISABLE
		false;
	#else
		true;
	#endif
	private const bool LOG_INFO =
	#if LOG_DISABLE || LOG_INFO_DISABLE
		false;
	#else
		true;
	#endif
	private const bool LOG_VERBORE =
	#if LOG_DISABLE || LOG_VERBOSE_DISABLE
		false;
	#else
		true;
	#endif
	private const bool LOG_ERROR =
	#if LOG_DISABLE || LOG_ERROR_DISABLE
		false;
	#else
		true;
	#endif


	private const bool LOG_HTTP =
	#if LOG_DISABLE || LOG_WWW_DISABLE
		false;
	#else
		true;
	#endif



	private static void LogPrint(string  message)
	{
	}
	


	
	/// <summary>
	/// 일반 로그
	/// </summary>
	/// <param name="message">내용</param>
	public static void Log(string message)
	{
		LogPrint(message);
	}

	public static void Log(object message)
	{
		Log (message.ToString());
	}

	public static void Log(string tag, string message)
	{
		Log (tag + ":" + message);
	}
	
	public static void Log(string tag, object message)
	{
		Log (tag + ":" + message.ToString());
	}
	
	/// <summary>
	/// 인포메세션 로그
	/// </summary>
	/// <param name="message">내용</param>
	public static void LogInfo(string message)
	{
		LogPrint (message);
	}
	
	
	/// <summary>
	/// 인포메세션 로그
	/// </summary>
	/// <param name="tag">태그</param>
	/// <param name="message">내용</param>		
	public static void LogInfo(string tag, string message)
	{
		LogInfo (tag + ":" + message);
	}
	
	
	/// <summary>
	/// 상세 로그
	/// </summary>
	/// <param name="message">내용</param>
	public static void LogVerbose(string message)
	{
		LogPrint (message);
	}
	
	
	/// <summary>
	/// 상세 로그
	/// </summary>
	/// <param name="tag">태그</param>
	/// <param name="message">내용</param>		
	public static void LogVerbose(string tag, string message)
	{
		LogVerbose (tag + ":" + message);
	}
	
	
	/// <summary>
	/// Warning 로그
	/// </summary>
	/// <param name="message">내용</param>
	public static void LogWarning(string message)
	{
		LogPrint (message);
	}
	
	
	/// <summary>
	/// Warning 로그
	/// </summary>
	/// <param name="tag">태그</param>
	/// <param name="message">내용</param>		
	public static void LogWarning(string tag, string message)
	{
		LogWarning (tag + ":" + message);
	}
	
	
	/// <summary>
	/// Error(에러) 로그
	/// </summary>
	/// <param name="message">내용</param>
	public static void LogError(string message)
	{
		UnityEngine.Debug.LogError("[ERROR] " + message);
	}
	
	
	
	/// <summary>
	/// Error(에러) 로그
	/// </summary>
	/// <param name="tag">태그</param>
	/// <param name="message">내용</param>
	public static void LogError(string tag, string message)
	{
		LogError (tag + ":" + message);
	}

	public static void LogHttp(string message)
	{		
		LogPrint (message);
	}


}
