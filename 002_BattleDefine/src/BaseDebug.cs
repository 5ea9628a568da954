/*
 * Each instance wraps Unity's log calls behind its own switch. Every method checks on before
 * writing, so a default-constructed instance logs nothing until on is set.
 */
using UnityEngine;

/// <summary>
/// 画面ごとに出力を切り替えられるログ. on の間だけ UnityEngine.Debug へ書く.
/// </summary>
public class BaseDebug
{
	/// <summary>出力するか. 既定は出さない.</summary>
	public bool on;

	public BaseDebug()
	{
		on = false;
	}

	public BaseDebug(bool isOn)
	{
		on = isOn;
	}

	public void Log(object message)
	{
		if (on)
		{
			Debug.Log(message);
		}
	}

	public void LogFormat(string format, params object[] args)
	{
		if (on)
		{
			// The arguments are passed on only while on is true, so no formatting happens while
			// logging is off.
			Debug.LogFormat(format, args);
		}
	}

	public void LogWarning(object message)
	{
		if (on)
		{
			Debug.LogWarning(message);
		}
	}

	public void LogWarningFormat(string format, params object[] args)
	{
		if (on)
		{
			Debug.LogWarningFormat(format, args);
		}
	}

	public void LogError(object message)
	{
		if (on)
		{
			Debug.LogError(message);
		}
	}

	public void LogErrorFormat(string format, params object[] args)
	{
		if (on)
		{
			Debug.LogErrorFormat(format, args);
		}
	}
}
