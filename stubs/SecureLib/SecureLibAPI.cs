// Stand-in for SecureLib.SecureLibAPI (native app-integrity plugin): checks the running game assembly's digest, the debugger and the device; nothing is let through.
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;

namespace SecureLib
{
	public static class SecureLibAPI
	{
		// SHA-256 of the game's code as it runs here (the Game assembly); null when it cannot be read.
		public static string getCodeDigest()
		{
			foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (assembly.GetName().Name != "Game" || string.IsNullOrEmpty(assembly.Location)) continue;
				using (SHA256 sha = SHA256.Create())
				using (FileStream stream = File.OpenRead(assembly.Location))
					return BitConverter.ToString(sha.ComputeHash(stream)).Replace("-", "").ToLowerInvariant();
			}
			return null;
		}

		// true when the code's digest differs from the expected one (the check failed).
		public static bool checkCodeDigest(string expectedDigest)
		{
			string digest = getCodeDigest();
			return digest == null || !string.Equals(digest, expectedDigest, StringComparison.OrdinalIgnoreCase);
		}

		// There is no Java VM here to attach to.
		public static bool isDebuggerAttachedJava()
		{
			return false;
		}

		public static bool isDebuggerAttachedNative()
		{
			return Debugger.IsAttached;
		}

		// A desktop is not an emulated device.
		public static bool isEmulator()
		{
			return false;
		}
	}
}
