/*
 * Appends lines to a file at a settable path, creating it when absent; one static lock serializes
 * writes across every instance.
 */
using System.IO;

namespace GalneRia.Common
{
	public class LogFile
	{
		public string LogPath
		{
			get
			{
				return this.logPath;
			}
			set
			{
				this.logPath = value;
			}
		}

		public LogFile()
		{
			this.Reset();
		}

		static LogFile()
		{
			LogFile.syncRoot = new object();
		}

		public void Reset()
		{
			// LogPath must be set before Write, since File.Create throws on an empty path.
			this.logPath = string.Empty;
		}

		public void Write(string msg)
		{
			StreamWriter streamWriter = null;
			lock (LogFile.syncRoot)
			{
				if (!File.Exists(this.logPath))
				{
					File.Create(this.logPath).Close();
				}
				streamWriter = File.AppendText(this.logPath);
				streamWriter.WriteLine(msg);
				streamWriter.Flush();
				streamWriter.Close();
			}
		}

		private static object syncRoot;

		private string logPath;
	}
}
