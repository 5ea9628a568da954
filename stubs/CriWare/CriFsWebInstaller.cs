// Stand-in for CriFsWebInstaller (CRIWARE file system, web installer): copies local paths and file:// URLs as ExecuteMain runs; an http(s) download ends in a connection error, as without a network.
using System;
using System.IO;

public class CriFsWebInstaller : IDisposable
{
	public struct ModuleConfig
	{
		public uint numInstallers;
		public uint inactiveTimeoutSec;
	}

	public enum Status
	{
		Stop,
		Busy,
		Complete,
		Error,
	}

	public enum Error
	{
		None,
		LocalFs,
		Connection,
		HTTP,
	}

	public struct StatusInfo
	{
		public Status status;
		public Error error;
		public long contentsSize;
		public long receivedSize;
	}

	static bool s_initialized;
	static event Action s_executeMain;

	string m_src;
	string m_dst;
	StatusInfo m_info;

	public static ModuleConfig defaultModuleConfig
	{
		get
		{
			ModuleConfig config = new ModuleConfig();
			config.numInstallers = 2;
			config.inactiveTimeoutSec = 300;
			return config;
		}
	}

	public static bool isInitialized { get { return s_initialized; } }

	public static void InitializeModule(ModuleConfig config)
	{
		// The config is ignored in this stub, whereas the real module is set up with it, such as
		// its number of installers and inactive timeout.
		s_initialized = true;
	}

	public static void FinalizeModule()
	{
		s_initialized = false;
		s_executeMain = null;
	}

	// Each call moves every running copy one step: a started copy finishes at the next call.
	public static void ExecuteMain()
	{
		if (s_executeMain != null) s_executeMain();
	}

	public CriFsWebInstaller()
	{
		m_info.status = Status.Stop;
		m_info.contentsSize = -1;
	}

	public void Copy(string url, string dstPath)
	{
		m_src = url;
		m_dst = dstPath;
		m_info.status = Status.Busy;
		m_info.error = Error.None;
		m_info.contentsSize = -1;
		m_info.receivedSize = 0;
		s_executeMain += Step;
	}

	public StatusInfo GetStatusInfo()
	{
		return m_info;
	}

	public void Dispose()
	{
		s_executeMain -= Step;
	}

	void Step()
	{
		s_executeMain -= Step;
		string src = m_src;
		if (src.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || src.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
		{
			m_info.status = Status.Error;
			m_info.error = Error.Connection;
			return;
		}
		if (src.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) src = new Uri(src).LocalPath;
		try
		{
			string dir = Path.GetDirectoryName(m_dst);
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			File.Copy(src, m_dst, true);
			m_info.contentsSize = new FileInfo(m_dst).Length;
			m_info.receivedSize = m_info.contentsSize;
			m_info.status = Status.Complete;
		}
		catch (Exception e) when (e is FileNotFoundException || e is DirectoryNotFoundException)
		{
			m_info.status = Status.Error;
			m_info.error = Error.HTTP;
		}
		catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
		{
			m_info.status = Status.Error;
			m_info.error = Error.LocalFs;
		}
	}
}
