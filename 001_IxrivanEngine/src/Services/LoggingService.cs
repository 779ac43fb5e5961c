/*
 * Hands out one tracing logger per type and switches all of them on or off together. GetLogger<T>
 * creates a LoggerTrace<T> the first time a type asks, keyed by typeof(T), and starts it with the
 * current IsEnabled flag. Setting IsEnabled stores the flag and pushes it to every logger created
 * so far. LoggerTrace writes messages to System.Diagnostics.Trace with a type-name prefix, and
 * LoggerFile appends timestamped lines to a file opened through RAMStorage.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using static Ixrivan.Engine.Tools.FileStorage;
using Ixrivan.Engine.Tools;
using System.Linq;

namespace Ixrivan.Engine.Services
{
	/// <summary>
	/// Service for configuring for debug purposes and performance analy
	/// </summary>
	public class LoggingService
	{
		private static readonly Dictionary<Type, ILogger> _loggers = new Dictionary<Type, ILogger>();
		private static bool _isEnabled = false;

		public static List<ILogger> Loggers
		{
			// Returns a new list each call, so callers can't add to or remove from the registry
			// through it.
			get { return _loggers.Values.ToList(); }
		}

		public static bool IsEnabled
		{
			get { return _isEnabled; }
			set
			{
				_isEnabled = value;
				SetLoggersEnabled(value);
			}
		}

		public static void StartLogging()
		{
		}

		public static void StopLogging()
		{
		}

		public static ILogger GetLogger<T>()
		{
			ILogger logger;
			var type = typeof(T);
			// Each T maps to one logger instance for the life of the process; later calls return
			// the cached one.
			if(!_loggers.TryGetValue(type, out logger))
			{
				logger = new LoggerTrace<T>();
				// This overrides the constructor's default of true, so while the service flag is
				// false a new logger stays silent until IsEnabled is set.
				logger.IsEnabled = IsEnabled;
				_loggers[type] = logger;
			}
			return logger;
		}

		public static void SetLoggersEnabled(bool enabled)
		{
			_loggers.Values.ToList().ForEach(log => log.IsEnabled = enabled);
		}

		public static void Dispose()
		{
		}



		private class LoggerTrace<T> : ILogger
		{
			private string shortName;
			private string fullName;

			public LoggerTrace()
			{
				IsEnabled = true;
				var name = typeof(T).ToString();
				fullName = "[" + name + "] ";
				// Keeps the text after the last dot, so "Ixrivan.Engine.Services.SoundService"
				// becomes "[SoundService] "; with no dot, LastIndexOf gives -1, and -1 + 1 = 0
				// keeps the whole name.
				shortName = "[" + name.Substring(name.LastIndexOf(".") + 1) + "] ";
				Name = shortName;
			}

			public override void Log(string message)
			{
				var writtenMsg = Name + message;
				if(!IsEnabled)
					return;
				Trace.WriteLine(writtenMsg);
			}

			public override void Log(string message, params object[] args)
			{
				Log(String.Format(message, args));
			}

			public override void Log(object value)
			{
				Log(value.ToString());
			}

			public override void LogIf(bool condition, string message)
			{
				if(condition)
					Log(message);
			}
		}


		private class LoggerFile : ILogger, IDisposable
		{
			private const string FILENAME = "trace.log";
			private StreamWriter _fileWriter;

			public LoggerFile()
			{
				try
				{
					var haveFileAlready = RAMStorage.FileExists(FILENAME);
					var stream = RAMStorage.OpenFile(FILENAME, haveFileAlready ? FileMode.Append : FileMode.CreateNew);
					// At 100,000,000 bytes or more, the file is reopened with FileMode.Create,
					// which truncates it, so logging starts over in an empty file.
					if(stream.Length >= 100000000L) // if fize size >= 100Mb - create new file
					{
						stream.Close();
						stream = RAMStorage.OpenFile(FILENAME, FileMode.Create);
					}
					_fileWriter = new StreamWriter(stream);
				}
				catch(Exception)
				{
					// On any failure while opening, the writer is left null, and Log then writes
					// nothing.
					Dispose();
				}
			}

			public override void Log(string message)
			{
				if(_fileWriter != null)
					_fileWriter.WriteLine(DateTime.Now.ToString() + message);
			}

			public override void Log(string message, params object[] args)
			{
				Log(String.Format(message, args));
			}

			public override void Log(object value)
			{
				Log(value.ToString());
			}

			public override void LogIf(bool condition, string message)
			{
				if(condition)
					Log(message);
			}

			/// <summary>
			/// Dispose that object when no need to log any more
			/// </summary>
			public void Dispose()
			{
				if(_fileWriter != null)
				{
					_fileWriter.Close();
					_fileWriter = null;
				}
			}
		}
	}


}
