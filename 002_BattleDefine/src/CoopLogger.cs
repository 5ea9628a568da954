/*
 * Keeps a rolling in-memory record of timestamped log texts, which Serialize turns into one
 * string. Each message is also forwarded to BaseDebug, which the constructor flag switches on or
 * off.
 */
using System.Text;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class CoopLogger
{
	private class LogData
	{
		public long UnixTime { get; set; }
		public string Text { get; set; }
	}
	
	private const int LogRecordMaxNum = 200;

	private List<LogData> m_Logs = new List<LogData>();
	private BaseDebug m_BaseDebug = new BaseDebug();
	private StringBuilder m_StringBuilder = new StringBuilder();

	public CoopLogger( bool on )
	{
		this.m_BaseDebug.on = on;
	}

	public void Log( string log )
	{
		var data = new LogData();
		data.UnixTime = TimeUtil.GetNowUnixTimeStamp();
		// The lazy pattern removes each <...> tag from the stored copy, so
		// "<color=red>Join</color>" becomes "Join"; BaseDebug still receives the untouched text.
		data.Text = Regex.Replace( log, "<.*?>", string.Empty );
		this.m_Logs.Add(data);

		// Dropping the oldest entry after each add keeps the list at LogRecordMaxNum (200) entries
		// at most.
		if( m_Logs.Count > LogRecordMaxNum )
		{
			m_Logs.RemoveAt(0);	
		}

		this.m_BaseDebug.Log( log );
	}

	public void LogFormat( string log, params object[] args )
	{
		for(var i = 0; i < args.Length; ++i)
		{
			// Placeholders are swapped by plain text replacement rather than string.Format, so
			// stray braces never throw; a null element in args throws on ToString.
			log = log.Replace( "{" + i + "}", args[i].ToString() );
		}

		this.Log( log );
	}

	public void Clear()
	{
		this.m_Logs.Clear();
	}

	public string Serialize()
	{
		this.m_StringBuilder.Length = 0;
		for( var i = 0; i < m_Logs.Count; ++i )
		{
			var log = m_Logs[i];
			m_StringBuilder.AppendFormat("{0}::{1}\n", log.UnixTime, log.Text);
		}

		return this.m_StringBuilder.ToString();
	}
}
